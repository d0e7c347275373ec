using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Tools
{
    public static class ExampleStatistics
    {
        private static Dictionary<string, int> exampleCounts;

        /// <summary>
        /// 打印Example统计信息
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void PrintExampleStatistics()
        {
            lock (exampleCounts)
            {
                foreach (KeyValuePair<string, int> kvCount in exampleCounts)
                {
                    AppLog.Log("ExampleStatistics", "PrintExampleStatistics", kvCount.Key + ": " + kvCount.Value);
                }
            }
        }

        /// <summary>
        /// 添加Example统计
        /// </summary>
        /// <param name="strClassName">Example类型字符串</param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void AddExample(string strClassName)
        {
            AddExample(strClassName, 1);
        }

        /// <summary>
        /// 添加Example统计
        /// </summary>
        /// <param name="strClassName">Example类型字符串</param>
        /// <param name="Count">添加个数</param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void AddExample(string strClassName, int Count)
        {
            lock (exampleCounts)
            {
                exampleCounts.TryGetValue(strClassName, out int inCount);
                exampleCounts[strClassName] = inCount + Count;
            }
        }

        /// <summary>
        /// 移除Example统计
        /// </summary>
        /// <param name="strClassName">Example类型字符串</param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void RemoveExample(string strClassName)
        {
            AddExample(strClassName, -1);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static ExampleStatistics()
        {
            exampleCounts = new Dictionary<string, int>();
        }
    }
}
