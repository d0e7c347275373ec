using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Tools
{
	/// <summary>
	/// 网络相关的日志，写入 AppLog
	/// </summary>
	public static class LoggerHandle
	{
		public static void Error(Exception ex, params KeyValuePair<String, String>[] arValues)
		{
			Error(ex, null, arValues);
		}

		public static void Error(Exception ex, String strMessage, params KeyValuePair<String, String>[] arValues)
		{
			StringBuilder sbText = new StringBuilder();
			if (strMessage != null)
			{
				sbText.AppendLine(strMessage);
			}
			foreach (KeyValuePair<String, String> kvValue in arValues)
			{
				sbText.Append(kvValue.Key).Append('=').AppendLine(kvValue.Value);
			}
			sbText.Append(ConvertHandle.ToString(ex));
			AppLog.Exception("Web", ex == null ? "" : ex.TargetSite?.Name, sbText.ToString());
		}

		/// <summary>
		/// 把数据写入日志文件夹下的文件
		/// </summary>
		public static void WriteLog(String strFileName, byte[] biData)
		{
			FileHandle.CreateDirectories(FileHandle.LogsDirectory);
			File.WriteAllBytes(Path.Combine(FileHandle.LogsDirectory, strFileName), biData);
		}
	}
}
