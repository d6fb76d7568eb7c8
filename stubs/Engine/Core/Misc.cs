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

        public int value
        {
            get { return mask; }
            set { mask = value; }
        }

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
        public List<Keyframe> keysList = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys)
        {
            keysList.AddRange(keys);
            keysList.Sort((a, b) => a.time.CompareTo(b.time));
        }

        public Keyframe[] keys => keysList.ToArray();

        public int length => keysList.Count;

        public int AddKey(float time, float value)
        {
            return AddKey(new Keyframe(time, value));
        }

        public int AddKey(Keyframe key)
        {
            int index = keysList.FindIndex(k => k.time >= key.time);
            if (index >= 0 && keysList[index].time == key.time)
            {
                return -1;
            }
            if (index < 0)
            {
                index = keysList.Count;
            }
            keysList.Insert(index, key);
            return index;
        }

        public float Evaluate(float time)
        {
            if (keysList.Count == 0)
            {
                return 0f;
            }
            if (time <= keysList[0].time)
            {
                return keysList[0].value;
            }
            for (int i = 1; i < keysList.Count; i++)
            {
                Keyframe a = keysList[i - 1];
                Keyframe b = keysList[i];
                if (time <= b.time)
                {
                    float t = b.time == a.time ? 1f : (time - a.time) / (b.time - a.time);
                    return a.value + (b.value - a.value) * t;
                }
            }
            return keysList[keysList.Count - 1].value;
        }
    }
}
