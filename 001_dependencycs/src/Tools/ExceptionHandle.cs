using System.Runtime.CompilerServices;
using System.Windows;

/// <summary>
/// 工具包
/// </summary>
namespace Tools
{    
    public static class ExceptionHandle
    {
        /// <summary>
        /// 参数为空
        /// </summary>
        /// <param name="arParameters">参数列表</param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void ArgumentNull(params object[] arParameters)
        {
            for (int i = 0; i < arParameters.Length; i++)
            {
                if (arParameters[i] == null)
                {
                    throw new System.ArgumentNullException("arParameters[" + i + "]");
                }
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static T NullObjectReturnProperty<T>(FuncDelegate<T> funDelegate)
        {
            try
            {
                return funDelegate();
            }
            catch (System.NullReferenceException)
            {
                return default(T);
            }
        }
    }
}
