/*
 * Builds Jet connection strings and creates Access database files by running SQL scripts embedded
 * in the assembly under checkras.database, one statement at a time over ADODB. The system database
 * is created only when its file is not there yet. A failure anywhere in a script is written to the
 * error log and returned as false.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace checkras
{
    static partial class Program
    {
        //the system database (messages, culvert tables), kept in the user data folder
        public static string sysDbFile
        {
            get { return userDataPath + Path.DirectorySeparatorChar + "system.mdb"; }
        }

        public static string connectionString(string dbFile)
        {
            return "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + dbFile;
        }

        //creates the system database once, from database/system.sql
        public static bool createSystemDatabase()
        {
            return File.Exists(sysDbFile) || createDatabase(sysDbFile, "system.sql");
        }

        //creates a database file from one of the SQL scripts shipped in database/
        public static bool createDatabase(string dbFile, string script)
        {
            try
            {
                string text;
                using (StreamReader reader = new StreamReader(typeof(Program).Assembly.GetManifestResourceStream("checkras.database." + script)))
                {
                    // Only lines that begin with -- are dropped; a -- after SQL on the same line
                    // is kept.
                    text = Regex.Replace(reader.ReadToEnd(), @"^--.*$", "", RegexOptions.Multiline);
                }
                object ra;
                ADODB.Connection con = new ADODB.ConnectionClass();
                con.Open(connectionString(dbFile), "", "", 0);
                // A statement ends at a semicolon that is last on its line, so a semicolon inside
                // a line does not split it.
                foreach (string statement in Regex.Split(text, @";\s*$", RegexOptions.Multiline))
                {
                    if (statement.Trim() != "")
                    {
                        con.Execute(statement, out ra, 0);
                    }
                }
                con.Close();
                return true;
            }
            catch (Exception ex)
            {
                writeToErrorLog(ex.Message, ex.StackTrace, "createDatabase()");
                return false;
            }
        }
    }
}
