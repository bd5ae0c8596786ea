using UnityEngine;

/// <summary>
/// Singleton set in Awake. One hint bubble that floats over a transform (the leprechaun's wagon,
/// the shinigami apple) until FinishMessage, or until that object is put away.
/// </summary>
public class UnlockHelperManager : MonoBehaviour {

	public static UnlockHelperManager instance;

	public GameObject bubble;
	public UILabel messageLabel;
	public Vector3 offset = new Vector3 (0, 1.5f, 0);

	Transform target;

	void Awake(){
		instance = this;
	}

	void Update(){
		if (target == null) {
			return;
		}

		if (!target.gameObject.activeInHierarchy) {
			FinishMessage ();
			return;
		}

		bubble.transform.position = target.position + offset;
	}

	public void SetUnlockMessage(Transform t, string message){
		target = t;
		messageLabel.text = message;
		NGUITools.SetActive (bubble, true);
		bubble.transform.position = t.position + offset;
	}

	public void FinishMessage(){
		target = null;
		NGUITools.SetActive (bubble, false);
	}
}
