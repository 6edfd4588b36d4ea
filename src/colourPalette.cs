/*
 * Holds a colour list set in the inspector; the component does nothing with it on its own.
 */
using UnityEngine;

public class colourPalette : MonoBehaviour {

	public Color[] palette;
	
}
