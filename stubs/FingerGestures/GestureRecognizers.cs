// Stand-in for FingerGestures' gesture recognizers (touch-gesture plug-in, not available here):
// components that hold their settings; there is no touch input, so no gesture is ever raised.
using UnityEngine;

public abstract class GestureRecognizer : MonoBehaviour
{
	public bool UseSendMessage = true;
}

public class DragRecognizer : GestureRecognizer { }

public class PinchRecognizer : GestureRecognizer { }

public class TapRecognizer : GestureRecognizer { }
