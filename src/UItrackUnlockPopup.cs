/*
 * Popup for a locked track. Open shows the qualify time and price for a 1-based track ID and
 * offers either buy or get credits. Each button passes its choice and that ID to callback, which
 * must be set beforehand, and then hides the popup.
 */
using UnityEngine;

public class UItrackUnlockPopup : MonoBehaviour {

    public gameManager gm;
    public UILabel qualifyLabel;
    public UILabel priceLabel;
    public GameObject buyButton, getCreditsButton;
    /// <summary>
    /// Holds -1 until Open stores the track ID that every button reports back.
    /// </summary>
    int callbackID = -1;
    public Callback callback;

    public void Open(bool isAffordable, int ID){
        callbackID = ID;
        // Track IDs start at 1, so ID 2 reads gm.tracks[1].
        qualifyLabel.text = "QUALIFY " + gm.tracks[ID - 1].qualifyTime.ToString("00.000") + " SEC";
        priceLabel.text = "$" + gm.tracks[ID - 1].price.ToString("N0");

		if(isAffordable){
			NGUITools.SetActive(buyButton,true);
			NGUITools.SetActive(getCreditsButton,false);
		}else{
			NGUITools.SetActive(buyButton,false);
			NGUITools.SetActive(getCreditsButton,true);
		}


        NGUITools.SetActive(gameObject, true);
    }

    public void OnQualifyButton () {
        callback(popupBtn.alt, callbackID);
        NGUITools.SetActive(gameObject, false);
        
    }

    public void OnPurchaseButton() {
        callback(popupBtn.yes, callbackID);
        NGUITools.SetActive(gameObject, false);
    }

	public void onGetCreditsButtonClicked(){
		gm.buyCash.Open();
		callback(popupBtn.buyCash, callbackID);
		NGUITools.SetActive(gameObject, false);
    }
    
    public void OnCloseButton()
    {
        callback(popupBtn.no, callbackID);
        NGUITools.SetActive(gameObject, false);
    }

    public delegate void Callback(popupBtn button, int ID);
}
