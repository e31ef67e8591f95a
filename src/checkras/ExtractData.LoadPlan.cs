/*
 * Fills the project database from the plan, flow and results files. loadPlan creates the database
 * when it is missing, then reads the geometry and the plan's profiles. It then opens one ADODB
 * connection and calls a chain of readers and builders, each of which runs only if every earlier
 * one returned true. readPlanFile, readFlowFile and readHecrasOutput empty their tables before
 * refilling them, so a rerun replaces rows instead of adding to them, and each catches its own
 * exceptions, logs them under its name and returns false. They share the static profileList, whose
 * order turns the files' 1-based profile numbers and column groups into profile names.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using ADODB;

namespace checkras
{
    static partial class ExtractData
    {
        //loads the plan's HEC-RAS data into the project database curDbPath (created when missing)
        //and builds the tables the checks read; each step writes its own error log when it fails
        public static bool loadPlan(string geomFile, string planFile, string flowFile, string curDbPath, Connection sysCon, ToolStripProgressBar toolStripProgressBar1)
        {
            // A missing database is created from the project.sql script; an existing one is kept
            // and its tables are refilled.
            if (!File.Exists(curDbPath) && !Program.createDatabase(curDbPath, "project.sql"))
            {
                return false;
            }
            if (!readGeometryFile(geomFile, curDbPath, toolStripProgressBar1))
            {
                return false;
            }
            // profileStatus is static and shared, so it is cleared before readPlanFileForProfiles
            // fills it again; otherwise entries from an earlier plan would remain.
            profileStatus.Clear();
            if (!readPlanFileForProfiles(planFile))
            {
                return false;
            }
            Connection mCon = new ConnectionClass();
            mCon.Open(Program.connectionString(curDbPath), "", "", 0);
            // && stops the chain at the first step that returns false, so the steps after it do
            // not run and their tables keep whatever they held before.
            bool done = readPlanFile(mCon, planFile) && readFlowFile(mCon, flowFile) && readHecrasOutput(mCon, outputTable(planFile))
                && createStrucOrder(mCon) && updateBankStation(mCon) && computeMinStation(mCon) && computeBankStaSlope(mCon)
                && computeAbutment(mCon) && updateCulvert(sysCon, mCon) && createStructureTable(mCon) && groupingStructure(mCon)
                && createMultipleStructureTable(mCon) && computeMnTpRdForMultipleStructure(mCon) && computeIneff(mCon)
                && computeIneffForMultipleStruc(mCon) && updateInlineWeir(mCon)
                && computeBrCcCe(mCon) && createXStable(mCon) && finalUpdate(mCon) && createNTtable(mCon)
                && createVerticalNTtable(mCon) && createFWtable(mCon) && createMultipleProfileTable(mCon);
            // Runs whether the chain succeeded or not; the three readers in this file catch their
            // own exceptions, so a failure there still reaches this line.
            mCon.Close();
            return done;
        }

        //the table of computed results beside the plan's output file: Sample.p01 -> Sample.O01.csv
        public static string outputTable(string planFile)
        {
            // GetExtension keeps the dot, so Substring(2) drops the dot and the first letter:
            // ".p01" gives "01". A plan name without an extension gives "", and Substring(2) then
            // throws ArgumentOutOfRangeException.
            return Path.ChangeExtension(planFile, "O" + Path.GetExtension(planFile).Substring(2)) + ".csv";
        }

        //plan table from the plan file's lines: "Std Step Tol=", "Critical Tol=", "Num of Std Step Trials=",
        //"Flow Tol Ratio=", "Split Flow Tol=", "Split Flow Ratio=", "Friction Slope Method=", the flow regime
        //("Subcritical Flow", "Supercritical Flow", "Mixed Flow") and "Encroach Param=" (first value: equal
        //conveyance reduction, -1 when on); ENCR from "Encroach River=", "Encroach Reach=", "Encroach Node="
        //and the lines under it: for each profile method, value1 and value2 in 8-character fields
        private static bool readPlanFile(Connection mCon, string planFile)
        {
            try
            {
                object ra;
                mCon.Execute("Delete * From plan", out ra, 0);
                mCon.Execute("Delete * From ENCR", out ra, 0);
                Recordset rsPlan = new RecordsetClass();
                Recordset rsEncr = new RecordsetClass();
                // With batch-optimistic recordsets, changes stay local and each row reaches the
                // database only at its UpdateBatch call.
                rsPlan.Open("Select * From plan", mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                rsEncr.Open("Select * From ENCR", mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                // A single plan row is started before the loop and saved once after it, so a
                // setting the file lacks gets no value from it.
                rsPlan.AddNew(Missing.Value, Missing.Value);
                string[] lines = File.ReadAllLines(planFile);
                string river = "", reach = "";
                for (int i = 0; i < lines.Length; i++)
                {
                    string line = lines[i];
                    // The value is the text after the first '='. Lines without '=' get an empty
                    // value and are matched below by their whole trimmed text, which is how the
                    // flow regime lines are recognised.
                    string value = line.Contains("=") ? line.Substring(line.IndexOf('=') + 1).Trim() : "";
                    // The key before '=' is not trimmed, so a space before '=' keeps a line from
                    // matching any case.
                    switch (line.Contains("=") ? line.Substring(0, line.IndexOf('=')) : line.Trim())
                    {
                        case "Std Step Tol": rsPlan.Fields["stdStepTol"].Value = toSingle(value); break;
                        case "Critical Tol": rsPlan.Fields["criticalTol"].Value = toSingle(value); break;
                        case "Num of Std Step Trials": rsPlan.Fields["numStdStepTrials"].Value = Convert.ToInt32(value); break;
                        case "Flow Tol Ratio": rsPlan.Fields["flowTolRatio"].Value = toSingle(value); break;
                        case "Split Flow Tol": rsPlan.Fields["splitFlowTol"].Value = toSingle(value); break;
                        case "Split Flow Ratio": rsPlan.Fields["splitFlowTolRatio"].Value = toSingle(value); break;
                        case "Friction Slope Method": rsPlan.Fields["frictionSlopeMethod"].Value = Convert.ToInt32(value); break;
                        case "Subcritical Flow":
                        case "Supercritical Flow":
                        case "Mixed Flow": rsPlan.Fields["flowType"].Value = line.Trim(); break;
                        // Only the first comma-separated value is kept: a value of "-1,0" stores
                        // -1.
                        case "Encroach Param": rsPlan.Fields["equalConvReduction"].Value = Convert.ToInt32(value.Split(',')[0]); break;
                        // River and reach are remembered for the Encroach Node lines that follow,
                        // which carry only the station.
                        case "Encroach River": river = value; break;
                        case "Encroach Reach": reach = value; break;
                        case "Encroach Node":
                            // Asterisks are removed before parsing, so "2550*" reads as 2550.
                            float rs = toSingle(value.Replace("*", ""));
                            string data = "";
                            // Data lines are gathered until there are 24 characters per profile,
                            // the file ends, or a line with '=' starts the next key. Each line is
                            // padded to 72 characters, three 24-character groups, so trimmed
                            // trailing spaces do not shift later groups; with three profiles one
                            // line is enough.
                            while (data.Length < 24 * profileList.Count && i + 1 < lines.Length && !lines[i + 1].Contains("="))
                            {
                                // ++i consumes the data line, so the outer loop resumes after it.
                                data += lines[++i].PadRight(72);
                            }
                            // Profile p owns characters 24p to 24p+23: method, value1 and value2
                            // in 8-character fields. Take the line "       0       0       0
                            // 0       0       0       1     150     300" with three profiles: p=2
                            // reads method 1, value1 150 and value2 300, while p=0 and p=1 read
                            // zeros. A group that is not fully present writes no row.
                            for (int p = 0; p < profileList.Count && (p + 1) * 24 <= data.Length; p++)
                            {
                                rsEncr.AddNew(Missing.Value, Missing.Value);
                                rsEncr.Fields["River"].Value = river;
                                rsEncr.Fields["Reach"].Value = reach;
                                rsEncr.Fields["RS"].Value = rs;
                                rsEncr.Fields["Profile"].Value = profileList[p];
                                rsEncr.Fields["method"].Value = (short)toSingle(data.Substring(p * 24, 8));
                                rsEncr.Fields["value1"].Value = toSingle(data.Substring(p * 24 + 8, 8));
                                rsEncr.Fields["value2"].Value = toSingle(data.Substring(p * 24 + 16, 8));
                                // Each ENCR row is saved before the next AddNew starts another.
                                rsEncr.UpdateBatch(AffectEnum.adAffectCurrent);
                            }
                            break;
                    }
                }
                rsPlan.UpdateBatch(AffectEnum.adAffectCurrent);
                rsPlan.Close();
                rsEncr.Close();
                return true;
            }
            catch (Exception ex)
            {
                // Any parse or database error ends the read. ENCR rows saved before it stay in the
                // table, and the message is logged under readPlanFile().
                Program.writeToErrorLog(ex.Message, ex.StackTrace, "readPlanFile()");
                return false;
            }
        }

        //boundaryCondition from the flow file's "Boundary for River Rch & Prof#=river,reach,profile number" blocks
        //("Up Type=", "Dn Type=", "Up Slope=", "Dn Slope=", "Up Known WS=", "Dn Known WS="), at the reach's
        //downstream section (its upstream one when only the upstream end has a boundary); changeWs from the
        //"Set Internal Change=river,reach,rs,profile number" lines
        private static bool readFlowFile(Connection mCon, string flowFile)
        {
            try
            {
                object ra;
                mCon.Execute("Delete * From boundaryCondition", out ra, 0);
                mCon.Execute("Delete * From changeWs", out ra, 0);
                Recordset rsBc = new RecordsetClass();
                Recordset rsWs = new RecordsetClass();
                rsBc.Open("Select * From boundaryCondition", mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                rsWs.Open("Select * From changeWs", mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                // inBlock is true while a boundary row has been started but not saved; the lines
                // between its header and the next header fill its fields.
                bool inBlock = false;
                foreach (string line in File.ReadAllLines(flowFile))
                {
                    string value = line.Contains("=") ? line.Substring(line.IndexOf('=') + 1).Trim() : "";
                    // Unlike readPlanFile, the key here is trimmed.
                    string name = line.Contains("=") ? line.Substring(0, line.IndexOf('=')).Trim() : "";
                    if (name == "Boundary for River Rch & Prof#" || name == "Set Internal Change")
                    {
                        // The open boundary row is finished first, because all of its Up/Dn lines
                        // have been read once the next header appears.
                        if (inBlock)
                        {
                            saveBoundary(mCon, rsBc);
                        }
                        // For example, "Sample Creek    ,Lower           , 2 " gives river "Sample
                        // Creek", reach "Lower" and profileList[1]. Internal changes carry the
                        // station before the profile number.
                        string[] v = value.Split(',');
                        Recordset rsTarget = name == "Set Internal Change" ? rsWs : rsBc;
                        rsTarget.AddNew(Missing.Value, Missing.Value);
                        rsTarget.Fields["river"].Value = v[0].Trim();
                        rsTarget.Fields["reach"].Value = v[1].Trim();
                        if (name == "Set Internal Change")
                        {
                            rsWs.Fields["rs"].Value = toSingle(v[2]);
                            rsWs.Fields["profile"].Value = profileList[Convert.ToInt32(v[3]) - 1];
                            // An internal change has no further lines, so it is saved at once and
                            // no block stays open; Up/Dn lines after it are ignored until the next
                            // boundary header.
                            rsWs.UpdateBatch(AffectEnum.adAffectCurrent);
                            inBlock = false;
                            continue;
                        }
                        rsBc.Fields["profile"].Value = profileList[Convert.ToInt32(v[2]) - 1];
                        // These defaults hold for a block that lacks some lines: type 0, and -9999
                        // for slopes and known water surfaces. saveBoundary reads the two types to
                        // choose the section.
                        rsBc.Fields["upType"].Value = 0;
                        rsBc.Fields["dnType"].Value = 0;
                        rsBc.Fields["upSlope"].Value = -9999f;
                        rsBc.Fields["dnSlope"].Value = -9999f;
                        rsBc.Fields["knownWSUp"].Value = -9999f;
                        rsBc.Fields["knownWSDn"].Value = -9999f;
                        inBlock = true;
                    }
                    else if (inBlock && value != "")
                    {
                        // Names other than the six below, and lines with an empty value, leave the
                        // row unchanged.
                        switch (name)
                        {
                            case "Up Type": rsBc.Fields["upType"].Value = Convert.ToInt32(value); break;
                            case "Dn Type": rsBc.Fields["dnType"].Value = Convert.ToInt32(value); break;
                            case "Up Slope": rsBc.Fields["upSlope"].Value = toSingle(value); break;
                            case "Dn Slope": rsBc.Fields["dnSlope"].Value = toSingle(value); break;
                            case "Up Known WS": rsBc.Fields["knownWSUp"].Value = toSingle(value); break;
                            case "Dn Known WS": rsBc.Fields["knownWSDn"].Value = toSingle(value); break;
                        }
                    }
                }
                // The last boundary block has no following header, so it is saved here.
                if (inBlock)
                {
                    saveBoundary(mCon, rsBc);
                }
                rsBc.Close();
                rsWs.Close();
                return true;
            }
            catch (Exception ex)
            {
                Program.writeToErrorLog(ex.Message, ex.StackTrace, "readFlowFile()");
                return false;
            }
        }

        /// <summary>
        /// Completes the open boundaryCondition row with the station of its reach's end section,
        /// skipping sections that have a structure name, then saves the row. Up Type 3 with Dn Type
        /// 0 takes max(rs); both types 0, or any Dn Type other than 0, takes min(rs). When the
        /// reach has no such section, rs is left unset.
        /// </summary>
        private static void saveBoundary(Connection mCon, Recordset rsBc)
        {
            Recordset rsEnd = new RecordsetClass();
            bool upOnly = (int)rsBc.Fields["dnType"].Value == 0 && (int)rsBc.Fields["upType"].Value != 0;
            rsEnd.Open("Select " + (upOnly ? "max" : "min") + "(rs) as endRs From cs Where river='" + sqlQuote((string)rsBc.Fields["river"].Value)
                + "' And reach='" + sqlQuote((string)rsBc.Fields["reach"].Value) + "' And (struc is Null Or struc='')", mCon, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, 0);
            if (rsEnd.Fields["endRs"].Value != DBNull.Value)
            {
                rsBc.Fields["rs"].Value = Convert.ToSingle(rsEnd.Fields["endRs"].Value);
            }
            rsEnd.Close();
            rsBc.UpdateBatch(AffectEnum.adAffectCurrent);
        }

        //HecrasOutput from the table of computed results: a header row of River, Reach, RS, Struc, Profile and
        //HecrasOutput's columns (WS_Elev, EG_Elev, ...), then one row per section per profile; an empty cell is no value
        private static bool readHecrasOutput(Connection mCon, string outputFile)
        {
            try
            {
                object ra;
                mCon.Execute("Delete * From HecrasOutput", out ra, 0);
                Recordset rsOut = new RecordsetClass();
                rsOut.Open("Select * From HecrasOutput", mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                // A missing file throws here, so the run stops and the error is logged under
                // readHecrasOutput(); an empty file fails at lines[0].
                string[] lines = File.ReadAllLines(outputFile);
                // Header names are used as field names, so each must be a column of HecrasOutput;
                // an unknown name throws and ends the read.
                string[] header = lines[0].Split(',');
                for (int i = 1; i < lines.Length; i++)
                {
                    string[] cells = lines[i].Split(',');
                    // Blank lines, such as a trailing one, add no row.
                    if (lines[i].Trim() == "")
                    {
                        continue;
                    }
                    rsOut.AddNew(Missing.Value, Missing.Value);
                    // A row shorter than the header leaves its last columns without values, and
                    // cells past the header are ignored.
                    for (int c = 0; c < header.Length && c < cells.Length; c++)
                    {
                        string column = header[c].Trim();
                        string cell = cells[c].Trim();
                        // Empty numeric cells stay null, while an empty Struc is written as an
                        // empty string.
                        if (cell == "" && column != "Struc")
                        {
                            continue;
                        }
                        bool text = column == "River" || column == "Reach" || column == "Struc" || column == "Profile";
                        rsOut.Fields[column].Value = text ? (object)cell : toSingle(cell);
                    }
                    // Entries are "profile;frequency". The row gets the frequency of the entry
                    // that matches its profile, and a later matching entry overrides an earlier
                    // one.
                    foreach (string item in multipleProfileList)
                    {
                        if (item.Split(';')[0] == (string)rsOut.Fields["Profile"].Value)
                        {
                            rsOut.Fields["frequency"].Value = item.Split(';')[1];
                        }
                    }
                    rsOut.UpdateBatch(AffectEnum.adAffectCurrent);
                }
                rsOut.Close();
                return true;
            }
            catch (Exception ex)
            {
                Program.writeToErrorLog(ex.Message, ex.StackTrace, "readHecrasOutput()");
                return false;
            }
        }

        /// <summary>
        /// Parses with the invariant culture, so a '.' decimal point reads the same on any machine.
        /// Empty or non-numeric text throws FormatException, which the readers above catch and log.
        /// </summary>
        private static float toSingle(string value)
        {
            return Convert.ToSingle(value.Trim(), CultureInfo.InvariantCulture);
        }
    }
}
