/*
 * Holds per-cube terrain state for the grid and reacts to explosions on it. Each CubeObjectInfo
 * records its place in TerrainBuilder.cubeList, its type, and the pooled obstacle or detail it
 * carries. A blast removes the obstacle or makes the cube a hole through SetHoleState, which hides
 * the meshes and starts GrowAgain to restore the saved type later. A player standing on the cube
 * is sent into CrossyController's FallWater or FallHole coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Pairs a clima type with a material; serializable so lists of it can be edited in the Inspector.
/// </summary>
[System.Serializable]
public class ClimaMaterial
{
    public TerrainsManager.climaTypes climaType;
    public Material material;
}

public class CubeObjectInfo : MonoBehaviour
{

    /// <summary>
    /// Position within the row's rowCubesList, used as the x index in neighbour lookups.
    /// </summary>
    public int rowIndexInList;
    /// <summary>
    /// Row index in TerrainBuilder.cubeList; also selects the row whose clima new obstacles take.
    /// </summary>
    public int fileIndexInList;

    public TerrainBuilder.cubeTypes cubeType;
    public TerrainBuilder.cubeTypes initialType;

    public bool isFree = true;

    public bool hasObstacle;
    public bool hasDetail;

    /// <summary>
    /// Holds the pooled item on the cube, whether obstacle or ground detail; hasObstacle and
    /// hasDetail say which.
    /// </summary>
    public GameObject obstacle;
    public GameObject obstacleEffect;

    // World row of the cube, and where a player stands on it.
    public int z { get { return Mathf.RoundToInt(transform.position.z); } }
    public Vector3 playerPosition { get { return new Vector3(transform.position.x, CrossyController.instance.baseHeight, transform.position.z); } }

    public TrunkPartBehaviour trunkPart;

    public float velocity;
    public int direction;

    private bool finished;

    /// <summary>
    /// Shows every child mesh again, since SetHoleState may have hidden them.
    /// </summary>
    void OnEnable()
    {

        MeshRenderer[] meshes = GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer m in meshes)
        {
            m.enabled = true;
        }
    }

    /// <summary>
    /// Offset is right * velocity * direction * Time.deltaTime * mTime: velocity 2, direction -1, a
    /// 0.02 s frame and mTime 10 give a point 0.4 units to the left.
    /// </summary>
    public Vector3 GetPredictedPositionByTime( float mTime )
    {
        return transform.position + ( Vector3.right * velocity * direction * Time.deltaTime ) * mTime;
    }

    public void SetHoleState(bool set)
    {
        // Only a non-hole type is saved, so repeated calls keep the original type for regrowth.
        if (cubeType != TerrainBuilder.cubeTypes.hole)
            initialType = cubeType;

        cubeType = TerrainBuilder.cubeTypes.hole;

        MeshRenderer[] meshes = GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer m in meshes)
        {
            m.enabled = set;
        }
        StartCoroutine("GrowAgain");
    }

    /// <summary>
    /// Grass waits 2 to 2.2 s and rail 0.7 to 0.8 s; other types never yield, so StartCoroutine
    /// runs the whole body at once and the cube reappears in the same frame.
    /// </summary>
    public IEnumerator GrowAgain()
    {

        if (initialType == TerrainBuilder.cubeTypes.grass)
		{
			yield return new WaitForSeconds(Random.Range(2f, 2.2f));

		}

		else if ( initialType == TerrainBuilder.cubeTypes.rail )
		{
            yield return new WaitForSeconds(Random.Range(0.7f, 0.8f));
        }

        MeshRenderer[] meshes = GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer m in meshes)
        {
            m.enabled = true;
        }

		AudioManager.instance.PlayClip ("Effects", "CrecerTerreno");
        GetComponent<Animation>().Play("GrowCube");
        
		DiamondsController.instance.OnNewCubeGrown(this);
        // The saved type and isFree come back only after DiamondsController has been told of the
        // regrown cube.
        cubeType = initialType;
        isFree = true;

	}

    public void OnCreeperExploded()
    {

        if (!gameObject.activeSelf)
            return;

        // A water cube with an obstacle only drops a player standing on it into the water; the
        // obstacle stays.
        if (cubeType == TerrainBuilder.cubeTypes.water && hasObstacle)
        {
			if (CrossyController.instance.currentBlockInfo == this)
			{
				CrossyController.instance.transform.parent = null;
				CrossyController.instance.StartCoroutine ( "FallWater" );
			}
        }

        else if(cubeType != TerrainBuilder.cubeTypes.water)
        {

            if (hasObstacle)
            {

                if (obstacle != null)
                {
                    // While the player rides a catapult, its catapult obstacle survives and the
                    // handler stops here.
                    if (obstacle.GetComponent<CatapultController>() && CrossyController.instance.onCatapult)
                    {
                        return;
                    }

                    obstacle.transform.parent = null;
                    obstacle.GetComponent<PoolItem>().Recycle();
                    TerrainsManager.instance.terrainsMeshes.ForEach(tm => tm.RecycleEffectsForCube(this));

                }

                hasObstacle = false;

            }
            else
            {

                // Without an obstacle the detail is recycled and the cube becomes a hole; with
                // one, the cube stays solid.
                if ( hasDetail && obstacle != null )
                {
                    obstacle.transform.parent = null;
                    obstacle.GetComponent<PoolItem>().Recycle();

                    hasDetail = false;

                }

                SetHoleState(false);

            }

            int id = 74;

            // A player standing here during an active attack of the checked characters makes the
            // handler return early, skipping both the fall and the regrowth roll.
            if (CrossyController.instance.currentBlockInfo == this && MarketController.instance.selectedItem.id == id
                && CrossyController.instance.currentCharacter.GetComponent<SonicComponent>().attacking == true)
            {
                return;
            }

            if (CrossyController.instance.currentBlockInfo
                == this && CrossyController.instance.currentCharacter.GetComponent<DeadpoolComponent>()
                && CrossyController.instance.currentCharacter.GetComponent<DeadpoolComponent>().attacking == true)
            {
                return;
            }
             else if (CrossyController.instance.currentBlockInfo
                == this && CrossyController.instance.currentCharacter.GetComponent<PrinceComponent>()
                && CrossyController.instance.currentCharacter.GetComponent<PrinceComponent>().attacking == true)
            {
                return;
            }


            // A fall also needs the player alive, not scaring, not already falling, and the cube
            // now a hole.
            if (CrossyController.instance.currentBlockInfo == this
            && CrossyController.instance.mState != CrossyController.CrossyControllerState.Dead
			&& CrossyController.instance.scaring == false
			&& CrossyController.instance.mState != CrossyController.CrossyControllerState.Falling
                && CrossyController.instance.currentBlockInfo.cubeType == TerrainBuilder.cubeTypes.hole )
            {

                UnlockCharacterController.instance.CheckUnlockHulk();

                CrossyController.instance.StartCoroutine("FallHole");

            }


            // Grass reaches this roll only via the obstacle branch, as SetHoleState leaves a grass
            // cube marked hole until its delay ends.
            if (cubeType == TerrainBuilder.cubeTypes.grass)
            {
                hasDetail = false;

                // Trees are rolled first and a detail only when no tree is placed, so at most one
                // of the two appears.
                hasObstacle = Random.value < TerrainBuilder.instance.treesPercent ? true : false;
                if (!hasObstacle)
                {
                    hasDetail = Random.value < TerrainBuilder.instance.groundDetailsPercent ? true : false;
                }

                if (hasObstacle)
                {
                    PoolItem pI = PoolManager.Spawn("obstacle");
                    // Spawns sit one unit up under the cube's first child; details are kept in
                    // obstacle too, so a later blast can recycle them.
                    pI.trans.parent = transform.GetChild(0);
                    pI.trans.localPosition = Vector3.zero + Vector3.up;

                    obstacle = pI.gameObject;

                    // The obstacle takes the clima of the cubeList row at fileIndexInList.
                    pI.GetComponentInChildren<TerrainElement>().SetClima(TerrainBuilder.instance.cubeList[this.fileIndexInList].climaType);

                }

                else if (hasDetail)
                {
                    PoolItem pI = PoolManager.Spawn("detail");
                    pI.trans.parent = transform.GetChild(0);
                    pI.trans.localPosition = Vector3.zero + Vector3.up;

                    obstacle = pI.gameObject;
                }
            }

        }

    }


    /// <summary>
    /// Like OnCreeperExploded, but a non-water cube always becomes a hole and a player on it falls
    /// without the state and attack checks.
    /// </summary>
    public void OnMeteoritoExploded()
    {

        if (!gameObject.activeSelf)
            return;

        if (cubeType == TerrainBuilder.cubeTypes.water && hasObstacle)
        {
            if (CrossyController.instance.currentBlockInfo == this)
            {
                CrossyController.instance.transform.parent = null;
                CrossyController.instance.StartCoroutine("FallWater");
            }
        }

        else if (cubeType != TerrainBuilder.cubeTypes.water)
        {

            if (hasObstacle)
            {
                if (obstacle != null)
                {
                    if (obstacle.GetComponent<CatapultController>() && CrossyController.instance.onCatapult)
                    {
                        return;
                    }

                    obstacle.transform.parent = null;
                    obstacle.GetComponent<PoolItem>().Recycle();
                    TerrainsManager.instance.terrainsMeshes.ForEach(tm => tm.RecycleEffectsForCube(this));
                }
                hasObstacle = false;

            }

            SetHoleState(false);

            if (CrossyController.instance.currentBlockInfo == this)
            {

                UnlockCharacterController.instance.CheckUnlockTonnyStark();

                CrossyController.instance.StartCoroutine("FallHole");

            }


            if (cubeType == TerrainBuilder.cubeTypes.grass)
            {

                hasDetail = false;

                hasObstacle = Random.value < TerrainBuilder.instance.treesPercent ? true : false;
                if (!hasObstacle)
                {
                    hasDetail = Random.value < TerrainBuilder.instance.groundDetailsPercent ? true : false;
                }

                if (hasObstacle)
                {
                    PoolItem pI = PoolManager.Spawn("obstacle");
                    pI.trans.parent = transform.GetChild(0);
                    pI.trans.localPosition = Vector3.zero + Vector3.up;

                    obstacle = pI.gameObject;

                    pI.GetComponentInChildren<TerrainElement>().SetClima(TerrainBuilder.instance.cubeList[this.fileIndexInList].climaType);
                }

                else if (hasDetail)
                {
                    PoolItem pI = PoolManager.Spawn("detail");
                    pI.trans.parent = transform.GetChild(0);
                    pI.trans.localPosition = Vector3.zero + Vector3.up;

                    obstacle = pI.gameObject;
                }
            }
        }
    }

    /// <summary>
    /// Editor marker one unit above the cube: red with an obstacle, yellow otherwise.
    /// </summary>
    void OnDrawGizmos()
    {
        if (hasObstacle)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(transform.position + Vector3.up, 0.3f);
        }
        else
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(transform.position + Vector3.up, 0.3f);
        }
    }



}
