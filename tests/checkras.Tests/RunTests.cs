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
        // One frequency per profile, in the plan's order: 10yr, 100yr, Floodway.
        Assert.True(FormMain.setFrequencies(new[] { "10%-annual-chance", "1%-annual-chance", "Floodway" }));
    }

    //runs the sample's plan into a new project database
    public static string runSample(Sample sample)
    {
        openSample(sample);
        // curPlanFile is set by openPlan, so openSample must come first.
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
            // Each table needs at least one row; the failure message names the table.
            Assert.True(System.Convert.ToInt32(Sample.query(db, "Select count(*) From " + table)) > 0, table + " is empty");
        }
        //the blocked obstruction at Lower 900 (stations 420 to 480) stands on the ground at 420, interpolated
        Assert.Equal(96.95f, (float)Sample.query(db, "Select grelev From BLOCKOPT Where rs=900"), 2);
        //the last section of a reach keeps its reach in the n table
        Assert.Equal("Lower", Sample.query(db, "Select reach From nt Where rs=900"));
        //the last road point of a structure's side has no next point of its own: not the next structure's first
        Assert.Equal(500f, (float)Sample.query(db, "Select nextX From ROAD Where rs=1300 And struc='InlineWeir-UP' And station=500"));
        //the culvert's downstream right abutment (240) moves right by its rise (6), as upstream
        Assert.Equal(246f, (float)Sample.query(db, "Select RIfStaCompD From struc Where struc='Culvert'"));
        //the section list keeps the elevation of the end grounds (Upper 3000: 112 at station 0)
        Assert.Equal(112f, Sample.query(db, "Select staElvL From tmp Where rs=3000"));
    }

    //a new sample whose floodway profile is encroached at the bridge (Upper 2550) from station 150 to 300
    static Sample encroachedAtTheBridge()
    {
        Sample sample = new Sample();
        // One triple per profile. The first two are left zero, so only the third, the floodway, is
        // encroached.
        sample.edit("Sample.p01", plan => plan.Replace("Encroach Node=2500",
            "Encroach Node=2550\n       0       0       0       0       0       0       1     150     300\nEncroach Node=2500"));
        return sample;
    }

    [Fact]
    public void runGivesAnEncroachedBridgeItsAbutmentsAndRoad()
    {
        //the deck's top of road 110 at station 0
        string db = runGeometry(encroachedAtTheBridge(), "\n     109     109     109", "\n     110     109     109");
        Assert.Equal(182f, (float)Sample.query(db, "Select LAbutSt From CS Where rs=2550 And struc='Bridge-UP'"));
        Assert.Equal(109f, (float)Sample.query(db, "Select MnTpRd From CS Where rs=2550 And struc='Bridge-UP'"));
        //the ground at station 30 under the road from 0 (110) to 178 (109)
        Assert.Equal(109.83f, (float)Sample.query(db, "Select hi From GRROAD Where rs=2550 And struc='Bridge-UP' And station=30"), 2);
        //the same bridge as the one opening of a multiple opening
        db = runGeometry(encroachedAtTheBridge(), "= 3 ,2550", "= 4 ,2550", "BR Coef=", "BC Mult=3,180,280,180,280\nBR Coef=");
        Assert.Equal(182f, (float)Sample.query(db, "Select LAbutStU From MULTIOPEN"));
    }

    //changes the sample's geometry file and runs it
    static string runGeometry(Sample sample, params string[] replacements)
    {
        sample.edit("Sample.g01", geometry =>
        {
            // The arguments are pairs of old and new text; an odd count throws on the last one.
            for (int i = 0; i < replacements.Length; i += 2)
            {
                // Asserting the old text first stops a changed sample from making the replacement
                // silently do nothing.
                Assert.Contains(replacements[i], geometry);
                // Every occurrence is replaced, not only the first.
                geometry = geometry.Replace(replacements[i], replacements[i + 1]);
            }
            return geometry;
        });
        return runSample(sample);
    }

    [Fact]
    public void runReadsSplitJunctionsAndEveryBlockAndLateralWeirPoint()
    {
        string db = runGeometry(new Sample(),
            //the confluence made a split (Upper into Lower and Trib), then a second split, Trib into two
            "Up River,Reach=Tributary       ,Trib            \nDn River,Reach=Sample Creek    ,Lower           \n",
            "Dn River,Reach=Sample Creek    ,Lower           \nDn River,Reach=Tributary       ,Trib            \n",
            "Junct Use Calc Length=0\n", "Junct Use Calc Length=0\nJunct Name=Split\nJunct Desc=, 0 , 0 ,-1 ,0\n"
                + "Up River,Reach=Tributary       ,Trib            \nDn River,Reach=A ,B\nDn River,Reach=C ,D\nJunc L&A=10,0\nJunc L&A=20,0\n",
            //four blocked obstructions (two lines), five lateral weir points (two lines)
            "#Block Obstruct= 1 , 0 \n     420     480  101.75\n",
            "#Block Obstruct= 4 , 0 \n     420     430  101.75     440     450  101.75     460     470  101.75\n     480     490  101.75\n",
            "Lateral Weir SE= 4 \n       0   100.6      20   100.3      40   100.3      60   100.6\n",
            "Lateral Weir SE= 5 \n       0   100.6      20   100.3      40   100.3      60   100.6\n      80   100.9\n");
        // The reach names keep the padding they have in the geometry file. A split gives one row
        // per downstream reach.
        Assert.Equal(2, Sample.query(db, "Select count(*) From JUNCTION Where junctionName='Confluence' And junctionUp='Sample Creek    ,Upper'"));
        Assert.Equal(2, Sample.query(db, "Select count(*) From JUNCTION Where junctionName='Split' And junctionUp='Tributary       ,Trib'"));
        // A line holds three obstructions or four weir points, so the last ones are on a second
        // line.
        Assert.Equal(4, Sample.query(db, "Select count(*) From BLOCKOPT Where rs=900"));
        Assert.Equal(5, Sample.query(db, "Select count(*) From LATERALWEIR"));
    }

    [Fact]
    public void runTakesTheRightBankSlopeAndNFromTheRightBanksNeighbours()
    {
        string mann = "       0     .05       0     100     .04       0     130     .06       0";
        // runGeometry replaces every copy of mann, which is how both Trib 600 and Trib 200 change.
        string db = runGeometry(new Sample(),
            //Trib 600: the ground next to the right bank (130, 102.5) rises steeply to 135, 105
            "     160   102.8", "     135     105",
            //Trib 600 and 200 (the n table's last section): the right overbank's n starts at 140, past the bank at 130
            mann, mann.Replace("130", "140"),
            //Upper 3000 (the vertical n table's only section): vertical n from 0, 210 (left bank) and 260, past the bank at 250
            "Upstream limit of the study\nEND DESCRIPTION:\n", "Upstream limit of the study\nEND DESCRIPTION:\nVertical n Elevations= 1 \n     105\n"
                + "Vertical n for Station=0\n      .05\nVertical n for Station=210\n     .035\nVertical n for Station=260\n      .06\n");
        Assert.Equal(1, Sample.query(db, "Select slopeR From CS Where reach='Trib' And rs=600"));
        //the right overbank's first n is the channel's, and a shorter list leaves its fields empty
        foreach (string table in new[] { "nt Where reach='Trib' And rs=600", "nt Where reach='Trib' And rs=200", "vnt Where rs=3000" })
        {
            Assert.Equal(2, Sample.query(db, "Select count(*) From " + table));
            Assert.Equal(1, Sample.query(db, "Select count(*) From " + table + " And nRob=nChl"));
            Assert.Equal(1, Sample.query(db, "Select count(*) From " + table + " And nLob is null And nChl is null"));
        }
    }

    [Fact]
    public void runGivesAPipeArchCulvertTheTablesAreaAndAnEllipseItsOwn()
    {
        //beside the box culvert's barrels, a 5.5 ft pipe arch (66 in, between 63 in: 32.1 and 67 in: 37.0 in pipearch) and a 4 ft by 6 ft ellipse
        string box = "Culvert=2,6,20,40,.013,.5,1,8,1,96.8,230,96.4,230,Culvert #1      ,0,80";
        //and a second, 1 ft pipe arch, below the table's least rise (13 in: 1.1)
        string db = runGeometry(new Sample(), box, box.Replace("=2,6,20,", "=3,5.5,7.5,") + "\nCulvert Bottom n=.013\n"
            + box.Replace("=2,6,20,", "=3,1,1.5,") + "\nCulvert Bottom n=.013\n"
            + box.Replace("=2,6,20,", "=4,4,6,") + "\nCulvert Bottom n=.013\n" + box);
        // 32.1 + (66 − 63) / (67 − 63) × (37.0 − 32.1) = 35.775.
        Assert.Equal(35.775f, (float)Sample.query(db, "Select area From CULVERT Where culvertType='Pipe Arch' And rise=5.5"), 3);
        // Below the table's least rise the least rise's area is taken, not extrapolated.
        Assert.Equal(1.1f, (float)Sample.query(db, "Select area From CULVERT Where culvertType='Pipe Arch' And rise=1"), 3);
        // π × 4/2 × 6/2 = 18.85.
        Assert.Equal(18.85f, (float)Sample.query(db, "Select area From CULVERT Where culvertType='Ellipse'"), 2);
    }

    [Fact]
    public void runGivesEachStructureItsOwnSectionsResultsAndGate()
    {
        //inline weirs without gates at Lower 1100, below the gated one at 1300 (now 1300 has no section 1 and 1100 no section 4),
        //and at Upper 2900 and 2700, the second of them the fourth section of the list
        string weir = "IW Dist,WD,Coef,Skew,MaxSub,Min_El,Is_Ogee,SpillHt,DesHd\n20,20,3,0,.95,,0,,\n#Inline Weir SE= 4 \n       0     107     210    98.5     250    98.5     500     107\n\n";
        string db = runGeometry(new Sample(),
            "Type RM Length L Ch R = 1 ,1000 ", "Type RM Length L Ch R = 5 ,1100    ,,,\n" + weir + "Type RM Length L Ch R = 1 ,1000 ",
            "Type RM Length L Ch R = 1 ,2800 ", "Type RM Length L Ch R = 5 ,2900    ,,,\n" + weir.Replace("98.5", " 105") + "Type RM Length L Ch R = 1 ,2800 ",
            "Type RM Length L Ch R = 1 ,2600 ", "Type RM Length L Ch R = 5 ,2700    ,,,\n" + weir.Replace(" 98.5", "104.5") + "Type RM Length L Ch R = 1 ,2600 ");
        Assert.Equal(3, System.Convert.ToInt32(Sample.query(db, "Select secno_2 From tmp Where rs=2800")));
        Assert.Equal("Gate and Weir Flow", Sample.query(db, "Select typeFlow From struc Where rs=1300 And profile='100yr'"));
        // -9999 stands for a section the structure does not have.
        Assert.Equal(-9999f, Sample.query(db, "Select secno1 From struc Where rs=1300 And profile='100yr'"));
        Assert.Equal(-9999f, Sample.query(db, "Select wsElv1 From struc Where rs=1300 And profile='100yr'"));
        Assert.Equal(-9999f, Sample.query(db, "Select secno4 From struc Where rs=1100 And profile='100yr'"));
        Assert.Equal(-9999f, Sample.query(db, "Select wsElv4 From struc Where rs=1100 And profile='100yr'"));
    }

    [Fact]
    public void runGivesTheBridgesCcAndCeOnlyToProfilesWithResults()
    {
        Sample sample = new Sample();
        //a section 1 for the bridge at Upper 2550: a copy of 2500 at 2400, with results for 10yr and 100yr but none for Floodway
        sample.edit("Sample.g01", geometry =>
        {
            // The copy runs from 2500 to the start of the Tributary river, so it is inserted as
            // Upper's last section.
            int at = geometry.IndexOf("Type RM Length L Ch R = 1 ,2500 "), end = geometry.IndexOf("River Reach=Tributary");
            return geometry.Insert(end, geometry.Substring(at, end - at).Replace(",2500 ", ",2400 "));
        });
        // ReadAllLines has read the whole file before the loop, so the appended rows are not read
        // again.
        foreach (string row in System.IO.File.ReadAllLines(sample.file("Sample.O01.csv")))
        {
            // The prefix takes the rows whose profile starts with "1", which are 10yr and 100yr;
            // Floodway's rows are not copied.
            if (row.StartsWith("Sample Creek,Upper,2500,,1"))
            {
                System.IO.File.AppendAllText(sample.file("Sample.O01.csv"), row.Replace(",2500,", ",2400,") + "\n");
            }
        }
        string db = runSample(sample);
        Assert.Equal(2, Sample.query(db, "Select count(*) From HecrasOutput Where rs=2550 And profile='100yr' And cc Is Not Null"));
        Assert.Equal(0, Sample.query(db, "Select count(*) From HecrasOutput Where rs=2550 And profile='Floodway' And cc Is Not Null"));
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
        // Several rows may share the id; the first one is taken.
        int id = System.Convert.ToInt32(Sample.query(db, "Select min(id) From report Where messageId='NT RC 05'"));
        FormMain.saveComment(db, id, "n from the field survey", true);
        object ra;
        ADODB.Connection con = new ADODB.ConnectionClass();
        con.Open(Program.connectionString(db), "", "", 0);
        // This old row matches nothing in the new report, so the next run drops it.
        con.Execute("INSERT INTO report_old (river, reach, rs, messageId, message, comments) VALUES ('Sample Creek','Lower',900,'XS OLD 01','gone','old')", out ra, 0);
        con.Close();

        Assert.True(FormMain.runPlan(db, 1.0f, new ToolStripProgressBar()));
        Assert.Equal("n from the field survey", Sample.query(db, "Select comments From report Where messageId='NT RC 05'"));
        Assert.Equal(true, Sample.query(db, "Select flag From report Where messageId='NT RC 05'"));
        // Only the one saved comment survives the run.
        Assert.Equal(1, Sample.query(db, "Select count(*) From report Where comments <> ''"));
        Assert.Equal(0, Sample.query(db, "Select count(*) From report_old Where messageId='XS OLD 01'"));
    }
}
