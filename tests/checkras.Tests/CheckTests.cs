using System;
using System.IO;
using System.Text.RegularExpressions;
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

/// <summary>
/// xUnit builds one SampleRun for this class, so every test here reads the same database. Tests
/// that need an edited sample run their own.
/// </summary>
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
        // The check must have written at least one row. Its message must hold no '$' and must
        // contain filledIn.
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
        // rs comes back as a float, so the expected value must be 2800f: an int 2800 would not
        // equal it.
        Assert.Equal(2800f, Sample.query(db, "Select rs From report Where messageId='FW SC 02'"));
    }

    [Fact]
    public void multipleProfileCheckReportsTheRarerProfileBelowTheCommonerOne()
    {
        assertReported("MPCHECK", "MP WS 01", "(105.01)");
        Assert.Equal(600f, Sample.query(db, "Select rs From report Where messageId='MP WS 01'"));
    }

    [Fact]
    public void strucCheckReportsWeirFlowWhileSection2sIneffectiveAreaIsInEffect()
    {
        //the culvert's 1% profile: weir flow, velocity head 0.73 at section 2 (0.33 at section 1), section 2's areas at 103.3 above 101.55
        assertReported("STRUCTURE CHECK", "ST GD 03S2", "for the 1%-annual-chance profile while");
    }

    //runs a copy of the sample with one of its files edited
    static string runVariant(string file, Func<string, string> edit)
    {
        Sample sample = new Sample();
        sample.edit(file, edit);
        return RunTests.runSample(sample);
    }

    [Fact]
    public void xsAndNtChecksReportTheVariedSections()
    {
        // string.Replace leaves the text unchanged when the old part is not found. A sample that
        // no longer matches therefore shows up only as a failed assertion below, not here.
        string db = runVariant("Sample.g01", g => g
            //section 3 of the bridge (2600): two ineffective areas on the left, and a contraction coefficient of 0.1
            .Replace("#XS Ineff= 2 , 0 \n       0     160   108.5     300     500   108.5\nPermanent Ineff=\n       F       F",
                "#XS Ineff= 3 , 0 \n       0      60   108.5     100     160   108.5     300     500   108.5\nPermanent Ineff=\n       F       F       F")
            .Replace("XS HTab Starting El and Incr=99.3,0.3, 100 \nXS HTab Horizontal Distribution= 0 , 0 , 0 \nExp/Cntr=0.5,0.3",
                "XS HTab Starting El and Incr=99.3,0.3, 100 \nXS HTab Horizontal Distribution= 0 , 0 , 0 \nExp/Cntr=0.5,0.1")
            //at 900 the block alone, on the right, from the channel (ground 92.75) to the last ground point
            .Replace("     420     480  101.75", "     240     500  101.75")
            //at 1000 the ground at the left levee 97.2
            .Replace("      80   102.5      88   96.55", "      80    97.2      88   96.55"));
        Assert.Equal(2600f, Sample.query(db, "Select rs From report Where messageId='XS IF 02L'"));
        Assert.Equal(900f, Sample.query(db, "Select rs From report Where messageId='XS BO 01R'"));
        Assert.Contains("behind the left levee (97.2)", (string)Sample.query(db, "Select message From report Where messageId='XS LV 05L'"));
        Assert.Equal(2600f, Sample.query(db, "Select rs From report Where messageId='NT TL 01S3'"));
    }

    [Fact]
    public void strucCheckRunsItsGeometryChecksWhenSection3HasNoResults()
    {
        Sample sample = new Sample();
        string csv = sample.file("Sample.O01.csv");
        // Drops every result row of Upper 2600, the bridge's section 3. Only the rows of that
        // section go; the rest of the file is kept.
        File.WriteAllLines(csv, Array.FindAll(File.ReadAllLines(csv), line => !line.StartsWith("Sample Creek,Upper,2600,")));
        RunTests.runSample(sample);
        string log = sample.file(Path.Combine("logs", "errlog.txt"));
        // A missing log means nothing was logged, so it counts the same as a log without the
        // method's name.
        Assert.DoesNotContain("strucCheck_geometry()", File.Exists(log) ? File.ReadAllText(log) : "");
    }

    [Fact]
    public void multipleProfileCheckKeepsAnEarlierDifferenceInTheUpstreamMethods()
    {
        //Lower's upstream end given normal depth for the 1% profile alone: the last two boundaries (Trib's and Lower's) then agree
        string db = runVariant("Sample.f01", f => f.Replace("Lower           , 2 \nUp Type= 0 \n", "Lower           , 2 \nUp Type= 3 \nUp Slope=0.005\n"));
        // The query gives null when no row has this id, so this also checks that the message was
        // written.
        Assert.Equal("MPCHECK", Sample.query(db, "Select checkType From report Where messageId='MP SW 01UD'"));
    }

    [Fact]
    public void multipleProfileCheckTakesIncreasingKnownUpstreamElevationsInAMixedRun()
    {
        Sample sample = new Sample();
        sample.edit("Sample.p01", plan => plan.Replace("Subcritical Flow", "Mixed Flow"));
        //known water surfaces at every upstream end: 105 for the 10% profile, 106 for the 1%, 107 for the floodway
        sample.edit("Sample.f01", flow => Regex.Replace(flow, @", (\d) \nUp Type= \d \n(Up Slope=0.005\n)?",
            m => ", " + m.Groups[1].Value + " \nUp Type= 1 \nUp Known WS=" + (104 + int.Parse(m.Groups[1].Value)) + "\n"));
        string db = RunTests.runSample(sample);
        // Three profiles at each of three upstream ends give 9 known-elevation boundaries.
        Assert.Equal(9, Convert.ToInt32(Sample.query(db, "Select count(*) From boundaryCondition Where upType=1")));
        // The elevations rise with the rarer profile, so no decrease is reported.
        Assert.Equal(0, Convert.ToInt32(Sample.query(db, "Select count(*) From report Where messageId='MP KW 01U'")));
    }
}
