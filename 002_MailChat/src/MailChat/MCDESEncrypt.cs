using System;
using System.Security.Cryptography;
using System.Text;

namespace MailChatControl
{
    /// <summary>
    /// 主题中的DES加密：DES（CBC），密钥与向量为 key 的前8个字节，结果为十六进制（可用于MQTT主题）
    /// </summary>
    public static class MCDESEncrypt
    {
        public static string EncryptDES(string strText, string strKey)
        {
            byte[] arKey = new byte[8];
            byte[] arKeyText = Encoding.UTF8.GetBytes(strKey ?? "");
            Array.Copy(arKeyText, arKey, Math.Min(8, arKeyText.Length));
            using (DES des = DES.Create())
            using (ICryptoTransform ctEncryptor = des.CreateEncryptor(arKey, arKey))
            {
                byte[] arBytes = Encoding.UTF8.GetBytes(strText ?? "");
                return BitConverter.ToString(ctEncryptor.TransformFinalBlock(arBytes, 0, arBytes.Length)).Replace("-", "");
            }
        }
    }
}
