/*
 * Confirmation popup that reports the chosen button through callback and then hides itself;
 * callback must be assigned before either button is pressed.
 */
using UnityEngine;

public class UIChampConfirmRestartSeasonPopup : MonoBehaviour {

	public enum selectionType{cancelled,confirmed};
	public delegate void Callback(selectionType button);
	public Callback callback;

	
	
	
	public void Open(){
		NGUITools.SetActive(gameObject,true);
		
	}
	
	public void close(){
		NGUITools.SetActive(gameObject,false);
		Debug.Log("closing popup...");
	}
	
	void OnCancelButton(){
		
		callback(selectionType.cancelled);
		close();
	}
	
	
	void OnConfirmButton(){
		callback(selectionType.confirmed);
		close();
	}

}
