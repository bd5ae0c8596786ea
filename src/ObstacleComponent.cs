/*
 * World element carrying its obstacle's renderer, mesh filter, collider and collider flag.
 */
using UnityEngine;

public class ObstacleComponent : WorldElement
{
    public MeshRenderer mr;
    public MeshFilter mf;
    public MeshCollider mc;

    public bool hasCollider = false;
}
