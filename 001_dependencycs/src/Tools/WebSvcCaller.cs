/*
 * Calls a web service by POST, GET or SOAP and returns the reply as an XmlDocument. Parameters
 * from a Hashtable become a URL-encoded <root> XML string, or for SOAP a UTF-8 envelope with one
 * element per key, and are sent as the request body except for GET. Every outcome is an
 * XmlDocument: errors become an MSG element carrying the escaped exception message. Replies whose
 * MSG text starts with <root> are moved into the static htResultData and replaced by a fixed
 * success message.
 */
using System;
using System.Net;
using System.Xml;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Collections;
using System.Web;
using NLog;

namespace Tools
{
	public class WebSvcCaller
	{
		/// <summary>
		/// Shared by all calls; each result stored under DataList overwrites the previous one.
		/// </summary>
		private static Hashtable htResultData = new Hashtable();

		public static XmlDocument QueryPostWebService(String URL, String MethodName, Hashtable Pars)
		{
			return QueryWebService(URL, MethodName, Pars, "POST");
		}

		public static XmlDocument QueryGetWebService(String URL, String MethodName, Hashtable Pars)
		{
			return QueryWebService(URL, MethodName, Pars, "GET");
		}

		public static XmlDocument QuerySoapWebService(String URL, String MethodName, Hashtable Pars)
		{
			return QueryWebService(URL, MethodName, Pars, "SOAP");
		}

		private static XmlDocument QueryWebService(String URL, String MethodName, Hashtable Pars, String strMethod)
		{
			XmlDocument htRet;
			String Pars_string, soap_action;
			byte[] Pars_byte;
			HttpWebRequest objWebReq;

			try
			{
				htRet = new XmlDocument();
				Pars_string = BuildParameterString(Pars);
				Pars_byte = EncodeParameters(Pars, MethodName, strMethod);
				var objCN = new CookieContainer();
				objWebReq = HttpWebRequest.Create(URL) as HttpWebRequest;
				// GetTimeout(1) is (1*5*12000)/10 = 6000 milliseconds.
				objWebReq.Timeout = GetTimeout(1);
				objWebReq.Method = strMethod;
				objWebReq.ContentType = "application/x-www-form-urlencoded";
				if ("SOAP" == strMethod)
				{
					objWebReq.Method = "POST";
					objWebReq.ContentType = "text/xml; charset=utf-8";
					// WriteRequestData later sets ContentLength again to the real body length,
					// which overrides this value.
					objWebReq.ContentLength = Pars_string.Length;
					soap_action = SetWebRequest(MethodName, URL);
					objWebReq.Headers.Add("SOAPAction", soap_action);
				}
				objWebReq.CookieContainer = objCN;
				// GET requests send no body, so their parameters are not transmitted.
				if (Pars_byte != null && Pars_byte.Length != 0 && "GET" != strMethod)
				{
					WriteRequestData(objWebReq, Pars_byte);
				}
				using (WebResponse objWebResponse = objWebReq.GetResponse())
				{
					htRet = ReadXmlResponse(objWebResponse);
					htRet = ProcessResult(htRet);
				}
			}
			catch (Exception ex)
			{
				htRet = new XmlDocument();
				LoggerHandle.Error(ex);
				htRet.LoadXml("<MSG rvcode=\"" + SecurityElement.Escape(ex.Message) + "\" resultcontent=\"\"/>");
			}
			return htRet;
		}

		private static String EscapeDataString(String str)
		{
			return Uri.EscapeDataString(str);
		}

		/// <summary>
		/// Starts with the URL-encoded &lt;root&gt; string in the system default encoding; for
		/// SOAP, the envelope bytes replace it. Booleans are written as lowercase true/false, and
		/// other values pass through FormatValue and SecurityElement.Escape. On any exception the
		/// error is logged and whatever was built so far, possibly null, is returned.
		/// </summary>
		private static Byte[] EncodeParameters(Hashtable htPars, String MethodName, String strMethod)
		{
			Byte[] Pars_byte;
			System.Text.StringBuilder sb;

			Pars_byte = null;
			try
			{
				String key;

				Pars_byte = System.Text.Encoding.Default.GetBytes(BuildParameterString(htPars));
				sb = new System.Text.StringBuilder();
				sb.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
				sb.AppendLine("<soap:Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">");
				sb.AppendLine(" <soap:Body>");
				sb.AppendLine("  <" + MethodName + " xmlns=\"http://tempuri.org/\">");
				var enu = htPars.Keys.GetEnumerator();
				while (enu.MoveNext())
				{
					switch (htPars[key = enu.Current.ToString()].GetType().Name.ToLower())
					{
						case "boolean":
							sb.AppendLine("   <" + key + ">" + (((Boolean) htPars[key]) ? "true" : "false") + "</" + key + ">");
							break;
						default:
							sb.AppendLine("   <" + key + ">" + SecurityElement.Escape(FormatValue(htPars[key])) + "</" + key + ">");
							break;
					}
				}
				sb.AppendLine("  </" + MethodName + ">");
				sb.AppendLine(" </soap:Body>");
				sb.AppendLine("</soap:Envelope>");

				if ("SOAP" == strMethod)
				{
					Pars_byte = System.Text.Encoding.UTF8.GetBytes(sb.ToString());
				}

			}
			catch (Exception ex)
			{
				LoggerHandle.Error(ex);
			}
			return Pars_byte;
		}

		private static String FormatValue(Object a)
		{
			switch (a.GetType().Name.ToLower())
			{
				case "timespan":
					return RegularExpressionHandle.Slice((TimeSpan) a, null, null, 6);
				case "datetime":
					return DateTimeHandle.Format((DateTime) a, DateTimeHandle.DateTimeFormat.ISO8601);
				default:
					return a.ToString();
			}
		}

		private static void WriteRequestData(HttpWebRequest request, Byte[] Pars_byte)
		{
			Stream objStream;
			request.ContentLength = Pars_byte.Length;
			objStream = request.GetRequestStream();
			objStream.Write(Pars_byte, 0, Pars_byte.Length);
			objStream.Close();
		}

		/// <summary>
		/// Keys containing [] must map to arrays, and each element becomes its own tag named by the
		/// key without []. For example, {"id[]": [1,2]} gives
		/// &lt;root&gt;&lt;id&gt;1&lt;/id&gt;&lt;id&gt;2&lt;/id&gt;&lt;/root&gt; before URL
		/// encoding. Other values are inserted as their ToString text.
		/// </summary>
		private static String BuildParameterString(Hashtable htPars)
		{
			String strParam;
			String[] keys;
			Object okey, ovalue;
			strParam = "<root>";
			keys = new String[htPars.Count];
			htPars.Keys.CopyTo(keys, 0);
			for (int i = 0; i < htPars.Count; ++i)
			{
				okey = keys[i].ToString();
				ovalue = htPars[keys[i]];
				if (((String) okey).Contains(@"[]"))
				{
					foreach (var reValue in (Array) ovalue)
					{
						strParam += "<" + ((String) okey).Replace(@"[]", "") + ">";
						strParam += reValue.ToString();
						strParam += "</" + ((String) okey).Replace(@"[]", "") + ">";
					}

				}
				else
				{
					strParam += "<" + okey + ">";
					strParam += ovalue.ToString();
					strParam += "</" + okey + ">";
				}
			}
			strParam += "</root>";
			return System.Web.HttpUtility.UrlEncode(strParam);
		}

		/// <summary>
		/// If the root MSG node's text starts with &lt;root&gt;, that text is stored quoted in
		/// htResultData with every &amp;# turned into &amp;. The document is then replaced by the
		/// fixed result="0" message, and a failure here also yields that message.
		/// </summary>
		private static XmlDocument ProcessResult(XmlDocument htRet)
		{
			XmlNode objNode;
			try
			{
				objNode = htRet.SelectSingleNode("MSG");
				if (null != objNode && objNode.InnerText.StartsWith("<root>") == true)
				{
					htResultData["DataList"] = "'" + objNode.InnerText.Replace("&#", "&") + "'";
					htRet.LoadXml("<MSG result=\"0\" resultcontent=\"查询成功\" ></MSG>");
				}
				return htRet;
			}
			catch (Exception ex)
			{
				htRet = new XmlDocument();
				LoggerHandle.Error(ex);
				htRet.LoadXml("<MSG result=\"0\" resultcontent=\"查询成功\" ></MSG>");
				return htRet;
			}
		}

		private static String SetWebRequest(String method, String WebServiceString)
		{
			String string_uri;
			String[] uri_list;
			String return_str;
			string_uri = WebServiceString.Substring(0, WebServiceString.Length - "WebService.asmx".Length);
			uri_list = string_uri.Split('/');
			return_str = uri_list[2] + "/" + uri_list[3] + "/" + method;
			return return_str;
		}

		/// <summary>
		/// DTD processing is prohibited and no resolver is set, so documents with a DTD are
		/// rejected and no external resources are loaded while parsing.
		/// </summary>
		private static XmlDocument ReadXmlResponse(WebResponse objResponse)
		{
			XmlDocument xdXml;

			xdXml = new XmlDocument();
			xdXml.XmlResolver = null;
			using (XmlTextReader objReader = new XmlTextReader(objResponse.GetResponseStream()))
			{
				objReader.DtdProcessing = DtdProcessing.Prohibit;
				objReader.XmlResolver = null;
				xdXml.Load(objReader);
				return xdXml;
			}
		}

		private static Int32 GetTimeout(Int32 a)
		{
			return ((a * 5) * 12000) / 10;
		}
	}

}
