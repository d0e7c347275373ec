/*
 * Builds a checkable folder tree for the network disk from its file entries, for binding to a tree
 * view. Each node's constructor eagerly builds its whole subtree, keeping only directory entries
 * and, where an entry is marked for refresh, first reloading its children from the cloud disk.
 * Every node also keeps the collection it sits in, so the tree can be walked as first child plus
 * next sibling. The static helpers use that walk to find a folder by path and to clear the check
 * marks in a whole tree. InitRoot produces the top-level list from the shared disk root.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;
namespace MailChat
{
    class DirectoryTree : INotifyPropertyChanged
    {
        MailChatControl.MCNetDiskFile info;
        DirectoryTree parentTree;
        PropertyChangedEventHandler propertyChanged;
        /// <summary>
        /// Nullable check state; IsSelected reads it as selected only when it is exactly true, so
        /// null counts as unselected.
        /// </summary>
        bool? isChecked;
        public ObservableCollection<DirectoryTree> dirs;
        /// <summary>
        /// The collection holding this node: the parent's dirs, or the top-level list from
        /// InitRoot. Next depends on it and returns null while it is unset.
        /// </summary>
        ObservableCollection<DirectoryTree> siblings;
        public DirectoryTree(){}
        public DirectoryTree(DirectoryTree parent, MailChatControl.MCNetDiskFile di)
        {
            info = di;
            parentTree = parent;
            isChecked = false;
            dirs = new ObservableCollection<DirectoryTree>();
            // Entries that are not directories are skipped, so file entries never become nodes.
            if (di.Child != null)
            {
                foreach (var k in di.Child)
                {
                    if (k.IsDirectory)
                    {
                        MailChatControl.MCNetDiskFile dk = new MailChatControl.MCNetDiskFile();
                        // For a refresh-marked folder, its listing is fetched into a fresh entry
                        // and copied onto k.Child before recursing, so the subtree is built from
                        // the fetched children.
                        if (k.IsRefresh)
                        {
                            string url = CommonProc.AnalyzeDiskURL(k.FullName);
                            string retInfo = null;
                            int ret = MainWindow.mainHandle.NetDiskAccount.GetCloudDiskFile(url, 
                                true, ref dk, out retInfo, true, false);
                            k.Child = dk.Child;
                        }
                        DirectoryTree d = new DirectoryTree(this, k);
                        // Set before Add so the new node can find its siblings through Next.
                        d.siblings = dirs;
                        dirs.Add(d);
                    }
                }
            }
        }
        /// <summary>
        /// Runs the full build first and then overrides the check state of this node only; the
        /// children it built stay false.
        /// </summary>
        public DirectoryTree(DirectoryTree parent, MailChatControl.MCNetDiskFile di, bool bChecked)
            : this(parent, di)
        {
            isChecked = bChecked;
        }
        public string DisplayName
        {
            // Falls back to the resource name when there is no entry or its name is empty, as for
            // a default-constructed node.
            get { return info == null || string.IsNullOrEmpty(info.Name) ? MailChat.Properties.Resources.NetDisk : info.Name; }
        }
        public MailChatControl.MCNetDiskFile Info
        {
            get { return info; }
            set { info = value; }
        }
        public DirectoryTree Parent
        {
            get { return parentTree; }
            set { parentTree = value; }
        }
        public bool? IsChecked
        {
            get { return isChecked; }
            // Raises a change only for "IsSelected", not for "IsChecked".
            set { isChecked = value; NotifyPropertyChanged("IsSelected"); }
        }
        /// <summary>
        /// 是否选中（勾选）
        /// </summary>
        public bool IsSelected
        {
            get { return isChecked == true; }
            set { IsChecked = value; }
        }
        /// <summary>
        /// 网盘中的路径
        /// </summary>
        public string FullPath
        {
            get { return info == null ? null : info.FullName; }
        }
        /// <summary>
        /// 是否网盘本身（根目录）
        /// </summary>
        public bool IsComputer
        {
            get { return info != null && info.FullName == "/"; }
        }
        /// <summary>
        /// 第一个子文件夹
        /// </summary>
        public DirectoryTree Child
        {
            get { return dirs == null || dirs.Count == 0 ? null : dirs[0]; }
        }
        /// <summary>
        /// 同级的下一个文件夹
        /// </summary>
        public DirectoryTree Next
        {
            get
            {
                // IndexOf is a linear scan, so walking a level of n folders by Next costs about n
                // squared comparisons. For siblings [A, B, C], C's index is 2, and 3 >= 3 yields
                // null.
                int index = siblings == null ? -1 : siblings.IndexOf(this);
                return index < 0 || index + 1 >= siblings.Count ? null : siblings[index + 1];
            }
        }

        /// <summary>
        /// 从 node 起（含其后的同级与各自的子文件夹）找路径为 strPath 的文件夹
        /// </summary>
        public static DirectoryTree getTreeByC(DirectoryTree node, string strPath)
        {
            // Depth-first pre-order: a node is compared before its own subtree, and its subtree is
            // searched before later siblings. Paths must match exactly; a null start returns null.
            for (; node != null; node = node.Next)
            {
                if (node.FullPath == strPath)
                    return node;
                DirectoryTree found = getTreeByC(node.Child, strPath);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// 所在的最上层文件夹
        /// </summary>
        public static DirectoryTree getTop(DirectoryTree node)
        {
            // Top-level nodes have a null Parent, because InitRoot passes null, so this stops at a
            // top-level folder.
            while (node != null && node.Parent != null)
                node = node.Parent;
            return node;
        }

        /// <summary>
        /// 取消 node 所在的整个目录树的选中
        /// </summary>
        public static void ResetAllSelected(DirectoryTree node)
        {
            node = getTop(node);
            if (node != null && node.siblings != null)
                node = node.siblings[0];
            ResetSelected(node);
        }

        private static void ResetSelected(DirectoryTree node)
        {
            for (; node != null; node = node.Next)
            {
                // Goes through IsSelected so each cleared node raises its change notification.
                node.IsSelected = false;
                ResetSelected(node.Child);
            }
        }
        public ObservableCollection<DirectoryTree> Directories
        {
            get { return dirs; }
        }

        public static ObservableCollection<DirectoryTree> InitRoot()
        {
            ObservableCollection<DirectoryTree> dts = new ObservableCollection<DirectoryTree>();
            DirectoryTree d = new DirectoryTree();
            d.IsChecked = false;
            // Changes the shared root entry in place, setting its directory flag, display name and
            // local path.
            MailChatControl.MCNetDiskFile netFiles = MainWindow.mainHandle.NetDiskRoot;
            netFiles.IsDirectory = true;
            netFiles.Name = Properties.Resources.NetDisk;
            netFiles.LocalPath = null;
            if (netFiles.Child != null)
            {
                netFiles.Child.ForEach((MailChatControl.MCNetDiskFile k) =>
                {
                    if (k.IsDirectory)
                    {
                        MailChatControl.MCNetDiskFile dk = new MailChatControl.MCNetDiskFile();
                        if (k.IsRefresh)
                        {
                            string url = CommonProc.AnalyzeDiskURL(k.FullName);
                            string retInfo = null;
                            int ret = MainWindow.mainHandle.NetDiskAccount.GetCloudDiskFile(url, true,
                                ref dk, out retInfo, true, false);
                            k.Child = dk.Child;
                        }
                        // Top-level folders get a null parent and share dts as their siblings
                        // list.
                        DirectoryTree child = new DirectoryTree(null, k);
                        child.siblings = dts;
                        dts.Add(child);
                    }
                });
            }
            d.dirs = dts;
            return dts;
        }

        #region INotifyPropertyChanged 成员
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { propertyChanged += value; }
            remove { propertyChanged -= value; }
        }
        void NotifyPropertyChanged(string info)
        {
            // The handler is copied first so an unsubscribe between the null check and the call
            // cannot leave a null delegate to invoke.
            PropertyChangedEventHandler handler = propertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion
    }
}
