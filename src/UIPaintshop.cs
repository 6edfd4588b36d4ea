/*
 * Edits the current car's livery in the garage. mode picks the part being edited: team colour,
 * number fill, inner or outer border, or hood sticker. Each part button switches to its mode on
 * the first press, and when already in that mode steps to the next palette entry or sticker,
 * wrapping to 0. Every change goes into gm, and Refresh redraws the header, buttons, sizes and
 * purchase button from gm. Close reverts an unpurchased hood sticker to the one cached at Open,
 * copies the livery into the current car's entry, saves and returns to the main menu.
 */
using UnityEngine;

public class UIPaintshop : MonoBehaviour
{

    /// <summary>
    /// Hood sticker ID captured at Open; Close restores it if the sticker left selected is not
    /// purchased.
    /// </summary>
    private int cachedHoodId;

    public UIGarage garage;

    public UISprite teamColorBtnSprite;
    public UISprite hoodStickerBtnSprite;
    public UISprite fillColorBtnSprite;
    public UISprite innerBorderBtnSprite;
    public UISprite outerBorderBtnSprite;

    public Transform teamColorBtn;
    public Transform hoodStickerBtn;
    public Transform fillColorBtn;
    public Transform innerBorderBtn;
    public Transform outerBorderBtn;

    public UInumberButton numAbtn;
    public UInumberButton numBbtn;
    public UInumberButton numCbtn;

    public UIButton purchaseButton;
    public UILabel purchaseBtnLabel;

    public UIPaintshopSwatches swatches;
    public UIPaintshopStickers stickers;

    public UILabel subheading;

    public UItapToZoomMenu menu;

    /// <summary>
    /// Scale for the part buttons that are not in the current mode; the active one is set to scale
    /// 1.
    /// </summary>
    public float unselectedScale;

    public enum modeType
    {
        team,
        fill,
        innerBorder,
        outerBorder,
        hoodStickers
    };

    public modeType mode { get; set; }

    /// <summary>
    /// Reads gameManager.Instance on each access instead of holding a reference.
    /// </summary>
    static gameManager gm
    {
        get { return gameManager.Instance; }
    }

    Color swatchColor(int ID)
    {
        // ID indexes the shared palette, so it must lie within palette.Length.
        return gm.colours.palette[ID];
    }

    public void Init()
    {
        // Sets the starting mode through gm.paintshop and builds the swatch and sticker menus.
        gm.paintshop.mode = modeType.team;

        swatches.BuildMenu();
        stickers.BuildMenu();
    }

    public void Open()
    {

        // Keep a copy of the hood sticker we had, in case they cancel their changes.
        cachedHoodId = gm.team.hoodStickerId;

        //Position Car To Give More Room for Paintshop on Small Screens
        garage.SetViewToPaintBooth();

        //Set Trim Name    
        garage.heading.text = "PAINTSHOP";

        // Refresh runs before the panel is activated, so its widgets are already set when it
        // appears.
        Refresh();

        stickers.Refresh();

        this.gameObject.SetActive(true);
    }

    public void Close()
    {
        gm.garage.gameObject.SetActive(false);
        this.gameObject.SetActive(false);

        // An unpurchased sticker can be previewed but not kept; it is swapped back to cachedHoodId
        // before being saved below.
        StickerDatabase.Sticker curHoodSticker = StickerDatabase.Instance.hoods[gm.team.hoodStickerId];
        if (curHoodSticker.purchased)
        {
            Debug.Log(curHoodSticker.name + " is purchased so allowing player to keep it");
        }
        else
        {
            StickerDatabase.Sticker cachedHoodSticker = StickerDatabase.Instance.hoods[cachedHoodId];
            Debug.Log(curHoodSticker.name + " is not purchased so reverting to " + cachedHoodSticker.name);
            gm.team.hoodStickerId = cachedHoodId;
        }

        // Writes the livery back into the current car's entry, which UIMyCarsMenu reads when that
        // car is loaded again, and then saves.
        gm.cars[gm.team.carID].aNum = gm.team.num.aNum;
        gm.cars[gm.team.carID].bNum = gm.team.num.bNum;
        gm.cars[gm.team.carID].cNum = gm.team.num.cNum;
        gm.cars[gm.team.carID].teamColorID = gm.teamColorID;
        gm.cars[gm.team.carID].fillColorID = gm.fillColorID;
        gm.cars[gm.team.carID].innerColorID = gm.innerColorID;
        gm.cars[gm.team.carID].outerColorID = gm.outerColorID;
        gm.cars[gm.team.carID].hoodStickerId = gm.team.hoodStickerId;

        gm.header.SetTeam(gm.team);
        gm.menuCar.SetTeam(gm.team);
        gm.prefs.SaveGame();

        gm.mainmenu.Open();

    }

    /// <summary>
    /// Redraws from gm in order: header, number buttons, colour chips, sticker icon, then the
    /// section for the active mode, and finally the menu car.
    /// </summary>
    public void Refresh()
    {
        gm.header.SetTeam(gm.team);
        gm.header.SetColor(gm.team, Color.red, Color.white);
        gm.header.RefreshMenuText();

        numAbtn.setNumber(gm.team.num.aNum);
        numBbtn.setNumber(gm.team.num.bNum);
        numCbtn.setNumber(gm.team.num.cNum);

        teamColorBtnSprite.color = swatchColor(gm.teamColorID);
        fillColorBtnSprite.color = swatchColor(gm.fillColorID);
        innerBorderBtnSprite.color = swatchColor(gm.innerColorID);
        outerBorderBtnSprite.color = swatchColor(gm.outerColorID);

        hoodStickerBtnSprite.spriteName = StickerDatabase.Instance.hoods[gm.team.hoodStickerId].iconSpritename;

        // Each case shows either the swatches or the stickers, sets the active part button to full
        // size and shrinks the others by unselectedScale.
        switch (mode)
        {
            case modeType.team:
                {
                    subheading.text = "SELECT TEAM COLOR";
                    swatches.gameObject.SetActive(true);
                    stickers.gameObject.SetActive(false);

                    teamColorBtn.localScale = Vector3.one;
                    hoodStickerBtn.localScale = Vector3.one * unselectedScale;
                    fillColorBtn.localScale = Vector3.one * unselectedScale;
                    innerBorderBtn.localScale = Vector3.one * unselectedScale;
                    outerBorderBtn.localScale = Vector3.one * unselectedScale;

                    // The purchase button applies only to hood stickers, so every colour mode
                    // disables it.
                    purchaseButton.isEnabled = false;
                }
                break;

            case modeType.fill:
                {
                    subheading.text = "SELECT NUMBER COLOR";
                    swatches.gameObject.SetActive(true);
                    stickers.gameObject.SetActive(false);

                    teamColorBtn.localScale = Vector3.one * unselectedScale;
                    hoodStickerBtn.localScale = Vector3.one * unselectedScale;
                    fillColorBtn.localScale = Vector3.one;
                    innerBorderBtn.localScale = Vector3.one * unselectedScale;
                    outerBorderBtn.localScale = Vector3.one * unselectedScale;

                    purchaseButton.isEnabled = false;
                }
                break;

            case modeType.innerBorder:
                {
                    subheading.text = "SELECT INNER BORDER COLOR";
                    swatches.gameObject.SetActive(true);
                    stickers.gameObject.SetActive(false);

                    teamColorBtn.localScale = Vector3.one * unselectedScale;
                    hoodStickerBtn.localScale = Vector3.one * unselectedScale;
                    fillColorBtn.localScale = Vector3.one * unselectedScale;
                    innerBorderBtn.localScale = Vector3.one;
                    outerBorderBtn.localScale = Vector3.one * unselectedScale;

                    purchaseButton.isEnabled = false;
                }
                break;

            case modeType.outerBorder:
                {
                    subheading.text = "SELECT OUTER BORDER COLOR";
                    swatches.gameObject.SetActive(true);
                    stickers.gameObject.SetActive(false);

                    teamColorBtn.localScale = Vector3.one * unselectedScale;
                    hoodStickerBtn.localScale = Vector3.one * unselectedScale;
                    fillColorBtn.localScale = Vector3.one * unselectedScale;
                    innerBorderBtn.localScale = Vector3.one * unselectedScale;
                    outerBorderBtn.localScale = Vector3.one;

                    purchaseButton.isEnabled = false;
                }
                break;

            case modeType.hoodStickers:
                {
                    subheading.text = "SELECT HOOD STICKER";
                    swatches.gameObject.SetActive(false);
                    stickers.gameObject.SetActive(true);


                    teamColorBtn.localScale = Vector3.one * unselectedScale;
                    hoodStickerBtn.localScale = Vector3.one;
                    fillColorBtn.localScale = Vector3.one * unselectedScale;
                    innerBorderBtn.localScale = Vector3.one * unselectedScale;
                    outerBorderBtn.localScale = Vector3.one * unselectedScale;

                    // An unpurchased sticker enables the purchase button with its price; for
                    // example, 2500 shows "$2,500".
                    StickerDatabase.Sticker curHoodSticker = StickerDatabase.Instance.hoods[gm.team.hoodStickerId];
                    if (curHoodSticker.purchased)
                    {
                        purchaseButton.isEnabled = false;
                    }
                    else
                    {
                        purchaseBtnLabel.text = "$" + curHoodSticker.price.ToString("N0");
                        purchaseButton.isEnabled = true;
                    }

                }
                break;
        }
        gm.menuCar.SetTeam(gm.team);
    }


    /// <summary>
    /// The first press only switches to sticker mode. Later presses step to the next sticker, and
    /// moving past the last one wraps to 0. The picker scrolls to the current ID in both cases.
    /// </summary>
    public void OnHoodStickersBtn()
    {
        if (mode == modeType.hoodStickers)
        {
            gm.team.hoodStickerId++;

            if (gm.team.hoodStickerId == StickerDatabase.Instance.hoods.Count)
                gm.team.hoodStickerId = 0;
        }
        else
            mode = modeType.hoodStickers;


        stickers.ScrollToItem(gm.team.hoodStickerId, 8);
        Refresh();
    }

    /// <summary>
    /// The first press selects team colour mode. Later presses step through the palette with
    /// wrap-around and update gm.team.colour from the new ID.
    /// </summary>
    public void OnTeamColorBtn()
    {
        if (mode == modeType.team)
        {
            gm.teamColorID++;

            if (gm.teamColorID == gm.colours.palette.Length)
                gm.teamColorID = 0;

            gm.team.colour = gm.colours.palette[gm.teamColorID];
        }
        else
            mode = modeType.team;

        swatches.ScrollToItem(gm.teamColorID, 8);
        Refresh();
    }

    /// <summary>
    /// Digits run from 0 to 10. A press on 10 gives 11, which is reset to 0. The mode is not
    /// changed.
    /// </summary>
    public void onNumAButton()
    {
        gm.team.num.aNum++;

        if (gm.team.num.aNum > 10)
        {
            gm.team.num.aNum = 0;
        }

        Refresh();
    }

    public void onNumBButton()
    {
        gm.team.num.bNum++;

        if (gm.team.num.bNum > 10)
        {
            gm.team.num.bNum = 0;
        }

        Refresh();
    }

    public void onNumCButton()
    {
        gm.team.num.cNum++;

        if (gm.team.num.cNum > 10)
        {
            gm.team.num.cNum = 0;
        }

        Refresh();
    }

    /// <summary>
    /// Same pattern as OnTeamColorBtn for the number fill, storing the colour in gm.team.num.fill.
    /// </summary>
    public void onNumFillButton()
    {
        if (mode == modeType.fill)
        {
            gm.fillColorID++;

            if (gm.fillColorID == gm.colours.palette.Length)
                gm.fillColorID = 0;

            gm.team.num.fill = gm.colours.palette[gm.fillColorID];
        }
        else
            mode = modeType.fill;

        swatches.ScrollToItem(gm.fillColorID, 8);
        Refresh();
    }

    /// <summary>
    /// Same pattern for the inner border, storing the colour in gm.team.num.inner.
    /// </summary>
    public void onNumInnerBorderButton()
    {
        if (mode == modeType.innerBorder)
        {
            gm.innerColorID++;

            if (gm.innerColorID == gm.colours.palette.Length)
                gm.innerColorID = 0;

            gm.team.num.inner = gm.colours.palette[gm.innerColorID];
        }
        else
            mode = modeType.innerBorder;

        swatches.ScrollToItem(gm.innerColorID, 8);
        Refresh();
    }

    /// <summary>
    /// Same pattern for the outer border, storing the colour in gm.team.num.outer.
    /// </summary>
    public void onNumOuterBorderButton()
    {
        if (mode == modeType.outerBorder)
        {
            gm.outerColorID++;

            if (gm.outerColorID == gm.colours.palette.Length)
                gm.outerColorID = 0;

            gm.team.num.outer = gm.colours.palette[gm.outerColorID];
        }
        else
            mode = modeType.outerBorder;

        swatches.ScrollToItem(gm.outerColorID, 8);
        Refresh();
    }

    public void onHomeButton()
    {
        // Leaving goes through Close, so the sticker check, the copy into the car and the save all
        // run.
        Close();
    }
}
