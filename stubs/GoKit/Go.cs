// Stand-in for GoKit's Go (prime31's tween library, not available here): Go.to starts a tween
// that, after its delay, changes the named properties (or fields) of the target over game time,
// sets the exact end values at the end and then fires its onComplete handler. Tweens are run by
// one Go component on a "GoKit" object kept across scene loads.
using System.Collections.Generic;
using UnityEngine;

public class Go : MonoBehaviour
{
	private static Go instance;
	private readonly List<GoTween> tweens = new List<GoTween>();

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		if (instance == null)
		{
			GameObject host = new GameObject("GoKit");
			DontDestroyOnLoad(host);
			instance = host.AddComponent<Go>();
		}
		GoTween tween = new GoTween(target, duration, config);
		instance.tweens.Add(tween);
		return tween;
	}

	public static void killAllTweensWithTarget(object target)
	{
		if (instance != null)
			instance.tweens.RemoveAll(t => t.target == target);
	}

	void Update()
	{
		foreach (GoTween tween in tweens.ToArray())
		{
			if (!tweens.Contains(tween))
				continue;
			if (tween.Advance(Time.deltaTime))
			{
				tweens.Remove(tween);
				tween.Complete();
			}
		}
	}
}
