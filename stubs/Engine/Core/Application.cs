// Plain stand-in for the engine's UnityEngine.Application, Screen, Resolution, QualitySettings,
// Cursor, CursorLockMode, SystemLanguage and RuntimePlatform, written from the scripts' calls. The
// stand-in runs as a Linux player with a 1920x1080 screen and English as the system language.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>StandInHost.PersistentDataPath, created if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(StandInHost.PersistentDataPath);
                return StandInHost.PersistentDataPath;
            }
        }

        /// <summary>
        /// Always English here; Unity reports the language of the operating system.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.English;

        /// <summary>
        /// Always LinuxPlayer here; Unity reports the platform that is actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The host always runs the scripts as a player, never in an editor.</summary>
        public static bool isPlaying => true;

        /// <summary>Asks the host to end the run (StandInHost.QuitRequested).</summary>
        public static void Quit()
        {
            StandInHost.QuitRequested = true;
        }

        /// <summary>Opens nothing: the address is only logged.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }
    }

    public enum RuntimePlatform
    {
        WindowsPlayer = 2,
        WindowsEditor = 7,
        LinuxPlayer = 13
    }

    public enum SystemLanguage
    {
        Afrikaans = 0,
        Arabic = 1,
        Basque = 2,
        Belarusian = 3,
        Bulgarian = 4,
        Catalan = 5,
        Chinese = 6,
        Czech = 7,
        Danish = 8,
        Dutch = 9,
        English = 10,
        Estonian = 11,
        Faroese = 12,
        Finnish = 13,
        French = 14,
        German = 15,
        Greek = 16,
        Hebrew = 17,
        Hungarian = 18,
        Icelandic = 19,
        Indonesian = 20,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Latvian = 24,
        Lithuanian = 25,
        Norwegian = 26,
        Polish = 27,
        Portuguese = 28,
        Romanian = 29,
        Russian = 30,
        SerboCroatian = 31,
        Slovak = 32,
        Slovenian = 33,
        Spanish = 34,
        Swedish = 35,
        Thai = 36,
        Turkish = 37,
        Ukrainian = 38,
        Vietnamese = 39,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42
    }

    public struct Resolution
    {
        public int width { get; set; }

        public int height { get; set; }

        public int refreshRate { get; set; }

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class Screen
    {
        private static Resolution current = new Resolution { width = 1920, height = 1080, refreshRate = 60 };

        public static int width => current.width;

        public static int height => current.height;

        public static bool fullScreen { get; set; } = true;

        public static Resolution currentResolution => current;

        /// <summary>
        /// A fixed list of three modes here; Unity lists the modes the monitor supports.
        /// </summary>
        public static Resolution[] resolutions => new[]
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 }
        };

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            current = new Resolution { width = width, height = height, refreshRate = current.refreshRate };
            fullScreen = fullscreen;
        }
    }

    public static class QualitySettings
    {
        private static int level = 3;

        public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };

        /// <summary>
        /// Only stores the index here; Unity also applies that level's quality settings.
        /// </summary>
        public static void SetQualityLevel(int index)
        {
            level = index;
        }
    }

    public enum CursorLockMode
    {
        None = 0,
        Locked = 1,
        Confined = 2
    }

    public static class Cursor
    {
        /// <summary>
        /// Both values are only stored here; Unity locks, confines or hides the real cursor.
        /// </summary>
        public static CursorLockMode lockState { get; set; }

        public static bool visible { get; set; } = true;
    }
}
