/*
 * Drives the in-car dashboard HUD from coroutines that poll the car's Drivetrain and the race or
 * arena manager. Start looks up the managers and HUD labels, picks one header coroutine by race
 * mode, then starts the speedometer, tachometer and gear loops. Each loop rewrites its labels at a
 * fixed interval until OnDriverFinished stops them all by name and writes the final lap and
 * standing text. The qualifying event only sets the qualified flag and time, which the qualifying
 * header then shows in place of the running clock.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace RacingGameKit
{
	public class DashBoardNGUI : MonoBehaviour 
	{

		private Drivetrain drivetrain;
		private float digitalSpeedoVelo;
		private gameManager gm;
		private ArenaManager arena;
		private ArenaCarController arenaCar;
		private UILabel speedDisplay;
		private UILabel gearDisplay;
		private Transform tachoNeedle;
		private UIheader header;
		private Race_Manager _RaceManager;
		private List<Racer_Detail> RacerList;
		private RaceType raceMode;
		public float RPMFactor = 3.5714f;
		public float speedoFactor = 3.6f;
		private bool qualified;
		private float qualifyET;
		private UILabel qualifyingCurrentTimeLabel;
		
		public float tachoMeterNeedleAdjust;
		private float tachoNeedleAngle;

		/// <summary>
		/// Static events are subscribed here and removed in OnDisable, so a disabled dashboard
		/// stops receiving them.
		/// </summary>
		private void OnEnable() 
		{
			Racer_Register.OnDriverFinished += OnDriverFinished;
			UIwidgetQualifying.OnPlayerQualified += onPlayerQualified;
		}
		void OnDisable() 
		{
			Racer_Register.OnDriverFinished -= OnDriverFinished;
			UIwidgetQualifying.OnPlayerQualified -= onPlayerQualified;
		}


		/// <summary>
		/// Freezes the qualifying clock: qualifyingHeader reads this flag and time on its next
		/// tick.
		/// </summary>
		void onPlayerQualified(float ET)
		{
			qualified = true;
			qualifyET = ET;
		}


		void OnDriverFinished(Racer_Detail racer)
		{
			// Only the player's own finish ends the dashboard updates; other racers finishing are
			// ignored.
			if (racer.IsPlayer && racer.RacerFinished)
			{
				// The coroutines were started by name, so they must be stopped by the same
				// strings; stopping one that is not running does nothing.
				StopCoroutine("qualifyingHeader");
				StopCoroutine("hotLapHeader");
				StopCoroutine("multiplayerAndChampHeader");
				StopCoroutine("ArenaHeader");
				StopCoroutine("speedo");
				StopCoroutine("taco");
				StopCoroutine("gears");
				
				// Shows the lap counter as complete, e.g. LAP 3 / 3.
				header.laps.text = "LAP " + _RaceManager.RaceLaps.ToString() + " / " + _RaceManager.RaceLaps.ToString();
				header.laptime_current.text = string.Empty;
				header.laptime_previous.text = FormatTimeWithDecimals(_RaceManager.TimePlayerLast);
				header.laptime_best.text = FormatTimeWithDecimals(  _RaceManager.TimePlayerBest);
				
				int playerRacerIndex = 0;
				
				int numOfRacers = RacerList.Count;
				// The player's list index plus one is taken as the standing, e.g. index 2 of 6
				// racers gives 3/6; with no player entry it stays 0.
				for(int i = 0; i < numOfRacers; i++)
				{
					if(RacerList[i].IsPlayer)
					{
						playerRacerIndex = i + 1; //this +1 converts from index to position
					}
				}
	
				header.standing.text = playerRacerIndex.ToString() + "/" + numOfRacers.ToString();
				
			}

		}
		
		private void Start () 
		{
			drivetrain = transform.parent.GetComponent<Drivetrain>();
			
			gm = (gameManager)GameObject.Find("Game Manager").GetComponent(typeof(gameManager) );
			
			// Clamping with the factor itself as maximum only lifts a negative factor to 0; any
			// other value is unchanged.
			RPMFactor = Mathf.Clamp(RPMFactor, 0f, RPMFactor);

			tachoNeedle = gm.HUD.tacoNeedle.transform;
			speedDisplay  = gm.HUD.speed;
			gearDisplay = gm.HUD.gear;
			header = gm.header;
			raceMode = gm.raceMode;
			
			// Each branch caches its manager and racer list and starts at most one header
			// coroutine; a mode matching no branch gets no header, but the three gauge loops below
			// start in every case.
			if(raceMode == RaceType.qualify || raceMode == RaceType.practice)
			{
				_RaceManager = (Race_Manager)GameObject.Find("_RaceManager").GetComponent(typeof(Race_Manager) );

				RacerList = _RaceManager.RegisteredRacers;

				qualified = false;
				qualifyET = 0f;
				qualifyingCurrentTimeLabel = gm.HUD.widgets.qualifying.currentTimeLabel;
				
				// Blank-space strings clear the standing and current-lap labels that this mode
				// does not fill.
				header.standing.text = "   ";
				header.standing_title.text = "   ";
				header.laptime_current.text = "    ";
				
				StartCoroutine("qualifyingHeader");
				
			}
			else if(raceMode == RaceType.hotLap)
			{
				_RaceManager = (Race_Manager)GameObject.Find("_RaceManager").GetComponent(typeof(Race_Manager) );

				RacerList = _RaceManager.RegisteredRacers;

				// Hot lap shows only the running time in its widget, so the lap, previous and best
				// header labels are emptied.
				qualifyingCurrentTimeLabel = gm.HUD.widgets.hotLap.currentTimeLabel;
				header.laps.text = string.Empty;
				header.standing.text = "   ";
				header.standing_title.text = "   ";
				header.laptime_current.text = "    ";
				header.laptime_previous_title.text = string.Empty;
				header.laptime_previous.text = string.Empty;
				header.laptime_best_title.text = string.Empty;
				header.laptime_best.text = string.Empty;
				
				StartCoroutine("hotLapHeader");
				
			}
			
			else if(raceMode == RaceType.multiplayer || raceMode == RaceType.champ || raceMode == RaceType.singleplayer)
			{
				_RaceManager = (Race_Manager)GameObject.Find("_RaceManager").GetComponent(typeof(Race_Manager) );	

				RacerList = _RaceManager.RegisteredRacers;

				header.standing_title.text = "POS   ";
				
				StartCoroutine("multiplayerAndChampHeader");
				
			}
			
			else if(raceMode == RaceType.arena)
			{
				arena = GameObject.Find("Arena Manager").GetComponent<ArenaManager>();
				arenaCar =  transform.parent.GetComponent<ArenaCarController>();
				
				StartCoroutine("ArenaHeader");
				
			}
	   // Started by name so OnDriverFinished can stop them with StopCoroutine(string).
	   StartCoroutine("speedo");
       StartCoroutine("taco");
       StartCoroutine("gears");
		}

		IEnumerator qualifyingHeader() 
		{
			while (true) 
			{
				// Once qualified, the stored finish time replaces the running race clock.
				if(qualified)
				{
					qualifyingCurrentTimeLabel.text = FormatTimeWithDecimals(qualifyET);
				}
				
				else
				{
					qualifyingCurrentTimeLabel.text = FormatTimeWithDecimals(_RaceManager.TimeCurrent);
				}
				
				header.laps.text = "LAP " + _RaceManager.RaceActiveLap.ToString() + " / -  ";
				header.laptime_previous.text = FormatTimeWithDecimals(_RaceManager.TimePlayerLast);
				header.laptime_best.text = FormatTimeWithDecimals(  _RaceManager.TimePlayerBest);
				
				
				// Refreshes every 0.08 s, about 12 times a second.
				yield return new WaitForSeconds (0.08f);
			}
		}
		
		IEnumerator hotLapHeader() 
		{
			while (true) 
			{
				qualifyingCurrentTimeLabel.text = FormatTimeWithDecimals(_RaceManager.TimeCurrent);
				yield return new WaitForSeconds (0.08f);
			}
		}
		
		IEnumerator multiplayerAndChampHeader() 
		{
			while (true) 
			{
				header.laps.text = "LAP " + _RaceManager.RaceActiveLap.ToString() + " / " + _RaceManager.RaceLaps.ToString();
				header.laptime_current.text = FormatTimeWithDecimals(_RaceManager.TimeCurrent);
				header.laptime_previous.text = FormatTimeWithDecimals(_RaceManager.TimePlayerLast);
				header.laptime_best.text = FormatTimeWithDecimals(  _RaceManager.TimePlayerBest);
				
				int standing = 0;
				int numOfRacers = RacerList.Count;
				for(int i = 0; i < numOfRacers; i++)
				{
					if(RacerList[i].IsPlayer)
					{
						standing = i+1;  //adding 1 to i because this isn't an index, it's an standing #
					}
				}
				header.standing.text = standing.ToString() + "/" + numOfRacers.ToString();
				yield return new WaitForSeconds (0.1f);
			}
		}
		
		IEnumerator ArenaHeader()
		{
			while (true) 
			{
				float time;
				 
				// Shows the live time elapsed since the arena start until the arena finishes, then
				// the team's recorded ET.
				if(arena.isFinished)
				{
					time = arenaCar.team.ET;
				
				}
				else
				{
					time = Time.time - arena.startTime;
				}
				
			
				header.arena_name_label.text = "TIME " + FormatTimeMinutes(time);
				header.arean_level_label.text = "LEVEL " + gm.team.arenaLevel;
				header.arena_carsRemaining_label.text = carsRemaining().ToString() + " REMAINING";
				int pos = arenaCar.standing;
				int numOfRacers = arena.cars.Count;
				header.arean_pos_label.text = pos.ToString() + "/" + numOfRacers.ToString() + " POS" ;
			
				yield return new WaitForSeconds (0.08f);
			}
		}

		
		IEnumerator speedo()
		{
			while (true) 
			{
				// Abs keeps reverse speed positive; e.g. 10 m/s times 3.6 shows 36.
				digitalSpeedoVelo = Mathf.Abs(drivetrain.velo); //note drivetrain.velo is in METERS per second
				digitalSpeedoVelo *= speedoFactor; //convert to km/h e.g. for 3.6f
                speedDisplay.text = digitalSpeedoVelo.ToString("0");
				
				yield return new WaitForSeconds (0.1f);
			}
		}
		
		IEnumerator taco() 
		{
			while (true)
			{ 
				Vector3 needleRot = tachoNeedle.localEulerAngles;
                // The needle angle grows linearly with rpm: with RPMFactor 3.5714, 1000 rpm gives
                // about 357 degrees on z, plus the fixed tachoMeterNeedleAdjust offset.
                needleRot.z = (drivetrain.rpm * (RPMFactor / 10f)) + tachoMeterNeedleAdjust; 
                tachoNeedle.localRotation = Quaternion.Euler(needleRot); 
				
				yield return new WaitForSeconds (0.05f);
			}
		}
		
		IEnumerator gears() 
		{
			while (true) 
			{
				// Gear indices are relative to drivetrain.neutral: below it shows R, equal shows
				// N, above shows the difference, e.g. neutral 1 and gear 3 give 2.
				if (drivetrain.gear < drivetrain.neutral) 
				{
					gearDisplay.text = "R";
				} 
				else if (drivetrain.gear == drivetrain.neutral) 
				{
					gearDisplay.text ="N";
				} 
				else 
				{
					gearDisplay.text = "" + (drivetrain.gear - drivetrain.neutral);
				}
				
				yield return new WaitForSeconds (0.2f);
			}
		}

		
		/// <summary>
		/// Counts cars with damage below 1 and subtracts one, e.g. four such cars report 3
		/// remaining; none gives -1.
		/// </summary>
		private int carsRemaining()
        {
			List <ArenaCarController> cars = arena.cars;
            int remaining = 0;
			foreach (ArenaCarController c in cars)
            {
                if (c.damage < 1)
                {
                    remaining++;
                }
            }

            return remaining-1;
        }

		
		public string FormatTimeWithDecimals(float TimeValue)
        {
			// Non-positive times keep this default.
			string timeString = "00.000";
				if (TimeValue > 0f) {
					// Rounds to whole milliseconds first, e.g. 75.4567 becomes 75.457, giving
					// minutes 1, seconds 15 and milliseconds 457, shown as 1:15.457.
					TimeValue = Mathf.Round(TimeValue * 1000f) / 1000f;
					TimeSpan t = TimeSpan.FromSeconds(TimeValue);
					float minutes = t.Minutes, seconds = t.Seconds, milliseconds = ((TimeValue*1000f)%1000); //milliseconds, rounded to three places above
					// TimeSpan.Minutes is only the minutes component, so hours are dropped; under
					// a minute the format skips argument 0, e.g. 9.5 shows 09.500.
					if (minutes > 0)
						timeString = string.Format("{0:0}:{1:00}.{2:000}", minutes, seconds, milliseconds);
					else timeString = string.Format("{1:00}.{2:000}", minutes, seconds, milliseconds);
				}			
				return timeString;
        }
  
		
		private string FormatTimeMinutes(float TimeValue)
        {
        	string _formatedTimeValue = "0:00.0";
			if (TimeValue > 0f)
			{
	        	TimeSpan ts = TimeSpan.FromSeconds(TimeValue);
	        	
				float minutes = ts.Minutes;
				float seconds = ts.Seconds;
				// Integer division keeps only tenths, e.g. 75.5 seconds shows 01:15.5;
				// non-positive times return 0:00.0.
				string millisecondsString = (ts.Milliseconds / 100).ToString();
			
				_formatedTimeValue = 
					minutes.ToString("00") 
						+ ":"
						+ seconds.ToString("00") 
						+ "."
						+ millisecondsString;
			}
			
			return _formatedTimeValue;
        }
        
       
	}
}
