using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Security.Cryptography;

namespace Tools
{
    public static class HmacSha1Handle
    {
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string Encrypt(string strEncryptText, string strEncryptKey)
        {
            return Convert.ToBase64String(EncryptReturnBytes(Encoding.UTF8.GetBytes(strEncryptText), strEncryptKey));
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static byte[] EncryptReturnBytes(byte[] dataBuffer, string strEncryptKey)
        {
            using (HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(strEncryptKey)))
            {
                return hmac.ComputeHash(dataBuffer);
            }
        }

        /// <summary>
        ///  阿里云 OSS
        /// </summary>
        /// <param name="messageBytes">加密数据</param>
        /// <param name="secret">加密密钥</param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static byte[] EncryptSha256ReturnBytes(byte[] messageBytes, string secret)
        {
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret)))
            {
                return hmac.ComputeHash(messageBytes);
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string EncryptSha256(byte[] messageBytes, string secret)
        {
            return Convert.ToBase64String(EncryptSha256ReturnBytes(messageBytes, secret));
        }
    }
}
