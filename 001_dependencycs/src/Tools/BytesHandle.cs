using System;

namespace Tools
{
	public static class BytesHandle
	{
		/// <summary>
		/// 依次拼接字节数组
		/// </summary>
		public static byte[] ConcatBytes(params byte[][] arBytes)
		{
			int inLength = 0;
			foreach (byte[] biBytes in arBytes)
			{
				inLength += biBytes.Length;
			}
			byte[] biResult = new byte[inLength];
			int inOffset = 0;
			foreach (byte[] biBytes in arBytes)
			{
				Buffer.BlockCopy(biBytes, 0, biResult, inOffset, biBytes.Length);
				inOffset += biBytes.Length;
			}
			return biResult;
		}
	}
}
