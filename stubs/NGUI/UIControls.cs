// Stand-in for NGUI's UIButton, UIProgressBar and UISlider (NGUI UI library, not available here):
// a button keeps its enabled state and fires onClick from OnClick(); a bar keeps its value and fires onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
	public Color defaultColor = Color.white;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	// The host delivers a tap as SendMessage("OnClick"); a disabled button ignores it.
	public void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public Transform thumb;
	public UIWidget foregroundWidget;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	float barValue = 1f;

	// Setting a new value fires onChange, with current pointing at this bar while it runs.
	public float value
	{
		get { return barValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == barValue) return;
			barValue = v;
			UIProgressBar before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}
}

public class UISlider : UIProgressBar
{
}
