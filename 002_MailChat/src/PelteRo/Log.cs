namespace PelteRo
{
    /// <summary>
    /// 网页邮箱日志：写入程序日志，域名检查记录在SydaRix_dw_ip_all
    /// </summary>
    public class Log
    {
        public static Log Instance { get; } = new Log();

        public DataLoader LogData { get; } = new DataLoader("SydaRix_dw_ip_all");

        public void Info(string strMessage)
        {
            Tools.Log.Info(strMessage);
        }

        /// <summary>
        /// 把记录的地址写入程序日志（bClear时清除记录）
        /// </summary>
        public void SaveLog(bool bClear)
        {
            foreach (System.Data.DataRow row in MySqliteHelper.ExecuteDataTable("Select ip, tag From " + LogData.TableName).Rows)
            {
                Info(row["tag"] + ": " + row["ip"]);
            }
            if (bClear)
            {
                DataBase.ExecuteSql(LogData, "Delete From " + LogData.TableName);
            }
        }
    }
}
