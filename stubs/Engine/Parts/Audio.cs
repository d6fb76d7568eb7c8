// Plain stand-in for the engine's audio (UnityEngine.AudioSource, AudioClip, AudioListener), written
// from the scripts' calls. Nothing is heard: a source holds its settings and whether it is playing.
namespace UnityEngine
{
    /// <summary>A sound asset; every clip lasts one second.</summary>
    public class AudioClip : Object
    {
        public float length
        {
            get { return 1f; }
        }
    }

    public class AudioSource : Behaviour
    {
        private bool playing;
        private float playStartTime;

        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public float spatialBlend;
        public float minDistance = 1f;
        public float dopplerLevel = 1f;

        /// <summary>True from Play until Stop, or until a non-looping clip has run its length.</summary>
        public bool isPlaying
        {
            get
            {
                if (playing && !loop && clip != null && Time.time - playStartTime >= clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f))
                {
                    playing = false;
                }
                return playing;
            }
        }

        public void Play()
        {
            playing = true;
            playStartTime = Time.time;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }
}
