// Stand-in for the Everyplay gameplay-recording SDK: no recorder. Recording toggles a flag; metadata,
// thumbnails and the sharing page print what they would do.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Everyplay
{
    static bool _recording;

    public static event Action<bool> ReadyForRecording = delegate { };

    /// <summary>
    /// Fixed true; the real SDK checks the device.
    /// </summary>
    public static bool IsSupported() { return true; }

    public static bool IsRecordingSupported() { return true; }

    public static bool IsRecording() { return _recording; }

    public static void SetDisableSingleCoreDevices(bool disable) { }

    public static void SetMaxRecordingMinutesLength(int minutes) { }

    public static void StartRecording()
    {
        // Only sets the flag: no video is captured, unlike the real recorder.
        _recording = true;
        Debug.Log("Everyplay: recording started");
    }

    public static void StopRecording()
    {
        _recording = false;
        Debug.Log("Everyplay: recording stopped");
    }

    public static void SetMetadata(Dictionary<string, object> data)
    {
        List<string> values = new List<string>();
        foreach (KeyValuePair<string, object> pair in data) values.Add(pair.Key + "=" + pair.Value);
        Debug.Log("Everyplay: metadata " + string.Join(", ", values));
    }

    public static void SetThumbnailTargetTexture(Texture2D texture) { }

    public static void TakeThumbnail() { Debug.Log("Everyplay: thumbnail taken"); }

    public static void ShowSharingModal() { Debug.Log("Everyplay: sharing page shown"); }
}
