// Plain stand-in for the engine's UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode),
// written from the scripts' calls. There are no scene files: a load destroys the scene's objects
// (DontDestroyOnLoad ones stay), asks the host to build the named scene (StandInHost.BuildScene) and
// raises sceneLoaded. Loads asked for during a frame happen at its end.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        private readonly string sceneName;
        private readonly int index;

        internal Scene(string name, int buildIndex)
        {
            sceneName = name;
            index = buildIndex;
        }

        public string name => sceneName;

        public int buildIndex => index;
    }

    public static class SceneManager
    {
        private static readonly List<string> loadedNames = new List<string>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return EngineLoop.activeScene;
        }

        public static void LoadScene(string sceneName)
        {
            EngineLoop.RequestSceneLoad(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return EngineLoop.RequestSceneLoad(sceneName);
        }

        /// <summary>Scenes are numbered in the order they are first loaded (there are no build settings).</summary>
        internal static int BuildIndexOf(string sceneName)
        {
            int index = loadedNames.IndexOf(sceneName);
            if (index < 0)
            {
                loadedNames.Add(sceneName);
                index = loadedNames.Count - 1;
            }
            return index;
        }

        internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            Action<Scene, LoadSceneMode> handlers = sceneLoaded;
            if (handlers is null)
            {
                return;
            }
            foreach (Action<Scene, LoadSceneMode> handler in handlers.GetInvocationList())
            {
                try
                {
                    handler(scene, mode);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
