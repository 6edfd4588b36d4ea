/*
 * Keeps its game object alive across scene loads, starting from Start.
 */
using UnityEngine;

public class doNotDestroyOnLoad : MonoBehaviour {

	
	void Start () {
		DontDestroyOnLoad(gameObject);
	}
}
