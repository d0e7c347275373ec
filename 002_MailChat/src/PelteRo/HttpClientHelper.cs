using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using Tools;

namespace PelteRo
{
    /// <summary>
    /// 网页邮箱的请求：应答的文字与JSON通过事件交出
    /// </summary>
    public class HttpClientHelper
    {
        public event EventHandler<EventArgs<JObject>> OnData;
        public event EventHandler<EventArgs<string>> OnStringData;

        /// <summary>
        /// POST JSON
        /// </summary>
        public void PostData(string strUrl, JObject joData, int intTimeout)
        {
            Request(strUrl, Encoding.UTF8.GetBytes(joData.ToString()), intTimeout);
        }

        public void GetData(string strUrl, int intTimeout)
        {
            Request(strUrl, null, intTimeout);
        }

        private void Request(string strUrl, byte[] data, int intTimeout)
        {
            string strResult;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(strUrl);
                request.Timeout = intTimeout;
                if (data != null)
                {
                    request.Method = "POST";
                    request.ContentType = "application/json; charset=utf-8";
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(data, 0, data.Length);
                    }
                }
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    strResult = reader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                Tools.Log.Error(strUrl + ": " + ex.Message);
                return;
            }
            OnStringData?.Invoke(this, new EventArgs<string>(strResult));
            JObject joResult;
            try
            {
                joResult = JObject.Parse(strResult);
            }
            catch (Exception)
            {
                return;
            }
            OnData?.Invoke(this, new EventArgs<JObject>(joResult));
        }
    }
}
