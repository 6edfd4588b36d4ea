/*
 * Holds an isEnabled flag and two public methods, Save and RestoreGame, whose bodies are empty, so
 * calling either one has no effect.
 */
using UnityEngine;

public class CloudSaving : MonoBehaviour {
	#region Members

	#region Constants
	#endregion

	#region Properties
	[HideInInspector] public bool isEnabled = true;
	#endregion

	#region Properties Events
	#endregion

	#region Components and Cached Transforms
	#endregion

	#region Fields
	#endregion

	#region Fields Events
	#endregion

	#region Unity Methods
	#endregion

	#region Methods
	public void Save() {}
	public void RestoreGame() {}
	
	#endregion

	#region Methods Events
	#endregion
	#endregion
}
