/*
 * Restyles each listed renderer for a clima, giving it that clima's diffuse material and its own
 * randomly drawn mountain mesh.
 */
using UnityEngine;

public class TerrainElement : MonoBehaviour
{
    public MeshRenderer[] meshes;

    public void SetClima(TerrainsManager.climaTypes clima)
    {
        TerrainMeshes data = TerrainsManager.instance.terrainsMeshes.Find(tm => tm.clima == clima);
        foreach (MeshRenderer meshRenderer in meshes)
        {
            meshRenderer.material = data.diffuseMaterial;

            meshRenderer.GetComponent<MeshFilter>().mesh = data.mountainMesh[UnityEngine.Random.Range(0, data.mountainMesh.Length)];
        }
    }
}
