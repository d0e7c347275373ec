/*
 * Static helpers for getting a file icon by FileType, checking a file path, and running or
 * revealing MCFile and MCMessageFile items; as written, GetImage returns null, both checks return
 * true, and the remaining methods do nothing.
 */
using System.Windows.Media.Imaging;
using Tools;
using MailChatControl;

namespace MailChat
{
    public static class FileHelper
    {
        public static BitmapImage GetImage(FileType ftType)
        {
            return null;
        }

        public static bool CheckFile(string strFile)
        {
            return true;
        }

        public static bool CheckImage(string strFile)
        {
            return true;
        }

        public static void RunFile(MCFile mcfFile)
        {
        }

        public static void RunFile(MCMessageFile mcmf)
        {
        }

        public static void OpenDirectory(MCFile mcfFile)
        {
        }

        public static void ProcessStart(string strFile)
        {
        }
    }
}
