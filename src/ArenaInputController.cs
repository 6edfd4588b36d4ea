/*
 * Feeds the car controller's input step from input axes, HUD touch controls and optional tilt
 * steering. It adds an automatic brake when steering hard at speed. Win and loss events freeze all
 * input through isFinished.
 */
using UnityEngine;

public class ArenaInputController : CarController {
	protected Race_Manager RaceManager;
	protected Racer_Register RaceRegister;
	protected UIHUD HUD;
	public float steeringSensitivity = 2.0f, optionsSteeringSensitivity = 1.0f;
	public string throttleAxis = "Throttle";
	public string brakeAxis = "Brake";
	public string steerAxis = "Horizontal";
	public string handbrakeAxis = "Handbrake";
	public string clutchAxis = "Clutch";
	public string shiftUpButton = "ShiftUp";
	public string shiftDownButton = "ShiftDown";
	public string startEngineButton = "StartEngine";
	public string ControlsResetBinding = "ResetVehicle";
	private float speedFactor = 3.35f;
	private bool previousAutomaticValue;
	public bool isScrubbing = true;
	public float scrubbingMinSpeed = 80;
	public float scrubbingMinTurn = 0.375f;
	public float scrubbingBrakePower = 0.3f;
	private controlscheme controlScheme;
	private float factoredMinSpeed;
	private float scrubbingBrakeInput;
	private bool isFinished;
	private bool gasPedalActive;
	
	void OnEnable () {
		ArenaManager.OnPlayerWon += OnPlayerWon;
		ArenaCarController.OnPlayerLost += OnPlayerLost;
	}
	
	void OnDisable () {
		ArenaManager.OnPlayerWon -= OnPlayerWon;
		ArenaCarController.OnPlayerLost -= OnPlayerLost;
	}
	
	void OnPlayerWon () {
		isFinished = true;
	}
	
	void OnPlayerLost (GameObject wreck) {
		isFinished = true;
	}
	
	void Start () {
		gameManager gm = (gameManager)GameObject.Find("Game Manager").GetComponent(typeof(gameManager));
	    HUD = gm.HUD;
		controlScheme = gm.settingsMenu.controlScheme;
		previousAutomaticValue = drivetrain.automatic;
		// Threshold in drivetrain velocity units: 80 / 3.35 is about 23.9.
		factoredMinSpeed = scrubbingMinSpeed / speedFactor;
		gasPedalActive = gm.settingsMenu.gasPedalActive;
	}

	protected override void GetInput(out float throttleInput, out float brakeInput, 
	out float steerInput, out float handbrakeInput, out float clutchInput, 
	out bool startEngineInput, out int targetGear)
	{
		// The scrub brake added here is the value computed on the previous call, since it is only
		// updated further down.
		brakeInput = Input.GetAxisRaw (brakeAxis) + HUD.brakeInput + scrubbingBrakeInput;
		// Without the gas pedal setting, the car throttles fully unless the brake input reaches 1.
		if (gasPedalActive) {
			throttleInput = Input.GetAxisRaw (throttleAxis) + HUD.throttleInput;
		} else if (brakeInput >= 1) {
			throttleInput = 0;		
		} else {
			throttleInput = 1;
		}

		steerInput = Input.GetAxisRaw (steerAxis) + HUD.steerInput;
			
		// Tilt adds the accelerometer x to stick and HUD steering, then scales by both
		// sensitivities and clamps to -1..1.
		if (controlScheme == controlscheme.tiltSteering) {  
			steerInput += Mathf.Clamp(Input.acceleration.x, -1, 1);
			steerInput *= steeringSensitivity;
			steerInput *= optionsSteeringSensitivity;
			steerInput = Mathf.Clamp(steerInput, -1, 1);
		}
		
		float absSteer = Mathf.Abs(steerInput);
		
		//if I'm moving fast, and the player is turning sharply but not using the brakes, then brake back
		if (drivetrain.velo > factoredMinSpeed && absSteer > scrubbingMinTurn && isScrubbing) {
			// The brake grows linearly from 0 at the minimum turn to scrubbingBrakePower at full
			// lock. Steer 0.6875 is half way, giving 0.15.
			float applied = Mathf.InverseLerp(scrubbingMinTurn, 1, absSteer);
			scrubbingBrakeInput = Mathf.Lerp(0, scrubbingBrakePower, applied);
		} else {
			scrubbingBrakeInput = 0;
		}

		startEngineInput = false;
		handbrakeInput = 0;
		clutchInput = 0;
		targetGear = drivetrain.gear;
		// Restores the automatic setting read in Start on every call.
		drivetrain.automatic = previousAutomaticValue;
		
		// end race ---------------------------
		if (isFinished) {
			throttleInput = 0;
			brakeInput = 0;
			steerInput = 0;
		}
	}
}
