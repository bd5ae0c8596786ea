/*
 * Holds a mountain piece's renderers grouped into details, obstacles, floors and rails.
 */
using System.Collections.Generic;
using UnityEngine;

public class MountainComponent : MonoBehaviour
{
	public List<MeshRenderer> details;
	public List<MeshRenderer> Obstacles;
	public List<MeshRenderer> floors;
	public List<MeshRenderer> rails;
	public void SetMesh(bool hasTrain)
	{
	}
}
