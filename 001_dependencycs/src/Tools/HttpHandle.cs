/*
 * Sends HTTP POST requests and turns the responses into strings, JSON objects, files or images.
 * Every public helper ends in GetData or PostData, which route the same way and both POST.
 * HttpRequestMode chooses between an HttpWebRequest path and a hand-written socket path, and both
 * send a multipart/form-data body built by HttpEncode, with its shared Boundary in the
 * Content-Type header. The response comes back as a rewound MemoryStream plus an out flag,
 * blnHasException, which the wrappers check before parsing. An optional HttpRequestOut receives
 * progress: State moves to Downloading while the body is read and ends as Finish or Error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Drawing;
using System.Net.Sockets;
using System.Net.Security;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json.Linq;
using NLog;

namespace Tools
{
	public partial class HttpHandle
	{
		/// <summary>
		/// Initialised to true by the static constructor.
		/// </summary>
		public static bool NetworkIsOK;
		/// <summary>
		/// 0 sends requests through RequestData (HttpWebRequest); any other value switches GetData
		/// and PostData to RequestDataBySocket.
		/// </summary>
		public static long HttpRequestMode;

		static HttpHandle()
		{
			NetworkIsOK = true;
			HttpRequestMode = 0;
			// Both settings are process-wide: every web request in the process gets
			// AlwaysSendCredentialPolicy and the system proxy by default, not only requests made
			// here.
			AuthenticationManager.CredentialPolicy = new AlwaysSendCredentialPolicy();
			WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
		}

		/// <summary>
		/// Despite its name this sends the same POST as PostData; when strFilePath is non-empty,
		/// that file is uploaded as the file part.
		/// </summary>
		public static MemoryStream GetData(String strUrl, int inTimeout, Dictionary<String, String> dicParameters, String strFilePath, HttpRequestOut hroOut, out Boolean blnHasException)
		{
			if (HttpRequestMode == 0)
			{
				return RequestData(strUrl, inTimeout, dicParameters, strFilePath, hroOut, out blnHasException);
			}
			return RequestDataBySocket(strUrl, inTimeout, dicParameters, strFilePath, hroOut, out blnHasException);
		}

		public static MemoryStream PostData(String strUrl, int inTimeout, Dictionary<String, String> dicParameters, String strFilePath, HttpRequestOut hroOut, out Boolean blnHasException)
		{
			if (HttpRequestMode == 0)
			{
				return RequestData(strUrl, inTimeout, dicParameters, strFilePath, hroOut, out blnHasException);
			}
			return RequestDataBySocket(strUrl, inTimeout, dicParameters, strFilePath, hroOut, out blnHasException);
		}

		/// <summary>
		/// Speaks HTTP/1.1 over a raw TCP socket. It parses host, port and path from the URL,
		/// connects to the host's first IPv4 address and sends a POST whose Content-Length is the
		/// multipart body size. It then reads until the server closes the connection, which the
		/// Connection: close header asks for. blnHasException starts true and is cleared only once
		/// a 200 status line or body data is seen. Exceptions are not caught here.
		/// </summary>
		public static MemoryStream RequestDataBySocket(String strUrl, int inTimeout, Dictionary<String, String> dicParameters, String strFilePath, HttpRequestOut hroOut, out Boolean blnHasException)
		{
			MemoryStream msResult;
			byte[] biSend;
			byte[] biBoundary;
			Byte[] biReceive = new Byte[10240];
			SocketHTTPServerInfo shsiInfo = new SocketHTTPServerInfo();
			String strResult = null;
			int inLength;
			int inOffset;
			Socket skSocket = null;

			blnHasException = true;
			msResult = new MemoryStream();
			try
			{
				shsiInfo = ParseHTTPServerInfo(strUrl);
				Socket sk = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp); //创建 Socket  
				skSocket = sk;
				IPEndPoint ie = new IPEndPoint(IPAddress.Parse(GetIpByHostName(shsiInfo.strHostName)), shsiInfo.inServerPort);
				sk.Connect(ie);                        //连接  

				StringBuilder sbSend = new StringBuilder();
				sbSend.Append("POST " + shsiInfo.strPath + " HTTP/1.1\r\n");
				sbSend.Append("Host: " + shsiInfo.strHostName + "\r\n");
				sbSend.Append("Content-Type: multipart/form-data; boundary=" + HttpEncode.Boundary + "\r\n");
				sbSend.Append("User-Agent: YYPT/3.0\r\n");
				sbSend.Append("Connection: close\r\n");
				// Socket.ReceiveTimeout is in milliseconds; the -1 passed by the convenience
				// overloads means wait indefinitely.
				sk.ReceiveTimeout = inTimeout;
				biSend = HttpEncode.GetRequestData(dicParameters, strFilePath);
				// Content-Length counts only the body bytes. This line, with the blank line that
				// ends the headers, is placed between the UTF-8 header text and the body.
				biBoundary = Encoding.Default.GetBytes("Content-Length: " + biSend.Length.ToString() + "\r\n\r\n");
				biSend = BytesHandle.ConcatBytes(Encoding.UTF8.GetBytes(sbSend.ToString()), biBoundary, biSend);
				sk.Send(biSend);                      //发送信息         
				while (true)
				{
					inLength = sk.Receive(biReceive);
					inOffset = 0;
					// The header scan runs only while nothing has been stored, that is, on the
					// first received chunk. It looks for the CRLF CRLF that ends the headers and
					// accepts only a status line starting with HTTP/1.0 200 or HTTP/1.1 200.
					if (msResult.Length <= 0)
					{
						for (int i = 0; i < biReceive.Length; ++i)
						{
							if (biReceive[i] == '\r' && i + 3 < biReceive.Length && biReceive[i + 1] == '\n' && biReceive[i + 2] == '\r' && biReceive[i + 3] == '\n')
							{
								strResult = Encoding.UTF8.GetString(biReceive, 0, (i + 4));
								if (strResult.StartsWith("HTTP/1.0 200") == false && strResult.StartsWith("HTTP/1.1 200") == false)
								{
									break;
								}
								blnHasException = false;
								// The headers are lowercased so the chunked check ignores case.
								// For a chunked reply, stored data starts after the next CRLF,
								// which skips the first chunk-size line; otherwise it starts right
								// after the blank line.
								strResult = strResult.ToLower();
								if (strResult.Contains("Transfer-Encoding: Chunked".ToLower()) == true)
								{
									for (int j = i + 4; j < biReceive.Length; ++j)
									{
										if (biReceive[j] == '\r' && j + 1 < biReceive.Length && biReceive[j + 1] == '\n')
										{
											inOffset = j + 2;
											break;
										}
									}
								}
								else
								{
									inOffset = i + 4;
								}
								break;
							}
						}
					}
					// When no header end was found, the first four bytes decide: a chunk starting
					// with HTTP/ stops the loop, and anything else is treated as body data.
					if (strResult == null)
					{
						strResult = Encoding.UTF8.GetString(biReceive, 0, (4 < biReceive.Length) ? 4 : biReceive.Length);
						if (strResult.StartsWith("HTTP/"))
						{
							blnHasException = (strResult.StartsWith("HTTP/1.0 200") == false);
							break;
						}
						blnHasException = false;
					}
					// A zero-length receive means the peer closed the connection, which ends the
					// loop.
					if ((inLength == 0) || (inLength == -1))
					{
						break;
					}
					// Only the first chunk can have a nonzero offset; later chunks are stored
					// whole.
					msResult.Write(biReceive, inOffset, (inLength - inOffset));
				}
				if ((blnHasException == false) && (msResult.Length > 0))
				{
					msResult.Seek(0, SeekOrigin.Begin);
					if (hroOut != null)
					{
						hroOut.State = HttpRequestState.Downloading;
					}
					// A non-chunked body is returned as read; a chunked one goes to
					// DecodeChunkedData with the remaining chunk framing still in the stream.
					if ((strResult == null) || (strResult.Contains("Transfer-Encoding: Chunked".ToLower()) == false))
					{
						return msResult;
					}
					msResult = DecodeChunkedData(msResult, hroOut);
				}
				if (0 < msResult.Length)
				{
					msResult.Seek(0, SeekOrigin.Begin);
				}
				return msResult;
			}
			finally
			{
				// The socket is closed on every exit, including exceptions, and hroOut ends as
				// Error whenever blnHasException is still true.
				if (skSocket != null)
				{
					skSocket.Close();
				}
				if (hroOut != null && blnHasException == true)
				{
					hroOut.State = HttpRequestState.Error;
				}
			}
		}

		/// <summary>
		/// Without a file path, the body holds only the parameters and a Content-Encoding: UTF-8
		/// header is added; with one, the parameters and the file go through the file overload of
		/// GetRequestData. A WebException that carries a response, such as an HTTP error status,
		/// still yields the body with blnHasException false, so callers see that error only through
		/// hroOut.State. Any other failure returns null with blnHasException true.
		/// </summary>
		public static MemoryStream RequestData(String strUrl, int inTimeout, Dictionary<String, String> dicParameters, String strFilePath, HttpRequestOut hroOut, out Boolean blnHasException)
		{
			byte[] biRequest;
			HttpWebRequest hwrRequest = (HttpWebRequest) WebRequest.Create(strUrl);
			HttpWebResponse hwrResponse;

			if (hwrRequest == null)
			{
				blnHasException = true;
				return null;
			}
			try
			{
				// HttpWebRequest.Timeout is in milliseconds; -1 means no timeout.
				hwrRequest.Timeout = inTimeout;
				hwrRequest.Method = WebRequestMethods.Http.Post;
				if ((strFilePath == null) || (strFilePath.Trim().Length == 0))
				{
					hwrRequest.Headers[HttpRequestHeader.ContentEncoding] = "UTF-8";
					biRequest = HttpEncode.GetRequestData(dicParameters);
					hwrRequest.ContentType = "multipart/form-data; boundary=" + HttpEncode.Boundary;
					hwrRequest.ContentLength = biRequest.Length;
					using (Stream stream = hwrRequest.GetRequestStream())
					{
						stream.Write(biRequest, 0, biRequest.Length);
						stream.Close();
					}
				}
				else
				{
					biRequest = HttpEncode.GetRequestData(dicParameters, strFilePath);
					hwrRequest.ContentType = "multipart/form-data; boundary=" + HttpEncode.Boundary;
					hwrRequest.ContentLength = biRequest.Length;
					Stream stream = hwrRequest.GetRequestStream();
					stream.Write(biRequest, 0, biRequest.Length);
					stream.Close();
				}
				hwrResponse = (HttpWebResponse) hwrRequest.GetResponse();
				if (hwrResponse != null)
				{
					blnHasException = false;
					return GetMemoryStreamFromHttpWebResponse(hwrResponse, hroOut);
				}
			}
			catch (WebException ex)
			{
				hwrResponse = (HttpWebResponse)ex.Response;
				if (hwrResponse != null)
				{
					blnHasException = false;
					return GetMemoryStreamFromHttpWebResponse(hwrResponse, hroOut);
				}
			}
			catch (Exception ex)
			{
			}
			finally
			{
				// The finally block runs after the return value has been computed. A successful
				// read has therefore already set Finish and is left alone, while every other exit,
				// including error statuses, ends as Error.
				if (hroOut != null && hroOut.State != HttpRequestState.Finish)
				{
					hroOut.State = HttpRequestState.Error;
				}
			}
			blnHasException = true;
			return null;
		}

		/// <summary>
		/// DownloadLength receives the response's ContentLength, which is -1 when the server sends
		/// none. The whole body is copied into memory and the stream is rewound; State becomes
		/// Finish for status codes below 300 and Error otherwise.
		/// </summary>
		private static MemoryStream GetMemoryStreamFromHttpWebResponse(HttpWebResponse response, HttpRequestOut hroOut)
		{
			MemoryStream msResult;

			msResult = new MemoryStream();
			if (hroOut != null)
			{
				hroOut.DownloadLength = response.ContentLength;
			}
			if (hroOut != null)
			{
				hroOut.State = HttpRequestState.Downloading;
			}
			using (Stream stream = response.GetResponseStream())
			{
				stream.CopyTo(msResult);
			}
			if (0 < msResult.Length)
			{
				msResult.Seek(0, SeekOrigin.Begin);
			}
			if (hroOut != null)
			{
				hroOut.State = (int)response.StatusCode < 300 ? HttpRequestState.Finish : HttpRequestState.Error;
			}
			return msResult;
		}

		/// <summary>
		/// Returns null when the request failed; otherwise it decodes the whole body as UTF-8,
		/// whatever charset the response declares.
		/// </summary>
		public static String GetString(String strUrl, int inTimeout, Dictionary<String, String> dicParameters, String strFilePath)
		{
			String strResult = "";
			bool blnHasException = false;
			using (MemoryStream msMemoryStream = GetData(strUrl, inTimeout, dicParameters, strFilePath, null, out blnHasException))
			{
				if ((blnHasException == true) || (msMemoryStream == null))
				{
					return null;
				}
				return new StreamReader(msMemoryStream, System.Text.Encoding.UTF8).ReadToEnd();
			}
		}

		public static String GetString(String strUrl)
		{
			// The -1 timeout passed by these overloads disables the timeout.
			return GetString(strUrl, -1, null, null);
		}

		public static String GetString(String strUrl, Dictionary<String, String> dicParameters)
		{
			return GetString(strUrl, -1, dicParameters, null);
		}

		public static String GetString(String strUrl, Dictionary<String, String> dicParameters, String strFilePath)
		{
			return GetString(strUrl, -1, dicParameters, strFilePath);
		}

		public static String PostString(String strUrl, int inTimeout, Dictionary<String, String> dicParameters, String strFilePath)
		{
			String strResult = "";
			bool blnHasException = false;
			using (MemoryStream msMemoryStream = PostData(strUrl, inTimeout, dicParameters, strFilePath, null, out blnHasException))
			{
				if ((blnHasException == true) || (msMemoryStream == null))
				{
					return null;
				}
				return new StreamReader(msMemoryStream, System.Text.Encoding.UTF8).ReadToEnd();
			}
		}

		public static String PostString(String strUrl)
		{
			return PostString(strUrl, -1, null, null);
		}

		public static String PostString(String strUrl, Dictionary<String, String> dicParameters)
		{
			return PostString(strUrl, -1, dicParameters, null);
		}

		public static String PostString(String strUrl, Dictionary<String, String> dicParameters, String strFilePath)
		{
			return PostString(strUrl, -1, dicParameters, strFilePath);
		}

		/// <summary>
		/// strDownloadFile is passed on as the upload file path, so a non-empty value is sent as
		/// the multipart file part, not written to. The body text becomes a JObject through the
		/// GetValue&lt;JObject&gt; extension.
		/// </summary>
		public static JObject GetJson(String strUrl, int inTimeout, Dictionary<String, String> dicParameters, String strDownloadFile, HttpRequestOut hroOut)
		{
			using (MemoryStream msMemoryStream = GetData(strUrl, inTimeout, dicParameters, strDownloadFile, hroOut, out bool blnHasException))
			{
				if (blnHasException == true)
				{
					return (JObject) null;
				}
				return new StreamReader(msMemoryStream, System.Text.Encoding.UTF8).ReadToEnd().GetValue<JObject>();
			}
		}

		public static JObject GetJson(String strUrl)
		{
			return GetJson(strUrl, -1, null, null, null);
		}

		public static JObject GetJson(String strUrl, Dictionary<String, String> dicParameters)
		{
			return GetJson(strUrl, -1, dicParameters, null, null);
		}

		public static JObject GetJson(String strUrl, Dictionary<String, String> dicParameters, String strDownloadFile)
		{
			return GetJson(strUrl, -1, dicParameters, strDownloadFile, null);
		}

		public static JObject GetJson(String strUrl, Dictionary<String, String> dicParameters, String strDownloadFile, HttpRequestOut hroOut)
		{
			return GetJson(strUrl, -1, dicParameters, strDownloadFile, hroOut);
		}

		/// <summary>
		/// Behaves exactly like GetJson, since both send the same POST.
		/// </summary>
		public static JObject PostJson(String strUrl, int inTimeout, Dictionary<String, String> dicParameters, String strDownloadFile, HttpRequestOut hroOut)
		{
			using (MemoryStream msMemoryStream = PostData(strUrl, inTimeout, dicParameters, strDownloadFile, hroOut, out bool blnHasException))
			{
				if (blnHasException == true)
				{
					return (JObject) null;
				}
				return new StreamReader(msMemoryStream, System.Text.Encoding.UTF8).ReadToEnd().GetValue<JObject>();
			}
		}

		public static JObject PostJson(String strUrl)
		{
			return PostJson(strUrl, -1, null, null, null);
		}

		public static JObject PostJson(String strUrl, Dictionary<String, String> dicParameters)
		{
			return PostJson(strUrl, -1, dicParameters, null, null);
		}

		public static JObject PostJson(String strUrl, Dictionary<String, String> dicParameters, String strDownloadFile)
		{
			return PostJson(strUrl, -1, dicParameters, strDownloadFile, null);
		}

		public static JObject PostJson(String strUrl, Dictionary<String, String> dicParameters, String strDownloadFile, HttpRequestOut hroOut)
		{
			return PostJson(strUrl, -1, dicParameters, strDownloadFile, hroOut);
		}
		
		/// <summary>
		/// Unlike the other helpers, this sends a request with HttpWebRequest's default method and
		/// bypasses GetData. It streams the response into path 1024 bytes at a time, creating or
		/// overwriting the file. It returns true whenever it completes, and failures surface as
		/// exceptions.
		/// </summary>
		public static bool HttpDownload(string url, string path)
        {
			// 设置参数
			HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
			//发送请求并获取相应回应数据
			HttpWebResponse response = request.GetResponse() as HttpWebResponse;
			Stream responseStream = response.GetResponseStream();
			//创建本地文件写入流
			Stream stream = new FileStream(path, FileMode.Create);

			byte[] bArr = new byte[1024];
			int size = responseStream.Read(bArr, 0, (int)bArr.Length);
			while (size > 0)
			{
				stream.Write(bArr, 0, size);
				size = responseStream.Read(bArr, 0, (int)bArr.Length);
			}
			stream.Close();
			responseStream.Close();
			return true;
        }

        /// <summary>
        /// Always supplies an HttpRequestOut so the final State can be checked: a response with
        /// status 300 or above still returns a body, and only State reveals the failure. No file is
        /// uploaded; strDownLoadFile is only where the body is saved.
        /// </summary>
        public static Boolean GetFile(String strUrl, int inTimeout, Dictionary<String, String> dicParameters, String strDownLoadFile, HttpRequestOut hroOut)
		{
			hroOut = hroOut ?? new HttpRequestOut();
			using (MemoryStream msMemoryStream = GetData(strUrl, inTimeout, dicParameters, null, hroOut, out bool blnHasException))
			{
				if ((blnHasException == true) || (msMemoryStream == null) || (hroOut.State == HttpRequestState.Error))
				{
					return false;
				}
				return SaveStreamToFile(msMemoryStream, strDownLoadFile);
			}
		}

		public static Boolean GetFile(String strUrl, String strDownLoadFile)
		{
			return GetFile(strUrl, -1, null, strDownLoadFile, null);
		}

		public static Boolean GetFile(String strUrl, String strDownLoadFile, HttpRequestOut hroOut)
		{
			return GetFile(strUrl, -1, null, strDownLoadFile, hroOut);
		}

		public static Boolean GetFile(String strUrl, Dictionary<String, String> dicParameters, String strDownLoadFile)
		{
			return GetFile(strUrl, -1, dicParameters, strDownLoadFile, null);
		}

		public static Boolean GetFile(String strUrl, Dictionary<String, String> dicParameters, String strDownLoadFile, HttpRequestOut hroOut)
		{
			return GetFile(strUrl, -1, dicParameters, strDownLoadFile, hroOut);
		}

		/// <summary>
		/// Identical to GetFile, because GetData and PostData send the same request.
		/// </summary>
		public static Boolean PostFile(String strUrl, int inTimeout, Dictionary<String, String> dicParameters, String strDownLoadFile, HttpRequestOut hroOut)
		{
			hroOut = hroOut ?? new HttpRequestOut();
			using (MemoryStream msMemoryStream = PostData(strUrl, inTimeout, dicParameters, null, hroOut, out bool blnHasException))
			{
				if ((blnHasException == true) || (msMemoryStream == null) || (hroOut.State == HttpRequestState.Error))
				{
					return false;
				}
				return SaveStreamToFile(msMemoryStream, strDownLoadFile);
			}
		}

		public static Boolean PostFile(String strUrl, String strDownLoadFile)
		{
			return PostFile(strUrl, -1, null, strDownLoadFile, null);
		}

		public static Boolean PostFile(String strUrl, String strDownLoadFile, HttpRequestOut hroOut)
		{
			return PostFile(strUrl, -1, null, strDownLoadFile, hroOut);
		}

		public static Boolean PostFile(String strUrl, Dictionary<String, String> dicParameters, String strDownLoadFile)
		{
			return PostFile(strUrl, -1, dicParameters, strDownLoadFile, null);
		}

		public static Boolean PostFile(String strUrl, Dictionary<String, String> dicParameters, String strDownLoadFile, HttpRequestOut hroOut)
		{
			return PostFile(strUrl, -1, dicParameters, strDownLoadFile, hroOut);
		}

		/// <summary>
		/// The image is decoded with Image.FromStream from the response bytes; null means the
		/// request failed.
		/// </summary>
		public static Image GetImage(String strUrl, int inTimeout, Dictionary<String, String> dicParameters)
		{
			using (MemoryStream msMemoryStream = GetData(strUrl, inTimeout, dicParameters, null, null, out bool blnHasException))
			{
				if ((blnHasException == true) || (msMemoryStream == null))
				{
					return null;
				}
				return ParseImageFromMemoryStream(msMemoryStream);
			}
		}

		public static Image GetImage(String strUrl)
		{
			return GetImage(strUrl, -1, null);
		}

		public static Image GetImage(String strUrl, int inTimeout)
		{
			return GetImage(strUrl, inTimeout, null);
		}

		public static Image GetImage(String strUrl, Dictionary<String, String> dicParameters)
		{
			return GetImage(strUrl, -1, dicParameters);
		}

		public static Image PostImage(String strUrl, int inTimeout, Dictionary<String, String> dicParameters, HttpRequestOut hroOut)
		{
			using (MemoryStream msMemoryStream = PostData(strUrl, inTimeout, dicParameters, null, hroOut, out bool blnHasException))
			{
				if ((blnHasException == true) || (msMemoryStream == null))
				{
					return null;
				}
				return ParseImageFromMemoryStream(msMemoryStream);
			}
		}

		public static Image PostImage(String strUrl)
		{
			return PostImage(strUrl, -1, null, null);
		}

		public static Image PostImage(String strUrl, int inTimeout)
		{
			return PostImage(strUrl, inTimeout, null, null);
		}

		public static Image PostImage(String strUrl, Dictionary<String, String> dicParameters)
		{
			return PostImage(strUrl, -1, dicParameters, null);
		}

		private static Image ParseImageFromMemoryStream(MemoryStream msMemoryStream)
		{
			return Image.FromStream(msMemoryStream);
		}

		private static String ParseStringFromMemoryStream(MemoryStream msMemoryStream)
		{
			StreamReader srReader;

			// Decodes the stream as UTF-8 from its current position to the end.
			srReader = new StreamReader(msMemoryStream, System.Text.Encoding.UTF8);
			return srReader.ReadToEnd();
		}

		private static JObject ParseJsonFromMemoryStream(MemoryStream msMemoryStream)
		{
			return new StreamReader(msMemoryStream, System.Text.Encoding.UTF8).ReadToEnd().GetValue<JObject>();
		}

		/// <summary>
		/// Creates or overwrites strDownLoadFile, copies the stream from its start and returns
		/// true; errors opening the file propagate as exceptions.
		/// </summary>
		private static bool SaveStreamToFile(MemoryStream msMemoryStream, String strDownLoadFile)
		{
			FileStream fsFileStream;

			fsFileStream = new FileStream(strDownLoadFile, FileMode.Create, FileAccess.Write);
			if (0 < msMemoryStream.Length)
			{
				msMemoryStream.Seek(0, SeekOrigin.Begin);
			}
			msMemoryStream.CopyTo(fsFileStream);
			fsFileStream.Close();
			return true;
		}

		private static SocketHTTPServerInfo ParseHTTPServerInfo(String strURL)
		{
			SocketHTTPServerInfo shsiReturn;
			String[] saTemp;
			int inPosition;

			shsiReturn = new SocketHTTPServerInfo();
			inPosition = strURL.ToLower().IndexOf("http://");
			if (inPosition >= 0)
			{
				strURL = strURL.Substring("http://".Length);
			}
			inPosition = strURL.IndexOf("/");
			if (inPosition < 0)
			{
				shsiReturn.strHostName = strURL;
				shsiReturn.strPath = "/";
			}
			else
			{
				shsiReturn.strHostName = strURL.Substring(0, inPosition);
				shsiReturn.strPath = strURL.Substring(inPosition);
			}
			inPosition = shsiReturn.strHostName.IndexOf(":");
			if (inPosition < 0)
			{
				shsiReturn.inServerPort = 80;
			}
			else
			{
				saTemp = shsiReturn.strHostName.Split(':');
				shsiReturn.strHostName = saTemp[0];
				Int32.TryParse(saTemp[1], out shsiReturn.inServerPort);
			}
			return shsiReturn;
		}

		/// <summary>
		/// Resolves the host through DNS and returns its first IPv4 (InterNetwork) address as text;
		/// with no IPv4 address it returns an empty string, which makes IPAddress.Parse in
		/// RequestDataBySocket throw.
		/// </summary>
		private static String GetIpByHostName(String strHostName)
		{
			IPHostEntry iheGet;

			iheGet = Dns.GetHostEntry(strHostName);
			foreach (IPAddress paIPAddress in iheGet.AddressList)
			{
				if (paIPAddress.AddressFamily.ToString() == "InterNetwork")
				{
					return paIPAddress.ToString();
				}
			}
			return "";
		}

		/// <summary>
		/// Holds the URL parts that RequestDataBySocket needs; strHostName has the port removed.
		/// </summary>
		private struct SocketHTTPServerInfo
		{
			public String strHostName;
			public int inServerPort;
			public String strPath;
			public String strRequest;
		}
	}
}
