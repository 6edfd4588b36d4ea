using UnityEngine;

/// <summary>
/// One row of the championship event list: it sizes its labels to the screen type on start, and the
/// whole row can be dimmed or restored.
/// </summary>
public class UIChampEventItem : MonoBehaviour {
	public gameManager gm;
	public UILabel raceLabel;
	public UILabel eventNameLabel;
	public UILabel eventTypeLabel;
	public UILabel placingLabel;
	public UISprite bgSprite;
	public UISprite iconSprite;

	public void Start(){



		int size = 100;

		// Wide iPhone screens get 100, other iPhone screens 85, and every other screen 75.
		if(Device.screenType == ScreenType.iphoneWide)
			size = 100;
		else if(Device.screenType == ScreenType.iphone)
			size = 85;
		else
			size = 75;

		raceLabel.fontSize = size;
		eventNameLabel.fontSize = size;
		eventTypeLabel.fontSize = size;
		placingLabel.fontSize = size;

		

	}

	public void Darken(){
		// Dims all four labels and both sprites to 40% opacity; Highlight sets them back to full.
		float alpha = 0.4f;

		raceLabel.alpha = alpha;
		eventNameLabel.alpha = alpha;
		eventTypeLabel.alpha = alpha;
		placingLabel.alpha = alpha;
		bgSprite.alpha = alpha;
		iconSprite.alpha = alpha;
	}

	public void Highlight(){
		raceLabel.alpha = 1f;
		eventNameLabel.alpha = 1f;
		eventTypeLabel.alpha = 1f;
		placingLabel.alpha = 1f;
		bgSprite.alpha = 1f;
		iconSprite.alpha = 1f;
	}


	
}
