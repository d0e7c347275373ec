using System;
using System.Threading;
using System.Windows;

namespace MailChat
{
    /// <summary>
    /// 会话消息列表的状态：滚动时的通知（引用消息的浮窗跟随）、可见区域的底部、多选
    /// </summary>
    public class MessageSwitch : FrameworkElement
    {
        public static class Ex
        {
            public static MessageSwitch sfMessageSwitch = new MessageSwitch();
        }

        /// <summary>
        /// 列表滚动时调用
        /// </summary>
        public Action<object> Cancel;

        /// <summary>
        /// 列表可见区域的顶端（相对行数据），在其上的引用浮窗关闭
        /// </summary>
        public double RelativeRowDataBottom;

        public bool MultiSelect;

        public void EditingCancel()
        {
            MultiSelect = false;
        }

        public void EditingDelete()
        {
            MultiSelect = true;
        }
    }

    /// <summary>
    /// 在界面线程或后台线程中执行
    /// </summary>
    public static class DelegateCommon
    {
        public static void Begin(Action action)
        {
            Application.Current.Dispatcher.BeginInvoke(action);
        }

        public static void StartVoid(Action<object, object> action)
        {
            ThreadPool.QueueUserWorkItem(state => action(null, null));
        }
    }
}
