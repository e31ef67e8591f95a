/*
 * Checks that reading the sample plan flags only profile 3 in the shared profileStatus, which is
 * cleared first.
 */
using System.IO;
using checkras;
using Xunit;

public class PlanFileTests
{
    [Fact]
    public void readPlanFileForProfilesFlagsOnlyTheEncroachedProfile()
    {
        ExtractData.profileStatus.Clear();
        Assert.True(ExtractData.readPlanFileForProfiles(Path.Combine("data", "Sample.p01")));
        Assert.Equal(new[] { 3 }, ExtractData.profileStatus.Keys);
        Assert.True(ExtractData.profileStatus[3]);
    }
}
