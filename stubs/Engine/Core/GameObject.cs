// Plain stand-in for the engine's UnityEngine.GameObject, written from the scripts' calls: components,
// lookups by type (also base classes and interfaces), activation, tags, layers and the static finders.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformField;
        internal bool activeSelfField = true;
        internal bool isTemplate;
        internal bool dontDestroyOnLoad;
        private string tagField = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transformField = new Transform();
            transformField.gameObjectField = this;
            components.Add(transformField);
            EngineLoop.Register(this);
        }

        public Transform transform => transformField;

        public GameObject gameObject => this;

        /// <summary>
        /// Any int is kept here; Unity accepts only layers 0 to 31 and logs an error for any other
        /// value.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get { return tagField; }
            // Any string is accepted as a tag here; Unity throws when the tag is not defined in
            // the project's tags.
            set { tagField = value; }
        }

        public bool CompareTag(string tag)
        {
            return tagField == tag;
        }

        public bool activeSelf => activeSelfField;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformField; !(t is null); t = t.parentField)
                {
                    if (!t.gameObjectField.activeSelfField)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>Activates or deactivates the object; scripts below it get Awake/OnEnable or OnDisable.</summary>
        public void SetActive(bool value)
        {
            EngineLoop.SetActive(this, value);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType is null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType);
                return null;
            }
            // Component attributes such as RequireComponent are not read here, so nothing else is
            // added with the new component; Unity adds the components a script requires.
            Component component = (Component)Activator.CreateInstance(componentType, true);
            if (component is Transform newTransform)
            {
                ReplaceTransform(newTransform);
                return newTransform;
            }
            component.gameObjectField = this;
            components.Add(component);
            EngineLoop.ComponentAdded(component);
            return component;
        }

        /// <summary>A transform of a derived type (RectTransform) takes the old one's place, hierarchy and values.</summary>
        private void ReplaceTransform(Transform newTransform)
        {
            Transform old = transformField;
            newTransform.gameObjectField = this;
            newTransform.localPositionField = old.localPositionField;
            newTransform.localRotationField = old.localRotationField;
            newTransform.localScaleField = old.localScaleField;
            newTransform.parentField = old.parentField;
            if (!(old.parentField is null))
            {
                List<Transform> siblings = old.parentField.children;
                siblings[siblings.IndexOf(old)] = newTransform;
            }
            newTransform.children.AddRange(old.children);
            foreach (Transform child in old.children)
            {
                child.parentField = newTransform;
            }
            old.children.Clear();
            old.parentField = null;
            old.destroyed = true;
            components[components.IndexOf(old)] = newTransform;
            transformField = newTransform;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in components)
            {
                if (type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            CollectComponents(result);
            return result.ToArray();
        }

        private void CollectComponents<T>(List<T> result)
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    result.Add(found);
                }
            }
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        /// <summary>Depth first through this object and its children; inactive ones only when asked.</summary>
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (includeInactive || activeInHierarchy)
            {
                T own = GetComponent<T>();
                if (!(own is null))
                {
                    return own;
                }
            }
            foreach (Transform child in transformField.children)
            {
                T found = child.gameObjectField.GetComponentInChildren<T>(includeInactive);
                if (!(found is null))
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            CollectInChildren(result, includeInactive);
            return result.ToArray();
        }

        private void CollectInChildren<T>(List<T> result, bool includeInactive)
        {
            if (includeInactive || activeInHierarchy)
            {
                CollectComponents(result);
            }
            foreach (Transform child in transformField.children)
            {
                child.gameObjectField.CollectInChildren(result, includeInactive);
            }
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform t = transformField; !(t is null); t = t.parentField)
            {
                if (includeInactive || t.gameObjectField.activeInHierarchy)
                {
                    T found = t.gameObjectField.GetComponent<T>();
                    if (!(found is null))
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            for (Transform t = transformField; !(t is null); t = t.parentField)
            {
                if (includeInactive || t.gameObjectField.activeInHierarchy)
                {
                    t.gameObjectField.CollectComponents(result);
                }
            }
            return result.ToArray();
        }

        /// <summary>Finds an active object by name, or by a path of names separated by '/'.</summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Trim('/').Split('/');
            bool fromRoot = name.StartsWith("/");
            foreach (GameObject go in EngineLoop.LiveObjects())
            {
                if (go.activeInHierarchy && MatchesPath(go.transformField, path, fromRoot))
                {
                    return go;
                }
            }
            return null;
        }

        private static bool MatchesPath(Transform t, string[] path, bool fromRoot)
        {
            for (int i = path.Length - 1; i >= 0; i--)
            {
                if (t is null || t.gameObjectField.name != path[i])
                {
                    return false;
                }
                t = t.parentField;
            }
            return !fromRoot || t is null;
        }
    }
}
