using System;
using System.Text;

namespace Tools
{
	public static class UnicodeHandle
	{
		/// <summary>
		/// 字符串转为UTF-8字节
		/// </summary>
		public static byte[] UnicodeToUtf8(String strText)
		{
			return Encoding.UTF8.GetBytes(strText);
		}
	}
}
