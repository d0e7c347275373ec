using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Tools;

namespace MailChatControl
{
    /// <summary>
    /// 放在 OSS 上的配置文件（配置文件夹中的 *.json，键 config/用户id/文件名）及其 MD5，记在配置文件夹的 OSSFileList.txt
    /// </summary>
    public class OSSFileList
    {
        private Dictionary<string, string> mFiles = new Dictionary<string, string>();

        private string FilePath
        {
            get { return Path.Combine(MCMailApp.Config.ConfigPath, "OSSFileList.txt"); }
        }

        public bool IsExists()
        {
            return File.Exists(FilePath);
        }

        public void ReadFromFile()
        {
            mFiles = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>();
        }

        public void SaveToFile()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(mFiles));
        }

        /// <summary>
        /// 上传配置文件夹中改了的配置文件，有上传时为 true
        /// </summary>
        public bool RefreshOssFileList(OSSFileSwap sfSwap, string strConfigPath)
        {
            bool blnChanged = false;
            foreach (string strFile in Directory.GetFiles(strConfigPath, "*.json"))
            {
                string strName = Path.GetFileName(strFile);
                string strMD5 = Image.GetMD5(strFile);
                string strOld;
                if ((!mFiles.TryGetValue(strName, out strOld) || strOld != strMD5) && sfSwap.PutFile("config/" + MCDataSave.Instance._Uid + "/" + strName, strFile))
                {
                    mFiles[strName] = strMD5;
                    blnChanged = true;
                }
            }
            return blnChanged;
        }
    }
}
