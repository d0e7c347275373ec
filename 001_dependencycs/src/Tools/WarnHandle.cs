using System;
using System.Windows.Forms;

namespace Tools
{
	public static class WarnHandle
	{
		/// <summary>
		/// 提示致命错误
		/// </summary>
		public static void Warn_FatalError(Exception ex)
		{
			MessageBox.Show(ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
