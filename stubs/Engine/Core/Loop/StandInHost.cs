// Plain stand-in for the part of the engine that hosts the game (the player executable): the host
// program in host/ and the tests drive the engine stand-in through these hooks.
using System;
using System.IO;

namespace UnityEngine
{
    public static class StandInHost
    {
        /// <summary>Builds the named scene: creates its GameObjects and scripts. Set by the host.</summary>
        public static Action<string> BuildScene;

        /// <summary>The folder Resources.Load reads from.</summary>
        public static string ResourcesPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");

        /// <summary>What Application.persistentDataPath answers.</summary>
        public static string PersistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "StandInGame");

        /// <summary>Set by Application.Quit; the host then ends the run (StandInHost.Quit).</summary>
        public static bool QuitRequested;

        /// <summary>Advances time by <paramref name="deltaTime"/> and runs one frame.</summary>
        public static void RunFrame(float deltaTime)
        {
            EngineLoop.RunFrame(deltaTime);
        }

        /// <summary>Holds the key down for the next frame only.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.PressKey(key);
        }

        public static void SetKey(KeyCode key, bool down)
        {
            Input.SetKey(key, down);
        }

        public static void SetMouseButton(int button, bool down)
        {
            Input.SetKey(KeyCode.Mouse0 + button, down);
        }

        /// <summary>Sets an input axis (a button of that name is held while the value is not 0).</summary>
        public static void SetAxis(string name, float value)
        {
            Input.SetAxis(name, value);
        }

        public static void SetMousePosition(Vector3 pos)
        {
            Input.SetMousePosition(pos);
        }

        /// <summary>Runs <paramref name="build"/> with every GameObject it creates kept as a prefab: outside the scene, instantiated as the scene's own.</summary>
        public static void BuildPrefab(Action build)
        {
            EngineLoop.creatingTemplates++;
            try
            {
                build();
            }
            finally
            {
                EngineLoop.creatingTemplates--;
            }
        }

        /// <summary>Ends the run as the engine does: OnApplicationQuit, then every object is destroyed.</summary>
        public static void Quit()
        {
            EngineLoop.Quit();
        }

        /// <summary>Destroys everything and clears time, input, caches and the scene (between test runs).</summary>
        public static void Reset()
        {
            EngineLoop.Reset();
            Resources.ClearCache();
            Time.Reset();
            Input.Reset();
            QuitRequested = false;
        }
    }
}
