using System.Reflection;

// 程序版本（MCConstant._CurrentVersionNumber：检查更新时报给服务器），源码为 MailChat v1.7.5.3
[assembly: AssemblyVersion("1.7.5.3")]
