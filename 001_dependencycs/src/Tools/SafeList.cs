using System;
using System.Collections.Generic;

namespace Tools
{
    /// <summary>
    /// 加锁访问的列表
    /// </summary>
    public class SafeList<T> : List<T>
    {
        public object Lock { get; } = new object();

        public void AddByLock(T item)
        {
            lock (Lock)
            {
                Add(item);
            }
        }

        public int CountByLock()
        {
            lock (Lock)
            {
                return Count;
            }
        }

        /// <summary>
        /// 加锁查找第一个符合条件的项，没有时为默认值
        /// </summary>
        public T Search(Predicate<T> match)
        {
            lock (Lock)
            {
                return Find(match);
            }
        }
    }
}
