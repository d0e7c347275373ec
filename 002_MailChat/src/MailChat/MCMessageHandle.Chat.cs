using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json.Linq;

namespace MailChatControl
{
    /// <summary>
    /// 消息处理：沟通消息（不是服务器推送的类型）的解析，本地消息的读取
    /// </summary>
    public static partial class MCMessageHandle
    {
        /// <summary>
        /// 解析沟通消息（Json）：按消息类型交给其子类，不认识的类型为 null
        /// </summary>
        public static MCMessage AnalysisChatMessage(JObject joData, long lonBlock)
        {
            MCMessage msg = MCMessage.Analysis(joData);
            switch (msg.MessageType)
            {
                case MCMessageType.ChatText:
                    msg = MCMessageText.CreateSubscribe(msg, joData);
                    break;
                case MCMessageType.ChatFile:
                    msg = MCMessageFile.CreateSubscribe(msg, joData);
                    break;
                case MCMessageType.ChatImage:
                    msg = MCMessageImage.CreateSubscribe(msg, joData);
                    break;
                case MCMessageType.ChatVoice:
                    msg = MCMessageVoice.CreateSubscribe(msg, joData);
                    break;
                case MCMessageType.ChatLink:
                    msg = MCMessageLink.CreateSubscribe(msg, joData);
                    break;
                case MCMessageType.FEEDBACK:
                    msg = MCMessageFeedBack.CreateSubscribe(msg, joData);
                    break;
                case MCMessageType.SHOWHINT:
                    msg = MCMessageShowHint.CreateSubscribe(msg, joData);
                    break;
                default:
                    return null;
            }
            if (msg == null)
            {
                return null;
            }
            msg.mServerBlockId = lonBlock;
            return msg;
        }

        /// <summary>
        /// 解析本地消息表中的沟通消息，不认识的类型为 null
        /// </summary>
        public static MCMessage AnalysisChatMessage(DataRow drRow)
        {
            MCMessage msg = new MCMessage();
            msg.InitialDataRow(drRow);
            switch (msg.MessageType)
            {
                case MCMessageType.ChatText:
                    return MCMessageText.CreateDataRow(msg, drRow);
                case MCMessageType.ChatFile:
                    return MCMessageFile.CreateDataRow(msg, drRow);
                case MCMessageType.ChatImage:
                    return MCMessageImage.CreateDataRow(msg, drRow);
                case MCMessageType.ChatVoice:
                    return MCMessageVoice.CreateDataRow(msg, drRow);
                case MCMessageType.ChatLink:
                    return MCMessageLink.CreateSubscribe(msg, msg.JsonMessage);
                case MCMessageType.FEEDBACK:
                    return MCMessageFeedBack.CreateDataRow(msg, drRow);
                case MCMessageType.SHOWHINT:
                    return MCMessageShowHint.CreateSubscribe(msg, msg.JsonMessage);
                default:
                    return null;
            }
        }

        /// <summary>
        /// 会话早于 lonMaxTime（为0时最新）的本地消息，本地没有时从服务器取
        /// </summary>
        public static Boolean TryGetChatLocalBlockMessages(MCChat mccChat, long lonMaxTime, int inCount, out List<MCMessage> listMessage)
        {
            listMessage = lonMaxTime > 0
                ? MCChatLocalMgr.Instance.SelectChatBeforeBlockMessage(mccChat, 0, lonMaxTime, inCount)
                : MCChatLocalMgr.Instance.SelectChatLatestBlockMessage(mccChat, inCount);
            if (listMessage.Count > 0)
            {
                mccChat.mlonTopLocalTime = listMessage[listMessage.Count - 1].mTime;
                return true;
            }
            return lonMaxTime > 0
                ? TyrGetChatBeforeServerMessages(mccChat, 0, lonMaxTime, inCount, out listMessage)
                : TryGetChatLatestServerMessages(mccChat, inCount, out listMessage);
        }

        /// <summary>
        /// 会话在两个时间之间发送失败的本地消息
        /// </summary>
        public static Boolean TryGetChatLocalFailureMessages(MCChat mccChat, long lonMinTime, long lonMaxTime, int inCount, out List<MCMessage> listMessage)
        {
            listMessage = mccChat.MCDatabase.SelectFailure(lonMinTime, lonMaxTime, inCount);
            return listMessage.Count > 0;
        }
    }
}
