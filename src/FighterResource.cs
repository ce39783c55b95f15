/*
 * Holds one fighter's numbers: health, stamina, regeneration, bleed, armor, weapon, critical and
 * breaker values, plus the current bleeding flag and timer, as public Inspector fields with no
 * behavior.
 */
using UnityEngine;

public class FighterResource : MonoBehaviour
{
	[Header("Plain Values")]
	public float health;
	public float stamina;
	public float healthRegenFactor;
	public float bleedChance;
	public float bleedDamage;
	public float armorModifier;
	public float weaponModifier;
	public float critChance;
	public float breakerModifier;

	[Header("Possible Effects")]
	public bool isBleeding;
	public float bleedTimer;
}
