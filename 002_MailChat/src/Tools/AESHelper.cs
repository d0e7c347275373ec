using System;
using System.Security.Cryptography;
using System.Text;

namespace Tools
{
    /// <summary>
    /// 本地保存的密码的 AES 加解密（Base64）
    /// </summary>
    public static class AESHelper
    {
        private static readonly byte[] KEY = Encoding.UTF8.GetBytes("MailChat.Login.AESHelper.Key.256");
        private static readonly byte[] IV = Encoding.UTF8.GetBytes("MailChat.Login.V");

        public static string AESEncrypt(string strText)
        {
            if (string.IsNullOrEmpty(strText))
            {
                return "";
            }
            using (Aes aes = Aes.Create())
            using (ICryptoTransform ctEncryptor = aes.CreateEncryptor(KEY, IV))
            {
                byte[] arBytes = Encoding.UTF8.GetBytes(strText);
                return Convert.ToBase64String(ctEncryptor.TransformFinalBlock(arBytes, 0, arBytes.Length));
            }
        }

        public static string AESDecrypt(string strText)
        {
            if (string.IsNullOrEmpty(strText))
            {
                return "";
            }
            using (Aes aes = Aes.Create())
            using (ICryptoTransform ctDecryptor = aes.CreateDecryptor(KEY, IV))
            {
                byte[] arBytes = Convert.FromBase64String(strText);
                return Encoding.UTF8.GetString(ctDecryptor.TransformFinalBlock(arBytes, 0, arBytes.Length));
            }
        }
    }
}
