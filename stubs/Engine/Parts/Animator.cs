// Plain stand-in for the engine's animation controller (UnityEngine.Animator), written from the
// scripts' calls. Nothing is animated: the animator holds the parameter values set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }
    }
}
