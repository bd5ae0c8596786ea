/*
 * Forwards this button's editor option to the skin editor when clicked.
 */
using UnityEngine;

public class SectionEditorScript : MonoBehaviour
{
    public SkinEditor.editorOptions option;

    public void ClickOption()
    {
        SkinEditor.instance.OnClickOption(option);
    }
}
