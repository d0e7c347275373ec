using System;
using System.Threading;

namespace Tools
{
    /// <summary>
    /// 工作线程：私有时在自己的线程中执行，否则在线程池中执行
    /// </summary>
    public class Worker
    {
        /// <summary>
        /// 是否使用私有线程
        /// </summary>
        public bool isPrivateWorkerThread;

        /// <summary>
        /// 线程名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 添加工作，objState 交给 acWork；异常记入日志
        /// </summary>
        public void AddWork(object objState, bool blnIsBackground, Action<object> acWork)
        {
            WaitCallback wcWork = s =>
            {
                try
                {
                    acWork(s);
                }
                catch (Exception ex)
                {
                    LogService.Trace(Name + Environment.NewLine + ex, true);
                }
            };
            if (isPrivateWorkerThread)
            {
                new Thread(s => wcWork(s)) { Name = Name, IsBackground = blnIsBackground }.Start(objState);
            }
            else
            {
                ThreadPool.QueueUserWorkItem(wcWork, objState);
            }
        }
    }
}
