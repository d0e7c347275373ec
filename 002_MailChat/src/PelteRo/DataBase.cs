namespace PelteRo
{
    /// <summary>
    /// SQL执行
    /// </summary>
    public static class DataBase
    {
        /// <summary>
        /// SQL字符串中的单引号转义
        /// </summary>
        public static string StrTqSql(string strValue)
        {
            return strValue == null ? "" : strValue.Replace("'", "''");
        }

        public static int ExecuteSql(DataLoader table, string strSql)
        {
            int intCount = MySqliteHelper.ExecuteNonQuery(strSql);
            table.Changed();
            return intCount;
        }
    }
}
