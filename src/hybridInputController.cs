/*
 * Feeds player input to the car controller by summing input axes with on-screen HUD inputs, plus
 * optional tilt steering and an automatic scrub brake in hard turns at speed. The control scheme,
 * gas-pedal option and HUD are read once from the game manager on the first GetInput call. Without
 * the gas-pedal option the throttle stays full unless the brake sum reaches 1. After the racer
 * finishes, it brakes fully in gear 1 with automatic off. While racing, the original automatic
 * setting applies.
 */
using UnityEngine;
using RacingGameKit.Interfaces;
using RacingGameKit.Racers;

public class hybridInputController : CarController, IRGKRacer {
	protected Race_Manager RaceManager;
	protected Racer_Register RaceRegister;
	protected UIHUD HUD;
	private bool previousAutomaticValue;

	public float RGKRPM;
	public float RGKSpeed;
	
	public string throttleAxis = "Throttle";
	public string brakeAxis = "Brake";
	public string steerAxis = "Horizontal";
	public string handbrakeAxis = "Handbrake";
	public string clutchAxis = "Clutch";
	public string shiftUpButton = "ShiftUp";
	public string shiftDownButton = "ShiftDown";
	public string startEngineButton = "StartEngine";
	public string ControlsResetBinding = "ResetVehicle";
	
	public float steeringSensitivity = 2.0f;
	public float optionsSteeringSensitivity = 1f;
	
	private float speedFactor = 3.35f;
	

	private controlscheme controlScheme;
	public bool isScrubbing = true;
	
	public float scrubbingMinSpeed = 80f; // in kph
	private float factoredMinSpeed;

	public float scrubbingMinTurn = 0.375f;
	
	public float scrubbingBrakePower = 0.30f;
	private float scrubbingBrakeInput = 0f;
	private bool gasPedalActive;

	protected override void GetInput (out float throttleInput, out float brakeInput, out float steerInput, 
	                             out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear)
	{
		ConnectToInstances();
		// The scrub brake included here was computed on the previous call, so it lags one call
		// behind the steering.
		brakeInput = Input.GetAxisRaw(brakeAxis) + HUD.brakeInput + scrubbingBrakeInput;
		if (gasPedalActive) {
			throttleInput = Input.GetAxisRaw(throttleAxis) + HUD.throttleInput;
		}
		else if (brakeInput >=1f) {
			// we're using the brake, is it pressed complete? if so lets set throttle to 0 no matter what.
			throttleInput = 0f;
		}
		else {
			throttleInput = 1f; // full throttle because were not using gas pedal, but we'll be pressing on it like we are.
		}
		steerInput = Input.GetAxisRaw(steerAxis) + HUD.steerInput;
		
		if (controlScheme == controlscheme.tiltSteering) {
			// Tilt is added to the axis steering and then scaled. An acceleration of 0.2 with
			// sensitivities 2 and 1 gives 0.4, clamped to ±1.
			steerInput += Mathf.Clamp(Input.acceleration.x, -1f,1f);
			steerInput *= steeringSensitivity;
			steerInput *= optionsSteeringSensitivity;
			steerInput = Mathf.Clamp(steerInput, -1f, 1f);
		}


		float sAbs = Mathf.Abs(steerInput);
		
		// The speed threshold is 80 / 3.35 ≈ 23.9 in drivetrain.velo units. A steer of 0.6875 sits
		// halfway between 0.375 and 1, so t = 0.5 and the scrub brake is 0.15.
		if (drivetrain.velo > factoredMinSpeed && sAbs > scrubbingMinTurn && isScrubbing) {
			
			float t = Mathf.InverseLerp(scrubbingMinTurn, 1f, sAbs);
			scrubbingBrakeInput = Mathf.Lerp(0, scrubbingBrakePower, t);
		}
		else {
			scrubbingBrakeInput = 0f;
		}
		
		startEngineInput = false;
		
		handbrakeInput = 0.0f;
		clutchInput = 0.0f;
		
		targetGear = drivetrain.gear;
		
		RGKRPM = drivetrain.rpm;
		RGKSpeed = Mathf.Round(rigidbody.velocity.magnitude*3.6f);
		
		// Before the race starts neither branch runs, so the drivetrain's own automatic setting
		// stays in effect.
		if (RaceManager.IsRaceStarted && !RaceRegister.IsRacerFinished) {
			targetGear = drivetrain.gear;
			drivetrain.automatic = previousAutomaticValue;
		}
		else if (RaceManager.IsRaceStarted && RaceRegister.IsRacerFinished) {
			brakeInput = 1f;
			targetGear = 1;
			drivetrain.automatic = false;

		}
}
	
	private void ConnectToInstances()
	{
		if (RaceManager == null ) {
			RGK_Racer_Helper.HelperInit(transform);
			// Captured before any override, so it holds the drivetrain's starting automatic
			// setting.
			previousAutomaticValue = drivetrain.automatic;
			GameObject go = GameObject.Find("_RaceManager");
			RaceManager = go.GetComponent(typeof(Race_Manager)) as Race_Manager;
			RaceRegister = transform.GetComponent(typeof(Racer_Register)) as Racer_Register;
			
			gameManager gm = GameObject.Find("Game Manager").GetComponent(typeof(gameManager)) as gameManager;
			HUD = gm.HUD;
			controlScheme = gm.settingsMenu.controlScheme;
			// Converts the km/h setting into the drivetrain's speed units.
			factoredMinSpeed = scrubbingMinSpeed / speedFactor;
			gasPedalActive = gm.settingsMenu.gasPedalActive;
		}
	}

	#region IRGKRacer implementation
	public GameObject CachedGameObject {
		get {
			return gameObject;
		}
	}

	public Transform CachedTransform {
		get {
			return transform;
		}
	}

	public RacingGameKit.eAIRoadPosition CurrentRoadPosition {
		// Always reports an unknown road position.
		get { return RacingGameKit.eAIRoadPosition.UnKnown; }
	}

	public Vector3 Position {
		get { return transform.position; }
	}

	public float Speed {
		get { return RGKSpeed; }
		set { RGKSpeed = value; }
	}

	public float Rpm {
		get { return RGKRPM; }
	}

	public Vector3 Velocity {
		get { return rigidbody.velocity; }
	}

	#endregion


}
