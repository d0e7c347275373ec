/*
 * Opens the user manual for the user. It copies the embedded Chinese manual into a temp "User
 * Manual" folder, or downloads it from Url when no embedded bytes exist, then launches the saved
 * file. IsDownloadFile exposes the in-progress state to bound views.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace MailChatControl
{
    /// <summary>
    /// 用户手册
    /// </summary>
    public class MCUserManual : NotifyPropertyClass
    {
        #region 私有成员
        /// <summary>
        /// 是否正在下载文件
        /// </summary>
        private bool mIsDownloadFile;
        #endregion

        #region 下载文件的URL
        /// <summary>
        /// 下载文件的URL
        /// </summary>
        private string Url
        {
            get;
        }
        #endregion

        #region 下载文件的路径
        /// <summary>
        /// 下载文件的路径
        /// </summary>
        public string Path
        {
            get;
        }
        #endregion

        #region 是否正在下载文件
        /// <summary>
        /// 是否正在下载文件
        /// </summary>
        public bool IsDownloadFile
        {
            get
            {
                return this.mIsDownloadFile;
            }
            set
            {
                this.mIsDownloadFile = value;
                this.RaisePropertyChanged();
            }
        }
        #endregion

        #region 下载文件
        /// <summary>
        /// 下载文件
        /// </summary>
        public void DownloadFile()
        {
            string strSaveDirectory = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "User Manual");
            // Path must contain a dot. With no dot, LastIndexOf gives -1 and Remove throws. For
            // "guide.pdf" this gives "guide" and ".pdf".
            string strFileName = this.Path.Remove(this.Path.LastIndexOf("."));
            string strExtensionName = "." + this.Path.Substring(this.Path.LastIndexOf(".") + 1);
            int intIncreaseValue = 0;
            string strPath = System.IO.Path.Combine(strSaveDirectory, strFileName + strExtensionName);

            if (System.IO.Directory.Exists(strSaveDirectory) == false)
            {
                System.IO.Directory.CreateDirectory(strSaveDirectory);
            }

            // Existing files are never overwritten. A counter is inserted before the extension, so
            // the tries go guide.pdf, guide1.pdf, guide2.pdf.
            while (System.IO.File.Exists(strPath) == true)
            {
                strPath = System.IO.Path.Combine(strSaveDirectory, strFileName + (++intIncreaseValue) + strExtensionName);
            }

            if (MailChatControl.Properties.Resources.UserManual_ZH.Bytes != null)
            {
                System.IO.File.WriteAllBytes(strPath, MailChatControl.Properties.Resources.UserManual_ZH.Bytes);
                System.Diagnostics.Process.Start(strPath);
            }
            else
            {
                // The download branch is guarded so a second call returns while one is running.
                // The field is set directly, so no PropertyChanged is raised for these changes.
                if (this.mIsDownloadFile == true)
                {
                    return;
                }

                try
                {
                    this.mIsDownloadFile = true;

                    using (WebClient wcAobject = new WebClient())
                    {
                        wcAobject.DownloadFile(this.Url, strPath);
                    }
                    System.Diagnostics.Process.Start(strPath);
                }
                finally
                {
                    // The flag is reset even if the download or launch throws, so later calls can
                    // retry.
                    this.mIsDownloadFile = false;
                }
            }
        }
        #endregion
    }
}
