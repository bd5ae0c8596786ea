using UnityEngine;

public class TerrainElement : MonoBehaviour
{
    public MeshRenderer[] meshes;

    public void SetClima()
    {
        foreach (MeshRenderer meshRenderer in meshes)
        {
            // Each renderer gets its own random mountain mesh, not one shared pick.
            meshRenderer.material = TerrainGenerator.instance.currentWorld.diffuse_material;

            meshRenderer.GetComponent<MeshFilter>().mesh = TerrainsManager.instance.GetCurrentMountainMesh();
        }
    }
}
