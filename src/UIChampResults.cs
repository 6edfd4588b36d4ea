/*
 * Shows the results of a championship round in two stages. Open shows a checkered-flag card with
 * the given standing and a winner, qualified or eliminated banner, and plays crowd audio; a season
 * win also counts the prize up. The checkered-flag button then fills the results slots from the
 * race manager, and AddIfActive fills a single racer's slot, but only while the screen is active.
 * Either way a racer's standing picks its slot, and slots past the cut-off for currentRound are
 * darkened.
 */
using UnityEngine;
using System.Collections;
using RacingGameKit;

public class UIChampResults : MonoBehaviour {

	public gameManager gm;
	public TweenAlpha tween;
	
	Race_Manager raceManager;
	
	[HideInInspector]
	public int currentRound;
	
	[HideInInspector]
	public int currentSeason;
	
	#region checkered flag
	public TweenAlpha checkeredFlag;
	public UILabel standingLabel;
	public UILabel prizeLabel;
	public UITexture winnerSprite;
	public UITexture loserSprite;
	public UILabel bannerLabel;
	public UISprite bannerSprite;

	#endregion
	public UIPanel raceResultsPanel;

	public UIEliminationLine eliminationLine;
	public UILabel raceResultsHeading;
	public UIplayerSlot[] slots;
	public GameObject watchAdBanner;

	#region open

	
	public void Open( int standing, bool eliminated, bool wonSeason){
		watchAdBanner.SetActive(true);
		NGUITools.SetActive(gameObject,true);
		NGUITools.SetActive(checkeredFlag.gameObject,true);
		

		raceResultsPanel.alpha = 0;
		checkeredFlag.value = 0;
		checkeredFlag.Play(true);
		// raceManager is cached here and read later by Refresh, so Refresh relies on Open having
		// run.
		raceManager = gm.RaceManager;
		eliminationLine.MoveTo(currentRound);
		
		if(gm.championship.playerCar != null){
			gm.championship.playerCar.GetComponent<SoundController>().FadeOutAll();
		}
		
		StartCoroutine("doAudioSequence",eliminated);
		if(!eliminated){
			if(wonSeason){
				
				gm.confetti.OpenAsWinner();
				prizeLabel.alpha = 1;
				winnerSprite.alpha = 1;
				loserSprite.alpha = 0;
				// A season win shows the season number as team.season minus one, so season 4
				// displays WINNER SEASON 3.
				bannerLabel.text = "WINNER SEASON " + (gm.team.season -1); 
				raceResultsHeading.text = "CHAMPIONSHIP SEASON " + (gm.team.season-1) + "  RACE " + currentRound + " OF 5";
				
				StartCoroutine("PrizeMoneyAnim",gm.championship.prize);
				
				
			}else{
				gm.confetti.OpenAsWinner();
				prizeLabel.alpha = 0;
				winnerSprite.alpha = 0;
				loserSprite.alpha = 1;
				bannerLabel.text = "QUALIFIED FOR NEXT RACE";
				raceResultsHeading.text = "CHAMPIONSHIP SEASON " + gm.team.season + "  RACE " + currentRound + " OF 5";

				
			}
			bannerSprite.alpha = 1;
		}else{
			gm.confetti.OpenAsLoser();
			prizeLabel.alpha = 0;
			winnerSprite.alpha = 0;
			loserSprite.alpha = 1;
			bannerLabel.text = " ";
			bannerSprite.alpha = 0;
			raceResultsHeading.text = "CHAMPIONSHIP SEASON " + gm.team.season + "  RACE " + currentRound + " OF 5";

		}
		
		standingLabel.text = getStandingText(standing);
		
	}
	
	#endregion
	
	public void Close(){
		tween.ResetToBeginning();
		NGUITools.SetActive(gameObject,false);
		NGUITools.SetActive(checkeredFlag.gameObject,false);
	}
	
	IEnumerator PrizeMoneyAnim(int totalCash){
		
		
		Color cachedColor = prizeLabel.color;
		prizeLabel.color = Color.clear;
		yield return new WaitForSeconds(.6f);
		prizeLabel.color = cachedColor;
		
		AudioController.Play("Coins27");
		float interval = 0.025f;
		float intervals = 80f;
		
		
		
		// The count-up runs in 80 steps 0.025 s apart, about two seconds, and each step adds at
		// least 1. For 1100, 13.75 rounds to 14 and the label passes 1092 and then 1106; the final
		// line resets it to exactly $1,100.
		float _cashPerFrame = ((float)totalCash/intervals);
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
	
	string getStandingText(int standing){
		string text = string.Empty;
		// Standings 4 and above take th, so 8 gives 8th.
		if(standing == 1){
			text = "1st";
		}else if(standing == 2){
			text = "2nd";
		}else if (standing == 3){
			text = "3rd";
		}else{
			text = standing + "th";
		}
		
		return text;
	}
	
	IEnumerator doAudioSequence(bool eliminated){
		AudioController.Play("CHECKEREDOUT_GREATJOB");
		yield return new WaitForSeconds(.5f);
		
		if(eliminated){
			
			AudioController.Play("crowd loser");
			
		}else{
			AudioController.Play("crowd winner");
		}
		
	}
	
	public void AddIfActive(Racer_Detail driver){
		if(gameObject.activeInHierarchy){
			StartCoroutine(Add(driver));
		}
	}

	
	IEnumerator Add(Racer_Detail racer){
		yield return null;
		
		//track where racers came in
		int standing = Mathf.RoundToInt(racer.RacerStanding);
		// Standing 1 maps to slot 0, and standings past the end of the slot array are skipped.
		int slotID = standing - 1;
		
		if(slotID < slots.Length){
			UIplayerSlot slot = slots[slotID];
			
			slot.FillSlot(racer.team, slotID );
			
			if(racer.DQ){
				slot.SetToDQ();
			}else if(racer.DNF){
				slot.SetToDNF();
			}else {
				int cash = 0;
				int points = Prizes.GetPoints(racer.lapStandings);
				// Only the round-5 winner adds the championship prize and points bonus; other
				// finishers get lap-standing points and no cash.
				if(standing == 1 && currentRound == 5){
					cash += gm.championship.prize;
					points += gm.championship.pointsBonus;
						

				}
				slot.setChampPrize(cash,points);
			}
		}
		

		DarkenSlots(currentRound);
	}
	
	void DarkenSlots(int round){
		int start = 0;
		// Round 1 darkens slots 5 to 7 and round 5 darkens all but slot 0; any other value darkens
		// all eight.
		switch(round){
		case 1:
			start = 5;
			break;
		case 2:
			start = 4;
			break;
		case 3:
			start = 3;
			break;
		case 4:
			start = 2;
			break;
		case 5:
			start = 1;
			break;
			
			
			
		}
		
		for (int i = start;i<8;i++){
			slots[i].DarkenSlot();
		}
	}

	/// <summary>
	/// Rebuilds the results from all registered racers, each in the slot of its standing, as Add
	/// does.
	/// </summary>
	public void Refresh(){


		// Unlike Add, racers that have not finished and are neither disqualified nor marked DNF
		// show as empty slots.
		var racers = raceManager.RegisteredRacers;
		int i =0;
		
		for(i = 0; i < racers.Count; i++){
			Racer_Detail racer = racers[i];
			int standing = Mathf.RoundToInt(racer.RacerStanding);
			int slotID = standing - 1;
			
			if(slotID < slots.Length){
				UIplayerSlot slot = slots[slotID];

				if(racer.DQ){
					slot.FillSlot(racer.team, slotID );
					slot.SetToDQ();
				}else if(racer.DNF){
					slot.FillSlot(racer.team, slotID );
					slot.SetToDNF();
				}else if(racer.RacerFinished){
					slot.FillSlot(racer.team, slotID );
					int cash = 0;
					int points = Prizes.GetPoints(racer.lapStandings);
					if(standing == 1 && currentRound == 5){
						cash += gm.championship.prize;
						points += gm.championship.pointsBonus;
					}
					slot.setChampPrize(cash,points);
				}else{
					slot.SetEmpty();
				}
			}
			

		}
		
		// i continues from racers.Count, so with six racers slots 6 and 7 are emptied too.
		for(; i < 8; i++){

			slots[i].SetEmpty();
				
			

			
		}
		
		DarkenSlots(currentRound);
	}

	/// <summary>
	/// Clears every slot, then marks the first count slots as empty placeholders.
	/// </summary>
	public void SetEmptySlots(int count){
		ClearSlots();
		for(int i=0; i<count; i++){
			slots[i].SetEmpty();

		}

	}

	private void ClearSlots(){
		for(int i= 0; i<slots.Length;i++){
			slots[i].Clear();
		}
	}

	#region button events
	public void OnCheckeredFlagButton(){
		
		// Fills the slots before the flag fades out and the results panel fades in.
		Refresh();
		checkeredFlag.Play(false);
		tween.Play(true);
		
	}
	
	public void OnRaceResultsButton(){
		AudioController.Stop("crowd winner");
		AudioController.Stop("crowd loser");
		// Stops both crowd loops before handing control back to the championship.
		gm.championship.LeaveRace();
		
		
	}
	#endregion
}
