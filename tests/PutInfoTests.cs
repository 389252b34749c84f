using System;
using System.Data;
using DAL;
using Xunit;

public class PutInfoTests
{
    [Fact]
    public void RegistersDeviceThenUpdatesIt()
    {
        string udid = Site.NewUdid();
        Assert.Equal("0000", Site.Register(udid, "iPhone", "Beijing"));
        DataRow row = Site.Query("SELECT MODEL, Region FROM Equipment WHERE UDID='" + udid + "'").Rows[0];
        Assert.Equal(new object[] { "iPhone", "Beijing" }, row.ItemArray);

        Assert.Equal("0000", Site.Register(udid, "iPad", "Shanghai"));
        DataTable rows = Site.Query("SELECT MODEL, Region FROM Equipment WHERE UDID='" + udid + "'");
        Assert.Single(rows.Rows);
        Assert.Equal(new object[] { "iPad", "Shanghai" }, rows.Rows[0].ItemArray);
    }

    [Fact]
    public void AnswersNothingWithoutUdidAndTheErrorForBareText()
    {
        Assert.Equal("", Site.Get("PutInfo.aspx", "MODEL='iPhone'&Region='Beijing'"));
        string udid = "x" + Site.NewUdid();
        string answer = Site.Get("PutInfo.aspx", "UDID=" + udid + "&MODEL='iPhone'&Region='Beijing'");
        Assert.StartsWith("1111", answer);
        Assert.Contains(udid, answer);
    }

    [Fact]
    public void GetDataSetReturnsThePageOfRows()
    {
        string model = Site.NewUdid().Substring(0, 20);
        var udids = new[] { Site.NewUdid(), Site.NewUdid(), Site.NewUdid() };
        Array.Sort(udids, StringComparer.Ordinal);
        foreach (string udid in udids)
        {
            Site.Register(udid, model, "Beijing");
        }
        var ds = SqlHelper.Get_DataSet("SELECT UDID FROM Equipment WHERE MODEL='" + model + "' ORDER BY UDID", SqlHelper.ConnStr, new DataSet(), 1, 1, "Equipment");
        DataTable page = ds.Tables["Equipment"];
        Assert.Single(page.Rows);
        Assert.Equal(udids[1], page.Rows[0]["UDID"]);
    }
}
