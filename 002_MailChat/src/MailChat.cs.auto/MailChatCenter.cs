using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// 图片表（SQLite Image.db，位于用户数据目录）：按主键或 MD5 读取，插入与更新 MCImage
    /// </summary>
    public static class MailChatCenter
    {
        private const string SQL_CREATE = "CREATE TABLE IF NOT EXISTS image (_id INTEGER PRIMARY KEY AUTOINCREMENT, MD5 TEXT NOT NULL UNIQUE, PATH TEXT, BREVIARY_PATH TEXT, NAME TEXT, "
            + "IMAGE_LENGTH BIGINT NOT NULL DEFAULT 0, IMAGE_WIDTH INT NOT NULL DEFAULT 0, IMAGE_HEIGHT INT NOT NULL DEFAULT 0, UPLOAD_STATE INT NOT NULL DEFAULT 0, "
            + "DOWNLOAD_STATE INT NOT NULL DEFAULT 0, DSCERN_STATE INT NOT NULL DEFAULT 0, DSCERN_TEXT TEXT)";

        /// <summary>
        /// 图片表与图片字典的锁
        /// </summary>
        public static readonly object databaseLockObject = new object();

        private static string DatabasePath
        {
            get { return Path.Combine(AppConfig.UserProfile, "Image.db"); }
        }

        private static DataTable Execute(string strSQL, params object[] arrValues)
        {
            lock (databaseLockObject)
            {
                using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + DatabasePath))
                {
                    conn.Open();
                    using (SQLiteCommand cmdCreate = new SQLiteCommand(SQL_CREATE, conn))
                    {
                        cmdCreate.ExecuteNonQuery();
                    }
                    using (SQLiteCommand cmd = new SQLiteCommand(strSQL, conn))
                    {
                        for (int i = 0; i < arrValues.Length; i++)
                        {
                            cmd.Parameters.AddWithValue("@p" + i, arrValues[i] ?? DBNull.Value);
                        }
                        DataTable dtTable = new DataTable();
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            dtTable.Load(reader);
                        }
                        return dtTable;
                    }
                }
            }
        }

        private static DataRow FirstRow(DataTable dtTable)
        {
            return dtTable.Rows.Count == 0 ? null : dtTable.Rows[0];
        }

        public static DataRow GetMCImageRowFromMD5(string strMD5)
        {
            return FirstRow(Execute("SELECT * FROM image WHERE MD5 = @p0", strMD5));
        }

        public static DataRow GetMCImageRowFromID(long lonId)
        {
            return FirstRow(Execute("SELECT * FROM image WHERE _id = @p0", lonId));
        }

        /// <summary>
        /// 插入（MD5 已有时更新）图片的行，返回其主键
        /// </summary>
        public static long InsertImageRecord(string strMD5, string strPath, string strName, long lonLength, int inWidth, int inHeight)
        {
            Execute("INSERT INTO image (MD5, PATH, NAME, IMAGE_LENGTH, IMAGE_WIDTH, IMAGE_HEIGHT) VALUES (@p0, @p1, @p2, @p3, @p4, @p5) "
                + "ON CONFLICT(MD5) DO UPDATE SET PATH = @p1, NAME = @p2, IMAGE_LENGTH = @p3, IMAGE_WIDTH = @p4, IMAGE_HEIGHT = @p5",
                strMD5, strPath, strName, lonLength, inWidth, inHeight);
            return Convert.ToInt64(GetMCImageRowFromMD5(strMD5)["_id"]);
        }

        /// <summary>
        /// 插入图片的行，图片的 Key 为其主键
        /// </summary>
        public static void InsertMCImage(MCImage mciImage)
        {
            mciImage.Key = InsertImageRecord(mciImage.MD5, mciImage.Path, mciImage.Name, mciImage.Length, mciImage.Width, mciImage.Height).ToString();
            UpdateMCImage(mciImage);
        }

        public static void UpdateMCImage(MCImage mciImage)
        {
            Execute("UPDATE image SET PATH = @p1, BREVIARY_PATH = @p2, NAME = @p3, IMAGE_LENGTH = @p4, IMAGE_WIDTH = @p5, IMAGE_HEIGHT = @p6, "
                + "UPLOAD_STATE = @p7, DOWNLOAD_STATE = @p8, DSCERN_STATE = @p9, DSCERN_TEXT = @p10 WHERE MD5 = @p0",
                mciImage.MD5, mciImage.Path, mciImage.BreviaryPath, mciImage.Name, mciImage.Length, mciImage.Width, mciImage.Height,
                mciImage.UploadState.Value, mciImage.DownloadState.Value, mciImage.DscernState.Value, mciImage.DscernText);
        }
    }
}
