using System.Collections.Generic;

namespace Tools
{
    /// <summary>
    /// 加锁访问的字典
    /// </summary>
    public class SafeDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public object Lock { get; } = new object();

        public void AddOrUpdate(TKey key, TValue value)
        {
            lock (Lock)
            {
                this[key] = value;
            }
        }

        public TValue GetValueOrDefault(TKey key)
        {
            lock (Lock)
            {
                TValue value;
                return TryGetValue(key, out value) ? value : default(TValue);
            }
        }

        public bool TryAdd(TKey key, TValue value)
        {
            lock (Lock)
            {
                if (ContainsKey(key))
                    return false;

                Add(key, value);
                return true;
            }
        }

        public bool TryRemove(TKey key, out TValue value)
        {
            lock (Lock)
            {
                return TryGetValue(key, out value) && Remove(key);
            }
        }
    }
}
