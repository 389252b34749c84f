/*
 * Registers a device in the Equipment table, or updates it, from the UDID, MODEL and Region
 * request parameters. Page_Load skips postbacks and requests without a UDID. PutInfo looks up the
 * UDID and either updates MODEL and Region on the existing row or inserts a new one.
 */
using System;
using System.Data;
using DAL;
using MySQLDriverCS;
using System.Data.SqlClient;

public partial class _PutInfo : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!this.IsPostBack)
        {
            string UDID = Request["UDID"];
            string MODEL = Request["MODEL"];
            string Region = Request["Region"];        
            // MODEL and Region are not checked and are stored as given, even when null or empty.
            if ( String.IsNullOrEmpty(UDID)) 
             {
                return; 
             }
                PutInfo(UDID, MODEL, Region);
         
        }
    }

    #region 传入数据

    /// <summary>
    /// Writes "0000" when the update or insert affects a row. Writes nothing when it reports zero
    /// rows, and "1111" plus the error text when anything throws.
    /// </summary>
    private void PutInfo(string UDID, string MODEL, string Region)
    {
        try
        {
            string strSql = "SELECT UDID FROM Equipment where UDID=@UDID";
            DataTable dt = SqlHelper.Get_DataTable(strSql, SqlHelper.ConnStr, "Equipment", new MySQLParameter("@UDID", UDID));
            if (dt.Rows.Count > 0)
            {
                string SqlStr = "UPDATE Equipment SET MODEL =@MODEL,Region = @Region WHERE UDID = @UDID";
                int result = SqlHelper.Run_SQL(SqlStr, SqlHelper.ConnStr, new MySQLParameter("@UDID", UDID), new MySQLParameter("@MODEL", MODEL), new MySQLParameter("@Region", Region));
                if (result > 0)
                {
                    Response.Write("0000");
                }          
            }
            else
            {
                string SqlStr2 = "INSERT INTO Equipment(UDID,MODEL,Region)" +
                                               "VALUES(@UDID,@MODEL,@Region)";
                int result2 = SqlHelper.Run_SQL(SqlStr2, SqlHelper.ConnStr, new MySQLParameter("@UDID", UDID), new MySQLParameter("@MODEL", MODEL), new MySQLParameter("@Region", Region));
                if (result2 > 0)
                {
                    Response.Write("0000");
                }            
            }

        }
        catch (Exception ex)
        {
            Response.Write("1111");
            // The message follows "1111" directly with no separator.
            Response.Write(ex.Message);
        }

    }

    #endregion
}
