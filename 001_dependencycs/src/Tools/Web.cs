/*
 * Browser and web helpers. CheckBeiAn inspects a site's fetched page, other methods open URLs
 * through the shell or a given browser command, TestMCAPI runs a remote domain check that can
 * raise a fatal warning, and the rest read installed and default browsers from the registry. Pages
 * are fetched over plain http, and browser launches use Process.Start, logging failures instead of
 * throwing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Net;
using System.Windows.Forms;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tools
{
	public static class WebHandle
	{
		private static Boolean blnCheckFooter = true;
		private static Boolean blnCheckBeiAn = true;
		private static String strDefaultBrowser;

		/// <summary>
		/// Fetches the page again for each step. The footer step sets ret when text between the two
		/// marker comments is found. The second step, when it runs, replaces ret with whether the
		/// HTML-stripped content of the fb_beian div contains a run of nine or more digits.
		/// </summary>
		public static Boolean CheckBeiAn(String domain)
		{
			String m = "";
			Boolean ret;

			ret = false;
			if (blnCheckFooter == true)
			{
				m = RegularExpressionHandle.Match(WebHandle.GetPageText(domain), "<!-- adblockblock --><!-- end of adblockblock -->(?<data>[\\s\\S]+?)<!-- end of footer--->", 0);
				ret = m != "";
				m = RegularExpressionHandle.RemoveHTML(m);
			}
			if (blnCheckBeiAn == true || (ret == true && OperatorHandle.SetValue(() => m, dat => DataHandle.DataIf((dat == "")), dat => true, dat => false) == true))
			{
				m = RegularExpressionHandle.Match(WebHandle.GetPageText(domain), @"<div[\S\ ]+?id\s*=\s*""fb_beian""[\S\ ]*>([\S\ \r\n]+?)</br>ICP备案", 0);
				ret = System.Text.RegularExpressions.Regex.IsMatch(RegularExpressionHandle.RemoveHTML(m), @".*[0-9]{9,}.*");
			}
			return ret;
		}

		private static String GetPageText(String a)
		{
			var request = (HttpWebRequest) WebRequest.Create("http://" + a);
			using (var hwrResponse = (HttpWebResponse) request.GetResponse())
			{
				return new StreamReader(hwrResponse.GetResponseStream()).ReadToEnd();
			}
		}

		public static void OpenUrl2(String strUrl)
		{
			if (String.IsNullOrEmpty(strUrl))
			{
				return;
			}
			else if (RegularExpressionHandle.IsMatch(strUrl, "^((http(s)?://)?(([a-zA-Z0-9][a-zA-Z0-9-]*[a-zA-Z0-9]*[.])+[a-zA-Z]+)|((([01]?\\d?\\d|2[0-4]\\d|25[0-5])[.]){3}([01]?\\d?\\d|2[0-4]\\d|25[0-5])))(:[0-9](?![0-9])){0,1}(/(([a-zA-Z0-9]|-|_)+)?)*((/index.html|/index.php|/index.htm){0,1}([?]){0,1}(([0-9_a-zA-Z_-]+?)=([0-9_a-zA-Z-_%]+?))?[&]?)*$") == false)
			{
				return;
			}
			try
			{
				if (RegularExpressionHandle.IsMatch(strUrl, "^((http(s)?://))") == false)
				{
					strUrl = "http://" + strUrl;
				}
				Process.Start(strUrl);
			}
			catch (Exception ex)
			{
				LoggerHandle.Error(ex, "Could not start process", new KeyValuePair<String, String>("Url", strUrl));
			}
		}

		/// <summary>
		/// Queries a fixed export endpoint through Software.Thread_Execute and compares the
		/// FirstOnly field of the single returned domain with domain. The response is saved as
		/// mcapi.txt in the local share directory only when exactly one domain comes back. The
		/// error callback sets ret to false, keeps the exception text and logs a fresh copy of the
		/// endpoint's reply. When ret ends false, a message with the host version and detail is
		/// logged and passed to WarnHandle.Warn_FatalError.
		/// </summary>
		public static Boolean TestMCAPI(String domain)
		{
			String strData, strError;
			JObject joData;
			JArray jaDomains;
			String detail = "";
			Boolean ret = false;
			var dirLocalShare = Software.GetLocalShareDirectory();

			FileHandle.CreateDirectories(dirLocalShare);
			Software.Thread_Execute(() =>
			{
				strData = StreamHandle.GetText("http://api.example/API/exportDomain.php?firstonly=1");
				joData = strData.GetValue<JObject>();
				strError = joData.Value<String>("error");
				ret = true;
				if (DataHandle.DataIsEmpty(strError) == false)
				{
					detail = "请求异常" + strData + "(" + strError + ")";
					return;
				}
				jaDomains = joData.Value<JArray>("domains");
				if (jaDomains == null || 1 != jaDomains.Count)
				{
					detail = "并未返回数据" + strData;
					return;
				}
				File.WriteAllText(Path.Combine(dirLocalShare, "mcapi.txt"), strData);
				ret = ret && domain == jaDomains[0].Value<String>("FirstOnly");
				if (ret == false)
				{
					detail = jaDomains[0].Value<String>("FirstOnly") + " 与 " + domain + " 不匹配";
					return;
				}
			}, ex =>
			{
				ret = false;
				detail = ConvertHandle.ToString(ex);
				LoggerHandle.WriteLog("仅支持Chrome浏览器.txt", System.Text.Encoding.UTF8.GetBytes("MCAPI原始文件:\r\n" + StreamHandle.GetText("http://api.example/API/exportDomain.php?firstonly=1")));
			});
			if (ret == false)
			{
				var s = "禁止启动游戏,请使用正常VM盒子\r\n当前适配版本:" + Software.Host__GetVersion() + "\r\n发生异常:" + detail;

				LoggerHandle.Error(new Exception(s));
				WarnHandle.Warn_FatalError(new Exception(s));
			}
			return ret;
		}

		public static Process OpenUrlByCommand(String command, String strUrl)
		{
			return OpenUrlByCommand(command, strUrl, null);
		}

		/// <summary>
		/// Wraps the value in double quotes and turns inner quotes into %22, so it stays one
		/// command-line argument.
		/// </summary>
		private static String Quote(String a)
		{
			return "\"" + a.Replace("\"", "%22") + "\"";
		}

		public static Process OpenUrlByCommand(String command, String strUrl, EventHandler callback)
		{
			if (String.IsNullOrEmpty(strUrl) == true)
			{
				return null;
			}
			strUrl = RegularExpressionHandle.Replace(strUrl, "http://203.0.113.10/memberweb/index.html?uid=", "", 0, RegularExpressionHandle.ReplaceOptions.None, null, true);
			if (command == null)
			{
				if (RegularExpressionHandle.IsMatch(strUrl, @"^(http(s){0,1}://){0,1}[a-zA-Z0-9]+([\-\.]{1}[a-zA-Z0-9]+)*\.[A-Za-z]{2,5}(:[0-9]{1,5}){0,1}(/.*){0,1}$") == true)
				{
					if (RegularExpressionHandle.IsMatch(strUrl, "^http") == false)
					{
						strUrl = "http://" + strUrl;
					}
					try
					{
						return System.Diagnostics.Process.Start(strUrl);
					}
					catch (Exception ex)
					{
						System.Windows.Forms.MessageBox.Show("选择默认浏览器失败", "提示");
						LoggerHandle.Error(ex);
					}
				}
			}
			else
			{
				try
				{
					return System.Diagnostics.Process.Start(Quote(command), Quote(strUrl));
				}
				catch (Exception ex)
				{
					LoggerHandle.Error(ex, new KeyValuePair<String, String>("Command", command), new KeyValuePair<String, String>("Url", strUrl));
				}
			}
			return null;
		}

		public static String GetDefaultBrowserCommand()
		{
			Boolean isIE;
			String strDefaultBrowser = GetDefaultBrowser(out isIE);
			return strDefaultBrowser;
		}

		/// <summary>
		/// Reads the ProgIDs registered to open .htm files and returns the open command of the
		/// first one that has a shell\open\command key. A missing or non-string default value
		/// yields Convert.ToString's result, which is an empty string for null. Only when no such
		/// key exists does it fall back to the strDefaultBrowser field. In that case an
		/// iexplore.exe entry, or a matching packaged entry on Windows 10, is replaced by the
		/// iexplore.exe path under Program Files, or under Program Files (x86) if the first is
		/// missing.
		/// </summary>
		private static String GetDefaultBrowser(out Boolean blnIsIE)
		{
			var localmachine = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Default);
			var browsers = localmachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\FileExts\.htm\OpenWithProgids");

			blnIsIE = false;
			if (browsers != null)
			{
				foreach (var browser in browsers.GetValueNames())
				{
					var browserkeyname = "SOFTWARE\\Classes\\" + browser + "\\shell\\open\\command";
					var browserkey = localmachine.OpenSubKey(browserkeyname);

					if (browserkey != null)
					{
						var s = browserkey.GetValue(null);

						if (s != null)
						{
							var ss = s as string;

							if (ss != null)
							{
								return ss;
							}
						}
						return Convert.ToString(s);
					}
				}
			}

			if (strDefaultBrowser == null)
			{
				return null;
			}

			//Microsoft EDGE
			blnIsIE = System.Environment.OSVersion.Version.Major == 10 && System.Environment.OSVersion.Version.Minor == 0 && strDefaultBrowser.IndexOf(@"AppXfyt0pgkxfn5mmt55spghzthv1jfny78wp\Microsoft.MicrosoftEdge_") >= 0;
			blnIsIE = blnIsIE || RegularExpressionHandle.IsMatch(strDefaultBrowser, "\\\\iexplore.exe");
			if (blnIsIE == true)
			{
				strDefaultBrowser = @"C:\Program Files\Internet Explorer\iexplore.exe";
				if (File.Exists(strDefaultBrowser) == false)
				{
					strDefaultBrowser = @"C:\Program Files (x86)\Internet Explorer\iexplore.exe";
				}
			}
			return strDefaultBrowser;
		}

		/// <summary>
		/// Inverts the map from Software.GetInstalledBrowsers into value to key, skipping four IE
		/// association ProgIDs. When several keys share a value, the first one enumerated is kept.
		/// </summary>
		public static Dictionary<String, String> GetInstalledBrowsers()
		{
			List<String> liInvalidType;
			Dictionary<String, String> dicBrowsers;
			Dictionary<String, String> dicUse;

			liInvalidType = new List<String>();
			liInvalidType.AddRange(new[]{
				"IE.AssocFile.WEBSITE",
				"IE.AssocFile.Document",
				"IE.HTTPS",
				"IE.HTTP"
			});
			dicBrowsers = Software.GetInstalledBrowsers();
			dicUse = new Dictionary<String, String>();
			foreach (String strKey in dicBrowsers.Keys)
			{
				if (liInvalidType.Contains(strKey) == true)
				{
					continue;
				}
				if (dicUse.ContainsKey(dicBrowsers[strKey]) == true)
				{
					continue;
				}
				dicUse.Add(dicBrowsers[strKey], strKey);
			}
			return dicUse;
		}
	}
}
