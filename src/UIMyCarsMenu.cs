/*
 * Runs the car selection screen. Open fills item prices from gm.cars and calls Refresh, which sets
 * each item to selected, purchased, available or locked from the gm.cars flags and gm.team.carID,
 * and loads the selected car's saved livery and tuning into gm. Car buttons either select an owned
 * car and save, or open a confirm popup. On yes, its callback pays from gameManager.credits, marks
 * the car purchased, unlocks the next car, selects it and saves. Car 3 goes through
 * PurchaseManager instead, and OnProductDataRecieved fills its price from store data.
 */
using UnityEngine;

public class UIMyCarsMenu : MonoBehaviour
{

    public gameManager gm;
    public UIGarage garage;

    public UIMyCarsItem[] items;

    public GameObject fadeout;

    public void Open()
    {
        NGUITools.SetActive(this.gameObject, true);

        garage.heading.text = "MY CARS";

        // Only the first three cars get credit prices here; item 3's price comes from the store.
        items[0].price = "$" + gm.cars[0].price.ToString("N0");
        items[1].price = "$" + gm.cars[1].price.ToString("N0");
        items[2].price = "$" + gm.cars[2].price.ToString("N0");

        Refresh();
    }

    public void Refresh()
    {
        // items and gm.cars share indices. An unlocked car that is current is checked first, so it
        // reads SELECTED whether or not it is marked purchased.
        for (int i = 0; i < items.Length; i++)
        {
            if (gm.cars[i].unlocked)
            {
                if (gm.team.carID == i)
                {
                    items[i].SetSelected();
                    // Runs inside the loop only for the current car, so gm's colours and numbers
                    // follow carID after each Refresh.
                    LoadSelectedCar();
                }
                else
                    if (gm.cars[i].purchased)
                    {
                        items[i].SetPurchased();
                    }
                    else
                    {
                        items[i].SetAvailable();
                    }
            }
            else
            {
                items[i].SetLocked();
            }
        }

        gm.header.RefreshMenuText();
    }

    public void OnProductDataRecieved()
    {
        // Item 3's price comes from store entry 6, the same product that OnCar03Button requests.
        items[3].price = PurchaseManager.Instance.items[6].price;
        Refresh();
    }

    /// <summary>
    /// Copies the current car's number digits, colour IDs, hood sticker and advanced module sliders
    /// into gm, then turns the IDs into palette colours. The IDs must be set first because the
    /// palette lookups below read them.
    /// </summary>
    private void LoadSelectedCar()
    {
        gm.team.num.aNum = gm.cars[gm.team.carID].aNum;
        gm.team.num.bNum = gm.cars[gm.team.carID].bNum;
        gm.team.num.cNum = gm.cars[gm.team.carID].cNum;
        gm.teamColorID = gm.cars[gm.team.carID].teamColorID;
        gm.fillColorID = gm.cars[gm.team.carID].fillColorID;
        gm.innerColorID = gm.cars[gm.team.carID].innerColorID;
        gm.outerColorID = gm.cars[gm.team.carID].outerColorID;
        gm.team.hoodStickerId = gm.cars[gm.team.carID].hoodStickerId;

        // Loops over the car's module count, so gm.advancedModules needs at least that many
        // entries.
        for (int i = 0; i < gm.cars[gm.team.carID].advancedModules.Length; i++)
        {
            gm.advancedModules[i].upperSlider.sliderValue = gm.cars[gm.team.carID].advancedModules[i].upperSlider.sliderValue;
            gm.advancedModules[i].lowerSlider.sliderValue = gm.cars[gm.team.carID].advancedModules[i].lowerSlider.sliderValue;
        }

        gm.team.colour = gm.colours.palette[gm.teamColorID];
        gm.team.num.fill = gm.colours.palette[gm.fillColorID];
        gm.team.num.inner = gm.colours.palette[gm.innerColorID];
        gm.team.num.outer = gm.colours.palette[gm.outerColorID];
    }

    public void onHomeButton()
    {
        // Pushes the team to the header and menu car so both show the chosen car before the main
        // menu opens.
        gm.header.SetTeam(gm.team);
        gm.menuCar.SetTeam(gm.team);

        gm.mainmenu.Open();
        this.gameObject.SetActive(false);
        gm.garage.gameObject.SetActive(false);
    }

    public void OnRestorePurchasesButton()
    {
        PurchaseManager.Instance.RequestRestorePurchases();
    }

    public void OnCar04Button()
    {
        // Selects car 4 and saves straight away.
        gm.team.carID = 4;
        gm.prefs.SaveGame();

        Refresh();
    }

    public void OnCar00Button()
    {
        if (gm.cars[0].purchased)
        {
            gm.team.carID = 0;
            gm.prefs.SaveGame();

            Refresh();
        }
        else
        {
            // The callback is cleared before adding the handler, so only this car's purchase
            // handler runs when the popup answers.
            gm.popup.callback = null;
            gm.popup.callback += PurchaseCar00;
            // The popup receives the price and whether the car is affordable.
            gm.popup.OpenPopup("CONFIRM", "BUY THIS CAR?", gm.cars[0].price, gm.cars[0].isAffordable());
        }
    }

    private void PurchaseCar00(popupBtn button, int callbackID)
    {
        // Cleared first so the handler runs once whichever button was pressed; only yes buys.
        gm.popup.callback = null;

        if (button == popupBtn.yes)
        {
            // Buying car 0 unlocks car 1; likewise car 1 unlocks car 2 and car 2 unlocks car 3.
            gameManager.credits -= gm.cars[0].price;
            gm.cars[0].purchased = true;
            gm.cars[1].unlocked = true;
            gm.team.carID = 0;
            gm.prefs.SaveGame();
            Refresh();
        }
    }

    public void OnCar01Button()
    {
        if (gm.cars[1].purchased)
        {
            gm.team.carID = 1;
            gm.prefs.SaveGame();
            Refresh();
        }
        else
        {
            gm.popup.callback = null;
            gm.popup.callback += PurchaseCar01;
            gm.popup.OpenPopup("CONFIRM", "BUY THIS CAR?", gm.cars[1].price, gm.cars[1].isAffordable());
        }
    }

    private void PurchaseCar01(popupBtn button, int callbackID)
    {
        gm.popup.callback = null;

        if (button == popupBtn.yes)
        {
            gameManager.credits -= gm.cars[1].price;
            gm.cars[1].purchased = true;
            gm.cars[2].unlocked = true;
            gm.team.carID = 1;
            gm.prefs.SaveGame();
            Refresh();
        }
    }

    public void OnCar02Button()
    {
        if (gm.cars[2].purchased)
        {
            gm.team.carID = 2;
            gm.prefs.SaveGame();
            Refresh();
        }
        else
        {
            gm.popup.callback = null;
            gm.popup.callback += PurchaseCar02;
            gm.popup.OpenPopup("CONFIRM", "BUY THIS CAR?", gm.cars[2].price, gm.cars[2].isAffordable());
        }
    }

    private void PurchaseCar02(popupBtn button, int callbackID)
    {
        gm.popup.callback = null;

        if (button == popupBtn.yes)
        {
            gameManager.credits -= gm.cars[2].price;
            gm.cars[2].purchased = true;
            gm.cars[3].unlocked = true;
            gm.team.carID = 2;
            gm.prefs.SaveGame();
            Refresh();
        }
    }

    public void OnCar03Button()
    {
        if (gm.cars[3].purchased)
        {
            gm.team.carID = 3;
            gm.prefs.SaveGame();
            Refresh();
        }
        else
        {
            // Car 3 is not paid for with credits. This requests store item 6, and no purchased
            // flag is set here.
            PurchaseManager.Instance.RequestInAppPurchase(6);
        }
    }
}
