/*
 * Lets the user pick mails from a chat group and hand them to a TransferWindow. ShowTransfer sets
 * Chat before SetMails because SetMails reads mChat.FromMail to build each row's text. SetMails
 * wraps every mail in an unchecked row, sorts the rows by mail name and binds them to lvMail.
 * Clicking a row, or pressing Space on it, flips its Checked flag and refreshes the count shown on
 * btnTransfer. The filter box updates mFilterValue and mIsFilter and re-runs Filter over the
 * list's default view. On transfer, the checked mails go to a modal TransferWindow and this window
 * then closes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Input;
using MailChatControl;

namespace MailChat
{
  /// <summary>
  /// TransferGroupWindow.xaml 的交互逻辑
  /// </summary>
  public partial class TransferGroupWindow : WindowMC
  {
    private MCChatGroup mChat;
    private List<MCMail> mMails = null;
    /// <summary>
    /// Holds the rows in build order. The list bound to lvMail is a sorted copy holding the same
    /// row objects, so checks made in the view are seen here.
    /// </summary>
    private List<MailCheckedListViewItem> mItems;
    private List<MailCheckedListViewItem> mPassListViewItem = new List<MailCheckedListViewItem>();
    private bool mToCheckedState;

    /// <summary>
    /// 主题
    /// </summary>
    public MCChatGroup Chat
    {
      get { return mChat; }
      set { mChat = value; }
    }
    /// <summary>
    /// 邮件列表
    /// </summary>
    public List<MCMail> Mails
    {
      get { return mMails; }
      set { mMails = value; }
    }
    /// <summary>
    /// 列表源
    /// </summary>
    public List<MailCheckedListViewItem> Items
    {
      get { return mItems; }
      set { mItems = value; }
    }
    /// <summary>
    /// 选择的邮件
    /// </summary>
    public List<MCMail> CheckedMails
    {
      get
      {
        // Walks mItems in build order, not in the sorted view order, and returns a new list of the
        // checked mails, which is empty when nothing is checked. mItems is null until SetMails has
        // run.
        List<MCMail> list = new List<MCMail>();
        foreach (MailCheckedListViewItem tviTag in mItems)
        {
          if (tviTag.TreeModel.Checked)
            list.Add(tviTag.TreeModel.Mail);
        }
        return list;
      }
    }

    /// <summary>
    /// 构造函数
    /// </summary>
    public TransferGroupWindow()
    {
      InitializeComponent();
      Mair.ShowWindow(this);
    }
    /// <summary>
    /// 打开转移邮件列表
    /// </summary>
    /// <param name="mccgGroup"></param>
    public static void ShowTransfer(MCChatGroup mccgGroup)
    {
      // Any exception while building or showing the window is swallowed, so in that case no dialog
      // appears.
      try
      {
        TransferGroupWindow ttgWindow = new TransferGroupWindow();
        ttgWindow.Chat = mccgGroup;
        ttgWindow.SetMails(mccgGroup.AllMails());
        ttgWindow.ShowDialog();
      }
      catch
      {}
    }
    /// <summary>
    /// 设置邮件列表
    /// </summary>
    /// <param name="listMail"></param>
    public void SetMails(List<MCMail> listMail)
    {
      mMails = listMail;
      mItems = new List<MailCheckedListViewItem>();
      MailCheckedListViewItem mItem = null;
      foreach (MCMail mTag in mMails)
      {
        string sTag = MCChatManage.GetChatListViewItemContent(mChat.FromMail, mTag);
        mItem = new MailCheckedListViewItem(sTag);
        mItem.TreeModel.Mail = mTag;
        // Every row starts unchecked, so the count shown on btnTransfer starts at zero.
        mItem.TreeModel.Checked = false;
        mItems.Add(mItem);
      }
      List<MailCheckedListViewItem> tviItems = ItemsOrder(mItems);
      // Filter state is reset before binding so that the new list is shown whole. The view's
      // Filter predicate is attached only on the next filter event.
      ClearTreeViewItemFilter();
      lvMail.ItemsSource = tviItems;
      RefreshCheckedCount();
    }
    /// <summary>
    /// 按名字排列的列表项
    /// </summary>
    /// <param name="listItems"></param>
    private List<MailCheckedListViewItem> ItemsOrder(List<MailCheckedListViewItem> listItems)
    {
      // OrderBy is stable. For names B, A, B the rows become A, B, B, and the two B rows keep
      // their input order.
      return listItems.OrderBy(i => i.TreeModel.Mail.Name).ToList();
    }
    /// <summary>
    /// 取消过滤
    /// </summary>
    private void ClearTreeViewItemFilter()
    {
      mIsFilter = false;
      mFilterValue = "";
    }
    /// <summary>
    /// 按过滤框的文字过滤列表
    /// </summary>
    /// <param name="lvList"></param>
    /// <param name="e"></param>
    private void ListViewFilter(ListView lvList, FilterEventArgs e)
    {
      mFilterValue = e.FilterValue;
      // Null or empty text turns filtering off. Filter then accepts every row, even though the
      // predicate stays attached to the view.
      mIsFilter = !string.IsNullOrEmpty(mFilterValue);
      // The default view is the one lvMail displays for this source, so setting its Filter and
      // calling Refresh re-evaluates each row. It is null when ItemsSource is null.
      ICollectionView icvItems = CollectionViewSource.GetDefaultView(lvList.ItemsSource);
      if (icvItems != null)
      {
        icvItems.Filter = Filter;
        icvItems.Refresh();
      }
    }
    /// <summary>
    /// 刷新选择数量
    /// </summary>
    private void RefreshCheckedCount()
    {
      int iCount = 0;
      foreach (MailCheckedListViewItem tviItem in mItems)
      {
        if (tviItem.TreeModel.Checked)
          iCount++;
      }
      // The number of checked rows fills the text from Language.Format. With three rows checked,
      // iCount is 3.
      btnTransfer.Content = string.Format(Language.Format(Language.IDSpecified_), iCount);
    }
    /// <summary>
    /// 关闭按钮
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btnClose_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }
    /// <summary>
    /// 左键按下
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void RowDefinition_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      try
      {
        // Dragging starts only when the press lands on bare grid or on the Border named bdTitle,
        // so presses on buttons or the list do not move the window.
        if (e.OriginalSource is Grid || (e.OriginalSource is Border && ((Border)e.OriginalSource).Name == "bdTitle"))
          this.DragMove();
      }
      catch { }
    }
    /// <summary>
    /// 确定事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btnTransfer_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        List<MCMail> listMail = CheckedMails;
        // With nothing checked, no TransferWindow opens, but this window still closes.
        if (listMail.Count > 0)
        {
          TransferWindow twWindow = new TransferWindow();
          twWindow.Chat = Chat;
          twWindow.SetMailMessage(listMail);
          twWindow.ShowDialog();
        }
        Close();
      }
      catch { }
    }
    /// <summary>
    /// 取消事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btnCancel_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }
    /// <summary>
    /// mousedown事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void tvi_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // The preview event runs before the row handles the press itself, so the toggle happens on
      // every left press on a row.
      SelectItem(sender);
    }
    /// <summary>
    /// 选择项
    /// </summary>
    /// <param name="sender"></param>
    private void SelectItem(object sender)
    {
      if (sender is MailCheckedListViewItem)
      {
        MailCheckedListViewItem tviTag = ((MailCheckedListViewItem)sender);
        // The flag is toggled rather than set, so a second click on the same row unchecks it.
        tviTag.TreeModel.Checked = !tviTag.TreeModel.Checked;
        RefreshCheckedCount();
      }
    }
    /// <summary>
    /// 键盘事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void tvi_KeyDown(object sender, KeyEventArgs e)
    {
      // Space toggles the focused row, in the same way as a click.
      if (e.Key == Key.Space)
        SelectItem(sender);
    }
    /// <summary>
    /// Filter reads these fields for each row. ListViewFilter and ClearTreeViewItemFilter write
    /// them.
    /// </summary>
    private bool mIsFilter;
    private string mFilterValue;

    /// <summary>
    /// 是否过滤
    /// </summary>
    public bool IsFilter
    {
      get { return mIsFilter; }
      set { mIsFilter = value; }
    }

    /// <summary>
    /// 强制过滤
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void txtFilter_Filter(object sender, FilterEventArgs e)
    {
      ListViewFilter(lvMail, e);
    }
    /// <summary>
    /// 过滤显示相关项
    /// </summary>
    /// <param name="objItem"></param>
    /// <returns></returns>
    private bool Filter(object objItem)
    {
      try
      {
        // Non-row items are always hidden. When filtering is on, a row stays visible if the filter
        // text matches its displayed text, its sender address or its sender name, tried in that
        // order through Language.CheckKey.
        if (!(objItem is MailCheckedListViewItem))
          return false;
        if (!mIsFilter)
          return true;
        MailCheckedListViewItem tviMail = (MailCheckedListViewItem)objItem;
        if (Language.CheckKey(mFilterValue, tviMail.Content.ToString()))
          return true;
        if (Language.CheckKey(mFilterValue, tviMail.TreeModel.Mail.FromAddress))
          return true;
        if (Language.CheckKey(mFilterValue, tviMail.TreeModel.Mail.FromPerson))
          return true;
        return false;
      }
      catch { return true; }
    }
    /// <summary>
    /// KeyDown事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private new void Window_KeyDown(object sender, KeyEventArgs e)
    {
      try
      {
        // Key handling is passed to KeyHelper.Send, and any exception it throws is ignored.
        KeyHelper.Send(sender, e);
      }
      catch { }
    }

    private void txtFilter_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
      // A press in the filter box turns IsFilter on before any text is typed. The next filter
      // event recomputes it from the text.
      IsFilter = true;
    }
  }
}
