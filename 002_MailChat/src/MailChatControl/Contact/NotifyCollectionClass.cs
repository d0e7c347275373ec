using System.Collections.ObjectModel;

namespace MailChatControl
{
    /// <summary>
    /// 有变更通知的集合
    /// </summary>
    public class NotifyCollectionClass<T> : ObservableCollection<T>
    {
    }
}
