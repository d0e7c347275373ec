using System;

namespace Tools
{
	/// <summary>
	/// 时间帮助方法
	/// </summary>
	public static class DateTimeHandle
	{
		/// <summary>
		/// 时间格式
		/// </summary>
		public enum DateTimeFormat
		{
			ISO8601,
		}

		/// <summary>
		/// 当前时间
		/// </summary>
		public static DateTime Now
		{
			get { return DateTime.Now; }
		}

		/// <summary>
		/// 按给定格式输出时间
		/// </summary>
		public static String Format(DateTime dtValue, DateTimeFormat dtfFormat)
		{
			return dtValue.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz", System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
