/*
 * Runs the tuning screen: four upgrade modules bought through a shared confirm popup, and a set of
 * advanced slider items. Open pushes the stored slider values into the UI. Close copies them back
 * into gm.advancedModules and then into the current car before saving, so slider edits persist
 * only through Close. Each buy button points the popup's callback at one purchase handler, which
 * clears the callback, charges credits and calls refresh. OnContinueBtn routes to the next screen
 * by menu mode, once per opening.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class UItuning : UIbaseclass
{

    public UIupgradeDescription description;

    public UIScrollView slidingMenu;
    public UIupgradeItem[] upgradeButtons;

    public UIadvancedItem[] advancedButtons;

    /// <summary>
    /// Blocks repeat taps of continue; only Open clears it.
    /// </summary>
    bool raceBtnTapped = false;

    public override void Open()
    {

        raceBtnTapped = false;

        upgradeButtons[0].refresh(gm.upgradeModules[0]);
        upgradeButtons[1].refresh(gm.upgradeModules[1]);
        upgradeButtons[2].refresh(gm.upgradeModules[2]);
        upgradeButtons[3].refresh(gm.upgradeModules[3]);

        gm.header.OpenAs(UIheader.Mode.menus);

        NGUITools.SetActive(gameObject, true);

        refresh();

        gm.menuCar.SwitchToGarage();

        // Sliders are paired with gm.advancedModules by index, so that array needs at least as
        // many entries as advancedButtons.
        for (int i = 0; i < advancedButtons.Length; i++) {
            advancedButtons[i].upperSlider.value = gm.advancedModules[i].upperSlider.sliderValue;
            advancedButtons[i].lowerSlider.value = gm.advancedModules[i].lowerSlider.sliderValue;
        }

        slidingMenu.ResetPosition();
        
    }

    public override void Close()
    {
        gameObject.SetActive(false);

        // UI values go into gm.advancedModules first because the next loop copies from there;
        // swapping the loops would save the previous values to the car.
        for (int i = 0; i < advancedButtons.Length; i++)
        {
            gm.advancedModules[i].upperSlider.sliderValue = advancedButtons[i].upperSlider.value;
            gm.advancedModules[i].lowerSlider.sliderValue = advancedButtons[i].lowerSlider.value;
        }

        /// save player car updates
        for (int i = 0; i < gm.advancedModules.Length; i++)
        {
            // gm.team.carID indexes gm.cars directly to pick the player's current car.
            gm.cars[gm.team.carID].advancedModules[i].upperSlider.sliderValue = gm.advancedModules[i].upperSlider.sliderValue;
            gm.cars[gm.team.carID].advancedModules[i].lowerSlider.sliderValue = gm.advancedModules[i].lowerSlider.sliderValue;
        }
        gm.prefs.SaveGame();
    }

    /// <summary>
    /// Redraws the four upgrade buttons and opens or disables every advanced item, depending on
    /// whether module 3 is unlocked. It then updates the header text and saves, so each purchase is
    /// written out straight away.
    /// </summary>
    public void refresh()
    {
        upgradeButtons[0].refresh(gm.upgradeModules[0]);
        upgradeButtons[1].refresh(gm.upgradeModules[1]);
        upgradeButtons[2].refresh(gm.upgradeModules[2]);
        upgradeButtons[3].refresh(gm.upgradeModules[3]);

        if (gm.upgradeModules[3].unlocked)
        {
            foreach (UIadvancedItem item in advancedButtons)
            {
                item.open();
            }
        }
        else
        {
            foreach (UIadvancedItem item in advancedButtons)
            {
                item.disable();
            }
        }
        
        

        gm.header.RefreshMenuText();
		gm.prefs.SaveGame();
    }
    
    public void OnHomeButton()
    {
        gm.repairshop.Open();
        Close();
    }

    /// <summary>
    /// Champ mode loads through a coroutine that calls Close itself once the load starts. Every
    /// other mode calls Close here, even when no case matches.
    /// </summary>
    public void OnContinueBtn()
    {
        if (!raceBtnTapped)
        {
            raceBtnTapped = true;

            if (gameManager.Instance.menuMode == RaceType.champ)
            {
                StartCoroutine("LoadChampRace");
            }
            else
            {
                switch (gameManager.Instance.menuMode)
                {
                    case RaceType.qualify:
                        gm.LoadQualifyingRace();
                        break;
                    case RaceType.arena:
                        gm.arenaMenu.Open();
                        break;
                    case RaceType.multiplayer:
                        gm.matchmakingUI.Open();
                        break;
                    case RaceType.practice:
                        gm.LoadPracticeRace();
                        break;
                    case RaceType.hotLap:
                        gm.LoadHotLapRace();
                        break;
                    case RaceType.singleplayer:
                        gm.spStartMenu.open();
                        break;
                }

                Close();
            }
        }
    }

    /// <summary>
    /// Waits each frame until the loading screen reports open, then stops the music and loads the
    /// scene for the team's track, so track 12 gives track12.
    /// </summary>
    IEnumerator LoadChampRace()
    {

        gm.raceMode = RaceType.champ;

        gm.raceLoading.OpenAs(RaceType.champ);


        while (gm.raceLoading.state != loadingstate.open)
        {
            yield return null;
        }

        gm.StopMusic(3f);
        AudioController.Play("start and idle");

        string sceneName = "track" + gm.team.track.ToString("00");

        PhotonNetwork.LoadLevel(sceneName);

        Close();

    }

    public void OnGarageButton()
    {
        StartCoroutine("onGarageButton");
    }
    /// <summary>
    /// Fades to black and waits until the blackout reports open, so the garage swap happens out of
    /// sight, then fades back.
    /// </summary>
    public IEnumerator onGarageButton()
    {
        gm.blackout.fadeIn();

        while (gm.blackout.state != loadingstate.open)
        {
            yield return null;
        }

        gm.garage.Open();

        Close();

        gm.blackout.fadeOut();

    }
    public void OnBuyDollarsButton()
    {
        gm.buyCash.Open();
    }

    /// <summary>
    /// Does nothing at max stage. Otherwise the callback is reset to null before the handler is
    /// added, so only purchaseEngineStage hears the popup's answer.
    /// </summary>
    public void OnEngineButton()
    {
        if (!gm.upgradeModules[0].isMaxStage())
        {

            gm.popup.callback = null;
            gm.popup.callback += purchaseEngineStage;
            gm.popup.OpenPopup("CONFIRM", "BUY THIS UPGRADE?", gm.upgradeModules[0].getPrice(), gm.upgradeModules[0].isAffordable());
        }
    }

    /// <summary>
    /// Same flow as OnEngineButton, for module 1.
    /// </summary>
    public void OnTireButton()
    {
        if (!gm.upgradeModules[1].isMaxStage())
        {

            gm.popup.callback = null;
            gm.popup.callback += purchaseTireStage;
            gm.popup.OpenPopup("CONFIRM", "BUY THIS UPGRADE?", gm.upgradeModules[1].getPrice(), gm.upgradeModules[1].isAffordable());
        }    
    }

    public void OnWeightButton()
    {
        if (!gm.upgradeModules[2].isMaxStage())
        {

            gm.popup.callback = null;
            gm.popup.callback += purchaseWeightStage;
            gm.popup.OpenPopup("CONFIRM", "BUY THIS UPGRADE?", gm.upgradeModules[2].getPrice(), gm.upgradeModules[2].isAffordable());
        }
    }

    /// <summary>
    /// Once advanced is unlocked, the button offers a reset at price 0, marked affordable. Before
    /// that, it offers the unlock at module 3's price.
    /// </summary>
    public void OnAdvancedButton()
    {

        gm.popup.callback = null;

        if (gm.upgradeModules[3].unlocked)
        {
            gm.popup.callback += resetAdvanced;

            gm.popup.OpenPopup("CONFIRM", "RESET ADVANCED SETTINGS?", 0, true);
        }
        else
        {
            gm.popup.callback += purchaseAdvanced;

            gm.popup.OpenPopup("CONFIRM", "UNLOCK ADVANCED?", gm.upgradeModules[3].getPrice(), gm.upgradeModules[3].isAffordable());
        }

        
        

    }


    /// <summary>
    /// The description buttons pass fixed indices: 0 to 3 for upgrades and 0 to 9 for advanced
    /// items.
    /// </summary>
    public void onItemDescBtn_upgrade00()
    {
        description.OpenAsUpgrade(0);
    }

    public void onItemDescBtn_upgrade01()
    {
        description.OpenAsUpgrade(1);
    }

    public void onItemDescBtn_upgrade02()
    {
        description.OpenAsUpgrade(2);
    }

    public void onItemDescBtn_upgrade03()
    {
        description.OpenAsUpgrade(3);
    }

    public void onItemDescBtn_advUpgrade00()
    {
        description.OpenAsAdvUpgrade(0);
    }
    public void onItemDescBtn_advUpgrade01()
    {
        description.OpenAsAdvUpgrade(1);
    }
    public void onItemDescBtn_advUpgrade02()
    {
        description.OpenAsAdvUpgrade(2);
    }
    public void onItemDescBtn_advUpgrade03()
    {
        description.OpenAsAdvUpgrade(3);
    }
    public void onItemDescBtn_advUpgrade04()
    {
        description.OpenAsAdvUpgrade(4);
    }
    public void onItemDescBtn_advUpgrade05()
    {
        description.OpenAsAdvUpgrade(5);
    }
    public void onItemDescBtn_advUpgrade06()
    {
        description.OpenAsAdvUpgrade(6);
    }
    public void onItemDescBtn_advUpgrade07()
    {
        description.OpenAsAdvUpgrade(7);
    }
    public void onItemDescBtn_advUpgrade08()
    {
        description.OpenAsAdvUpgrade(8);
    }
    public void onItemDescBtn_advUpgrade09()
    {
        description.OpenAsAdvUpgrade(9);
    }

    /// <summary>
    /// Clears the popup callback so a later popup cannot call this handler again. On yes, the price
    /// is read before stage++, so the charge uses the stage the popup was opened for.
    /// </summary>
    void purchaseEngineStage(popupBtn button, int callbackID)
    {
        gm.popup.callback = null;


        if (button == popupBtn.yes)
        {

            gameManager.credits = gameManager.credits - gm.upgradeModules[0].getPrice();
            gm.upgradeModules[0].stage++;

            refresh();
        }
    }

    /// <summary>
    /// Same as purchaseEngineStage, for module 1.
    /// </summary>
    void purchaseTireStage(popupBtn button, int callbackID)
    {
        gm.popup.callback = null;


        if (button == popupBtn.yes)
        {

            gameManager.credits = gameManager.credits - gm.upgradeModules[1].getPrice();
            gm.upgradeModules[1].stage++;

            refresh();
        }
    }

    void purchaseWeightStage(popupBtn button, int callbackID)
    {
        gm.popup.callback = null;

        if (button == popupBtn.yes)
        {
            gameManager.credits = gameManager.credits - gm.upgradeModules[2].getPrice();
            gm.upgradeModules[2].stage++;

            refresh();
        }
    }

    /// <summary>
    /// On yes, charges module 3's price and unlocks it; refresh then opens the advanced items.
    /// </summary>
    void purchaseAdvanced(popupBtn button, int callbackID)
    {
        gm.popup.callback = null;

        if (button == popupBtn.yes)
        {
            gameManager.credits = gameManager.credits - gm.upgradeModules[3].getPrice();
            gm.upgradeModules[3].unlocked = true;

            refresh();
        }
    }

    /// <summary>
    /// On yes, every advanced item is reset. On no, it only logs, and any other button does
    /// nothing.
    /// </summary>
    void resetAdvanced(popupBtn button, int callbackID)
    {
        gm.popup.callback = null;

        if (button == popupBtn.yes)
        {
            Debug.Log("resetting advanced settings...");

            foreach (UIadvancedItem item in advancedButtons) 
            {
                item.reset();
            }
        }
        else if (button == popupBtn.no)
        {
            Debug.Log("cannceled reset advanced settings.");
        }
    }

}
