using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;

namespace MailChatControl
{
    /// <summary>
    /// 后台线程：按顺序执行委托，Invoke 等到执行完成（在本线程内调用时直接执行）
    /// </summary>
    public class InvokeThread
    {
        private readonly BlockingCollection<Action> mQueue = new BlockingCollection<Action>();
        private readonly Thread mThread;

        public InvokeThread(string strName)
        {
            mThread = new Thread(() =>
            {
                foreach (Action action in mQueue.GetConsumingEnumerable())
                {
                    action();
                }
            }) { IsBackground = true, Name = strName };
            mThread.Start();
        }

        public void Invoke(Delegate method)
        {
            if (Thread.CurrentThread == mThread)
            {
                Run(method);
                return;
            }
            Exception exError = null;
            using (ManualResetEventSlim mreDone = new ManualResetEventSlim(false))
            {
                mQueue.Add(() =>
                {
                    try
                    {
                        Run(method);
                    }
                    catch (Exception ex)
                    {
                        exError = ex;
                    }
                    finally
                    {
                        mreDone.Set();
                    }
                });
                mreDone.Wait();
            }
            if (exError != null)
            {
                throw exError;
            }
        }

        private static void Run(Delegate method)
        {
            try
            {
                method.DynamicInvoke();
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }
    }
}
