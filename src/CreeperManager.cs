using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// As each far row is built during a run, it may bring a creeper (or a zombie on a zombie terrain)
/// onto the last rows, by the current clima's creeperProbability at that row's z. Keeps the walking
/// creepers and zombies, takes zombies off once their row is gone, and counts the creepers defeated.
/// </summary>
public class CreeperManager : MonoBehaviour
{
	public static CreeperManager instance;
	public List<CreeperBehaviour> currentCreepers = new List<CreeperBehaviour>();
	public List<ZombieBehaviour> currentZombies = new List<ZombieBehaviour>();
	public int explodedCreepers;
	int lastFarZ;

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		// A restart sends everything back to the pools; those leave the lists.
		currentCreepers.RemoveAll(c => !c.gameObject.activeSelf);
		currentZombies.RemoveAll(z => !z.gameObject.activeSelf);
		UpdateZombies();

		if (TerrainBuilder.instance.lastFarZ == lastFarZ)
			return;
		lastFarZ = TerrainBuilder.instance.lastFarZ;
		if (GameController.instance.gState == GameController.GameState.Playing
			&& Random.value < TerrainsManager.instance.GetCurrentTerrainData().creeperProbability.Evaluate(lastFarZ))
		{
			SpawnCreature();
		}
	}

	void SpawnCreature()
	{
		if (TerrainBuilder.instance.currentType == TerrainBuilder.terrainTypes.zombie)
		{
			ZombieBehaviour zombie = PoolManager.Spawn("zombie").GetComponent<ZombieBehaviour>();
			zombie.Initialize();
			// Initialize sends it back to the pool when the last rows have no free grass.
			if (zombie.gameObject.activeSelf)
				currentZombies.Add(zombie);
		}
		else
		{
			CreeperBehaviour creeper = PoolManager.Spawn("creeper").GetComponent<CreeperBehaviour>();
			creeper.InitCreeper();
			if (creeper.gameObject.activeSelf && !currentCreepers.Contains(creeper))
				currentCreepers.Add(creeper);
		}
	}

	/// <summary>
	/// A zombie that reaches the player's cube ends the run; one left behind the first row goes back
	/// to the pool (creepers go with their row's cubes).
	/// </summary>
	void UpdateZombies()
	{
		for (int i = currentZombies.Count - 1; i >= 0; i--)
		{
			ZombieBehaviour zombie = currentZombies[i];
			Vector3 gap = zombie.mTrans.position - CrossyController.instance.transform.position;
			gap.y = 0;
			if (zombie.mTrans.position.z < TerrainBuilder.instance.cubeList[0].rowCubesList[0].transform.position.z - 0.5f)
			{
				currentZombies.RemoveAt(i);
				zombie.GetComponent<PoolItem>().Recycle();
			}
			else if (gap.magnitude < zombie.minDistance && zombie.GetComponent<Collider>().enabled
				&& GameController.instance.gState == GameController.GameState.Playing)
			{
				zombie.StartCoroutine("LostRoutine");
			}
		}
	}

	/// <summary>
	/// A creeper blown up or squashed: counted here, in the challenge task and in the quest.
	/// </summary>
	public void OnCreeperDefeated()
	{
		explodedCreepers++;
		TaskController.instance.explodedCreepers++;
		MissionsManager.instance.OnNewCreeperDefeated();
	}
}
