using System.Collections.ObjectModel;
using System.ComponentModel;

namespace MailChat
{
    /// <summary>
    /// 网盘文件夹树（NetDiskSelectorWindow）：各文件夹的属性变化由此转发，sender 为变化的文件夹
    /// </summary>
    class ProcessTree : INotifyPropertyChanged
    {
        public ObservableCollection<DirectoryTree> m_directories;

        public event PropertyChangedEventHandler PropertyChanged;

        public ProcessTree()
        {
            m_directories = DirectoryTree.InitRoot();
            Listen(m_directories);
        }

        private void Listen(ObservableCollection<DirectoryTree> dirs)
        {
            foreach (DirectoryTree d in dirs)
            {
                d.PropertyChanged += (sender, e) => PropertyChanged?.Invoke(sender, e);
                Listen(d.Directories);
            }
        }
    }
}
