using System.Windows;

namespace MailChat
{
    /// <summary>
    /// 控件弹出的子窗口（附加属性 ChildWindow）
    /// </summary>
    public static class MultiWindowControl
    {
        public static readonly DependencyProperty ChildWindowProperty = DependencyProperty.RegisterAttached("ChildWindow", typeof(Window), typeof(MultiWindowControl));

        public static Window GetChildWindow(DependencyObject obj)
        {
            return (Window)obj.GetValue(ChildWindowProperty);
        }

        public static void SetChildWindow(DependencyObject obj, Window value)
        {
            obj.SetValue(ChildWindowProperty, value);
        }
    }
}
