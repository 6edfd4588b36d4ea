using UnityEngine;

/// <summary>
/// Its Close method deactivates this object through NGUITools.
/// </summary>
public class hideSelf : MonoBehaviour {

	public void Close() {
		NGUITools.SetActive(gameObject, false);
	}
}
