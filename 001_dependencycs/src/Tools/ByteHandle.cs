using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Media;

namespace Tools
{
    public static class ByteHandle
    {
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static byte[] SubArByte(this byte[] arByte, int inStart, int inLenght)
        {
            byte[] arResult = new byte[inLenght];
            Buffer.BlockCopy(arByte, inStart, arResult, 0, inLenght);
            return arResult;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static long ArByteToLong(byte[] arByte)
        {
            long lonResult = 0;
            foreach (byte bByte in arByte)
            {
                lonResult = (lonResult << 8) | bByte;
            }
            return lonResult;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static byte[] IntToArByte(int inInt, int inLength)
        {
            byte[] arResult = new byte[inLength];
            for (int i = inLength - 1; i >= 0; i--, inInt >>= 8)
            {
                arResult[i] = (byte) inInt;
            }
            return arResult;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static byte[] IntToArByte(int inInt)
        {
            return IntToArByte(inInt, 4);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static byte[] StringToArByte(string strString)
        {
            return Encoding.UTF8.GetBytes(strString);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static byte[] CharToArByte(char cChar)
        {
            return StringToArByte(cChar.ToString());
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static byte[] LongToArByte(long lonLong)
        {
            return BitConverter.GetBytes(lonLong);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static long BytesToLong(byte[] arByte)
        {
            return BitConverter.ToInt64(arByte, 0);
        }
    }

    public class ColorHandle
    {
        private static Color[] avatarColors;

        /// <summary>
        /// 获取头像颜色
        /// </summary>
        /// <param name="clColor">颜色</param>
        /// <returns>索引</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static int GetAvatarInt(Color clColor)
        {
            return Math.Max(Array.IndexOf(avatarColors, clColor), 0);
        }

        /// <summary>
        /// 获取头像颜色
        /// </summary>
        /// <param name="inIndex">索引</param>
        /// <returns>颜色</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static Color GetAvatarColor(int inIndex)
        {
            return avatarColors[Math.Abs(inIndex % avatarColors.Length)];
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static ColorHandle()
        {
            avatarColors = new Color[7]
              {
                Color.FromRgb(77, 169, 235),
                Color.FromRgb(242, 114, 94),
                Color.FromRgb(86, 138, 173),
                Color.FromRgb(247, 181, 94),
                Color.FromRgb(95, 112, 167),
                Color.FromRgb(179, 137, 121),
                Color.FromRgb(23, 194, 149)
              };
        }
    }
}
