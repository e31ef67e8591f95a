/*
 * checks the path a user takes through the window on the sample copy: opening the project, then
 * its current plan, then naming a frequency for each profile, asserting the static state each step
 * leaves in FormMain, ExtractData and Program.
 */
using checkras;
using Xunit;

public class WindowTests
{
    [Fact]
    public void choosingTheSampleProjectSetsFilesProfilesAndFrequencies()
    {
        Sample sample = new Sample();
        Assert.True(FormMain.openProject(sample.file("Sample.prj")));
        Assert.Equal(new object[] { "Existing Conditions" }, FormMain.planTitles.ToArray());
        Assert.Equal("English Units", ExtractData.unitName);
        Assert.Equal(1, FormMain.curUnit);
        // openPlan must follow openProject, which fills planFiles and currentPlan.
        Assert.True(FormMain.openPlan((string)FormMain.planFiles[FormMain.currentPlan]));
        Assert.Equal(sample.file("Sample.prj"), FormMain.curProjectFile);
        Assert.Equal(sample.file("Sample.p01"), FormMain.curPlanFile);
        Assert.Equal(sample.file("Sample.g01"), FormMain.curGeomFile);
        Assert.Equal(sample.file("Sample.f01"), FormMain.curFlowFile);
        Assert.Equal(new object[] { "10yr", "100yr", "Floodway" }, Program.profileList.ToArray());

        // frequencies pair with profileList by position, so "10yr" takes "10%-annual-chance", as
        // the joined entries on the next line show.
        Assert.True(FormMain.setFrequencies(new[] { "10%-annual-chance", "1%-annual-chance", "Floodway" }));
        Assert.Equal(new object[] { "10yr;10%-annual-chance", "100yr;1%-annual-chance", "Floodway;Floodway" }, ExtractData.multipleProfileList.ToArray());
        Assert.Equal("Floodway", ExtractData.profileFW);
        Assert.Equal("100yr", ExtractData.profileNA);
        Assert.Equal("1%-annual-chance", Program.lowestFrequency);
        Assert.Equal("10%-annual-chance", Program.highestFrequency);
    }
}
