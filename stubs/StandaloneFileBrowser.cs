// Small replacement for the standalone file browser (SFB): with no window here, the dialog reads
// the chosen path from standard input; an empty line cancels.
using System;
using System.Linq;

namespace SFB
{
    public struct ExtensionFilter
    {
        public string Name;
        public string[] Extensions;
        public ExtensionFilter(string filterName, params string[] filterExtensions) { Name = filterName; Extensions = filterExtensions; }
    }

    public static class StandaloneFileBrowser
    {
        static string Ask(string title, string directory, ExtensionFilter[] extensions)
        {
            var exts = string.Join(", ", extensions.SelectMany(e => e.Extensions).Distinct(StringComparer.OrdinalIgnoreCase));
            Console.WriteLine($"[{title}] ({exts}){(string.IsNullOrEmpty(directory) ? "" : " in " + directory)}: type a path, or an empty line to cancel");
            return Console.In.ReadLine()?.Trim() ?? "";
        }

        /// <summary>
        /// defaultName is ignored, though the real dialog pre-fills it; OpenFilePanel below returns
        /// at most one path whatever multiselect says.
        /// </summary>
        public static string SaveFilePanel(string title, string directory, string defaultName, ExtensionFilter[] extensions) =>
            Ask(title, directory, extensions);

        public static string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect)
        {
            var path = Ask(title, directory, extensions);
            return path == "" ? new string[0] : new[] { path };
        }
    }
}
