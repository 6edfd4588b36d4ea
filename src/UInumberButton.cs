/*
 * Shows a number on a button label, with 10 displayed as a dash instead of its digits.
 */
using UnityEngine;

public class UInumberButton : MonoBehaviour
{
    public UILabel numberLabel;
    public UISprite borderSprite;
    
    public void setNumber(int number)
    {
        string n = number.ToString();
        if(number == 10)
        {
            n = "-";
        }

        numberLabel.text = n;
    }
}
