/*
 * Holds one track's artwork and anchor points for its mode buttons.
 */
using UnityEngine;

public class UIModeMenuTrack : MonoBehaviour {
	public UISprite sprite;
	public Transform[] btnPositions;
}
