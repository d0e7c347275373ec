// Stand-in for the Windows API Code Pack's shell object (Microsoft.WindowsAPICodePack.Shell; no package is served):
// the members the program calls, handed on to .NET (a shortcut is a .lnk file).
using System;
using System.IO;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public class ShellObject
    {
        private string mParsingName;

        private ShellObject(string strParsingName)
        {
            mParsingName = strParsingName;
        }

        public string ParsingName
        {
            get { return mParsingName; }
        }

        /// <summary>
        /// 是否为快捷方式
        /// </summary>
        public bool IsLink
        {
            get { return string.Equals(Path.GetExtension(mParsingName), ".lnk", StringComparison.OrdinalIgnoreCase); }
        }

        public static ShellObject FromParsingName(string strParsingName)
        {
            if (!File.Exists(strParsingName) && !Directory.Exists(strParsingName))
            {
                throw new FileNotFoundException(strParsingName);
            }
            return new ShellObject(strParsingName);
        }
    }
}
