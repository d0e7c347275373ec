using System.IO;
using System.Reflection;

namespace MailChatControl.Properties
{
    /// <summary>
    /// 程序内嵌的文件
    /// </summary>
    public class Resources
    {
        /// <summary>
        /// 用户手册（中文）：内嵌资源 MailChatControl.Resources.UserManual_ZH，没有内嵌时 Bytes 为 null
        /// </summary>
        public static Resources UserManual_ZH
        {
            get { return new Resources("MailChatControl.Resources.UserManual_ZH"); }
        }

        private byte[] mBytes;
        public byte[] Bytes
        {
            get { return mBytes; }
        }

        private Resources(string strName)
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(strName))
            {
                if (stream != null)
                {
                    mBytes = new byte[stream.Length];
                    stream.Read(mBytes, 0, mBytes.Length);
                }
            }
        }
    }
}
