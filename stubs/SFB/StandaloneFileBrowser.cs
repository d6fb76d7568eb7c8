// Stand-in for the standalone file browser library (namespace SFB) that opens the desktop's file
// dialog. There is no desktop dialog here: the panel asks for the path on the console instead.
using System;

namespace SFB
{
    /// <summary>
    /// A named group of file extensions (without the dot) offered by the dialog.
    /// </summary>
    public struct ExtensionFilter
    {
        public string Name;
        public string[] Extensions;

        public ExtensionFilter(string filterName, params string[] filterExtensions)
        {
            Name = filterName;
            Extensions = filterExtensions;
        }
    }

    public class StandaloneFileBrowser
    {
        /// <summary>
        /// Prints the title (and the extensions offered) to stdout and reads one line from
        /// Console.In: that line is the chosen path. An empty line or the end of input cancels,
        /// giving an empty array.
        /// </summary>
        public static string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect)
        {
            string offered = "";
            if (extensions != null)
            {
                foreach (ExtensionFilter filter in extensions)
                {
                    offered += (offered.Length > 0 ? "; " : "") + filter.Name + " (*." + string.Join(", *.", filter.Extensions) + ")";
                }
            }
            Console.WriteLine(title + (offered.Length > 0 ? " [" + offered + "]" : "") + ": enter a file path, or an empty line to cancel");
            string line = Console.In.ReadLine();
            if (line == null || line.Trim().Length == 0)
            {
                return new string[0];
            }
            return new string[] { line.Trim() };
        }
    }
}
