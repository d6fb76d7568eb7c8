// Plain stand-in for small engine types the scripts use: UnityException, LayerMask, AnimationCurve
// and Keyframe, written from the scripts' calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message)
            : base(message)
        {
        }
    }

    /// <summary>A set of layers as a bit mask. Besides the engine's built-in layer names, the project's
    /// own names (its layer settings are not among the scripts) get the user layers 8 to 31 in the
    /// order they are first asked for.</summary>
    public struct LayerMask
    {
        private static readonly List<string> LayerNames = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        private int mask;

        public static implicit operator int(LayerMask mask) => mask.mask;

        public static implicit operator LayerMask(int intVal) => new LayerMask { mask = intVal };

        public static int NameToLayer(string layerName)
        {
            lock (LayerNames)
            {
                if (string.IsNullOrEmpty(layerName))
                {
                    return -1;
                }
                int index = LayerNames.IndexOf(layerName);
                if (index < 0 && LayerNames.Count < 32)
                {
                    LayerNames.Add(layerName);
                    index = LayerNames.Count - 1;
                }
                return index;
            }
        }

        public static int GetMask(params string[] layerNames)
        {
            int result = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer >= 0)
                {
                    result |= 1 << layer;
                }
            }
            return result;
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>A curve of keys, evaluated linearly between them and flat outside.</summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField]
        private List<Keyframe> keys = new List<Keyframe>();

        public AnimationCurve()
        {
        }

        /// <summary>Adds a key in time order; -1 when there is already a key at that time.</summary>
        public int AddKey(float time, float value)
        {
            int index = keys.FindIndex(k => k.time >= time);
            if (index >= 0 && keys[index].time == time)
            {
                return -1;
            }
            if (index < 0)
            {
                index = keys.Count;
            }
            keys.Insert(index, new Keyframe(time, value));
            return index;
        }

        public float Evaluate(float time)
        {
            if (keys.Count == 0)
            {
                return 0f;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Count; i++)
            {
                Keyframe a = keys[i - 1];
                Keyframe b = keys[i];
                if (time <= b.time)
                {
                    float t = b.time == a.time ? 1f : (time - a.time) / (b.time - a.time);
                    return a.value + (b.value - a.value) * t;
                }
            }
            return keys[keys.Count - 1].value;
        }
    }
}
