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

        #region 键值参数（保存在参数 Settings 中，键为“类名.键”）
        protected bool LoadKVBoolValue(string strKey, bool blnDefault)
        {
            return ParameterHandle.GetParameterBool(GetType().Name + "." + strKey, blnDefault);
        }

        protected int LoadKVIntValue(string strKey, int inDefault)
        {
            return (int)ParameterHandle.GetParameterLong(GetType().Name + "." + strKey, inDefault);
        }

        protected string LoadKVStringValue(string strKey, string strDefault)
        {
            return ParameterHandle.GetParameterString(GetType().Name + "." + strKey, strDefault);
        }

        protected void SaveKVBoolValue(string strKey, bool blnValue)
        {
            ParameterHandle.SetParameter(GetType().Name + "." + strKey, blnValue);
        }

        protected void SaveKVValue(string strKey, long lonValue)
        {
            ParameterHandle.SetParameter(GetType().Name + "." + strKey, lonValue);
        }

        protected void SaveKVValue(string strKey, string strValue)
        {
            ParameterHandle.SetParameter(GetType().Name + "." + strKey, strValue);
        }
        #endregion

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
