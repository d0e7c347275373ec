namespace Tools
{
	/// <summary>
	/// HTTP请求状态
	/// </summary>
	public enum HttpRequestState
	{
		Waiting,
		Downloading,
		Finish,
		Error,
	}
}
