// Replacement of the MailChat API server: the host. HttpListener on 127.0.0.1 only; every request (form post,
// multipart post with a file, url-encoded or JSON body, query string) becomes an MCApiRequest that MCApiRouter answers
// from MCApiState. Run by hand: dotnet run --project stubs/MailChatServer -f net10.0 -- <port> [mail[:password] ...]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MailChatServer
{
    /// <summary>
    /// 请求：路径、表单字段、上传的文件
    /// </summary>
    public class MCApiRequest
    {
        public string Path;
        public string BaseUrl;
        public Dictionary<string, string> Fields = new Dictionary<string, string>();
        public string FileName;
        public byte[] File;
    }

    /// <summary>
    /// MailChat接口服务器的替代：只听127.0.0.1，端口由参数给出
    /// </summary>
    public class MCApiServer
    {
        private HttpListener mListener;
        private Thread mThread;

        public MCApiState State { get; } = new MCApiState();
        public int Port { get; private set; }
        public string BaseUrl => "http://127.0.0.1:" + Port;
        public bool Verbose { get; set; }

        /// <summary>
        /// 启动；端口为0时取一个空闲端口
        /// </summary>
        public void Start(int port)
        {
            if (port == 0)
            {
                TcpListener tcpListener = new TcpListener(IPAddress.Loopback, 0);
                tcpListener.Start();
                port = ((IPEndPoint)tcpListener.LocalEndpoint).Port;
                tcpListener.Stop();
            }
            Port = port;
            mListener = new HttpListener();
            mListener.Prefixes.Add(BaseUrl + "/");
            mListener.Start();
            MCApiRouter router = new MCApiRouter(State);
            mThread = new Thread(() => Listen(router)) { IsBackground = true, Name = "MCApiServer" };
            mThread.Start();
        }

        /// <summary>
        /// 推送：连接MQTT服务器，收到的沟通消息写入记录并转给接收者
        /// </summary>
        public void StartPush(string host, int port)
        {
            new MCApiPush(State).Start(host, port);
        }

        /// <summary>
        /// 停止HTTP（推送仍连着MQTT服务器）
        /// </summary>
        public void Stop()
        {
            if (mListener == null)
                return;
            mListener.Close();
            mListener = null;
        }

        private void Listen(MCApiRouter router)
        {
            HttpListener listener = mListener;
            while (listener != null && listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(router, context));
            }
        }

        private void Handle(MCApiRouter router, HttpListenerContext context)
        {
            try
            {
                MCApiRequest request = Read(context.Request);
                object answer = router.Answer(request, out int status);
                if (Verbose)
                    Console.WriteLine(context.Request.HttpMethod + " " + request.Path + " " + JsonConvert.SerializeObject(request.Fields) + " -> " + status);
                byte[] bytes = answer as byte[];
                context.Response.StatusCode = status;
                context.Response.ContentType = bytes != null ? "application/octet-stream" : "application/json; charset=utf-8";
                if (bytes == null)
                    bytes = Encoding.UTF8.GetBytes(((JToken)answer).ToString(Formatting.None));
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine("MCApiServer: " + exception.Message);
                try { context.Response.Abort(); } catch (Exception) { }
            }
        }

        /// <summary>
        /// 读取请求：multipart（有无Content-Type都可：HttpEncode只在带文件时给出boundary）、JSON、url编码与查询串
        /// </summary>
        private static MCApiRequest Read(HttpListenerRequest httpRequest)
        {
            MCApiRequest request = new MCApiRequest();
            request.Path = httpRequest.Url.AbsolutePath;
            request.BaseUrl = "http://" + (httpRequest.Headers["Host"] ?? httpRequest.Url.Authority);
            byte[] body;
            using (MemoryStream ms = new MemoryStream())
            {
                httpRequest.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }
            string contentType = httpRequest.ContentType ?? "";
            Match match = Regex.Match(contentType, "boundary=\"?([^\";]+)");
            string head = Encoding.UTF8.GetString(body, 0, Math.Min(body.Length, 200));
            if (match.Success)
                ReadMultipart(body, match.Groups[1].Value, request);
            else if (head.StartsWith("--"))
                ReadMultipart(body, head.Substring(2).Split('\r', '\n')[0], request);
            else if (head.TrimStart().StartsWith("{"))
                foreach (var property in JObject.Parse(Encoding.UTF8.GetString(body)).Properties())
                    request.Fields[property.Name] = property.Value.Type == JTokenType.String ? (string)property.Value : property.Value.ToString(Formatting.None);
            else
                ReadUrlEncoded(Encoding.UTF8.GetString(body), request);
            ReadUrlEncoded(httpRequest.Url.Query.TrimStart('?'), request);
            return request;
        }

        private static void ReadUrlEncoded(string text, MCApiRequest request)
        {
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0)
                    continue;
                int index = pair.IndexOf('=');
                string key = Uri.UnescapeDataString((index < 0 ? pair : pair.Substring(0, index)).Replace('+', ' '));
                if (!request.Fields.ContainsKey(key))
                    request.Fields[key] = index < 0 ? "" : Uri.UnescapeDataString(pair.Substring(index + 1).Replace('+', ' '));
            }
        }

        private static void ReadMultipart(byte[] body, string boundary, MCApiRequest request)
        {
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary);
            byte[] blank = Encoding.ASCII.GetBytes("\r\n\r\n");
            int position = IndexOf(body, delimiter, 0);
            while (position >= 0)
            {
                int start = position + delimiter.Length + 2;
                if (start > body.Length || body[start - 2] == '-')
                    return;
                int next = IndexOf(body, delimiter, start);
                int end = (next < 0 ? body.Length : next) - 2;
                int headerEnd = IndexOf(body, blank, start);
                if (headerEnd < 0 || headerEnd > end)
                    return;
                string headers = Encoding.UTF8.GetString(body, start, headerEnd - start);
                byte[] content = new byte[Math.Max(0, end - headerEnd - 4)];
                Array.Copy(body, headerEnd + 4, content, 0, content.Length);
                Match fileName = Regex.Match(headers, "filename=\"([^\"]*)\"");
                if (fileName.Success)
                {
                    request.FileName = fileName.Groups[1].Value;
                    request.File = content;
                }
                else
                {
                    request.Fields[Regex.Match(headers, "name=\"([^\"]*)\"").Groups[1].Value] = Encoding.UTF8.GetString(content);
                }
                position = next;
            }
        }

        private static int IndexOf(byte[] data, byte[] pattern, int start)
        {
            for (int i = start; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                    j++;
                if (j == pattern.Length)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// 手动运行：参数为端口和用户（mail或mail:password，password按客户端发送的形式比较），以及MQTT服务器（tcp://host:port）
        /// </summary>
        public static void Main(string[] args)
        {
            MCApiServer server = new MCApiServer { Verbose = true };
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i].StartsWith("tcp://"))
                {
                    Uri push = new Uri(args[i]);
                    server.StartPush(push.Host, push.Port);
                    continue;
                }
                int index = args[i].IndexOf(':');
                server.State.AddUser(index < 0 ? args[i] : args[i].Substring(0, index), index < 0 ? null : args[i].Substring(index + 1));
            }
            server.Start(args.Length > 0 ? int.Parse(args[0]) : 8080);
            Console.WriteLine("MailChat API server replacement listening on " + server.BaseUrl + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
