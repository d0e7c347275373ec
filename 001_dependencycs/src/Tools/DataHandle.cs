using System;

namespace Tools
{
	public static class DataHandle
	{
		/// <summary>
		/// 条件值
		/// </summary>
		public static Boolean DataIf(Boolean blnCondition)
		{
			return blnCondition;
		}

		/// <summary>
		/// 字符串是否为空
		/// </summary>
		public static Boolean DataIsEmpty(String strData)
		{
			return String.IsNullOrEmpty(strData);
		}
	}
}
