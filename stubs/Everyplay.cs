// Stands in for the Everyplay gameplay recorder. No device recorder: the host says whether recording is
// available (Everyplay.SetReadyForRecording); a recording keeps its metadata in Everyplay.Metadata and the
// sharing modal of the last video is noted in Everyplay.SharingModalShown. Cleared by Engine.OnReset.
using System.Collections.Generic;
using UnityEngine;

public static class Everyplay
{
	public delegate void ReadyForRecordingDelegate(bool enabled);
	public static event ReadyForRecordingDelegate ReadyForRecording;

	public static readonly Dictionary<string, object> Metadata = new Dictionary<string, object>();
	public static bool SharingModalShown;
	static bool ready, recording, hasVideo;

	static Everyplay()
	{
		Engine.OnReset += () => { ReadyForRecording = null; Metadata.Clear(); SharingModalShown = ready = recording = hasVideo = false; };
	}

	public static void SetReadyForRecording(bool enabled)
	{
		ready = enabled;
		if (!enabled) recording = false;
		ReadyForRecording?.Invoke(enabled);
	}

	public static bool IsRecordingSupported() => ready;
	public static bool IsReadyForRecording() => ready;
	public static bool IsRecording() => recording;

	public static void StartRecording()
	{
		if (!ready || recording) return;
		recording = true;
		Metadata.Clear();
	}

	public static void StopRecording()
	{
		if (!recording) return;
		recording = false;
		hasVideo = true;
	}

	public static void SetMetadata(string key, object val) => Metadata[key] = val;

	public static void ShowSharingModal()
	{
		if (hasVideo) SharingModalShown = true;
	}
}
