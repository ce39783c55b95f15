/*
 * For each listed ParticleEmitter, spawns a copy as a child of this object and triggers one
 * emission.
 */
using UnityEngine;

public class BloodEmitter : MonoBehaviour
{
	public ParticleEmitter[] emitters;

	public void Emit()
	{
		foreach (ParticleEmitter p in emitters)
		{
			ParticleEmitter e = Instantiate(p, transform, false);
			e.Emit();
		}
	}
}
