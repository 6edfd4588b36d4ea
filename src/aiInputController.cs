/*
 * Bridges an AI driver to the car controller. The AI stores its commands through ApplyDrive,
 * ApplySteer and the property setters, and GetInput passes those stored values to CarController
 * whenever it asks for input. IsReversing makes ApplyDrive request gear 0 and send the pedal value
 * to the brake. When reversing ends, gear 2 is requested once. Rpm and Speed are refreshed from
 * the drivetrain on each GetInput call.
 */
using UnityEngine;
using RacingGameKit.Interfaces;

[AddComponentMenu("Racing Game Kit/Vehicle Controllers/UnityCar 2.0 AI Controller")]
public class aiInputController : CarController, IRGKCarController {
	
	protected Race_Manager RaceManager;
	protected Racer_Register RaceRegister;
	public float RGKThrottle;
	public float RGKSteer;
	public float RGKBrake;
	public float RGKHandbrake;
	public int RGKGear;
	public float RGKRPM;
	public float RGKSpeed;
	public bool isReversing;
	public bool isBraking;
	public bool gearChangedByAI;
	public float steerFactor = 1f;
	public bool isPreviouslyReversed;
	public bool RGKGearsAuto;
	
	protected override void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear) 
	{
		
		// Until this first runs, RaceManager is null and ApplyDrive ignores every command.
		ConnectToInstances();
		
		steerInput = RGKSteer * steerFactor;
		throttleInput = RGKThrottle;
		brakeInput = RGKBrake;
		handbrakeInput = RGKHandbrake;
		clutchInput = 0.0f;
		
		
		drivetrain.automatic = RGKGearsAuto;
		RGKRPM = drivetrain.rpm;
		// Converts m/s to km/h and rounds, so 10 m/s reports 36.
		RGKSpeed = Mathf.Round(rigidbody.velocity.magnitude*3.6f);
		
		
		
		startEngineInput = false;
		
		// A requested gear is consumed once. Afterwards targetGear just repeats the drivetrain's
		// current gear.
		if (gearChangedByAI) {
			targetGear = RGKGear;
			gearChangedByAI = false;
		} else {
			targetGear  = drivetrain.gear;
		}
	}
	
	private void ConnectToInstances()
	{
		if (RaceManager == null ) {
			GameObject go = GameObject.Find("_RaceManager");
			RaceManager = go.GetComponent(typeof(Race_Manager)) as Race_Manager;
			RaceRegister = transform.GetComponent(typeof(Racer_Register)) as Racer_Register;
		}
		
	}
	
	public void ApplyDrive(float Throttle, float Brake, bool HandBrake) {
		
		if (RaceManager == null) {
			return;
		}
		
		// The clamp range is ±1.5, not ±1.
		throttle = Mathf.Clamp(Throttle, -1.50f , 1.50f);
		
		brake = Brake;
		RGKHandbrake = 0;
		RGKGearsAuto = true;

		// While reversing, throttle is zeroed, the brake value goes out as brake input and gear 0
		// is requested on every call.
		if (isReversing) {
			//Gearchange stuff//
			gearChangedByAI = true;
			isPreviouslyReversed = true;
			RGKGear = 0;
			//GEar Change Stuff End//
			RGKBrake = brake;
			RGKThrottle = 0;
			smoothInput = false;
		}
		else {
			RGKThrottle = throttle;
		}
		
		// Braking is ignored while reversing because that branch already set RGKBrake.
		if (isBraking && !isReversing) {
			
			
			RGKBrake = brake;
			
		}
		else if (!isReversing) {
			RGKBrake = 0;
		}
		
		// Leaving reverse requests gear 2 once and clears the brake.
		if (isPreviouslyReversed && !isReversing)
		{
			isPreviouslyReversed = false;
			gearChangedByAI = true;
			RGKGear = 2;
			RGKBrake = 0;
		}
	}
	
	public void ApplySteer(float Steer)
	{
		RGKSteer = Steer;
	}
	
	public int Gear {
		get { return RGKGear; }
		set { RGKGear = value; }
	}
	public bool IsBraking {
		set { isBraking = value; }
	}

	public bool IsReversing {
		set { isReversing = value; }
	}

	public float MaxSteer {
		get { return 1f; }
	}

	public float Rpm {
		get { return RGKRPM; }
	}

	/// <summary>
	/// Returns immediately, because gear changes go through RGKGear and automatic mode.
	/// </summary>
	public void ShiftGears() {
		return;
	}

	public float Speed {
		get { return RGKSpeed; }
		set { RGKSpeed = value; }
	}
}
