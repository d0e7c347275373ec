/*
 * Wraps a text value in a one-property JSON object keyed by the enum value's name and returns it
 * as JSON text, indented by the Newtonsoft default.
 */
using System.Runtime.CompilerServices;
using MimeKit;
using Newtonsoft.Json.Linq;
using System.Web;

namespace MailChatControl
{
    public class MCMessageTypeHandle
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string MCMessageToString(MCMessageType mcmtType, string strText)
        {
            // A null argument becomes an empty string, so the property always holds a string
            // rather than JSON null.
            if (string.IsNullOrEmpty(strText)) strText = "";
            JObject JsonObject = new JObject();
            JsonObject.Add(mcmtType.ToString(), strText);
            return JsonObject.ToString();
        }
    }
}
