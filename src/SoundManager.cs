/*
 * Plays clips through a fixed pool of AudioSources found on direct children in Awake. Each play
 * takes the first source that is not playing, sets looping only for the menu and game music, and
 * starts it. PlaySoundIfNotPlaying skips a clip already playing on any source, and StopSound stops
 * the first source playing a given clip. The player and enemy character sound setups are stored by
 * RegisterPlayerAndEnemy for other code to read.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SoundManager : MonoBehaviour
{

    private static SoundManager _instance;
    public static SoundManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // Lazily found in the scene and cached; it stays null if no SoundManager exists.
                _instance = FindObjectOfType<SoundManager>();
            }
            return _instance;
        }
    }

    private List<AudioSource> sources;
    public float enemyVolume;
    public AudioClip musicMenu;
    public AudioClip musicGame; 

    [HideInInspector] public AFCharacterSound playerSound;
    [HideInInspector] public AFCharacterSound enemySound;

    private void Awake()
    {
        // The pool size is fixed here; sources added later are never used.
        sources = transform.Cast<Transform>().Select(p => p.GetComponent<AudioSource>()).Where(p => p).ToList();
    }

    public void RegisterPlayerAndEnemy(AFCharacterData playerData, AFCharacterData aiData)
    {
        playerSound = playerData.soundSetup;
        enemySound = aiData.soundSetup;   
    }

    public void PlaySoundIfNotPlaying(AudioClip clip, float volume = 1f)
    {
        // The check runs before the pool lookup, so asking again for a music track that is already
        // playing does not start a second copy.
        if (sources.Exists(p => p.isPlaying && p.clip == clip))
        {
            return;
        }
        // First throws InvalidOperationException when every source is busy, and a null clip is not
        // filtered out in this method.
        AudioSource source = sources.First(p => !p.isPlaying);
        source.loop = (clip == musicMenu || clip == musicGame);
        source.clip = clip;
        source.volume = volume;
        source.Play();
    }

    public void PlaySound(AudioClip clip, float volume = 1f)
    {
        if (clip == null)
        {
            return;
        }
        AudioSource source = sources.First(p => !p.isPlaying);
        // Loop is set on every play because pooled sources are reused, and a source left looping
        // would repeat any clip.
        source.loop = (clip == musicMenu || clip == musicGame);
        source.clip = clip;
        source.volume = volume;
        source.Play();
    }

    public void StopSound(AudioClip clip)
    {
        // Only one matching source is stopped; a clip started twice through PlaySound keeps
        // playing on the other source.
        AudioSource source = sources.FirstOrDefault(p => p.isPlaying && p.clip == clip);
        if (source != null)
        {
            source.Stop();
        }
    }
}
