using System.Data;
using MailKit;
using Newtonsoft.Json.Linq;
using Tools;

namespace PelteRo
{
    /// <summary>
    /// 邮件摘要：UID、邮件详情数据与摘要表（SydaRix_EmailSummary）的读写
    /// </summary>
    public partial class MCEmailMessageSummary
    {
        private static SafeDictionary<UniqueId, MCEmailMessageSummary> mAllEmail;
        private UniqueId mUniqueId;
        private JObject mData = new JObject();

        /// <summary>
        /// 邮件详情（body.content、receiveTime）
        /// </summary>
        public JObject Data
        {
            get
            {
                return mData;
            }
            set
            {
                mData = value ?? new JObject();
            }
        }

        /// <summary>
        /// 读取账户文件夹中保存的摘要，加入邮件列表
        /// </summary>
        public static void LoadDataBase(string strAccount, string strFolder)
        {
            DataTable dt = MySqliteHelper.ExecuteDataTable(string.Format("Select * From SydaRix_EmailSummary Where Account = '{0}' And Folder = '{1}'", DataBase.StrTqSql(strAccount), DataBase.StrTqSql(strFolder)));
            foreach (DataRow drRow in dt.Rows)
            {
                MCEmailMessageSummary summary = GetMessageSummary(drRow);
                if (summary != null)
                {
                    summary.Content = drRow["Content"].ToString();
                }
            }
        }
    }
}
