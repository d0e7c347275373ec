/*
 * Text box that turns typing and navigation keys into a single Filter event, and each event
 * carries the current text. Text changes are debounced by a 300 ms DispatcherTimer, so a search
 * runs only after typing pauses. Enter, Up, Down and Escape fire at once and are marked handled,
 * so the box does not act on them itself. The trailing members expose the names that contact views
 * bind to.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;


using MailChatControl;
using System.Windows.Threading;

namespace MailChat
{
    public class FilterTextBox : TextBox
    {
        #region Filter
        #region Event

        /// <summary>
        /// Explicit add and remove over a private delegate. OnFilter raises it only when a handler
        /// is subscribed.
        /// </summary>
        private EventHandler<FilterEventArgs> mFilter;

        public event EventHandler<FilterEventArgs> Filter
        {
            add { mFilter += value; }

            remove { mFilter -= value; }
        }

        private void OnFilter(FilterEventType fetType)
        {
            if (mFilter != null)
                mFilter(this, new FilterEventArgs() { Type = fetType, FilterValue = Text });
        }

        #endregion
        #region Property

        private bool mIsEnter;

        public bool IsEnter
        {
            get { return mIsEnter; }

            set { mIsEnter = value; }
        }

        #endregion
        #region Method

        public FilterTextBox()
            : base()
        {
            mTextChangedTimer = new DispatcherTimer();
            mTextChangedTimer.Interval = TimeSpan.FromMilliseconds(300);
            mTextChangedTimer.Tick += MTextChangedTimer_Tick;

            PreviewKeyDown += FilterTextBox_PreviewKeyDown;
            TextChanged += FilterTextBox_TextChanged;
        }

        private void FilterTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Marking the key handled keeps the TextBox's own key handling and the window's
                // KeyDown handlers from acting on it.
                e.Handled = true;
                OnFilter(FilterEventType.Enter);

            }
            else if (e.Key == Key.Up)
            {
                OnFilter(FilterEventType.Up);
                e.Handled = true;

            }
            else if (e.Key == Key.Down)
            {
                OnFilter(FilterEventType.Down);
                e.Handled = true;

            }
            else if (e.Key == Key.Escape)
            {
                OnFilter(FilterEventType.Esc);
                e.Handled = true;
            }
        }

        private void FilterTextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
        }

        private void FilterTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void FilterTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Restarting the timer on every change debounces input. If a, b and c are typed less
            // than 300 ms apart, one Text event fires 300 ms after c.
            mTextChangedTimer.Stop();
            mTextChangedTimer.Start();
        }

        private DispatcherTimer mTextChangedTimer;

        private void MTextChangedTimer_Tick(object sender, EventArgs e)
        {
            // Stopping the timer first means each pause gives exactly one Text event, rather than
            // one every 300 ms.
            mTextChangedTimer.Stop();
            OnFilter(FilterEventType.Text);
        }

        #endregion
        #endregion

        #region 联系人界面使用的成员

        /// <summary>
        /// 输入框（即本控件）
        /// </summary>
        public FilterTextBox txtInput
        {
            get { return this; }
        }

        /// <summary>
        /// 选中的过滤文字
        /// </summary>
        public string SelectedFilterText { get; set; }

        /// <summary>
        /// 过滤的结果
        /// </summary>
        public System.Collections.IEnumerable Items
        {
            get { return FilterModel.Items; }
        }

        #endregion
    }
}
