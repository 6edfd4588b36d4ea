/*
 * Shows the state of a purchase in progress. Open and SetAsConnecting show an animated
 * "PROCESSING" label with the close button disabled. SetAsCancelled stops the animation, shows the
 * failure message and enables closing. The delayed overload shows the connecting state first, then
 * switches to cancelled after the given seconds if the popup is still active.
 */
using UnityEngine;
using System.Collections;

public class UIprocessingPurchasePopup : MonoBehaviour
{
    public UILabel connectingLabel;
    public UILabel failedLabel;
    public UILabel messageLabel;
    public UIButton closeBtn;

	public void Open()
    {
        gameObject.SetActive(true);
        SetAsConnecting();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void SetAsConnecting()
    {
        connectingLabel.alpha = 1f;
        failedLabel.alpha = 0f;
        messageLabel.text = string.Empty;

        closeBtn.isEnabled = false;

        if (gameObject.activeInHierarchy)
        {
            // Stopping before starting keeps only one dot loop running when this is called
            // repeatedly; coroutines can only start on an active object, hence the check.
            StopCoroutine("DotDotDot");
            StartCoroutine("DotDotDot");
        }
    }

    public void SetAsCancelled()
    {
        StopCoroutine("DotDotDot");
        connectingLabel.alpha = 0f;
        failedLabel.alpha = 1f;
        messageLabel.text = "YOUR PAYMENT WAS CANCELLED BEFORE IT WAS COMPLETED.";
        
        closeBtn.isEnabled = true;
    }

    public void SetAsCancelled(float delay)
    {
        gameObject.SetActive(true);
        SetAsConnecting();
        StartCoroutine("delayedCancel", delay);
    }

    IEnumerator delayedCancel(float delay)
    {
        yield return new WaitForSeconds(delay);

        // If the popup was closed during the wait, the cancelled state is not shown.
        if (gameObject.activeInHierarchy)
        {
            SetAsCancelled();
        }
    }

    /// <summary>
    /// Cycles through zero to three dots, one step every 0.4 seconds (1.6 seconds a cycle), until
    /// stopped by name.
    /// </summary>
    IEnumerator DotDotDot()
    {
        while(true)
        {
            yield return new WaitForSeconds(0.4f);
            connectingLabel.text = "PROCESSING";

            yield return new WaitForSeconds(0.4f);
            connectingLabel.text = "PROCESSING.";

            yield return new WaitForSeconds(0.4f);
            connectingLabel.text = "PROCESSING..";

            yield return new WaitForSeconds(0.4f);
            connectingLabel.text = "PROCESSING...";
        }
    }

    public void OnCloseBtn()
    {
        Close();
    }
}
