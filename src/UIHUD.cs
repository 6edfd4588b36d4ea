/*
 * Drives the in-race heads-up display. Open and Close show or hide it, rewind its fade tweens and
 * bring up the header, the mode-dependent widgets and the damage meter, while FadeOut plays those
 * tweens forward to hide it gradually. While enabled it listens to the static lap and
 * facing-direction events from Racer_Register and turns them into lap-prize refreshes and a
 * delayed wrong-way warning. Flag state lives in flagMode, which SetFlag and the green-flag
 * coroutine both read and write. Touch buttons write throttleInput, brakeInput and steerInput as
 * plain 0 or ±1 values, and camera buttons forward to cam once it is assigned.
 */
using UnityEngine;
using System.Collections;
using RacingGameKit;

public class UIHUD : UIbaseclass {

    public UIHUDWidgets widgets;
    public UIlapPrizeWidget lapPrizeWidget;

    public GameObject[] controlSchemes;
    public GameObject tacoNeedle;

    /// <summary>
    /// Each pedal keeps its own x position; Open only rewrites y and sets z to zero.
    /// </summary>
    public Transform[] gasPedals;

    public UILabel speed;
    public UILabel gear;


    public UISprite wrongWaySprite;
    /// <summary>
    /// Enabled only once a wrong-way warning is confirmed; disabling it alone does not hide the
    /// sprite, so every path that clears the warning also sets the sprite colour to clear.
    /// </summary>
    public TweenAlpha wrongWaySpriteTween;
    public Color wrongWayColor;
    /// <summary>
    /// isWrongWay marks an unresolved wrong-way event; isWrongWayTimerRunning stops a second
    /// WrongWayTimer from starting while one is pending.
    /// </summary>
    bool isWrongWay;
    bool isWrongWayTimerRunning;


    public UISprite flagSprite;
    public UISprite flagCrossSprite;
    /// <summary>
    /// Once this becomes blackCross, SetFlag ignores every later call until Open resets it to
    /// inactive.
    /// </summary>
    public flagType flagMode;
    public Color blackFlagColor;
    public Color greenFlagColor;

    /// <summary>
    /// Assigned from outside; every camera button checks it for null, so the HUD can run before a
    /// camera exists.
    /// </summary>
    [HideInInspector]
    public Race_Camera cam;
    [HideInInspector]
    public int camID;

    public TweenAlpha tween;
    public TweenAlpha widgetsTween;
    public TweenAlpha damageMeterTween;
    public TweenAlpha tachoTween;


    public UIPanel panel;
    public GameObject helpOverlay;
    public UIDamageMeter damageMeter;


    /// <summary>
    /// Set only by the touch buttons: throttle and brake are 0 or 1, and steer is -1, 0 or 1.
    /// </summary>
    [HideInInspector]
    public float throttleInput;
    [HideInInspector]
    public float brakeInput;
    [HideInInspector]
    public float steerInput;

    public override void Open() {
        // correct the gas pedal for whether it is portrait or not, because Tachometer is shifted
        float posX = 0.0f;
        // An active gas pedal is placed at y -461, otherwise at y -2182; x is read back from each
        // pedal so only the vertical position changes.
        if (gm.settingsMenu.gasPedalActive) {
            foreach (Transform pedal in gasPedals) {
                posX = pedal.transform.localPosition.x;
                pedal.transform.localPosition = new Vector3(posX, -461.0f, 0.0f);
            }
        } else {
            foreach (Transform pedal in gasPedals) {
                posX = pedal.transform.localPosition.x;
                pedal.transform.localPosition = new Vector3(posX, -2182.0f, 0.0f);
            }
        }

        // Restores full opacity and rewinds the tweens, so a HUD faded out by FadeOut in an
        // earlier race opens fully visible.
        panel.alpha = 1.0f;

        resetTweens();

        NGUITools.SetActive (gameObject, true);

        // Widgets are opened only for these three race modes.
        if (gm.raceMode == RaceType.multiplayer || gm.raceMode == RaceType.champ || gm.raceMode == RaceType.singleplayer) {
            widgets.open();
        }


        gm.header.OpenAs(UIheader.Mode.racing);
        gm.header.SetColor(gm.team);

        lapPrizeWidget.Reset();

        // make sure we close the help if it's open
        CloseHelp();


        //blind flags
        flagMode = flagType.inactive;
        // Starts with no flag and no wrong-way warning; clearing both booleans lets the next
        // wrong-way event start a fresh timer.
        flagSprite.color = Color.clear;
        flagCrossSprite.color = Color.clear;
        wrongWaySpriteTween.enabled = false;
        wrongWaySprite.color = Color.clear;
        isWrongWay = false;
        isWrongWayTimerRunning = false;
    }

    public override void Close() {
        panel.alpha = 1.0f;

        // Tweens are rewound and then disabled so that none keeps animating while the HUD object
        // is inactive.
        resetTweens();
        disableTweens();

        widgets.close();
        damageMeter.Close();

        NGUITools.SetActive (gameObject, false);
    }

    /// <summary>
    /// Shows the damage meter only in multiplayer, singleplayer and champ races, and closes it for
    /// every other mode.
    /// </summary>
    public void Setup(int trackID) {
        if (gm.raceMode == RaceType.multiplayer || gm.raceMode == RaceType.singleplayer || gm.raceMode == RaceType.champ) {
            damageMeter.Open();
        } 
        else {
            damageMeter.Close();
        }
    }

    /// <summary>
    /// Plays all four fade tweens forward; Open's resetTweens rewinds them again.
    /// </summary>
    public void FadeOut() {
        tween.Play(true);
        widgetsTween.Play(true);
        damageMeterTween.Play(true);
        tachoTween.Play(true);
    }

    /// <summary>
    /// Same as FadeOut but leaves widgetsTween untouched, so the widgets stay visible.
    /// </summary>
    public void FadeOutExceptWidgets() {
        tween.Play(true);
        damageMeterTween.Play(true);
        tachoTween.Play(true);
    }

    void resetTweens() {
        tween.ResetToBeginning();
        widgetsTween.ResetToBeginning();
        damageMeterTween.ResetToBeginning();
        tachoTween.ResetToBeginning();
    }

    void disableTweens() {
        tween.enabled = false;
        widgetsTween.enabled = false;
        damageMeterTween.enabled = false;
        tachoTween.enabled = false;
    }

    /// <summary>
    /// The control scheme is reapplied on every enable, so a settings change takes effect the next
    /// time the HUD appears; OnDisable removes the event subscriptions, so a hidden HUD receives no
    /// race events.
    /// </summary>
    void OnEnable() {
        switchControlScheme(gm.settingsMenu.controlScheme);
        Racer_Register.OnLapCompleted += onLapCompleted;
        Racer_Register.OnPlayerFacingWrongWay += OnPlayerFacingWrongWay;
        Racer_Register.OnPlayerFacingRightWay += OnPlayerFacingRightWay;
    }

    void OnDisable() {
        Racer_Register.OnLapCompleted -= onLapCompleted;
        Racer_Register.OnPlayerFacingWrongWay -= OnPlayerFacingWrongWay;
        Racer_Register.OnPlayerFacingRightWay -= OnPlayerFacingRightWay;
    }

    /// <summary>
    /// Deactivates every scheme, then activates index 0 for touch steering or index 1 for tilt
    /// steering, so controlSchemes needs at least two entries; any other value leaves the objects
    /// untouched.
    /// </summary>
    void switchControlScheme(controlscheme controls) {
        switch (controls) {
            case controlscheme.touchSteering:
                foreach (GameObject control in controlSchemes) {
                    NGUITools.SetActive(control, false);
                }
                NGUITools.SetActive(controlSchemes[0], true);
                break;
            case controlscheme.tiltSteering:
                foreach (GameObject control in controlSchemes) {
                    NGUITools.SetActive(control, false);
                }
                NGUITools.SetActive(controlSchemes[1], true);
                break;
        }
    }

    #region Facing The Wrong Way
    /// <summary>
    /// The coroutine is started and stopped by its string name, which Unity requires for
    /// StopCoroutine by name; the running flag keeps repeated wrong-way events from stacking
    /// timers.
    /// </summary>
    private void OnPlayerFacingWrongWay ()
    {
        if (!isWrongWayTimerRunning)
            StartCoroutine("WrongWayTimer");
    }

    /// <summary>
    /// Cancels a pending timer and hides the warning at once, whether or not it was showing.
    /// </summary>
    private void OnPlayerFacingRightWay ()
    {
        if (isWrongWayTimerRunning)
            StopCoroutine("WrongWayTimer");

        isWrongWayTimerRunning = false;

        isWrongWay = false;

        wrongWaySpriteTween.enabled = false;
        wrongWaySprite.color = Color.clear;
    }

    /// <summary>
    /// The warning appears only if the player is still facing the wrong way one second later; a
    /// right-way event in between stops this coroutine and clears isWrongWay, so a brief wrong turn
    /// never shows the sprite.
    /// </summary>
    IEnumerator WrongWayTimer ()
    {
        isWrongWayTimerRunning = true;
        isWrongWay = true;
        yield return new WaitForSeconds (1.0f);
        if (isWrongWay) {
            wrongWaySprite.color = wrongWayColor;
            wrongWaySpriteTween.enabled = true;
        }
        isWrongWayTimerRunning = false;
    }
    #endregion

    #region Flags
    /// <summary>
    /// Ignored while the HUD is inactive in the hierarchy, since a coroutine cannot start on an
    /// inactive object, and ignored for good once a black-cross flag is set. Example:
    /// SetFlag(black) then SetFlag(blackCross) shows the cross, and a later SetFlag(green) changes
    /// nothing.
    /// </summary>
    public void SetFlag(flagType newMode) {
        if ((flagMode != flagType.blackCross) && (gameObject.activeInHierarchy)) {
            flagMode = newMode;

            // switch immediately to new flag if it's not the green flag anim
            switch (flagMode) {
                case flagType.inactive:
                    flagSprite.color = Color.clear;
                    flagCrossSprite.color = Color.clear;
                    break;
                case flagType.green:
                    StartCoroutine("GreenFlagAnim");
                    break;
                case flagType.black:
                    flagSprite.color = blackFlagColor;
                    flagCrossSprite.color = Color.clear;
                    break;
                case flagType.blackCross:
                    flagSprite.color = blackFlagColor;
                    flagCrossSprite.color = Color.white;
                    break;
            }
        }
    }

    /// <summary>
    /// Timing is 8 slow flashes of 0.2 s on and 0.2 s off (3.2 s), then 6 fast flashes of 0.1 s
    /// each way (1.2 s), then 3 s solid, 7.4 s in all. After every wait it checks flagMode and
    /// stops if another flag has replaced green, leaving that flag's colours in place.
    /// </summary>
    private IEnumerator GreenFlagAnim() {
        // set the flag color to green
        flagMode = flagType.green;
        flagSprite.color = greenFlagColor;
        flagCrossSprite.color = Color.clear;

        int slowFlashes = 8;
        int fastFlashes = 6;

        // slow flash for 8 times
        for (int i = 0; i < slowFlashes; i++) {
            flagSprite.color = greenFlagColor;
            yield return new WaitForSeconds(0.2f);
            if (flagMode != flagType.green) {
                yield break;
            }

            flagSprite.color = Color.clear;
            yield return new WaitForSeconds(0.2f);
            if (flagMode != flagType.green) {
                yield break;
            }
        }

        // fast flash for 6 times
        for (int i = 0; i < fastFlashes; i++) {
            flagSprite.color = greenFlagColor;
            yield return new WaitForSeconds(0.1f);
            if (flagMode != flagType.green) {
                yield break;
            }

            flagSprite.color = Color.clear;
            yield return new WaitForSeconds(0.1f);
            if (flagMode != flagType.green) {
                yield break;
            }
        }

        // keep the flag green for 3 seconds
        flagSprite.color = greenFlagColor;
        yield return new WaitForSeconds(3.0f);

        // hide the flag unless another flag has been set meanwhile
        if (flagMode == flagType.green) {
            flagSprite.color = Color.clear;
        }

        yield break;
    }
    #endregion

    void OpenHelp() {
        NGUITools.SetActive (helpOverlay, true);
    }

    void CloseHelp() {
        NGUITools.SetActive (helpOverlay, false);
    }

    // ---------------------------------------------------- BUTTON ACTIONS
    void onLapCompleted(Racer_Detail racer) {
        // Only the local player's laps count, and the prize widget is refreshed only in
        // multiplayer.
        if (racer.IsPlayer) {
            if (gm.raceMode == RaceType.multiplayer) {
                lapPrizeWidget.Refresh(racer.lapStandings);
            }
        }
    }

    public void onPauseButton() {
        gm.PauseRace();
    }

    public void onHelpButton() {
        OpenHelp();
    }

    public void onCloseHelpButton() {
        CloseHelp();
    }

    public void onMainCamButton() {
        if (cam != null)
            cam.nextCam();
    }

    public void onPeekRightButtonDown() {
        if (cam != null)
            cam.peekRight();
    }

    public void onPeekLeftButtonDown() {
        if (cam != null)
            cam.peekLeft();
    }

    public void onPeekBackButtonDown() {
        if (cam != null)
            cam.peekBack();
    }

    public void onPeekButtonUp() {
        if (cam != null)
            cam.resetPeek();
    }

    public void onAcellPress() {
        throttleInput = 1.0f;
    }

    public void onAcellRelease() {
        throttleInput = 0.0f;
    }

    public void onBrakePress() {
        brakeInput = 1.0f;
        if (cam != null) {
            // In arena mode braking also swings the camera to look back unless reverseLookback is
            // set; onBrakeRelease resets the peek in every mode.
            if (gm.raceMode == RaceType.arena) { // In arena mode, the player looks back
                if (!gm.settingsMenu.reverseLookback) {
                    cam.peekBack();
                }
            }
        }
    }

    public void onBrakeRelease() {
        brakeInput = 0.0f;
        if (cam != null)
            cam.resetPeek();
    }

    public void onSteerLeftPress() {
        // Steering holds the last pressed direction; releasing either side sets it to 0 even if
        // the other side is still held.
        steerInput = -1.0f;
    }

    public void onSteerLeftRelease() {
        steerInput = 0.0f;
    }

    public void onSteerRightPress() {
        steerInput = 1.0f;
    }

    public void onSteerRightRelease() {
        steerInput = 0.0f;
    }
}
