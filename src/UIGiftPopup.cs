/*
 * Shows a gifted sticker's icon by growing the background vertically and then fading in the
 * content. Close reverses both animations, then deactivates the popup.
 */
using UnityEngine;

public class UIGiftPopup : MonoBehaviour {
	public UISprite stickerSprite;
	public UIPanel content;
	public Transform background;
	
	private const float bgTweenLength = 0.5f;
	private const float contentTweenLength = 0.2f;
	
	
	
	
	public void Open(StickerDatabase.Sticker sticker) {
		stickerSprite.spriteName = sticker.iconSpritename;
		// Resets to a flat background and hidden content, so every open animates from the same
		// start even if a close was mid-tween.
		background.localScale = new Vector3(1f, 0f, 1f);
		content.alpha = 0f;
		Go.killAllTweensWithTarget(background);
		Go.killAllTweensWithTarget(content);
		
		this.gameObject.SetActive(true);
		// The background grows from 0.5 to 1.0 seconds and the content fades in from 0.8 to 1.0
		// seconds, so both finish together.
		Go.to(background, bgTweenLength, new GoTweenConfig()
			.setDelay(0.5f)
			.scale(Vector3.one)
			.setEaseType(GoEaseType.EaseInOutQuad));
		Go.to(content, contentTweenLength, new GoTweenConfig()
			.setDelay(0.8f)
			.floatProp("alpha", 1f)
			.setEaseType(GoEaseType.Linear));
		
	}
	
	
	public void Close() {
		Go.killAllTweensWithTarget(background);
		Go.killAllTweensWithTarget(content);
		
		Go.to(content, contentTweenLength, new GoTweenConfig()
			.floatProp("alpha", 0f)
			.setEaseType(GoEaseType.Linear));
		// The content fades out over the first 0.2 seconds while the background collapses from 0.1
		// to 0.6 seconds; then the object is deactivated.
		Go.to(background, bgTweenLength, new GoTweenConfig()
			.setDelay(0.1f)
			.scale(new Vector3(1f, 0f, 1f))
			.setEaseType(GoEaseType.EaseInOutQuad)
			.onComplete( (thisTween) => {
				this.gameObject.SetActive(false);
			}));
		
		
	}
	
	public void OnCloseBtn() {
		Close();
	}
}
