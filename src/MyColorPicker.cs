/*
 * Lets the player pick a color by releasing the mouse over a palette object while the skin
 * editor's palette window is open; the sampled color tints a preview sprite and becomes curColor.
 */
using UnityEngine;

public class MyColorPicker : MonoBehaviour
{
    public Texture2D texture2D;
    public UISprite selectedColorSprite;
    public Color curColor;
    public Camera cam;
    public static MyColorPicker instance;
    private void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (SkinEditor.instance.paletteWindow.activeSelf)
        {
            if (Input.GetMouseButtonUp(0))
            {
                Ray ray = cam.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.collider.tag == "palette")
                    {


                        Vector2 pixelUV = hit.textureCoord;
                        pixelUV.x *= texture2D.width;
                        pixelUV.y *= texture2D.height;
                        // Samples the texture bilinearly at the hit's second UV set; raycast
                        // texture coordinates are only filled in when the collider is a
                        // MeshCollider.
                        Color c = texture2D.GetPixelBilinear(hit.textureCoord2.x, hit.textureCoord2.y);
                        selectedColorSprite.color = c;
                        curColor = c;
                    }
                }
            }
        }
    }
}
