using System;
using System.IO;
using System.Text;

namespace Tools
{
	public partial class HttpHandle
	{
		/// <summary>
		/// 解码 Transfer-Encoding: chunked 的数据
		/// </summary>
		private static MemoryStream DecodeChunkedData(MemoryStream msChunked, HttpRequestOut hroOut)
		{
			byte[] biChunked = msChunked.ToArray();
			MemoryStream msResult = new MemoryStream();
			int inOffset = 0;

			while (inOffset < biChunked.Length)
			{
				int inLineEnd = Array.IndexOf(biChunked, (byte) '\n', inOffset);
				if (inLineEnd < 0)
				{
					break;
				}
				String strSize = Encoding.ASCII.GetString(biChunked, inOffset, inLineEnd - inOffset).Split(';')[0].Trim();
				int inSize = Convert.ToInt32(strSize, 16);
				inOffset = inLineEnd + 1;
				if (inSize == 0)
				{
					break;
				}
				inSize = Math.Min(inSize, biChunked.Length - inOffset);
				msResult.Write(biChunked, inOffset, inSize);
				inOffset += inSize + 2;
				if (hroOut != null)
				{
					hroOut.DownloadLength = msResult.Length;
				}
			}
			msResult.Seek(0, SeekOrigin.Begin);
			return msResult;
		}
	}
}
