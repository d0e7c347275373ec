using System;
using System.Linq;
using System.Reflection;

namespace MailChat
{
    /// <summary>
    /// 找不到资源时，在已加载的程序集中按名称查找
    /// </summary>
    public static class ResourceResolveHandler
    {
        public static Assembly AssemblyResolve(object sender, ResolveEventArgs args)
        {
            return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => !a.IsDynamic && a.GetManifestResourceNames().Contains(args.Name));
        }
    }
}
