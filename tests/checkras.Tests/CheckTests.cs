using System;
using checkras;
using Xunit;

//the sample project run once through the window's Run, shared by the checks' tests
public class SampleRun
{
    public readonly Sample sample = new Sample();
    public readonly string db;

    public SampleRun()
    {
        db = RunTests.runSample(sample);
    }
}

public class CheckTests : IClassFixture<SampleRun>
{
    readonly string db;

    public CheckTests(SampleRun run)
    {
        db = run.db;
    }

    //the check's rows in the report, and the text of one of its messages
    void assertReported(string checkType, string messageId, string filledIn)
    {
        Assert.True(Convert.ToInt32(Sample.query(db, "Select count(*) From report Where checkType='" + checkType + "'")) > 0);
        string message = (string)Sample.query(db, "Select message From report Where messageId='" + messageId + "'");
        Assert.NotNull(message);
        Assert.DoesNotContain("$", message);
        Assert.Contains(filledIn, message);
    }

    [Fact]
    public void xsCheckReportsTheIneffectiveAreaUnderTheWaterSurface()
    {
        assertReported("XS CHECK", "XS IF 01L", "ground elevation (103)");
    }

    [Fact]
    public void ntCheckReportsTheHighChannelN()
    {
        assertReported("NT CHECK", "NT RC 05", "0.11");
        Assert.Equal("Trib", Sample.query(db, "Select reach From report Where messageId='NT RC 05'"));
    }

    [Fact]
    public void strucCheckReportsTheBridge()
    {
        assertReported("STRUCTURE CHECK", "BR LF 01", "Bridge");
    }

    [Fact]
    public void fwCheckReportsTheSurchargeAboveTheAllowed()
    {
        assertReported("FLOODWAY CHECK", "FW SC 02", "1.04");
        Assert.Equal(2800f, Sample.query(db, "Select rs From report Where messageId='FW SC 02'"));
    }

    [Fact]
    public void multipleProfileCheckReportsTheRarerProfileBelowTheCommonerOne()
    {
        assertReported("MPCHECK", "MP WS 01", "(105.01)");
        Assert.Equal(600f, Sample.query(db, "Select rs From report Where messageId='MP WS 01'"));
    }
}
