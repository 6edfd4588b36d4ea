/*
 * Tracks per-panel health for an arena car, turns collisions into damage on the panel whose
 * trigger was last touched, and drives what that damage looks like and how it handles. A hit
 * lowers one panel's health through ApplyDamage. Refresh then recomputes the overall damage
 * fraction, swaps panel meshes, escalates smoke and fire, and raises drag. When every panel
 * reaches zero, the car is replaced by its wreck, raises OnPlayerLost or OnBotWrecked, and pushes
 * nearby objects outward. InitPlayer or InitBot must run first, because collisions before that are
 * ignored through initCompleted.
 */
using UnityEngine;
using System.Collections;
using System;

public class ArenaCarController : MonoBehaviour, IComparable<ArenaCarController> {
	
	// PUBLIC	
	public CarType mode;
	
	/// <summary>
	/// Only moves forward through the State enum order, since each effect branch requires the
	/// current state to be below its target.
	/// </summary>
	public State state;
	
	/// <summary>
	/// 1-based rank written by ArenaManager's standings pass; lower damage gives a better rank.
	/// </summary>
	public int standing;
	
	/// <summary>
	/// Fraction of total panel health lost, from 0 for an intact car to 1 when every panel is at
	/// zero.
	/// </summary>
	public float damage;
	
	public panel[] panels;
	
	public teamClass team;
	
	public ParticleSystem sparks;

	public ParticleSystem shrapnel;
	
	public GameObject whiteSmoke;
	
	public GameObject smallFire;
	
	public GameObject largeFire;
	
	public GameObject wreck;
	
	public GameObject scorchmark;
	
	public GameObject largeExplosion;
	
	public Transform camNulls;
	
	public Renderer renderTest;
	
	/// <summary>
	/// Panel trigger most recently touched, cleared 0.1 s after SetTrigger sets it; collision
	/// damage goes only to the panel whose trigger matches this.
	/// </summary>
	[HideInInspector] public Collider trigger;
	
	// PRIVATE
	private gameManager gm;
	
	private UIDamageMeter damageMeter;
	
	private vehicleController controller;
	
	private float baseDrag;
	
	private Rigidbody r;
	
    private float startTime;
	
	private bool initCompleted;
	
	/// <summary>
	/// True for one second after a damaging hit, so a burst of contacts counts as a single hit.
	/// </summary>
	private bool coolingDown;
	
	// EVENTS
	public static event onPlayerLost OnPlayerLost;
    public delegate void onPlayerLost(GameObject wreck);
	
	public static event onBotWrecked OnBotWrecked;
    public delegate void onBotWrecked(teamClass team);
	
	
	/// <summary>
	/// Orders cars by damage fraction alone, least damaged first.
	/// </summary>
	public int CompareTo(ArenaCarController other) {
		return this.damage.CompareTo(other.damage);
	}

	/// <summary>
	/// Sums health and max health over all panels, so panels with larger max health weigh more.
	/// Example: panels at 100/100 and 50/100 give (200-150)/200 = 0.25. Needs at least one panel
	/// with nonzero max health.
	/// </summary>
	float getTotalDamage () {
	
		float totalHealth  = 0;
		
		float totalMaxHealth  = 0;
		
		foreach (panel p in panels) {
			totalHealth += p.health;
			totalMaxHealth += p.maxHealth;
		}
		
		return (totalMaxHealth-totalHealth) / totalMaxHealth;
	}
	
	/// <summary>
	/// Resets every panel to full health and its clean mesh, hides the wreck effects, records the
	/// start time used for the elapsed-time tie break, and shows the fresh state on the HUD damage
	/// meter.
	/// </summary>
	public void InitPlayer (teamClass teamData) {
		startTime = Time.time;
		r = rigidbody;
		gm = GameObject.Find("Game Manager").GetComponent<gameManager>();
		damageMeter = gm.HUD.damageMeter;
		controller = GetComponent<vehicleController>();
		
		largeExplosion.SetActive(false);
		scorchmark.SetActive(false);
		wreck.SetActive(false);
		
		team = teamData;
		// Drag before any damage; RefreshDrag always adds on top of this value.
		baseDrag = r.drag;
			
		foreach (panel p in panels) {
			p.health = p.maxHealth;
			p.cleanMesh.SetActive(true);
			p.damagedMesh.SetActive(false);
			p.detachedMesh.SetActive(false);
		}
		RefreshDamageMeter();
		Refresh ();
		
		initCompleted = true;
	}
	
	public void InitBot (teamClass teamData, float healthMultiplier, int playerLevel) {
		startTime = Time.time;
		r = rigidbody;
		gm = GameObject.Find("Game Manager").GetComponent<gameManager>();
		damageMeter = gm.HUD.damageMeter;
		controller = GetComponent<vehicleController>();
		
		largeExplosion.SetActive(false);
		scorchmark.SetActive(false);
		wreck.SetActive(false);
		
		team = teamData;
		
		baseDrag = r.drag;

		foreach (panel p in panels) {
			// Bots scale panel health by player level: healthMultiplier 1 at level 2 gives three
			// times the configured max health.
			float multiplier = 1 + healthMultiplier * playerLevel;
			p.maxHealth *= multiplier;
			p.health = p.maxHealth;
			p.cleanMesh.SetActive(true);
			p.damagedMesh.SetActive(false);
			p.detachedMesh.SetActive(false);
		}
		
		Refresh ();
		
		initCompleted = true;
	}
	
	/// <summary>
	/// Runs after any health change; damage is recomputed first because RefreshDamageEffects reads
	/// it.
	/// </summary>
	private void Refresh () {
		damage = getTotalDamage();
		foreach (panel p in panels) {
			RefreshPanel (p);
		}
		RefreshDamageEffects ();
		RefreshDrag ();
	}
	
	void OnEnable () {
		ArenaManager.OnPlayerWon += OnPlayerWon;
	}
	
	void OnDisable () {
		ArenaManager.OnPlayerWon -= OnPlayerWon;
	}
	
	void OnPlayerWon () {
		// Elapsed arena time; the larger value is kept as the best.
		team.ET = Time.time - startTime;
		if (team.ET > team.bestET_track5) {
			team.bestET_track5 = team.ET;
		}
	}

	void RefreshDamageEffects () {	
		// Checks from the worst stage down, so a big jump goes straight to the matching effect.
		// For example, damage 0.85 from normal shows the small fire with no smoke first. Damage is
		// exactly 1 only when all panels are at zero, which the clamp in ApplyDamage allows.
		if (damage == 1 && state < State.wrecked) {
			ShowWreck();
		} else if (damage > 0.95f && state < State.largeFire) {
			ShowLargeFire();
		} else if (damage > 0.8f && state < State.smallFire) {
			ShowSmallFire();
		} else if (damage > 0.6f && state < State.smoking) {
			ShowWhiteSmoke();
		}	
	}
	
	void ShowWhiteSmoke () {
		state = State.smoking;
		whiteSmoke.SetActive(true);
	} 
	
	void ShowSmallFire () {
		state = State.smallFire; 
		whiteSmoke.SetActive(false);
		smallFire.SetActive(true);

	}
	
	void ShowLargeFire () {
		state = State.largeFire;
		whiteSmoke.SetActive(false);
		smallFire.SetActive(false);

		largeFire.SetActive(true);
	}

	void ShowWreck () {
		
		// STUFF
		team.ET = Time.time - startTime;
		// The camera anchors move under the wreck before the body is hidden, so the camera keeps a
		// target.
		if (controller.mode == CarType.arenaPlayer) {
			camNulls.parent = wreck.transform;
			OnPlayerLost(wreck);
		} else if (controller.mode == CarType.arenaBot) {
			OnBotWrecked(controller.team);
		}
		
		// UN-PARENT STUFF
		wreck.transform.parent = null;
		// These are unparented before gameObject.SetActive(false) below; otherwise deactivating
		// the body would hide them along with it.
		largeExplosion.transform.parent = null;
		scorchmark.transform.parent = null;
		
		// EFFECTS
		state = State.wrecked;
		whiteSmoke.SetActive(false);
		smallFire.SetActive(false);
		largeFire.SetActive(false);
		wreck.SetActive(true);
		largeExplosion.SetActive(true);
		scorchmark.SetActive(true);
		
		// DESTROY BODY
		gameObject.SetActive(false);
		
		//SOUND
		AudioController.Play("large explosion", wreck.transform);
		
		// WRECK EXPLOSIVE FORCE
		float radius = 70.0F;
		// Objects tagged wreck or arenaPlayer within 70 units of the car get the same explosion
		// force, through the component each tag is expected to carry.
		float power = 300000.0F;
		float lift = 3;
        Vector3 explosionPos = transform.position;
        Collider[] colliders = Physics.OverlapSphere(explosionPos, radius);
        foreach (Collider hit in colliders) {
			if (hit.tag == "wreck") {
				hit.GetComponent<WreckController>().ApplyExplosiveForce(explosionPos, radius, power, lift);
			}
			if (hit.tag == "arenaPlayer") {
				hit.GetComponent<explosionListener>().ApplyExplosiveForce(explosionPos, radius, power, lift);
			}
        }
		ApplyExplosiveForce(explosionPos, radius, power, lift);
	}
	
	public void ApplyExplosiveForce (Vector3 explosionPos, float radius, float power, float lift) {
		r.AddExplosionForce(power,explosionPos,radius, lift);
	}

	/// <summary>
	/// Uses this panel's own fraction of health lost. At 0.4 or more it detaches, if it has a
	/// detached mesh; above 0.3 it shows the damaged mesh. Example: 65 of 100 health left is 0.35,
	/// so damaged only. The panel state checks keep each step from repeating.
	/// </summary>
	void RefreshPanel (panel p) {
		float healthLost = (p.maxHealth - p.health) / p.maxHealth;
		if (healthLost >= 0.4f && p.detachedMesh != null && p.state<panel.State.detached) {
			p.Detach(r.velocity, r.angularVelocity);
		} else if (healthLost > 0.3f && p.state<panel.State.damaged) {
			p.ShowDamagedMesh();
		}
	}
	
	public void SetTrigger (Collider t) {
		trigger = t;
		StartCoroutine("ResetTrigger");
	}
	
	IEnumerator ResetTrigger () {
		yield return new WaitForSeconds(0.1f);
		trigger = null;
	}
	
	IEnumerator Cooldown () {
		coolingDown = true;
		yield return new WaitForSeconds(1);
		coolingDown = false;
	}
	
	void OnCollisionEnter (Collision collision) {
		float magnitude = collision.relativeVelocity.magnitude;
		
		// Contacts with relative speed of 1 or less do no damage.
		if (magnitude > 1) {
			if (!coolingDown && initCompleted) {
				StartCoroutine("Cooldown");
				// Local damage, separate from the damage field: relative speed times 2.5 times the
				// track multiplier, then capped by the matched panel's maxHit. Speed 10 with
				// multiplier 1 gives 25. If no panel trigger matches, nothing is applied, but the
				// cooldown has still started.
				float damage = magnitude * 2.5f;
				
				damage *= gm.ArenaTrack.damageMultiplier;
					
				for (int i = 0; i < panels.Length; i++) {
				    if (trigger == panels[i].trigger) {
						damage = Mathf.Clamp(damage, 0, panels[i].maxHit);
						ApplyDamage (damage, panels[i]);
						break;
				    }
				}
			}
		}
		
		bool particlesVisible = false;
		
		int layer = collision.gameObject.layer;
		
		// Layer 13 contacts get weaker sparks and shrapnel; damage was already computed from the
		// unscaled speed.
		if (layer == 13) {
			magnitude *= 0.3f;
		}
		
		// Particles are emitted only while the car is on screen, and only for contacts with layers
		// 10, 11 or 13.
		if (renderTest.isVisible) {
			if (layer == 11 || layer == 10 || layer == 13) {
				particlesVisible = true;
			}
		}
		
		if (particlesVisible) {
			EmitSparks(magnitude, collision.contacts[0].point);
			EmitShrapnel(magnitude, collision.contacts[0].point);
		}
	}
	
	void EmitSparks (float magnitude, Vector3 position) {
		if (magnitude > 1) {
			// The impact height in car space is clamped to 0.1 to 0.4, so particles start near the
			// body wherever the contact was.
			Vector3 localPointOfImpact = transform.InverseTransformPoint(position);
			localPointOfImpact.y = Mathf.Clamp(localPointOfImpact.y, 0.1f, 0.4f);
			Vector3 pointOfImpact = transform.TransformPoint(localPointOfImpact);
			float startSize = sparks.startSize;
			float startLifetime = sparks.startLifetime;
			Color startColor = sparks.startColor;
			// The count scales with impact speed but stays between 20 and 100, and no more are
			// emitted once the system holds 400 particles.
			float particleCount = sparks.emissionRate * magnitude;
			particleCount = Mathf.Clamp(particleCount, 20, 100); 
			for (int i = 0; i < particleCount; i++) {
				Vector3 velocity = Vector3.one * sparks.startSpeed + UnityEngine.Random.onUnitSphere * magnitude;
			    velocity = Vector3.ClampMagnitude(velocity, 20);
				Vector3 finalPosition = pointOfImpact + UnityEngine.Random.insideUnitSphere * 0.1f;
				if (sparks.particleCount < 400) {
					sparks.Emit(finalPosition, velocity, startSize, startLifetime, startColor);
				}
			}
		}
	}
	
	void EmitShrapnel (float magnitude, Vector3 position) {
		// Shrapnel needs speed above 3, takes the team colour, and the system is capped at 10 live
		// pieces.
		if (magnitude > 3) {
			Vector3 localPointOfImpact = transform.InverseTransformPoint(position);
			localPointOfImpact.y = Mathf.Clamp(localPointOfImpact.y, 0.1f, 0.4f);
			Vector3 pointOfImpact = transform.TransformPoint(localPointOfImpact);
			float startSize = UnityEngine.Random.Range(0.1f,0.5f);
			float startLifetime = UnityEngine.Random.Range(0.5f,0.7f);
			Color startColor = team.colour;
			float particleCount = UnityEngine.Random.Range(3f,7f);
			for (int i = 0; i < particleCount; i++) {
				Vector3 velocity = Vector3.one * 6 + UnityEngine.Random.onUnitSphere * 4;
				Vector3 finalPosition = pointOfImpact + UnityEngine.Random.insideUnitSphere * 0.1f;
				if (shrapnel.particleCount < 10) {
					shrapnel.Emit(finalPosition, velocity, startSize, startLifetime, startColor);
				}
			}
		}
	}
	
	/// <summary>
	/// Health is floored at zero, which keeps the damage fraction within 0 to 1. The meter refresh
	/// is skipped once ShowWreck has deactivated the player car.
	/// </summary>
	void ApplyDamage (float damage, panel p) {
		p.health -= damage;
		if (p.health < 0) {
			p.health = 0;
		}
		Refresh();
		
		if (controller.mode == CarType.arenaPlayer && gameObject.activeInHierarchy) {
			RefreshDamageMeter();
		}
	}
	
	void RefreshDamageMeter () {
		for (int slot = 0; slot < panels.Length; slot ++) {
			damageMeter.SetMeter(slot, panels[slot].health, panels[slot].maxHealth);
		}
	}
	
	/// <summary>
	/// Each panel adds up to 0.01 drag in proportion to its health lost, so four panels at half
	/// health add 0.02.
	/// </summary>
	void RefreshDrag () {
		float newDrag = baseDrag;
		for (int i = 0; i < panels.Length; i++) {	
			float healthLost = (panels[i].maxHealth - panels[i].health) / panels[i].maxHealth;
			newDrag += Mathf.Lerp(0, 0.01f, healthLost);
		}
		
		r.drag = newDrag;
	}
	
	/// <summary>
	/// Order matters, because RefreshDamageEffects compares states with less-than.
	/// </summary>
	public enum State {
		normal,
		smoking,
		smallFire,
		largeFire,
		wrecked
	}
	
	// SERIALIZED CLASSES ------------------------------------------------------
	[Serializable]
	public class panel {
		[HideInInspector] public string name;
		public State state;
		public Collider trigger;
		public GameObject cleanMesh;
		public GameObject damagedMesh;
		public GameObject detachedMesh;
		[HideInInspector] public float health;
		public float maxHealth;
		public float maxHit;
		public float maxDrag;
		public enum State {
			clean, damaged, detached
		}
		public void ShowDamagedMesh () {
			state = State.damaged;
			damagedMesh.SetActive(true);
			cleanMesh.SetActive(false);
		}
		/// <summary>
		/// A detached mesh with a rigidbody is unparented and given the car's velocity and spin so
		/// it flies off; without one it just appears in place.
		/// </summary>
		public void Detach (Vector3 velocity, Vector3 angularVelocity) {
			state = State.detached;
			if (detachedMesh.rigidbody == null) {
				damagedMesh.SetActive(false);
				cleanMesh.SetActive(false);
				detachedMesh.SetActive(true);
			} else {
				damagedMesh.SetActive(false);
				cleanMesh.SetActive(false);
				detachedMesh.transform.parent = null;
				detachedMesh.SetActive(true);
				detachedMesh.rigidbody.velocity = velocity;
				detachedMesh.rigidbody.angularVelocity = angularVelocity;
			}
		}
	}
}
