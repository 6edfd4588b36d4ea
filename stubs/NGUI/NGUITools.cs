// Stand-in for NGUI's NGUITools helpers (NGUI UI library, not available here): showing and hiding objects.
using UnityEngine;

public static class NGUITools
{
	// Turning an object on also turns on its children when none of them is on (NGUI's rule, applied
	// down the tree); turning it off touches only the object.
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null) return;
		if (!state) { go.SetActive(false); return; }
		go.SetActive(true);
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++)
			if (t.GetChild(i).gameObject.activeSelf) return;
		for (int i = 0; i < t.childCount; i++)
			SetActive(t.GetChild(i).gameObject, true);
	}

	public static void SetActiveChildren(GameObject go, bool state)
	{
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++)
			SetActive(t.GetChild(i).gameObject, state);
	}
}
