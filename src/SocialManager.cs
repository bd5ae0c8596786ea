using UnityEngine;

/// <summary>
/// Signs the player in to the platform's game service, which the achievements need.
/// </summary>
public class SocialManager : MonoBehaviour {

	public static SocialManager instance;

	void Awake () {
		instance = this;
	}

	public void LoginSocial () {
		if (Social.localUser.authenticated)
			return;

		Social.localUser.Authenticate ((bool success) => {
			Debug.Log (success ? "signed in" : "sign-in failed");
		});
	}
}
