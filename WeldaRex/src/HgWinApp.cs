using System;
using System.IO;
using System.Reflection;

namespace WeldaRex
{
    public class HgWinApp
    {
        /// <summary>
        /// Directory of this assembly: its file URI turned into a local path, then its folder.
        /// </summary>
        public static string GetAppExeDir()
        {
            String codeBase = Assembly.GetExecutingAssembly().GetName().CodeBase;
            return Path.GetDirectoryName(new Uri(codeBase).LocalPath);
        }
    }
}
