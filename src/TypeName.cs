/*
 * Serializable pair linking a terrain cube type to a pool name string.
 */
using UnityEngine;

[System.Serializable]
public class TypeName
{
	public TerrainBuilder.cubeTypes type;
	public string poolName;
}
