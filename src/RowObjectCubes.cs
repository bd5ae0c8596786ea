/*
 * Serializable data holders for terrain rows: CubeInfo describes one cube, RowInfo groups a row's
 * cube descriptions with its type, direction, water speed and climate, and RowCubeInfo keeps the
 * live objects, creators and counters of a row.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CubeInfo
{
	public TerrainBuilder.cubeTypes cubeType;
	public bool hasObstacle;
	public bool hasDetail;
	public float velocity;
	public CubeObjectInfo cubeObject;
	
	/// <summary>
	/// Only the type is set here; the flags and velocity keep their defaults of false and 0, and
	/// cubeObject stays null.
	/// </summary>
	public CubeInfo(TerrainBuilder.cubeTypes type)
	{
		cubeType = type;
	}
}

[System.Serializable]
public class RowInfo
{
	public TerrainBuilder.cubeTypes rowType;
	public int direction;
	public float waterVel;
	public List<CubeInfo> cubesInfo;
	public TerrainsManager.climaTypes climaType;
}

[System.Serializable]
public class RowCubeInfo
{
	public List<CubeObjectInfo> rowCubesList;
	public int direction;
	public float waterVel;
	public TerrainBuilder.cubeTypes rowType;
	public VehicleCreator vc;
	public TrunkCreator tc;
	public EstampidaCreator ec;
	public int obstacleCount;
	public int emptyCount;
	public TerrainsManager.climaTypes climaType;
	
	public GameObject river;
	public GameObject ground;
	public GameObject mountainLeft;
	public GameObject mountainRight;
	
	public GameObject behindObject;
	
	public List<GameObject> otherObjects;
	
	/// <summary>
	/// Starts at 2 for every new row.
	/// </summary>
	public int currentObstacleWidth = 2;
	public bool sideOccupied = false;
	
	
	/// <summary>
	/// Only rowCubesList is created here; the other reference fields stay null until assigned.
	/// </summary>
	public RowCubeInfo()
	{
		rowCubesList = new List<CubeObjectInfo>();
	}
}
