/*
 * Renders a team's car number into a texture and places it on the destination renderer's material.
 * apply writes the number text and colours into every layout's labels and sets the reflection
 * cubemap. processRendering then waits for the static isBusy flag so that only one renderer
 * captures at a time, waits two frames, and captures layouts[0].cam through getTexture. With
 * destroyOnFinish set, the rig is destroyed and the component disabled afterwards.
 */
using UnityEngine;
using System.Collections;

public class carNumberRenderer : MonoBehaviour {
	
	/// <summary>
	/// Static, so it is shared by all renderers in the scene.
	/// </summary>
	private static bool isBusy = false;
	
	public GameObject rig;
	public GameObject destination;
	public carNumberLayout[] layouts;
	public bool randomDelay;
	public int resolution = 512;
	public bool destroyOnFinish = true;
	
	public void apply (teamClass team) {
		
		
		foreach (carNumberLayout l in layouts) {
			l.fill.text = team.num.getText();
			l.innerBorder.text = team.num.getText();
			l.outerBorder.text = team.num.getText();
			
			l.fill.color = team.num.fill;
			l.innerBorder.effectColor = team.num.inner;
			l.outerBorder.effectColor = team.num.outer;
			
			
			
		}
		
		if (team.reflection != null) {
			destination.renderer.material.SetTexture("_Cube", team.reflection);
		}
		
		StartCoroutine (processRendering());		
	}
	
	private IEnumerator processRendering() {
		
		
		// The check and the set happen with no yield between them, so only one waiting coroutine
		// claims the flag on any frame.
		while (isBusy) {
			yield return null;
		}
		isBusy = true;
		
		
		
		// Gives the label changes from apply two frames before the capture.
		yield return 0;
		yield return 0;
		
		
		
		
		
		// Only the first layout's camera is captured.
		destination.renderer.material.mainTexture = getTexture(layouts[0].cam);
		
		isBusy = false;
		
		if (destroyOnFinish) {
			Destroy(rig);
			enabled = false;	
		}
		
	}
	
	public Texture getTexture(Camera cam) {
		
		
		// Renders into a temporary render texture, copies it into a mipmapped Texture2D, then
		// releases the temporary texture. RenderTexture.active goes back to the screen first.
		RenderTexture rt = RenderTexture.GetTemporary(resolution,resolution,24, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
		cam.targetTexture = rt;
        // Each call allocates a new mipmapped texture.
        Texture2D texture = new Texture2D(resolution, resolution, TextureFormat.ARGB32, true);
        cam.Render();
        RenderTexture.active = rt;
        texture.ReadPixels(new Rect(0f,0f,resolution,resolution), 0, 0);
        RenderTexture.active = null;
        RenderTexture.ReleaseTemporary(rt);
        texture.Apply();
		
		texture.wrapMode = TextureWrapMode.Clamp;
		texture.anisoLevel = 3;
		texture.filterMode = FilterMode.Trilinear;
		
		
		// Detaches the camera from the render texture, which has already been released.
		cam.targetTexture = null;
		return texture;
	}
}
