using System;
using System.Text.RegularExpressions;

namespace Tools
{
	/// <summary>
	/// 正则表达式帮助方法
	/// </summary>
	public static class RegularExpressionHandle
	{
		/// <summary>
		/// 替换选项
		/// </summary>
		public enum ReplaceOptions
		{
			None,
			IgnoreCase,
		}

		/// <summary>
		/// 是否匹配
		/// </summary>
		public static Boolean IsMatch(String strInput, String strPattern)
		{
			return Regex.IsMatch(strInput, strPattern);
		}

		/// <summary>
		/// 返回第一个匹配中给定序号的分组，未匹配时返回空字符串
		/// </summary>
		public static String Match(String strInput, String strPattern, int inGroup)
		{
			Match mMatch = Regex.Match(strInput, strPattern);
			return mMatch.Success ? mMatch.Groups[inGroup].Value : "";
		}

		/// <summary>
		/// 去掉HTML标签与注释
		/// </summary>
		public static String RemoveHTML(String strHtml)
		{
			return Regex.Replace(Regex.Replace(strHtml, "<!--[\\s\\S]*?-->", ""), "<[^>]*>", "");
		}

		/// <summary>
		/// 替换，inCount不大于0时替换全部；blnLiteral为true时strPattern按原文匹配
		/// </summary>
		public static String Replace(String strInput, String strPattern, String strReplacement, int inCount, ReplaceOptions roOptions, MatchEvaluator meEvaluator, Boolean blnLiteral)
		{
			Regex rRegex = new Regex(blnLiteral ? Regex.Escape(strPattern) : strPattern, roOptions == ReplaceOptions.IgnoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
			inCount = inCount <= 0 ? -1 : inCount;
			return meEvaluator != null ? rRegex.Replace(strInput, meEvaluator, inCount) : rRegex.Replace(strInput, strReplacement, inCount);
		}

		/// <summary>
		/// 时间段文本（c格式，秒的小数保留inDigits位）按 [inStart, inEnd) 截取
		/// </summary>
		public static String Slice(TimeSpan tsValue, int? inStart, int? inEnd, int inDigits)
		{
			String strText = tsValue.ToString("c");
			int inDot = strText.LastIndexOf('.');
			if (inDot > strText.LastIndexOf(':') && strText.Length - inDot - 1 > inDigits)
			{
				strText = strText.Substring(0, inDot + 1 + inDigits);
			}
			int inBegin = Math.Min(inStart ?? 0, strText.Length);
			return strText.Substring(inBegin, Math.Max(Math.Min(inEnd ?? strText.Length, strText.Length) - inBegin, 0));
		}
	}
}
