/*
 * Shows a calendar window that stores the chosen date and raises SelectedChanged whenever the
 * calendar selection changes. Closing is cancelled and turned into a hide, so the same instance
 * can be shown again. Losing activation calls HideCancel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace MailChat
{
    /// <summary>
    /// DateSelectWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DateSelectWindow : WindowMC
    {
        /// <summary>
        /// Stays null until the user picks a date; SelectTime maps null to today.
        /// </summary>
        private DateTime? mSelected = null;

        public DateTime? Selected
        {
            get { return mSelected; }
            set { mSelected = value; }
        }

        private List<DateTime> mDatas = new List<DateTime>();

        public List<DateTime> Datas
        {
            get { return mDatas; }
            set { mDatas = value; }
        }

        /// <summary>
        /// 日期选择改变事件
        /// </summary>
        public event EventHandler SelectedChanged;

        /// <summary>
        /// 日期改变触发
        /// </summary>
        public void OnSelectedChanged()
        {
            // Does nothing when no handler is subscribed.
            if (SelectedChanged != null)
            {
                SelectedChanged(this, EventArgs.Empty);
            }
        }

        public DateSelectWindow()
        {
            InitializeComponent();

            this.Deactivated += (Window_Deactivated);
        }

        /// <summary>
        /// 从 dtDate 所在的月份开始选择日期
        /// </summary>
        public DateSelectWindow(DateTime dtDate) : this()
        {
            // Only the displayed month is set, so the calendar opens there without selecting
            // anything, and Selected stays null.
            cdDate.DisplayDate = dtDate;
        }

        /// <summary>
        /// 选中的日期，没有选时为今天
        /// </summary>
        public DateTime SelectTime
        {
            // For example, with no pick this returns today's date at midnight.
            get { return mSelected ?? DateTime.Today; }
        }

        private void Window_Deactivated(object sender, EventArgs e)
        {
            HideCancel();
        }

        EventHandler ep = null;

        private void cdDate_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedDate is null when the selection is cleared. That resets mSelected and still
            // raises the event.
            mSelected = cdDate.SelectedDate;
            OnSelectedChanged();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Cancelling and hiding keeps the window alive for reuse instead of disposing it.
            e.Cancel = true;
            this.Hide();
        }

        private void DateTimePicker_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {

        }
    }
}
