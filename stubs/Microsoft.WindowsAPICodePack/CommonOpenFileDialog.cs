// Stand-in for the Windows API Code Pack's file dialog (Microsoft.WindowsAPICodePack.Dialogs; no package is served):
// the members the program calls, handed on to the WinForms OpenFileDialog.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Interop;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None,
        Ok,
        Cancel
    }

    public class CommonFileDialogFilter
    {
        public CommonFileDialogFilter(string strDisplayName, string strExtensionList)
        {
            DisplayName = strDisplayName;
            Extensions = strExtensionList.Split(';', ',').Select(e => e.Trim().TrimStart('*', '.')).Where(e => e.Length > 0).ToList();
        }

        public string DisplayName { get; private set; }
        public List<string> Extensions { get; private set; }
    }

    public class CommonOpenFileDialog
    {
        public bool RestoreDirectory { get; set; }
        public string DefaultDirectory { get; set; }
        public string FileName { get; private set; }
        public List<CommonFileDialogFilter> Filters { get; } = new List<CommonFileDialogFilter>();

        public CommonFileDialogResult ShowDialog(Window wOwner)
        {
            using (System.Windows.Forms.OpenFileDialog ofdOpen = new System.Windows.Forms.OpenFileDialog())
            {
                ofdOpen.RestoreDirectory = RestoreDirectory;
                ofdOpen.InitialDirectory = DefaultDirectory;
                ofdOpen.Filter = string.Join("|", Filters.Select(f => f.DisplayName + "|" + string.Join(";", f.Extensions.Select(e => "*." + e))));
                System.Windows.Forms.NativeWindow nwOwner = new System.Windows.Forms.NativeWindow();
                nwOwner.AssignHandle(new WindowInteropHelper(wOwner).Handle);
                try
                {
                    if (ofdOpen.ShowDialog(nwOwner) != System.Windows.Forms.DialogResult.OK)
                    {
                        return CommonFileDialogResult.Cancel;
                    }
                }
                finally
                {
                    nwOwner.ReleaseHandle();
                }
                FileName = ofdOpen.FileName;
                return CommonFileDialogResult.Ok;
            }
        }
    }
}
