/*
 * Renders the body of one chat message. The body has rich text, an optional quoted message, and a
 * media area. The media area holds a file control or an image preview, depending on the runtime
 * type of the bound message. SetNewDataContext subscribes to the message's PropertyChanged, and
 * each change re-runs RefreshDataContext on the dispatcher. Hovering over or clicking the quote
 * opens a popup for a referenced message that has no index in the editor. Two flags record whether
 * the pointer is over the quote or over the popup, and RefreshPopStatus closes the popup only when
 * both are false. While the popup is open, its position is refreshed through the shared message
 * switch's Cancel callback.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Log = Tools.Log;

namespace MailChat
{
    /// <summary>
    /// ComplexMessageControl.xaml 的交互逻辑
    /// </summary>
    public partial class ComplexMessageControl : UserControlMC
    {
        /// <summary>
        /// Set in SetNewDataContext by casting DataContext, so the DataContext must be an MCMessage
        /// or a subclass of it.
        /// </summary>
        private MailChatControl.MCMessage mMessage;

        /// <summary>
        /// True while the pointer is over the quote border. Together with InFocus_Popup it decides
        /// whether the popup may stay open.
        /// </summary>
        private bool InFocus_Msg = false;

        /// <summary>
        /// True while the pointer is over the popup, and also after a click on the quote has opened
        /// the popup.
        /// </summary>
        private bool InFocus_Popup = false;

        /// <summary>
        /// Module tag passed to Log.Error so that entries from this control can be told apart.
        /// </summary>
        private const string strModule = "ComplexMessageControl";

        private void Data_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // PropertyChanged may be raised on another thread, so the refresh is queued on this
            // control's dispatcher rather than touching controls here.
            Dispatcher.BeginInvoke(new Action(RefreshDataContext));
        }

        public ComplexMessageControl()
        {
            InitializeComponent();
        }

        protected override void RemoveOldDataContext(object objOld)
        {
            // The cast throws if the old DataContext was not an MCMessage. Unhooking stops an old
            // message from refreshing this control.
            MailChatControl.MCMessage mcmOld = (MailChatControl.MCMessage)objOld;
            mcmOld.PropertyChanged -= Data_PropertyChanged;
        }

        protected override void SetNewDataContext()
        {
            mMessage = (MailChatControl.MCMessage)this.DataContext;
            // From here on, any property change on the message schedules RefreshDataContext.
            mMessage.PropertyChanged += Data_PropertyChanged;
            // The media is chosen by runtime type, testing MCMessageFile first. A file gets a
            // FileMessageControl bound to its File, an image gets the picture from CreatePicture,
            // and anything else clears the area.
            ccMedia.Content = mMessage is MailChatControl.MCMessageFile ? new FileMessageControl { Message = (MailChatControl.MCMessageFile)mMessage, DataContext = ((MailChatControl.MCMessageFile)mMessage).File }
                : mMessage is MailChatControl.MCMessageImage ? CreatePicture((MailChatControl.MCMessageImage)mMessage) : null;
            // Both focus flags normally start false, so this closes any popup left open from the
            // previously bound message.
            RefreshPopStatus();
        }

        /// <summary>
        /// 图片消息的图片：已下载的略缩图（没有时为图片本身），点击打开图片查看窗口
        /// </summary>
        private ImageMC CreatePicture(MailChatControl.MCMessageImage mcmiImage)
        {
            // Prefers the downloaded thumbnail located by the image's MD5 and falls back to the
            // image's own path. If neither file exists, Show receives null.
            string strPicture = MailChatControl.MailChatConst.GetBreviaryXLPath(mcmiImage.Image.MD5);
            if (!File.Exists(strPicture))
                strPicture = mcmiImage.Image.ImagePath;
            // DownOnly with MaxWidth shrinks wide pictures to the screen limit while small ones
            // keep their natural size.
            ImageMC imPicture = new ImageMC { MaxWidth = MailChatControl.MCUnit.MAX_SCREEN_WIDTH, StretchDirection = StretchDirection.DownOnly, HorizontalAlignment = HorizontalAlignment.Left, Cursor = Cursors.Hand };
            imPicture.Show(false, Rect.Empty, File.Exists(strPicture) ? strPicture : null, Stretch.Uniform);
            // The lambda captures this message's image, so a click always opens the viewer for the
            // picture it belongs to.
            imPicture.MouseLeftButtonUp += (sender, e) => ImageReadWindow.ShowImage(mcmiImage);
            return imPicture;
        }

        /// <summary>
        /// Rebuilds the text, the quote, the border icon state and the recall display from the
        /// current message. It runs after every property change.
        /// </summary>
        protected override void RefreshDataContext()
        {
            rtbTextBox.LoadText(mMessage.MessageDataText, mMessage);
            bool bAt = mMessage.DataText.GetAt();

            if (mMessage.Refer == null)
            {
                bdQuote.Visibility = Visibility.Collapsed;
            }
            else
            {
                bdQuote.Visibility = Visibility.Visible;
                tbQuoteMessageSender.Text = mMessage.Refer.Sender.DisplayName;
                Ex.ShowMessage(mMessage.Refer, tbQuoteMessage);
            }

            // Indents the quote by 20 when GetAt reports an @ mention in the text; otherwise the
            // quote sits flush left.
            bdQuote.Margin = new Thickness(bAt ? 20 : 0, 0, 0, 0);

            // Icon precedence: read mode stops the icon. Otherwise a confirm message, or a
            // SendCheck received from someone else, begins the operation. Anything else ends it;
            // for example, your own SendCheck that is not in read mode calls EndOperate.
            if (mMessage.IsReadMode)
            {
                message_border_icon.StopOperate();
            }
            else
            {
                if (mMessage.IsConfirmMessage)
                {
                    message_border_icon.BeginOperate();
                }
                else
                {
                    if (mMessage.MessageType == MailChatControl.MCMessage.MessageTypeEnum.SendCheck && !mMessage.IsSelf)
                    {
                        message_border_icon.BeginOperate();
                    }
                    else
                    {
                        message_border_icon.EndOperate();
                    }
                }
            }

            // This runs after the branches above, so a recalled message always ends the icon
            // operation and replaces the quote with a grey notice, even if an operation was just
            // begun.
            if (mMessage.MessageStatus == MailChatControl.MCMessage.MessageStatusEnum.Delete)
            {
                tbQuoteMessageSender.Text = string.Empty;
                tbQuoteMessage.Text = "已撤回";
                tbQuoteMessage.Foreground = new SolidColorBrush(Color.FromRgb(0x9F, 0x9F, 0x9F));
                message_border_icon.EndOperate();

                // The popup is closed and the icon tooltip cleared only when the pointer is over
                // this control.
                if (this.IsMouseOver)
                {
                    popDetail.IsOpen = false;
                    message_border_icon.ToolTip = string.Empty;
                }
            }
        }

        /// <summary>
        /// Refreshes only the quote, for example when the referenced message becomes available
        /// later. It does nothing when no message is bound or the message has no reference.
        /// </summary>
        public void UpdateQuoteMessage()
        {
            if (mMessage != null && mMessage.Refer != null)
            {
                tbQuoteMessageSender.Text = mMessage.Refer.Sender.DisplayName;
                Ex.ShowMessage(mMessage.Refer, tbQuoteMessage);
            }
        }

        private void message_border_icon_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only your own messages switch to read mode. The resulting property change refreshes
            // the control, and the IsReadMode branch then stops the icon.
            if (mMessage.IsSelf)
            {
                mMessage.IsReadMode = true;
            }
        }

        private void message_border_icon_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Right-clicking the icon inserts the sender as an @ mention in the owning editor. The
            // contact is a fresh copy holding only mail space, mail and title.
            MailChatControl.MCMessage mcmMessage = (MailChatControl.MCMessage)this.DataContext;

            if (mcmMessage.OwnerEditor != null)
            {
                MailChatControl.MCContact mcToAdd = new MailChatControl.MCContact();
                mcToAdd.OwnerMailSpace = mcmMessage.Sender.OwnerMailSpace;
                mcToAdd.Mail = mcmMessage.Sender.Mail;
                mcToAdd.Title = mcmMessage.Sender.Title;
                mcmMessage.OwnerEditor.AddAt(new MailChatControl.MCContact[] { mcToAdd });
            }
        }

        private void MAt_Click(object sender, RoutedEventArgs e)
        {
            MailChatControl.MCContact mcToShow = mMessage.Sender;
            // Opens the contact picker starting at the sender. A null result, for a cancelled
            // pick, adds nothing.
            MailChatControl.MCContact mcShow = Ex.ShowContactSelectDialog(mcToShow, "找找谁", mMessage.Sender.OwnerMailSpace.OwnerMailBox);

            if (mcShow != null)
            {
                MailChatControl.MCContact mcToAt = new MailChatControl.MCContact();
                // The new contact takes the message's own mail space, not the picked contact's.
                mcToAt.OwnerMailSpace = mMessage.OwnerMailSpace;
                mcToAt.Mail = mcShow.Mail;
                mcToAt.Title = mcShow.Title;
                mMessage.OwnerEditor.AddAt(new MailChatControl.MCContact[] { mcToAt });
            }
        }

        private void bdQuote_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The popup opens only for a reference that exists, is not recalled, and has a
            // negative CurrentIndexInEditor. Setting InFocus_Popup keeps it open after the pointer
            // leaves the quote, and Handled stops the click from travelling further.
            if (mMessage.Refer != null)
            {
                if (mMessage.Refer.MessageStatus != MailChatControl.MCMessage.MessageStatusEnum.Delete)
                {
                    if (mMessage.Refer.CurrentIndexInEditor < 0)
                    {
                        popDetail.IsOpen = true;
                        InFocus_Popup = true;
                        e.Handled = true;
                    }
                }
            }
        }

        private void doRefreshPopLocation(object o)
        {
            // Matches the shape of the switch's Cancel callback. It queues RefreshPopLocation
            // through DelegateCommon.Begin and logs any exception raised while queuing.
            try
            {
                DelegateCommon.Begin(() =>
                {
                    RefreshPopLocation();
                });
            }
            catch (Exception err)
            {
                Log.Error(strModule, "doRefreshPopLocation Err : " + err.Message);
            }
        }

        private void RefreshPopLocation()
        {
            // The quote's top-left corner is measured in the message switch's coordinates.
            Point ptLocation = bdQuote.TranslatePoint(new Point(0, 0), MessageSwitch.Ex.sfMessageSwitch);

            // Once the quote has scrolled to or above RelativeRowDataBottom, the popup closes and
            // this handler unhooks itself.
            if (ptLocation.Y <= MessageSwitch.Ex.sfMessageSwitch.RelativeRowDataBottom)
            {
                MessageSwitch.Ex.sfMessageSwitch.Cancel -= doRefreshPopLocation;
                popDetail.IsOpen = false;
            }
            else
            {
                // Anchors the popup at the quote's horizontal centre, half its height above its
                // top. For example, a 200×40 quote is anchored at its local point (100, -20).
                ptLocation = bdQuote.TranslatePoint(new Point(bdQuote.ActualWidth / 2, -bdQuote.ActualHeight / 2), MessageSwitch.Ex.sfMessageSwitch);
                popDetail.HorizontalOffset = ptLocation.X;
                popDetail.VerticalOffset = ptLocation.Y;
                InFocus_Msg = true;
            }
        }

        private void bdQuote_MouseEnter(object sender, MouseEventArgs e)
        {
            // Returning early while the popup is open stops repeated hovers from registering the
            // callback again.
            if (popDetail.IsOpen)
            {
                return;
            }

            if (mMessage.Refer != null)
            {
                if (mMessage.Refer.MessageStatus != MailChatControl.MCMessage.MessageStatusEnum.Delete)
                {
                    if (mMessage.Refer.CurrentIndexInEditor < 0)
                    {
                        // The callback is attached only when Cancel has no handlers, so hovering
                        // over many quotes does not stack handlers.
                        if (MessageSwitch.Ex.sfMessageSwitch.Cancel == null)
                        {
                            MessageSwitch.Ex.sfMessageSwitch.Cancel += doRefreshPopLocation;
                        }

                        popDetail.IsOpen = true;
                        InFocus_Msg = true;
                        e.Handled = true;
                    }
                }
            }
        }

        private void bdQuote_MouseLeave(object sender, MouseEventArgs e)
        {
            // The flag is cleared first, then the check waits 10 ms on a background task. This
            // gives the pointer time to reach the popup and set InFocus_Popup; without the delay,
            // crossing the gap would close the popup.
            InFocus_Msg = false;
            DelegateCommon.StartVoid((s, d) =>
            {
                Task.Delay(10).Wait();
                Dispatcher.Invoke((Action)delegate
                {
                    RefreshPopStatus();
                });
            });
            e.Handled = true;
        }

        private void popDetail_MouseEnter(object sender, MouseEventArgs e)
        {
            // Uses the same conditions as opening, so hovering over the popup of an ineligible
            // reference does not set the flag.
            if (mMessage.Refer != null)
            {
                if (mMessage.Refer.MessageStatus != MailChatControl.MCMessage.MessageStatusEnum.Delete)
                {
                    if (mMessage.Refer.CurrentIndexInEditor < 0)
                    {
                        InFocus_Popup = true;
                        e.Handled = true;
                    }
                }
            }
        }

        private void popDetail_MouseLeave(object sender, MouseEventArgs e)
        {
            // Mirrors the quote's leave handler: clear the flag, then re-check after 10 ms on the
            // dispatcher.
            InFocus_Popup = false;
            DelegateCommon.StartVoid((s, d) =>
            {
                Task.Delay(10).Wait();
                Dispatcher.Invoke((Action)delegate
                {
                    RefreshPopStatus();
                });
            });
            e.Handled = true;
        }

        private void doRefreshPopStatus(object o)
        {
            // Has the same wrapper shape as doRefreshPopLocation, but queues RefreshPopStatus
            // instead.
            try
            {
                DelegateCommon.Begin(() =>
                {
                    RefreshPopStatus();
                });
            }
            catch (Exception err)
            {
                Log.Error(strModule, "doRefreshPopStatus Err : " + err.Message);
            }
        }

        private void RefreshPopStatus()
        {
            // The popup stays open while either the quote or the popup still holds the pointer.
            if (!InFocus_Msg && !InFocus_Popup)
            {
                // The null check skips the unhook when no handler is attached.
                if (MessageSwitch.Ex.sfMessageSwitch.Cancel != null)
                {
                    MessageSwitch.Ex.sfMessageSwitch.Cancel -= doRefreshPopLocation;
                }

                popDetail.IsOpen = false;
            }
        }

        public void StopIconOperate()
        {
            // Lets a container stop the border icon's operation from outside this control.
            message_border_icon.StopOperate();
        }
    }
}
