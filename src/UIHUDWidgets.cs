/*
 * Manages the switchable widget slot of the race HUD. open and switchTo show one of the minimap,
 * rear-view mirror, standings or an empty slot, and the switch button cycles through them by
 * stepping the widget enum. The qualifying, hot-lap and arena entry points instead hide the normal
 * widgets and the switch button and open their own widget. When the local player spawns, the
 * rear-view mirror that matches the race mode is initialised, and close clears icons before
 * deactivating.
 */
using UnityEngine;
using System.Collections;

public class UIHUDWidgets : MonoBehaviour {

    public gameManager gm;

    public TweenAlpha tweener;

    public widgetType widget;
    /// <summary>
    /// Used by nextWidget as the wrap point, compared against the enum value cast to int.
    /// </summary>
    int numberOfWidgets = System.Enum.GetValues(typeof(widgetType)).Length;

    public minimapWidget minimap;
    public UIStandingsWidget standings;
    public UIwidgetMirror rearViewMirror;
    public GameObject empty;

    public UIwidgetQualifying qualifying;
    public UIwidgetHotLap hotLap;

    public UIWidget_arenaStandings arenaStandings;
    public UIwidgetMirror arenaRearViewMirror;

    public GameObject button;
    public UIPanel panel;

    void OnEnable () {
        // The subscription exists only while this object is enabled, so a spawn while the widgets
        // are closed does not initialise a mirror.
        vehicleController.OnLocalPlayerSpawned += OnLocalPlayerSpawned;
    }

    void OnDisable () {
        vehicleController.OnLocalPlayerSpawned -= OnLocalPlayerSpawned;
    }

    void OnLocalPlayerSpawned () {
        if (gm.raceMode == RaceType.arena) {
            arenaRearViewMirror.Init();
        } else {
            rearViewMirror.Init();
        }
    }

    public void open() {
        // Initialises the minimap before activating, then restores whichever widget was last
        // selected.
        minimap.Init();

        NGUITools.SetActive (gameObject, true);

        switchTo(widget);
    }

    public void OpenQualifying () {
        gameObject.SetActive (true);
        
        // Hides the switch button, every normal widget and the hot-lap widget, so qualifying is
        // the only widget left visible.
        button.SetActive(false);
        
        NGUITools.SetActive (minimap.gameObject, false);
        NGUITools.SetActive (rearViewMirror.gameObject, false);
        NGUITools.SetActive (standings.gameObject, false);
        NGUITools.SetActive (empty.gameObject, false);

        NGUITools.SetActive (arenaStandings.gameObject, false);
        NGUITools.SetActive (arenaRearViewMirror.gameObject, false);
        NGUITools.SetActive (hotLap.gameObject, false);

        qualifying.Open();
    }

    public void OpenHotLap () {
        gameObject.SetActive (true);
        
        button.SetActive(false);
        
        NGUITools.SetActive (minimap.gameObject, false);
        NGUITools.SetActive (rearViewMirror.gameObject, false);
        NGUITools.SetActive (standings.gameObject, false);
        NGUITools.SetActive (empty.gameObject, false);

        NGUITools.SetActive (arenaStandings.gameObject, false);
        NGUITools.SetActive (arenaRearViewMirror.gameObject, false);
        NGUITools.SetActive (qualifying.gameObject, false);

        hotLap.Open();
    }
    
    public void OpenPractice () {
        Debug.Log("Opening pracice widget...");
    }

    /// <summary>
    /// A coroutine, so callers must run it with StartCoroutine. It hides the other widgets, waits
    /// one frame, and then shows the arena standings with their children while keeping the arena
    /// mirror hidden.
    /// </summary>
    public IEnumerator OpenArena () {
        gameObject.SetActive (true);

        button.SetActive(false);

        NGUITools.SetActive (minimap.gameObject, false);
        NGUITools.SetActive (rearViewMirror.gameObject, false);
        NGUITools.SetActive (standings.gameObject, false);
        NGUITools.SetActive (empty.gameObject, false);

        NGUITools.SetActive (qualifying.gameObject, false);
        NGUITools.SetActive (hotLap.gameObject, false);

        yield return null;

        NGUITools.SetActive (arenaRearViewMirror.gameObject, false);
        NGUITools.SetActive (arenaStandings.gameObject, true);
        NGUITools.SetActiveChildren (arenaStandings.gameObject, true);
    }

    /// <summary>
    /// The two arena views are toggled as a pair, each together with its children, so exactly one
    /// of them is visible after either call.
    /// </summary>
    private void OnSwitchToArenaMirror () {
        NGUITools.SetActive (arenaStandings.gameObject, false);
        NGUITools.SetActiveChildren (arenaStandings.gameObject, false);
        NGUITools.SetActive (arenaRearViewMirror.gameObject, true);
        NGUITools.SetActiveChildren (arenaRearViewMirror.gameObject, true);
    }

    private void OnSwitchToArenaStandings () {
        NGUITools.SetActive (arenaRearViewMirror.gameObject, false);
        NGUITools.SetActiveChildren (arenaRearViewMirror.gameObject, false);
        NGUITools.SetActive (arenaStandings.gameObject, true);
        NGUITools.SetActiveChildren (arenaStandings.gameObject, true);
    }

    public void close() {
        // Icons are cleared from all three icon-holding widgets before the object is deactivated.
        minimap.ClearIcons();
        standings.ClearIcons();
        arenaStandings.ClearIcons();
        NGUITools.SetActive (gameObject, false);
    }

    public void OnSwitchButton(){
        // Cycling is allowed only in the three modes that use the switchable slot.
        if (gm.raceMode == RaceType.multiplayer || gm.raceMode == RaceType.champ || gm.raceMode == RaceType.singleplayer) {
            nextWidget();
        }
    }

    void nextWidget() {
        // Example with a four-member enum numbered 0 to 3: from 3 the increment gives 4, which
        // equals numberOfWidgets, so it wraps to minimap.
        widget += 1;
        if ((int)widget == numberOfWidgets)
            widget = widgetType.minimap;
        switchTo(widget);
    }

    /// <summary>
    /// Hides all eight widget objects and re-enables the switch button before showing the chosen
    /// one with its children; a value outside the four cases leaves them all hidden.
    /// </summary>
    void switchTo(widgetType selection) {
        // hide all
        NGUITools.SetActive (minimap.gameObject, false);
        NGUITools.SetActive (rearViewMirror.gameObject, false);
        NGUITools.SetActive (standings.gameObject, false);
        NGUITools.SetActive (empty.gameObject, false);

        NGUITools.SetActive (qualifying.gameObject, false);
        NGUITools.SetActive (hotLap.gameObject, false);

        NGUITools.SetActive (arenaStandings.gameObject, false);
        NGUITools.SetActive (arenaRearViewMirror.gameObject, false);

        button.SetActive(true);

        // show selected
        switch (selection) {
            case widgetType.minimap:
                NGUITools.SetActive (minimap.gameObject, true);
                NGUITools.SetActiveChildren (minimap.gameObject, true);
                break;
            case widgetType.rearViewMirror:
                NGUITools.SetActive (rearViewMirror.gameObject, true);
                NGUITools.SetActiveChildren (rearViewMirror.gameObject, true);
                break;
            case widgetType.standings:
                NGUITools.SetActive (standings.gameObject, true);
                NGUITools.SetActiveChildren (standings.gameObject, true);
                break;
            case widgetType.empty:
                NGUITools.SetActive (empty.gameObject, true);
                NGUITools.SetActiveChildren (empty.gameObject, true);
                break;
        }
    }
}
