// Stand-in for NGUI's UIScrollView, SpringPanel and UICenterOnChild (NGUI UI library, not available
// here): a scrolled panel moves its transform.localPosition and shifts its clipOffset the opposite
// way, so the visible window stays where it is; springs move over game time and call back when done,
// and a strip come to rest has its UICenterOnChild report the item now centred.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }
	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	// Local units moved by Scroll(1).
	public float scrollDistance = 400f;
	public OnDragNotification onDragFinished;

	bool homeKnown;
	Vector3 homePosition;
	Vector2 homeClipOffset;

	UIPanel panel { get { return GetComponent<UIPanel>(); } }

	void Awake() { RememberHome(); }

	void RememberHome()
	{
		if (homeKnown) return;
		homeKnown = true;
		homePosition = transform.localPosition;
		homeClipOffset = panel != null ? panel.clipOffset : Vector2.zero;
	}

	// Moves the content; the clip offset goes the other way.
	public void MoveRelative(Vector3 relative)
	{
		RememberHome();
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null) p.clipOffset = new Vector2(p.clipOffset.x - relative.x, p.clipOffset.y - relative.y);
	}

	// A scroll step along the movement axis; a negative delta shows the content above (or to the left).
	public void Scroll(float delta)
	{
		float d = delta * scrollDistance;
		MoveRelative(movement == Movement.Horizontal ? new Vector3(-d, 0f, 0f) : new Vector3(0f, d, 0f));
		if (onDragFinished != null) onDragFinished();
	}

	// Puts the content back where it was when the view started.
	public void ResetPosition()
	{
		RememberHome();
		transform.localPosition = homePosition;
		UIPanel p = panel;
		if (p != null) p.clipOffset = homeClipOffset;
	}
}

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target;
	public float strength = 10f;
	public OnFinished onFinished;

	// Springs the panel on go to pos (a localPosition); runs on unscaled time, as NGUI springs do.
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * Time.unscaledDeltaTime));
		bool arrived = (target - after).sqrMagnitude < 0.01f;
		if (arrived) after = target;
		transform.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
			panel.clipOffset = new Vector2(panel.clipOffset.x - (after.x - before.x), panel.clipOffset.y - (after.y - before.y));
		if (!arrived) return;
		enabled = false;
		// the strip has come to rest: its centring child reports the item now in the centre
		UICenterOnChild center = GetComponentInChildren<UICenterOnChild>();
		if (center != null) center.Settled();
		if (onFinished != null) onFinished();
	}
}

// Centres a child of this object in its panel's view. The view centre, in panel-local units, is the
// panel's clipOffset; a child's place is its localPosition plus those of its parents below the panel.
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public float springStrength = 8f;
	public OnCenterCallback onCenter;
	public SpringPanel.OnFinished onFinished;
	GameObject centered;

	UIPanel FindPanel()
	{
		for (Transform t = transform; t != null; t = t.parent)
		{
			UIPanel p = t.GetComponent<UIPanel>();
			if (p != null) return p;
		}
		return null;
	}

	static Vector3 PlaceIn(Transform t, Transform root)
	{
		Vector3 pos = Vector3.zero;
		for (; t != null && t != root; t = t.parent) pos += t.localPosition;
		return pos;
	}

	UIScrollView FindScrollView()
	{
		UIPanel p = FindPanel();
		return p != null ? p.GetComponent<UIScrollView>() : null;
	}

	void OnEnable()
	{
		UIScrollView sv = FindScrollView();
		if (sv != null) { sv.onDragFinished -= Recenter; sv.onDragFinished += Recenter; }
	}

	void OnDisable()
	{
		UIScrollView sv = FindScrollView();
		if (sv != null) sv.onDragFinished -= Recenter;
	}

	// The active child nearest the view centre.
	Transform Nearest()
	{
		UIPanel panel = FindPanel();
		if (panel == null) return null;
		Vector3 centre = new Vector3(panel.clipOffset.x, panel.clipOffset.y, 0f);
		Transform best = null;
		float bestDist = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeInHierarchy) continue;
			float d = (PlaceIn(child, panel.transform) - centre).sqrMagnitude;
			if (d < bestDist) { bestDist = d; best = child; }
		}
		return best;
	}

	// Centres on the active child nearest the view centre.
	public void Recenter()
	{
		Transform best = Nearest();
		if (best != null) CenterOn(best);
	}

	// The panel's spring has stopped: the child now in the centre is the centred one, reported when it changed.
	public void Settled()
	{
		Transform best = Nearest();
		if (best == null || best.gameObject == centered) return;
		centered = best.gameObject;
		if (onCenter != null) onCenter(centered);
	}

	// Springs the panel so target sits in the view centre, then reports it through onCenter.
	public void CenterOn(Transform target)
	{
		UIPanel panel = FindPanel();
		if (panel == null || target == null) return;
		Vector3 offset = PlaceIn(target, panel.transform) - new Vector3(panel.clipOffset.x, panel.clipOffset.y, 0f);
		UIScrollView sv = panel.GetComponent<UIScrollView>();
		if (sv != null && sv.movement == UIScrollView.Movement.Horizontal) offset.y = 0f;
		if (sv != null && sv.movement == UIScrollView.Movement.Vertical) offset.x = 0f;
		offset.z = 0f;
		centered = target.gameObject;
		SpringPanel.Begin(panel.gameObject, panel.transform.localPosition - offset, springStrength).onFinished = onFinished;
		if (onCenter != null) onCenter(centered);
	}
}
