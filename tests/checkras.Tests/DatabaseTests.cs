/*
 * Checks that Program.updateReportTable copies a comment and flag from report_old onto the report
 * row with the same river, reach, station and message id. It also checks that an unmatched row
 * stays unflagged, and that report_old then holds two rows, the 900 row keeping the comment.
 */
using checkras;
using Xunit;

public class DatabaseTests
{
    [Fact]
    public void updateReportTableCarriesCommentAndFlagOntoTheNextReport()
    {
        Sample sample = new Sample();
        string db = sample.file("report.mdb");
        Assert.True(Program.createDatabase(db, "project.sql"));
        ADODB.Connection con = new ADODB.ConnectionClass();
        con.Open(Program.connectionString(db), "", "", 0);
        object ra;
        // The old message differs from the new one, so the match cannot depend on the message
        // text.
        con.Execute("INSERT INTO report_old (river, reach, rs, messageId, message, comments, flag) VALUES ('Sample Creek','Lower',900,'XS DC 01','old','checked with survey',True)", out ra, 0);
        con.Execute("INSERT INTO report (river, reach, rs, messageId, message) VALUES ('Sample Creek','Lower',900,'XS DC 01','new')", out ra, 0);
        con.Execute("INSERT INTO report (river, reach, rs, messageId, message) VALUES ('Sample Creek','Lower',1000,'XS DC 01','other')", out ra, 0);
        Assert.True(Program.updateReportTable(con));
        con.Close();
        Assert.Equal("checked with survey", Sample.query(db, "Select comments From report Where rs=900"));
        Assert.Equal(true, Sample.query(db, "Select flag From report Where rs=900"));
        Assert.Equal(false, Sample.query(db, "Select flag From report Where rs=1000"));
        Assert.Equal(2, Sample.query(db, "Select count(*) From report_old"));
        Assert.Equal("checked with survey", Sample.query(db, "Select comments From report_old Where rs=900"));
    }
}
