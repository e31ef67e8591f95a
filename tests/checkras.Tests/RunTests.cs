using System.Windows.Forms;
using checkras;
using Xunit;

public class RunTests
{
    //opens the sample project as the window does and runs its plan into a new project database
    public static string runSample(Sample sample)
    {
        Assert.True(FormMain.openProject(sample.file("Sample.prj")));
        Assert.True(FormMain.openPlan((string)FormMain.planFiles[FormMain.currentPlan]));
        Assert.True(FormMain.setFrequencies(new[] { "10%-annual-chance", "1%-annual-chance", "Floodway" }));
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
    }
}
