/*
 * Gives the attached mesh filter a random mesh and the current terrain's diffuse material. The
 * mesh comes from meshes in the city clima and from apocMeshes in any other.
 */
using System;
using UnityEngine;

public class PosibleMeshes : MonoBehaviour
{
    public Mesh[] meshes;
    public Mesh[] apocMeshes;

    public void SetRandom()
    {
        if (TerrainsManager.instance.currentClima == TerrainsManager.climaTypes.city)
        {
            GetComponent<MeshFilter>().mesh = meshes[UnityEngine.Random.Range(0, meshes.Length)];
            GetComponent<MeshRenderer>().material = TerrainsManager.instance.GetCurrentNormalMaterial();
        }
        else
        {
            GetComponent<MeshFilter>().mesh = apocMeshes[UnityEngine.Random.Range(0, apocMeshes.Length)];
            GetComponent<MeshRenderer>().material = TerrainsManager.instance.GetCurrentNormalMaterial();
        }
    }
}
