/*
 * Keeps both fighters' FighterResource values for a round: filled from their Stats and the
 * "resource_setup" rows, regeneration and bleeding over time, damage, block breaks and stamina.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ResourcesManager : MonoBehaviour
{
	/// <summary>
	/// Cached on first read of Instance. When no active ResourcesManager exists in the scene,
	/// FindObjectOfType gives null and Instance returns null.
	/// </summary>
	private static ResourcesManager _instance;

	public float roundTime;
	public FighterResource resourceP1;
	public FighterResource resourceAI;

	/// <summary>
	/// Maps each row name to its value and is set by ParseResourceSetup. That call must run before
	/// StartRound and before any hit, tick or stamina call, since they all read it by key. A name
	/// missing from the rows throws KeyNotFoundException at its first lookup.
	/// </summary>
	private Dictionary<string, float> setup;
	private bool roundOn;
	/// <summary>
	/// Caps and divisors captured by StartRound. Tick never raises health or stamina above them,
	/// and the Get methods divide by them.
	/// </summary>
	private float maxHealthP1, maxHealthAI, maxStaminaP1, maxStaminaAI;

	public static ResourcesManager Instance
	{
		get
		{
			// Unity's == also treats a destroyed component as null, so a destroyed cached instance
			// causes a new search.
			if (_instance == null)
			{
				_instance = FindObjectOfType<ResourcesManager>();
			}

			return _instance;
		}
	}

	public void ParseResourceSetup(ResourceSetup[] source)
	{
		// ToDictionary throws ArgumentException when two rows share a name.
		setup = source.ToDictionary(p => p.name, p => p.value);
		roundTime = setup["round_time"];
	}

	public void StartRound(Stats player, Stats ai)
	{
		Fill(resourceP1, player, out maxHealthP1, out maxStaminaP1);
		Fill(resourceAI, ai, out maxHealthAI, out maxStaminaAI);
		roundOn = true;
	}

	public void StopRound()
	{
		roundOn = false;
	}

	private void Fill(FighterResource r, Stats s, out float maxHealth, out float maxStamina)
	{
		// Current and maximum start equal. For example, health_base 100, health_per_level 10 and
		// s.health 3 give 130 for both.
		r.health = maxHealth = setup["health_base"] + setup["health_per_level"] * s.health;
		r.stamina = maxStamina = setup["stamina_base"] + setup["stamina_per_level"] * s.endurance;
		// This is a per-second rate; Tick multiplies it by the frame's deltaTime.
		r.healthRegenFactor = setup["regen_per_level"] * s.regeneration;
		r.weaponModifier = setup["damage_base"] + setup["damage_per_level"] * s.weapon;
		r.armorModifier = setup["armor_per_level"] * s.armor;
		r.critChance = setup["crit_per_level"] * s.crit;
		r.bleedChance = setup["bleed_chance_per_level"] * s.bleed;
		r.bleedDamage = setup["bleed_damage"];
		r.breakerModifier = setup["breaker"];
		// Clears any bleed left over from the previous round.
		r.isBleeding = false;
		r.bleedTimer = 0;
	}

	void Update()
	{
		// P1 is ticked first. If P1 bleeds out, StopRound clears roundOn, so the AI is not ticked
		// this frame and only one bleed death is reported.
		if (roundOn && Tick(resourceP1, maxHealthP1, maxStaminaP1))
		{
			StopRound();
			BattleManager.Instance.BleedDeathP1();
		}

		if (roundOn && Tick(resourceAI, maxHealthAI, maxStaminaAI))
		{
			StopRound();
			BattleManager.Instance.BleedDeathAI();
		}
	}

	// Regeneration and bleeding for one frame; true when the bleed emptied health.
	private bool Tick(FighterResource r, float maxHealth, float maxStamina)
	{
		float dt = Time.deltaTime;
		// Regeneration runs before the bleed and during it, capped at the maximum. With regen 2
		// and bleed 5 over a 0.1 s frame, health gains 0.2 and then loses 0.5.
		r.health = Mathf.Min(maxHealth, r.health + r.healthRegenFactor * dt);
		r.stamina = Mathf.Min(maxStamina, r.stamina + setup["stamina_regen"] * dt);

		if (!r.isBleeding)
			return false;

		r.health -= r.bleedDamage * dt;
		r.bleedTimer -= dt;
		// The frame that runs the timer out still deals its full bleed damage, and the bleed ends
		// after it.
		r.isBleeding = r.bleedTimer > 0;

		// Tick reaches this point only while bleeding, so health emptied by a hit alone is
		// reported through Hit's survived flag, not here.
		if (r.health > 0)
			return false;

		r.health = 0;
		return true;
	}

	private float StanceFactor(StanceType stance)
	{
		// Any stance other than Upper or Lower reads stance_normal.
		return setup[stance == StanceType.Upper ? "stance_upper" : stance == StanceType.Lower ? "stance_lower" : "stance_normal"];
	}

	// A broken block lets the attacker's breaker share through and starts no bleeding.
	private void Hit(FighterResource attacker, FighterResource defender, StanceType stance, bool heavy, bool block, out bool survived)
	{
		// Outside a round nothing changes, but survived still reports the defender's current
		// health.
		if (roundOn)
		{
			// Example: weaponModifier 10, stance 1.2, heavy 1.5, no crit and armorModifier 0.2
			// give 10 x 1.2 x 1.5 x 1 x 0.8 = 14.4. Crit and bleed each draw their own
			// Random.value, so the two rolls are independent.
			float damage = attacker.weaponModifier * StanceFactor(stance) * (heavy ? setup["heavy_multiplier"] : 1)
				* (Random.value < attacker.critChance ? setup["crit_multiplier"] : 1) * (1 - defender.armorModifier);
			// On a block only the breakerModifier share lands, so a breaker of 0.25 turns 14.4
			// into 3.6. Health is held at 0 or above.
			defender.health = Mathf.Max(0, defender.health - (block ? attacker.breakerModifier : 1) * damage);

			if (!block && Random.value < attacker.bleedChance)
			{
				defender.isBleeding = true;
				// A new bleed restarts the timer at bleed_time even if one is already running.
				defender.bleedTimer = setup["bleed_time"];
			}
		}

		survived = defender.health > 0;
	}

	public void ApplyDamageToP1(StanceType attackerStance, bool heavy, out bool survived)
	{
		// The AI is the attacker here, so its weapon, crit, bleed and breaker values are applied
		// against P1's armor.
		Hit(resourceAI, resourceP1, attackerStance, heavy, false, out survived);
	}

	public void ApplyDamageToAI(StanceType attackerStance, bool heavy, out bool survived)
	{
		Hit(resourceP1, resourceAI, attackerStance, heavy, false, out survived);
	}

	public void ProcessBlockForP1(StanceType attackerStance, bool heavy, out bool survived)
	{
		Hit(resourceAI, resourceP1, attackerStance, heavy, true, out survived);
	}

	public void ProcessBlockForAI(StanceType attackerStance, bool heavy, out bool survived)
	{
		Hit(resourceP1, resourceAI, attackerStance, heavy, true, out survived);
	}

	private float StaminaCost(bool heavy)
	{
		return setup[heavy ? "stamina_heavy" : "stamina_attack"];
	}

	public void UseStaminaForAttackP1(StanceType stance, bool heavy)
	{
		// Stamina is clamped at 0. This method does not check that stamina is enough;
		// IsEnoughStaminaForAttackP1 makes that check.
		if (roundOn)
			resourceP1.stamina = Mathf.Max(0, resourceP1.stamina - StaminaCost(heavy));
	}

	public void UseStaminaForAttackAI(StanceType stance, bool heavy)
	{
		if (roundOn)
			resourceAI.stamina = Mathf.Max(0, resourceAI.stamina - StaminaCost(heavy));
	}

	public bool IsEnoughStaminaForAttackP1(StanceType stance, bool heavy)
	{
		// Ignores roundOn. Stamina exactly equal to the cost counts as enough.
		return StaminaCost(heavy) <= resourceP1.stamina;
	}

	public bool IsEnoughStaminaForAttackAI(StanceType stance, bool heavy)
	{
		return StaminaCost(heavy) <= resourceAI.stamina;
	}

	public bool IsBleedingP1()
	{
		return resourceP1.isBleeding;
	}

	public bool IsBleedingAI()
	{
		return resourceAI.isBleeding;
	}

	public float GetHealthP1()
	{
		// Fraction of the round's maximum, from 0 to 1: 65 of 130 gives 0.5.
		return resourceP1.health / maxHealthP1;
	}

	public float GetHealthAI()
	{
		return resourceAI.health / maxHealthAI;
	}

	public float GetStaminaP1()
	{
		return resourceP1.stamina / maxStaminaP1;
	}

	public float GetStaminaAI()
	{
		return resourceAI.stamina / maxStaminaAI;
	}
}
