using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Reflection;

namespace PelteRo
{
    /// <summary>
    /// 数据表的行列表：T的公有属性对应列，列表读取一次后共用，直到表被改变
    /// </summary>
    public class DataLoader<T> : DataLoader where T : new()
    {
        private static readonly PropertyInfo[] mProperties = typeof(T).GetProperties();
        private List<T> mList;

        public DataLoader(string strTableName) : base(strTableName)
        {
        }

        public List<T> GetList()
        {
            lock (this)
            {
                if (mList == null)
                {
                    mList = new List<T>();
                    foreach (DataRow row in MySqliteHelper.ExecuteDataTable("Select * From " + TableName + " Order By rowid").Rows)
                    {
                        T item = new T();
                        foreach (PropertyInfo p in mProperties.Where(q => row.Table.Columns.Contains(q.Name) && row[q.Name] != DBNull.Value))
                        {
                            p.SetValue(item, Convert.ChangeType(row[p.Name], p.PropertyType));
                        }
                        mList.Add(item);
                    }
                }
                return mList;
            }
        }

        /// <summary>
        /// 保存为第i行（没有时插入）
        /// </summary>
        public void InsertOrReplace(int i, T item)
        {
            SQLiteParameter[] parameters = mProperties.Select(p => new SQLiteParameter("@" + p.Name, p.GetValue(item)?.ToString())).ToArray();
            string strRowId = string.Format("(Select rowid From {0} Order By rowid Limit 1 Offset {1})", TableName, i);
            int intCount = MySqliteHelper.ExecuteNonQuery(string.Format("Update {0} Set {1} Where rowid = {2}", TableName,
                string.Join(",", mProperties.Select(p => p.Name + " = @" + p.Name)), strRowId), parameters);
            if (intCount == 0)
            {
                MySqliteHelper.ExecuteNonQuery(string.Format("Insert Or Replace Into {0}({1}) Values({2})", TableName,
                    string.Join(",", mProperties.Select(p => p.Name)), string.Join(",", mProperties.Select(p => "@" + p.Name))), parameters);
            }
            Changed();
        }

        public override void Changed()
        {
            lock (this)
            {
                mList = null;
            }
        }
    }
}
