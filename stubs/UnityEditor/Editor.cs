// Plain stand-in for the engine's editor API (UnityEditor: Editor, CustomEditorAttribute,
// EditorApplication), written from the editor-only scripts' calls. Those scripts only compile
// (with UNITY_EDITOR defined); nothing runs them outside the editor.
using System;
using UnityEngine;

namespace UnityEditor
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CustomEditorAttribute : Attribute
    {
        public CustomEditorAttribute(Type inspectedType)
        {
        }
    }

    public class Editor : ScriptableObject
    {
        public UnityEngine.Object target;

        public virtual void OnInspectorGUI()
        {
        }

        public bool DrawDefaultInspector()
        {
            return false;
        }
    }

    public static class EditorApplication
    {
        public static bool isPlaying
        {
            get { return false; }
        }
    }
}
