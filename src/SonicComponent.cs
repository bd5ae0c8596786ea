using UnityEngine;
using System.Collections;

/// <summary>
/// A power that spins and dashes straight up the column, at most dashCubes cubes, stopping before an
/// obstacle, water or a hole. While attacking, a blast on his cube does not drop him.
/// </summary>
public class SonicComponent : ControlledHabilitie
{
	public bool attacking;
	public int dashCubes = 6;
	public float dashSpeed = 15;

	public override void ResetPower()
	{
		attacking = false;
		StopAllCoroutines();
		GetComponent<Animation>().Play("idle");
	}

	public IEnumerator ExecuteKame()
	{
		CrossyController player = CrossyController.instance;
		attacking = true;
		player.canswipe = false;
		player.FaceNewDirection(CrossyDirectionController.SwipeDirection.Up);
		GetComponent<Animation>().Play("spin");
		for (int i = 0; i < dashCubes; i++)
		{
			int file = player.currentBlockInfo.fileIndexInList + 1;
			if (file >= TerrainBuilder.instance.maxFiles)
				break;
			CubeObjectInfo next = TerrainBuilder.instance.cubeList[file].rowCubesList[player.currentBlockInfo.rowIndexInList];
			if (next.hasObstacle || next.cubeType == TerrainBuilder.cubeTypes.water || next.cubeType == TerrainBuilder.cubeTypes.hole)
				break;
			Vector3 goal = next.transform.position;
			goal.y = player.baseHeight;
			while (player.transform.position != goal)
			{
				player.transform.position = Vector3.MoveTowards(player.transform.position, goal, dashSpeed * Time.deltaTime);
				yield return null;
			}
			player._currentBlockInfo = next;
			player.forwardDistance++;
			// Score and distance unlocks count only past the farthest row reached.
			if (player.forwardDistance > player.maxForwardDistance)
			{
				player.maxForwardDistance = player.forwardDistance;
				UnlockCharacterController.instance.CheckDistanceUnlocks(player.forwardDistance);
				ScoreManager.instance.UpdateDistance(player.forwardDistance);
			}
		}
		player.canswipe = true;
		OnFinishedPower();
		ResetPower();
	}
}
