using System;
using System.Linq;

namespace MailChat
{
    /// <summary>
    /// 文件类型筛选：名称与通配符
    /// </summary>
    public struct COMDLG_FILTERSPEC
    {
        public string pszName;
        public string pszSpec;
    }

    /// <summary>
    /// 文件对话框的事件：选定了文件
    /// </summary>
    public interface IFileDialogEvents
    {
        void OnFileOk(string strPath);
    }

    /// <summary>
    /// 文件对话框（标题、文件名、文件夹、类型）
    /// </summary>
    public interface IFileOpenDialog
    {
        void Advise(IFileDialogEvents fdeEvents, out uint uiCookie);
        void SetFileTypes(uint uiCount, COMDLG_FILTERSPEC[] arrTypes);
        void SetTitle(string strTitle);
        void SetFileName(string strName);
        void SetDefaultFolder(string strFolder);
        void SetFolder(string strFolder);
        void Show(IntPtr ipOwner);
    }

    /// <summary>
    /// 保存媒体文件的对话框（stand-in：Windows 公共文件对话框交给 WinForms 的 SaveFileDialog），确定后通知注册的事件
    /// </summary>
    public class FileOpenDialog : IFileOpenDialog
    {
        private readonly System.Windows.Forms.SaveFileDialog mDialog = new System.Windows.Forms.SaveFileDialog();
        private IFileDialogEvents mEvents;

        public void Advise(IFileDialogEvents fdeEvents, out uint uiCookie)
        {
            mEvents = fdeEvents;
            uiCookie = 1;
        }

        public void SetFileTypes(uint uiCount, COMDLG_FILTERSPEC[] arrTypes)
        {
            mDialog.Filter = string.Join("|", arrTypes.Take((int)uiCount).Select(fs => fs.pszName + "|" + fs.pszSpec));
        }

        public void SetTitle(string strTitle)
        {
            mDialog.Title = strTitle;
        }

        public void SetFileName(string strName)
        {
            mDialog.FileName = strName;
        }

        public void SetDefaultFolder(string strFolder)
        {
            mDialog.InitialDirectory = mDialog.InitialDirectory ?? strFolder;
        }

        public void SetFolder(string strFolder)
        {
            mDialog.InitialDirectory = strFolder;
        }

        public void Show(IntPtr ipOwner)
        {
            if (mDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && mEvents != null)
            {
                mEvents.OnFileOk(mDialog.FileName);
            }
        }
    }
}
