/*
 * Crossfades background music according to the game phase. One persistent instance listens to
 * scene loads and network state changes. loadNewMusic flags every playing source to fade out and
 * starts a randomly chosen clip of the requested MusicType after a delay. Each started source is
 * described by five parallel lists that share an index. Update counts down start delays, moves
 * each volume toward its target at fadeSpeed per second, removes silent flagged sources, reloads
 * music when the clip length runs out, and polls TeamsVote so vote music starts when voting
 * begins.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MusicManager : MonoBehaviour, IMusicVolumeSettingChange
{
    [SerializeField]
    private MusicCategory[] musics;
    [SerializeField]
    private float fadeSpeed = 1f;

    /// <summary>
    /// Parallel to instMusics, volumeDests, delays and removeMusic; removeInstance drops one index
    /// from all five lists.
    /// </summary>
    private List<AudioSource> instAudioSources = new List<AudioSource>();
    private List<MusicCategory> instMusics = new List<MusicCategory>();

    private List<float> volumeDests = new List<float>();
    private List<bool> removeMusic = new List<bool>();
    private List<float> delays = new List<float>();

    /// <summary>
    /// Counts instances that got past Awake; any later copy destroys itself, so instance stays the
    /// first one.
    /// </summary>
    static int instancesAmount;
    static MusicManager instance;

    private Network network;
    private TeamsVote teamsVote;

    private MusicType currentMusicType;
    private MusicType nextMusicType;
    /// <summary>
    /// Seconds until the current clip's length runs out; -1 or 0 means no automatic reload is
    /// pending.
    /// </summary>
    private float restartMusicIn = -1f;

    private void Awake()
    {
        if (instancesAmount > 0) // Only allow this function once
        {
            Destroy(gameObject);
            return;
        }
        instancesAmount++;

        DontDestroyOnLoad(gameObject);
        instance = this;

        SceneManager.sceneLoaded += SceneManager_sceneLoaded;

        if (FindObjectOfType<MainMenuOptionsSound>() != null)
            FindObjectOfType<MainMenuOptionsSound>().MusicVolumeSettingChanges.Add(this);

        network = FindObjectOfType<Network>();
        if (network)
            network.GameStateChange += new Network.GameStateChangeEvent(Network_GameStateChange);

        if (SceneManager.GetActiveScene().name == "MainMenuArrangement")
            loadNewMusic(MusicType.MAIN_MENU, false);
    }

    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        // The third argument is the music that follows when a clip ends: WIN is followed by NONE,
        // which fades everything out, while the two-argument calls repeat the same type.
        if (newState == GameState.TRANSITION_TO_START)
            loadNewMusic(MusicType.GAME_RACE, false);
        else if (newState == GameState.GAME)
            loadNewMusic(MusicType.GAME_BUILDING, false);
        else if (newState == GameState.PODEST)
            loadNewMusic(MusicType.WIN, false, MusicType.NONE);
        else if (newState == GameState.HIGHTLIGHTS)
            loadNewMusic(MusicType.NONE, false, MusicType.NONE);
    }

    private void SceneManager_sceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        if(arg0.name == "Game")
        {
            // Flags current music for removal without zeroing its target, so it keeps playing
            // until a later load fades it to zero.
            for (int i = 0; i < volumeDests.Count; i++)
                removeMusic[i] = true;

            // The Game scene brings its own Network, so the handler is attached again.
            network = FindObjectOfType<Network>();
            if (network)
                network.GameStateChange += new Network.GameStateChangeEvent(Network_GameStateChange);
            teamsVote = FindObjectOfType<TeamsVote>();
        }
        else if(arg0.name == "MainMenuArrangement")
        {
            if (FindObjectOfType<MainMenuOptionsSound>() != null)
                FindObjectOfType<MainMenuOptionsSound>().MusicVolumeSettingChanges.Add(this);

            teamsVote = null;
            loadNewMusic(MusicType.MAIN_MENU, false);
        }
    }

    private void loadNewMusic(MusicType musicType, bool forceReload)
    {
        loadNewMusic(musicType, forceReload, musicType);
    }
    private void loadNewMusic(MusicType musicType, bool forceReload, MusicType nextMusic)
    {
        List<MusicCategory> loadableMusics = new List<MusicCategory>();
        // For a type other than NONE with no matching clip, the current music is left untouched.
        for(int i = 0; i < musics.Length; i++)
        {
            if (musics[i].musicType == musicType)
                loadableMusics.Add(musics[i]);
        }

        // NONE fades out and flags every source and cancels the automatic reload, without starting
        // anything new.
        if(musicType == MusicType.NONE)
        {
            currentMusicType = musicType;
            nextMusicType = nextMusic;

            for (int i = 0; i < volumeDests.Count; i++)
            {
                volumeDests[i] = 0f;
                removeMusic[i] = true;
            }

            restartMusicIn = -1f;
        }
        else if (loadableMusics.Count > 0)
        {
            // The same type is not restarted unless forced, and only the automatic reload in
            // Update forces it.
            if (forceReload || currentMusicType != musicType)
            {
                currentMusicType = musicType;
                nextMusicType = nextMusic;

                for (int i = 0; i < volumeDests.Count; i++)
                {
                    volumeDests[i] = 0f;
                    removeMusic[i] = true;
                }

                // The new source waits 1/fadeSpeed seconds, the time an old source needs to fade
                // from full volume to zero; with fadeSpeed 2 that is 0.5 s.
                int index = Random.Range(0, loadableMusics.Count);
                instNewAudioSource(loadableMusics[index], 1f / fadeSpeed);
                // The reload timer counts the clip length from now, not from the delayed start.
                restartMusicIn = loadableMusics[index].clip.length;
            }
        }
    }

    private void instNewAudioSource(MusicCategory music, float delay)
    {
        GameObject instAudioSourceObj = new GameObject("Audio Source " + music.musicName);
        AudioSource instantiatedMusic = instAudioSourceObj.AddComponent<AudioSource>();
        instAudioSourceObj.transform.parent = transform;

        // Starts silent; Update raises the volume toward the stored target once the delay has
        // passed.
        instantiatedMusic.volume = 0f;
        instantiatedMusic.loop = true;
        instantiatedMusic.spatialBlend = 0f;
        instantiatedMusic.clip = music.clip;

        instAudioSources.Add(instantiatedMusic);
        instMusics.Add(music);

        // Target volume is the clip volume times the saved music option, for example 0.8 × 0.5 =
        // 0.4.
        volumeDests.Add(music.volume * (float)FileManager.GetValue("options-sound-volumemusic", 1f));
        delays.Add(delay);
        removeMusic.Add(false);

        if (delay <= 0f)
            instantiatedMusic.Play();
    }

    private void removeInstance(int index)
    {
        Debug.Log("Removed music");
        Destroy(instAudioSources[index].gameObject);

        instAudioSources.RemoveAt(index);
        instMusics.RemoveAt(index);
        volumeDests.RemoveAt(index);
        delays.RemoveAt(index);
        removeMusic.RemoveAt(index);
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < instAudioSources.Count; i++)
        {
            // While a source is delayed its volume is left alone, and it starts playing when the
            // countdown crosses zero.
            if (delays[i] > 0f)
            {
                delays[i] -= Time.deltaTime;
                if (delays[i] <= 0f)
                {
                    delays[i] = 0f;
                    instAudioSources[i].Play();
                }
                continue;
            }

            // MoveTowards on the x component moves the volume by at most deltaTime × fadeSpeed
            // toward its target each frame.
            instAudioSources[i].volume = Vector2.MoveTowards(new Vector2(instAudioSources[i].volume, 0f), new Vector2(volumeDests[i], 0), Time.deltaTime * fadeSpeed).x;

            // Removal needs all three conditions: a zero target, a fully faded volume and the
            // removal flag; i-- keeps the next index from being skipped.
            if(volumeDests[i] <= 0f && instAudioSources[i].volume <= 0f && removeMusic[i])
            {
                removeInstance(i);
                i--;
            }
        }

        if(restartMusicIn > 0f)
        {
            restartMusicIn -= Time.deltaTime;
            // The forced reload makes a new random pick of nextMusicType and crossfades to it,
            // even when that type is already playing.
            if(restartMusicIn <= 0f)
            {
                restartMusicIn = 0f;
                Debug.Log("Auto restarting music");

                // Loads the next song
                loadNewMusic(nextMusicType, true);
            }
        }

        checkTeamsVote += Time.deltaTime;
        // TeamsVote is polled every 0.2 s and only a change in IsVotingOngoing acts; teamsVote is
        // null outside the Game scene.
        if(checkTeamsVote >= 0.2f)
        {
            checkTeamsVote = 0f;
            if(teamsVote != null && wasTeamsVoting != teamsVote.IsVotingOngoing)
            {
                wasTeamsVoting = teamsVote.IsVotingOngoing;

                // Only the start of voting switches the music, and vote music is followed by
                // GAME_BUILDING once its clip ends.
                if (teamsVote.IsVotingOngoing)
                {
                    Debug.Log("Playing teams vote music");
                    loadNewMusic(MusicType.TEAM_RACE_VOTE, false, MusicType.GAME_BUILDING);
                }

            }
        }
    }

    public void RefreshVolume(float volume)
    {
        // Each target becomes the new setting times the clip volume, and Update then fades toward
        // it; a setting of 0.6 with clip volume 0.5 gives 0.3.
        for (int i = 0; i < instAudioSources.Count; i++)
            volumeDests[i] = volume * instMusics[i].volume;
    }
    private float checkTeamsVote;
    private bool wasTeamsVoting;
}
