/*
 * Removes the obstacle on the cube that owns this trigger, found three transform levels up, when a
 * sword, player shot or enemy shot enters it. Sword and player-shot hits clear the cube's obstacle
 * and detail flags, spawn a pooled explosion, have every terrain mesh recycle its effects for that
 * cube, recycle the obstacle and report it to MissionsManager. Enemy shots call Explode, which
 * follows the same steps as TriggerCatapult.Explode but centred on the owning cube.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriggerObstacle : MonoBehaviour {

    void OnTriggerEnter(Collider col)
    {
		if(col.tag == "espada")
		{
			// Every access walks transform.parent.parent.parent again, so this object must sit
			// exactly three levels below a GameObject that carries CubeObjectInfo, or GetComponent
			// returns null.
			transform.parent.parent.parent.GetComponent<CubeObjectInfo> ().hasObstacle = false;
			transform.parent.parent.parent.GetComponent<CubeObjectInfo> ().hasDetail = false;
			PoolItem explosion = PoolManager.Spawn("miniExplosion");
			explosion.trans.position = transform.parent.position;
			// Every entry in terrainsMeshes receives RecycleEffectsForCube for this cube,
			// whichever mesh the cube belongs to.
			TerrainsManager.instance.terrainsMeshes.ForEach (tm => tm.RecycleEffectsForCube (transform.parent.parent.parent.GetComponent<CubeObjectInfo> ()));
			transform.parent.parent.parent.GetComponent<CubeObjectInfo> ().obstacle.GetComponent<PoolItem> ().Recycle();
			// Only sword and player-shot hits reach OnNewObstacleDestroyed; the enemy-shot path
			// below does not call it.
			MissionsManager.instance.OnNewObstacleDestroyed();
		}
		// Unlike the sword case, the explosion goes to the grandparent's position and a destroy
		// sound plays.
		if (col.tag == "shoot") {
            if (col.transform.parent.GetComponent<PoolItem>())
            {
                col.transform.parent.GetComponent<PoolItem>().Recycle();
            }
			transform.parent.parent.parent.GetComponent<CubeObjectInfo> ().hasObstacle = false;
			transform.parent.parent.parent.GetComponent<CubeObjectInfo> ().hasDetail = false;
			PoolItem explosion = PoolManager.Spawn ("miniExplosion");
            AudioManager.instance.PlayClip("Characters", "destroyObstacle");
            explosion.trans.position = transform.parent.parent.position;
			TerrainsManager.instance.terrainsMeshes.ForEach (tm => tm.RecycleEffectsForCube (transform.parent.parent.parent.GetComponent<CubeObjectInfo> ()));
			transform.parent.parent.parent.GetComponent<CubeObjectInfo>().obstacle.GetComponent<PoolItem>().Recycle();
        
			MissionsManager.instance.OnNewObstacleDestroyed();
        }
        if (col.tag == "EnemieShoot")
        {
            if (col.GetComponent<PoolItem>())
            {
                col.GetComponent<PoolItem>().Recycle();
            }
            // The enemy shot recycles its own PoolItem, not its parent's, and the owning cube then
            // becomes the centre of the blast.
            Explode(transform.parent.parent.parent.GetComponent<CubeObjectInfo>());
        }
    }

    /// <summary>
    /// Returns the cube at column x of row z from TerrainBuilder's grid, or null when out of range,
    /// so Explode can skip missing neighbours at the edges.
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
        return (z >= 0 && z < TerrainBuilder.instance.maxFiles) && (x >= 0 && x < TerrainBuilder.instance.maxRowLength);
    }

    /// <summary>
    /// Spawns the blast at this trigger and calls OnCreeperExploded on the centre cube and each
    /// in-bounds orthogonal neighbour. It then sweeps spheres around this trigger: vehicles within
    /// 2 units are recycled, creepers within 2 explode, and trunk parts within 1.5 explode, after
    /// the player is dropped into the water if it rides one.
    /// </summary>
    public void Explode(CubeObjectInfo currentBlockInfo)
    {
        AudioManager.instance.PlayClip("Characters", "CreeperExplode");
        PoolManager.Spawn("creeperExplosion", transform.position);
        List<CubeObjectInfo> currentExplotionCubes = new List<CubeObjectInfo>();
        currentExplotionCubes.Add(currentBlockInfo);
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
        hitColliders = Physics.OverlapSphere(transform.position, radius - 0.5f);
        foreach (Collider c in hitColliders)
        {
            if (c.tag == "trunk")
            {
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
