/*
 * Deactivates its own game object at Start.
 */
using UnityEngine;

public class hideOnLoad : MonoBehaviour {

	void Start () {
		gameObject.SetActive(false);
	}
}
