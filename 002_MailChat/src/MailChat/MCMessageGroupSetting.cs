using System.Data;
using Newtonsoft.Json.Linq;

namespace MailChatControl
{
    /// <summary>
    /// 服务器推送的群设置变化
    /// </summary>
    public class MCMessageGroupSetting : MCMessage
    {
        private string mSetting;
        /// <summary>
        /// 变化的设置（Json文本）
        /// </summary>
        public string Setting
        {
            get { return this.mSetting; }
            set { this.mSetting = value; }
        }

        private MCMessageGroupSetting(MCMessage msg) : base(msg)
        {
            this.MessageType = MCMessageType.GROUP_SETTING;
        }

        public static MCMessageGroupSetting CreateSubscribe(MCMessage msg, JObject joP)
        {
            MCMessageGroupSetting msgSetting = new MCMessageGroupSetting(msg);
            msgSetting.InitialSubscribe();
            MCMessage.Analysis(msgSetting, joP);
            msgSetting.Setting = joP["data"] == null ? null : joP["data"].ToString();
            return msgSetting;
        }

        /// <summary>
        /// 服务器推送的群事件：按其内容为加入、踢出、退出、解散、改名、公告、转让或禁言的消息
        /// </summary>
        public override MCMessage getServerMessage(long lonBlock)
        {
            base.getServerMessage(lonBlock);
            return (MCMessage)MCMessageGroup.CreateGroupSubscribe(new MCMessageGroup(this), this.JsonMessage) ?? this;
        }

        public static MCMessageGroupSetting CreateDataRow(MCMessage msg, DataRow drMessage)
        {
            MCMessageGroupSetting msgSetting = new MCMessageGroupSetting(msg);
            msgSetting.InitialDataRow(drMessage);
            msgSetting.Setting = Util.MySqlDecode((string)drMessage[TABLE_FIELD_MESSAGE]);
            return msgSetting;
        }
    }
}
