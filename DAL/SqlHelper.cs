/*
 * Wraps MySQLDriverCS calls that run statements against MySQL and fill DataTable or DataSet
 * objects from queries. ConnStr is read once from the web configuration entry "connStr", yet every
 * method takes its own connection string argument. Run_SQL opens a connection through Open_Conn,
 * builds the command with Create_Cmd and releases the connection through Close_Conn. The query
 * methods go through Get_Adapter instead, which pairs an unopened connection with a command and
 * leaves the loading of rows to the adapter.
 */
using System;
using MySQLDriverCS;
using System.Data;
using System.Security.Cryptography;
using System.Web.Configuration;
namespace DAL
{
    public class SqlHelper
    {
        /// <summary>
        /// Set when the class is first initialised; if the "connStr" entry is absent, the indexer
        /// yields null and the ToString call throws, so the first use of the class fails.
        /// </summary>
        public  static string ConnStr = SqlHelper.getConnStr();
        public static string getConnStr()
        {
            return WebConfigurationManager.ConnectionStrings["connStr"].ToString();
        }

        /// <summary>
        /// 打开连接
        /// </summary>
        public static MySQLDriverCS.MySQLConnection Open_Conn(string ConnStr)
        {
            // The connection is handed back already open; the caller owns it and must pass it to
            // Close_Conn.
            MySQLConnection _conn = new MySQLConnection(ConnStr);
            _conn.Open();
            return _conn;
        }
        /// <summary>
        /// 关闭连接
        /// </summary>
        public static void Close_Conn(MySQLDriverCS.MySQLConnection Conn)
        {
            if (Conn != null)
            {
                Conn.Close();
                Conn.Dispose();
            }
            GC.Collect();//清理所有资源
        }
        /// <summary>
        /// 执行 insert,update语句，返回影响行数
        /// </summary>
        public static int Run_SQL(string SQL,string ConnStr, params MySQLDriverCS.MySQLParameter[] Params)
        {
            MySQLDriverCS.MySQLConnection _conn = Open_Conn(ConnStr);
            MySQLDriverCS.MySQLCommand cmd = Create_Cmd(SQL, _conn, Params);
            try
            {
                int result=cmd.ExecuteNonQuery();
                 Close_Conn(_conn);
                 return result;
            }
            catch
            {
                // Any failure during execution is reported as 0, the same value a statement gets
                // when it matches no rows.
                Close_Conn(_conn);
                return 0;
            }
        }
        /// <summary>
        /// 创建一个MYSQLCOMMAND
        /// </summary>
        public static MySQLDriverCS.MySQLCommand Create_Cmd(string SQL, MySQLDriverCS.MySQLConnection Conn, params MySQLDriverCS.MySQLParameter[] Params)
        {
            MySQLDriverCS.MySQLCommand result = new MySQLCommand(SQL, Conn);
            // With no extra arguments, params supplies an empty array, so the loop adds nothing
            // and the command runs unparameterised.
            foreach (MySQLDriverCS.MySQLParameter param in Params)
            {
                result.Parameters.Add(param);
            }
            return result;
        }
        /// <summary>
        /// 执行查询，返回DataTable
        /// </summary>
        public static DataTable Get_DataTable(string SQL, string ConnStr, string Table_name, params MySQLDriverCS.MySQLParameter[] Params)
        {
            MySQLDriverCS.MySQLDataAdapter sda = Get_Adapter(SQL,ConnStr, Params);
            // The returned table carries Table_name as its TableName.
            DataTable dt = new DataTable(Table_name);
            sda.Fill(dt);
            return dt;
        }

        /// <summary>
        /// 创建一个数据适配器
        /// </summary>
        public static MySQLDriverCS.MySQLDataAdapter  Get_Adapter(string  SQL,string ConnStr, params MySQLDriverCS.MySQLParameter[] Params)
        {
            MySQLDriverCS.MySQLConnection _conn = new MySQLConnection(ConnStr);
            // The connection is not opened here; it is only reached through the adapter's Fill.
            MySQLDataAdapter result=new MySQLDataAdapter(Create_Cmd(SQL, _conn, Params));
            return result;
        }

        /// <summary>
        /// 根据数据适配器获得DataSet
        /// </summary>
        public static DataSet Get_DataSet(string SQL, string ConnStr,DataSet Ds)
        {
            // No parameters are passed, so the SQL text must be complete on its own.
            MySQLDriverCS.MySQLDataAdapter sda = Get_Adapter(SQL, ConnStr);
            try
            {
                sda.Fill(Ds);
            }
            catch (Exception e)
            {
                throw e;
            } 
            return Ds;
        }

        /// <summary>
        /// 根据数据适配器获得DataSet
        /// </summary>
        public static DataSet Get_DataSet(string SQL, string ConnStr, DataSet Ds,string tablename)
        {
            MySQLDriverCS.MySQLDataAdapter sda = Get_Adapter(SQL, ConnStr);
            try
            {
                // Rows are loaded into the table named tablename within Ds.
                sda.Fill(Ds, tablename);
            }
            catch (Exception e)
            {
                throw e;
            }
            return Ds;
        }

        /// <summary>
        /// 根据数据适配器获得DataSet
        /// </summary>
        public static DataSet Get_DataSet(string SQL, string ConnStr, DataSet Ds, int StartIndex, int PageSize, string tablename)
        {
            // This connection is separate from the one held inside the adapter; it is closed after
            // the fill returns.
            MySQLDriverCS.MySQLConnection conn=Open_Conn(ConnStr);
            MySQLDriverCS.MySQLDataAdapter sda = Get_Adapter(SQL, ConnStr);
            try
            {
                // Loads at most PageSize records, starting at the zero-based record StartIndex of
                // the result; for StartIndex 20 and PageSize 10 that is records 20 through 29, the
                // 21st to the 30th.
                sda.Fill(Ds, StartIndex, PageSize, tablename);
            }
            catch (Exception e)
            {
                throw e;
            }
            Close_Conn(conn);
            return Ds;
        }

    }
}
