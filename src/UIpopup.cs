/*
 * Provides a reusable confirm popup. OpenPopup shows a purchase prompt with either a yes button or
 * a get-credits button, depending on affordability. TrackQualifyPopup shows a track's target
 * qualifying time and stores the track ID. Each button handler reports the pressed button and the
 * stored ID through callback, then closes; callback has to be assigned before any button is
 * pressed.
 */
using UnityEngine;

public class UIpopup : UIbaseclass
{
    public delegate void Callback(popupBtn button, int ID);

    public Callback callback;

    public GameObject yesButton;
    public GameObject getCreditsButton;

    public UILabel heading;
    public UILabel message;

    public UILabel qualifyingLabel;
    public UILabel champPointsLabel;
    public UISprite altButtonSprite;
    public Collider altButtonCol;

    public UISprite priceSprite;
    public UILabel priceLabel;
    public Color btnColor;
    public UILabel targetTimeLabel;

    /// <summary>
    /// -1 means no track; OpenPopup resets it so a track ID from an earlier qualify popup is not
    /// reported with a purchase.
    /// </summary>
    int callbackID = -1;

    public void OpenPopup(string Heading, string Message, int price, bool isAffordable)
    {
        callbackID = -1;
        setPrice(price);

        if(isAffordable)
        {
            Open();
            NGUITools.SetActive(yesButton, true);
            NGUITools.SetActive(getCreditsButton, false);   

            heading.text = Heading;
            message.text = Message;
        }
        else
        {
            Open();

            NGUITools.SetActive(yesButton, false);
            NGUITools.SetActive(getCreditsButton, true);
                    
            // When the price can't be paid, the given heading and message are ignored and the
            // popup asks the player to buy more cash.
            heading.text = "NEED $" + price.ToString("N0");
            message.text = "BUY MORE CASH?";
        }
    }

    public void TrackQualifyPopup(int ID)
    {
        callbackID = ID;

        // ID is a track number starting at 1, so ID 1 reads tracks[0]; a time of 45.5 shows as
        // "45.500 SEC".
        targetTimeLabel.text = gm.tracks[ID - 1].qualifyTime.ToString("00.000") + " SEC";
        qualifyingLabel.color = Color.white;

        altButtonSprite.color = btnColor;

        Open();
        heading.text = "QUALIFY TIME TO UNLOCK TRACK";
    }

    void setPrice(int price)
    {
        priceLabel.color = Color.white;
        string priceStr = string.Empty;
        if(price == 0)
        {
            // A price of 0 shows as "$FREE".
            priceStr = "FREE";
        }
        else
        {
            priceStr = price.ToString("N0");
        }

        priceLabel.text = "$" + priceStr;
    }


    public void onYesButtonClicked()
    {
        callback(popupBtn.yes, callbackID);
        Close();
    }

    public void onGetCreditsButtonClicked()
    {
        // The buy-cash screen opens before the callback runs and before this popup closes.
        gm.buyCash.Open();
        callback(popupBtn.buyCash, callbackID);
        Close();
    }

    public void onAltButtonClicked()
    {
        callback(popupBtn.alt, callbackID);
        Close();
    }

    public void onNoButtonClicked()
    {
        callback(popupBtn.no, callbackID);
        Close();
    }
}
