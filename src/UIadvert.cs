/*
 * Shows or hides its own GameObject when opened or closed.
 */
using UnityEngine;

public class UIadvert : UIbaseclass {

	public override void Open () {
		NGUITools.SetActive(gameObject, true);
	}

	public override void Close () {
		NGUITools.SetActive(gameObject, false);
	}
}
