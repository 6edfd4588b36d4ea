/*
 * Popup asking the player to unlock a named track before the next race; each of its three buttons
 * reports its choice through callback, which must be set, and then hides the popup.
 */
using UnityEngine;

public class UIChampTrackPopup : MonoBehaviour {

	public enum selectionType{cancel,qualify,restart};
	public delegate void Callback(selectionType button);
	public Callback callback;

	public UILabel message;

	
	public void open(string trackName){

		message.text = "UNLOCK " + trackName.ToUpper() + " TO ENTER NEXT RACE";
		NGUITools.SetActive(gameObject,true);
	
	}
	
	public void close(){
		NGUITools.SetActive(gameObject,false);
	}

	void OnCancelButton(){
		
		callback(selectionType.cancel);
		close();
	}

	
	void OnQualifyButton(){
		callback(selectionType.qualify);
		close();
	}
	
	void OnRestartButton(){


		
		
		
		callback(selectionType.restart);
		close();
		
		
	}



}
