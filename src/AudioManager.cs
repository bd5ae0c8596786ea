using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sound effects, looked up by group ("Effects", "Characters", "hud", "ambient") and clip name.
/// A name the scene has no clip for plays nothing.
/// </summary>
public class AudioManager : MonoBehaviour {

	[System.Serializable]
	public class ClipGroup {
		public string name;
		public List<AudioClip> clips;
	}

	public static AudioManager instance;

	public AudioSource source;
	public List<ClipGroup> groups;

	void Awake () {
		instance = this;
	}

	public void PlayClip (string group, string clipName) {
		ClipGroup clipGroup = groups.Find (g => g.name == group);
		if (clipGroup == null)
			return;

		AudioClip clip = clipGroup.clips.Find (c => c.name == clipName);
		if (clip != null)
			Play (clip, 1f);
	}

	public void Play (AudioClip clip, float volume) {
		source.PlayOneShot (clip, volume);
	}
}
