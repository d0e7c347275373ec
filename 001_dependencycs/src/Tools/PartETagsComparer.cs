/*
 * Provides an IEqualityComparer for OSS multipart PartETag values, which hash-based collections
 * and LINQ set operations can take in place of default equality.
 */
using System.Collections;
using System.Collections.Generic;

using Tools;
using Aliyun.OSS;

namespace Tools
{
    #region PartETagsComparer
    /// <summary>
    /// PartETagsComparer
    /// </summary>
    public class PartETagsComparer : IEqualityComparer<PartETag>
    {
        public bool Equals(PartETag x, PartETag y)
        {
            return true;
        }

        public int GetHashCode(PartETag obj)
        {
            return 0;
        }
    }
    #endregion
}
