using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Microsoft.Win32;

namespace Tools
{
	/// <summary>
	/// 本程序与本机软件的信息
	/// </summary>
	public static class Software
	{
		/// <summary>
		/// 本机共享数据文件夹
		/// </summary>
		public static String GetLocalShareDirectory()
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), System.Windows.Forms.Application.ProductName);
		}

		/// <summary>
		/// 本程序版本
		/// </summary>
		public static String Host__GetVersion()
		{
			return System.Windows.Forms.Application.ProductVersion;
		}

		/// <summary>
		/// 在新线程中执行并等待结束，异常交给 acError
		/// </summary>
		public static void Thread_Execute(Action acWork, Action<Exception> acError)
		{
			Thread tWork = new Thread(() =>
			{
				try
				{
					acWork();
				}
				catch (Exception ex)
				{
					acError(ex);
				}
			});
			tWork.IsBackground = true;
			tWork.Start();
			tWork.Join();
		}

		/// <summary>
		/// 可打开网页的程序：ProgId -> 打开命令
		/// </summary>
		public static Dictionary<String, String> GetInstalledBrowsers()
		{
			Dictionary<String, String> dicBrowsers = new Dictionary<String, String>();
			using (RegistryKey rkProgIds = Registry.ClassesRoot.OpenSubKey(@".htm\OpenWithProgids"))
			{
				if (rkProgIds == null)
				{
					return dicBrowsers;
				}
				foreach (String strProgId in rkProgIds.GetValueNames())
				{
					using (RegistryKey rkCommand = Registry.ClassesRoot.OpenSubKey(strProgId + @"\shell\open\command"))
					{
						String strCommand = rkCommand == null ? null : Convert.ToString(rkCommand.GetValue(null));
						if (String.IsNullOrEmpty(strCommand) == false)
						{
							dicBrowsers[strProgId] = strCommand;
						}
					}
				}
			}
			return dicBrowsers;
		}
	}
}
