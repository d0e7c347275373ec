using System;
using System.Security.Cryptography;
using System.Text;

namespace MailChatControl
{
    /// <summary>
    /// 发往服务器的密码加密：DES（CBC），结果为 Base64
    /// </summary>
    public static class Security
    {
        private static readonly byte[] KEY = Encoding.ASCII.GetBytes("MailChat");
        private static readonly byte[] IV = Encoding.ASCII.GetBytes("MCServer");

        public static string DESEncrypt(string strText)
        {
            using (DES des = DES.Create())
            using (ICryptoTransform ctEncryptor = des.CreateEncryptor(KEY, IV))
            {
                byte[] arBytes = Encoding.UTF8.GetBytes(strText ?? "");
                return Convert.ToBase64String(ctEncryptor.TransformFinalBlock(arBytes, 0, arBytes.Length));
            }
        }
    }
}
