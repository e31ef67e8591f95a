/*
 * Builds the PDF report from a sample run after two saveComment calls: one adds a comment, and the
 * other passes true with no comment. It then reads the PDF back as text to check that the project
 * name, the first finding and its comment appear and the second finding does not.
 */
using System.Diagnostics;
using System.IO;
using checkras;
using Xunit;

public class ReportTests
{
    static string pdfText(string pdf)
    {
        // The "-" output argument sends pdftotext's text to standard output, which is read fully
        // before waiting for exit.
        Process p = Process.Start(new ProcessStartInfo("pdftotext", "\"" + pdf + "\" -") { RedirectStandardOutput = true, UseShellExecute = false });
        string text = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return text;
    }

    [Fact]
    public void createPdfPrintsUnflaggedFindingsWithTheirComments()
    {
        Sample sample = new Sample();
        string db = RunTests.runSample(sample);
        FormMain.saveComment(db, System.Convert.ToInt32(Sample.query(db, "Select min(id) From report Where messageId='NT RC 05'")), "n checked in the field", false);
        FormMain.saveComment(db, System.Convert.ToInt32(Sample.query(db, "Select min(id) From report Where messageId='XS CW 01'")), "", true);
        string pdf = sample.file("report.pdf");
        Assert.True(PdfReportGenerator.createPdf(pdf, db, Program.connectionString(Program.sysDbFile), false));
        string text = pdfText(pdf);
        Assert.Contains("sample.prj", text);
        Assert.Contains("NT RC 05", text);
        Assert.Contains("n checked in the field", text);
        Assert.DoesNotContain("XS CW 01", text);
    }
}
