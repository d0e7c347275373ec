using System.Collections.Generic;

namespace Tools
{
    /// <summary>
    /// 加锁访问的队列
    /// </summary>
    public class SafeQueue<T> : Queue<T>
    {
        public object Lock { get; } = new object();

        public void EnqueueByLock(T item)
        {
            lock (Lock)
            {
                Enqueue(item);
            }
        }

        /// <summary>
        /// 取出队首元素，队列为空时返回 false
        /// </summary>
        public bool TryDequeueByLock(out T item)
        {
            lock (Lock)
            {
                bool blnHasItem = Count > 0;
                item = blnHasItem ? Dequeue() : default(T);
                return blnHasItem;
            }
        }
    }
}
