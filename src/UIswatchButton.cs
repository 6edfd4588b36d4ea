/*
 * A paint swatch button that shows a colour and, when clicked, reports its ID to the paint shop's
 * swatch list.
 */
using UnityEngine;

public class UIswatchButton : MonoBehaviour {

    public UISprite colorSprite;

    public int ID;

    public void setColor(Color color)
    {
        colorSprite.color = color;
    }

    public void setID(int newID)
    {
        ID = newID;
    }

    void OnClick(){
        gameManager.Instance.paintshop.swatches.OnItemClicked(ID);
    }
}
