/*
 * Shows one sticker entry in the paint shop. Init stores an index into
 * StickerDatabase.Instance.hoods, and Refresh draws that entry's icon with either a purchase tick
 * or its price. A click passes the index to the paint shop's sticker handler.
 */
using UnityEngine;

public class UIpaintshopStickerItem : MonoBehaviour {
    public UISprite sprite;
    public UILabel label;
    public UISprite purchasedTick;

    public int Id;

    public void Init(int newId)
    {
        Id = newId;
        Refresh();
    }

    public void Refresh()
    {
        var item = StickerDatabase.Instance.hoods[Id];
        sprite.spriteName = item.iconSpritename;

        if(item.purchased)
        {
            // A single space is written rather than empty text while the tick is shown.
            label.text = " ";
            purchasedTick.gameObject.SetActive(true);
        }
        else
        {
            // N0 adds digit grouping with no decimals, e.g. 12500 becomes "$12,500" under a
            // comma-grouping culture.
            label.text = "$" + item.price.ToString("N0");
            purchasedTick.gameObject.SetActive(false);
        }
    }

    void OnClick()
    {
        gameManager.Instance.paintshop.stickers.OnItemClicked(Id);
    }
}
