using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Security.Cryptography;
using Aliyun.OSS;

namespace MailChatControl
{
    /// <summary>
    /// 图标
    /// </summary>
    public class MCIcon : NotifyPropertyClass
    {
        /// <summary>
        /// 头像文件夹（本地与 OSS 上同名）
        /// </summary>
        public const string IconFolder = "Icon";

        /// <summary>
        /// 上传头像用的 OSS 客户端
        /// </summary>
        public static OssClient UploadClient { get; set; }

        public MCIcon()
        {
        }

        public MCIcon(MCIconType itType, string strMail)
        {
            this.Type = itType;
            this.IconText = strMail;
        }

        /// <summary>
        /// 计算头像文件的 MD5，并以 MD5 为名复制到头像文件夹
        /// </summary>
        public static bool SetIconMD5(string strIconPath, string strIconFolder, out string strMD5)
        {
            strMD5 = null;
            if (!File.Exists(strIconPath))
            {
                return false;
            }
            using (MD5 md5 = MD5.Create())
            using (FileStream fs = File.OpenRead(strIconPath))
            {
                strMD5 = BitConverter.ToString(md5.ComputeHash(fs)).Replace("-", string.Empty);
            }
            File.Copy(strIconPath, Path.Combine(strIconFolder, strMD5.ToLower() + ".png"), true);
            return true;
        }

        /// <summary>
        /// 上传文件到 OSS
        /// </summary>
        public static bool PutObjectByFile(string strBucketName, string strKey, string strFilePath, EventHandler<EventArgs> ehProgress)
        {
            if (UploadClient == null || !File.Exists(strFilePath))
            {
                return false;
            }
            using (FileStream fs = File.OpenRead(strFilePath))
            {
                UploadClient.PutObject(new PutObjectRequest(strBucketName, strKey, fs));
            }
            return true;
        }

        /// <summary>
        /// 群图标：由成员的图标组成
        /// </summary>
        public static MCIcon GetGroupIcon(List<MCIcon> listIcons, string strGroupId)
        {
            MCIcon mciGroup = new MCIcon();
            mciGroup.Icons = listIcons;
            return mciGroup;
        }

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
