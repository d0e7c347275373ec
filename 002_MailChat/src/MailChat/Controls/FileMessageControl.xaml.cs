/*
 * A WPF message control for a file attachment. It lets the user start or cancel an upload or a
 * download, open the downloaded file, show it in Explorer, save a copy, or view a picture.
 * mMessage holds the upload and download MCFile pair, and mData holds the MCFile being shown. When
 * the data context changes, the base class calls RemoveOldDataContext and SetNewDataContext. These
 * detach and attach the PropertyChanged handler and set the button and progress-bar visibility. A
 * mouse-down arms the control, and a later mouse-up on a non-ignored element runs
 * ClickUserControl.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Threading;
using System.IO;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// FileMessageControl.xaml 的交互逻辑
    /// </summary>
    public partial class FileMessageControl : UserControlMC
    {
        /// <summary>
        /// Arms the click action: set on a qualifying mouse-down, and cleared after each qualifying
        /// mouse-up. It starts true, so the first mouse-up can act even with no matching mouse-down
        /// on the control.
        /// </summary>
        private bool mMouseDownOpen;

        private MCMessageFile mMessage;

        /// <summary>
        /// The MCFile being displayed. It is written by the Message setter, the Data setter and
        /// SetNewDataContext, and whichever ran last wins.
        /// </summary>
        private MCFile mData;

        public bool MouseDownOpen
        {
            get { return this.mMouseDownOpen; }
            set { this.mMouseDownOpen = value; }
        }

        public event EventHandler Menu;

        public FileMessageControl()
        {
            this.MouseDownOpen = true;

            InitializeComponent();
        }

        private void MCFile_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // PropertyChanged may be raised on a thread other than the UI thread. BeginInvoke
            // queues RefreshState on this control's dispatcher, which owns txtState, and returns
            // without waiting.
            this.Dispatcher.BeginInvoke(new Action(this.RefreshState));
        }

        private void btnUpload_Click(object sender, RoutedEventArgs e)
        {
            // Switches the buttons to the in-progress layout before the transfer starts, so Cancel
            // is already visible.
            this.UploadIng();

            this.mMessage.Upload.Start();
        }

        private void btnDownload_Click(object sender, RoutedEventArgs e)
        {
            this.DownloadIng();

            this.mMessage.Download.Start();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancels whichever transfers exist; when both are non-null, both are cancelled.
            if (this.mMessage.Upload != null) this.mMessage.Upload.Cancel();

            if (this.mMessage.Download != null) this.mMessage.Download.Cancel();
        }

        private void btnMenu_Click(object sender, RoutedEventArgs e)
        {
            if (this.Menu != null) 
            {
                // The control itself is passed as sender, so a listener can tell which message's
                // menu was clicked.
                this.Menu(this,new EventArgs());
            }
        }

        private void UserControl_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.OriginalSource != null)
            {
                // Presses on the progress bar, on a text Run or on a button do not arm the click,
                // so those elements keep their own behaviour.
                if (e.OriginalSource is System.Windows.Controls.ProgressBar ||
                    e.OriginalSource is System.Windows.Documents.Run ||
                    e.OriginalSource is Button)
                {
                    return;
                }
            }
            // Re-arms even if it is already true; the matching mouse-up reads and clears this
            // flag.
            this.mMouseDownOpen = true;


        }

        private void ClickUserControl()
        {
            // Upload state picks the action: Prepare starts the upload, null and Success do
            // nothing, and any other state goes to the download path below.
            if (this.Message.Upload == null)
            {
                

            }
            else if (this.Message.Upload.State == MCFileState.Prepare)
            {
                this.UploadIng();

                this.mMessage.Upload.Start();
            }
            else if (this.Message.Upload.State == MCFileState.Success)
            {
                

            }
            else
            {
                if (this.Message.Download == null)
                {
                    // Creates a download on first use from the upload's attachment, then copies
                    // the upload's remaining settings with CopyTo.
                    this.Message.Download = new MCFile();
                    this.Message.Download.Attach = this.Message.Upload.Attach;
                    this.Message.Upload.CopyTo(this.Message.Download);
                }

                if (this.Message.Download.State == MCFileState.Prepare)
                {
                    this.DownloadIng();

                    this.mMessage.Download.Start();
                }
                else if (this.Message.Download.State == MCFileState.Success)
                {
                    string strCache = this.Message.Download.Attach.Cache;

                    // Only cached files whose name counts as a picture open in the built-in
                    // viewer, and only if the file exists on disk. For example, with a Success
                    // download cached as photo.jpg, an MCImageBrowse window opens owned by this
                    // control's window.
                    if (MCEntity.Photo.IsPictureFileName(Path.GetFileName(strCache)))
                    {
                        if (System.IO.File.Exists(strCache))
                        {
                            MailChatControl.MCImageBrowse wPicture = new MailChatControl.MCImageBrowse();
                            wPicture.FilePath = strCache;
                            wPicture.Owner = System.Windows.Window.GetWindow(this);
                            wPicture.Show();
                        }
                    }
                }
            }
        }

        private void UserControl_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.OriginalSource != null)
            {
                // Mouse-up also ignores TextBlock sources. An early return leaves mMouseDownOpen
                // unchanged, so it stays armed.
                if (e.OriginalSource is System.Windows.Controls.ProgressBar ||
                    e.OriginalSource is System.Windows.Documents.Run ||
                    e.OriginalSource is Button||
                    e.OriginalSource is TextBlock)
                {
                    return;
                }
            }

            // Acts only when a qualifying mouse-down armed the flag, then disarms it so one press
            // gives one action.
            if (this.mMouseDownOpen) this.ClickUserControl();
            this.mMouseDownOpen = false;
        }

        private void txtOpen_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        private void txtDirectory_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        private void txtSavaAs_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        private void txtOpen_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Opening needs a finished download whose cached file still exists; otherwise the
            // click does nothing.
            if (this.mMessage.Download != null &&
                this.mMessage.Download.State == MCFileState.Success)
            {
                if (File.Exists(this.mMessage.Download.Attach.Cache))
                {
                    System.Diagnostics.Process process = new System.Diagnostics.Process();
                    process.StartInfo.FileName = this.mMessage.Download.Attach.Cache;
                    // Shell execute opens the cached file with the program associated with its
                    // type. Close then releases this Process object, not the launched program.
                    process.StartInfo.UseShellExecute = true;
                    process.Start();
                    process.Close();
                }
            }
        }

        private void txtDirectory_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.mMessage.Download != null &&
                this.mMessage.Download.State == MCFileState.Success)
            {
                if (File.Exists(this.mMessage.Download.Attach.Cache))
                {
                    System.Diagnostics.Process process = new System.Diagnostics.Process();
                    process.StartInfo.FileName = "explorer";
                    // explorer's /select switch opens the folder with the file highlighted. The
                    // path is quoted so that spaces in it do not split the argument.
                    process.StartInfo.Arguments = "/select,\"" + this.mMessage.Download.Attach.Cache + "\"";
                    process.Start();
                    process.Close();
                }
            }
        }

        private void txtSavaAs_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            SavaAs();
        }

        private void SavaAs()
        {
            // Save As needs a successful download with its cached copy still on disk; otherwise no
            // dialog is shown.
            if (this.Message.Download != null &&
                this.Message.Download.State == MCFileState.Success &&
                System.IO.File.Exists(this.Message.Download.Attach.Cache))
            {
                Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                saveFileDialog.Title = "另存为";
                saveFileDialog.InitialDirectory = System.AppDomain.CurrentDomain.BaseDirectory;
                // The suggested name is the attachment's original file name, not the cache name.
                saveFileDialog.FileName = System.IO.Path.GetFileName(this.Message.Download.Attach.Name);
                if (saveFileDialog.ShowDialog() == true)
                {
                    // The extensions are compared as exact strings, dot included. For example,
                    // saving "report.pdf" as "copy.pdf" copies the file, while "copy.txt" or
                    // "copy.PDF" shows the message instead.
                    if (Path.GetExtension(this.Message.Download.Attach.Name) ==
                        Path.GetExtension(saveFileDialog.FileName))
                    {
                        // overwrite is true, so an existing file at the chosen path is replaced by
                        // the cached copy.
                        System.IO.File.Copy(this.Message.Download.Attach.Cache, saveFileDialog.FileName, true);
                    }
                    else
                    {
                        MessageBox.Show("不能修改源文件扩展名。");
                    }
                }
            }
        }

        public MCMessageFile Message
        {
            get
            {
                return this.mMessage;
            }
            set
            {
                this.mMessage = value;
                // value must not be null. The displayed file is the upload when one exists, and
                // the download otherwise.
                this.mData = this.mMessage.Upload == null ? this.mMessage.Download : this.mMessage.Upload;
            }
        }

        public MCFile Data
        {
            get
            {
                return this.mData;
            }
            set
            {
                this.mData = value;
            }
        }


        protected override void RemoveOldDataContext(object objOld)
        {
            // Detaches from the previous MCFile so its later changes no longer queue RefreshState
            // on this control.
            if (objOld != null)
            {
                if (objOld is MCFile)
                {
                    (objOld as MCFile).PropertyChanged -= MCFile_PropertyChanged;
                }
            }

            base.RemoveOldDataContext(objOld);
        }

        protected override void SetNewDataContext()
        {
            if (this.DataContext != null)
            {
                if (this.DataContext is MCFile)
                {
                    this.mData = this.DataContext as MCFile;
                    // The icon path is the attachment extension plus ".png" inside
                    // EmoticonHelp.Library. For example, "a.pdf" gives Library combined with
                    // ".pdf.png".
                    this.ibFileType.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(System.IO.Path.Combine(EmoticonHelp.Library, System.IO.Path.GetExtension(this.mData.Attach.Name) + ".png"), UriKind.RelativeOrAbsolute));

                    // The upload layout is applied first and the download layout second. Both
                    // touch btnCancel and pbProgress, so the download state decides those two. For
                    // example, a failed upload with a Prepare download ends with Cancel visible.
                    if (this.mData.Attach.Upload == null)
                    {
                        this.NoUpload();
                    }
                    else if (this.mData.Attach.Upload.State == MCFileState.Prepare)
                    {
                        this.UploadIng();
                    }
                    else if (this.mData.Attach.Upload.State == MCFileState.Success)
                    {
                        this.UploadSucceed();
                    }
                    else
                    {
                        this.UploadFailure();
                    }

                    if (this.mData.Attach.Download == null)
                    {
                        this.NoDownload();
                    }
                    else if (this.mData.Attach.Download.State == MCFileState.Prepare)
                    {
                        this.DownloadIng();
                    }
                    else if (this.mData.Attach.Download.State == MCFileState.Success)
                    {
                        this.DownloadSucceed();
                    }
                    else
                    {
                        this.DownloadFailure();
                    }

                    // Subscribes only after the layout is set, and only when the new context is an
                    // MCFile.
                    this.mData.PropertyChanged += MCFile_PropertyChanged;
                }
            }

            base.SetNewDataContext();
        }

        protected override void RefreshDataContext()
        {
            base.RefreshDataContext();
        }

        /// <summary>
        /// Of the layout helpers, only NoUpload and NoDownload reset the progress value to 0. The
        /// other helpers change visibility only.
        /// </summary>
        private void NoUpload()
        {
            this.btnUpload.Visibility = Visibility.Collapsed;
            this.btnCancel.Visibility = Visibility.Collapsed;
            this.pbProgress.Visibility = Visibility.Collapsed;
            this.pbProgress.Value = 0;
        }
        private void UploadIng()
        {
            this.btnUpload.Visibility = Visibility.Collapsed;
            this.btnCancel.Visibility = Visibility.Visible;
            this.pbProgress.Visibility = Visibility.Visible;
        }
        private void UploadSucceed()
        {
            this.btnUpload.Visibility = Visibility.Collapsed;
            this.btnCancel.Visibility = Visibility.Collapsed;
            this.pbProgress.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// A failed transfer shows the retry button and keeps the progress bar visible, with Cancel
        /// hidden.
        /// </summary>
        private void UploadFailure()
        {
            this.btnUpload.Visibility = Visibility.Visible;
            this.btnCancel.Visibility = Visibility.Collapsed;
            this.pbProgress.Visibility = Visibility.Visible;
        }

        private void NoDownload()
        {
            this.btnDownload.Visibility = Visibility.Collapsed;
            this.btnCancel.Visibility = Visibility.Collapsed;
            this.pbProgress.Visibility = Visibility.Collapsed;
            this.pbProgress.Value = 0;
        }
        private void DownloadIng()
        {
            this.btnDownload.Visibility = Visibility.Collapsed;
            this.btnCancel.Visibility = Visibility.Visible;
            this.pbProgress.Visibility = Visibility.Visible;
        }
        private void DownloadSucceed()
        {
            this.btnDownload.Visibility = Visibility.Collapsed;
            this.btnCancel.Visibility = Visibility.Collapsed;
            this.pbProgress.Visibility = Visibility.Collapsed;
        }
        private void DownloadFailure()
        {
            this.btnDownload.Visibility = Visibility.Visible;
            this.btnCancel.Visibility = Visibility.Collapsed;
            this.pbProgress.Visibility = Visibility.Visible;
        }

        private void RefreshState()
        {
            MCFile data = this.Data;

            // Nothing to show until a Message, Data or MCFile data context has been set.
            if (data == null) return;

            // Shows the state's ToString text, which for an enum is its member name.
            this.txtState.Text = data.State.ToString();
        }
    }
}
