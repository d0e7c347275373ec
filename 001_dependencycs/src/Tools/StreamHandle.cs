using System;
using System.IO;
using System.Net;
using System.Text;

namespace Tools
{
	public static class StreamHandle
	{
		/// <summary>
		/// GET 获取网址的文本
		/// </summary>
		public static String GetText(String strUrl)
		{
			HttpWebRequest hwrRequest = (HttpWebRequest) WebRequest.Create(strUrl);
			using (WebResponse wrResponse = hwrRequest.GetResponse())
			using (StreamReader srReader = new StreamReader(wrResponse.GetResponseStream(), Encoding.UTF8))
			{
				return srReader.ReadToEnd();
			}
		}
	}
}
