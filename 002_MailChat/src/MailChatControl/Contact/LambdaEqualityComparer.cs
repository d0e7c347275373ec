using System;
using System.Collections.Generic;

namespace MailChatControl
{
    /// <summary>
    /// 以条件判断相等：元素满足条件即与所找的值相等
    /// </summary>
    public class LambdaEqualityComparer<T> : IEqualityComparer<T>
    {
        private readonly Func<T, bool> mPredicate;

        public LambdaEqualityComparer(Func<T, bool> funPredicate)
        {
            mPredicate = funPredicate;
        }

        public bool Equals(T x, T y)
        {
            return mPredicate(x);
        }

        public int GetHashCode(T obj)
        {
            return 0;
        }
    }
}
