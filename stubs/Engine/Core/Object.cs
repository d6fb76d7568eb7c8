// Plain stand-in for the engine's base object (UnityEngine.Object), written from the scripts' calls:
// names, instance ids, Instantiate, Destroy, DontDestroyOnLoad, FindObjectOfType and the engine's
// "destroyed objects compare equal to null" rule.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        private static int lastInstanceID;

        private int instanceID;
        private string objectName = "";
        internal bool destroyed;

        public Object()
        {
            instanceID = Interlocked.Increment(ref lastInstanceID);
        }

        /// <summary>The object's name; a component shares the name of its GameObject.</summary>
        public string name
        {
            get
            {
                if (this is Component component && !(component.gameObjectField is null))
                {
                    return component.gameObjectField.name;
                }
                return objectName;
            }
            set
            {
                if (this is Component component && !(component.gameObjectField is null))
                {
                    component.gameObjectField.name = value;
                    return;
                }
                objectName = value;
            }
        }

        public int GetInstanceID()
        {
            return instanceID;
        }

        /// <summary>Gives an object made without its constructor an instance id.</summary>
        internal void InitializeID()
        {
            instanceID = Interlocked.Increment(ref lastInstanceID);
        }

        /// <summary>A member-wise copy with a fresh instance id (used when cloning).</summary>
        internal Object CopyWithNewID()
        {
            Object copy = (Object)MemberwiseClone();
            copy.instanceID = Interlocked.Increment(ref lastInstanceID);
            copy.destroyed = false;
            return copy;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override int GetHashCode()
        {
            return instanceID;
        }

        public override bool Equals(object other)
        {
            Object otherObject = other as Object;
            if (otherObject is null && !(other is null))
            {
                return false;
            }
            return CompareBaseObjects(this, otherObject);
        }

        private static bool CompareBaseObjects(Object lhs, Object rhs)
        {
            bool lhsNull = lhs is null;
            bool rhsNull = rhs is null;
            if (lhsNull && rhsNull)
            {
                return true;
            }
            if (rhsNull)
            {
                return lhs.destroyed;
            }
            if (lhsNull)
            {
                return rhs.destroyed;
            }
            return ReferenceEquals(lhs, rhs);
        }

        public static bool operator ==(Object x, Object y)
        {
            return CompareBaseObjects(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !CompareBaseObjects(x, y);
        }

        public static implicit operator bool(Object exists)
        {
            return !CompareBaseObjects(exists, null);
        }

        /// <summary>A copy of the object; for a GameObject or component, of its whole tree, placed where the original is.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, false, false, Vector3.zero, Quaternion.identity);
        }

        /// <summary>A copy under <paramref name="parent"/>, keeping the original's local position, rotation and scale.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, false, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, true, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, true, true, position, rotation);
        }

        /// <summary>Destroys the object at the end of the current frame.</summary>
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        /// <summary>Destroys the object at the end of the frame in which <paramref name="t"/> seconds have passed.</summary>
        public static void Destroy(Object obj, float t)
        {
            EngineLoop.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            EngineLoop.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObjectField;
            if (go is null)
            {
                return;
            }
            if (!(go.transform.parentField is null))
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.dontDestroyOnLoad = true;
        }

        /// <summary>The first active object of the type in the loaded scene (DontDestroyOnLoad ones included).</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object found in EngineLoop.FindObjects(type))
            {
                return found;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> result = new List<T>();
            foreach (Object found in EngineLoop.FindObjects(typeof(T)))
            {
                result.Add((T)found);
            }
            return result.ToArray();
        }
    }
}
