/*
 * Hosts one chat row and builds child views inside gdMain for the bound MCMessage. The possible
 * views are a grey hint pill, a ComplexMessageControl, a group-notice box, an optional
 * LinkMessageControl, and a status line for pending background work. The hint, complex, notice and
 * link views are created only when their field is null and removed and nulled when hidden.
 * SetNewDataContext subscribes to PropertyChanged. Every change except IsSelected re-runs
 * RefreshDataContext on the dispatcher; IsSelected only repaints the background.
 * RemoveOldDataContext tears the views down before the next message is bound.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// MessageControl.xaml 的交互逻辑
    /// </summary>
    public partial class MessageControl : UserControlMC
    {
        private StackPanel mHintStackPanel = null;

        private Border mHintBorder = null;

        private TextBlock mHintTextBlock = null;

        /// <summary>
        /// Status line for pending work. It is created on demand by the EditTextBlock getter and
        /// survives removal from the grid; only its text is cleared.
        /// </summary>
        public TextBlock mEditTextBlock = null;

        private ComplexMessageControl mComplexControl = null;
        
        private TextBox mGroupNoticeTextBox = null;

        private RichTextBlock mGroupNoticeRichTextBlock = null;

        private Grid mGroupNoticeGrid = null;

        private Border mGroupNoticeBorder = null;

        private LinkMessageControl mLinkMessageControl = null;

        private MCMessage mMessage = null;

        /// <summary>
        /// 提示的文字
        /// </summary>
        private static readonly Dictionary<string, string> strLocalizing = new Dictionary<string, string>
        {
            { "tbMessageSystem", "：系统消息" },
            { "tbMessagePeopleEnter", "有新成员加入了群聊" }
        };

        public MessageControl()
        {
            InitializeComponent();
        }

        private void ShowHint(string strText)
        {
            // The panel, border and text block are built and added once. Later calls only replace
            // the text.
            if (mHintStackPanel == null)
            {
                mHintStackPanel = new StackPanel();
                mHintStackPanel.Orientation = Orientation.Horizontal;
                mHintStackPanel.CanVerticallyScroll = true;
                mHintStackPanel.Margin = new Thickness(0, 20, 90, 20);
                gdMain.Children.Add(mHintStackPanel);
                mHintBorder = new Border();
                mHintBorder.CornerRadius = new CornerRadius(3);
                mHintBorder.BorderThickness = new Thickness(0);
                mHintBorder.Background = new SolidColorBrush(Color.FromRgb(0xDA, 0xDA, 0xDA));
                mHintBorder.Padding = new Thickness(5, 1, 5, 1);
                mHintStackPanel.Children.Add(mHintBorder);
                mHintTextBlock = new TextBlock();
                mHintBorder.Child = mHintTextBlock;
                mHintTextBlock.FontSize = 10;
                mHintTextBlock.Foreground = new SolidColorBrush(Color.FromRgb(0xF0, 0xF0, 0xF0));
            }

            mHintTextBlock.Text = strText;
        }

        private TextBlock EditTextBlock
        {
            get 
            {
                // Created on first access with the click handler attached once. The same instance
                // is used both for setting text and for testing membership in gdMain.
                if (mEditTextBlock == null)
                {
                    mEditTextBlock = new TextBlock();
                    mEditTextBlock.FontSize = 10;
                    mEditTextBlock.Foreground = new SolidColorBrush(Color.FromRgb(0x9F, 0x9F, 0x9F));
                    mEditTextBlock.MouseLeftButtonDown += (MEditTextBlock_MouseLeftButtonDown);
                }
                return mEditTextBlock;
            }
        }

        private void MEditTextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Message_event_edit(e);
        }
        private void RtbText_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            Message_PreviewMouseRightButtonDown(e);
        }

        /// <summary>
        /// 点了加载提示：重新显示消息
        /// </summary>
        private void Message_event_edit(MouseButtonEventArgs e)
        {
            // Clicking the status line rebuilds the row, which removes the line once no pending
            // flag remains set.
            RefreshDataContext();
        }

        /// <summary>
        /// 右键：消息的菜单（选中的文字为复杂消息中的）
        /// </summary>
        private void Message_PreviewMouseRightButtonDown(MouseButtonEventArgs e)
        {
            // && binds tighter than ||. The method stops when no message is bound, or when the
            // pointer is over the notice rich text, whose own handler shows the menu for that box.
            if (mMessage == null || mGroupNoticeRichTextBlock != null && mGroupNoticeRichTextBlock.IsMouseOver)
            {
                return;
            }
            // Without a complex view the menu gets a null text box, so no selection-based items
            // appear.
            MessageMenu.RichTextBox = mComplexControl?.rtbTextBox;
            MessageMenu.ShowMenu(mMessage);
        }

        private void HideHint()
        {
            // All three references are cleared so that the next ShowHint rebuilds the whole pill.
            gdMain.Children.Remove(mHintStackPanel);
            mHintStackPanel = null;
            mHintBorder = null;
            mHintTextBlock = null;
        }

        public ComplexMessageControl ComplexControl
        {
            get { return mComplexControl; }
            set { mComplexControl = value; }
        }

        private void ShowComplex()
        {
            if (mComplexControl == null)
            {
                // No DataContext is set here, so the child inherits this row's message through WPF
                // DataContext inheritance.
                mComplexControl = new ComplexMessageControl();
                mComplexControl.Margin = new Thickness(0, 20, 10, 20);
                gdMain.Children.Add(mComplexControl);

            }
        }

        private void HideComplex()
        {
            gdMain.Children.Remove(mComplexControl);
            // Nulling the field lets the next ShowComplex create a new instance.
            mComplexControl = null;
        }

        private void ShowGroupNotic(string strNotice)
        {
            // A read-only TextBox and a RichTextBlock share one grid cell and receive the same
            // text. The TextBox is added later, so it is drawn above the rich block.
            if (mGroupNoticeTextBox == null)
            {
                mGroupNoticeTextBox = new TextBox();
                mGroupNoticeTextBox.AcceptsReturn = false;
                mGroupNoticeTextBox.AcceptsTab = false;
                mGroupNoticeTextBox.BorderThickness = new Thickness(0);
                mGroupNoticeTextBox.IsReadOnly = true;
                mGroupNoticeTextBox.Foreground = new SolidColorBrush(Color.FromRgb(0x14, 0xB1, 0x4E));
                mGroupNoticeTextBox.FontFamily = new FontFamily("微软雅黑");

                mGroupNoticeRichTextBlock = new RichTextBlock();
                mGroupNoticeRichTextBlock.PreviewMouseRightButtonDown += this.MGroupNoticeRichTextBlock_PreviewMouseRightButtonDown;

                mGroupNoticeGrid = new Grid();
                mGroupNoticeGrid.Children.Add(mGroupNoticeRichTextBlock);
                mGroupNoticeGrid.Children.Add(mGroupNoticeTextBox);

                mGroupNoticeBorder = new Border();
                mGroupNoticeBorder.CornerRadius = new CornerRadius(3);
                mGroupNoticeBorder.BorderThickness = new Thickness(0);
                mGroupNoticeBorder.Background = new SolidColorBrush(Color.FromRgb(0xDA, 0xDA, 0xDA));
                mGroupNoticeBorder.Padding = new Thickness(5, 3, 5, 3);
                mGroupNoticeBorder.Child = mGroupNoticeGrid;
                gdMain.Children.Add(mGroupNoticeBorder);
            }

            mGroupNoticeTextBox.Text = strNotice;
            Ex.SetText(mGroupNoticeRichTextBlock, strNotice, mMessage);
        }

        private void HideGroupNotic()
        {
            // The whole group is removed through its border, and all four references are cleared.
            // A second call does nothing.
            if (mGroupNoticeBorder != null)
            {
                gdMain.Children.Remove(mGroupNoticeBorder);
                mGroupNoticeRichTextBlock = null;
                mGroupNoticeTextBox = null;
                mGroupNoticeGrid = null;
                mGroupNoticeBorder = null;
            }
        }

        private void MGroupNoticeRichTextBlock_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Hands the menu the notice's inner RichTextBox, so the selection items act on the
            // text selected there.
            MessageMenu.RichTextBox = (System.Windows.Controls.RichTextBox)this.mGroupNoticeRichTextBlock.GetInnerControl();
            MessageMenu.ShowMenu(mMessage);
        }

        private void ShowLink(MCMessageLink mcmlLink)
        {
            // Added once. The control receives the message through the inherited DataContext, not
            // through the parameter.
            if (mLinkMessageControl == null)
            {
                mLinkMessageControl = new LinkMessageControl();
                gdMain.Children.Add(mLinkMessageControl);
            }
        }

        protected override void RemoveOldDataContext(object objOldValue)
        {
            // Tears down every view first, so the next message starts from an empty grid.
            HideHint();
            HideComplex();
            HideGroupNotic();
            gdMain.Children.Remove(mLinkMessageControl);
            mLinkMessageControl = null;
            ((MCMessage)objOldValue).PropertyChanged -= MMessage_PropertyChanged;
        }

        protected override void SetNewDataContext()
        {
            mMessage = ((MCMessage)this.DataContext);
            ((MCMessage)this.DataContext).PropertyChanged += MMessage_PropertyChanged;
            // Your own messages align to the right, others to the left.
            HorizontalAlignment = (mMessage.IsSelf ? HorizontalAlignment.Right : HorizontalAlignment.Left);

            RefreshDataContext();
        }

        protected override void RefreshDataContext()
        {
            // For fake rows: a system or recalled message shows a hint with the sender's name and
            // a suffix, a join event shows the join hint, and any other kind shows the complex
            // view.
            if (mMessage.IsFakeMessage)
            {
                if (mMessage.MessageType == MCMessage.MessageTypeEnum.System || mMessage.MessageStatus == MCMessage.MessageStatusEnum.Delete)
                {
                    HideComplex();
                    ShowHint(mMessage.Sender.DisplayName + (mMessage.MessageStatus == MCMessage.MessageStatusEnum.Delete ? "撤回了一条消息。" : strLocalizing["tbMessageSystem"]));
                }
                else if (mMessage.MessageType == MCMessage.MessageTypeEnum.PeopleEnter)
                {
                    HideComplex();
                    ShowHint(strLocalizing["tbMessagePeopleEnter"]);
                    // The join notice is marked Sent once its hint is shown.
                    mMessage.MessageStatus = MCMessage.MessageStatusEnum.Sent;
                }
                else
                {
                    HideHint();
                    ShowComplex();
                }
            }
            else
            {
                // For real rows, Plain and Rich messages both show the group notice with
                // MessageText; every other type shows the complex view.
                if (mMessage.MessageType == MCMessage.MessageTypeEnum.Plain)
                {
                    HideComplex();
                    ShowGroupNotic(mMessage.MessageText);
                }
                else if (mMessage.MessageType == MCMessage.MessageTypeEnum.Rich)
                {
                    HideComplex();
                    ShowGroupNotic(mMessage.MessageText);
                }
                else
                {
                    HideHint();
                    ShowComplex();
                }
            }

            // A link view is added on top of whichever view the branches above chose.
            if (mMessage.MessageType == MCMessage.MessageTypeEnum.Link)
            {
                ShowLink((MCMessageLink)mMessage);
            }

            // A non-null notice TextBox means the notice is shown, and both layers get the same
            // width limit.
            if (mGroupNoticeTextBox != null)
            {
                mGroupNoticeTextBox.MaxWidth = Ex.MAX_NOTICE_WIDTH;
                mGroupNoticeRichTextBlock.MaxWidth = Ex.MAX_NOTICE_WIDTH;
            }

            #region 顶端提示信息

            if (mMessage.IsFakeMessage)
            {
                // For fake rows the status text is cleared unless the message is a SendCheck, but
                // the block is not removed from the grid.
                if (mMessage.MessageType != MCMessage.MessageTypeEnum.SendCheck)
                {
                    EditTextBlock.Text = string.Empty;
                }
            }
            else
            {
                // Eight pending-work flags are looked up on the session data by the message ID
                // string.
                bool bInRefresh = mMessage.OwnerSession.Data.GetThreadRefresh(mMessage.MessageID.ToString());
                bool bInLoad = mMessage.OwnerSession.Data.GetThreadLoadMessage(mMessage.MessageID.ToString());
                bool bInLoadCloud = mMessage.OwnerSession.Data.GetThreadLoadCloud(mMessage.MessageID.ToString());
                bool bInLoadReference = mMessage.OwnerSession.Data.GetThreadReference(mMessage.MessageID.ToString());
                bool bInLoadReport = mMessage.OwnerSession.Data.GetThreadLoadReport(mMessage.MessageID.ToString());
                bool bInConvert = mMessage.OwnerSession.Data.GetThreadConvert(mMessage.MessageID.ToString());
                bool bInDecrypt = mMessage.OwnerSession.Data.GetThreadDecrypt(mMessage.MessageID.ToString());
                bool bInLoadEditingLasterVersion = mMessage.OwnerSession.Data.GetThreadLoadEditingLasterVersion(mMessage.MessageID.ToString());

                if (bInRefresh || bInLoad || bInLoadCloud || bInLoadReference || bInLoadReport || bInConvert || bInDecrypt || bInLoadEditingLasterVersion)
                {
                    // The first true flag decides the text. For example, with loading and
                    // decrypting both pending, the loading text is shown.
                    if (bInRefresh)
                    {
                        EditTextBlock.Text = "正在校验……";
                    }
                    else if (bInLoad)
                    {
                        EditTextBlock.Text = "正在加载……";
                    }
                    else if (bInLoadCloud)
                    {
                        EditTextBlock.Text = "正在获取状态……";
                    }
                    else if (bInLoadReference)
                    {
                        EditTextBlock.Text = "正在加载引用消息……";
                    }
                    else if (bInLoadReport)
                    {
                        EditTextBlock.Text = "正在确认访问情况……";
                    }
                    else if (bInConvert)
                    {
                        EditTextBlock.Text = "正在转换……";
                    }
                    else if (bInDecrypt)
                    {
                        EditTextBlock.Text = "正在解密……";
                    }
                    else if (bInLoadEditingLasterVersion)
                    {
                        EditTextBlock.Text = "正在读取最新版……";
                    }

                    // The IndexOf check adds the block only once, because WPF refuses to add an
                    // element that already has a parent.
                    if (gdMain.Children.IndexOf(EditTextBlock) < 0)
                    {
                        gdMain.Children.Add(EditTextBlock);
                    }
                }
                else
                {
                    // With nothing pending, the line is removed and its text cleared.
                    gdMain.Children.Remove(EditTextBlock);
                    EditTextBlock.Text = string.Empty;
                }
            }
            #endregion
        }

        private void MMessage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string strPropertyName = e.PropertyName;

            // Selection only repaints the background, with no rebuild.
            if (strPropertyName == "IsSelected")
            {
                bool bValue = mMessage.IsSelected;

                if (bValue)
                {
                    gdMain.Background = new SolidColorBrush(Color.FromRgb(0xE8, 0xE8, 0xE8));
                }
                else
                {
                    gdMain.Background = null;
                }
            }
            else
            {
                // Every other property queues a full refresh on the UI thread.
                Dispatcher.BeginInvoke(new Action(RefreshDataContext));
            }
        }

        /// <summary>
        /// 界面卸载时事件
        /// </summary>
        protected override void OnUnloaded()
        {
            base.OnUnloaded();
        }
    }
}
