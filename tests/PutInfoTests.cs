/*
 * Checks device registration through PutInfo.aspx and the read paths of the DAL's SqlHelper. The
 * registration tests read the Equipment row back to confirm what was stored. The SqlHelper tests
 * call Get_DataTable and Get_DataSet directly against the same database.
 */
using System;
using System.Data;
using System.Linq;
using DAL;
using Xunit;

public class PutInfoTests
{
    [Fact]
    public void RegistersDeviceThenUpdatesIt()
    {
        string udid = Site.NewUdid();
        string device = "SELECT MODEL, Region FROM Equipment WHERE UDID='" + udid + "'";
        // "0000" is the reply for a stored registration.
        Assert.Equal("0000", Site.Register(udid, "iPhone", "Beijing"));
        Assert.Equal(new object[] { "iPhone", "Beijing" }, Assert.Single(Site.Query(device).Rows.Cast<DataRow>()).ItemArray);

        // Registering the same UDID again: Assert.Single shows the existing row is updated rather
        // than a second row added.
        Assert.Equal("0000", Site.Register(udid, "iPad", "Shanghai"));
        Assert.Equal(new object[] { "iPad", "Shanghai" }, Assert.Single(Site.Query(device).Rows.Cast<DataRow>()).ItemArray);
    }

    [Fact]
    public void AnswersNothingWithoutUdidAndStoresAnOmittedRegionAsNull()
    {
        // Without a UDID the page replies with an empty body.
        Assert.Equal("", Site.Get("PutInfo.aspx", "MODEL=iPhone&Region=Beijing"));
        string udid = Site.NewUdid();
        // The %20 and the apostrophe check that the model is decoded and stored exactly as sent.
        Assert.Equal("0000", Site.Get("PutInfo.aspx", "UDID=" + udid + "&MODEL=Tom's%20iPhone"));
        DataRow device = Assert.Single(Site.Query("SELECT MODEL, Region FROM Equipment WHERE UDID='" + udid + "'").Rows.Cast<DataRow>());
        Assert.Equal(new object[] { "Tom's iPhone", DBNull.Value }, device.ItemArray);
    }

    [Fact]
    public void GetDataTableHandsItsConnectionBackToThePool()
    {
        // With one pooled connection and a 3-second timeout, the second call would time out unless
        // the first call returned its connection to the pool.
        string connStr = SqlHelper.ConnStr + ";Maximum Pool Size=1;Connection Timeout=3";
        for (int i = 0; i < 2; i++)
        {
            Assert.Single(SqlHelper.Get_DataTable("SELECT 1", connStr, "One").Rows);
        }
    }

    [Fact]
    public void GetDataSetReturnsThePageOfRows()
    {
        string model = Guid.NewGuid().ToString("N");
        var udids = new[] { Site.NewUdid(), Site.NewUdid(), Site.NewUdid() };
        // NewUdid yields only digits and lowercase hex letters, so ordinal order matches the
        // query's ORDER BY UDID.
        Array.Sort(udids, StringComparer.Ordinal);
        foreach (string udid in udids)
        {
            Site.Register(udid, model, "Beijing");
        }
        // The assertions expect the arguments 1, 1 to skip one row and return one, so the page
        // holds udids[1].
        var ds = SqlHelper.Get_DataSet("SELECT UDID FROM Equipment WHERE MODEL='" + model + "' ORDER BY UDID", SqlHelper.ConnStr, new DataSet(), 1, 1, "Equipment");
        DataTable page = ds.Tables["Equipment"];
        Assert.Single(page.Rows);
        Assert.Equal(udids[1], page.Rows[0]["UDID"]);
    }
}
