using UnityEngine;
using System.Collections;

/// <summary>
/// The falling rock of a "meteorito" pool item (this is its first child). The item is put on a random
/// cube of the player's row or a few rows ahead; the rock falls onto it and the cube is blasted.
/// </summary>
public class MeteoritoBehaviour : MonoBehaviour
{
	public float fallTime = 1f;
	public float fallHeight = 10f;
	public int rowsAhead = 4;
	public CubeObjectInfo targetCube;

	public void InitMeteorito()
	{
		int file = Mathf.Min(CrossyController.instance.currentBlockInfo.fileIndexInList + Random.Range(0, rowsAhead + 1), TerrainBuilder.instance.maxFiles - 1);
		targetCube = TerrainBuilder.instance.cubeList[file].rowCubesList[Random.Range(0, TerrainBuilder.instance.maxRowLength)];
		transform.parent.position = targetCube.transform.position;
		transform.localPosition = Vector3.up * fallHeight;
		StartCoroutine("Fall");
	}

	public IEnumerator Fall()
	{
		float timer = 0;
		while (timer < fallTime)
		{
			timer += Time.deltaTime;
			transform.localPosition = Vector3.up * fallHeight * (1 - Mathf.Clamp01(timer / fallTime));
			yield return null;
		}
		AudioManager.instance.PlayClip("Characters", "CreeperExplode");
		PoolManager.Spawn("creeperExplosion", targetCube.transform.position);
		targetCube.OnMeteoritoExploded();
		transform.parent.GetComponent<PoolItem>().Recycle();
	}
}
