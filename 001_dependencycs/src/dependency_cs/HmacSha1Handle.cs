using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace Tools
{
    public static class HmacSha1Handle
    {
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string Encrypt(string strEncryptText, string strEncryptKey)
        {
            return default(string);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static byte[] EncryptReturnBytes(byte[] dataBuffer, string strEncryptKey)
        {
            return default(byte[]);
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
            return default(byte[]);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string EncryptSha256(byte[] messageBytes, string secret)
        {
            return default(string);
        }
    }
}
