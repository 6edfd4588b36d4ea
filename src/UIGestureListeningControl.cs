/*
 * Turns the drag, pinch and tap recognizers' messages on while this widget is pressed. Each change
 * is reported through the static OnChangeState event, which all instances share.
 */
using UnityEngine;

public class UIGestureListeningControl : MonoBehaviour {
	public DragRecognizer dragRecognizer;
	public PinchRecognizer pinchRecognizer;
	public DragRecognizer pinchDragRecognizer;
	public TapRecognizer tapRecognizer;
	
	public State mode;
	public enum State { inactive, active }
	
	public delegate void EventHandler(bool state);
	public static event EventHandler OnChangeState;
	
	
	void OnEnable() {
		// Every enable starts with messaging off, so gestures are ignored until a press.
		mode = State.inactive;
		dragRecognizer.UseSendMessage = false;
		pinchRecognizer.UseSendMessage = false;
		tapRecognizer.UseSendMessage = false;
	}
	
	
	/// <summary>
	/// NGUI calls this with true on press and false on release.
	/// </summary>
	void OnPress(bool isDown) {
		if (isDown)
			EnableListeners();
		else
			DisableListeners();
			
	}
	
	
	void EnableListeners() {
		
		mode = State.active;
		dragRecognizer.UseSendMessage = true;
		pinchRecognizer.UseSendMessage = true;
		tapRecognizer.UseSendMessage = true;
		OnChangeState(true);
	}
	
	void DisableListeners() {
		// Tap messaging is left on after release; DisableTapListener switches it off separately.
		mode = State.inactive;
		dragRecognizer.UseSendMessage = false;
		pinchRecognizer.UseSendMessage = false;
		OnChangeState(false);
	}
	
	public void DisableTapListener() {
		mode = State.inactive;
		tapRecognizer.UseSendMessage = false;
		OnChangeState(false);
	}
}
