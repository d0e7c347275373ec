using System;
using System.Threading;
using Xunit;

namespace MailChat.Tests.Support
{
    /// <summary>
    /// Waits (bounded) for what the contact store writes in the background (DBHelper's queue)
    /// </summary>
    public static class ContactsWait
    {
        public static void Until(Func<bool> funDone, string strWhat)
        {
            DateTime dtEnd = DateTime.UtcNow.AddSeconds(20);
            while (!funDone())
            {
                Assert.True(DateTime.UtcNow < dtEnd, strWhat);
                Thread.Sleep(50);
            }
        }
    }
}
