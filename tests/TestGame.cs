using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Tests
{
    /// <summary>
    /// Starts the program as host/ does, on a data folder of the test run, and runs its frames in
    /// real time (the in-process server runs on its own timer). Debug.Log lines are kept in Log.
    /// </summary>
    public static class TestGame
    {
        public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "standin-tests-" + Process.GetCurrentProcess().Id);

        static readonly StringWriter log = new StringWriter();

        public static string Log
        {
            get
            {
                lock (log)
                {
                    return log.ToString();
                }
            }
        }

        /// <summary>
        /// A fresh engine with the program started and the main menu reached.
        /// </summary>
        public static void StartToMainMenu()
        {
            StandInHost.Reset();
            Console.SetOut(new LogWriter(Console.Out));
            lock (log)
            {
                log.GetStringBuilder().Clear();
            }
            // As the built game starts: the loading scene goes to the main menu, not to an earlier test's scene.
            LoadingScene.SceneToLoad = "MainMenuArrangement";
            Host.Program.Start();
            RunUntil(() => SceneManager.GetActiveScene().name == "MainMenuArrangement" && Time.frameCount > 3, 10);
        }

        /// <summary>
        /// One input line of the start, then a frame.
        /// </summary>
        public static void Input(string line)
        {
            float wait = Host.Program.Execute(line);
            Frames(Math.Max(wait, Host.Program.FrameStep));
        }

        /// <summary>
        /// A scene script's private serialized field, to see what the scene shows.
        /// </summary>
        public static T Field<T>(object script, string name)
        {
            return (T)script.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(script);
        }

        public static void Frames(float seconds)
        {
            for (float t = 0; t < seconds; t += Host.Program.FrameStep)
            {
                StandInHost.RunFrame(Host.Program.FrameStep);
                Thread.Sleep((int)(Host.Program.FrameStep * 1000));
            }
        }

        public static bool RunUntil(Func<bool> condition, float seconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed.TotalSeconds > seconds)
                {
                    return false;
                }
                Frames(Host.Program.FrameStep);
            }
            return true;
        }

        class LogWriter : TextWriter
        {
            readonly TextWriter original;

            public LogWriter(TextWriter original)
            {
                this.original = original is LogWriter inner ? inner.original : original;
            }

            public override System.Text.Encoding Encoding => original.Encoding;

            public override void Write(char value)
            {
                lock (log)
                {
                    log.Write(value);
                }
            }
        }
    }
}
