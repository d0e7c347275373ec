/*
 * Shows a modal feedback dialog. ShowFeedBack calls Mair.ShowWindow(null) first when
 * Mair.mShowWindow is set, then builds the window, whose constructor stores it in the static
 * mShowWindow and passes it to Mair.ShowWindow. Pressing OK sends the feedback mail through
 * Language.SendMail, shows a confirmation over Mair.mWindow, calls PhysicsMail.FeedMail and then
 * closes the window.
 */
using System.Windows;
using System.Windows.Input;
using MailChatControl;

namespace MailChat
{
  /// <summary>
  /// FeedBackWindow.xaml 的交互逻辑
  /// </summary>
  public partial class FeedBackWindow : WindowMC
  {
    private static FeedBackWindow mShowWindow;

    public FeedBackWindow()
    {
      InitializeComponent();
      mShowWindow = this;
      Mair.ShowWindow(this);
    }
    public static void ShowFeedBack()
    {
      if (Mair.mShowWindow != null)
        Mair.ShowWindow(null);
      FeedBackWindow fbxWindow = new FeedBackWindow();
      // ShowDialog blocks until the window closes, so mShowWindow is cleared only once the dialog
      // is gone.
      fbxWindow.ShowDialog();
      mShowWindow = null;
    }
    /// <summary>
    /// 发送点击
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btnOk_Click(object sender, RoutedEventArgs e)
    {
      Language.SendMail(PhysicsMail.mMailMac, PhysicsMail.mMailTo, Language.MailFeedback, Language.MailFeedbackPost, "", "");
      MessageBoxMC.ShowMessage(Language.MailFeedbackAlready, Mair.mWindow);
      PhysicsMail.FeedMail();
      this.Close();
    }
    /// <summary>
    /// 窗口关闭
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btnClose_Click(object sender, RoutedEventArgs e)
    {
      this.Close();
    }
    /// <summary>
    /// 左键按下
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Window_MouseDown(object sender, MouseButtonEventArgs e)
    {
      try
      {
        if (e.LeftButton == MouseButtonState.Pressed)
          DragMove();
      }
      catch{}
    }
  }
}
