/*
 * Runs raw SQL text against the database in ConnectString through MySqlConnector, opening and
 * disposing a connection or adapter on every call, so no connection outlives a method. Two error
 * styles sit side by side: the one-argument QueryToDataSet and QueryData let exceptions escape,
 * while the four-argument QueryToDataSet and UpdataToDatabase catch every exception and return its
 * message, with "" meaning success. QueryData also folds a missing row and a NULL value into "",
 * so callers cannot tell them apart.
 */
using System;
using System.Data;
using MySqlConnector;

namespace BrateRex.Qx
{
    /// <summary>
    /// 数据库访问：按SQL语句查询、更新
    /// </summary>
    public static class DBHelper
    {
        /// <summary>
        /// 数据库连接字符串：取环境变量 QX_CONNECTSTRING，否则为 db/start.sh 在本机启动的数据库
        /// </summary>
        public static string ConnectString = Environment.GetEnvironmentVariable("QX_CONNECTSTRING")
            ?? "Server=127.0.0.1;Port=3307;Database=qx;User ID=qx;Password=qx";

        public static bool IsSQLServer = false;

        /// <summary>
        /// Throws on a bad statement or connection; the adapter names the first result table
        /// "Table", and callers read it as Tables[0].
        /// </summary>
        public static DataSet QueryToDataSet(string strSql)
        {
            DataSet dstData = new DataSet();
            using (MySqlDataAdapter adapter = new MySqlDataAdapter(strSql, ConnectString))
            {
                adapter.Fill(dstData);
            }
            return dstData;
        }

        /// <summary>
        /// 查询数据填入数据集（给定表名时填入该表），成功返回""，否则返回错误信息
        /// </summary>
        public static string QueryToDataSet(string strCon, string strSql, DataSet dstData, string strTableName = null)
        {
            try
            {
                using (MySqlDataAdapter adapter = new MySqlDataAdapter(strSql, strCon))
                {
                    // Given a name, the adapter fills the table of that name in dstData, creating
                    // it when absent and adding rows to it otherwise.
                    if (strTableName == null)
                        adapter.Fill(dstData);
                    else
                        adapter.Fill(dstData, strTableName);
                }
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 返回第一行第一列的值，无数据时返回""
        /// </summary>
        public static string QueryData(string strSql)
        {
            using (MySqlConnection conn = new MySqlConnection(ConnectString))
            using (MySqlCommand cmd = new MySqlCommand(strSql, conn))
            {
                conn.Open();
                object value = cmd.ExecuteScalar();
                // ExecuteScalar gives null when no row comes back and DBNull when the first column
                // is NULL; both become "", the same as an empty string.
                return value == null || value == DBNull.Value ? "" : value.ToString();
            }
        }

        /// <summary>
        /// 执行插入、更新语句，成功返回""，否则返回错误信息
        /// </summary>
        public static string UpdataToDatabase(string strSql)
        {
            try
            {
                using (MySqlConnection conn = new MySqlConnection(ConnectString))
                using (MySqlCommand cmd = new MySqlCommand(strSql, conn))
                {
                    conn.Open();
                    cmd.ExecuteNonQuery();
                }
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
