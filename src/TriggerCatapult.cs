/*
 * Destroys the obstacle held by a pair of terrain cubes when a sword, a player shot or an enemy
 * shot enters this trigger, and ignores every hit while the player is on a catapult. Sword and
 * player-shot hits clear the obstacle flag on both cubes, spawn a pooled explosion and recycle the
 * obstacle stored on cube1. Enemy shots call Explode instead, which hits cube1, its in-bounds grid
 * neighbours, and nearby vehicles, creepers and trunk parts.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriggerCatapult : MonoBehaviour
{
    /// <summary>
    /// Both cubes must be assigned; cube1 also supplies the obstacle that gets recycled and the
    /// grid position Explode starts from.
    /// </summary>
    public CubeObjectInfo cube1;
    public CubeObjectInfo cube2;
    void OnTriggerEnter(Collider col)
    {
        if(CrossyController.instance.onCatapult) return;
        if (col.tag == "espada")
        {
            cube1.hasObstacle = false;
            cube2.hasObstacle = false;
            // The sword effect goes to the parent's position, while the player-shot effect below
            // goes to the grandparent's.
            PoolItem explosion = PoolManager.Spawn("miniExplosion");
            explosion.trans.position = transform.parent.position;
            cube1.obstacle.GetComponent<PoolItem>().Recycle();
        }
        if (col.tag == "shoot")
        {
            // Only the shot's parent is returned to the pool, and only when that parent carries a
            // PoolItem.
            if (col.transform.parent.GetComponent<PoolItem>())
            {
                col.transform.parent.GetComponent<PoolItem>().Recycle();
            }
            cube1.hasObstacle = false;
            cube2.hasObstacle = false;
            PoolItem explosion = PoolManager.Spawn("miniExplosion");
            explosion.trans.position = transform.parent.parent.position;
            AudioManager.instance.PlayClip("Characters", "destroyObstacle");
            cube1.obstacle.GetComponent<PoolItem>().Recycle();
        }
        if (col.tag == "EnemieShoot")
        {
            if (col.GetComponent<PoolItem>())
            {
                col.GetComponent<PoolItem>().Recycle();
            }
            // Blows up cube1 and its neighbours.
            Explode(cube1);
        }
    }
    /// <summary>
    /// Returns the cube at column x of row z, or null when either index is outside the terrain, so
    /// Explode can probe neighbours of edge cubes without its own range checks.
    /// </summary>
    public CubeObjectInfo CheckCubeAvailability(int x, int z)
    {
        if (isInsideLimits(z, x))
        {
            return TerrainBuilder.instance.cubeList[z].rowCubesList[x];
        }
        return null;
    }

    /// <summary>
    /// Check if variables are inside limits of terrain
    /// </summary>
    public bool isInsideLimits(int z, int x)
    {
        // Both ranges are half-open: with maxRowLength 9, x = 8 passes and x = 9 fails.
        return (z >= 0 && z < TerrainBuilder.instance.maxFiles) && (x >= 0 && x < TerrainBuilder.instance.maxRowLength);
    }

    public void Explode(CubeObjectInfo currentBlockInfo)
    {
        AudioManager.instance.PlayClip("Characters", "CreeperExplode");
        PoolManager.Spawn("creeperExplosion", transform.position);
        List<CubeObjectInfo> currentExplotionCubes = new List<CubeObjectInfo>(); 
        currentExplotionCubes.Add(currentBlockInfo);
        // Left and right change the column (rowIndexInList ±1), top and bottom change the row
        // (fileIndexInList ±1); a cube in column 0 has no left neighbour, so its list holds the
        // centre plus three neighbours.
        CubeObjectInfo rightCube = CheckCubeAvailability(currentBlockInfo.rowIndexInList + 1, currentBlockInfo.fileIndexInList);
        if (rightCube != null)
            currentExplotionCubes.Add(rightCube);
        CubeObjectInfo leftCube = CheckCubeAvailability(currentBlockInfo.rowIndexInList - 1, currentBlockInfo.fileIndexInList);
        if (leftCube != null)
            currentExplotionCubes.Add(leftCube);
        CubeObjectInfo topCube = CheckCubeAvailability(currentBlockInfo.rowIndexInList, currentBlockInfo.fileIndexInList + 1);
        if (topCube != null)
            currentExplotionCubes.Add(topCube);
        CubeObjectInfo bottomCube = CheckCubeAvailability(currentBlockInfo.rowIndexInList, currentBlockInfo.fileIndexInList - 1);
        if (bottomCube != null)
            currentExplotionCubes.Add(bottomCube);

        for (int i = 0; i < currentExplotionCubes.Count; i++)
        {
            currentExplotionCubes[i].OnCreeperExploded(); 
        }

        // Vehicles and creepers are caught within 2 units of this trigger, trunk parts only within
        // 1.5.
        float radius = 2f;
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, radius);
        foreach (Collider c in hitColliders)
        {
            if (c.tag == "vehicle")
            {
                c.GetComponent<PoolItem>().Recycle();
            }
        }
        hitColliders = Physics.OverlapSphere(transform.position, radius);
        foreach (Collider c in hitColliders)
        {
            if (c.tag == "creeper")
            {
                c.gameObject.GetComponent<CreeperBehaviour>().Explode(); 
            }
        }
        hitColliders = Physics.OverlapSphere(transform.position, radius-0.5f);
        foreach (Collider c in hitColliders)
        {
            if (c.tag == "trunk")
            {
                // If the player rides the hit trunk part, it is unparented before FallWater
                // starts, so it stops moving with the trunk.
                if (CrossyController.instance.currentTrunkPart == c.GetComponent<TrunkPartBehaviour>())
                {
                    CrossyController.instance.transform.parent = null;
                    CrossyController.instance.StartCoroutine("FallWater");
                }
                c.gameObject.GetComponent<TrunkPartBehaviour>().ExplodeTrunk();
            }
        }
    }
}
