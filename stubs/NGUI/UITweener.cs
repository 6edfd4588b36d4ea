// Stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenPosition, TweenScale and
// AnimationOrTween.Direction; NGUI UI library, not available here): they run over game time, apply
// their value each frame and fire onFinished at the end; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace AnimationOrTween
{
	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
}

// factor goes 0 -> 1 forward (from -> to) and 1 -> 0 in reverse. With ignoreTimeScale (the default)
// it runs on unscaled time, so menu tweens still finish while the game is paused.
public abstract class UITweener : MonoBehaviour
{
	public static UITweener current;

	public float delay;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float factor;
	float sign = 1f;
	float waited;
	bool started;

	public AnimationOrTween.Direction direction
	{
		get { return sign < 0f ? AnimationOrTween.Direction.Reverse : AnimationOrTween.Direction.Forward; }
	}

	protected abstract void Apply(float f);

	protected void Update()
	{
		float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!started) { started = true; waited = 0f; }
		if (waited < delay) { waited += dt; return; }

		factor = Mathf.Clamp01(factor + sign * (duration > 0f ? dt / duration : 1f));
		Apply(factor);
		if (sign > 0f ? factor < 1f : factor > 0f) return;

		enabled = false;
		UITweener before = current;
		current = this;
		EventDelegate.Execute(onFinished);
		current = before;
	}

	public void Play(bool forward)
	{
		sign = forward ? 1f : -1f;
		Run();
	}

	void Run()
	{
		if (!enabled) started = false;
		enabled = true;
	}

	// Turns a tween that has moved away from its start back the other way; one at the start plays forward.
	public void Toggle()
	{
		sign = factor > 0f ? -sign : 1f;
		Run();
	}

	public void ResetToBeginning()
	{
		started = false;
		factor = sign < 0f ? 1f : 0f;
		Apply(factor);
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	float ownAlpha = 1f;

	// The alpha of the widget or panel on this object.
	public float value
	{
		get { UIRect r = GetComponent<UIRect>(); return r != null ? r.alpha : ownAlpha; }
		set { UIRect r = GetComponent<UIRect>(); if (r != null) r.alpha = value; else ownAlpha = value; }
	}

	protected override void Apply(float f) { value = Mathf.Lerp(from, to, f); }
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	protected override void Apply(float f) { value = Vector3.Lerp(from, to, f); }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void Apply(float f) { value = Vector3.Lerp(from, to, f); }
}
