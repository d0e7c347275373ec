using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Tools
{
    /// <summary>
    /// ini 文件读写（[节] 与 键=值）
    /// </summary>
    public class IniHandle
    {
        // ini file
        private string mIniFile;

        // lock of the file
        private object mLockObject = new object();

        public IniHandle(string strIniFile)
        {
            mIniFile = strIniFile;
        }

        /// <summary>
        /// 默认节
        /// </summary>
        public string DefaultSection { get; set; }

        /// <summary>
        /// 读取配置，节或键不存在时返回strDefault
        /// </summary>
        public string GetString(string strSection, string strKey, string strDefault)
        {
            lock (mLockObject)
            {
                List<string> liLines = ReadLines();
                int inIndex = FindKey(liLines, strSection ?? DefaultSection, strKey, out int inSectionIndex);
                return inIndex < 0 ? strDefault : liLines[inIndex].Substring(liLines[inIndex].IndexOf('=') + 1).Trim();
            }
        }

        /// <summary>
        /// 写入配置，节不存在时新建
        /// </summary>
        public void SetString(string strSection, string strKey, string strValue)
        {
            lock (mLockObject)
            {
                strSection = strSection ?? DefaultSection;
                List<string> liLines = ReadLines();
                int inIndex = FindKey(liLines, strSection, strKey, out int inSectionIndex);
                string strLine = strKey + "=" + strValue;
                if (inIndex >= 0)
                {
                    liLines[inIndex] = strLine;
                }
                else if (inSectionIndex >= 0)
                {
                    int inInsert = inSectionIndex + 1;
                    while (inInsert < liLines.Count && !liLines[inInsert].TrimStart().StartsWith("["))
                    {
                        inInsert++;
                    }
                    liLines.Insert(inInsert, strLine);
                }
                else
                {
                    liLines.Add("[" + strSection + "]");
                    liLines.Add(strLine);
                }
                string strDirectory = Path.GetDirectoryName(mIniFile);
                if (!string.IsNullOrEmpty(strDirectory))
                {
                    FileHandle.CreateDirectories(strDirectory);
                }
                File.WriteAllLines(mIniFile, liLines, Encoding.UTF8);
            }
        }

        private List<string> ReadLines()
        {
            return File.Exists(mIniFile) ? new List<string>(File.ReadAllLines(mIniFile, Encoding.UTF8)) : new List<string>();
        }

        // 查找键所在行，inSectionIndex 为节所在行
        private static int FindKey(List<string> liLines, string strSection, string strKey, out int inSectionIndex)
        {
            inSectionIndex = -1;
            bool blnInSection = false;
            for (int i = 0; i < liLines.Count; i++)
            {
                string strLine = liLines[i].Trim();
                if (strLine.StartsWith("[") && strLine.EndsWith("]"))
                {
                    blnInSection = string.Equals(strLine.Substring(1, strLine.Length - 2).Trim(), strSection, StringComparison.OrdinalIgnoreCase);
                    if (blnInSection && inSectionIndex < 0)
                    {
                        inSectionIndex = i;
                    }
                }
                else if (blnInSection && strLine.IndexOf('=') > 0 && string.Equals(strLine.Substring(0, strLine.IndexOf('=')).Trim(), strKey, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
