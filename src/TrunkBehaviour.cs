/*
 * Moves a pooled trunk or car, built from TrunkPartBehaviour segments, across a river row at dir ×
 * vel per second, and recycles it once it is more than 3 units past either edge. It stays
 * registered with the TrunkCreator that spawned it, resets its parts each time it is reused, and
 * lets the player or a creeper step between neighbouring parts by localIndex.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrunkBehaviour : MonoBehaviour {
    public float dir;
    public float vel;
    public TrunkCreator tCreator;
    public int currentFile;
    public TrunkPartBehaviour currentTrunkPart;
    [SerializeField]
    public List<TrunkPartBehaviour> trunkParts;
    /// <summary>
    /// Called by TrunkCreator on every spawn; parts hidden by an earlier ExplodeTrunk are shown
    /// again unless the row is futuristic, and exploded and rowIndex are reset.
    /// </summary>
    public void SetValues(float d, float v, TrunkCreator creator)
    {
        tCreator = creator;
        dir = d;
        vel = v;
        foreach (var part in trunkParts)
        {
            part.rowIndex = -1;
            if(creator.row.climaType != TerrainsManager.climaTypes.futuristic)
            part.transform.GetChild(0).GetComponent<Renderer>().enabled = true;
            part.exploded = false;
        }
    }
    public void SetSize(float zSize)
    {
        foreach (var part in trunkParts)
        {
            part.transform.GetChild(0).transform.localScale = new Vector3(1.552f, 0.6f, zSize); 
        }
    }
    void Update()
    {
        transform.Translate(Vector3.right * dir * vel * Time.deltaTime);
        if (dir > 0)
        {
            if (transform.position.x > TerrainBuilder.instance.maxRowLength + 3)
            {
                BeforeRecycle(true);
            }
        }
        else
        {
            if (transform.position.x < -3)
            {
                BeforeRecycle(true);
            }
        }
    }
    /// <summary>
    /// Pass true only when nothing is iterating tCreator.trunksActive; the creator passes false
    /// while looping over that list, because removing from a List inside its own foreach throws.
    /// </summary>
    public void BeforeRecycle(bool local)
    {
        if (local)
        {
            tCreator.DeleteFromList(this);
        }
        foreach (TrunkPartBehaviour part in trunkParts)
        {
            part.currentCube = null;
        }
            GetComponent<PoolItem>().Recycle();
    }

    /// <summary>
    /// Needs at least one part; on a tie the earlier part is kept because the comparison is strict.
    /// </summary>
    public TrunkPartBehaviour GetNearestPart(Vector3 position)
    {
        TrunkPartBehaviour closest = trunkParts[0];
        foreach (TrunkPartBehaviour part in trunkParts)
        {
            if(Vector3.Distance(position,part.transform.position) < Vector3.Distance(position,closest.transform.position))
            {
                closest = part; 
            }
        }
        return closest;
    }
    /// <summary>
    /// Moves the player's current part by dir steps and returns true if that index exists; with
    /// three parts, localIndex 2 and dir +1 give index 3, which fails and leaves the part
    /// unchanged.
    /// </summary>
    public bool CanMoveInsideTrunk(int dir)
    {
        int realIndex = CrossyController.instance.currentTrunkPart.localIndex;
        int dirIndex = realIndex + dir;
        if (dirIndex >= 0 && dirIndex < trunkParts.Count)
        {
            CrossyController.instance.currentTrunkPart = trunkParts[dirIndex];
            return true;
        }
        return false;
    }
    public bool CanMoveInsideTrunk(int dir,CreeperBehaviour cb)
    {
        int realIndex = cb.currentTrunkPart.localIndex;
        int dirIndex = realIndex + dir;
        if(dirIndex >=0 && dirIndex < trunkParts.Count)
        {
            cb.currentTrunkPart = trunkParts[dirIndex];
            return true;
        }
        return false;
    }
    /// <summary>
    /// Returns the position of the part currently over the given cube, or Vector3.zero when no part
    /// is over it.
    /// </summary>
    public Vector3 GetFinishPosition(CubeObjectInfo incomingCharacter)
    {
        foreach (var part in trunkParts)
        {
            if (part.currentCube == incomingCharacter)
            {
                return part.transform.position;
            }
        }
        return Vector3.zero; 
    }
    public void AnimateTrunk()
    {
        if(MarketController.instance.selectedItem.id == 28)
        {
            transform.GetChild(0).GetComponent<Animation>().Play("trunkAnimation2");
            return;
        }
        transform.GetChild(0).GetComponent<Animation>().Play("trunkAnimation");
    }
}
