using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace MailChatControl
{
    /// <summary>
    /// 属性变更通知基类
    /// </summary>
    public class NotifyPropertyClass : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsDisposed { get; private set; }

        protected virtual void OnPropertyChanged(string strPropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(strPropertyName));
        }

        protected void RaisePropertyChanged([CallerMemberName] string strPropertyName = null)
        {
            OnPropertyChanged(strPropertyName);
        }

        public void NotifyProperty(string strPropertyName)
        {
            OnPropertyChanged(strPropertyName);
        }

        public void NotifyPropertyChanged(string strPropertyName)
        {
            OnPropertyChanged(strPropertyName);
        }

        public void UpdateProperty(string strPropertyName)
        {
            OnPropertyChanged(strPropertyName);
        }

        /// <summary>
        /// 通知全部属性已变更
        /// </summary>
        public void EndNotifyCollectionProperty()
        {
            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// 值不同时赋值并通知
        /// </summary>
        protected bool RefreshProperty<T>(string strPropertyName, ref T tField, T tValue)
        {
            if (Equals(tField, tValue))
                return false;

            tField = tValue;
            OnPropertyChanged(strPropertyName);
            return true;
        }

        /// <summary>
        /// 在界面线程中执行，没有界面时直接执行
        /// </summary>
        protected void DispatcherInvoke(Action action)
        {
            Application application = Application.Current;
            if (application == null || application.Dispatcher.CheckAccess())
                action();
            else
                application.Dispatcher.Invoke(action);
        }

        /// <summary>
        /// 命令（名字与参数），界面据此执行
        /// </summary>
        public event Action<string, EventArgs> Command;

        public void CommandInvoke(string strCommand, EventArgs e)
        {
            Command?.Invoke(strCommand, e);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            IsDisposed = true;
        }
    }
}
