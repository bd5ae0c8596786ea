using UnityEngine;

/// <summary>
/// A wagon. It may carry the leprechaun or, in candy rows, one of two cupcakes; infierno rows
/// show its halloween model.
/// </summary>
public class WagonBehaviour : VehicleBehaviour {

	public GameObject lepreChauns;
	public GameObject magdalena1;
	public GameObject magdalena2;
	public bool hasCharacter;

	public GameObject normalModel;
	public GameObject halloweenModel;

	public void SetHalloween () {
		normalModel.SetActive (false);
		halloweenModel.SetActive (true);
	}

	public void SetNormal () {
		normalModel.SetActive (true);
		halloweenModel.SetActive (false);
	}
}
