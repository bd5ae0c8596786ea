using UnityEngine;
using System.Collections;

/// <summary>
/// A turret on a futuristic grass cube. Every shootInterval seconds of a run, when the player is within
/// range, it turns to the player and fires a FuturisticShoot (tag "EnemieShoot") that blasts the
/// obstacle or catapult it meets.
/// </summary>
public class FuturisticEnemieBehaviour : MonoBehaviour
{
	public float shootInterval = 2f;
	public float shootSpeed = 5f;
	public float range = 6f;
	public CubeObjectInfo cube;

	public void Initialize(CubeObjectInfo enemieCube)
	{
		cube = enemieCube;
		StopCoroutine("ShootRoutine");
		StartCoroutine("ShootRoutine");
	}

	public IEnumerator ShootRoutine()
	{
		while (true)
		{
			yield return new WaitForSeconds(shootInterval);
			Vector3 dir = CrossyController.instance.transform.position - cube.transform.position;
			dir.y = 0;
			if (GameController.instance.gState == GameController.GameState.Playing && dir.magnitude < range)
			{
				transform.rotation = Quaternion.LookRotation(dir);
				PoolItem shot = PoolManager.Spawn("FuturisticShoot", cube.transform.position + Vector3.up);
				shot.GetComponent<FuturisticShoot>().SetProperties(dir, shootSpeed);
				AudioManager.instance.PlayClip("Characters", "laser");
			}
		}
	}
}
