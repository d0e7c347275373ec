using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace Tools
{
    public static class ByteHandle
    {
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static byte[] SubArByte(this byte[] arByte, int inStart, int inLenght)
        {
            return default(byte[]);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static long ArByteToLong(byte[] arByte)
        {
            return default(long);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static byte[] IntToArByte(int inInt, int inLength)
        {
            return default(byte[]);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static byte[] IntToArByte(int inInt)
        {
            return default(byte[]);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static byte[] StringToArByte(string strString)
        {
            return default(byte[]);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static byte[] CharToArByte(char cChar)
        {
            return default(byte[]);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static byte[] LongToArByte(long lonLong)
        {
            return default(byte[]);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static long BytesToLong(byte[] arByte)
        {
            return default(long);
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
            return default(int);
        }

        /// <summary>
        /// 获取头像颜色
        /// </summary>
        /// <param name="inIndex">索引</param>
        /// <returns>颜色</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static Color GetAvatarColor(int inIndex)
        {
            return default(Color);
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
