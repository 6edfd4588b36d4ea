using UnityEngine;
using System.Collections;

public enum CarType { arenaPlayer, arenaBot };

/// <summary>
/// The car's own component: joins the car physics, the game's input controllers, carDamage and the
/// team's livery. Race cars carry both inputs, the AI (aiInputController) and the player's
/// (hybridInputController); exactly one of them drives once a Switch call has been made.
/// </summary>
public class vehicleController : MonoBehaviour {

	public delegate void EventHandler ();
	public static event EventHandler OnLocalPlayerSpawned;

	public CarType mode;
	[HideInInspector]
	public teamClass team;
	public carDamage damage;
	public carNumberRenderer numberRenderer;
	public Renderer bodyRenderer;
	public Renderer hoodRenderer;
	public GameObject glass;

	private aiInputController aiInput;
	private hybridInputController playerInput;
	private Drivetrain drivetrain;
	private CarDynamics dynamics;
	private Axles axles;

	void Awake () {
		damage = GetComponent<carDamage>();
		aiInput = GetComponent<aiInputController>();
		playerInput = GetComponent<hybridInputController>();
		drivetrain = GetComponent<Drivetrain>();
		dynamics = GetComponent<CarDynamics>();
		axles = GetComponent<Axles>();
		// The car is held until a mode hands it to the AI or to the player.
		if (aiInput != null) aiInput.enabled = false;
		if (playerInput != null) playerInput.enabled = false;
	}

	public void SwitchControlToAI () {
		playerInput.enabled = false;
		aiInput.enabled = true;
	}

	public void SwitchControlToPlayer () {
		aiInput.enabled = false;
		playerInput.enabled = true;
	}

	/// <summary>
	/// Only the car's solid hull is switched; the panel triggers stay, so a touch still finds its panel
	/// once collisions are back.
	/// </summary>
	public void DisableCollisions () {
		SetHullColliders(false);
	}

	public void EnableCollisions () {
		SetHullColliders(true);
	}

	private void SetHullColliders (bool state) {
		foreach (Collider c in GetComponents<Collider>()) {
			if (!c.isTrigger) {
				c.enabled = state;
			}
		}
	}

	/// <summary>
	/// Rolling start for a bot: launch power, mass, drag and steering from the mode's settings, the AI
	/// driving, then race power from the green flag on. A Rubberbanding component gets the same powers
	/// as its base.
	/// </summary>
	public IEnumerator botBeginSequence (float startPower, float racePower, float mass, float drag, float steer) {
		Rubberbanding rubberbanding = GetComponent<Rubberbanding>();
		drivetrain.maxPower = startPower;
		rigidbody.mass = mass;
		rigidbody.drag = drag;
		aiInput.steerFactor = steer;
		if (rubberbanding != null) {
			rubberbanding.SetBaseEnginePower(startPower);
			rubberbanding.SetBaseTorquePower(drivetrain.maxTorque);
		}
		SwitchControlToAI();

		Race_Manager raceManager = GameObject.FindWithTag("raceManager").GetComponent<Race_Manager>();
		while (!raceManager.IsRaceStarted) {
			yield return null;
		}

		drivetrain.maxPower = racePower;
		if (rubberbanding != null) {
			rubberbanding.SetBaseEnginePower(racePower);
		}
	}

	/// <summary>
	/// Livery: body decal, hood sticker, race number and reflection.
	/// </summary>
	public void loadTeamData (teamClass teamData) {
		team = teamData;
		if (team.decal != null) {
			bodyRenderer.material.mainTexture = team.decal;
		}
		hoodRenderer.material.mainTexture = StickerDatabase.Instance.hoods[team.hoodStickerId].texture;
		numberRenderer.apply(team);
	}

	/// <summary>
	/// The player's upgrades: module 0 engine power, 1 tyres, 2 chassis mass, 3 unlocks the advanced
	/// tuning, whose sliders set the front (upper) and rear (lower) axle in the order of
	/// UIupgradeDescription.OpenAsAdvUpgrade. Steering is the options sensitivity. Only the local
	/// player's car is set up this way, so this announces it.
	/// </summary>
	public void loadSettings (upgradeClass[] upgrades, advUpgradeClass[] advanced, float steering) {
		drivetrain.maxPower = upgrades[0].getSetting();
		dynamics.frontTire = upgrades[1].getFrontTire();
		dynamics.rearTire = upgrades[1].getRearTire();
		rigidbody.mass = upgrades[2].getSetting();

		if (upgrades[3].unlocked) {
			for (int i = 0; i < advanced.Length; i++) {
				float front = advanced[i].upperSlider.getSetting();
				float rear = advanced[i].lowerSlider.getSetting();
				switch (i) {
				case 0: axles.frontAxle.tyrePressure = front; axles.rearAxle.tyrePressure = rear; break;
				case 1: axles.frontAxle.suspensionTravel = front; axles.rearAxle.suspensionTravel = rear; break;
				case 2: axles.frontAxle.suspensionRate = front; axles.rearAxle.suspensionRate = rear; break;
				case 3: axles.frontAxle.bumpRate = front; axles.rearAxle.bumpRate = rear; break;
				case 4: axles.frontAxle.reboundRate = front; axles.rearAxle.reboundRate = rear; break;
				case 5: axles.frontAxle.fastBumpRate = front; axles.rearAxle.fastBumpRate = rear; break;
				case 6: axles.frontAxle.fastReboundRate = front; axles.rearAxle.fastReboundRate = rear; break;
				case 7: axles.frontAxle.antiRollBarRate = front; axles.rearAxle.antiRollBarRate = rear; break;
				case 8: axles.frontAxle.maxSteeringAngle = front; axles.rearAxle.maxSteeringAngle = rear; break;
				case 9: axles.frontAxle.brakeFrictionTorque = front; axles.rearAxle.brakeFrictionTorque = rear; break;
				}
			}
		}
		dynamics.SetWheelsParams();

		if (playerInput != null) {
			playerInput.optionsSteeringSensitivity = steering;
		}
		ArenaInputController arenaInput = GetComponent<ArenaInputController>();
		if (arenaInput != null) {
			arenaInput.optionsSteeringSensitivity = steering;
		}

		if (OnLocalPlayerSpawned != null) OnLocalPlayerSpawned();
	}

	public void SetupSkidmarks (Skidmarks skidmarks) {
		dynamics.skidmarks = skidmarks;
	}

	public void showGlass () {
		glass.SetActive(true);
	}

	public void hideGlass () {
		glass.SetActive(false);
	}
}
