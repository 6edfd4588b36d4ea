// Stand-in for iTween (tweening plug-in, not available here). As in iTween, each tween is an
// iTween component added to the target object: it moves the object, or changes the volume and
// pitch of its AudioSource, over game time and removes itself when done. A new tween of the same
// kind replaces a running one on that object. PointOnPath gives a point on a Catmull-Rom curve
// through the path; DrawPath is an editor preview and draws nothing.
using UnityEngine;

public enum EaseType { easeOutExpo }

public class iTween : MonoBehaviour
{
	internal enum Kind { Move, MoveLocal, Audio }

	internal Kind kind;
	internal Vector3 toPosition;
	internal float toVolume, toPitch, time, delay;

	private bool started;
	private float elapsed;
	private Vector3 fromPosition;
	private float fromVolume, fromPitch;
	private AudioSource source;

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		Add(target, Kind.Move, time, 0f).toPosition = position;
	}

	public static Vector3 PointOnPath(Transform[] path, float percent)
	{
		Vector3[] points = new Vector3[path.Length];
		for (int i = 0; i < path.Length; i++)
			points[i] = path[i].position;
		return PointOnCurve(points, percent);
	}

	public static void DrawPath(Transform[] path, Color color) { }

	internal static iTween Add(GameObject target, Kind kind, float time, float delay)
	{
		foreach (iTween running in target.GetComponents<iTween>())
			if (running.kind == kind)
				Destroy(running);
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.time = time;
		tween.delay = delay;
		return tween;
	}

	void Update()
	{
		if (delay > 0f)
		{
			delay -= Time.deltaTime;
			return;
		}
		if (!started)
			Begin();
		elapsed += Time.deltaTime;
		float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		Apply(Ease(t));
		if (t >= 1f)
			Destroy(this);
	}

	private void Begin()
	{
		started = true;
		fromPosition = kind == Kind.MoveLocal ? transform.localPosition : transform.position;
		source = GetComponent<AudioSource>();
		if (source != null)
		{
			fromVolume = source.volume;
			fromPitch = source.pitch;
		}
	}

	private void Apply(float e)
	{
		switch (kind)
		{
			case Kind.Move:
				transform.position = Vector3.Lerp(fromPosition, toPosition, e);
				break;
			case Kind.MoveLocal:
				transform.localPosition = Vector3.Lerp(fromPosition, toPosition, e);
				break;
			case Kind.Audio:
				if (source != null)
				{
					source.volume = Mathf.Lerp(fromVolume, toVolume, e);
					source.pitch = Mathf.Lerp(fromPitch, toPitch, e);
				}
				break;
		}
	}

	private static float Ease(float t)
	{
		return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
	}

	private static Vector3 PointOnCurve(Vector3[] path, float percent)
	{
		int n = path.Length;
		Vector3[] pts = new Vector3[n + 2];
		System.Array.Copy(path, 0, pts, 1, n);
		bool closed = path[0] == path[n - 1];
		pts[0] = closed ? path[n - 2] : path[0] + (path[0] - path[1]);
		pts[n + 1] = closed ? path[1] : path[n - 1] + (path[n - 1] - path[n - 2]);

		int sections = n - 1;
		int i = Mathf.Min(Mathf.FloorToInt(percent * sections), sections - 1);
		float u = percent * sections - i;
		Vector3 a = pts[i], b = pts[i + 1], c = pts[i + 2], d = pts[i + 3];
		return (((a * -1f) + b * 3f - c * 3f + d) * (u * u * u)
			+ (a * 2f - b * 5f + c * 4f - d) * (u * u)
			+ (c - a) * u
			+ b * 2f) * 0.5f;
	}
}
