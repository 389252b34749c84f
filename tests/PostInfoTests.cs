/*
 * Drives PostInfo.aspx over HTTP. Each test registers devices through PutInfo.aspx under a fresh
 * GUID model, UDID or region, posts a message, and checks both the reply and the SendInfo rows
 * stored for that message. The tests pass Type 1 with a UDID, 2 with a model and 3 with a region.
 * The unique values keep the tests apart in the shared database, so each assertion sees only its
 * own rows.
 */
using System;
using System.Linq;
using MySQLDriverCS;
using Xunit;

public class PostInfoTests
{
    static string Post(int type, string where, string contents)
    {
        return Site.Get("PostInfo.aspx", "Type=" + type + "&" + Site.Arg("Where", where) + "&" + Site.Arg("Contents", contents));
    }

    static string[] SentTo(string contents)
    {
        // Contents goes in as a parameter, so message texts with quotes need no escaping here. The
        // UDIDs are sorted so the check does not depend on row order.
        return Site.Query("SELECT UDIDS FROM SendInfo WHERE Contents=@Contents", new MySQLParameter("@Contents", contents))
            .Rows.Cast<System.Data.DataRow>().Select(r => (string)r["UDIDS"]).OrderBy(u => u).ToArray();
    }

    [Fact]
    public void SendsToEachDeviceOfTheModelAndRecordsIt()
    {
        string model = Guid.NewGuid().ToString("N");
        // Sorted to match the order that SentTo returns.
        var udids = new[] { Site.NewUdid(), Site.NewUdid() }.OrderBy(u => u).ToArray();
        foreach (string udid in udids)
        {
            Site.Register(udid, model, "Beijing");
        }
        string text = "新消息 " + Guid.NewGuid();
        // The reply reads "2 succeeded, 0 failed!", one success for each registered device of the
        // model.
        Assert.Equal("成功2个，失败0个！", Post(2, model, text));
        Assert.Equal(udids, SentTo(text));
    }

    [Fact]
    public void SendsByUdidAndByRegion()
    {
        // The apostrophe checks that a region containing a quote is stored and still matched when
        // posting.
        string region = "Xi'an " + Guid.NewGuid();
        string udid = Site.NewUdid();
        Site.Register(udid, "iPhone", region);

        string text = "by udid " + Guid.NewGuid();
        Assert.Equal("成功1个，失败0个！", Post(1, udid, text));
        Assert.Equal(new[] { udid }, SentTo(text));

        text = "by region " + Guid.NewGuid();
        Assert.Equal("成功1个，失败0个！", Post(3, region, text));
        Assert.Equal(new[] { udid }, SentTo(text));
    }

    [Fact]
    public void AnswersNothingWithoutContentsAndRecordsAQuotedMessage()
    {
        string region = Guid.NewGuid().ToString("N");
        string udid = Site.NewUdid();
        Site.Register(udid, "iPhone", region);

        // With Contents left out, the page answers with an empty body.
        Assert.Equal("", Site.Get("PostInfo.aspx", "Type=3&Where=" + region));
        // The apostrophe checks that a message needing quoting in SQL is still sent and recorded
        // as written.
        string text = "it's " + Guid.NewGuid();
        Assert.Equal("成功1个，失败0个！", Post(3, region, text));
        Assert.Equal(new[] { udid }, SentTo(text));
    }
}
