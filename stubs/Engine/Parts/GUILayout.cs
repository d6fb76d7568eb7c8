// Plain stand-in for the engine's immediate-mode layout GUI (UnityEngine.GUILayout), written from the
// editor-only scripts' calls. Nothing is drawn and no button is ever clicked.
namespace UnityEngine
{
    public static class GUILayout
    {
        public static bool Button(string text)
        {
            return false;
        }
    }
}
