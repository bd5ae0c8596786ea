/*
 * Keeps a river row stocked with moving trunks, or with cars once the row is futuristic, and
 * tracks them in trunksActive. StartTrunkCreator resets the row and pre-places four trunks across
 * it; Update then spawns one at the row edge each time createTimer passes createInterval, which
 * every spawn recomputes from the sizes of the current and next trunk. Freezing stops spawning and
 * zeroes trunk speeds, and ConvertToFuturistic replaces the river with fog and restarts the row
 * with cars.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrunkCreator : MonoBehaviour
{
    public RowCubeInfo row;
    public bool frozen;
    public float vel;
    public float createTimer;
    public float createInterval;
    public string[] trunks;
    public string[] futuristicCars;
    public List<TrunkBehaviour> trunksActive;
    private int beforeSizeF;
    /// <summary>
    /// Running offset for pre-placed trunks, so each one lands further in than the last;
    /// CreateSomeTrunks resets it before every prewarm.
    /// </summary>
    private float simulationDistance;
    public void StartTrunkCreator(RowCubeInfo rci, float velocity)
    {
        next = -1;
        row = rci;
        if (row.river != null)
        {
            // The row starts unfrozen: the child that DoFrezee shows is hidden and UV animation
            // runs.
            row.river.transform.GetChild(0).gameObject.SetActive(false);
            row.river.GetComponent<AnimateUVs>().frozen = false;
        }
        trunksActive = new List<TrunkBehaviour>();
        vel = velocity; 
        if(rci.climaType == TerrainsManager.climaTypes.futuristic)
        {
            vel *= 1.3f; 
        }
        CreateSomeTrunks();
        if (row.river != null)
        {
            if (row.direction > 0)
            {
                row.river.transform.eulerAngles = new Vector3(0, 180, 0);
            }
            else
            {
                row.river.transform.eulerAngles = new Vector3(0, 0, 0);
            }
        }
    }
    private void CreateSomeTrunks()
    {
        simulationDistance = 0;
        for (int i = 0; i < 4; i++)
        {
            CreateTrunk(true);
        }
    }
    void Update()
    {
        if (frozen)
            return;
        createTimer += Time.deltaTime;
        // The interval was set by the previous CreateTrunk, so the spacing follows the sizes of
        // consecutive trunks.
        if (createTimer > createInterval)
        {
            createTimer = 0;
            CreateTrunk(false);
        }
    }
    public void Frezee()
    {
        if (row.climaType != TerrainsManager.climaTypes.futuristic)
        {
            frozen = true;
            DoFrezee(true);
        }
    }
    public void UnFrezee()
    {
        if (row.climaType != TerrainsManager.climaTypes.futuristic)
        {
            frozen = false;
            DoFrezee(false);
        }
    }
    public void DoFrezee(bool set)
    {
        if (row.river != null)
        {
            if (set)
            {
                row.river.transform.GetChild(0).gameObject.SetActive(true);
                row.river.GetComponent<AnimateUVs>().frozen = true;
                // Only trunks already active are stopped; no new ones appear while frozen because
                // Update returns early.
                foreach (var item in trunksActive)
                {
                    item.vel = 0;
                }
            }
            else
            {
                foreach (var item in trunksActive)
                {
                    item.vel = vel;
                }
                row.river.transform.GetChild(0).gameObject.SetActive(false);
                row.river.GetComponent<AnimateUVs>().frozen = false;
            }
        }
    }
    public void ConvertToFuturistic()
    {
        simulationDistance = 0;
        // UnFrezee skips futuristic rows, so a freeze ends here.
        frozen = false;
        row.climaType = TerrainsManager.climaTypes.futuristic;
        if(row.river != null)
        {
            // A fog plane placed at the river's z takes the river's place, and a reference to it
            // is added to the row's otherObjects list.
            PoolItem _fog = PoolManager.Spawn("fogPlane");
            _fog.trans.parent = null;
            _fog.trans.position = new Vector3(4, -1.5f, row.river.transform.position.z);
            row.otherObjects.Add(_fog.gameObject);
            row.river.GetComponent<PoolItem>().Recycle();
        }
        foreach (var item in row.rowCubesList)
        {
            // Cubes drop their trunk parts, the trunks are recycled with false, and the list is
            // then cleared in one step.
            item.trunkPart = null;
        }
        foreach (var trunk in trunksActive)
        {
            trunk.BeforeRecycle(false);
        }
        trunksActive.Clear();
        vel *= 1.3f; 
        // The cars are placed after a 0.1 s delay through Invoke, which finds CreateSomeTrunks by
        // name.
        Invoke("CreateSomeTrunks",0.1f);
    }
    public void BeforeRecycle()
    {
        foreach (var trunk in trunksActive)
        {
            trunk.BeforeRecycle(false);
        }
    }
    /// <summary>
    /// Lookahead index of the trunk to spawn after the current one; -1 means none has been chosen
    /// yet, so the next spawn rolls its own.
    /// </summary>
    int next=-1;
    public void CreateTrunk(bool startTrunk)
    {
        string trunk =string.Empty;
        int current = 0;
        if (next == -1)
        {
            // Integer Random.Range excludes its upper bound, so indices are 0, 1 or 2 and trunks
            // and futuristicCars each need at least three entries.
            current = Random.Range(0, 3);
            if (row.climaType != TerrainsManager.climaTypes.futuristic)
            {
                trunk = trunks[current];
            }
            else
            {
                trunk = futuristicCars[current];
            }
        }
        else
        {
            current = next; 
            if (row.climaType != TerrainsManager.climaTypes.futuristic)
            {
                trunk = trunks[next];
            }
            else
            {
                trunk = futuristicCars[next];
            }
        }

        next = Random.Range(0, 3);
        PoolItem trunkItem = PoolManager.Spawn(trunk);
        // Both branches compute createInterval the same way; the TerrainElement branch only adds
        // SetClima for the row's clima.
        if (trunkItem.GetComponent<TerrainElement>())
        {
            trunkItem.GetComponent<TerrainElement>().SetClima(row.climaType);
            // Length for index i is (i + 1) / 2, giving 0.5, 1 or 1.5. With current 2, next 0 and
            // vel 2: (1.5 + 0.5) / 2 = 1, plus 0.5–1.5, so the next spawn comes after 1.5–2.5 s.
            float nextLength = (next + 1f) / 2f;
            float currentLength = (current + 1f) / 2f;
            createInterval = (nextLength + currentLength) / vel;
            createInterval += Random.Range(0.5f, 1.5f);
        }
        else
        {
            float nextLength = (next + 1f) / 2f;
            float currentLength = (current + 1f) / 2f;
            createInterval = (nextLength + currentLength) / vel;
            createInterval += Random.Range(0.5f, 1.5f);
        }
        // Jurassic trunks get depth 0.9 and other non-futuristic ones 0.75; futuristic cars keep
        // their scale and only have a model child rotated by row.direction.
        if (row.climaType == TerrainsManager.climaTypes.jurassic)
        {
            trunkItem.GetComponent<TrunkBehaviour>().SetSize(0.9f);
        }else if(row.climaType != TerrainsManager.climaTypes.futuristic)
        {
            trunkItem.GetComponent<TrunkBehaviour>().SetSize(0.75f);
        }
        else
        {
            if (row.direction > 0)
                trunkItem.transform.GetChild(0).transform.GetChild(0).eulerAngles = new Vector3(0, 0, 0);
            else
                trunkItem.transform.GetChild(0).transform.GetChild(0).eulerAngles = new Vector3(0, 180, 0);
        }
        // Prewarm trunks start 4 units beyond the row edge and move inward by simulationDistance
        // plus stabilize again. With direction 1, current 1, next 0 and stabilize 1.5,
        // simulationDistance grows by 3, so the trunk sits at −4 + 3 + 1.5 = 0.5 units right of
        // the first cube. Any direction other than 1 takes the leftward branch.
        if (startTrunk)
        {
            if (row.direction == 1)
            {
                
                float nextLength = (next + 1f) / 2f;
                float currentLength = (current + 1f) / 2f;
                float stabilize = Random.Range(1.5f, 2f);
                simulationDistance +=  nextLength + currentLength + stabilize;
                trunkItem.transform.position = row.rowCubesList[0].gameObject.transform.position + Vector3.up*0.5f - Vector3.right * 4+ Vector3.right*simulationDistance + Vector3.right * stabilize;
                trunkItem.GetComponent<TrunkBehaviour>().SetValues(row.direction, vel, this);
            }
            else
            {
                float nextLength = (next + 1f) / 2f;
                float currentLength = (current + 1f) / 2f;
                float stabilize = Random.Range(1.5f, 2f);
                simulationDistance += nextLength + currentLength + stabilize;
                trunkItem.transform.position = row.rowCubesList[TerrainBuilder.instance.maxRowLength -1].gameObject.transform.position + Vector3.up*0.5f + Vector3.right * 4- Vector3.right * simulationDistance - Vector3.right * stabilize;
                trunkItem.GetComponent<TrunkBehaviour>().SetValues(row.direction, vel, this);
            }
        }
        else
        {
            // Regular spawns start half a unit up and 4 units outside the first cube (direction 1)
            // or the last cube, and then drive inward.
            if (row.direction == 1)
            {
                trunkItem.transform.position = row.rowCubesList[0].gameObject.transform.position + Vector3.up*0.5f - Vector3.right * 4;
                trunkItem.GetComponent<TrunkBehaviour>().SetValues(row.direction, vel, this);
            }
            else
            {
                trunkItem.transform.position = row.rowCubesList[TerrainBuilder.instance.maxRowLength - 1].gameObject.transform.position + Vector3.up*0.5f +  Vector3.right * 4;
                trunkItem.GetComponent<TrunkBehaviour>().SetValues(row.direction, vel, this);
            }
        }
        // Registered so that freeze, conversion and BeforeRecycle can reach it;
        // TrunkBehaviour.BeforeRecycle(true) removes it again.
        trunksActive.Add(trunkItem.GetComponent<TrunkBehaviour>());
    }
    public void DeleteFromList(TrunkBehaviour trunk)
    {
        if (trunksActive.Contains(trunk))
        {
            trunksActive.Remove(trunk);
        }
    }
}
