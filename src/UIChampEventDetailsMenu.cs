/*
 * Details panel for a championship event whose only working behaviour is showing and hiding its
 * own game object; the close button hides it.
 */
using UnityEngine;

public class UIChampEventDetailsMenu : MonoBehaviour {

	public gameManager gm;
	public UILabel raceLabel;
	public UILabel eventNameLabel;
	public UILabel placingLabel;
	public UITexture eventTexture;
	public string fontFile;

	private bool contentLoaded;
	
	
	

	void Open(){
		NGUITools.SetActive(this.gameObject,true);
	
	}
	
	

	void Close(){
		NGUITools.SetActive(this.gameObject,false);
	
	}

	void loadContent(){


	
	}

	void loadFont(){

	}

	void OnEnable(){

	}
	void OnDisable(){

	}
	void Update(){
	
	
	}


	void OnCloseButton(){

		Close();
	}

}
