using System.Collections.Generic;
using System.Linq;

namespace MailChat
{
    /// <summary>
    /// 搜索结果的来源：按条件查找，选用过的在前（选用次数与名称记在内存中）
    /// </summary>
    public abstract class SqlStorage<T> where T : class
    {
        public enum SqlWhereType
        {
            Now
        }

        private readonly Dictionary<T, int> mCounts = new Dictionary<T, int>();

        protected abstract IEnumerable<T> Find(string strFilter);

        public List<T> SelectLike(string strFilter)
        {
            return SelectLike(strFilter, int.MaxValue);
        }

        public List<T> SelectLike(string strFilter, int inMaxCount)
        {
            lock (mCounts)
            {
                return Find(strFilter).Distinct().OrderByDescending(t => mCounts.TryGetValue(t, out int inCount) ? inCount : 0).Take(inMaxCount).ToList();
            }
        }

        /// <summary>
        /// 选用一次
        /// </summary>
        public void UpdateCount(T tItem, SqlWhereType swtWhere)
        {
            lock (mCounts)
            {
                mCounts.TryGetValue(tItem, out int inCount);
                mCounts[tItem] = inCount + 1;
            }
        }

        public void Insert(T tItem)
        {
            UpdateCount(tItem, SqlWhereType.Now);
        }
    }
}
