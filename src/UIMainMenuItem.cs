/*
 * Shows a main-menu entry's description and status text and styles it as unlocked or locked.
 * Purchased entries get a white button and sprite tint with both lock icons hidden, while other
 * entries get lockedColor with both lock icons fully visible.
 */
using UnityEngine;

public class UIMainMenuItem : MonoBehaviour {

    public UIButton btn;
    
    public UISprite mainSprite;

    public UILabel headingLabel;
    public UILabel descriptionLabel;
    public UILabel statusLabel;

    public UISprite lockSprite;
    public UISprite largeLockSprite;

    public Color lockedColor;

    public void refresh(bool purchased, string descriptionText, string statusText) {
        descriptionLabel.text = descriptionText;
        statusLabel.text = statusText;

        // Every visual reference here is null-checked, so a prefab may omit the button, main
        // sprite or either lock icon; the two labels are required.
        if (purchased) {
            if (btn != null)
                btn.defaultColor = Color.white;

            if (mainSprite != null)
                mainSprite.color = Color.white;

            if (lockSprite != null)
                lockSprite.alpha = 0.0f;

            if (largeLockSprite != null)
                largeLockSprite.alpha = 0.0f;
        }
        else {
            if (btn != null)
                btn.defaultColor = lockedColor;
            
            if (mainSprite != null)
                mainSprite.color = lockedColor;

            if (lockSprite != null)
                lockSprite.alpha = 1.0f;

            if (largeLockSprite != null)
                largeLockSprite.alpha = 1.0f;
        }
    }
}
