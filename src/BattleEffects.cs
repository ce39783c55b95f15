/*
 * Switches the super-attack effect objects for each stance on and off and plays dodge and blood
 * effects for a fighter. BattleAI lights the set for its stance on a heavy attack and turns all
 * sets off once both fighters are idle.
 */
using UnityEngine;
using System.Linq;

public class BattleEffects : MonoBehaviour
{
    public GameObject[] superUpper;
    public GameObject[] superNormal;
    public GameObject[] superLower;

    public ParticleSystem dodgeEffect;

    public BloodEmitter littleBlood;
    public BloodEmitter lotOfBlood;
    
    void OnEnable()
    {
        DisableAllSuperAttackEffects();
    }

    public void DisableAllSuperAttackEffects()
    {
        // Union merges the three arrays without duplicates, and Where(s => s) skips unassigned or
        // destroyed objects.
        superUpper.Union(superNormal).Union(superLower).Where(s => s).ToList().ForEach(s => s.SetActive(false));
    }

    public void ShowTrail(StanceType stance)
    {
        // Only the set for the given stance is turned on; any other stance value does nothing.
        switch(stance)
        {
            case StanceType.Upper:
                superUpper.Where(s => s).ToList().ForEach(s => s.SetActive(true));
                break;
            case StanceType.Normal:
                superNormal.Where(s => s).ToList().ForEach(s => s.SetActive(true));
                break;
            case StanceType.Lower:
                superLower.Where(s => s).ToList().ForEach(s => s.SetActive(true));
                break;
        }
    }

    public void DodgeEffect()
    {
        if (dodgeEffect == null) return;

        // Stopping first restarts the effect from the beginning if it is still playing.
        if (dodgeEffect.isPlaying)
        {
            dodgeEffect.Stop();
        }

        dodgeEffect.Play();
    }

    public void EmitLittleBlood()
    {
        littleBlood.Emit();
    }

    public void EmitLotOfBlood()
    {
        lotOfBlood.Emit();
    }
}
