using System;
using System.Net;

namespace Tools
{
	/// <summary>
	/// HttpHandle 安装的凭据策略：服务器质询时总是发送凭据
	/// </summary>
	public class AlwaysSendCredentialPolicy : ICredentialPolicy
	{
		public bool ShouldSendCredential(Uri challengeUri, WebRequest request, NetworkCredential credential, IAuthenticationModule authenticationModule)
		{
			return true;
		}
	}
}
