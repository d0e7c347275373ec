using System.IO;

namespace MailChat
{
    /// <summary>
    /// 文件的常用操作
    /// </summary>
    public static class MCMethod
    {
        /// <summary>
        /// 文件的扩展名（不带点）
        /// </summary>
        public static string GetFileExtension(string strPath)
        {
            return Path.GetExtension(strPath).TrimStart('.');
        }

        /// <summary>
        /// 另存为：选择位置后复制文件
        /// </summary>
        public static void SaveFileAs(string strPath, string strExtension)
        {
            Microsoft.Win32.SaveFileDialog sfdDialog = new Microsoft.Win32.SaveFileDialog();
            sfdDialog.FileName = Path.GetFileName(strPath);
            sfdDialog.Filter = string.IsNullOrEmpty(strExtension) ? "*.*|*.*" : "*." + strExtension + "|*." + strExtension;
            if (sfdDialog.ShowDialog() == true)
            {
                File.Copy(strPath, sfdDialog.FileName, true);
            }
        }
    }
}
