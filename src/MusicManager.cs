using System.Collections;
using UnityEngine;

/// <summary>
/// Background music: the current clima's tune during a run, the menu tune and the tune played
/// while an online opponent is being looked for. Changes fade out and in; pausing lowers the volume.
/// </summary>
public class MusicManager : MonoBehaviour {

	public static MusicManager instance;

	public AudioSource source;
	public AudioClip menuClip;
	public AudioClip findingClip;

	public float volume = 1f;
	public float pausedVolume = 0.3f;
	public float fadeTime = 0.5f;

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// true plays the current clima's music, false fades the music out.
	/// </summary>
	public void PlayMusic (bool play) {
		StopAllCoroutines ();
		StartCoroutine (FadeTo (play ? TerrainsManager.instance.GetCurrentMusic () : null));
	}

	public void FadeToMenu () {
		StopAllCoroutines ();
		StartCoroutine (FadeTo (menuClip));
	}

	/// <summary>
	/// Started by the caller: false fades to the finding tune, true back to the clima's music.
	/// </summary>
	public IEnumerator DoFadeToFinding (bool found) {
		return FadeTo (found ? TerrainsManager.instance.GetCurrentMusic () : findingClip);
	}

	public void DowngradeVolume () {
		source.volume = volume * pausedVolume;
	}

	public void UpgradeVolume () {
		source.volume = volume;
	}

	/// <summary>
	/// Runs on unscaled time so it also fades while the game is paused.
	/// </summary>
	IEnumerator FadeTo (AudioClip clip) {
		if (source.isPlaying && source.clip == clip) {
			source.volume = volume;
			yield break;
		}

		while (source.isPlaying && source.volume > 0) {
			source.volume = Mathf.MoveTowards (source.volume, 0, Time.unscaledDeltaTime / fadeTime);
			yield return null;
		}

		source.Stop ();
		source.clip = clip;
		if (clip == null)
			yield break;

		source.volume = 0;
		source.Play ();
		while (source.volume < volume) {
			source.volume = Mathf.MoveTowards (source.volume, volume, Time.unscaledDeltaTime / fadeTime);
			yield return null;
		}
	}
}
