/*
 * Shows a modal message dialog whose buttons are built at run time from a list of button kinds,
 * and returns the kind the user pressed. Each static ShowMessage overload creates a new window,
 * sets the message text, and appends one MessageBoxWindowItem for each recognised list entry, in
 * list order. It then presets Result to Cancel and blocks in ShowDialog until a click handler or
 * the close button shuts the window. The click handlers store their own kind in Result before
 * closing, so Result is the value handed back. Closing any other way leaves the Cancel preset, and
 * Default only decides whether a handler also sets DialogResult.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace MailChat
{
    /// <summary>
    ///  消息框窗口
    /// </summary>
    public partial class MessageBoxWindow : WindowMC
    {
        /// <summary>
        /// Backing field for Default; every ShowMessage overload assigns it before ShowDialog,
        /// using Cancel when the caller passes no default.
        /// </summary>
        private MCMessageBoxButton mDefault;
        /// <summary>
        /// 默认选择
        /// </summary>
        public MCMessageBoxButton Default
        {
            get { return mDefault; }
            set { mDefault = value; }
        }

        /// <summary>
        /// 结果
        /// </summary>
        private MCMessageBoxButton mResult;

        /// <summary>
        /// 结果
        /// </summary>
        public MCMessageBoxButton Result
        {
            get { return mResult; }
            set { mResult = value; }
        }


        public MessageBoxWindow()
        {
            // Builds the XAML-declared parts, including lblMessage and spButton, which the static
            // helpers fill; it must run before those fields are touched.
            InitializeComponent();
        }

        /// <summary>
        /// Shows the dialog with no owner and with Cancel as Default. A null listButton throws at
        /// listButton.Count. An empty list gives a dialog with no generated buttons, which can
        /// still be dismissed with the close button and then returns Cancel.
        /// </summary>
        public static MCMessageBoxButton ShowMessage(List<MCMessageBoxButton> listButton, string strMessage)
        {
            MessageBoxWindow mbwWindow = new MessageBoxWindow();
            mbwWindow.lblMessage.Text = strMessage;

            // The if statements are not chained with else, but each entry matches at most one
            // kind, so each entry adds at most one button. Duplicates add duplicate buttons, and
            // values other than these six add nothing. For example, {Yes, No, Yes} gives three
            // buttons: Yes, No, Yes.
            for (int i = 0; i < listButton.Count; i++)
            {
                if (listButton[i] == MCMessageBoxButton.OK)
                {
                    mbwWindow.AddOk();
                }
                if (listButton[i] == MCMessageBoxButton.Cancel)
                {
                    mbwWindow.AddCancel();
                }
                if (listButton[i] == MCMessageBoxButton.Yes)
                {
                    mbwWindow.AddYes();
                }
                if (listButton[i] == MCMessageBoxButton.No)
                {
                    mbwWindow.AddNo();
                }
                if (listButton[i] == MCMessageBoxButton.Retry)
                {
                    mbwWindow.AddRetry();
                }
                if (listButton[i] == MCMessageBoxButton.Feedback)
                {
                    mbwWindow.AddFeedback();
                }
            }

            // Preset so that closing through btnClose, which never touches Result, reports Cancel;
            // it must be set before ShowDialog because that call blocks until the window closes.
            mbwWindow.Result = MCMessageBoxButton.Cancel;
            mbwWindow.Default = MCMessageBoxButton.Cancel;
            // The bool? returned by ShowDialog is discarded; the outcome is read from Result after
            // the window has closed.
            mbwWindow.ShowDialog();

            return mbwWindow.Result;
        }

        /// <summary>
        /// Same as the first overload except that Default comes from mbrDefault. Only DialogResult
        /// depends on Default, and this method discards it, so the returned value does not depend
        /// on mbrDefault.
        /// </summary>
        public static MCMessageBoxButton ShowMessage(List<MCMessageBoxButton> listButton, string strMessage,
            MCMessageBoxButton mbrDefault)
        {
            MessageBoxWindow mbwWindow = new MessageBoxWindow();
            mbwWindow.lblMessage.Text = strMessage;

            for (int i = 0; i < listButton.Count; i++)
            {
                if (listButton[i] == MCMessageBoxButton.OK)
                {
                    mbwWindow.AddOk();
                }
                if (listButton[i] == MCMessageBoxButton.Cancel)
                {
                    mbwWindow.AddCancel();
                }
                if (listButton[i] == MCMessageBoxButton.Yes)
                {
                    mbwWindow.AddYes();
                }
                if (listButton[i] == MCMessageBoxButton.No)
                {
                    mbwWindow.AddNo();
                }
                if (listButton[i] == MCMessageBoxButton.Retry)
                {
                    mbwWindow.AddRetry();
                }
                if (listButton[i] == MCMessageBoxButton.Feedback)
                {
                    mbwWindow.AddFeedback();
                }
            }

            mbwWindow.Result = MCMessageBoxButton.Cancel;
            mbwWindow.Default = mbrDefault;
            mbwWindow.ShowDialog();

            return mbwWindow.Result;
        }

        public static MCMessageBoxButton ShowMessage(Window wdParent, List<MCMessageBoxButton> listButton,
            string strMessage)
        {
            MessageBoxWindow mbwWindow = new MessageBoxWindow();
            // Setting Owner before ShowDialog ties the dialog to wdParent, so it stays above that
            // window and is minimised with it.
            mbwWindow.Owner = wdParent;
            mbwWindow.lblMessage.Text = strMessage;

            for (int i = 0; i < listButton.Count; i++)
            {
                if (listButton[i] == MCMessageBoxButton.OK)
                {
                    mbwWindow.AddOk();
                }
                if (listButton[i] == MCMessageBoxButton.Cancel)
                {
                    mbwWindow.AddCancel();
                }
                if (listButton[i] == MCMessageBoxButton.Yes)
                {
                    mbwWindow.AddYes();
                }
                if (listButton[i] == MCMessageBoxButton.No)
                {
                    mbwWindow.AddNo();
                }
                if (listButton[i] == MCMessageBoxButton.Retry)
                {
                    mbwWindow.AddRetry();
                }
                if (listButton[i] == MCMessageBoxButton.Feedback)
                {
                    mbwWindow.AddFeedback();
                }
            }

            mbwWindow.Result = MCMessageBoxButton.Cancel;
            mbwWindow.Default = MCMessageBoxButton.Cancel;
            mbwWindow.ShowDialog();

            return mbwWindow.Result;
        }

        /// <summary>
        /// Combines the owner of the previous overload with a caller-chosen Default.
        /// </summary>
        public static MCMessageBoxButton ShowMessage(Window wdParent, List<MCMessageBoxButton> listButton,
            string strMessage, MCMessageBoxButton mbrDefault)
        {
            MessageBoxWindow mbwWindow = new MessageBoxWindow();
            mbwWindow.Owner = wdParent;
            mbwWindow.lblMessage.Text = strMessage;

            for (int i = 0; i < listButton.Count; i++)
            {
                if (listButton[i] == MCMessageBoxButton.OK)
                {
                    mbwWindow.AddOk();
                }
                if (listButton[i] == MCMessageBoxButton.Cancel)
                {
                    mbwWindow.AddCancel();
                }
                if (listButton[i] == MCMessageBoxButton.Yes)
                {
                    mbwWindow.AddYes();
                }
                if (listButton[i] == MCMessageBoxButton.No)
                {
                    mbwWindow.AddNo();
                }
                if (listButton[i] == MCMessageBoxButton.Retry)
                {
                    mbwWindow.AddRetry();
                }
                if (listButton[i] == MCMessageBoxButton.Feedback)
                {
                    mbwWindow.AddFeedback();
                }
            }

            mbwWindow.Result = MCMessageBoxButton.Cancel;
            mbwWindow.Default = mbrDefault;
            mbwWindow.ShowDialog();

            return mbwWindow.Result;
        }


        /// <summary>
        /// Appends an OK button to spButton, built from an embedded icon, a label and BtnOk_Click;
        /// buttons appear in the order these Add methods are called. The icon is loaded by its full
        /// manifest resource name, so renaming or moving the .ico file changes the name this string
        /// must match.
        /// </summary>
        private void AddOk()
        {
            this.spButton.Children.Add(
                new MessageBoxWindowItem(new Icon(GetType().Assembly.GetManifestResourceStream("MailChat.Resources.回复.ico")),
                    "确定", new RoutedEventHandler(BtnOk_Click)));
        }

        /// <summary>
        /// Cancel and No share one icon; OK, Yes, Retry and Feedback share the other.
        /// </summary>
        private void AddCancel()
        {
            this.spButton.Children.Add(
                new MailChat.MessageBoxWindowItem(new Icon(GetType().Assembly.GetManifestResourceStream("MailChat.Resources.取消回复.ico")),
                    "取消", new RoutedEventHandler(BtnCancel_Click)));
        }

        private void AddYes()
        {
            this.spButton.Children.Add(
                new MailChat.MessageBoxWindowItem(new Icon(GetType().Assembly.GetManifestResourceStream("MailChat.Resources.回复.ico")),
                    "是", new RoutedEventHandler(BtnYes_Click)));
        }

        private void AddNo()
        {
            this.spButton.Children.Add(
                new MailChat.MessageBoxWindowItem(new Icon(GetType().Assembly.GetManifestResourceStream("MailChat.Resources.取消回复.ico")),
                    "否", new RoutedEventHandler(BtnNo_Click)));
        }

        private void AddRetry()
        {
            this.spButton.Children.Add(
                new MailChat.MessageBoxWindowItem(new Icon(GetType().Assembly.GetManifestResourceStream("MailChat.Resources.回复.ico")),
                    "重试", new RoutedEventHandler(BtnRetry_Click)));
        }

        private void AddFeedback()
        {
            this.spButton.Children.Add(
                new MailChat.MessageBoxWindowItem(new Icon(GetType().Assembly.GetManifestResourceStream("MailChat.Resources.回复.ico")),
                    "参与反馈", new RoutedEventHandler(BtnFeedback_Click)));
        }

        /// <summary>
        /// Pattern shared by the result handlers: record the kind in Result, then close. When the
        /// kind equals Default, DialogResult is also set to true first. The static helpers ignore
        /// what ShowDialog reports, so this does not change the value they return.
        /// </summary>
        private void BtnNo_Click(object sender, RoutedEventArgs e)
        {
            Result = MCMessageBoxButton.No;
            if (Default == MCMessageBoxButton.No)
            {
                this.DialogResult = true;
            }
            this.Close();
        }

        private void BtnYes_Click(object sender, RoutedEventArgs e)
        {
            Result = MCMessageBoxButton.Yes;
            if (Default == MCMessageBoxButton.Yes)
            {
                this.DialogResult = true;
            }
            this.Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Result = MCMessageBoxButton.Cancel;
            if (Default == MCMessageBoxButton.Cancel)
            {
                this.DialogResult = true;
            }
            this.Close();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            Result = MCMessageBoxButton.OK;
            if (Default == MCMessageBoxButton.OK)
            {
                this.DialogResult = true;
            }
            this.Close();
        }

        private void BtnRetry_Click(object sender, RoutedEventArgs e)
        {
            Result = MCMessageBoxButton.Retry;
            if (Default == MCMessageBoxButton.Retry)
            {
                this.DialogResult = true;
            }
            this.Close();
        }

        /// <summary>
        /// Unlike the other handlers, a matching Default sets DialogResult to false rather than
        /// true; Result is Feedback either way.
        /// </summary>
        private void BtnFeedback_Click(object sender, RoutedEventArgs e)
        {
            Result = MCMessageBoxButton.Feedback;
            if (Default == MCMessageBoxButton.Feedback)
            {
                this.DialogResult = false;
            }
            this.Close();
        }

        /// <summary>
        /// The close button leaves Result at the Cancel value preset by ShowMessage, since no
        /// result handler has run.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Lets the window be dragged by pressing on any area that raises MouseDown here. DragMove
        /// throws if the left button is not down, hence the check.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }


    }
}
