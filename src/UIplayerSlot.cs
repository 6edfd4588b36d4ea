/*
 * Displays one driver entry in the grid lists used by matchmaking and race results. FillSlot
 * copies a team's name, number, colours and stats into the widgets and remembers the team's
 * googlePlayId. While enabled, the slot listens to GameServices.OnPlayerDataLoaded and swaps in
 * the profile photo when the loaded player's id matches. SetSlotToSearching, SetEmpty and Clear
 * reset the widgets to a searching, a neutral blank or a fully transparent look. The prize, DNF
 * and DQ setters overwrite the wins and points labels after FillSlot to show results.
 */
using UnityEngine;

public class UIplayerSlot : MonoBehaviour
{
    public UITexture photoSprite;
    public Texture2D defaultFace;
    public UILabel gridNum;
    public UISprite backgroundSprite;
    public UILabel nameLabel;
    public UILabel numberLabel;
    public UISprite boxSprite;
    public GameObject searchingWheel;
    
    public Color neutralColor;
    public UILabel winsLabel;
    public UILabel pointsLabel;
    
    /// <summary>
    /// Id whose loaded photo this slot accepts; FillSlot sets it and the three reset methods clear
    /// it.
    /// </summary>
    private string playerId;
    
    void OnEnable()
    {
        // Subscribing here and removing in OnDisable means only enabled slots react to photo
        // loads.
        GameServices.OnPlayerDataLoaded += OnPlayerDataLoaded;
    }

    void OnDisable()
    {
        GameServices.OnPlayerDataLoaded -= OnPlayerDataLoaded;
    }

    private void OnPlayerDataLoaded(GameServices.PlayerData player)
    {
        if (player.playerId == playerId)
        {
            var profilePhoto = player.profilePhoto;
            if (profilePhoto != null)
            { 
                photoSprite.mainTexture = profilePhoto;
            }
            else
            {
                // A null photo falls back to the default face.
                photoSprite.mainTexture = defaultFace;
            }
            
            // White restores full opacity after DarkenSlot or a reset has changed the photo's
            // colour.
            photoSprite.color = Color.white;
            // Frees assets no longer referenced, such as a texture this slot has just replaced.
            Resources.UnloadUnusedAssets();
        }
    }



    public void FillSlot(teamClass team, int slotID)
    {
        playerId = team.googlePlayId;
        photoSprite.color = Color.white;
        // The default face shows until a matching photo load arrives.
        photoSprite.mainTexture = defaultFace;

        gridNum.gameObject.SetActive(true);
        numberLabel.gameObject.SetActive(true);
        boxSprite.gameObject.SetActive(true);


        winsLabel.text = team.getTrackWinsText();
        pointsLabel.text = team.allTimeCareerPoints.ToString();

        gridNum.text = (slotID + 1).ToString();

        if(string.IsNullOrEmpty(team.name))
        {
            nameLabel.text = "DRIVER";
        }
        else
        {
            nameLabel.text = team.name.ToUpper();
        }

		string numberText = team.num.getText();
        

		numberLabel.text = numberText;
        numberLabel.color = team.num.fill;
        numberLabel.effectColor = team.num.inner;

        // Numbers longer than one character use a label height of 60; single characters use 94.
        if(numberText.Length > 1)
        {
            numberLabel.height = 60;
        }
        else
        {
            numberLabel.height = 94;
        }

		boxSprite.color = team.num.outer;

        backgroundSprite.color = team.colour;

        searchingWheel.SetActive(false);

        // Light team colours get black text, darker ones white. Unity's grayscale weights red,
        // green and blue by about 0.30, 0.59 and 0.11, so white (1.0) gets black text and pure red
        // (about 0.30) gets white.
        if(team.colour.grayscale > 0.7f)
        {
            nameLabel.color = Color.black;
            gridNum.color = Color.black;
            winsLabel.color = Color.black;
            pointsLabel.color = Color.black;
        }
        else
        {
            nameLabel.color = Color.white;
            gridNum.color = Color.white;
            winsLabel.color = Color.white;
            pointsLabel.color = Color.white;
        }
    }




    /// <summary>
    /// Keeps each widget's RGB and sets only its alpha to 0.3. FillSlot undoes this by writing
    /// fresh colours for every widget.
    /// </summary>
    public void DarkenSlot()
    {
        var fadedColor = new Color();

        const float alpha = 0.3f;
        fadedColor = photoSprite.color;
        fadedColor.a = alpha;
        photoSprite.color = fadedColor;


        fadedColor = nameLabel.color;
        fadedColor.a = alpha;
        nameLabel.color = fadedColor;

        fadedColor = gridNum.color;
        fadedColor.a = alpha;
        gridNum.color = fadedColor;

        fadedColor = winsLabel.color;
        fadedColor.a = alpha;
        winsLabel.color = fadedColor;

        fadedColor = pointsLabel.color;
        fadedColor.a = alpha;
        pointsLabel.color = fadedColor;

        fadedColor = backgroundSprite.color;
        fadedColor.a = alpha;
        backgroundSprite.color = fadedColor;

        fadedColor = boxSprite.color;
        fadedColor.a = alpha;
        boxSprite.color = fadedColor;

        fadedColor = numberLabel.color;
        fadedColor.a = alpha;
        numberLabel.color = fadedColor;
    }







    /// <summary>
    /// Hides the number box and grid number, shows a grey "SEARCHING..." over the neutral
    /// background, and turns on the spinner.
    /// </summary>
    public void SetSlotToSearching()
    {
        playerId = string.Empty;
        photoSprite.color = Color.clear;

        gridNum.gameObject.SetActive(false);
        numberLabel.gameObject.SetActive(false);

        boxSprite.gameObject.SetActive(false);

        backgroundSprite.color = neutralColor;
        nameLabel.text = "SEARCHING...";
        nameLabel.color = Color.gray;
        winsLabel.text = string.Empty;
        pointsLabel.text = string.Empty;
        gridNum.text = string.Empty;

        searchingWheel.SetActive(true);
    }

    /// <summary>
    /// Same as SetSlotToSearching but with no name text and no spinner; the name colour is left as
    /// it was.
    /// </summary>
    public void SetEmpty()
    {
        playerId = string.Empty;
        photoSprite.color = Color.clear;

        gridNum.gameObject.SetActive(false);
        numberLabel.gameObject.SetActive(false);

        boxSprite.gameObject.SetActive(false);

        backgroundSprite.color = neutralColor;
        nameLabel.text = string.Empty;
        winsLabel.text = string.Empty;
        pointsLabel.text = string.Empty;
        gridNum.text = string.Empty;

        searchingWheel.SetActive(false);
    }

    public void Clear()
    {
        playerId = string.Empty;
        photoSprite.color = Color.clear;

        gridNum.gameObject.SetActive(false);
        numberLabel.gameObject.SetActive(false);

        boxSprite.gameObject.SetActive(false);

        // Unlike SetEmpty, the background becomes fully transparent, so the slot vanishes
        // entirely.
        backgroundSprite.color = Color.clear;
        nameLabel.text = string.Empty;
        winsLabel.text = string.Empty;
        pointsLabel.text = string.Empty;
        gridNum.text = string.Empty;

        searchingWheel.SetActive(false);
    }




    public void setPrize(int prize, int points)
    {
        winsLabel.text = "$" + prize.ToString();
        pointsLabel.text = "+" + points.ToString();
    }

    public void setChampPrize(int cash, int points)
    {
        // A zero cash prize shows as a dash rather than "$0".
        if (cash == 0)
        {
            winsLabel.text = "-";
        }
        else
        {
            winsLabel.text = "$" + cash.ToString();
        }
        pointsLabel.text = "+" + points.ToString();
    }

    public void setArenaPrize(float time, int points)
    {
        winsLabel.text = FormatTime(time);
        pointsLabel.text = "+" + points.ToString();
    }

    public void SetToArenaWrecked(float time, int points)
    {
        winsLabel.text = "DNF";
        winsLabel.text = FormatTime(time);
        pointsLabel.text = "+" + points.ToString();
    }

    public void SetToDNF()
    {
        pointsLabel.text = "DNF";
        winsLabel.text = string.Empty;
    }

    public void SetToDQ()
    {
        pointsLabel.text = "DISQUALIFIED";
        winsLabel.text = string.Empty;
    }

    /// <summary>
    /// Non-positive times give "0:00.0". Others use the TimeSpan minutes, seconds and tenths, e.g.
    /// 83.45 seconds gives "01:23.4". Hours are not shown, so 3725 seconds gives "02:05.0".
    /// </summary>
    private string FormatTime(float TimeValue)
    {
        string timeString = "0:00.0";

        if (TimeValue > 0f)
        {
            System.TimeSpan timeSpan = System.TimeSpan.FromSeconds(TimeValue);
            float Minutes = timeSpan.Minutes;
            float Seconds = timeSpan.Seconds;
            string Tenths = (timeSpan.Milliseconds / 100).ToString();
            timeString = Minutes.ToString("00") + ":" + Seconds.ToString("00") + "." + Tenths;
        }
        
        return timeString;
    }
}
