/*
 * Chat bubble for a media message. Assigning Message calls Refresh, which copies the sender side
 * into FromOneself (bubble corner shape) and fills the title, text, picture or banner according to
 * the message type. A left-button release, ignored while mccmMessage.SelectModel is set, acts by
 * type. Images, videos and files open a COM file dialog whose events go to an OpenFileExplorer
 * carrying the message and two delegates from mccmMessage.CoreParameter. Cards open a modal detail
 * window, and links are handed to the notifier returned by Listener.Is(). A static SSL callback
 * accepts a certificate only when no policy errors are reported.
 */
using MailChatControl;
using System;
using System.Collections.Generic;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Documents;
using System.Windows.Interop;
using Microsoft.Win32;
using PelteRo;

namespace MailChat
{
    public partial class MediaMessageControl : UserControlMC
    {
        public MediaMessageControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Current message. While it is null, Refresh leaves the display untouched.
        /// </summary>
        MCMessageMedia mMessage;
        public MCMessageMedia Message
        {
            get
            {
                return mMessage;
            }
            set
            {
                // The field must be assigned before Refresh, because Refresh reads mMessage rather
                // than value.
                mMessage = value;
                Refresh();
            }
        }
        bool mFromOneself;
        public bool FromOneself
        {
            get
            {
                return mFromOneself;
            }
            set
            {
                mFromOneself = value;
                // CornerRadius order is top-left, top-right, bottom-right, bottom-left. Own
                // messages get the tighter 4-pixel corner at top-right, and others get it at
                // top-left.
                if (mFromOneself)
                {
                    clmBD.CornerRadius = new CornerRadius(8, 4, 8, 8);
                }
                else
                {
                    clmBD.CornerRadius = new CornerRadius(4, 8, 8, 8);
                }
            }
        }
        public void Control_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // In SelectModel, clicks open nothing, whatever the message type.
            if (mccmMessage.SelectModel)
            {
                return;
            }
            switch (mMessage.MessageType)
            {
                // Conference records do nothing on click.
                case MCMessageTypeStatus.CONFERENCERECORD://会议
                    {
                        break;
                    }
                case MCMessageTypeStatus.IMAGE://图片
                    {
                        // initF is the dialog's event sink. Advise registers it and writes the
                        // returned cookie into mccmMessage.CoreParameter.EventCookie, so each
                        // click replaces the cookie stored by the previous dialog.
                        OpenFileExplorer initF = new OpenFileExplorer();
                        IFileDialogEvents ss = initF as IFileDialogEvents;
                        IFileOpenDialog f = (IFileOpenDialog)(new FileOpenDialog());
                        initF.Data = mMessage;
                        initF.FrameWork = mccmMessage.CoreParameter.DelegateFrameWork;
                        initF.TransmitFinish = mccmMessage.CoreParameter.DelegateTransmitFinish;
                        f.Advise(ss, out mccmMessage.CoreParameter.EventCookie);
                        // The filter lists only *.jpg files under the label JPEG.
                        f.SetFileTypes(1, new COMDLG_FILTERSPEC[] { new COMDLG_FILTERSPEC { pszName = "JPEG", pszSpec = "*.jpg" } });
                        if (mMessage.Media.Images.Count > 0)
                        {
                            // The index advances only for images not yet downloaded, and
                            // afterwards only the list's Count is read. For example, three images
                            // with one not downloaded give a Count of 1.
                            List<int> existsDownloadsImages = new List<int>();
                            int index = 0;
                            mMessage.Media.Images.ForEach(image =>
                            {
                                if (!image.Download)
                                {
                                    existsDownloadsImages.Add(index);
                                    index += 1;
                                }
                            });
                            if (existsDownloadsImages.Count > 0)
                            {
                                // The title reports how many items are not downloaded. The
                                // suggested name comes from the first image's timestamp via
                                // MCCommon.ConvertTimeStampToLongFileName, with no extension
                                // appended, unlike the video case.
                                f.SetTitle((existsDownloadsImages.Count > 1 ? "存在 " + existsDownloadsImages.Count + " 个未下载文件，点击“下载”继续" : "存在 " + existsDownloadsImages.Count + " 个未下载文件，点击“下载”继续"));
                                f.SetFileName(MCCommon.ConvertTimeStampToLongFileName(mMessage.Media.Images[0].TimeStamp));
                            }
                            else
                            {
                                // When everything is downloaded, the dialog opens in the first
                                // image's folder with its file name. For example, C:\data\a.jpg
                                // gives folder C:\data and name a.jpg, split at the last
                                // backslash.
                                string sLocalPath = mMessage.Media.Images[0].LocalPath;
                                f.SetTitle("全部文件已下载，点击“另存为”");
                                f.SetDefaultFolder(sLocalPath.Substring(0, sLocalPath.LastIndexOf(@"\")));
                                f.SetFolder(sLocalPath.Substring(0, sLocalPath.LastIndexOf(@"\")));
                                f.SetFileName(sLocalPath.Substring(sLocalPath.LastIndexOf(@"\") + 1));
                            }
                        }
                        // IntPtr.Zero shows the dialog with no owner window.
                        f.Show(IntPtr.Zero);
                        break;
                    }
                case MCMessageTypeStatus.VIDEO://视频
                    {
                        // Same flow as the image case, but using Videos and an *.mp4 filter. The
                        // suggested name for undownloaded videos gets ".mp4" appended.
                        OpenFileExplorer initF = new OpenFileExplorer();
                        IFileDialogEvents ss = initF as IFileDialogEvents;
                        IFileOpenDialog f = (IFileOpenDialog)(new FileOpenDialog());
                        initF.Data = mMessage;
                        initF.FrameWork = mccmMessage.CoreParameter.DelegateFrameWork;
                        initF.TransmitFinish = mccmMessage.CoreParameter.DelegateTransmitFinish;
                        f.Advise(ss, out mccmMessage.CoreParameter.EventCookie);
                        f.SetFileTypes(1, new COMDLG_FILTERSPEC[] { new COMDLG_FILTERSPEC { pszName = "MP4", pszSpec = "*.mp4" } });
                        if (mMessage.Media.Videos.Count > 0)
                        {
                            List<int> existsDownloadsImages = new List<int>();
                            int index = 0;
                            mMessage.Media.Videos.ForEach(video =>
                            {
                                if (!video.Download)
                                {
                                    existsDownloadsImages.Add(index);
                                    index += 1;
                                }
                            });
                            if (existsDownloadsImages.Count > 0)
                            {
                                f.SetTitle((existsDownloadsImages.Count > 1 ? "存在" + existsDownloadsImages.Count + "个未下载文件，点击“下载”继续" : "存在" + existsDownloadsImages.Count + "个未下载文件，点击“下载”继续"));
                                f.SetFileName(MCCommon.ConvertTimeStampToLongFileName(mMessage.Media.Videos[0].TimeStamp) + ".mp4");
                            }
                            else
                            {
                                string sLocalPath = mMessage.Media.Videos[0].LocalPath;
                                f.SetTitle("全部文件已下载，点击“另存为”");
                                f.SetDefaultFolder(sLocalPath.Substring(0, sLocalPath.LastIndexOf(@"\")));
                                f.SetFolder(sLocalPath.Substring(0, sLocalPath.LastIndexOf(@"\")));
                                f.SetFileName(sLocalPath.Substring(sLocalPath.LastIndexOf(@"\") + 1));
                            }
                        }
                        f.Show(IntPtr.Zero);
                        break;
                    }
                case MCMessageTypeStatus.FILE://文件
                    {
                        OpenFileExplorer initF = new OpenFileExplorer();
                        IFileDialogEvents ss = initF as IFileDialogEvents;
                        IFileOpenDialog f = (IFileOpenDialog)(new FileOpenDialog());
                        initF.Data = mMessage;
                        initF.FrameWork = mccmMessage.CoreParameter.DelegateFrameWork;
                        initF.TransmitFinish = mccmMessage.CoreParameter.DelegateTransmitFinish;
                        f.Advise(ss, out mccmMessage.CoreParameter.EventCookie);
                        if (mMessage.Media.Files.Count > 0)
                        {
                            // Only the first file is examined. TRANSMIT_SUCCESS counts as
                            // downloaded and points the dialog at its local path; any other state
                            // offers a download instead.
                            if (mMessage.Media.Files[0].State == MailChatControl.Transmit.TransmitState.TRANSMIT_SUCCESS)
                            {
                                string sLocalPath = mMessage.Media.Files[0].LocalPath;
                                f.SetTitle("文件已下载，点击“另存为”");
                                f.SetDefaultFolder(sLocalPath.Substring(0, sLocalPath.LastIndexOf(@"\")));
                                f.SetFolder(sLocalPath.Substring(0, sLocalPath.LastIndexOf(@"\")));
                                f.SetFileName(sLocalPath.Substring(sLocalPath.LastIndexOf(@"\") + 1));
                            }
                            else
                            {
                                f.SetTitle("未下载文件，点击“下载”继续");
                                // The extension is the text after the last dot. "a.b.pdf" gives
                                // "pdf", while a name with no dot gives "", which makes the filter
                                // "*." and the suggested name end in ".".
                                string[] temp = mMessage.Media.Files[0].Name.Split('.');
                                String type = temp.Length > 1 ? temp[temp.Length - 1] : "";
                                // Unlike the image and video cases, the type filter is set only
                                // when the file is not yet downloaded.
                                f.SetFileTypes(1, new COMDLG_FILTERSPEC[] { new COMDLG_FILTERSPEC { pszName = type, pszSpec = "*." + type } });
                                f.SetFileName(MCCommon.ConvertTimeStampToLongFileName(mMessage.Media.Files[0].TimeStamp) + "." + type);
                            }
                        }
                        f.Show(IntPtr.Zero);
                        break;
                    }
                case MCMessageTypeStatus.CARD://名片
                    {
                        WinCardDetail fmDialog = new WinCardDetail();
                        fmDialog.Card = MCCommon.Clone(mMessage.Media.card);
                        // ShowDialog blocks until the card window closes.
                        fmDialog.ShowDialog();
                        break;
                    }
                case MCMessageTypeStatus.LINK://链接
                    {
                        // Nothing is opened here. The notifier receives MEDIA_LINK together with
                        // the whole message.
                        Listener.Is().notifyMessage(MailChatNotifyListener.MessageStatus.MEDIA_LINK, mMessage);
                        break;
                    }
            }
        }
        void Refresh()
        {
            if (mMessage == null)
            {
                return;
            }
            // Assigned through the property, not the field, so the corner shape follows the
            // message's sender side.
            FromOneself = mMessage.FromOneself;
            switch (mMessage.MessageType)
            {
                case MCMessageTypeStatus.CONFERENCERECORD://会议
                    {
                        // A conference record shows its name as the title and its time as the
                        // text, with the rich text box and footer hidden.
                        myTitle.Text = mMessage.Media.ConferenceRecord.ConferenceName;
                        myMediaText.Text = mMessage.Media.ConferenceRecord.ConferenceTime;
                        myRichTextBox.Visibility = Visibility.Hidden;
                        myFooter.Visibility = Visibility.Hidden;
                        myMediaText.Visibility = Visibility.Visible;
                        break;
                    }
                case MCMessageTypeStatus.IMAGE://图片
                    {
                        if (mMessage.Media.Images.Count > 0)
                        {
                            // Only the first image is displayed, scaled uniformly. FromOneself is
                            // passed as the showLoading flag.
                            LoadImage(mMessage.FromOneself, myPIC, mMessage.Media.Images[0].LocalPath, Stretch.Uniform);
                        }
                        break;
                    }
                case MCMessageTypeStatus.VIDEO://视频
                    {
                        // The title grid is made visible even when there is no video. The banner
                        // shows the first video's cover, stretched to fill.
                        gdTitle.Visibility = Visibility.Visible;
                        if (mMessage.Media.Videos.Count > 0)
                        {
                            LoadImage(mMessage.FromOneself, myBanner, mMessage.Media.Videos[0].Cover.LocalPath, Stretch.Fill);
                        }
                        break;
                    }
                case MCMessageTypeStatus.FILE://文件
                    {
                        // Carriage returns are removed from the file name before it is displayed.
                        myTitle.Text = mMessage.Media.Files[0].Name.Replace("\r", "");
                        // A completed transfer shows its formatted total size. Otherwise the text
                        // is looked up in OSSConfig.MULTI_UPLOAD_CHUNKSIZESTRING, indexed by the
                        // file's ChunkSize.
                        myMediaText.Text = mMessage.Media.Files[0].State == MailChatControl.Transmit.TransmitState.TRANSMIT_SUCCESS ? ConvertBytesSize(mMessage.Media.Files[0].Size) : OSSConfig.MULTI_UPLOAD_CHUNKSIZESTRING[mMessage.Media.Files[0].ChunkSize];
                        this.myBanner.Visibility = Visibility.Hidden;
                        this.myPIC.Visibility = Visibility.Hidden;
                        myRichTextBox.Visibility = Visibility.Hidden;
                        myFooter.Visibility = Visibility.Hidden;
                        myMediaText.Visibility = Visibility.Visible;
                        gdTitle.Visibility = Visibility.Visible;
                        break;
                    }
                case MCMessageTypeStatus.CARD://名片
                    {
                        mySourceName.Text = mMessage.Media.card.Name.Replace("\r", "");
                        System.Windows.Documents.FlowDocument document = new System.Windows.Documents.FlowDocument();
                        // The line height is taken from the third entry of mccmMessage.FontSize.
                        document.LineHeight = mccmMessage.FontSize[2] * 1.0d;
                        System.Windows.Documents.Paragraph paragraph = new System.Windows.Documents.Paragraph();
                        // The card body shows the first email address, or an empty run when the
                        // card has none. The title is fixed text.
                        paragraph.Inlines.Add(new System.Windows.Documents.Run(mMessage.Media.card.Emails.Count > 0 ? mMessage.Media.card.Emails[0].Email : ""));
                        document.Blocks.Add(paragraph);
                        myRichTextBox.Document = document;
                        myRichTextBox.Visibility = Visibility.Visible;
                        myFooter.Visibility = Visibility.Hidden;
                        myMediaText.Visibility = Visibility.Hidden;
                        gdTitle.Visibility = Visibility.Visible;
                        myTitle.Text = "个人名片";
                        break;
                    }
                case MCMessageTypeStatus.LINK://链接
                    {
                        mySourceName.Text = mMessage.Media.Link.Name.Replace("\r", "");
                        System.Windows.Documents.FlowDocument document = new System.Windows.Documents.FlowDocument();
                        document.LineHeight = mccmMessage.FontSize[2] * 1.0d;
                        System.Windows.Documents.Paragraph paragraph = new System.Windows.Documents.Paragraph();
                        // The link body shows the domain, the source line shows the link name, and
                        // the title shows the link title.
                        paragraph.Inlines.Add(new System.Windows.Documents.Run(mMessage.Media.Link.Domain));
                        document.Blocks.Add(paragraph);
                        myRichTextBox.Document = document;
                        myRichTextBox.Visibility = Visibility.Visible;
                        myFooter.Visibility = Visibility.Hidden;
                        myMediaText.Visibility = Visibility.Hidden;
                        gdTitle.Visibility = Visibility.Visible;
                        myTitle.Text = mMessage.Media.Link.Title;
                        break;
                    }
                // Any other type leaves every control as it was.
                default:
                    {
                        break;
                    }
            }
        }
        void LoadImage(bool showLoading, ImageMC img, String url, Stretch mStretch)
        {
            // A null path reaches ImageMC.Show as "" through CheckUrl. Rect.Empty is passed as the
            // rectangle argument.
            img.Show(showLoading, Rect.Empty, CheckUrl(url), mStretch);
        }
        void CheckImage(bool showLoading, ImageMC img, String url, Stretch mStretch)
        {
            img.Show(showLoading, Rect.Empty, CheckUrl(url), mStretch);
        }
        String CheckUrl(String src)
        {
            // Turns null into "", so the image loader receives a string in both cases.
            if (src == null || src.Length == 0)
            {
                return "";
            }
            return src;
        }
        /// <summary>
        /// 大小的文字
        /// </summary>
        static string ConvertBytesSize(long lonBytes)
        {
            // Formatting is delegated entirely to MCCommon.ConvertBytesSize.
            return MCCommon.ConvertBytesSize(lonBytes);
        }
        #region https
        /// <summary>
        /// Has the RemoteCertificateValidationCallback signature. It returns true only when errors
        /// is SslPolicyErrors.None.
        /// </summary>
        public static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            return errors == SslPolicyErrors.None;
        }
        #endregion
    }
}
