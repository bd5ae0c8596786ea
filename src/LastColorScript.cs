/*
 * Remembers a color and makes it the picker's current color when clicked.
 */
using UnityEngine;

public class LastColorScript : MonoBehaviour
{
    public Color c;
    public void SetColor(Color col)
    {
        c = col;
    }
    public void OnClickColor()
    {
        MyColorPicker.instance.curColor = c;
    }
}
