using System.Diagnostics;

namespace Tools
{
    public static class StackTraceHelper
    {
        /// <summary>
        /// 调用者的 类.方法，inSkipFrames 为再向上跳过的层数
        /// </summary>
        public static string GetCallPath(int inSkipFrames)
        {
            StackFrame sfFrame = new StackFrame(inSkipFrames + 1, false);
            return sfFrame.GetMethod() == null ? string.Empty : sfFrame.GetMethod().DeclaringType?.FullName + "." + sfFrame.GetMethod().Name;
        }

        /// <summary>
        /// 调用者所在的 文件:行（无调试信息时为空）
        /// </summary>
        public static string GetStackFrameFileLocation()
        {
            StackFrame sfFrame = new StackFrame(1, true);
            return sfFrame.GetFileName() == null ? string.Empty : sfFrame.GetFileName() + ":" + sfFrame.GetFileLineNumber();
        }
    }
}
