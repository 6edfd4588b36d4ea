/*
 * Runs the end-of-race results screen. Open shows the checkered flag, starts the announcer and
 * crowd audio and a counting prize animation, and sets the standing text. It also picks winner or
 * loser art and confetti, and for a win shows a banner with the player's multiplayer win count on
 * the current track. Slots are filled by finishing position: AddIfActive fills one racer's slot a
 * frame later, and Refresh rebuilds every slot from the race manager's registered racers.
 * raceManager is captured in Open, so Refresh and OnContinueButton rely on Open having run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RacingGameKit;

public class UIraceResults : MonoBehaviour
{
	public gameManager gm;
	public TweenAlpha tween;
    public UIPanel panel;
    public TweenAlpha checkeredFlag;
    public UIplayerSlot[] slots;

    Race_Manager raceManager;

    public UILabel standingLabel;
    public UILabel prizeLabel;
    public UITexture winnerSprite;
    public UITexture loserSprite;
    public UILabel bannerLabel;
    public UISprite bannerSrite;

    public GameObject watchAdBanner;

    public void Open(int standing, List<int> lapStandings)
    {
        watchAdBanner.SetActive(true);

        raceManager = gm.RaceManager;
        NGUITools.SetActive(this.gameObject, true);

        panel.alpha = 0f;

        NGUITools.SetActive(checkeredFlag.gameObject, true);
        checkeredFlag.value = 0f;
        checkeredFlag.Play(true);

        StartCoroutine("doAudioSequence", standing);

        if(gm.multiplayer.playerCar != null)
        {
            gm.multiplayer.playerCar.GetComponent<SoundController>().FadeOutAll();
        }

        // The prize is totalled from the per-lap standings rather than the final position.
        int totalCash = gameManager.Instance.multiplayer.GetTotalCashPrize(lapStandings);
        StartCoroutine("PrizeMoneyAnim", totalCash);

        standingLabel.text = getStandingText(standing);

        if(standing == 1)
        {
            winnerSprite.alpha = 1f;
            loserSprite.alpha = 0f;

            gm.confetti.OpenAsWinner();

            int wins = 0;

            var trackIndex = gm.team.track;

            // Track numbers 1 to 5 map to their own win counters; any other track leaves wins at
            // 0.
            if(trackIndex == 1)
            {
                wins = gm.team.mpWinsTrack1;
            }
            else if(trackIndex == 2)
            {
                wins = gm.team.mpWinsTrack2;
            }
            else if(trackIndex == 3)
            {
                wins = gm.team.mpWinsTrack3;
            }
            else if(trackIndex == 4)
            {
                wins = gm.team.mpWinsTrack4;
            }
            else if(trackIndex == 5)
            {
                wins = gm.team.mpWinsTrack5;
            }

            var wordResult = " WIN!";

            // One win reads "1 WIN!", three read "3 WINS!".
            if(wins > 1)
            {
                wordResult = " WINS!";
            }

            bannerLabel.text = wins.ToString() + wordResult;

            bannerLabel.alpha = 1f;
            bannerSrite.alpha = 1f;
        }
        else
        {
            winnerSprite.alpha = 0f;
            loserSprite.alpha = 1f;

            gm.confetti.OpenAsLoser();

            bannerLabel.alpha = 0f;
            bannerSrite.alpha = 0f;
        }
    }


    public void Close()
    {
		tween.ResetToBeginning();
		NGUITools.SetActive(this.gameObject, false);
    }

    IEnumerator PrizeMoneyAnim(int totalCash)
    {
        Color cachedColor = prizeLabel.color;
        prizeLabel.color = Color.clear;

        // The label stays invisible for 0.6 seconds before counting starts.
        yield return new WaitForSeconds(0.6f);

        prizeLabel.color = cachedColor;

        AudioController.Play("Coins27");

        const float interval = 0.025f;
        const float intervals = 80f;
        // The step is a rounded eightieth of the total, at least 1. Example: 2000 counts in 80
        // steps of 25; 50 gives 0.625, raised to 1, so 50 steps. Each step waits 0.025 seconds.
        float _cashPerFrame = totalCash / intervals;

        if(_cashPerFrame < 1f)
        {
            _cashPerFrame = 1f;
        }

        int cashPerFrame = Mathf.RoundToInt(_cashPerFrame);

        int currentCash = 0;
        while(currentCash < totalCash)
        {
            currentCash += cashPerFrame;
            prizeLabel.text = "$" + currentCash.ToString("N0");
            yield return new WaitForSeconds(interval);
        }

        AudioController.Stop("Coins27");
        AudioController.Play ("Cash Register");
        // Overwrites any overshoot from the last step, e.g. 1010 steps by 13 and passes through
        // $1,014 before settling on $1,010.
        prizeLabel.text = "$" + totalCash.ToString("N0");   
    }

    string getStandingText(int standing)
    {
        string standingText = string.Empty;

        if(standing == 1){
            standingText = "1st";
        }else if(standing == 2){
            standingText = "2nd";
        }else if(standing == 3){
            standingText = "3rd";
        }else{
            // Positions from 4 upward get "th", e.g. "5th".
            standingText = standing.ToString() + "th";
        }

        return standingText;
    }

    IEnumerator doAudioSequence(int standing)
    {
        AudioController.Play("CHECKEREDOUT_GREATJOB");

        yield return new WaitForSeconds(0.5f);

        if(standing == 1)
        {
            AudioController.Play("crowd winner");
        }
        else
        {
            AudioController.Play("crowd loser");
        }
    }

    public void AddIfActive(Racer_Detail driver)
    {
        if (gameObject.activeInHierarchy)
        {
            // Coroutines can only start on an active object, so racers finishing while the screen
            // is hidden are left for Refresh.
            StartCoroutine(Add(driver));
        }
    }

    IEnumerator Add(Racer_Detail racer)
    {
        Debug.Log("adding racer to race-results menu...");
        // The racer's standing is read only after one frame has passed.
        yield return null;
    
        
        int standing = Mathf.RoundToInt(racer.RacerStanding);
        // Standing 1 goes into slots[0]; standings beyond the slot array are skipped.
        int slotID = standing - 1;

        if(slotID < slots.Length)
        {
            UIplayerSlot slot = slots[slotID];

            slot.FillSlot(racer.team, slotID);

            if(racer.DQ)
            {
                slot.SetToDQ();
            }
            else if(racer.DNF)
            {
                slot.SetToDNF();
            }
            else
            {
                int cash = gameManager.Instance.multiplayer.GetTotalCashPrize(racer.lapStandings);
                int points = Prizes.GetPoints(racer.lapStandings);
                slot.setPrize(cash,points);
            }
        }
    }

    public void Refresh()
    {
        var racers = raceManager.RegisteredRacers;

        var i = 0;
        for(i = 0; i < racers.Count; i++)
        {
            Racer_Detail racer = racers[i];
            int standing = Mathf.RoundToInt(racer.RacerStanding);
            int slotID = standing - 1;

            if(slotID < slots.Length)
            {
                UIplayerSlot slot = slots[slotID];
                
                if(racer.DQ)
                {
                    slot.FillSlot(racer.team, i);
                    slot.SetToDQ();
                }
                else if(racer.DNF)
                {
                    slot.FillSlot(racer.team, slotID);
                    slot.SetToDNF();
                }
                else if(racer.RacerFinished)
                {
                    slot.FillSlot(racer.team, slotID);
                    int cash = gameManager.Instance.multiplayer.GetTotalCashPrize(racer.lapStandings);
                    int points = Prizes.GetPoints(racer.lapStandings);
                    slot.setPrize(cash,points);
                } 
                else
                {
                    // A racer still on track is shown as an empty slot.
                    slot.SetEmpty();
                }
            }
        }

        // After the loop i equals the racer count, so slots from there to 7 are emptied, e.g. 5
        // racers empty slots 5 to 7; this needs at least 8 slots whenever fewer than 8 racers are
        // registered.
        for(int j=i ; j < 8 ; j++)
        {
            slots[j].SetEmpty();
        }
    }


    public void SetEmptySlots(int count)
    {
        // All slots go transparent first, then the first count slots get the neutral empty look,
        // e.g. count 4 shows slots 0 to 3 and hides the rest.
        ClearSlots();

        for(int i=0; i < count; i++)
        {
            slots[i].SetEmpty();
        }
    }

    void ClearSlots()
    {    
        for(int i=0; i < slots.Length; i++)
        {
            slots[i].Clear();
        }
    }

	public void OnContinueButton()
	{
        // Slots are rebuilt with the latest results before either exit path.
        Refresh();

		if(gm.raceMode == RaceType.qualify)
		{
			gm.LeaveSoloRace();
		}
		else
		{
			// Play(false) runs the flag tween backward while the main tween runs forward.
			checkeredFlag.Play(false);

			tween.Play(true);
			gm.header.OpenAs(UIheader.Mode.menus);
		}
	}

	public void OnExitButton()
	{
		AudioController.Stop("crowd winner");
		AudioController.Stop("crowd loser");
		gm.multiplayer.LeaveRace();
	}
}
