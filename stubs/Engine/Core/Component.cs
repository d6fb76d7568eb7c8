// Plain stand-in for the engine's UnityEngine.Component and UnityEngine.Behaviour, written from the
// scripts' calls: the owning GameObject, lookups forwarded to it, tags and enabled.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectField;

        public GameObject gameObject => gameObjectField;

        public Transform transform => gameObjectField?.transform;

        public string tag
        {
            get { return gameObjectField.tag; }
            set { gameObjectField.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return gameObjectField.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return gameObjectField.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObjectField.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return gameObjectField.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObjectField.GetComponentInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObjectField.GetComponentsInChildren<T>(false);
        }

        public T GetComponentInParent<T>()
        {
            return gameObjectField.GetComponentInParent<T>(false);
        }
    }

    public class Behaviour : Component
    {
        private bool enabledField = true;

        /// <summary>Enabled behaviours are updated; switching it calls OnEnable/OnDisable on a live script.</summary>
        public bool enabled
        {
            get
            {
                return enabledField;
            }
            set
            {
                if (enabledField == value)
                {
                    return;
                }
                enabledField = value;
                if (this is MonoBehaviour script)
                {
                    EngineLoop.EnabledChanged(script);
                }
            }
        }

        public bool isActiveAndEnabled => enabledField && !(gameObjectField is null) && gameObjectField.activeInHierarchy;
    }
}
