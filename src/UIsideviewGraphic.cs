/*
 * Paints a car's side-view graphic from a team: the body colour goes on the sprite, and the number
 * text is stacked on three labels that supply the fill, inner border and outer border colours.
 */
using UnityEngine;

public class UIsideviewGraphic : MonoBehaviour {
    public UISprite colorSprite;
    public UILabel fillLabel;
    public UILabel innerBorderLabel;
    public UILabel outerBorderLabel;

    public void setData(teamClass team)
    {
        colorSprite.color = team.colour;
        fillLabel.text = team.num.getText();
        innerBorderLabel.text = team.num.getText();
        outerBorderLabel.text = team.num.getText();

        fillLabel.color = team.num.fill;
        innerBorderLabel.effectColor = team.num.inner;
        outerBorderLabel.effectColor = team.num.outer;
    }
}
