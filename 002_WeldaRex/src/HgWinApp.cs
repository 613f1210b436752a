using System;
using System.IO;
using System.Reflection;

namespace WeldaRex
{
    public class HgWinApp
    {
        /// <summary>
        /// Directory of this assembly, taken from its file URI and turned into a local path.
        /// </summary>
        public static string GetAppExeDir()
        {
            String codeBase = Assembly.GetExecutingAssembly().GetName().CodeBase;
            return new Uri(Path.GetDirectoryName(codeBase)).LocalPath;
        }
    }
}
