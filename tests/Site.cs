/*
 * Helpers shared by the tests: plain GETs against the local site, query arguments with escaped
 * values, fresh device ids, and reads through SqlHelper.ConnStr.
 */
using System;
using System.Data;
using System.Net;
using System.Text;
using DAL;
using MySQLDriverCS;

// The site served by start.sh, and the rows it writes, read through the DAL.
static class Site
{
    public static string Get(string page, string query)
    {
        // The reply is decoded as UTF-8 so the Chinese replies compare equal.
        using (var client = new WebClient { Encoding = Encoding.UTF8 })
        {
            return client.DownloadString("http://127.0.0.1:8080/" + page + "?" + query);
        }
    }

    public static string Arg(string name, string value)
    {
        // Escaping keeps spaces, quotes and non-ASCII text intact in the query string.
        return name + "=" + Uri.EscapeDataString(value);
    }

    public static string NewUdid()
    {
        return Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
    }

    public static string Register(string udid, string model, string region)
    {
        return Get("PutInfo.aspx", Arg("UDID", udid) + "&" + Arg("MODEL", model) + "&" + Arg("Region", region));
    }

    public static DataTable Query(string sql, params MySQLParameter[] values)
    {
        return SqlHelper.Get_DataTable(sql, SqlHelper.ConnStr, "Result", values);
    }
}
