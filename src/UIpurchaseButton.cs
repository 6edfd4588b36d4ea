/*
 * Toggles a purchase button between a greyed, non-clickable state and a clickable state with a
 * white price by switching the label colour and the attached Collider.
 */
using UnityEngine;

public class UIpurchaseButton : MonoBehaviour
{
    public UISprite sprite;
    public UILabel price;
    public Color disabledColor;

    public void disable()
    {
        price.color = disabledColor;
        GetComponent<Collider>().enabled = false;
    }

    public void enable(int newPrice)
    {
        price.color = Color.white;
        GetComponent<Collider>().enabled = true;
    }
}
