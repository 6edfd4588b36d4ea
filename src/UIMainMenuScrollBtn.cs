/*
 * Shows or hides a scroll arrow by comparing a tracked item's world y against two trigger heights
 * each time a drag on the scroll view ends, and scrolls the view in steps while the arrow is held.
 * For an up arrow the item must rise above the show trigger to appear and fall below the hide
 * trigger to vanish; a down arrow uses the opposite comparisons.
 */
using UnityEngine;
using System.Collections;

public class UIMainMenuScrollBtn : MonoBehaviour {

    public enum direction { up, down };
    public direction scrollDirection;

    public bool isActive;

    public UIPanel scrollingPanel;

    public UIButton button;

    public bool hideOnStart;

    public Transform showTrigger;
    public Transform hideTrigger;
    
    public Transform triggerItem;
    private float showTriggerY;
    private float hideTriggerY;

    private UIScrollView draggablePanel;

    private TweenAlpha tweenAlpha;
    private TweenScale tweenScale;

    void Awake() {
        draggablePanel = scrollingPanel.GetComponent<UIScrollView>();
        
        tweenAlpha = GetComponent<TweenAlpha>();
        tweenScale = GetComponent<TweenScale>();

        // Trigger heights are read once, in world space, so moving the triggers later has no
        // effect.
        showTriggerY = showTrigger.position.y;
        hideTriggerY = hideTrigger.position.y;

        if (hideOnStart) {
            hide();
        }
    }

    void OnEnable() {
        draggablePanel.onDragFinished += onChange;
    }
    
    void OnDisable() {
        draggablePanel.onDragFinished -= onChange;
    }

    void onChange() {
        if (scrollDirection == direction.up) {
            // show
            if ((triggerItem.position.y > showTriggerY) && !isActive) {
                show();
            }

            // hide
            if ((triggerItem.position.y < hideTriggerY) && isActive) {
                hide();
            }
        } 
        else {
            // show
            if ((triggerItem.position.y < showTriggerY) && !isActive) {
                show();
            }

            // hide
            if ((triggerItem.position.y > hideTriggerY) && isActive) {
                hide();
            }
        }

        // Stops a held-button scroll as soon as the arrow hides.
        if (!isActive)
            StopCoroutine("ScrollWhilePressed");
    }

    void show() {
        // Toggle flips the tweens' direction, so show and hide must alternate; onChange guards
        // each call with isActive.
        tweenAlpha.Toggle();
        tweenScale.Toggle();

        isActive = true;
    }

    void hide() {
        tweenAlpha.Toggle();
        tweenScale.Toggle();

        isActive = false;
    }

    public void OnButtonPress() {
        StartCoroutine("ScrollWhilePressed");
    }

    public void OnButtonRelease() {
        StopCoroutine("ScrollWhilePressed");
    }

    /// <summary>
    /// Scrolls by -0.08 for up or 0.08 for down every 0.2 s until the button is released or the
    /// component is disabled.
    /// </summary>
    IEnumerator ScrollWhilePressed() {
        while (this.enabled) {
            doScroll();
            yield return new WaitForSeconds(0.2f);
        }

        yield break;
    }

    void doScroll() {
        float scrollValue;
        if (scrollDirection == direction.up) {
            scrollValue = -0.08f;
        } 
        else {
            scrollValue = 0.08f;
        }
        draggablePanel.Scroll(scrollValue);
    }
}
