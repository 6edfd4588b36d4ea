// Stand-in for GoKit's GoTween (prime31's tween library, not available here): one running tween.
// Start values are read when its delay has passed; float and Vector3 members are interpolated
// with the configured ease, found by reflection on the target (property first, then field) once,
// when the tween begins.
using System.Reflection;
using UnityEngine;

/// <summary>
/// Runs one tween once, forward, from the values read when its delay ends to its end values, with
/// no way to pause, rewind, reverse or loop it; GoKit's GoTween offers play, pause, rewind and
/// looping through iterations.
/// </summary>
public class GoTween
{
	public readonly object target;
	public readonly float duration;
	private readonly GoTweenConfig config;
	private float delayLeft, elapsed;
	private bool started;
	private object[] from, to;
	private MemberInfo[] members;

	public GoTween(object target, float duration, GoTweenConfig config)
	{
		this.target = target;
		this.duration = duration;
		this.config = config;
		delayLeft = config.delay;
	}

	internal bool Advance(float deltaTime)
	{
		if (delayLeft > 0f)
		{
			delayLeft -= deltaTime;
			if (delayLeft > 0f)
				return false;
			deltaTime = -delayLeft;
		}
		if (!started)
			Begin();
		elapsed += deltaTime;
		float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		float e = Ease(t);
		for (int i = 0; i < from.Length; i++)
		{
			object value = from[i] is float f
				? f + ((float)to[i] - f) * e
				: (object)((Vector3)from[i] + ((Vector3)to[i] - (Vector3)from[i]) * e);
			Set(members[i], t >= 1f ? to[i] : value);
		}
		return t >= 1f;
	}

	internal void Complete()
	{
		if (config.onCompleteHandler != null)
			config.onCompleteHandler(this);
	}

	private void Begin()
	{
		started = true;
		int n = config.properties.Count;
		from = new object[n];
		to = new object[n];
		members = new MemberInfo[n];
		for (int i = 0; i < n; i++)
		{
			GoTweenConfig.Property p = config.properties[i];
			members[i] = Member(p.name);
			from[i] = Get(members[i]);
			to[i] = !p.isRelative ? p.end
				: p.end is float f ? (object)((float)from[i] + f)
				: (Vector3)from[i] + (Vector3)p.end;
		}
	}

	private float Ease(float t)
	{
		switch (config.easeType)
		{
			case GoEaseType.QuadOut: return 1f - (1f - t) * (1f - t);
			case GoEaseType.EaseInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			default: return t;
		}
	}

	private MemberInfo Member(string name)
	{
		return (MemberInfo)target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance)
			?? target.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
	}

	private object Get(MemberInfo member)
	{
		return member is PropertyInfo prop ? prop.GetValue(target) : ((FieldInfo)member).GetValue(target);
	}

	private void Set(MemberInfo member, object value)
	{
		if (member is PropertyInfo prop)
			prop.SetValue(target, value);
		else
			((FieldInfo)member).SetValue(target, value);
	}
}
