using System.ComponentModel;
using System.Collections.ObjectModel;
namespace MailChat
{
    class DirectoryTree : INotifyPropertyChanged
    {
        MailChatControl.MCNetDiskFile info;
        DirectoryTree parentTree;
        PropertyChangedEventHandler propertyChanged;
        bool? isChecked;
        public ObservableCollection<DirectoryTree> dirs;
        public DirectoryTree(){}
        public DirectoryTree(DirectoryTree parent, MailChatControl.MCNetDiskFile di)
        {
            info = di;
            parentTree = parent;
            isChecked = false;
            dirs = new ObservableCollection<DirectoryTree>();
            if (di.Child != null)
            {
                foreach (var k in di.Child)
                {
                    if (k.IsDirectory)
                    {
                        MailChatControl.MCNetDiskFile dk = new MailChatControl.MCNetDiskFile();
                        if (k.IsRefresh)
                        {
                            string url = CommonProc.AnalyzeDiskURL(k.FullName);
                            string retInfo = null;
                            int ret = MainWindow.mainHandle.NetDiskAccount.GetCloudDiskFile(url, 
                                true, ref dk, out retInfo, true, false);
                            k.Child = dk.Child;
                        }
                        DirectoryTree d = new DirectoryTree(this, k);
                        dirs.Add(d);
                    }
                }
            }
        }
        public DirectoryTree(DirectoryTree parent, MailChatControl.MCNetDiskFile di, bool bChecked)
        {
        }
        public string DisplayName
        {
            get { return MailChat.Properties.Resources.NetDisk; }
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
            set { isChecked = value; }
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
                        DirectoryTree child = new DirectoryTree(null, k);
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
            PropertyChangedEventHandler handler = propertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion
    }
}
