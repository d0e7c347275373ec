/*
 * Input area for a chat: mChat follows DataContext, and the rich text box's text is turned into
 * plain text plus an @-mention map by GetFormatText, then sent through Publish and PublishText to
 * the chat's SendMessage. Ctrl+V is taken over: clipboard images and files are sent as files, text
 * with emoticon tags has its emoticon resources checked or downloaded and is then published at
 * once, and other text is appended. Buttons open the emoji picker and file or image dialogs, shake
 * contacts, show the log and toggle member lists. Slash commands handled in BriPhone and CMD go to
 * CloudMessageService. Static helpers search visible windows for the send control or text box
 * belonging to a chat.
 */
#pragma warning disable CS8618
#pragma warning disable CS8625
#pragma warning disable CS8604
#pragma warning disable CS1998
#pragma warning disable CS8602
#pragma warning disable CS8653
#pragma warning disable CS8618

using Tools;
using MailChatControl;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.WindowsAPICodePack.Shell;
using MimeKit;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Collections;

namespace MailChat
{
    /// <summary>
    /// SendMessageControl.xaml 的交互逻辑
    /// </summary>
    public partial class SendMessageControl : UserControlMC, IMessageEditor
    {
        /// <summary>
        /// Set from DataContext in UserControl_DataContextChanged and null when the context is not
        /// an MCChat; the paste, emoji, file and image paths call it without a null test, so they
        /// expect a chat to be bound.
        /// </summary>
        private MCChat? mChat;
        /// <summary>
        /// 是否使用MailChat
        /// </summary>
        private bool Is_Use_MailChat;
        #region 表情窗口

        private static EmojiWindow? ewWindow;

        #endregion
        #region 消息服务
        /// <summary>
        /// Paths returned by MessageStore.OfflineMessageSendWrite, oldest first; TextMemeny keeps
        /// at most four entries, and the timer drains one per tick.
        /// </summary>
        private Queue<string>? mTextMemenyFilePatah;
        /// <summary>
        /// A new timer is assigned here on every TextMemeny call.
        /// </summary>
        private DispatcherTimer mTextMemenyTimer;
        #endregion

        #region 抖动
        private DateTime mLastJitterTime;
        #endregion

        /// <summary>
        /// Publishing is reported as available unconditionally.
        /// </summary>
        public bool CanPublish => true;

        public SendMessageControl()
        {

            InitializeComponent();

            InitSendButtonTooltip();

            Loaded += UserControl_Loaded;


        }


        #region 事件
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

            // The service subscription is made on Loaded rather than in the constructor, reaching
            // the service through GetInstance.
            CloudMessageService cMessage_Mqtt = CloudMessageService.GetInstance();
            cMessage_Mqtt.PropertyChanged += Instance_PropertyChanged;

        }
        private void Instance_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // An IsConnected change is what hooks Instance_IsConnectedChanged to the service's
            // IsConnectedChanged event.
            if (e.PropertyName == nameof(CloudMessageService.Instance.IsConnected))
            {
                CloudMessageService.Instance.IsConnectedChanged += Instance_IsConnectedChanged;
            }
        }

        private void InitSendButtonTooltip()
        {
        }

        private void rtbTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Ctrl+V is intercepted; Handled is set first so the box's own paste does not
            // run. The clipboard is then tried as an image, then as a file, then as text.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                if (e.Key is Key.V)
                {
                    e.Handled = true;
                    //粘贴
                    if (Clipboard.ContainsImage())
                    {
                        // 获取剪切板中的图片并保存到临时文件
                        // Get the image from the clipboard and save it to temporary files
                        var bitmapSource = Clipboard.GetImage();
                        // When no format is found, the image is not sent and the code falls
                        // through to the file and text checks.
                        var imageFormat = MCDataHelper.GetClipboardImageFormat();
                        if (imageFormat != null)
                        {
                            //如果使用截图工具，会返回PNG格式的图片，所以还是需要判断格式的
                            var imagePath = Utilits.SaveClipboardImageToFile(bitmapSource, imageFormat);
                            // The pasted image goes out as a file from the path it was saved to.
                            mChat.SendFile(imagePath);
                            return;

                        }

                    }

                    // 获取剪切板中是否存在文件
                    // Check whether files exist in the clipboard

                    Api.getClipBoardFilePath(out string path);
                    // An empty path means the clipboard holds no file, so the text check follows.
                    if (!string.IsNullOrEmpty(path))
                    {
                        // 获取剪切板中文件的路径
                        // Get the paths of the files in the clipboard

                        var list = new string[] { path };
                        if (list.Length > 0)
                        {
                            mChat.SendFile(list[0]);
                        }
                        return;
                    }

                    if (Clipboard.ContainsText())
                    {
                        var text = Clipboard.GetText();

                        // Emoticon markup is expanded only when emoji are enabled; otherwise text
                        // with tags is appended as plain text.
                        if (text.Contains("<emoticon") && ConstantTool.IsEnbaleEmoji)
                        {
                            Dictionary<string, bool> resourceNames = new Dictionary<string, bool>();
                            //带有表情代码块
                            string pattern;
                            // For site users, group 2 captures an optional url attribute:
                            // <emoticon path="my\a.png" url="u"/> gives group 1 = my\a.png and
                            // group 2 = u. With the other pattern, group 2 is empty.
                            if (ConstantTool.SiteConfig.IsSiteUser is true)
                            {
                                pattern = @"<emoticon path=""([^""\\]+(?:\\[^""\\]+)*)""(?:\s+url=""([^""]+)"")?\s*/>";

                            }
                            else
                            {
                                pattern = @"<emoticon path=""([^""\\]+(?:\\[^""\\]+)*)""\s*/>";
                            }
                            // 使用正则表达式来匹配和解析表情标记
                            var matches = MCDataHelper.ComplieRegex(pattern).Matches(text);
                            foreach (System.Text.RegularExpressions.Match match in matches)
                            {
                                // Each path is handled once; paths not starting with emoji\ are
                                // first recorded as missing (false), so built-in emoji paths can
                                // never block the paste.
                                if (resourceNames.ContainsKey(match.Groups[1].Value))
                                {
                                    continue;
                                }

                                //检查表情，不存在重新下载
                                if (!match.Groups[1].Value.StartsWith("emoji\\"))
                                    resourceNames.Add(match.Groups[1].Value, false);

                                // The resource list is fetched again for every match.
                                var res = EmojiWindow.GetEmojiResources(mChat);


                                // If resources exist but none ends with the path, the file is
                                // downloaded from group 2's url and registered under the path,
                                // which then counts as found. When the list is empty, neither
                                // branch runs and a custom path stays missing.
                                if (res.Any() && !res.Any(x => x.Name.EndsWith(match.Groups[1].Value)))
                                {
                                    var emojiUrl = match.Groups[2].Value;
                                    resourceNames[match.Groups[1].Value] = true;
                                    HttpHelper helper = new();
                                    FileInfo file = helper.DownloadEmoticonFile(emojiUrl);
                                    ResourcesRegistration.RegisterImage(match.Groups[1].Value, file.FullName);
                                }
                                else if (res.Any(x => x.Name.EndsWith(match.Groups[1].Value)))
                                {
                                    resourceNames[match.Groups[1].Value] = true;
                                }

                            }
                            // A single missing emoticon shows the not-found message and cancels
                            // the paste: nothing is inserted or sent.
                            foreach (var item in resourceNames)
                            {
                                if (!item.Value)
                                {
                                    System.Windows.MessageBox.Show(MailChat.Strings.MCEmojiWindow_EmojiNoFind, MailChat.Strings.Tip);

                                    return;
                                }
                            }
                            // The pasted text replaces the box contents and is published
                            // immediately instead of waiting for the send button.
                            rtbTextBox.Text = text;
                            Publish();
                        }
                        else
                        {
                            // Plain text is appended to the end of the existing text, not at the
                            // caret, and the caret is then moved to the end.
                            rtbTextBox.Text += text;
                            rtbTextBox.Focus();
                            rtbTextBox.CaretPosition = rtbTextBox.Document.ContentEnd;
                        }
                        return;
                    }
                }
            }

        }
        private void btnEmoji_Click(object sender, RoutedEventArgs e)
        {

            // The picker is placed from the button's position inside the host window: left is the
            // window's left plus the button's x offset, and top is derived from this control's and
            // the window's heights.
            var eclWindow = Window.GetWindow(this);
            var ecPoint = this.btnEmoji.PointToScreen(new System.Windows.Point(0, 0));
            var ewClient = eclWindow.PointFromScreen(ecPoint);

            var left = eclWindow.Left + ewClient.X;
            var top = eclWindow.Top + this.ActualHeight - eclWindow.ActualHeight;

            var window = new EmojiWindow(mChat, left, top, eclWindow.ActualWidth, eclWindow.ActualHeight)
            { Owner = eclWindow };
            // While the dialog is open, each selection is inserted at the caret by
            // EwWindow_SelectedEmojiChanged; only a true dialog result with a string item sends
            // that path as an emoji.
            window.SelectedEmojiChanged += EwWindow_SelectedEmojiChanged;

            if (window.ShowDialog().Value is true && window.DialogResult.Value is true)
            {
                if (window.dgrEmojoList.SelectedItem is string path)
                {
                    this.mChat.SendEmoji(path);
                }
                return;
            }

        }

        private void EwWindow_SelectedEmojiChanged(object? sender, EventArgs e)
        {
            if (sender is EmojiWindow ew && ew.SelectedEmoji != null)
            {
                // Inserts the emoji's Text at the caret rather than sending it.
                rtbTextBox.CaretPosition.InsertTextInRun(ew.SelectedEmoji.Text);
                rtbTextBox.Focus();
            }
        }
        private void rtbTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void rtbTextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
        }
        #region 命令


        /// <summary>
        /// Runs only for a CloudChat when IsBase64String accepts the trimmed text and the string it
        /// outputs starts with /CMD. That string goes to the first contact's email, so the chat
        /// needs at least one contact, and the box is then cleared.
        /// </summary>
        private void CMD()
        {
            if (this.DataContext is CloudChat cloudChat)
            {
                if (StringHandlingTool.IsBase64String(this.rtbTextBox.Text.Trim(), out var str))
                {
                    if (str.StartsWith("/CMD"))
                    {
                        CloudMessageService.Instance.SendCMD(str, cloudChat.Contacts[0].Email);
                        this.rtbTextBox.Document.Blocks.Clear();
                    }
                }

            }
        }

        /// <summary>
        /// Tests the text against several slash prefixes in turn. The /briphoneclose test keeps
        /// that text out of the /briphone branch, and /Chc: does not start with /Ch:, so those two
        /// stay apart. Spaces in group names, contact names and the message are replaced by
        /// &amp;spaces;, so group "Team A" becomes Team&amp;spaces;A.
        /// </summary>
        private void BriPhone(string strText)
        {
            if (mChat is CloudChat chat)
            {
                if (strText.StartsWith("/briphone") && !strText.StartsWith("/briphoneclose"))
                {
                    var strMessage = $" {MailChat.Strings.GroupId}:{chat.Group.Id} {MailChat.Strings.Message}: {strText.SeparatePrefix("/briphone", StringComparison.CurrentCultureIgnoreCase)}";
                    // The chat's hash code serves as the identifier inside the command text.
                    CloudMessageService.Instance.SendCMD($"/sendMessage /{chat.GetHashCode()} /{strMessage}");
                    //弹窗提示
                    Peek_Thumbnail.show(MailChat.Strings.SendingTo, MailChat.Strings.BriPhoneOpen);
                    this.rtbTextBox.Document.Blocks.Clear();

                }
                if (strText.StartsWith("/briphoneclose"))
                {
                    var strMessage = $" {MailChat.Strings.GroupId}:{chat.Group.Id} ";
                    CloudMessageService.Instance.SendCMD($"/removeGroup  /{chat.GetHashCode()} /{strMessage}");
                    this.rtbTextBox.Document.Blocks.Clear();

                }
                if (strText.StartsWith("/Ch:"))
                {
                    // Uses the first contact's name, so the chat needs at least one contact.
                    CloudMessageService.Instance.SendCMD($"/sendMessage /{MailChat.Strings.Group}{chat.Group.Name.Replace(" ", "&spaces;")} /{MailChat.Strings.Popover}{chat.Contacts[0].Name.Replace(" ", "&spaces;")}=={strText.SeparatePrefix("/Ch:", StringComparison.CurrentCultureIgnoreCase).Replace(" ", "&spaces;")}");
                    //弹窗提示
                    Peek_Thumbnail.show(MailChat.Strings.SendingTo, MailChat.Strings.Popover);
                    this.rtbTextBox.Document.Blocks.Clear();

                }
                if (strText.StartsWith("/Chc:"))
                {
                    CloudMessageService.Instance.SendCMD($"/sendMessage /{MailChat.Strings.Group}{chat.Group.Name.Replace(" ", "&spaces;")} /{MailChat.Strings.Popoverc}{chat.Contacts[0].Name.Replace(" ", "&spaces;")}=={strText.SeparatePrefix("/Chc:", StringComparison.CurrentCultureIgnoreCase).Replace(" ", "&spaces;")}");
                    //弹窗提示
                    Peek_Thumbnail.show(MailChat.Strings.SendingTo, MailChat.Strings.Popoverc);
                    this.rtbTextBox.Document.Blocks.Clear();

                }
                if (strText.StartsWith("/It"))
                {
                    // Unlike the other branches, this one goes through SendChat, with a CT prefix
                    // and --- separators.
                    CloudMessageService.Instance.SendChat($"CT---{MailChat.Strings.Group}{chat.Group.Name.Replace(" ", "&spaces;")} ---{MailChat.Strings.Popover}{chat.Contacts[0].Name.Replace(" ", "&spaces;")}=={strText.SeparatePrefix("/It", StringComparison.CurrentCultureIgnoreCase).Replace(" ", "&spaces;")}");
                    //弹窗提示
                    Peek_Thumbnail.show(MailChat.Strings.SendingTo, MailChat.Strings.InstantT);
                    this.rtbTextBox.Document.Blocks.Clear();

                }
            }

            // Outside the CloudChat check, so it applies to any chat: when connected it calls
            // SyncTokenTimer, otherwise it shows a connection-failure notice, and the box is
            // cleared either way.
            if (strText.StartsWith("/rob"))
            {
                if (CloudMessageService.Instance.IsConnected)
                {
                    CloudMessageService.Instance.SyncTokenTimer();

                }
                else
                {
                    Peek_Thumbnail.show(MailChat.Strings.NetworkConnection, MailChat.Strings.FailedMqtt);
                }

                this.rtbTextBox.Document.Blocks.Clear();

            }
        }
        /// <summary>
        /// 打开BriPhone消息同步
        /// </summary>
        private void SendBriPhoneOpen()
        {
            if (mChat is CloudChat chat)
            {
                // Same /sendMessage layout as the /briphone branch, with the BriPhoneOpen text as
                // the message.
                var strMessage = $" {MailChat.Strings.GroupId}:{chat.Group.Id} {MailChat.Strings.Message}: {MailChat.Strings.BriPhoneOpen}";
                CloudMessageService.Instance.SendCMD($"/sendMessage /{chat.GetHashCode()} /{strMessage}");
            }
        }
        #endregion

        #region 消息服务
        private void TextMemeny()
        {
            //存储消息到另一台设备上
            if (mChat is CloudChat chat)
            {
                //存储发送列表
                if (mTextMemenyFilePatah == null) { mTextMemenyFilePatah = new Queue<string>(); }
                // Trace: with four paths queued, the oldest is read and sent, then dequeued to
                // three, and the new write below brings the count back to four.
                if (mTextMemenyFilePatah.Count == 4)
                {
                    //读取消息发送
                    MessageStore messageStore1 = MessageStore.OfflineMessageSendReader(mTextMemenyFilePatah.FirstOrDefault());
                    CloudMessageService.Instance.SendMessageStore(messageStore1);

                    mTextMemenyFilePatah.Dequeue();

                }

                // Writes a store for the current user and contact and queues the returned path.
                mTextMemenyFilePatah.Enqueue(MessageStore.OfflineMessageSendWrite(CloudMessageService.Instance.CurrUser.Email.Address, CloudMessageService.Instance.CurrContact.Email.Address));

                //开启定时器，防止意外情况无发发送出去
                mTextMemenyTimer = new DispatcherTimer();
                // Every 5000 ms the tick sends one queued store.
                mTextMemenyTimer.Interval = TimeSpan.FromMilliseconds(5000);
                mTextMemenyTimer.Tick += MTextMemenyTimer_Tick;
                mTextMemenyTimer.Start();

            }

        }

        private void MTextMemenyTimer_Tick(object? sender, EventArgs e)
        {
            if (mTextMemenyFilePatah != null)
            {
                //读取消息发送
                if (mTextMemenyFilePatah.Count >= 1)
                {
                    // Each tick sends and dequeues the oldest path; an empty queue stops the
                    // timer.
                    MessageStore messageStore1 = MessageStore.OfflineMessageSendReader(mTextMemenyFilePatah.FirstOrDefault());
                    CloudMessageService.Instance.SendMessageStore(messageStore1);
                    //删除队列
                    mTextMemenyFilePatah.Dequeue();
                }
                else
                {
                    mTextMemenyTimer.Stop();
                }

            }

        }
        #endregion

        private void btnPublish_Click(object sender, RoutedEventArgs e)
        {

            Publish();
        }


        #region 发送信息
        private void AnalyticsSendMessage(string strDataType)
        {
            if (mChat is CloudChat cloudChat)
            {
                // Records a send_message analytics event tagged as a direct message with the group
                // id; non-cloud chats log nothing.
                var dic = new Dictionary<string, string>
                {
                    { "type", "dm" },
                    { "id", cloudChat.Group.Id }
                };
                UmengAnalyticsHelper.WriteLogByEventId("send_message", strDataType, dic);
            }
        }
        #endregion
        private void Publish()
        {

            try
            {
                // ats maps each mentioned member name to its email, plus 所有人 → 所有人 when the text
                // contains @所有人.
                GetFormatText(rtbTextBox, out var ats, out var text);


                // Without an everyone mention, the map is sent as is and the method stops.
                if (!ats.Where(x => x.Key is "所有人" or "Everyone").Any())
                {
                    PublishText(text, ats);

                    return;
                }
                else
                {
                    //@所有人应该发所有人的全部类型，  2024-05-29
                    //剔除所有人提醒，用一个新的字典变量
                    Dictionary<string, string> atsnew = new Dictionary<string, string>();
                    // Copies the mentions minus the everyone keys; only non-cloud chats send with
                    // this copy.
                    foreach (var item in ats)
                    {
                        if (item.Key is "所有人" or "Everyone")
                        {
                            continue;
                        }
                        atsnew.Add(item.Key, item.Value);
                    }
                    //向剔除提醒发出消息
                    if (this.mChat is not CloudChat)
                        PublishText(text, atsnew);
                }


                // For a cloud chat with an everyone mention, every contact is set to the All
                // no-disturb type, the chat is saved through UpdateChat, and the everyone entry is
                // renamed before sending.
                if (this.mChat is CloudChat cloudChat)
                {
                    foreach (var item in cloudChat.Contacts)
                    {
                        if (item.MessageNoDisturbingType != EMessageNoDisturbingType.All)
                        {
                            item.MessageNoDisturbingType = EMessageNoDisturbingType.All;
                        }
                    }
                    cloudChat.MessageBoxColor = "#plugins/images/VideoViMailchat/noDisturbBrush.png";
                    CloudMessageService.Instance.UpdateChat(cloudChat);

                    cloudChat.IsSelectedContact = false;

                    // Trace: {所有人: 所有人, Ab: Ab's email} becomes {@_all: @_all, Ab: Ab's email}, so
                    // PublishText, which filters only the 所有人 and Everyone keys, passes @_all and
                    // Ab's email as recipients.
                    ats = ats.ToDictionary((item) => item.Key == "所有人" ? "@_all" : item.Key, (item) => item.Value == "所有人" ? "@_all" : item.Value);
                    PublishText(text, ats);

                }
            }
            finally
            {
            }

        }

        private void PublishText(string strText)
        {
        }
        private void PublishText(string? strText, Dictionary<string, string> ats)
        {
            // With emoji disabled, text that IsBase64String accepts is dropped without sending.
            if (ConstantTool.IsEnbaleEmoji is false && StringHandlingTool.IsBase64String(strText.Trim(), out var str))
            {
                return;
            }
            // Empty text sends nothing.
            if (string.IsNullOrEmpty(strText))
                return;


            try
            {
                // Recipients are the map's values minus the 所有人 and Everyone keys; send errors are
                // logged, not shown or rethrown.
                mChat.SendMessage(strText, ats.Where(x => x.Key is not "所有人" and not "Everyone").Select(x => x.Value).ToList());
            }
            catch (Exception ex)
            {

                Service.WriteErrorLog($"发送消息出错，错误原因:{ex.Message}");

            }
        }

        #region 消息提示
        public void ShowAlertMessage(string message)
        {
            MessageBox.Show(message);
        }
        #endregion
        #region 截图
        private void btnScreenshot_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion
        #region 轰炸抖动窗口
        private void btnJitter_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is CloudChat cloudChat)
            {
                // Shakes every contact of a cloud chat; other chats do nothing.
                CloudMessageService.Instance.SendJitter(cloudChat.Contacts);
            }
        }
        #endregion
        #region 发送文件
        private void btnFile_Click(object sender, RoutedEventArgs e)
        {
            SendFile("");
        }

        /// <summary>
        /// Multiselect is on, but choosing more than one item shows the folder message and sends
        /// nothing, and a shortcut is refused, so only a single non-shortcut file reaches SendFile.
        /// </summary>
        private void SendFile(string strInitialDirectory)
        {
            try
            {
                var dialog = new MCOpenFileDialog();
                dialog.EnsurePathExists = true;
                dialog.EnsureReadOnly = false;
                dialog.InitialDirectory = strInitialDirectory;
                dialog.Multiselect = true;
                if (dialog.ShowDialog() is bool result && result == true)
                {
                    //根据文件生成ShellObject对象
                    Microsoft.WindowsAPICodePack.Shell.ShellObject shellObject = Microsoft.WindowsAPICodePack.Shell.ShellObject.FromParsingName(dialog.FileName);

                    //发送文夹文件
                    if (dialog.FileNames.Length > 1)
                    {
                        this.ShowMessageBox(MailChat.Strings.ShortcutsToFolder);
                        return;
                    }

                    //发送文件快捷方式
                    if (shellObject.IsLink is true)
                    {
                        this.ShowMessageBox(MailChat.Strings.ShortcutsToFile);
                        return;
                    }

                    foreach (var item in dialog.FileNames)
                    {
                        mChat.SendFile(item);

                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, from the dialog or from ShellObject, is shown in a message box.
                this.ShowMessageBox(ex.Message);
            }
        }
        #endregion

        #region 发送图片
        private void btnImage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new MCOpenFileDialog();
                dialog.EnsurePathExists = true;
                dialog.EnsureReadOnly = true;
                dialog.Multiselect = true;
                dialog.Filter = $"{MailChat.Strings.SendImage}|*.jpg;*.jpg;*.jpeg;*.gif;*.bmp;*.webp;*.png";
                if (dialog.ShowDialog() is bool result && result == true)
                {
                    // Unlike SendFile, every selected image is sent.
                    foreach (var fileName in dialog.FileNames)
                    {
                        mChat.SendFile(fileName);
                    }
                }
            }
            catch (Exception ex)
            {
                this.ShowMessageBox(ex.Message);
            }
        }
        #endregion

        #region 修复SendMessageControl被回收重新初始化时聊天记录丢失问题

        /// <summary>
        /// 缓存被回收的对象
        /// </summary>
        private static Dictionary<MCChat, SendMessageControl> mSendMessageDictionary = new();


        #endregion
        #region 兼容

        /// <summary>
        /// 根据ChatPage获取ChatControl
        /// </summary>
        /// <param name="mccChat"></param>
        public static SendMessageControl? GetChatControl(MCChat mccChat)
        {

            foreach (Window win in Application.Current.Windows)
            {

                if (win.IsVisible)
                {

                    // Matches by type name and by type together.
                    var strName = win.GetType().Name;
                    if (strName == "ChatWindow" && win is ChatWindow chatWindow)
                    {
                        if (chatWindow.MChat?.Group.GetHashCode() == mccChat.Group.GetHashCode())
                        {
                            return chatWindow.ttcMessage.mChatControls[mccChat].cSendMessage;
                        }
                    }


                    foreach (ChatMessageControl objMsgControl in Utilits.GetVisualChildCollection<ChatMessageControl>(win))
                        if (IsCode(mccChat, objMsgControl))
                            return objMsgControl.cSendMessage;
                }
            }

            return null;
        }

        public static System.Windows.Controls.RichTextBox? GetChatRichTextBox(MCChat mccChat)
        {
            foreach (Window win in Application.Current.Windows)
            {
                if (win.IsVisible)
                {
                    // Same search as GetChatControl without the ChatWindow shortcut, returning the
                    // message box of the first matching control.
                    foreach (ChatMessageControl uc in Utilits.GetVisualChildCollection<ChatMessageControl>(win))
                        if (IsCode(mccChat, uc))
                            return uc.tbxMessage;
                }
            }

            return null;
        }
        #endregion


        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Keeps mChat in step with the bound chat; a context that is not an MCChat sets it to
            // null.
            mChat = e.NewValue as MCChat;
        }
        private void Instance_IsConnectedChanged(object sender, EventArgs e)
        {
        }

        private bool CheckBanned()
        {
            return true;
        }
        #region 解决绑定值，修改后，界面不刷新问题

        private void RefreshChat()
        {
        }
        #endregion

        public static void DelayCheckedChatFocus()
        {
        }

        public static void CheckedChatFocus()
        {
        }
        #endregion

        private void MChat_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {

        }

        private void RefreshIsChecked()
        {
        }

        private void btnSendLog_Click(object sender, RoutedEventArgs e)
        {
            SendLog();
        }

        private void SendLog()
        {
            // Shows the message log for the current chat.
            SydaRix.ChatMessageLogWindow.ShowMessageLog(mChat);
        }

        private void btnSendMoreLog_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Border_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {

        }
        #region Topic


        private void StackPanel_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {

        }
        #endregion
        #region 免打扰
        private void cbNoDisturb_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {

        }
        #endregion
        #region 一键分享
        private void ChatMessageLogWindow_IsShowChanged(object sender, EventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Toggles the member list button of every visible MemberList bound to a cloud chat with
        /// the same group id: unchecked or null becomes checked, and checked becomes unchecked.
        /// </summary>
        private void btnMessageBox_Click(object sender, RoutedEventArgs e)
        {
            if (mChat is CloudChat currCloudChat)
            {
                if (currCloudChat.Group is MCGroup group)
                {
                    foreach (Window win in System.Windows.Application.Current.Windows)
                    {
                        if (win.IsVisible)
                        {
                            foreach (MemberList objMsgControl in Utilits.GetVisualChildCollection<MemberList>(win))
                            {
                                if (objMsgControl.DataContext is CloudChat cloudchat)
                                {
                                    if (cloudchat.Group is MCGroup groupl)
                                    {
                                        if (group.Id == groupl.Id)
                                        {
                                            objMsgControl.tbnMemberList.IsChecked = objMsgControl.tbnMemberList.IsChecked != true;
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Copies the matching member list's check state into btnMessageBox.Tag; with several
        /// matches, the last one visited wins.
        /// </summary>
        public void RefreshBtnMessageBox()
        {

            if (mChat is CloudChat currCloudChat)
            {
                if (currCloudChat.Group is MCGroup group)
                {
                    foreach (Window win in System.Windows.Application.Current.Windows)
                    {
                        if (win.IsVisible)
                        {
                            foreach (MemberList objMsgControl in Utilits.GetVisualChildCollection<MemberList>(win))
                            {
                                if (objMsgControl.DataContext is CloudChat cloudchat)
                                {
                                    if (cloudchat.Group is MCGroup groupl)
                                    {
                                        if (group.Id == groupl.Id)
                                        {
                                            btnMessageBox.Tag = objMsgControl.tbnMemberList.IsChecked;
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
        }

        private void cbNoDisturb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void tbtnPopup_Click(object sender, RoutedEventArgs e)
        {
        }
        #region 打开窗口
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion
        #region 自动补全
        private void InitAutoComplete()
        {
        }
        #endregion

        private void Group_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {

        }
        private void InitRichTextBoxIntellisenseTrigger()
        {

        }
        private void InitRichTextBoxSource()
        {

        }

        private void screenshotToggleButton_Click(object sender, RoutedEventArgs e)
        {
        }

        private void screenshotToggleButton_Initialized(object sender, EventArgs e)
        {

        }

        private void menuScreenshot_Closed(object sender, RoutedEventArgs e)
        {
            // Unchecks the screenshot toggle when its menu closes.
            this.screenshotToggleButton.IsChecked = false;
        }

        /// <summary>
        /// 从当前窗口截屏
        /// </summary>
        private void screenShotWithoutWindow()
        {
            // Hides the main window before capturing so it is not in the shot; nothing here shows
            // it again.
            System.Windows.Application.Current.MainWindow.Hide();
            if (MCEnvironment.OperatingSystem.IsX64)
            {
                Thread.Sleep(500); //若0.5秒后执行系统后台截图会超时
            }
            Api.GetScreenCap();
        }
        #region 引用消息
        public void UpdateQuote()
        {
            if (DataContext is CloudChat cloudChat)
            {
                if (cloudChat.QuoteMessageId.IsNullOrWhiteSpace())
                {
                    // Hidden rather than Collapsed, so the quote area keeps its space in the
                    // layout.
                    bdQuote.Visibility = Visibility.Hidden;
                }
                else
                {
                    bdQuote.Visibility = Visibility.Visible;
                    // Loads the quoted message by id and shows it as sender name, colon, text.
                    var message = CloudMessageService.Instance.MGetCloudMessage(cloudChat.QuoteMessageId, false);
                    tbQuoteMessage.Text = $"{message.Sender!.Name}: {message.Text}";

                }

            }
        }

        private void btnCancelQuote_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is CloudChat cloudChat)
            {
                // Clearing the id and calling UpdateQuote hides the quote bar.
                cloudChat.QuoteMessageId = null;
                UpdateQuote();
            }
        }
        #endregion
            #region 发送框
        /// <summary>
        /// 输入框的文字与其中 @ 的人（称呼 → 邮箱；@所有人 为 所有人 → 所有人）：@ 的为会话成员的称呼
        /// </summary>
        private void GetFormatText(RichTextBoxEx rtbText, out Dictionary<string, string> ats, out string text)
        {
            // Members come from the group, otherwise the chat's mail list, otherwise none.
            // Matching is by substring, so a member named Ab is also caught by @Abc, and a later
            // member with the same name overwrites an earlier one.
            text = rtbText.Text;
            ats = new Dictionary<string, string>();
            if (text.Contains("@所有人"))
            {
                ats["所有人"] = "所有人";
            }
            foreach (MCMail mcmMember in mChat?.Group?.Members ?? mChat?.MailList ?? new List<MCMail>())
            {
                if (!string.IsNullOrEmpty(mcmMember.Name) && text.Contains("@" + mcmMember.Name))
                {
                    ats[mcmMember.Name] = mcmMember.Email;
                }
            }
        }

        /// <summary>
        /// 会话界面是否为此会话的
        /// </summary>
        private static bool IsCode(MCChat mccChat, ChatMessageControl cmcControl)
        {
            // DataContext is typed object, so == compares references, and only the same MCChat
            // instance matches.
            return cmcControl.DataContext == mccChat;
        }

        /// <summary>
        /// 发送文字
        /// </summary>
        public void SendText(string strText)
        {
            // Sends with no mentions, under the same Base64 and empty-text rules as PublishText.
            PublishText(strText, new Dictionary<string, string>());
        }

        public bool IsReferSet
        {
            // True whenever a chat is bound.
            get { return mChat != null; }
        }

        /// <summary>
        /// 在输入框中 @ 这些联系人
        /// </summary>
        public void AddAt(MCContact[] arrContacts)
        {
            foreach (MCContact mcContact in arrContacts)
            {
                // Inserts @DisplayName and a space at the caret for each contact; GetFormatText
                // later matches against member Name, so a mention counts only where DisplayName
                // and Name agree.
                rtbTextBox.CaretPosition.InsertTextInRun("@" + mcContact.DisplayName + " ");
            }
            rtbTextBox.Focus();
        }
        #endregion
    }
}
