using System;
using System.IO;
using checkras;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

//a fresh copy of the sample HEC-RAS project (tests/data) and a user data folder, in a temp folder
public class Sample
{
    /// <summary>
    /// a new GUID per instance keeps every test in its own folder, so File.Copy never meets an
    /// existing file
    /// </summary>
    public readonly string folder = Path.Combine(Path.GetTempPath(), "checkras-" + Guid.NewGuid().ToString("N"));

    public Sample()
    {
        Directory.CreateDirectory(folder);
        foreach (string file in Directory.GetFiles("data"))
        {
            File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
        }
        // Program state is static, so each sample points it at its own folder and clears old
        // messages; this is why tests run one at a time
        Program.userDataPath = folder;
        Program.messageStatusList = new System.Collections.Generic.List<string>();
        Assert.True(Program.createSystemDatabase());
    }

    public string file(string name)
    {
        return Path.Combine(folder, name);
    }

    //rewrites one of the sample's files
    public void edit(string name, Func<string, string> change)
    {
        File.WriteAllText(file(name), change(File.ReadAllText(file(name))));
    }

    //runs SQL on a database of the sample and gives the first value of the first row
    public static object query(string dbFile, string sql)
    {
        ADODB.Connection con = new ADODB.ConnectionClass();
        con.Open(Program.connectionString(dbFile), "", "", 0);
        object ra;
        ADODB.Recordset rs = con.Execute(sql, out ra, 0);
        // null when the query returns no rows
        object value = rs.EOF ? null : rs.Fields[0].Value;
        con.Close();
        return value;
    }
}
