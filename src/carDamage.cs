/*
 * Tracks health for each body panel of a car. Collision impacts become damage, and panels swap
 * between clean and damaged meshes. In local and arenaPlayer modes damage also adds drag and
 * updates the HUD meter. Awake copies panel settings by index from the game manager's carDamage
 * list, so panels must line up with that list. A hit damages only the panel whose trigger was set
 * through SetTrigger in the last 0.1 s, and a 1 s cooldown allows at most one damaging hit per
 * second.
 */
using UnityEngine;
using System.Collections;
using System;

public class carDamage : MonoBehaviour {

	public enum Mode { local, remote, garage, arenaPlayer, arenaBot };
	public Mode mode = Mode.local;
	public bool isActive = false;
	private gameManager gm;
	private Racer_Register RaceRegister;
	public panel[] panels;
	[HideInInspector]
	public Collider trigger;
	public ParticleSystem sparks;
	private float baseDrag;
	private UIDamageMeter damageMeter;
	private float totalDamage;
	
	
	[Serializable]
	public class panel {
		[HideInInspector]
		public string name;
		public Collider trigger;
		public GameObject cleanMesh;
		public GameObject damagedMesh;
		[HideInInspector]
		public float health;
		[HideInInspector]
		public float maxHealth;
		[HideInInspector]
		public float maxDrag;
		[HideInInspector]
		public float maxDamage;
		
		
		public void ShowDamagedMesh () {
			damagedMesh.SetActive(true);
			cleanMesh.SetActive(false);
		}
		
		public void ShowCleanMesh () {
			damagedMesh.SetActive(false);
			cleanMesh.SetActive(true);
		}
	}
	/// <summary>
	/// Track numbers start at 1, hence the -1 index.
	/// </summary>
	private bool trackHasDamage () {	
		bool hasDamage = false;
		
		if (gm.raceMode == RaceType.multiplayer || gm.raceMode == RaceType.champ) {
			hasDamage = gm.tracks[gm.team.track-1].hasDamage;
		}
		
		return hasDamage;
	}
	
	private bool isRaceFinished () {
		return RaceRegister.RacerDetail.RacerFinished;
	}
	
	void Awake () {
		gm = GameObject.Find("Game Manager").GetComponent<gameManager>();
		damageMeter = gm.HUD.damageMeter;
		// Local mode restores the saved health, while remote and arenaPlayer start at full health.
		// Garage and arenaBot copy nothing.
		if (mode == Mode.local) {
			RaceRegister = gameObject.GetComponent(typeof(Racer_Register)) as Racer_Register;
			
			for (int i=0; i < panels.Length; i++) {
				panels[i].maxDrag = gm.carDamage[i].maxDrag;
				panels[i].maxHealth = gm.carDamage[i].maxHealth;
				panels[i].maxDamage = gm.carDamage[i].maxDamage;
				panels[i].health = gm.carDamage[i].health;
			}
			// The undamaged drag is recorded before RefreshDrag adds panel drag on top of it.
			baseDrag = rigidbody.drag;
			RefreshDrag();
			RefreshDamageMeter();
		}
		else if (mode == Mode.remote) {			
			RaceRegister = gameObject.GetComponent(typeof(Racer_Register)) as Racer_Register;
			
			for (int i=0; i < panels.Length; i++) {
				panels[i].maxDrag = gm.carDamage[i].maxDrag;
				panels[i].maxHealth = gm.carDamage[i].maxHealth;
				panels[i].maxDamage = gm.carDamage[i].maxDamage;
				panels[i].health = gm.carDamage[i].maxHealth;
			}
		}
		else if (mode == Mode.arenaPlayer) {
			for (int i=0; i < panels.Length; i++) {
				panels[i].maxDrag = gm.carDamage[i].maxDrag;
				panels[i].maxHealth = gm.carDamage[i].maxHealth;
				panels[i].maxDamage = gm.carDamage[i].maxDamage;
				panels[i].health = gm.carDamage[i].maxHealth;
			}
			baseDrag = rigidbody.drag;
			RefreshDrag();
			RefreshDamageMeter();
		}
		// Runs in every mode, including those that copied no settings.
		RefreshMeshes();
	}
	
	public void RefreshMeshes () {
		for (int i=0; i < panels.Length; i++) {
			// This is the fraction of health lost. With maxHealth 100 and health 75 it is 0.25,
			// which is above 0.2, so the damaged mesh shows.
			float t = (panels[i].maxHealth - panels[i].health) / panels[i].maxHealth;
			if (t > 0.2f) {
				panels[i].ShowDamagedMesh();
			}
			else {
				panels[i].ShowCleanMesh();
			}
		}
	}
	
	public void Activate () {	
		// Damage can only be switched on in these four race modes. In any other mode the car stays
		// undamageable.
		if (gm.raceMode == RaceType.champ || gm.raceMode == RaceType.multiplayer || gm.raceMode == RaceType.singleplayer || gm.raceMode == RaceType.hotLap) {
			isActive = true;
		}
	}
	
	public void Deactivate () {
		isActive = false;
	}
	
	public void SetTrigger (Collider t) {
		trigger = t; 
		StartCoroutine("ResetTrigger");
	}
	
	/// <summary>
	/// The trigger is cleared after 0.1 s, so a collision must follow the trigger entry within that
	/// window to hit a panel.
	/// </summary>
	private IEnumerator ResetTrigger () {
		yield return new WaitForSeconds(0.1f);
		trigger = null;
	}

	private bool coolingDown;

	private IEnumerator Cooldown() {
		coolingDown = true;
		yield return new WaitForSeconds(1f);
		coolingDown = false;
	}
	
	/// <summary>
	/// Spark effects below run whether or not damage applies.
	/// </summary>
	private void OnCollisionEnter (Collision collision) {
		float magnitude = collision.relativeVelocity.magnitude;
		if (isActive && !isRaceFinished() && magnitude > 1f && !coolingDown) {
			// The cooldown starts before the panel match, so a hit that matches no panel still
			// blocks damage for 1 s.
			StartCoroutine("Cooldown");
			// A relative speed of 10 with multiplier 1 gives 25, which is then clamped to the
			// matched panel's maxDamage.
			float damage = magnitude * 2.5f * gm.getTrackDamageMultiplier();
			for (int i=0; i < panels.Length; i++) {
				if (trigger == panels[i].trigger) {
					damage = Mathf.Clamp(damage, 0, panels[i].maxDamage);
					// Local cars spend the track damage budget and save their health, while every
					// other mode takes doubled damage that is not saved.
					if (mode == Mode.local) {
						ApplyMultiplayerDamage(damage, panels[i]);
					}
					else {
						ApplyDamage(damage, panels[i]);
					}
					break;
				}
			}
			
		}
		if (mode == Mode.local || mode == Mode.arenaPlayer) {
			int layer = collision.gameObject.layer;
			// Hits against objects on layer 13 throw sparks at 30% strength.
			if (layer == 13) {
				magnitude *= 0.3f;
			}
			EmitSparks(magnitude, collision);
		}
	}
	
	private void EmitSparks (float magnitude, Collision collision) {
		if (magnitude > 1f) {
			
			Vector3 localPos = transform.InverseTransformPoint(collision.contacts[0].point);
			// The contact height is held between 0.1 and 0.4 in the car's local space.
			localPos = new Vector3(localPos.x, Mathf.Clamp(localPos.y, 0.1f, 0.4f), localPos.z);
			Vector3 pos = transform.TransformPoint(localPos);
			float startSize = sparks.startSize;
			float startLifeTime = sparks.startLifetime;
			Color color = sparks.startColor;
			
			float rateMultiplier = sparks.emissionRate * magnitude;
			// Emits between 20 and 100 particles per hit. Emission stops once 500 particles are
			// alive.
			rateMultiplier = Mathf.Clamp(rateMultiplier, 20f, 100f);
			
			for (int i=0; i < rateMultiplier; i++) {
				
				Vector3 baseVelocity = Vector3.one * sparks.startSpeed + UnityEngine.Random.onUnitSphere * magnitude;
				baseVelocity = Vector3.ClampMagnitude(baseVelocity, 20f);
				Vector3 adjustedPos = pos +  UnityEngine.Random.insideUnitSphere * 0.1f;
				if (sparks.particleCount < 500){
					sparks.Emit(adjustedPos, baseVelocity, startSize, startLifeTime, color);
				}
				
			}
		}
	}
	
	private void ApplyMultiplayerDamage (float damage, panel p) {
		float maxDamage = gm.getTrackMaxDamage();
		// Caps the total at the track budget. With a budget of 100, a total of 90 and a hit of 25,
		// only 10 is applied.
		if (totalDamage + damage > maxDamage) {
			damage = maxDamage - totalDamage;
		}
		totalDamage += damage;
		
		p.health -= damage;
		if (p.health < 0f) {
			p.health = 0f;
		}
		RefreshMeshes();
		RefreshDrag();
		RefreshDamageMeter();
		SaveAllDamage();
	}
	
	private void ApplyDamage (float damage, panel p) {
		// Non-local panels take double damage.
		damage *= 2f;
		p.health -= damage;
		if (p.health < 0f) {
			p.health = 0f;
		}
		RefreshMeshes();
	}
	private void RefreshDamageMeter () {
		for (int i=0; i < panels.Length; i++) {
			damageMeter.SetMeter (i, panels[i].health, panels[i].maxHealth);
		}
	}
	
	private void RefreshDrag () {
		float drag = baseDrag;
		
		for (int i=0; i < panels.Length; i++) {
			float t = (panels[i].maxHealth - panels[i].health)/panels[i].maxHealth;
			// Adds each panel's maxDrag scaled by the health it has lost. A panel with maxDrag 0.5
			// at half health adds 0.25.
			drag += Mathf.Lerp(0, panels[i].maxDrag, t);
		}
		
		rigidbody.drag = drag;
	}
	
	private void SaveAllDamage () {
		for (int i=0; i < panels.Length; i++) {
			gm.carDamage[i].health = panels[i].health;
		}
	}
	
	public string RepairMostDamagedPanel () {
		panel p = getMostDamagedPanel();
		// Restores the panel to full health and saves it, then returns its name.
		p.health = p.maxHealth;
		SaveAllDamage();
		return p.name;
	}
	
	private panel getMostDamagedPanel () {
		int p = 0;
		
		for (int i=1; i < panels.Length; i++) {
			// t is the fraction of health remaining, so the lowest value wins. Ties keep the
			// earlier panel, and panel 0 is the default.
			float t = 1f - (panels[i].maxHealth - panels[i].health)/panels[i].maxHealth;
			float pt = 1f - (panels[p].maxHealth - panels[p].health)/panels[p].maxHealth;
			
			if (t < pt) {
				p = i;
			}
			
		}
		return panels[p];
	}
}
