/*
 * Moves this object to the stored local position at the given index.
 */
using UnityEngine;

public class UIEliminationLine : MonoBehaviour {
	public Vector3[] positions;


	public void MoveTo (int index){
		transform.localPosition = positions[index];
	}

}
