// Stand-in for ClockStone's AudioController (audio toolkit plug-in, not available here):
// the calls are accepted and nothing is played (there is no audio output here).
using UnityEngine;

public static class AudioController
{
	public static void Play(string audioID) { }
	public static void Play(string audioID, Transform parent) { }
	public static void Stop(string audioID) { }
	public static void PlayMusicPlaylist() { }
	public static void StopMusic(float fadeOut) { }
}
