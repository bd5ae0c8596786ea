/*
 * Serializable wrapper holding one obstacle GameObject reference.
 */
using UnityEngine;

[System.Serializable]
public class TerrainObstacle
{
	public GameObject obstacleObject;
}
