// Stand-in for NGUI's UIGrid and UITable (NGUI UI library, not available here): they line up their
// active children by transform.localPosition; nothing is drawn.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	// Active children, in order, one cell apart: rightwards or downwards.
	public void Reposition()
	{
		int n = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(n * cellWidth, 0f, t.localPosition.z)
				: new Vector3(0f, -n * cellHeight, t.localPosition.z);
			n++;
		}
	}
}

public class UITable : MonoBehaviour
{
	public Vector2 padding;
	public bool repositionNow;

	void LateUpdate()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	// One row of active children: each takes its widget's width plus padding on both sides.
	public void Reposition()
	{
		float x = 0f;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			UIWidget w = t.GetComponent<UIWidget>();
			float width = w != null ? w.width : 0f;
			x += padding.x;
			t.localPosition = new Vector3(x, -padding.y, t.localPosition.z);
			x += width + padding.x;
		}
	}
}
