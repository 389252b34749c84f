/*
 * Runs SQL Server statements and queries through System.Data.SqlClient, and each call builds a
 * fresh connection from the "connStr" entry returned by getConnStr. Run_SQL and ExecuteSqlByTime
 * open the connection inside using blocks and return the affected-row count, letting a
 * SqlException propagate. Get_DataTable takes its connection from DBconn, fills a DataSet and
 * returns the first table, or null when anything fails.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Configuration;

namespace DAL
{
    public abstract class SqlHelper1
    {
       public static string getConnStr()
        {
            return WebConfigurationManager.ConnectionStrings["connStr"].ToString();
       }
        #region 建立数据库连接


        /// <summary>
        /// Constructing a SqlConnection does not open it; a failure during construction, such as a
        /// malformed connection string, becomes a null return.
        /// </summary>
        public static SqlConnection DBconn()
        {

           try
            {
                  SqlConnection conn = new SqlConnection(getConnStr());
                return conn;
            }
            catch (Exception e)
            {
                 return null;
            }

        }
        #endregion
        #region 返回受影响的行数
        public static int Run_SQL(string SQLString)
        {
            // The using blocks dispose the command and the connection on every exit, including the
            // rethrow below.
            using (SqlConnection conn = new SqlConnection(getConnStr()))
            using (SqlCommand cmd = new SqlCommand(SQLString, conn))
            {
                try
                {
                    conn.Open();
                    int num = cmd.ExecuteNonQuery();
                    return num;
                }
                catch (SqlException e)
                {
                    conn.Close();
                    throw e;
                }
            }
        }
        #endregion
        #region 返回受影响的行数
        /// <param name="Times">超时时间</param>
        public static int ExecuteSqlByTime(string SQLString, int Times)
        {
            using (SqlConnection conn = new SqlConnection(getConnStr()))
            using (SqlCommand cmd = new SqlCommand(SQLString, conn))
            {
                try
                {
                    conn.Open();
                    // Times is in seconds, as SqlCommand.CommandTimeout expects, and 0 means wait
                    // without limit.
                    cmd.CommandTimeout = Times;
                    int num = cmd.ExecuteNonQuery();
                    return num;
                }
                catch (SqlException e)
                {
                    conn.Close(); throw e;
                }
            }
        }

        #endregion
        #region 返回一个表结构

        /// <summary>
        /// 返回一个表结构
        /// </summary>
        public static DataTable Get_DataTable(string SelectString)
        {
            string SelectResult = "";
            SqlConnection conn = DBconn();
            try
            {
                // DBconn returns an unopened connection, so it is opened here before the adapter
                // runs.
                if (conn.State == ConnectionState.Closed)
                {
                    conn.Open();
                }
                SqlDataAdapter objda = new SqlDataAdapter();
                SqlCommand cmd = new SqlCommand(SelectString, conn);
                cmd.CommandType = CommandType.Text;
                objda.SelectCommand = cmd;
                DataSet ds = new DataSet();
                objda.Fill(ds);
                // Only the first result set is returned and any later ones are dropped; a
                // statement with no result set leaves no table, so this index throws and the
                // method returns null.
                return ds.Tables[0];
            }
            catch (Exception erro)
            {
                SelectResult = "数据检索失败：" + erro.Message;
                // Any failure, including a failed open, yields null rather than an exception, so
                // callers must check for null.
                return null;
            }
            finally
            {
                // The finally block closes the connection on both the success path and the failure
                // path.
                if (conn.State != ConnectionState.Closed)
                {
                    conn.Close();
                }
            }
        }
        #endregion
    }
}
