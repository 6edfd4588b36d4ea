/*
 * Car input driven by an AI: ApplyInput stores steering and the reverse and flipped flags, and
 * GetInput turns them into throttle, brake, steering and gear.
 */
using UnityEngine;

public class arenaBotInputController : CarController 
{
	// AI CODE ///////////////////////////////
	
	public float AISteer;    
	public float AIBrake;
	public int AIGear;    
	public bool isReversing;
	public bool isFlipped;
	public ArenaBotAI AI;

	protected override void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear)
	{
		
		brakeInput = AIBrake;
		
		handbrakeInput = 0;
		clutchInput = 0.0f;
		startEngineInput = false;
		
		if(isFlipped){
			throttleInput = 0;
		}else{
			throttleInput = 1;
			
		}
		
		if(isReversing){
			steerInput = 0;
			targetGear = AIGear;
		}else{
			// brakeInput was already read above, so when not reversing a brake set by StopCar
			// applies for one read and is then cleared, while the gearbox keeps its current gear.
			AIBrake = 0;
			targetGear = drivetrain.gear;
			steerInput = AISteer;
		}
		
	}
	
	public void ApplyInput(float Steer, bool reverse, bool flipped){
	
		AISteer = Steer;
		isReversing = reverse;
		isFlipped = flipped;
	}

	public void EngageReverse(){
		drivetrain.automatic = false;
		AIBrake = 0f;
		AIGear = 0;

	}
	
	public void StopCar(){
		AIGear = 1;
		AIBrake = 1;
		drivetrain.automatic = true;		
	}


	
}
