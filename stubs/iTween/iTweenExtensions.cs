// Stand-in for the iTween extension methods (shortcut calls of the iTween plug-in, not available
// here): they start the same iTween components. MoveTo moves the object's local position, the
// space the game sets these objects in; AudioTo fades the object's AudioSource to a volume and
// pitch, AudioFrom sets them at once and fades back to the values it had (no AudioSource: no
// fade). The only ease type is easeOutExpo, iTween's default.
using UnityEngine;

public static class iTweenExtensions
{
	public static void MoveTo(this GameObject target, Vector3 position, float time, float delay, EaseType easeType)
	{
		iTween.Add(target, iTween.Kind.MoveLocal, time, delay).toPosition = position;
	}

	public static void AudioTo(GameObject target, float volume, float pitch, float time, float delay)
	{
		iTween tween = iTween.Add(target, iTween.Kind.Audio, time, delay);
		tween.toVolume = volume;
		tween.toPitch = pitch;
	}

	public static void AudioFrom(GameObject target, float volume, float pitch, float time, float delay)
	{
		AudioSource source = target.GetComponent<AudioSource>();
		if (source == null)
			return;
		iTween tween = iTween.Add(target, iTween.Kind.Audio, time, delay);
		tween.toVolume = source.volume;
		tween.toPitch = source.pitch;
		source.volume = volume;
		source.pitch = pitch;
	}
}
