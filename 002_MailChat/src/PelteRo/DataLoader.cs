using System.Collections.Generic;
using System.Data;

namespace PelteRo
{
    /// <summary>
    /// 数据表：表名与查询（数据在MySqliteHelper的数据库中）
    /// </summary>
    public class DataLoader
    {
        /// <summary>
        /// 邮件摘要表的定义
        /// </summary>
        public static readonly Dictionary<string, string> DefaultEmailSummary = new Dictionary<string, string> { { "TableName", "SydaRix_EmailSummary" } };

        public static string GetValuesKey(Dictionary<string, string> dicValues, string strKey)
        {
            return dicValues[strKey];
        }

        public DataLoader(string strTableName)
        {
            TableName = strTableName;
        }

        public string TableName { get; }

        /// <summary>
        /// 查询的第一行，没有时为null
        /// </summary>
        public DataRow GetFromSql(string strSql)
        {
            DataTable dt = MySqliteHelper.ExecuteDataTable(strSql);
            return dt.Rows.Count > 0 ? dt.Rows[0] : null;
        }

        public int GetCount()
        {
            return MySqliteHelper.ExecuteDataTable("Select Count(*) From " + TableName).Rows[0][0].ToString().ToInt();
        }

        /// <summary>
        /// 表的内容已被SQL改变
        /// </summary>
        public virtual void Changed()
        {
        }
    }
}
