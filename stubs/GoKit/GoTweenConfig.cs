// Stand-in for GoKit's GoTweenConfig and GoEaseType (prime31's tween library, not available
// here): the fluent settings of a tween: delay, ease, the properties to change (end values,
// absolute or relative to the start) and the completion handler.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GoEaseType { Linear, QuadOut, EaseInOutQuad }

public class GoTweenConfig
{
	internal class Property
	{
		public string name;
		public object end;
		public bool isRelative;
	}

	internal readonly List<Property> properties = new List<Property>();
	internal float delay;
	internal GoEaseType easeType = GoEaseType.Linear;
	internal Action<GoTween> onCompleteHandler;

	public GoTweenConfig setDelay(float seconds) { delay = seconds; return this; }
	public GoTweenConfig setEaseType(GoEaseType ease) { easeType = ease; return this; }
	public GoTweenConfig onComplete(Action<GoTween> handler) { onCompleteHandler = handler; return this; }

	public GoTweenConfig floatProp(string propertyName, float end, bool isRelative = false) { return Add(propertyName, end, isRelative); }
	public GoTweenConfig localPosition(Vector3 end, bool isRelative = false) { return Add("localPosition", end, isRelative); }
	public GoTweenConfig scale(Vector3 end, bool isRelative = false) { return Add("localScale", end, isRelative); }

	private GoTweenConfig Add(string name, object end, bool isRelative)
	{
		properties.Add(new Property { name = name, end = end, isRelative = isRelative });
		return this;
	}
}
