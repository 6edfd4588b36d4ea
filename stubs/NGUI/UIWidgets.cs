// Stand-in for NGUI's widgets and panel (UIRect, UIWidget, UILabel, UISprite, UITexture, UIPanel;
// NGUI UI library, not available here): they keep their text, colour, alpha, size and depth; nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;

	public override float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}
}

public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 16;
	public Color effectColor = Color.black;
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

// The clip region is centred on the panel's origin, moved by clipOffset (panel-local units).
public class UIPanel : UIRect
{
	float panelAlpha = 1f;
	public Vector2 clipOffset;
	public bool widgetsAreStatic;

	public override float alpha
	{
		get { return panelAlpha; }
		set { panelAlpha = Mathf.Clamp01(value); }
	}
}
