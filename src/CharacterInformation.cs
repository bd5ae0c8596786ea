/*
 * Gives CrossyController the hop's height curve for each character model.
 */
using UnityEngine;

public class CharacterInformation : MonoBehaviour {

	public AnimationCurve jumpCurve;
	public bool hasAnim;

}
