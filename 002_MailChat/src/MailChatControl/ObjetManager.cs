using Tools;

namespace MailChatControl
{
    /// <summary>
    /// 保存进行中的请求对象，直到它们结束
    /// </summary>
    public class ObjetManager
    {
        private static ObjetManager mInstance = new ObjetManager();
        private SafeList<object> mObjects = new SafeList<object>();

        public static ObjetManager Instance
        {
            get { return mInstance; }
        }

        public void Add(object objItem)
        {
            mObjects.AddByLock(objItem);
        }

        public void Remove(object objItem)
        {
            lock (mObjects.Lock)
            {
                mObjects.Remove(objItem);
            }
        }
    }
}
