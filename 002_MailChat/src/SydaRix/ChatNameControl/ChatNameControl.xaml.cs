/*
 * Shows a chat's name row flanked by two rectangles, recLeft and recRight, whose visibility and
 * look follow the chat held in the Chat dependency property. SetChat and ClearChat replace that
 * chat and move the PropertyChanged subscriptions from the old chat, its Mail or its Group to the
 * new one, so only the current chat's changes reach the handlers. Mail chats show or hide the
 * rectangles by IsContinuityMsg, while group chats collapse them. Mouse enter and leave rotate the
 * rectangles and swap their fill, and a change in the chat info window's shown state collapses
 * both.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace SydaRix
{
    public partial class ChatNameControl : UserControlMC
    {
        #region Chat(DependencyProperty)
        /// <summary>  
        /// 会话  
        /// </summary>  
        public MailChatControl.MCChat Chat
        {
            get { return (MailChatControl.MCChat)GetValue(ChatProperty); }
            set { SetValue(ChatProperty, value); }
        }

        /// <summary>  
        /// 依赖属性，会话改变时，调用OnChatChanged  
        /// </summary>  
        public static readonly DependencyProperty ChatProperty =
            DependencyProperty.Register("Chat", typeof(MailChatControl.MCChat), typeof(ChatNameControl), new PropertyMetadata(new PropertyChangedCallback(OnChatChanged)));

        /// <summary>  
        /// 回调函数  
        /// </summary>  
        private static void OnChatChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {

        }
        #endregion

        #region 构造函数
        public ChatNameControl()
        {
            Initializedt("ChatName/Assembly");

            this.InitializeComponent();

            // The handler collapses both rectangles on every shown-state change, whatever chat is
            // currently set, until SetChat or IsContinuityMsg shows them again.
            ChatInfoWindow.IsShowChanged += ChatInfoWindow_IsShowChanged;
        }
        #endregion

        #region 方法
        private void ChatInfoWindow_IsShowChanged(object sender, EventArgs e)
        {
            this.recLeft.Visibility = System.Windows.Visibility.Collapsed;
            this.recRight.Visibility = System.Windows.Visibility.Collapsed;
        }

        public void ClearChat()
        {
            // The old chat is captured before the property is cleared so its handlers can still be
            // detached afterwards.
            var mccOld = this.Chat;
            this.Chat = null;

            // Detaching stops the old chat, its Mail or its Group from changing this control's
            // rectangles once it is no longer shown.
            if (mccOld != null)
            {
                if (mccOld.Mail != null)
                {
                    mccOld.Mail.PropertyChanged -= Mail_PropertyChanged;
                }
                if (mccOld.Group != null)
                {
                    mccOld.Group.PropertyChanged -= Group_PropertyChanged;
                }
                mccOld.PropertyChanged -= MccOldChat_PropertyChanged;
            }
            // Restores the non-hover look (angle -45 and a flat fill); that handler never reads
            // its event args, so passing null is harmless.
            UserControl_MouseLeave(new object(), null);
        }

        public void SetChat(MailChatControl.MCChat mccNewChat)
        {
            var mccOld = this.Chat;
            // The new chat is stored before the old one is detached; the detach steps match
            // ClearChat.
            this.Chat = mccNewChat;

            if (mccOld != null)
            {
                if (mccOld.Mail != null)
                {
                    mccOld.Mail.PropertyChanged -= Mail_PropertyChanged;
                }
                if (mccOld.Group != null)
                {
                    mccOld.Group.PropertyChanged -= Group_PropertyChanged;
                }
                mccOld.PropertyChanged -= MccOldChat_PropertyChanged;
            }

            // Mail takes precedence over Group, so a chat with both gets only the Mail
            // subscription and Mail visibility rules; with neither set, the rectangles keep their
            // previous visibility.
            if (mccNewChat != null)
            {
                if (mccNewChat.Mail != null)
                {
                    mccNewChat.Mail.PropertyChanged += Mail_PropertyChanged;

                    // Hidden keeps the rectangles' layout space, unlike the Collapsed used for
                    // group chats, which removes it.
                    if (mccNewChat.IsContinuityMsg)
                    {
                        recLeft.Visibility = Visibility.Hidden;
                        recRight.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        recLeft.Visibility = Visibility.Visible;
                        recRight.Visibility = Visibility.Visible;
                    }
                }
                else if (mccNewChat.Group != null)
                {
                    mccNewChat.Group.PropertyChanged += Group_PropertyChanged;

                    recLeft.Visibility = Visibility.Collapsed;
                    recRight.Visibility = Visibility.Collapsed;
                }

                // Attached for mail and group chats alike so that later IsContinuityMsg changes
                // reapply the same visibility rules.
                mccNewChat.PropertyChanged += MccOldChat_PropertyChanged;
            }
        }

        private void Mail_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        private void MccOldChat_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only IsContinuityMsg changes matter here; the sender is cast to the chat type, so
            // this handler must only be attached to chat objects.
            if ("IsContinuityMsg".Equals(e.PropertyName))
            {
                var mccChat = (MailChatControl.MCChat)sender;
                if (mccChat.Mail != null)
                {
                    if (mccChat.IsContinuityMsg)
                    {
                        recLeft.Visibility = Visibility.Hidden;
                        recRight.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        recLeft.Visibility = Visibility.Visible;
                        recRight.Visibility = Visibility.Visible;
                    }
                }
                else if (mccChat.Group != null)
                {
                    this.recLeft.Visibility = System.Windows.Visibility.Collapsed;
                    this.recRight.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        private void Group_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any GroupInfo change collapses both rectangles again, matching the state SetChat
            // gives group chats.
            if ("GroupInfo".Equals(e.PropertyName))
            {
                this.recLeft.Visibility = System.Windows.Visibility.Collapsed;
                this.recRight.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        #endregion

        #region 事件
        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            // Enter and leave form a pair: enter sets angle 45 and a two-colour linear brush, and
            // leave undoes both.
            rtfLeft.Angle = 45;
            rtfRight.Angle = 45;
            BrushManager.GetLinearBrush(this.recLeft, "e6e6e6", "FFFBFB", 0, 1);
            BrushManager.GetLinearBrush(this.recRight, "e6e6e6", "FFFBFB", 0, 1);
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            rtfLeft.Angle = -45;
            rtfRight.Angle = -45;

            // A fresh solid brush replaces the gradient that enter assigned.
            recLeft.Fill = new SolidColorBrush(Color.FromRgb(235, 235, 235));
            recRight.Fill = new SolidColorBrush(Color.FromRgb(235, 235, 235));
        }

        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void UserControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }


        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }
        #endregion
    }
}
