using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace MailChat.Tests.Support
{
    /// <summary>
    /// HTTP server on 127.0.0.1 for the Tools tests:
    /// /echo answers the form fields and uploaded files it received as JSON, /file serves FileBytes,
    /// /error answers 500 with a JSON body, /text answers plain text, /beian serves an ICP filing page,
    /// /svc/WebService.asmx answers a SOAP call with the method and parameters it received.
    /// </summary>
    public sealed class ToolsHttpServer : IDisposable
    {
        private readonly HttpListener mListener = new HttpListener();
        private readonly Thread mThread;

        public ToolsHttpServer()
        {
            int port = LocalPorts.Free();
            Address = "127.0.0.1:" + port;
            mListener.Prefixes.Add("http://" + Address + "/");
            mListener.Start();
            mThread = new Thread(Serve) { IsBackground = true };
            mThread.Start();
        }

        /// <summary>host:port</summary>
        public string Address { get; }

        public string Url(string path) => "http://" + Address + path;

        public byte[] FileBytes { get; } = Encoding.UTF8.GetBytes("file body 文件 " + Guid.NewGuid());

        private void Serve()
        {
            while (mListener.IsListening)
            {
                HttpListenerContext context;
                try { context = mListener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception ex) { Reply(context.Response, 599, "text/plain", Encoding.UTF8.GetBytes(ex.ToString())); }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            byte[] body;
            using (MemoryStream ms = new MemoryStream())
            {
                context.Request.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }
            switch (context.Request.Url.AbsolutePath)
            {
                case "/echo":
                    JObject fields = new JObject(), files = new JObject();
                    ParseMultipart(context.Request.ContentType, body, fields, files);
                    JObject echo = new JObject { ["status"] = new JObject { ["code"] = 0 }, ["method"] = context.Request.HttpMethod, ["fields"] = fields, ["files"] = files };
                    Reply(context.Response, 200, "application/json", Encoding.UTF8.GetBytes(echo.ToString()));
                    break;
                case "/file":
                    Reply(context.Response, 200, "application/octet-stream", FileBytes);
                    break;
                case "/error":
                    Reply(context.Response, 500, "application/json", Encoding.UTF8.GetBytes("{\"status\":{\"code\":500,\"text\":\"server error\"}}"));
                    break;
                case "/text":
                    Reply(context.Response, 200, "text/plain", Encoding.UTF8.GetBytes("not json"));
                    break;
                case "/beian":
                    Reply(context.Response, 200, "text/html", Encoding.UTF8.GetBytes("<html><body><div class=\"f\" id=\"fb_beian\"><a>京ICP备</a>123456789号</br>ICP备案</div></body></html>"));
                    break;
                case "/svc/WebService.asmx":
                    JObject soap = new JObject { ["SOAPAction"] = context.Request.Headers["SOAPAction"] };
                    Match call = Regex.Match(Encoding.UTF8.GetString(body), "<soap:Body>\\s*<(\\w+)[^>]*>([\\s\\S]*?)</\\1>");
                    foreach (Match parameter in Regex.Matches(call.Groups[2].Value, "<(\\w+)>([^<]*)</\\1>"))
                        soap[parameter.Groups[1].Value] = parameter.Groups[2].Value;
                    string xml = "<MSG result=\"1\" method=\"" + call.Groups[1].Value + "\">" + WebUtility.HtmlEncode(soap.ToString()) + "</MSG>";
                    Reply(context.Response, 200, "text/xml", Encoding.UTF8.GetBytes(xml));
                    break;
                default:
                    Reply(context.Response, 404, "text/plain", new byte[0]);
                    break;
            }
        }

        // multipart/form-data: fields as text, files as { filename, text, length }
        private static void ParseMultipart(string contentType, byte[] body, JObject fields, JObject files)
        {
            Match boundary = Regex.Match(contentType ?? "", "boundary=([^;]+)");
            if (!boundary.Success)
                return;
            Encoding latin1 = Encoding.GetEncoding(28591);
            string text = latin1.GetString(body);
            foreach (string part in text.Split(new[] { "--" + boundary.Groups[1].Value }, StringSplitOptions.None))
            {
                int headerEnd = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                Match name = Regex.Match(part, "name=\"([^\"]*)\"(?:; filename=\"([^\"]*)\")?");
                if (headerEnd < 0 || !name.Success)
                    continue;
                string content = part.Substring(headerEnd + 4);
                if (content.EndsWith("\r\n"))
                    content = content.Substring(0, content.Length - 2);
                string value = Encoding.UTF8.GetString(latin1.GetBytes(content));
                if (name.Groups[2].Success)
                    files[name.Groups[1].Value] = new JObject { ["filename"] = Encoding.UTF8.GetString(latin1.GetBytes(name.Groups[2].Value)), ["text"] = value, ["length"] = content.Length };
                else
                    fields[name.Groups[1].Value] = value;
            }
        }

        private static void Reply(HttpListenerResponse response, int status, string contentType, byte[] body)
        {
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        public void Dispose()
        {
            mListener.Close();
        }
    }
}
