using System.IO;

namespace Tools
{
    public static class StreamUtils
    {
        /// <summary>
        /// 读满 inCount 个字节（流提前结束时读到结束为止），返回读到的字节数
        /// </summary>
        public static int ReadFull(Stream stream, byte[] buffer, int inOffset, int inCount)
        {
            int inRead = 0;
            int inLength;
            while (inRead < inCount && (inLength = stream.Read(buffer, inOffset + inRead, inCount - inRead)) > 0)
            {
                inRead += inLength;
            }
            return inRead;
        }
    }
}
