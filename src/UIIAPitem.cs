/*
 * Writes a store item's price string into its label.
 */
using UnityEngine;

public class UIIAPitem : MonoBehaviour {

    public UILabel priceLabel;
    public UIButton btn;

    public void setPrice(string price) {
        priceLabel.text = price;
    }
}
