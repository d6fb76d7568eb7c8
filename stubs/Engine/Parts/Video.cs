// Plain stand-in for the engine's video player (UnityEngine.Video.VideoPlayer), written from the
// scripts' calls. No video is played; the player holds the audio volume set on it.
using System.Collections.Generic;

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        private readonly Dictionary<ushort, float> directAudioVolumes = new Dictionary<ushort, float>();

        public void SetDirectAudioVolume(ushort trackIndex, float volume)
        {
            directAudioVolumes[trackIndex] = volume;
        }
    }
}
