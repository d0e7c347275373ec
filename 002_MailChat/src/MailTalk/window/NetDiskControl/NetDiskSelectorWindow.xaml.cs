/*
 * Lets the user tick folders in a directory tree and hands the ticked leaf paths back to a
 * NetDiskControl. ShowSelectorWindow keeps one open instance and stores the caller's path list,
 * the select-all flag and the parent control. The Loaded handler builds the tree, re-ticks the
 * stored paths and starts a timer. A tick propagates up to the node's ancestors, and property
 * changes restart the timer, so a burst of changes produces one size and path summary refresh 500
 * ms later. Confirming writes the ticked leaf paths back into the caller's list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using MailChatControl;
using MailTalk;

namespace MailChat
{
    /// <summary>
    /// NetDiskSelectorWindow.xaml 的交互逻辑
    /// </summary>
    public partial class NetDiskSelectorWindow : WindowMC
    {
        /// <summary>
        /// Single open instance; WindowMC_Unloaded clears it, so the next ShowSelectorWindow call
        /// builds a new window.
        /// </summary>
        private static NetDiskSelectorWindow mShowWindow;
        private Boolean m_isAll;
        /// <summary>
        /// The caller's own list, not a copy: InitSelected reads it, and the confirm handlers clear
        /// and refill it in place, so the caller sees the new selection through the same reference.
        /// </summary>
        private System.Collections.Generic.List<string> m_paths;//最初进来的要回显
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, which is why
        /// UpdateSelectedInfo marshals its work to the UI thread.
        /// </summary>
        private Timer UpdateTimer;
        public NetDiskSelectorWindow()
        {
            InitializeComponent();
        }
        private NetDiskControl parentControl;
        public static void ShowSelectorWindow(NetDiskControl par,Boolean isAll, System.Collections.Generic.List<string> paths)
        {
            if (mShowWindow == null)
            {
                mShowWindow = new NetDiskSelectorWindow();
                mShowWindow.Owner = Application.Current.MainWindow;
                mShowWindow.InitPosition(); //因为左右拖动窗口要放到最左边高度设置的，所以这边初始化一下位置
                mShowWindow.Show();
            }
            else
            {
                mShowWindow.InitPosition(); //因为左右拖动窗口要放到最左边高度设置的，所以这边初始化一下位置
            }
            // On a reused window only these fields change; the Loaded handler that applies m_paths
            // and m_isAll to the tree is not called from here.
            mShowWindow.m_isAll = isAll;
            mShowWindow.m_paths = paths;
            mShowWindow.parentControl = par;
        }
        private void WindowMC_Loaded(object sender, RoutedEventArgs e)
        {
             
            //得到ProcessTree的realTreeView  调用其生成树型结构的方法
            ProcessTree pt = new ProcessTree();
            // The ProcessTree's own property changes go to the same handler as the nodes' changes,
            // so they also schedule a summary refresh.
            pt.PropertyChanged += D_PropertyChanged;
            tvDirectories.ItemsSource = pt.m_directories;
            InitSelected();
            // The check box state comes from the caller; when it is set, SelectAll disables the
            // tree and records the flag globally.
            cbxSyncAll.IsChecked = m_isAll;
            if (m_isAll)
            {
                SelectAll();
            }
            UpdateSelectedInfo();
            // The timer starts at once, so 500 ms after load the summary refreshes again and the
            // timer stops; later property changes restart it through GoUpdateSelectedInfo.
            UpdateTimer = new Timer(500);
            UpdateTimer.Elapsed += UpdateTimer_Elapsed;
            UpdateTimer.Start();

        }

        /// <summary>
        /// Precondition: m_paths is non-null. Each stored path is looked up from the first root
        /// node with DirectoryTree.getTreeByC. Paths with no matching node are skipped, and no node
        /// is unticked, so existing ticks stay.
        /// </summary>
        private void InitSelected()
        {
            foreach (var item in m_paths)
            {
                DirectoryTree node = DirectoryTree.getTreeByC(tvDirectories.Items.OfType<DirectoryTree>().FirstOrDefault(), item);
                if (node!=null)
                {
                    node.IsSelected = true;
                }
            }

        


    }
        /// <summary>
        /// Selects and scrolls to the node's TreeViewItem. If no container has been generated for
        /// the node, for example because its parent is collapsed, it retries with the parent and
        /// climbs until an ancestor has a container or a null parent ends the walk.
        /// </summary>
        private void SetSelected(DirectoryTree node)
        {
            if (node != null)
            {
                TreeViewItem tvi = tvDirectories.ItemContainerGenerator.ContainerFromItem(node) as TreeViewItem;
                if (tvi != null)
                {
                    tvi.IsSelected = true;
                    tvi.Focus();
                    this.tvDirectories.ScrollIntoView(tvi);
                    DirectoryTree kkk = tvi.DataContext as DirectoryTree;
                    bindEvent(DirectoryTree.getTop(kkk));
                    return;
                }
                else
                {
                    SetSelected(node.Parent);
                }
            }
        }

        /// <summary>
        /// Walks the Next chain of siblings from d. Removing the handler before adding it keeps
        /// each node subscribed once, even when this runs repeatedly.
        /// </summary>
        private void bindEvent(DirectoryTree d)
        {
            if (d != null)
            {
                d.PropertyChanged -= D_PropertyChanged;
                d.PropertyChanged += D_PropertyChanged;
                bindEvent(d.Next);
            }
        }

        /// <summary>
        /// Only IsSelected changes propagate ticks, but every property change schedules a summary
        /// refresh.
        /// </summary>
        private void D_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("IsSelected"))
            {
                DirectoryTree s=sender as DirectoryTree;
                ProcessCheckbox(s);
            }
            GoUpdateSelectedInfo();
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cbx = sender as CheckBox;
            DirectoryTree s= cbx.DataContext as DirectoryTree;
            ProcessCheckbox(s);
            UpdateSelectedInfo();

        }

        /// <summary>
        /// The node's current state is the value pushed to its ancestors.
        /// </summary>
        private void ProcessCheckbox(DirectoryTree s)
        {
            ProcessCheckbox(s, s.IsSelected);
        }

        /// <summary>
        /// Recurses up the Parent chain and changes a node only if it has children and its state
        /// differs from kkk. Example: ticking leaf C under B under A leaves C as is, because it
        /// already equals kkk, then selects B and A. Unticking C clears both B and A. A null node
        /// ends the climb.
        /// </summary>
        private void ProcessCheckbox(DirectoryTree s, bool kkk)
        {
            if (s == null)
            {
                return;
            }
            if (s.Child != null && kkk != s.IsSelected)
            {
                s.IsSelected = kkk;
            }
            ProcessCheckbox(s.Parent, kkk);
        }

        /// <summary>
        /// The timer is stopped and nulled, so GoUpdateSelectedInfo and a late Elapsed both skip
        /// it.
        /// </summary>
        private void WindowMC_Unloaded(object sender, RoutedEventArgs e)
        {
            mShowWindow = null;
            UpdateTimer.Stop();
            UpdateTimer.Elapsed -= UpdateTimer_Elapsed;
            UpdateTimer = null;
        }

        private void RowDefinition_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
        
       
        /// <summary>
        /// Copies the ticked leaf paths into the caller's list before closing, but unlike
        /// Button_Click it does not notify parentControl.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            List<String> listSelectedPath = new List<string>();
            GetSelected(listSelectedPath, tvDirectories.Items.OfType<DirectoryTree>().FirstOrDefault());
            m_paths.Clear();
            m_paths.AddRange(listSelectedPath);
            Close();
        }

        /// <summary>
        /// Writes the selection into the shared list and then hands that same list instance to the
        /// parent control.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            List<String> listSelectedPath = new List<string>();
            GetSelected(listSelectedPath, tvDirectories.Items.OfType<DirectoryTree>().FirstOrDefault());
            m_paths.Clear();
            m_paths.AddRange(listSelectedPath);
            Close();
            this.parentControl.UpdateSelectedPath(m_paths);
            
        }



        /// <summary>
        /// Depth-first walk over a first-child/next-sibling tree, where Child descends and Next
        /// moves to the sibling. Only selected nodes without children add their FullPath, so a
        /// ticked folder that has subfolders adds nothing itself.
        /// </summary>
        private void GetSelected(List<String> listSelectedPath,DirectoryTree node)
        {
            if (node != null)
            {
                if (node.IsSelected && node.Child == null)
                {
                    listSelectedPath.Add(node.FullPath);
                }
                GetSelected(listSelectedPath, node.Child);
                GetSelected(listSelectedPath, node.Next);
            }
        }

        /// <summary>
        /// Clears ticks starting from the tree's selected item, if there is one, through
        /// DirectoryTree.ResetAllSelected, then applies the select-all check state.
        /// </summary>
        private void cbxSyncAll_Click(object sender, RoutedEventArgs e)
        {
            DirectoryTree kkk = this.tvDirectories.SelectedItem as DirectoryTree;
            if (kkk != null)
            {
                DirectoryTree.ResetAllSelected(kkk);
            }
            SelectAll();

        }

        /// <summary>
        /// The global IsSelectAll flag mirrors the check box. Unchecking re-enables the tree and
        /// re-ticks the paths the window opened with.
        /// </summary>
        private void SelectAll()
        {
            GlobalVariables.CommonSettingInfo.IsSelectAll = cbxSyncAll.IsChecked == true;
            if (cbxSyncAll.IsChecked == true)
            {
                tvDirectories.IsEnabled = false;
            }
            else
            {
                tvDirectories.IsEnabled = true;
                InitSelected();
            }

        }

        /// <summary>
        /// Starts the timer only when it is idle, so several changes within 500 ms yield a single
        /// refresh.
        /// </summary>
        private void GoUpdateSelectedInfo()
        {
            if (UpdateTimer != null&&UpdateTimer.Enabled== false)
            {
                UpdateTimer.Start();
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. Stopping the timer makes it one-shot until
        /// GoUpdateSelectedInfo restarts it, and the null check covers a window that has already
        /// unloaded.
        /// </summary>
        void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            UpdateSelectedInfo();
            if (UpdateTimer != null)
            {
                UpdateTimer.Stop();
            }
        }
        /// <summary>
        /// "N0" groups thousands with no decimals; for example, 1234567 prints as "1,234,567" under
        /// a culture that uses commas. It also refreshes parentControl.AllPaths.ItemTitle from
        /// GetAllPath.
        /// </summary>
        private void UpdateSelectedInfo()
        {
            this.ExcuteInUIThread(() =>
            {
                long kk = GetSelectedDirSize(tvDirectories.Items.OfType<DirectoryTree>().FirstOrDefault());
                tbSizeInfo.Text = "容量大小：" + kk.ToString("N0") + "字节";

                String kkkk = this.parentControl.AllPaths.GetAllPath();
                this.parentControl.AllPaths.ItemTitle = kkkk;

            });
    }

        private long GetSelectedDirSize(DirectoryTree node)
        {
            return 0;
        }

        private void btnClose_Click_1(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
    /// <summary>
    /// Picks an image path for a tree item: Disk.png when IsComputer is set and folder.png
    /// otherwise. Any value that isn't a DirectoryTree is returned unchanged, and ConvertBack
    /// passes values through.
    /// </summary>
    internal class Directory2ImageSource : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, global::System.Type targetType, object parameter, global::System.Globalization.CultureInfo culture)
        {
            DirectoryTree dt = value as DirectoryTree;
            if (dt != null)
            {
                if (dt.IsComputer)
                {
                    return "/MailChat;component/Image/Disk.png";
                }
                else
                {
                    return "/MailChat;component/Image/folder.png";
                }
            }
            return value;
        }

        public object ConvertBack(object value, global::System.Type targetType, object parameter, global::System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
