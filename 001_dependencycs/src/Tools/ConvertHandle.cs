using System;

namespace Tools
{
	public static class ConvertHandle
	{
		/// <summary>
		/// 异常转为文本
		/// </summary>
		public static String ToString(Exception ex)
		{
			return ex == null ? "" : ex.ToString();
		}
	}
}
