using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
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
            // A new start of the program: the one music manager a run keeps went with the reset, so
            // its count of instances starts over too.
            typeof(MusicManager).GetField("instancesAmount", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, 0);
            CaptureLog();
            // As the built game starts: the loading scene goes to the main menu, not to an earlier test's scene.
            LoadingScene.SceneToLoad = "MainMenuArrangement";
            Host.Program.Start();
            RunUntil(() => SceneManager.GetActiveScene().name == "MainMenuArrangement" && Time.frameCount > 3, 10);
        }

        /// <summary>
        /// The main menu's local game: the in-process server with the local player in it, in its
        /// building phase.
        /// </summary>
        public static Network StartLocalGame()
        {
            StartToMainMenu();
            Input("click MatchmakingLobby.ButtonPlayLocalSplitscreen");
            Xunit.Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "Game" && Network.Inst != null && Network.OwnID != 255
                && Network.Inst.State == GameState.BUILDING && Network.Inst.Players.Length > 0, 15));
            return Network.Inst;
        }

        /// <summary>
        /// Keeps what is written to the console from now on in Log.
        /// </summary>
        public static void CaptureLog()
        {
            Console.SetOut(new LogWriter(Console.Out));
            lock (log)
            {
                log.GetStringBuilder().Clear();
            }
        }

        /// <summary>
        /// The program started as its own process in the folder, with the arguments and input lines;
        /// returns what it wrote.
        /// </summary>
        public static string RunProgram(string folder, string arguments, string input)
        {
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Host.exe") + "\" " + arguments)
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.EnvironmentVariables["HOME"] = folder;
            using (Process program = Process.Start(start))
            {
                program.StandardInput.Write(input);
                program.StandardInput.Close();
                string output = program.StandardOutput.ReadToEnd() + program.StandardError.ReadToEnd();
                program.WaitForExit();
                return output;
            }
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
        /// Fails when the run logged an exception (the frame loop's "Exception:" lines, each with its
        /// innermost frame) or an input line failed, as a job's run lists its exception sites.
        /// </summary>
        public static void AssertNoExceptions()
        {
            string[] lines = Log.Split('\n');
            var sites = lines.Select((line, i) => line.StartsWith("Exception: ") ? line + (i + 1 < lines.Length ? lines[i + 1] : "") : line)
                .Where(line => line.StartsWith("Exception: ") || (line.StartsWith("Input '") && line.Contains("' failed: ")))
                .Distinct().ToArray();
            Xunit.Assert.True(sites.Length == 0, string.Join("\n", sites));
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
