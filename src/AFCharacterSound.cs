using UnityEngine;

[System.Serializable]
public class AFCharacterSound
{
	public AudioClip[] normalAttack = new AudioClip[0], superAttack = new AudioClip[0], death = new AudioClip[0];

	public AudioClip NormalAttack()
	{
		return Pick(normalAttack);
	}

	public AudioClip SuperAttack()
	{
		return Pick(superAttack);
	}

	public AudioClip Death()
	{
		return Pick(death);
	}

	// A random clip of the array; null when it is empty.
	static AudioClip Pick(AudioClip[] clips)
	{
		return clips.Length > 0 ? clips[Random.Range(0, clips.Length)] : null;
	}
}
