using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace Tools
{
	/// <summary>
	/// 程序调用服务器接口的入口，基于 HttpHandle
	/// </summary>
	public class HttpHelper
	{
		/// <summary>
		/// POST 表单，返回服务器的 JSON，失败时返回null
		/// </summary>
		public static JObject HttpRequestPost(String strUrl, Dictionary<String, String> dicParameters)
		{
			return HttpHandle.PostJson(strUrl, dicParameters);
		}

		/// <summary>
		/// POST 表单并上传文件，返回服务器的 JSON，hroOut 为本次请求的状态
		/// </summary>
		public static JObject HttpRequest(String strUrl, ref String strFilePath, Dictionary<String, String> dicParameters, out HttpRequestOut hroOut)
		{
			hroOut = new HttpRequestOut();
			return HttpHandle.PostJson(strUrl, dicParameters, strFilePath, hroOut);
		}

		/// <summary>
		/// POST 请求，返回服务器的文本，失败时返回null
		/// </summary>
		public static String HttpPost(String strUrl)
		{
			return HttpHandle.PostString(strUrl);
		}

		/// <summary>
		/// 请求失败：标记网络不可用，并改用给定的请求方式（0：HttpWebRequest，其它：Socket）
		/// </summary>
		public static void SetRequestOffline(int inRequestMode)
		{
			HttpHandle.NetworkIsOK = false;
			HttpHandle.HttpRequestMode = inRequestMode;
		}

		/// <summary>
		/// 下载表情文件到临时文件夹下的 Emoticon 文件夹
		/// </summary>
		public FileInfo DownloadEmoticonFile(String strUrl)
		{
			String strDirectory = Path.Combine(Path.GetTempPath(), "Emoticon");
			FileHandle.CreateDirectories(strDirectory);
			String strPath = Path.Combine(strDirectory, Path.GetFileName(new Uri(strUrl).LocalPath));
			HttpHandle.HttpDownload(strUrl, strPath);
			return new FileInfo(strPath);
		}
	}
}
