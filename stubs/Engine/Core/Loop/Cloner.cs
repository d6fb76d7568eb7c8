// Plain stand-in for the engine's Object.Instantiate, written from what the scripts expect of it: a
// GameObject tree is cloned with its components and their serialized field values; references to
// objects inside the cloned tree point at the clones, references outside stay as they are.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace UnityEngine
{
    internal static class Cloner
    {
        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y) => ReferenceEquals(x, y);
            public int GetHashCode(object obj) => RuntimeHelpers.GetHashCode(obj);
        }

        private static readonly Assembly EngineAssembly = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, bool setPose, Vector3 position, Quaternion rotation)
        {
            if (original is null || original.destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObjectField;
            Dictionary<object, object> map = new Dictionary<object, object>(new ReferenceComparer());
            if (sourceRoot is null)
            {
                Object copy = CreateLike(original);
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject cloneRoot = CloneTree(sourceRoot, map, pairs);
            cloneRoot.name = sourceRoot.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map);
            }

            Transform source = sourceRoot.transformField;
            Transform clone = cloneRoot.transformField;
            if (setPose)
            {
                clone.SetParent(parent, false);
                clone.position = position;
                clone.rotation = rotation;
            }
            else if (!(parent is null) && !worldSpace)
            {
                clone.SetParent(parent, false);
            }
            else
            {
                clone.localPositionField = source.position;
                clone.localRotationField = source.rotation;
                clone.SetParent(parent, true);
            }
            EngineLoop.SetActive(cloneRoot, sourceRoot.activeSelfField);
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject clone = new GameObject(source.name);
            clone.activeSelfField = false;
            clone.tag = source.tag;
            clone.layer = source.layer;
            map[source] = clone;
            foreach (Component component in source.components)
            {
                Component copy;
                if (component is Transform sourceTransform)
                {
                    if (sourceTransform.GetType() != typeof(Transform))
                    {
                        clone.AddComponent(sourceTransform.GetType());
                    }
                    copy = clone.transformField;
                    clone.transformField.localPositionField = sourceTransform.localPositionField;
                    clone.transformField.localRotationField = sourceTransform.localRotationField;
                    clone.transformField.localScaleField = sourceTransform.localScaleField;
                }
                else
                {
                    copy = clone.AddComponent(component.GetType());
                    if (component is Behaviour behaviour)
                    {
                        ((Behaviour)copy).enabled = behaviour.enabled;
                    }
                }
                map[component] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(component, copy));
            }
            foreach (Transform child in source.transformField.children)
            {
                GameObject childClone = CloneTree(child.gameObjectField, map, pairs);
                childClone.activeSelfField = child.gameObjectField.activeSelfField;
                childClone.transformField.parentField = clone.transformField;
                clone.transformField.children.Add(childClone.transformField);
            }
            return clone;
        }

        private static Object CreateLike(Object original)
        {
            Type type = original.GetType();
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) is null)
            {
                return original.CopyWithNewID();
            }
            return (Object)Activator.CreateInstance(type, true);
        }

        /// <summary>Copies the field values below the engine's own base classes: every field of an
        /// engine type, the serialized fields (public or [SerializeField]) of a script.</summary>
        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); !(t is null) && !IsBaseType(t); t = t.BaseType)
            {
                bool engineType = t.Assembly == EngineAssembly;
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engineType && !IsSerialized(field))
                    {
                        continue;
                    }
                    if (TryCopy(field.GetValue(source), engineType, map, 0, out object value))
                    {
                        field.SetValue(target, value);
                    }
                }
            }
        }

        private static bool IsBaseType(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform) || t == typeof(ScriptableObject) || t == typeof(object) || t == typeof(ValueType);
        }

        internal static bool IsSerialized(FieldInfo field)
        {
            if (field.IsStatic || field.IsInitOnly || field.IsLiteral || field.IsNotSerialized)
            {
                return false;
            }
            return field.IsPublic || field.IsDefined(typeof(SerializeField), true);
        }

        /// <summary>A copy of a field value; false when the engine would not serialize it (so the new
        /// object keeps what its constructor set).</summary>
        private static bool TryCopy(object value, bool engineType, Dictionary<object, object> map, int depth, out object copy)
        {
            copy = value;
            // A null field stays null in this stub, whereas Unity's serializer gives a cloned
            // script field of a serializable class, array or List type a new empty instance.
            if (value is null)
            {
                return true;
            }
            Type type = value.GetType();
            if (value is Object engineObject)
            {
                copy = map.TryGetValue(engineObject, out object mapped) ? mapped : engineObject;
                return true;
            }
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal)
            {
                return true;
            }
            if (value is Delegate)
            {
                return false;
            }
            if (depth > 10)
            {
                return false;
            }
            // In this stub, two fields sharing one plain object, or a cycle, still share it in the
            // clone. Without SerializeReference, Unity's serializer writes such objects inline, so
            // each field gets its own copy.
            if (map.TryGetValue(value, out object seen))
            {
                copy = seen;
                return true;
            }
            if (value is Array array)
            {
                Array newArray = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = newArray;
                for (int i = 0; i < array.Length; i++)
                {
                    if (TryCopy(array.GetValue(i), engineType, map, depth + 1, out object element))
                    {
                        newArray.SetValue(element, i);
                    }
                }
                copy = newArray;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList newList = (IList)Activator.CreateInstance(type);
                map[value] = newList;
                foreach (object item in (IList)value)
                {
                    if (TryCopy(item, engineType, map, depth + 1, out object element))
                    {
                        newList.Add(element);
                    }
                }
                copy = newList;
                return true;
            }
            bool serializable = type.IsSerializable || type.Assembly == EngineAssembly;
            if (type.IsValueType)
            {
                if (!serializable && !engineType)
                {
                    return false;
                }
                if (IsPlainValue(type))
                {
                    return true;
                }
                object boxed = RuntimeHelpers.GetObjectValue(value);
                CopyPlainFields(value, boxed, engineType || type.Assembly == EngineAssembly, true, map, depth);
                copy = boxed;
                return true;
            }
            if (value is IDictionary dictionary && engineType)
            {
                IDictionary newDictionary = (IDictionary)Activator.CreateInstance(type);
                map[value] = newDictionary;
                foreach (DictionaryEntry entry in dictionary)
                {
                    TryCopy(entry.Value, engineType, map, depth + 1, out object element);
                    newDictionary[entry.Key] = element;
                }
                copy = newDictionary;
                return true;
            }
            if (!serializable)
            {
                return engineType;
            }
            // The copy takes the value's runtime type here, so a derived class survives the clone.
            // Without SerializeReference, Unity's serializer builds the field's declared type and
            // drops whatever the derived class adds.
            object instance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) is null
                ? FormatterServices.GetUninitializedObject(type)
                : Activator.CreateInstance(type, true);
            map[value] = instance;
            CopyPlainFields(value, instance, engineType || type.Assembly == EngineAssembly, false, map, depth);
            copy = instance;
            return true;
        }

        /// <summary>True for a struct made only of numbers, enums and such structs (Vector3, Color ...).</summary>
        private static bool IsPlainValue(Type type)
        {
            lock (PlainValues)
            {
                if (PlainValues.TryGetValue(type, out bool plain))
                {
                    return plain;
                }
            }
            bool result = true;
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                Type f = field.FieldType;
                if (!(f.IsPrimitive || f.IsEnum || (f.IsValueType && f != type && IsPlainValue(f))))
                {
                    result = false;
                    break;
                }
            }
            lock (PlainValues)
            {
                PlainValues[type] = result;
            }
            return result;
        }

        private static readonly Dictionary<Type, bool> PlainValues = new Dictionary<Type, bool>();

        private static void CopyPlainFields(object source, object target, bool allFields, bool skipPrimitives, Dictionary<object, object> map, int depth)
        {
            for (Type t = source.GetType(); !(t is null) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!allFields && !IsSerialized(field))
                    {
                        continue;
                    }
                    if (skipPrimitives && (field.FieldType.IsPrimitive || field.FieldType.IsEnum))
                    {
                        continue;
                    }
                    if (TryCopy(field.GetValue(source), allFields, map, depth + 1, out object value))
                    {
                        field.SetValue(target, value);
                    }
                }
            }
        }
    }
}
