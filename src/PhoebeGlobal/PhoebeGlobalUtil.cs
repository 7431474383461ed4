using System;
using System.IO;
using System.Text.RegularExpressions;

namespace Com.Zenvalor.Phoebe.PhoebeGlobal
{
    public static class PhoebeGlobalUtil
    {
        /// <summary>
        /// The program's folder under the user's application data folder, with its temp subfolder.
        /// </summary>
        public static string GetAppDataPath()
        {
            string appDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Phoebe");
            Directory.CreateDirectory(Path.Combine(appDataPath, "temp"));
            return appDataPath;
        }

        /// <summary>
        /// Replaces each \uXXXX escape with its character.
        /// </summary>
        public static string GetStringFromUtf8Str(string str)
        {
            return Regex.Replace(str, @"\\u([0-9a-fA-F]{4})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
        }

        /// <summary>
        /// Replaces each &amp;#NNNN; reference with its character.
        /// </summary>
        public static string GetStringFromUnicodeStr(string str)
        {
            return Regex.Replace(str, @"&#([0-9]+);", m => char.ConvertFromUtf32(Convert.ToInt32(m.Groups[1].Value)));
        }
    }
}
