using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A creeper walks to the player as a zombie does. Near the player it lights its fuse, stops, and
/// when the fuse has burnt it blasts its cube and the four beside it, wagons and creepers around it
/// and the log parts next to it.
/// </summary>
public class CreeperBehaviour : ZombieBehaviour
{
	public float fuseDistance = 1.5f;
	public float fuseTime = 1.2f;
	public float blastRadius = 2f;

	/// <summary>
	/// A pooled creeper comes back unlit, in the creeper mesh of the current clima.
	/// </summary>
	public void InitCreeper()
	{
		GetComponent<TweenScale>().enabled = false;
		GetComponent<TweenColor>().enabled = false;
		skRenderer.sharedMesh = TerrainsManager.instance.GetCurrentCreeperMesh();
		Initialize();
	}

	void Update()
	{
		if (exploding)
		{
			if (Time.time - explodeStartTime >= fuseTime)
				Explode();
		}
		else if (GameController.instance.gState == GameController.GameState.Playing && GetComponent<Collider>().enabled
			&& Vector3.Distance(mTrans.position, target.position) < fuseDistance)
		{
			StopCoroutine("ZombieBehaviourRoutine");
			explodeStartTime = Time.time;
			exploding = true;
			AudioManager.instance.PlayClip("Characters", "CreeperFuse");
		}
	}

	void OnTriggerEnter(Collider col)
	{
		// A wagon squashes a creeper as it squashes a zombie, and the creeper counts as defeated.
		if (col.tag == "vehicle" && GetComponent<Collider>().enabled)
		{
			StopAllCoroutines();
			currentBlockInfo.isFree = true;
			GetComponent<Collider>().enabled = false;
			CreeperManager.instance.currentCreepers.Remove(this);
			CreeperManager.instance.OnCreeperDefeated();
			StartCoroutine("AplastarZombie");
		}
	}

	public void Explode()
	{
		// The collider goes off first, so a blast that reaches this creeper again (or a squashed
		// one) does nothing.
		if (!GetComponent<Collider>().enabled)
			return;
		GetComponent<Collider>().enabled = false;
		CreeperManager.instance.OnCreeperDefeated();

		Vector3 center = mTrans.position;
		int x = currentBlockInfo.rowIndexInList;
		int z = currentBlockInfo.fileIndexInList;
		// Neighbours off the grid come back null and are skipped.
		List<CubeObjectInfo> cubes = new List<CubeObjectInfo> { currentBlockInfo, CheckCubeAvailability(x + 1, z),
			CheckCubeAvailability(x - 1, z), CheckCubeAvailability(x, z + 1), CheckCubeAvailability(x, z - 1) };
		RemoveCreeper();

		AudioManager.instance.PlayClip("Characters", "CreeperExplode");
		PoolManager.Spawn("creeperExplosion", center);
		foreach (CubeObjectInfo cube in cubes)
		{
			if (cube != null)
				cube.OnCreeperExploded();
		}
		foreach (Collider c in Physics.OverlapSphere(center, blastRadius))
		{
			if (c.tag == "vehicle")
				c.GetComponent<PoolItem>().Recycle();
			else if (c.tag == "creeper")
				c.GetComponent<CreeperBehaviour>().Explode();
		}
		foreach (Collider c in Physics.OverlapSphere(center, blastRadius - 0.5f))
		{
			if (c.tag != "trunk")
				continue;
			if (CrossyController.instance.currentTrunkPart == c.GetComponent<TrunkPartBehaviour>())
			{
				CrossyController.instance.transform.parent = null;
				CrossyController.instance.StartCoroutine("FallWater");
			}
			c.GetComponent<TrunkPartBehaviour>().ExplodeTrunk();
		}
	}

	/// <summary>
	/// Takes the creeper off the board: out of the manager's list, its cube freed, back to the pool.
	/// </summary>
	public void RemoveCreeper()
	{
		CreeperManager.instance.currentCreepers.Remove(this);
		StopAllCoroutines();
		currentBlockInfo.isFree = true;
		mTrans.parent = null;
		GetComponent<PoolItem>().Recycle();
	}
}
