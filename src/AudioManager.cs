/*
 * Plays sound effects and clips through one persistent manager: each Play call either creates its
 * own GameObject with an AudioSource or hands the request to an AudioSourceDelayer. Every source
 * created here is recorded in three parallel lists (source, object, sound name) that share
 * indexes, so each add or remove touches all three. Update sweeps those lists about ten times a
 * second and destroys sources that have finished. Stop fades named sounds out and drops them from
 * the lists. The static instance, the Sounds asset and the effects volume are loaded lazily by the
 * first call to instantiate, and GetIndex and GetClip rely on that having already happened.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Set only by instantiate, to whichever AudioManager FindObjectOfType returns.
    /// </summary>
    private static AudioManager inst = null;
    private Sounds sounds;
    /// <summary>
    /// Loaded from the saved option in instantiate, with 1 passed as the default when the option is
    /// missing.
    /// </summary>
    public static float SoundEffectsVolume { get; set; } = 1f;

    /// <summary>
    /// Parallel to instAudioSources and instAudioSourcesStrings: index i in all three lists
    /// describes the same sound.
    /// </summary>
    List<GameObject> instAudioSourcesGO = new List<GameObject>();

    [SerializeField]
    private List<AudioSource> instAudioSources = new List<AudioSource>();
    /// <summary>
    /// Holds the name each sound was played under, which Stop searches; clips played directly are
    /// stored as DIRECT_AUDIO_CLIP.
    /// </summary>
    List<string> instAudioSourcesStrings = new List<string>();

    /// Called once upon scene start. Either finds a duplicate, in which case it disappears, or keeps itself across scene loads.
    private void Start()
    {
        if (FindObjectsOfType<AudioManager>().Length > 1) // If there is more than one of these objects currently in existence, delete this extra object
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        return;
    }

    /// Instantiates an instance of this class if it hasn't already been instantiated
    private static void instantiate()
    {
        if (inst == null)
        {
            // This runs only on the first call, so later changes to SoundEffectsVolume are not
            // overwritten by the saved option.
            SoundEffectsVolume = (float)FileManager.GetValue("options-sound-volumeeffects", 1f);
            inst = FindObjectOfType<AudioManager>();
            // The Sounds asset is loaded from Resources under the name Sounds, and every index and
            // name lookup below reads its sounds array.
            inst.sounds = Resources.Load<Sounds>("Sounds");
        }
    }

    /// <summary>
    /// Seconds since the last cleanup sweep.
    /// </summary>
    float counter = 0;
    /// Periodically removes the audio sources that have finished playing.
    void Update()
    {
        counter += Time.deltaTime;

        // Limits the sweep to roughly ten times per second instead of running it every frame.
        if(counter >= 0.1f)
        {
            counter = 0;

            for(int i = 0; i < instAudioSources.Count; i++)
            {
                // The object was already destroyed elsewhere, so only the list entries are
                // dropped; i-- makes the next pass check the entry that shifted into this slot.
                if(instAudioSources[i] == null)
                {
                    instAudioSourcesGO.RemoveAt(i);
                    instAudioSourcesStrings.RemoveAt(i);
                    instAudioSources.RemoveAt(i);
                    i--;
                    continue;
                }

                // A source that is not playing counts as finished, including one that was never
                // started.
                if(instAudioSources[i].clip == null || !instAudioSources[i].isPlaying)
                {
                    Destroy(instAudioSourcesGO[i]);

                    instAudioSourcesGO.RemoveAt(i);
                    instAudioSourcesStrings.RemoveAt(i);
                    instAudioSources.RemoveAt(i);
                    i--;
                }
            }
        }
    }

    /// Adds a sound to be played. Can be looping, has a volume, and can be 3D or 2D.
    /// Sound indexes of 10000 and above are horn sounds.
    public static int Play(int soundIndex, bool looping, float volume, float delay, bool is3D, Vector3 worldPosition, string soundName, Transform soundParentTrans)
    {
        // Forwards with a pitch of 1.
        return Play(soundIndex, looping, volume, delay, is3D, worldPosition, soundName, soundParentTrans, 1f);
    }
    public static int Play(int soundIndex, bool looping, float volume, float delay, bool is3D, Vector3 worldPosition, string soundName, Transform soundParentTrans, float pitch)
    {
        instantiate();

        // Delayed requests pass every argument to an AudioSourceDelayer and return at once without
        // adding anything to the lists here.
        if (delay > 0f)
        {
            GameObject audioSourceInstanceDelayer = new GameObject("Audio Source Delayer");
            AudioSourceDelayer audioSourceDelayer = audioSourceInstanceDelayer.AddComponent<AudioSourceDelayer>();
            audioSourceDelayer.Delay = delay;
            audioSourceDelayer.soundName = soundName;
            audioSourceDelayer.parentTrans = soundParentTrans;
            audioSourceDelayer.soundIndex = soundIndex;
            audioSourceDelayer.looping = looping;
            audioSourceDelayer.volume = volume;
            audioSourceDelayer.is3D = is3D;
            audioSourceDelayer.worldPosition = worldPosition;
            audioSourceDelayer.pitch = pitch;

            return soundIndex;
        }

        GameObject audioSourceInstance = new GameObject("Audio Source");
        DontDestroyOnLoad(audioSourceInstance);

        AudioSource source = audioSourceInstance.AddComponent<AudioSource>();
        source.volume = volume;
        // A true is3D makes the sound fully 3D; otherwise it is fully 2D.
        source.spatialBlend = is3D ? 1f : 0f;

        // Without a parent the sound sits at worldPosition; with one it is placed at the parent's
        // origin, follows the parent, and worldPosition is ignored.
        if (soundParentTrans == null)
            audioSourceInstance.transform.position = worldPosition;
        else
        {
            audioSourceInstance.transform.parent = soundParentTrans;
            audioSourceInstance.transform.localPosition = Vector3.zero;
        }

        // Entry 0 is the fallback clip for any index that matches neither the sounds array nor a
        // horn.
        source.clip = inst.sounds.sounds[0].clip;
        source.minDistance = 10f;
        // A negative volume means the volume stored with the sound entry is used; Play(name,
        // looping) passes -1 for this.
        if (soundIndex >= 0 && soundIndex < inst.sounds.sounds.Length && volume < 0)
            source.volume = inst.sounds.sounds[soundIndex].volume;

        if (soundIndex >= 0 && soundIndex < inst.sounds.sounds.Length)
            source.clip = inst.sounds.sounds[soundIndex].clip;
        else if (soundIndex >= 10000 && soundIndex - 10000 < Horns.Inst.horns.Length)
        {
            if (!Horns.Inst.horns[soundIndex - 10000].copyrightDeactivated) source.clip = Horns.Inst.horns[soundIndex - 10000].clip;
            source.volume *= Horns.Inst.horns[soundIndex - 10000].volume;
            source.dopplerLevel = 0f;
        }

        source.pitch = pitch;
        source.loop = looping;

        // A negative delay also reaches this point, and in that case the source is created but
        // left stopped.
        if (delay == 0)
            source.Play();

        // All three lists get their entry together so their indexes stay aligned.
        inst.instAudioSources.Add(source);
        inst.instAudioSourcesStrings.Add(soundName);
        inst.instAudioSourcesGO.Add(audioSourceInstance);

        return soundIndex;
    }
    public static int Play(string soundName, bool looping, float volume, float delay, bool is3D, Vector3 worldPosition, Transform soundParentTrans, float pitch)
    {
        // instantiate must run before GetIndex, because GetIndex reads inst without setting it.
        instantiate();
        int soundIndex = GetIndex(soundName);
        // An unknown name yields -1 and plays nothing.
        if (soundIndex >= 0)
            Play(soundIndex, looping, volume, delay, is3D, worldPosition, soundName, soundParentTrans, pitch);
        return soundIndex;
    }
    public static int Play(string soundName, bool looping, float volume, float delay, bool is3D, Vector3 worldPosition, Transform soundParentTrans)
    {
        instantiate();
        int soundIndex = GetIndex(soundName);
        if (soundIndex >= 0)
            Play(soundIndex, looping, volume, delay, is3D, worldPosition, soundName, soundParentTrans, 1f);
        return soundIndex;
    }
    public static int Play(int soundIndex, bool looping, float volume, float delay, bool is3D, Vector3 worldPosition, string soundName)
    {
        return Play(soundIndex, looping, volume, delay, is3D, worldPosition, soundName, null, 1f);
    }
    public static int Play(string soundName, bool looping, float volume, float delay, bool is3D, Vector3 worldPosition)
    {
        instantiate();
        int soundIndex = GetIndex(soundName);
        if (soundIndex >= 0)
            Play(soundIndex, looping, volume, delay, is3D, worldPosition, soundName);
        return soundIndex;
    }
    /// <summary>
    /// Non-spatial variant placed at the world origin.
    /// </summary>
    public static int Play(string soundName, bool looping, float volume, float delay)
    {
        return Play(soundName, looping, volume, delay, false, Vector3.zero);
    }

    /// Plays an AudioClip directly, works for menu music etc
    public static void Play(AudioClip soundClip, bool looping, float volume)
    {
        instantiate();

        // Tracked the same way as the indexed Play, but with no lookup, position or pitch, and it
        // always starts immediately.
        GameObject audioSourceInstance = new GameObject("Audio Source");
        DontDestroyOnLoad(audioSourceInstance);

        AudioSource source = audioSourceInstance.AddComponent<AudioSource>();
        source.volume = volume;

        source.clip = soundClip;
        source.loop = looping;

        source.Play();

        inst.instAudioSources.Add(source);
        // Because the marker name is fixed, Stop with this name matches every clip started through
        // this overload.
        inst.instAudioSourcesStrings.Add("DIRECT_AUDIO_CLIP");
        inst.instAudioSourcesGO.Add(audioSourceInstance);
    }

    public static int Play(string soundName, bool looping, float volume)
    {
        return Play(soundName, looping, volume, 0f);
    }

    /// Stops all the sounds with the entered sound name
    public static void Stop(string soundName)
    {
        // Uses a fade time of 1.
        Stop(soundName, 1f);
    }
    public static void Stop(string soundName, float fadeTime)
    {
        instantiate();
        // Every entry with a matching name is handled, not just the first; i-- after each removal
        // keeps the scan on the entry that shifted down.
        for (int i = 0; i < inst.instAudioSourcesStrings.Count; i++)
            if (inst.instAudioSourcesStrings[i] == soundName)
            {
                // Fade out
                if(i < inst.instAudioSources.Count)
                {
                    // The fader is set with target volume 0 and DestroyAfter and takes over the
                    // object. The list entry is removed right away, so the Update sweep cannot
                    // destroy the object before the fade ends.
                    if (inst.instAudioSources[i] != null && inst.instAudioSources[i].gameObject != null)
                    {
                        AudioSourceFader fader = inst.instAudioSources[i].gameObject.AddComponent<AudioSourceFader>();
                        fader.DestVolume = 0f;
                        fader.FadeTime = fadeTime;
                        fader.DestroyAfter = true;
                    }
                }

                // If the three lists differ in length, the index cannot be relied on in all of
                // them, so every tracked sound is torn down instead; the lists are then empty and
                // the loop ends.
                if (i < inst.instAudioSources.Count && i < inst.instAudioSourcesGO.Count && i < inst.instAudioSourcesStrings.Count)
                {
                    inst.instAudioSources.RemoveAt(i);
                    inst.instAudioSourcesStrings.RemoveAt(i);
                    inst.instAudioSourcesGO.RemoveAt(i);
                    i--;
                }
                else
                    StopAllInstSources(); // Index found in an array with a different index count
            }
    }

    public static void StopAllInstSources()
    {
        instantiate();
        // Destroys every tracked object, even ones still playing, and replaces each list with a
        // new empty one; requests still waiting in a delayer are not touched.
        for (int i = 0; i < inst.instAudioSourcesGO.Count; i++)
            Destroy(inst.instAudioSourcesGO[i]);
        inst.instAudioSources.Clear();
        inst.instAudioSources = new List<AudioSource>();
        inst.instAudioSourcesGO.Clear();
        inst.instAudioSourcesGO = new List<GameObject>();
        inst.instAudioSourcesStrings.Clear();
        inst.instAudioSourcesStrings = new List<string>();
    }

    public static void Play(string soundName, bool looping)
    {
        // A volume of -1 selects the sound entry's stored volume.
        Play(soundName, looping, -1f);
    }

    public static void Play(string soundName)
    {
        Play(soundName, false);
    }

    /// Returns the first index of the clip that has the name with soundName.
    public static int GetIndex(string soundName)
    {
        List<int> soundIndexes = new List<int>();
        // The match is a case-insensitive prefix, so "step" matches "Step1". The loop stops at the
        // first hit, so the list holds at most one index and the random pick returns that index.
        for (int i = 0; i < inst.sounds.sounds.Length; i++)
            if (inst.sounds.sounds[i].name.ToLower().StartsWith(soundName.ToLower()))
            {
                soundIndexes.Add(i);
                break;
            }


        if (soundIndexes.Count == 0)
            return -1;
        return soundIndexes[UnityEngine.Random.Range(0, soundIndexes.Count)];
    }

    /// Gets a random clip whose name starts with clipName, for code that takes AudioClips.
    public static AudioClip GetClip(string clipName)
    {
        List<AudioClip> clips = new List<AudioClip>();
        // Every entry is scanned, unlike in GetIndex; if Step1 and Step2 both match "step", each
        // comes back about half the time. Reads inst without calling instantiate.
        for (int i = 0; i < inst.sounds.sounds.Length; i++)
            if (inst.sounds.sounds[i].name.ToLower().StartsWith(clipName.ToLower()))
                clips.Add(inst.sounds.sounds[i].clip);

        if (clips.Count == 0)
            return null;
        return clips[UnityEngine.Random.Range(0, clips.Count)];
    }
}
