using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media;

namespace MailChatControl
{
    /// <summary>
    /// 图标
    /// </summary>
    public class MCIcon : NotifyPropertyClass
    {
        private static MCIcon mDefaultDepartment = null;
        public static MCIcon DefaultDepartment
        {
            get
            {
                if (mDefaultDepartment == null)
                {
                    mDefaultDepartment = new MCIcon();
                    mDefaultDepartment.Type = MCIconType.File;
                    mDefaultDepartment.IconFullPath = EMailChatFilePath.WorkGroupIconPath;
                }

                return mDefaultDepartment;
            }
        }

        private MCIconType mType = MCIconType.Other;
        public MCIconType Type
        {
            get { return mType; }
            set { mType = value; }
        }

        private string mIconFullPath;
        public string IconFullPath
        {
            get { return mIconFullPath; }
            set { mIconFullPath = value; }
        }

        private string mIconPath;
        public string IconPath
        {
            get { return mIconPath; }
            set { mIconPath = value; }
        }

        private string mChecksum;
        public string Checksum
        {
            get { return mChecksum; }
            set { mChecksum = value; }
        }
        /// <summary>
        /// 刷新头像路径
        /// </summary>
        private void RefreshIconPath()
        {
        }
        /// <summary>
        /// 判断头像是否可用,会尝试下载
        /// </summary>
        public void ThreadRefreshIconPath()
        {
        }

        public bool HasIcon
        {
            get
            {
                return !string.IsNullOrEmpty(this.IconFullPath) && System.IO.File.Exists(this.IconFullPath);
            }
        }

        /// <summary>
        /// 检查头像
        /// </summary>
        /// <param name="stIconPath"></param>
        /// <param name="strIconBreviaryPath"></param>
        private void CheckIcon(string stIconPath, string strIconBreviaryPath)
        {
        }

        private string mIconText;
        /// <summary>
        /// Icon文本
        /// </summary>
        public string IconText
        {
            get { return mIconText; }
            set { mIconText = value; }
        }

        private string mIconString;
        /// <summary>
        /// Icon文本
        /// </summary>
        public string IconString
        {
            get { return mIconString; }
            private set { mIconString = value; }
        }

        private Color mIconBackground;
        /// <summary>
        /// Icon背景色
        /// </summary>
        public Color IconBackground
        {
            get { return mIconBackground; }
            private set { mIconBackground = value; }
        }

        private List<MCIcon> mIcons;
        /// <summary>
        /// 图标
        /// </summary>
        public List<MCIcon> Icons
        {
            get { return mIcons; }
            set { mIcons = value; }
        }
    }
}
