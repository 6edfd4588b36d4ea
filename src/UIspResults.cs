/*
 * Shows the single-player results screen after a race. Open plays the checkered-flag tween, counts
 * the prize up in PrizeMoneyAnim, picks winner or loser art and starts the crowd audio. It also
 * caches the race manager and a level offset that Add and Refresh read later, so Open must run
 * before either of them. Finishers reach the slot grid one at a time through AddIfActive, or all
 * at once through Refresh, which OnCheckeredFlagButton calls before playing the results tween.
 * OnRaceResultsButton stops the crowd sounds and hands control back to the single-player manager.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using RacingGameKit;
public class UIspResults : MonoBehaviour{

	public gameManager gm;
	public TweenAlpha tween;
    /// <summary>
    /// Cached in Open and read by Refresh, so it stays null until Open has run.
    /// </summary>
    private Race_Manager raceManager;

    /**Single Player **/

    public TweenAlpha checkeredFlag;
    public UILabel standingLabel;
    public UILabel prizeLabel;

    public UITexture winnerSprite;
    public UITexture loserSprite;
    public UILabel bannerLabel;
    public UISprite bannerSprite;

    public GameObject ConfettiTexture;

    public GameObject adsBanner;
    public UIPanel raceResultsPanel;
    public UILabel raceResultsHeading;
    public UIplayerSlot[] slots;
    /// <summary>
    /// Set by Open to -1 after a win and 0 otherwise, then passed to getPrizeMoney for every
    /// finisher slot.
    /// </summary>
    private int levelOffset;

	public void Open(int standing){
        adsBanner.SetActive(true);

        NGUITools.SetActive(gameObject, true);
        NGUITools.SetActive(checkeredFlag.gameObject, true);

        // The results panel starts invisible while the checkered flag plays.
        raceResultsPanel.alpha = 0f;

        // The flag is set fully transparent before it is played forward.
        checkeredFlag.value = 0f;
        checkeredFlag.Play(true);

        //get reward
        raceManager = gm.RaceManager;

        if (gm.singlePlayer.playerCar != null)
        {
            gm.singlePlayer.playerCar.GetComponent<SoundController>().FadeOutAll();
        }

        // This total feeds the count-up animation; the finisher slots are filled after a win has
        // raised the level, so they price one level down then.
        int prizeMoney = gm.singlePlayer.getPrizeMoney(standing, 0);
        levelOffset = standing == 1 ? -1 : 0;

        // Started by name, so it runs on this component and counts only after its own 0.6 s pause.
        StartCoroutine("PrizeMoneyAnim", prizeMoney);

        ConfettiTexture.SetActive(true);

        // The winner is shown the winner's picture, a loser the loser's.
        if (standing == 1)
        {
            //winner
            StartCoroutine("doAudioSequence", true);
            gm.confetti.OpenAsWinner();
            prizeLabel.alpha = 0;
            winnerSprite.alpha = 1;
            loserSprite.alpha = 0;
            bannerLabel.text = bannerWinnerText;
            bannerSprite.alpha = 1;

        }
        else
        {
            StartCoroutine("doAudioSequence", false);
            gm.confetti.OpenAsLoser();
            prizeLabel.alpha = 0;
            winnerSprite.alpha = 0;
            loserSprite.alpha = 1;
            bannerLabel.text = " ";
            bannerSprite.alpha = 0;

        }

        raceResultsHeading.text = headingText;

        standingLabel.text = getStandingText(standing);

	}

    public void Close(){
		tween.ResetToBeginning();
        NGUITools.SetActive(gameObject, false);
        NGUITools.SetActive(checkeredFlag.gameObject, false);
    }

    /// <summary>
    /// Counts the prize label up from 0 in 80 steps of 0.025 s, about 2 s in all. Example: 1030
    /// gives 12.875 per step, rounded to 13, so the label shows 13, 26 and so on up to 1040 on the
    /// 80th step, and the last line then writes the exact $1,030. A total under 80 is stepped by 1,
    /// and a total of 0 skips the loop.
    /// </summary>
    IEnumerator PrizeMoneyAnim(int totalCash){
		// The label is made invisible during the pause, then given back its own colour.
		Color cachedColor = prizeLabel.color;
		prizeLabel.color = Color.clear;
		yield return new WaitForSeconds(0.6f);
		prizeLabel.color = cachedColor;

		AudioController.Play("Coins27");

		float interval = 0.025f;
		float intervals = 80;
        // An int divided by a float, so this is a fractional share and is not truncated.
        float _cashPerFrame = totalCash / intervals;

		if(_cashPerFrame < 1) _cashPerFrame = 1;

		int cashPerFrame = Mathf.RoundToInt(_cashPerFrame);

		int currentCash = 0;
		while(currentCash < totalCash){
			currentCash += cashPerFrame;
			prizeLabel.text = "$" + currentCash.ToString("N0");
			yield return new WaitForSeconds(interval);
		}
		AudioController.Stop("Coins27");
		AudioController.Play("Cash Register");
		prizeLabel.text = "$" + totalCash.ToString("N0");

	}

    /// <summary>
    /// Turns a 1-based place into an ordinal label: 1, 2 and 3 get their own suffixes, and any
    /// other number gets th, so 5 becomes 5th.
    /// </summary>
    private string getStandingText(int standing)
    {
        string finalStanding = string.Empty;

        if (standing == 1)
        {
            finalStanding = "1st";
        }
        else if (standing == 2)
        {
            finalStanding = "2nd";
        }
        else if (standing == 3)
        {
            finalStanding = "3rd";
        }
        else
        {
            finalStanding = standing.ToString() + "th";
        }

        return finalStanding;
    }

    /// <summary>
    /// Plays the checkered-flag voice, then 0.5 s later the winner or loser crowd sound, which
    /// OnRaceResultsButton stops.
    /// </summary>
    IEnumerator doAudioSequence(bool winner){
        AudioController.Play("CHECKEREDOUT_GREATJOB");
		yield return new WaitForSeconds(0.5f);
        if (winner)
        {
            AudioController.Play("crowd winner");
        }
        else
        {
            AudioController.Play("crowd loser");
        }
	}

   

    /// <summary>
    /// Heading for the current track's selected mode. gm.team.track is 1-based, so track 1 reads
    /// gm.tracks[0]. A mode not listed gives an empty heading.
    /// </summary>
    private string headingText
    {
        get {
            int trackID = gm.team.track - 1;
            trackClass track = gm.tracks[trackID];

            string returnString = string.Empty;
            switch (track.spSelectedMode)
            {
                case SinglePlayerManager.Mode.ladder:
                    returnString = "LADDER RACE";
                    break;
                case SinglePlayerManager.Mode.endurance:
                    returnString = "ENDURANCE RACE";
                    break;
                case SinglePlayerManager.Mode.regulation:
                    returnString = "REGULATION RACE";
                    break;

            }

            return returnString;
        }
    }

    /// <summary>
    /// Ladder and endurance modes append that track's level for the mode, so ladder level 4 gives
    /// WINNER LEVEL 4. Regulation shows WINNER alone.
    /// </summary>
    private string bannerWinnerText{
        get{
            int trackID = gm.team.track - 1;
            trackClass track = gm.tracks[trackID];
            
            string returnString = string.Empty;
            switch (track.spSelectedMode)
            {
                case SinglePlayerManager.Mode.ladder:
                    returnString = "WINNER LEVEL " + track.ladderLevel.ToString();
                    break;
                case SinglePlayerManager.Mode.endurance:
                    returnString = "WINNER LEVEL " + track.enduranceLevel.ToString();
                    break;
                case SinglePlayerManager.Mode.regulation:
                    returnString = "WINNER";
                    break;
                
            }
            
            return returnString;
        }
    }

	/// <summary>
	/// A coroutine cannot start on an inactive object, so a finisher reported while the screen is
	/// closed is skipped here. It is left for Refresh, which reads every registered racer.
	/// </summary>
	public void AddIfActive(Racer_Detail driver)
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(Add(driver));
        }
    }

    /// <summary>
    /// Waits one frame, then places the racer in the slot for its rounded standing, so standing 3
    /// goes to slots[2]. DQ and DNF racers get a status instead of a prize. Everyone else gets cash
    /// priced with levelOffset and points from their lap standings.
    /// </summary>
    IEnumerator Add(Racer_Detail racer)
    {
        //add a slight delay
        yield return null;
        int standing = Mathf.RoundToInt(racer.RacerStanding);

        int slotID = standing - 1;

        //don't do this if they are not on screen
        if (slotID < slots.Length)
        {

            UIplayerSlot slot = slots[slotID];

            slot.FillSlot(racer.team, slotID);

            if (racer.DQ)
            {
                slot.SetToDQ();
            }
            else if (racer.DNF)
            {
                slot.SetToDNF();
            }
            else
            {
                int cash = gm.singlePlayer.getPrizeMoney(standing, levelOffset);
                int points = Prizes.GetPoints(racer.lapStandings);

                slot.setChampPrize(cash, points);
            }

        }
    }

    /// <summary>
    /// Rebuilds the grid from every registered racer. Each racer's rounded standing picks its slot,
    /// and the racer is drawn as DQ, DNF, finished with a prize, or empty if still racing. Here
    /// FillSlot gets the registration index k, whereas Add passes the slot index.
    /// </summary>
    public void Refresh()
    {
        var registeredRacers = raceManager.RegisteredRacers; 

        int k = 0;
        for (k = 0; k < registeredRacers.Count; k++)
        {
            Racer_Detail registeredRacer = registeredRacers[k];
            int initialRacerStanding = Mathf.RoundToInt(registeredRacer.RacerStanding);
            int racerSlotIndex = initialRacerStanding - 1;

            //don't do this if they are not on screen
            if (racerSlotIndex < slots.Length)
            {

                UIplayerSlot slot = slots[racerSlotIndex];
                if (registeredRacer.DQ)
                {
                    slot.FillSlot(registeredRacer.team, k);
                    slot.SetToDQ();
                }
                else if (registeredRacer.DNF)
                {
                    slot.FillSlot(registeredRacer.team, k);
                    slot.SetToDNF();
                }
                else if (registeredRacer.RacerFinished)
                {
                    slot.FillSlot(registeredRacer.team, k);

                    int cashMoney = gm.singlePlayer.getPrizeMoney(initialRacerStanding, levelOffset);
                    int championshipPoints = Prizes.GetPoints(registeredRacer.lapStandings);
                    slot.setChampPrize(cashMoney, championshipPoints);
                }
                else
                {
                    slot.SetEmpty();
                }

            }
        }

        // k now equals the racer count, so the slots from there up to the eighth are emptied; with
        // 5 racers that is slots 5 to 7.
        for (int i = k; i < 8; i++)
        {
            slots[i].SetEmpty();
        }
    }

    /// <summary>
    /// Clears every slot, then marks the first count slots empty; count 3 sets slots 0 to 2 empty
    /// and leaves the rest cleared.
    /// </summary>
    public void SetEmptySlots(int count)
    {
        ClearSlots();

        for (int i = 0; i < count; i++)
            slots[i].SetEmpty();

    }

    private void ClearSlots()
    {
        for (int i = 0; i < slots.Length; i++)
            slots[i].Clear();
    }


    /// <summary>
    /// Fills the grid first, then plays the flag tween in reverse and the results tween forward.
    /// </summary>
    public void OnCheckeredFlagButton()
    {
        Refresh();

        checkeredFlag.Play(false);
        tween.Play(true);
    }

    /// <summary>
    /// Both crowd sounds are stopped because either one may have been started.
    /// </summary>
    public void OnRaceResultsButton()
    {
        AudioController.Stop("crowd winner");
        AudioController.Stop("crowd loser");
        gm.singlePlayer.LeaveRace();
    }
}
