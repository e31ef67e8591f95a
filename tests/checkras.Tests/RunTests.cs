using System.Windows.Forms;
using checkras;
using Xunit;

public class RunTests
{
    //opens the sample project as the window does, its profiles given their frequencies
    static void openSample(Sample sample)
    {
        Assert.True(FormMain.openProject(sample.file("Sample.prj")));
        Assert.True(FormMain.openPlan((string)FormMain.planFiles[FormMain.currentPlan]));
        Assert.True(FormMain.setFrequencies(new[] { "10%-annual-chance", "1%-annual-chance", "Floodway" }));
    }

    //runs the sample's plan into a new project database
    public static string runSample(Sample sample)
    {
        openSample(sample);
        string db = FormMain.projectDbFile(FormMain.curPlanFile);
        Assert.True(FormMain.runPlan(db, 1.0f, new ToolStripProgressBar()));
        return db;
    }

    [Fact]
    public void runFillsTheProjectDatabase()
    {
        string db = runSample(new Sample());
        foreach (string table in new[] { "GR", "CS", "CULVERT", "DECK", "INLINEWEIR", "INLINEWEIR_GATE", "LATERALWEIR", "JUNCTION", "PERMANETINEFF", "BLOCKOPT",
            "plan", "ENCR", "boundaryCondition", "changeWs", "HecrasOutput", "xs", "struc", "fw", "nt", "multipleProfile" })
        {
            Assert.True(System.Convert.ToInt32(Sample.query(db, "Select count(*) From " + table)) > 0, table + " is empty");
        }
        //the blocked obstruction at Lower 900 (stations 420 to 480) stands on the ground at 420, interpolated
        Assert.Equal(96.95f, (float)Sample.query(db, "Select grelev From BLOCKOPT Where rs=900"), 2);
        //the last section of a reach keeps its reach in the n table
        Assert.Equal("Lower", Sample.query(db, "Select reach From nt Where rs=900"));
        //the last road point of a structure's side has no next point of its own: not the next structure's first
        Assert.Equal(500f, (float)Sample.query(db, "Select nextX From ROAD Where rs=1300 And struc='InlineWeir-UP' And station=500"));
    }

    [Fact]
    public void runGivesAnEncroachedBridgeItsAbutmentsAndRoad()
    {
        Sample sample = new Sample();
        //the floodway profile encroached at the bridge from station 150 to 300, and the deck's top of road 110 at station 0
        string plan = System.IO.File.ReadAllText(sample.file("Sample.p01"));
        System.IO.File.WriteAllText(sample.file("Sample.p01"), plan.Replace("Encroach Node=2500",
            "Encroach Node=2550\n       0       0       0       0       0       0       1     150     300\nEncroach Node=2500"));
        string geometry = System.IO.File.ReadAllText(sample.file("Sample.g01"));
        System.IO.File.WriteAllText(sample.file("Sample.g01"), geometry.Replace("\n     109     109     109", "\n     110     109     109"));
        string db = runSample(sample);
        Assert.Equal(182f, (float)Sample.query(db, "Select LAbutSt From CS Where rs=2550 And struc='Bridge-UP'"));
        Assert.Equal(109f, (float)Sample.query(db, "Select MnTpRd From CS Where rs=2550 And struc='Bridge-UP'"));
        //the ground at station 30 under the road from 0 (110) to 178 (109)
        Assert.Equal(109.83f, (float)Sample.query(db, "Select hi From GRROAD Where rs=2550 And struc='Bridge-UP' And station=30"), 2);
    }

    [Fact]
    public void runGivesAPipeArchCulvertTheTablesAreaAndAnEllipseItsOwn()
    {
        Sample sample = new Sample();
        //beside the box culvert's barrels, a 5.5 ft pipe arch (66 in, between 63 in: 32.1 and 67 in: 37.0 in pipearch) and a 4 ft by 6 ft ellipse
        string box = "Culvert=2,6,20,40,.013,.5,1,8,1,96.8,230,96.4,230,Culvert #1      ,0,80";
        string geometry = System.IO.File.ReadAllText(sample.file("Sample.g01"));
        System.IO.File.WriteAllText(sample.file("Sample.g01"), geometry.Replace(box, box.Replace("=2,6,20,", "=3,5.5,7.5,") + "\nCulvert Bottom n=.013\n"
            + box.Replace("=2,6,20,", "=4,4,6,") + "\nCulvert Bottom n=.013\n" + box));
        string db = runSample(sample);
        Assert.Equal(35.775f, (float)Sample.query(db, "Select area From CULVERT Where culvertType='Pipe Arch'"), 3);
        Assert.Equal(18.85f, (float)Sample.query(db, "Select area From CULVERT Where culvertType='Ellipse'"), 2);
    }

    [Fact]
    public void runWithoutTheResultsTableStopsAndLogsWhy()
    {
        Sample sample = new Sample();
        System.IO.File.Delete(sample.file("Sample.O01.csv"));
        openSample(sample);
        Assert.False(FormMain.runPlan(FormMain.projectDbFile(FormMain.curPlanFile), 1.0f, new ToolStripProgressBar()));
        Assert.Contains("readHecrasOutput()", System.IO.File.ReadAllText(sample.file(System.IO.Path.Combine("logs", "errlog.txt"))));
    }

    [Fact]
    public void aSecondRunKeepsTheUsersCommentAndFlag()
    {
        Sample sample = new Sample();
        string db = runSample(sample);
        int id = System.Convert.ToInt32(Sample.query(db, "Select min(id) From report Where messageId='NT RC 05'"));
        FormMain.saveComment(db, id, "n from the field survey", true);
        object ra;
        ADODB.Connection con = new ADODB.ConnectionClass();
        con.Open(Program.connectionString(db), "", "", 0);
        con.Execute("INSERT INTO report_old (river, reach, rs, messageId, message, comments) VALUES ('Sample Creek','Lower',900,'XS OLD 01','gone','old')", out ra, 0);
        con.Close();

        Assert.True(FormMain.runPlan(db, 1.0f, new ToolStripProgressBar()));
        Assert.Equal("n from the field survey", Sample.query(db, "Select comments From report Where messageId='NT RC 05'"));
        Assert.Equal(true, Sample.query(db, "Select flag From report Where messageId='NT RC 05'"));
        Assert.Equal(1, Sample.query(db, "Select count(*) From report Where comments <> ''"));
        Assert.Equal(0, Sample.query(db, "Select count(*) From report_old Where messageId='XS OLD 01'"));
    }
}
