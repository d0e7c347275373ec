/*
 * Models an avatar: an image file path and type, a text whose hash picks a fixed background
 * colour, and for groups a list of member icons. Static helpers copy an avatar file under its MD5
 * name and upload files to OSS through a shared client. Other helpers attach and detach weak
 * property-change listeners on one icon or on every item of a collection. Editing state for
 * cropping and rotating an avatar lives on the same object. Setting TrackImagePath raises the
 * MICON notification, so listeners registered through AddListener can reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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

        /// <summary>
        /// Leaves Type as Other and every path null.
        /// </summary>
        public MCIcon()
        {
        }

        /// <summary>
        /// Stores the mail as IconText, so it also drives MBackGround and MCNameOrMailad.
        /// </summary>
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
            // A missing source file returns false with strMD5 null. Read or copy errors are
            // thrown, not turned into false.
            strMD5 = null;
            if (!File.Exists(strIconPath))
            {
                return false;
            }
            using (MD5 md5 = MD5.Create())
            using (FileStream fs = File.OpenRead(strIconPath))
            {
                // BitConverter writes each hash byte as two upper-case hex digits separated by
                // dashes, so removing the dashes gives a 32-character upper-case string. "AB-CD"
                // becomes "ABCD".
                strMD5 = BitConverter.ToString(md5.ComputeHash(fs)).Replace("-", string.Empty);
            }
            // The copy is named with the lower-case digest plus ".png" and overwrites an existing
            // file of that name, so identical images share one file.
            File.Copy(strIconPath, Path.Combine(strIconFolder, strMD5.ToLower() + ".png"), true);
            return true;
        }

        /// <summary>
        /// 上传文件到 OSS
        /// </summary>
        public static bool PutObjectByFile(string strBucketName, string strKey, string strFilePath, EventHandler<EventArgs> ehProgress)
        {
            // Returns false when no client has been set or the file is missing; errors from
            // PutObject are thrown.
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
            // The group icon keeps Type Other and has no file path, and Icons refers to the list
            // passed in rather than a copy of it.
            MCIcon mciGroup = new MCIcon();
            mciGroup.Icons = listIcons;
            return mciGroup;
        }

        private static MCIcon mDefaultDepartment = null;
        /// <summary>
        /// Lazily created on first read and then shared by every caller, including every
        /// MCDepartment. Type File points it at the work-group image path.
        /// </summary>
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

        /// <summary>
        /// Checks the disk on every read, so a file deleted after loading makes HasIcon and MIcon
        /// change without any notification.
        /// </summary>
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

        /// <summary>
        /// 头像文件属性名（监听用）
        /// </summary>
        public const string MICON = "MIcon";

        /// <summary>
        /// 可用的头像文件，没有时为 null
        /// </summary>
        public string MIcon
        {
            // Null lets bindings fall back to the text avatar when no usable file exists.
            get { return HasIcon ? IconFullPath : null; }
        }

        /// <summary>
        /// 头像上显示的名称
        /// </summary>
        public string MCNameOrMailad
        {
            get { return IconText; }
        }

        /// <summary>
        /// 头像底色
        /// </summary>
        public Color MBackGround
        {
            // Recomputed from IconText on every read, so the same text always gets the same
            // colour.
            get { return BackGroundOf(IconText); }
        }

        /// <summary>
        /// Palette indexed by BackGroundOf; its length sets the modulus there.
        /// </summary>
        private static readonly Color[] mBackGrounds = { Color.FromRgb(0x4A, 0x90, 0xE2), Color.FromRgb(0x50, 0xB8, 0x8E), Color.FromRgb(0xF5, 0xA6, 0x23), Color.FromRgb(0xD0, 0x5C, 0x5C), Color.FromRgb(0x8E, 0x6C, 0xC8) };

        /// <summary>
        /// 按文字固定的头像底色
        /// </summary>
        public static Color BackGroundOf(string strText)
        {
            // Hash of the characters, multiplying by 31 at each step; null is treated as "" and
            // gives index 0. "ab" gives 97*31+98=3105, and 3105 % 5 = 0, the first colour.
            int inHash = 0;
            foreach (char ch in strText ?? "")
            {
                inHash = inHash * 31 + ch;
            }
            // Clearing the sign bit keeps the index between 0 and 4 even if the sum wraps
            // negative.
            return mBackGrounds[(inHash & 0x7fffffff) % mBackGrounds.Length];
        }

        /// <summary>
        /// 监听头像（或列表中各项的头像）属性的变化
        /// </summary>
        public static void AddListener(object objSource, IWeakEventListener welListener, string strPropertyName)
        {
            // strPropertyName picks which property change reaches the listener.
            // PropertyChangedEventManager holds the listener weakly, so registering doesn't keep
            // it alive.
            foreach (System.ComponentModel.INotifyPropertyChanged npcSource in Sources(objSource))
            {
                System.ComponentModel.PropertyChangedEventManager.AddListener(npcSource, welListener, strPropertyName);
            }
        }

        /// <summary>
        /// Always removes the MICON registration, so it undoes only AddListener calls made with
        /// that property name.
        /// </summary>
        public static void RemoveListener(object objSource, IWeakEventListener welListener)
        {
            foreach (System.ComponentModel.INotifyPropertyChanged npcSource in Sources(objSource))
            {
                System.ComponentModel.PropertyChangedEventManager.RemoveListener(npcSource, welListener, MICON);
            }
        }

        /// <summary>
        /// A string is enumerable but is treated as a single object; it isn't
        /// INotifyPropertyChanged, so it yields nothing. A collection yields its items that raise
        /// property changes, and any other single object yields itself or nothing.
        /// </summary>
        private static IEnumerable<System.ComponentModel.INotifyPropertyChanged> Sources(object objSource)
        {
            System.Collections.IEnumerable ieSource = objSource as System.Collections.IEnumerable;
            return ieSource != null && !(objSource is string) ? ieSource.OfType<System.ComponentModel.INotifyPropertyChanged>() : new[] { objSource as System.ComponentModel.INotifyPropertyChanged }.Where(s => s != null);
        }

        #region 头像编辑：原图、目标图、跟踪图（头像文件）与其区域
        public System.Windows.Media.ImageSource SourceImage { get; set; }
        public string SourceImagePath { get; set; } = "Resources/icon27080.png";
        public System.Windows.Media.ImageSource DestinationImage { get; set; }
        public string DestinationImagePath { get; set; }
        public Rect ClipRectangle { get; set; }
        public Rect TrackRectangle { get; set; }
        public int Rotate { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double GridColumn { get; set; }
        public double GridRow { get; set; }
        public double GridWidth { get; set; }
        public double GridHeight { get; set; }
        public object DataExtra { get; set; }

        /// <summary>
        /// 跟踪图：头像文件
        /// </summary>
        public string TrackImagePath
        {
            get { return IconFullPath; }
            // Unlike IconFullPath, this setter announces the change under MICON, so listeners
            // registered through AddListener reload the avatar.
            set { IconFullPath = value; OnPropertyChanged(MICON); }
        }

        /// <summary>
        /// 编辑中的图片数据（新图片、旋转、跟踪区域），存在 DataExtra 中
        /// </summary>
        public MCIcon ImageExtend
        {
            // Returns the same object, so bindings can reach the editing data through this path.
            get { return this; }
        }

        /// <summary>
        /// Creates the dictionary on first use and replaces a DataExtra that holds any other type.
        /// Writing an existing key overwrites its value.
        /// </summary>
        public void SetData(object objKey, object objValue)
        {
            Dictionary<object, object> dicData = DataExtra as Dictionary<object, object>;
            if (dicData == null) DataExtra = dicData = new Dictionary<object, object>();
            dicData[objKey] = objValue;
        }
        #endregion

        /// <summary>
        /// Member icons making up a group icon, set by GetGroupIcon; null for single avatars.
        /// </summary>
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
