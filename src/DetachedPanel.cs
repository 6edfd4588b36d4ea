/*
 * Hides its own game object once lifespan seconds have passed after Start, through a coroutine
 * that waits once.
 */
using UnityEngine;
using System.Collections;

public class DetachedPanel : MonoBehaviour {

	public float lifespan = 5.0f;

	// Use this for initialization
	void Start () {
        StartCoroutine("Timeout");
	}

    IEnumerator Timeout()
    {
        yield return new WaitForSeconds(lifespan);
        gameObject.SetActive(false);
    }

}
