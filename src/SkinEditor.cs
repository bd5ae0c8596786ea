using UnityEngine;

/// <summary>
/// Singleton set in Awake. The skin editor: a palette window to pick a colour (MyColorPicker),
/// the last colours painted (LastColorScript), a model turned by dragging (DragZone), and the
/// option buttons (SectionEditorScript) that paint, size and wear the edited skin.
/// </summary>
public class SkinEditor : MonoBehaviour {

	public static SkinEditor instance;

	public enum editorOptions { palette, paint, taller, shorter, wider, narrower, wear }

	public GameObject paletteWindow;
	public Transform editedModel;
	public SkinEditedInfo editedSkin;
	public LastColorScript[] lastColors;

	public float dragSpeed = 0.5f;
	public float sizeStep = 0.1f;
	public float minSize = 0.5f;
	public float maxSize = 1.5f;

	void Awake(){
		instance = this;
	}

	/// <summary>
	/// A drag to the right turns the model's front to the right.
	/// </summary>
	public void ProcessDrag(Vector2 delta){
		editedModel.Rotate (0, -delta.x * dragSpeed, 0);
	}

	public void OnClickOption(editorOptions option){
		switch (option) {
		case editorOptions.palette:
			paletteWindow.SetActive (!paletteWindow.activeSelf);
			break;
		case editorOptions.paint:
			Paint (MyColorPicker.instance.curColor);
			break;
		case editorOptions.taller:
		case editorOptions.shorter:
			editedSkin.height = Resize (editedSkin.height, option == editorOptions.taller);
			break;
		case editorOptions.wider:
		case editorOptions.narrower:
			editedSkin.width = Resize (editedSkin.width, option == editorOptions.wider);
			break;
		case editorOptions.wear:
			MarketController.instance.SelectEditedItemOnLostChallenge (editedSkin);
			CrossyController.instance.SetCharacter (editedSkin);
			break;
		}

		editedModel.localScale = new Vector3 (editedSkin.width, editedSkin.height, editedSkin.width);
	}

	float Resize(float size, bool grow){
		return Mathf.Clamp (size + (grow ? sizeStep : -sizeStep), minSize, maxSize);
	}

	/// <summary>
	/// The newest colour goes first in the last colours; the oldest drops off the end.
	/// </summary>
	void Paint(Color c){
		editedSkin.unlockMaterial.color = c;
		editedModel.GetChild (1).GetComponent<Renderer> ().material = editedSkin.unlockMaterial;

		for (int i = lastColors.Length - 1; i > 0; i--) {
			lastColors [i].SetColor (lastColors [i - 1].c);
		}
		lastColors [0].SetColor (c);
	}
}
