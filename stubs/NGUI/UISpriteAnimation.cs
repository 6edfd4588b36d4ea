// Stand-in for NGUI's UISpriteAnimation (NGUI UI library, not available here): steps through its
// frame names at framesPerSecond of game time, setting the UISprite on its object.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public bool loop = true;
	public List<string> frames = new List<string>();
	int frameIndex;
	float elapsed;
	bool playing = true;

	void Update()
	{
		if (!playing || frames.Count == 0 || framesPerSecond <= 0) return;
		elapsed += Time.deltaTime;
		float step = 1f / framesPerSecond;
		while (elapsed >= step && playing)
		{
			elapsed -= step;
			if (frameIndex + 1 < frames.Count) frameIndex++;
			else if (loop) frameIndex = 0;
			else playing = false;
			Show();
		}
	}

	void Show()
	{
		UISprite sprite = GetComponent<UISprite>();
		if (sprite != null && frames.Count > 0) sprite.spriteName = frames[frameIndex];
	}

	public void Pause() { playing = false; }

	public void ResetToBeginning()
	{
		playing = true;
		frameIndex = 0;
		elapsed = 0f;
		Show();
	}
}
