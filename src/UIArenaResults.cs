/*
 * Shows the arena results screen. Open fades in a level-up panel and fills up to eight player
 * slots from the arena's cars. The continue button fades the results out, restores the menu header
 * and restarts music half a second later.
 */
using UnityEngine;
using System.Collections;
using RacingGameKit;

public class UIArenaResults : UIbaseclass {

	public TweenAlpha tween;
	public UIPanel panel;
	public TweenAlpha levelUpScreen;
	public UIplayerSlot[] slots;
	public UILabel checkeredFlagLevelLabel;
	public UILabel checkeredFlagMessageLabel;
	public UITexture checkeredFlag;
	public UITexture trophy;
	private Race_Manager raceManager;
	public GameObject watchAdsBanner;


	/// <summary>
	/// A winner sees the trophy and WINNER text; otherwise the checkered flag shows with no
	/// message.
	/// </summary>
	public void Init(int level, bool isWinner){

		if(isWinner){
			checkeredFlagMessageLabel.text = "WINNER";
			checkeredFlag.color = Color.clear;
			trophy.color = Color.white;
		}else{
			checkeredFlagMessageLabel.text = string.Empty;
			checkeredFlag.color = Color.white;
			trophy.color = Color.clear;			
		}

		checkeredFlagLevelLabel.text = "LEVEL " + level;


	}

	public override  void Open(){
		watchAdsBanner.SetActive(true);
		NGUITools.SetActive(gameObject,true);
		NGUITools.SetActive(levelUpScreen.gameObject,true);
		panel.alpha = 0;
		levelUpScreen.value = 0;
		levelUpScreen.Play(true);

		var carControllers = gm.arena.cars;
	
		// Slots past the last car are cleared, so with five cars slots 5 to 7 are blanked; eight
		// slots are assumed.
		for(int i= carControllers.Count;i<8;i++){
			slots[i].Clear();

		}
		for(int i=0;i<carControllers.Count;i++){
			// The wreck check runs first, so a wrecked player car shows as wrecked rather than
			// with its prize; cars that are neither wrecked nor the player show as empty.
			if(carControllers[i].damage == 1){
				slots[i].FillSlot(carControllers[i].team,i);
				float time = carControllers[i].team.ET;
				int points = gm.ArenaTrack.points[i];
				slots[i].SetToArenaWrecked(time,points);
				
			}else if(carControllers[i].mode == CarType.arenaPlayer){
				slots[i].FillSlot(carControllers[i].team,i);
				float time = carControllers[i].team.ET;
				int points = gm.ArenaTrack.points[i];
				slots[i].setArenaPrize(time,points);
				}else{
				slots[i].SetEmpty();
			}
			
		}

	}

	public override void Close(){
		tween.ResetToBeginning();
		NGUITools.SetActive(gameObject,false);
		NGUITools.SetActive(levelUpScreen.gameObject,false);
	}


	IEnumerator doAudioSequence(){

		yield return new WaitForSeconds(.5f);
		gm.PlayMusic();
		
	}
	

	public void onContinueButton(){
		StartCoroutine("doAudioSequence");
		levelUpScreen.Play(false);
		tween.Play(true);
		gm.header.OpenAs(UIheader.Mode.menus);
	}

	public void onExitButton(){
		gm.arena.Exit();
	}

}
