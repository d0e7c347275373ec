using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using MailChatControl;

namespace SydaRix
{
    /// <summary>
    /// 群联系人：选中的群
    /// </summary>
    public class MCGroupContact : NotifyPropertyClass
    {
        public static readonly MCGroupContact mDefault = new MCGroupContact();

        private object mSelectedItem;

        public object SelectedItem
        {
            get { return mSelectedItem; }
            set { RefreshProperty("SelectedItem", ref mSelectedItem, value); }
        }
    }

    public class ObservableCollectionMC<T> : ObservableCollection<T>
    {
    }

    /// <summary>
    /// 资源样式：对象的属性改变时写入资源（键为前缀加属性名）
    /// </summary>
    public class MCResourceStyleObject
    {
        public static readonly MCResourceStyleObject Default = new MCResourceStyleObject();

        public void MonitorChangesByProperties(ResourceDictionary rdResources, string strPrefix, Object objSource)
        {
            INotifyPropertyChanged npcSource = objSource as INotifyPropertyChanged;
            if (npcSource == null) return;
            Dispatcher dpResources = Dispatcher.CurrentDispatcher;
            npcSource.PropertyChanged += (s, e) =>
            {
                PropertyInfo piProperty = e.PropertyName == null ? null : s.GetType().GetProperty(e.PropertyName);
                if (piProperty != null && piProperty.GetIndexParameters().Length == 0)
                {
                    Object objValue = piProperty.GetValue(s);
                    dpResources.BeginInvoke(new Action(() => rdResources[strPrefix + e.PropertyName] = objValue));
                }
            };
        }
    }
}
