/*
 * Runs the structure check over a hydraulic model database. It loads message texts, lateral weirs,
 * plan settings and two lists of station keys, then walks the tmp table joined to HecrasOutput for
 * one profile (profileNA) or, when that is empty, for highestFrequency. Plain cross-section rows
 * record section stations and add a summary row. Structure rows gather deck, inline weir, culvert,
 * cs and per-profile struc data into a strucClass list, which feeds HTML report tables and the
 * strucCheck_distance_*, strucCheck_typeFlow_*, strucCheck_geometry and strucCheck_ineffFlow
 * checks. The section arrays carry values from row to row, so the main query's row order matters,
 * and the method returns false only when an exception is caught.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections;
using System.Diagnostics;
using System.Data.OleDb;

namespace checkras
{
    static partial class Program
    {
        /// <summary>
        /// sysCon supplies the message texts and mCon everything else, including the report table
        /// that every result is written to. profileNA selects one output profile for the main
        /// query, or an empty string falls back to highestFrequency; profileFW is passed only to
        /// the inline weir flow-type check. curUnit is handed on to the flow-type checks. The
        /// return value is true when the whole pass completes and false when any step throws, after
        /// logging the error.
        /// </summary>
        public static bool strucCheck(ADODB.Connection sysCon, ADODB.Connection mCon, string profileNA, string profileFW, int curUnit)
        {
            // Passed unchanged to every updateReportRecord call together with the report
            // recordset, so the helper can use it for optional COM arguments.
            object Missing = System.Reflection.Missing.Value;

            // Holds one lateralWeirClass per distinct river, reach, station and status row; it is
            // consulted only after the main loop, to add a message for each weir whose status is
            // 0.
            ArrayList lateralWeirA = new ArrayList();

            messageClass messageData = new messageClass();

            // Lookup list of messageClass entries (id plus text) that getMessage and the check
            // helpers search by message id.
            ArrayList messages = new ArrayList();

            ArrayList strucList;
            strucClass structure;
            ADODB.Recordset oStruc = new ADODB.Recordset();
            ADODB.Recordset oIneff = new ADODB.Recordset();
            ADODB.Recordset oLid = new ADODB.Recordset();
            ADODB.Recordset oPlan = new ADODB.Recordset();
            ADODB.Recordset oIneffa = new ADODB.Recordset();
            ADODB.Recordset oCs = new ADODB.Recordset();
            ADODB.Recordset oInlineW = new ADODB.Recordset();
            ADODB.Recordset oMsg = new ADODB.Recordset();
            ADODB.Recordset oReport = new ADODB.Recordset();
            ADODB.Recordset oTablesum = new ADODB.Recordset();
            ADODB.Recordset oLateralWeir = new ADODB.Recordset();

            // messageID and message are reused for the lateral-weir message lookup near the end.
            // river, reach and struc keep the last row's values after the loop, so the
            // lateral-weir report rows are tagged with the struc value of the final main-query
            // row.
            string messageID = "";
            string message = "";
            string reportType = "STRUCTURE CHECK";
            string river = "";
            string reach = "";
            string struc = "";
            string lastRiver = "";
            string lastReach = "";
            // -9999 serves throughout as the "no value" marker; report text later strips it with
            // Replace("-9999", "") so unset numbers print as blank cells.
            float rs = -9999;
            string strucTable = "";
            string tablesumRow = "";

            string sql = "";
            int zz = 0;
            try
            {
                // Opened first and kept open for the whole run, because every report table and
                // message is appended through this one recordset; it is closed only after
                // strucCheck_multipleStruc has run.
                sql = "Select * From report";
                oReport.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);

                // Message texts come from the system connection, not the model connection, and
                // only rows of type STRUCCHECK are loaded.
                sql = "Select * From message Where messageType='STRUCCHECK'";
                oMsg.Open(sql, sysCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                // The EOF/BOF test skips the loop for an empty recordset, where MoveFirst would
                // fail; the same guard precedes every loop in this method.
                if (!oMsg.EOF && !oMsg.BOF)
                {
                    oMsg.MoveFirst();
                    while (!oMsg.EOF)
                    {
                        // The id is cast straight to string, so a null messageid throws and sends
                        // the whole check to the catch block.
                        messageID = (string)oMsg.Fields["messageid"].Value;

                        // Messages with a null text are skipped, so getMessage cannot find their
                        // ids later.
                        if (oMsg.Fields["message"].Value != DBNull.Value)
                        {
                            message = (string)oMsg.Fields["message"].Value;
                            messageData = new messageClass();
                            messageData.messageid = messageID;
                            messageData.message = message;
                            messages.Add(messageData);
                        }
                        oMsg.MoveNext();
                    }
                }
                oMsg.Close();
                int status;
                lateralWeirClass lateralWeirData = new lateralWeirClass();
                // Distinct rows collapse duplicate weir records that share river, reach, station
                // and status; a weir with two different status values still yields two entries.
                sql = "Select distinct river,reach,rs,status From lateralweir";
                oLateralWeir.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                if (!oLateralWeir.EOF && !oLateralWeir.BOF)
                {
                    oLateralWeir.MoveFirst();
                    while (!oLateralWeir.EOF)
                    {
                        river = (string)oLateralWeir.Fields["river"].Value;
                        reach = (string)oLateralWeir.Fields["reach"].Value;
                        // An unboxing cast, so the rs column must hold a single-precision value; a
                        // double or a null here throws InvalidCastException and ends the run in
                        // the catch block.
                        rs = (float)oLateralWeir.Fields["rs"].Value;
                        // Convert.ToInt32 accepts any numeric column type, but a null status
                        // throws, since DBNull cannot be converted to an integer.
                        status = Convert.ToInt32(oLateralWeir.Fields["status"].Value);
                        lateralWeirData = new lateralWeirClass();
                        lateralWeirData.river = river;
                        lateralWeirData.reach = reach;
                        lateralWeirData.RiverStation = rs;
                        lateralWeirData.status = status;
                        lateralWeirA.Add(lateralWeirData);
                        oLateralWeir.MoveNext();
                    }
                }
                oLateralWeir.Close();

                // Stays -9999 when the plan table is empty; the value is passed on to the bridge
                // and culvert flow-type checks.
                int frictionSlopeMethod = -9999;

                sql = "Select * From plan";
                oPlan.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                // Only the first plan row is read. Convert.ToSingle and Convert.ToInt32 throw on a
                // null field, so every listed plan column must be filled for the check to run.
                if (!oPlan.EOF && !oPlan.BOF)
                {
                    oPlan.MoveFirst();
                    float stdStepTol = Convert.ToSingle(oPlan.Fields["stdStepTol"].Value);
                    float criticalTol = Convert.ToSingle(oPlan.Fields["criticalTol"].Value);
                    float flowTolRatio = Convert.ToSingle(oPlan.Fields["flowTolRatio"].Value);
                    float splitFlowTol = Convert.ToSingle(oPlan.Fields["splitFlowTol"].Value);
                    float splitFlowTolRatio = Convert.ToSingle(oPlan.Fields["splitFlowTolRatio"].Value);
                    frictionSlopeMethod = Convert.ToInt32(oPlan.Fields["frictionSlopeMethod"].Value);
                    int numStdStepTrials = Convert.ToInt32(oPlan.Fields["numStdStepTrials"].Value);
                    string flowType = (string)oPlan.Fields["flowType"].Value;
                }
                oPlan.Close();

                // Keys of stations listed in the permanetIneff table, passed to
                // strucCheck_ineffFlow as permIneffA.
                ArrayList permIneffA = new ArrayList();
                string ineffA_river = "";
                string ineffA_reach = "";
                string ineffA_key = "";
                float ineffA_rs = -9999;
                sql = "Select * From permanetIneff";
                oIneffa.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                if (!oIneffa.EOF && !oIneffa.BOF)
                {
                    oIneffa.MoveFirst();
                    while (!oIneffa.EOF)
                    {
                        ineffA_river = (string)oIneffa.Fields["river"].Value;
                        ineffA_reach = (string)oIneffa.Fields["reach"].Value;
                        ineffA_rs = (float)oIneffa.Fields["rs"].Value;
                        // Builds the lookup key as river=reach=station. For example, river Main,
                        // reach Upper, rs 1234.5 gives "Main=Upper=1234.5"; the station uses
                        // float.ToString(), so any matching code must format the number the same
                        // way.
                        ineffA_key = ineffA_river + "=" + ineffA_reach + "=" + ineffA_rs.ToString(); //riv_reac_rs
                        permIneffA.Add(ineffA_key);
                        oIneffa.MoveNext();
                    }
                }
                oIneffa.Close();

                ArrayList cslidA = new ArrayList();
                string cslid_river = "";
                string cslid_reach = "";
                string cslid_key = "";
                float cslid_rs = -9999;

                // Only cross sections with a non-null lidOption are kept; DISTINCT removes repeats
                // of the same river, reach and station.
                sql = "Select Distinct river,reach,rs From cs Where lidOption Is not Null";
                oCs.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);

                if (!oCs.EOF && !oCs.BOF)
                {
                    oCs.MoveFirst();
                    while (!oCs.EOF)
                    {
                        cslid_river = (string)oCs.Fields["river"].Value;
                        cslid_reach = (string)oCs.Fields["reach"].Value;
                        cslid_rs = (float)oCs.Fields["rs"].Value;

                        // Same river=reach=station key format as the permanent-ineffective list;
                        // the list goes to strucCheck_geometry as cslidA.
                        cslid_key = cslid_river + "=" + cslid_reach + "=" + cslid_rs.ToString(); //riv_reac_rs

                        cslidA.Add(cslid_key);

                        oCs.MoveNext();
                    }
                }
                oCs.Close();

                // The summary table is built as one string across the whole main loop and written
                // to the report once, after the loop. Its nine header columns are appended here.
                tablesumRow += "<table class='sum'>";

                tablesumRow += "<tr>";
                tablesumRow += "<th class='sum'>River</th>";
                tablesumRow += "<th class='sum'>Reach</th>";
                tablesumRow += "<th class='sum'>RS</th>";
                tablesumRow += "<th class='sum'>MaxLoChord</th>";
                tablesumRow += "<th class='sum'>MnTpRd</th>";
                tablesumRow += "<th class='sum'>EGEL</th>";
                tablesumRow += "<th class='sum'>WSEL</th>";
                tablesumRow += "<th class='sum'>MinChEl</th>";
                tablesumRow += "<th class='sum'>Structure</th>";
                tablesumRow += "</tr>";

                // Latest water surface, energy grade and minimum channel elevations from the
                // joined HecrasOutput row. They are only overwritten when the field is non-null,
                // so a null carries the previous row's value forward.
                float gWsel = -9999;
                float gEgel = -9999;
                float gMinCh = -9999;
                // Four slots, index 0 to 3, for sections 1 to 4 around a structure. gNsec holds
                // the station of each section, gNsecS the section number itself, and gNsec_1 the
                // value read from the other secno column. -9999 in a slot means that section was
                // not found.
                float[] gNsec = new float[4];
                float[] gNsecS = new float[4];
                float[] gNsec_1 = new float[4];
                float[] gNsec_2 = new float[4];
                // colFlag only steers which secno column is read for plain cross-section rows.
                int colFlag = -9999;
                int y = 0;
                // strucGroup is reset to 0 on every row, but bridgeGroup and culvertGroup are not,
                // so a null in either column keeps the value from an earlier row.
                int strucGroup = 0;
                int bridgeGroup = 0;
                int culvertGroup = 0;
                gNsec[0] = -9999;
                gNsec[1] = -9999;
                gNsec[2] = -9999;
                gNsec[3] = -9999;
                gNsecS[0] = -9999;
                gNsecS[1] = -9999;
                gNsecS[2] = -9999;
                gNsecS[3] = -9999;
                gNsec_1[0] = -9999;
                gNsec_1[1] = -9999;
                gNsec_1[2] = -9999;
                gNsec_1[3] = -9999;

                // Both queries walk tmp in id order with the matching HecrasOutput rows. The
                // filter sits on a HecrasOutput column, so tmp rows with no joined output row
                // compare against null and are dropped.
                if (profileNA != "")
                {
                    // Apostrophes in the profile name are doubled for the SQL literal; for
                    // example, a profile named O'Neil becomes 'O''Neil'.
                    sql = "SELECT tmp.RIVER, tmp.REACH, tmp.RS, tmp.STRUC, tmp.group,tmp.bridge_group,tmp.culvert_group, HecrasOutput.struc as struc2,HecrasOutput.PROFILE, tmp.SECNO_1, tmp.SECNO_2, HecrasOutput.WS_Elev, HecrasOutput.EG_Elev, HecrasOutput.Min_Ch_El FROM tmp LEFT JOIN HecrasOutput ON (tmp.RS = HecrasOutput.RS) AND (tmp.REACH = HecrasOutput.REACH) AND (tmp.RIVER = HecrasOutput.RIVER)" +
                    "Where HecrasOutput.profile='" + profileNA.Replace("'", "''") + "'" +
                    "ORDER BY tmp.id, HecrasOutput.id";
                }
                else
                {
                    // With no profile given, the rows are filtered on the frequency held in
                    // highestFrequency, which is a Program member set outside this method.
                    sql = "SELECT tmp.RIVER, tmp.REACH, tmp.RS, tmp.STRUC, tmp.group,tmp.bridge_group,tmp.culvert_group, HecrasOutput.struc as struc2,HecrasOutput.PROFILE, tmp.SECNO_1, tmp.SECNO_2, HecrasOutput.WS_Elev, HecrasOutput.EG_Elev, HecrasOutput.Min_Ch_El FROM tmp LEFT JOIN HecrasOutput ON (tmp.RS = HecrasOutput.RS) AND (tmp.REACH = HecrasOutput.REACH) AND (tmp.RIVER = HecrasOutput.RIVER)" +
                    "Where HecrasOutput.frequency='" + highestFrequency + "'" +
                    "ORDER BY tmp.id, HecrasOutput.id";
                }

                string struc2 = "";

                // Main loop: one pass per joined row, in tmp.id order, so river and reach changes
                // and the section stations follow the table order.
                oStruc.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                if (!oStruc.EOF && !oStruc.BOF)
                {
                    oStruc.MoveFirst();
                    while (!oStruc.EOF)
                    {
                        // y%2 is 0 or 1, but both branches set colFlag to 1, so every row ends
                        // with colFlag 1 and the plain-row section lookup below takes its
                        // secno_1-first path.
                        y++;
                        colFlag = y % 2;
                        if (colFlag == 0)
                        {
                            colFlag = 1;
                        }
                        else
                        {
                            colFlag = 1;
                        }
                        // Reset on each row so a null group column means 0, unlike the bridge and
                        // culvert groups.
                        strucGroup = 0;
                        river = (string)oStruc.Fields["river"].Value;
                        reach = (string)oStruc.Fields["reach"].Value;
                        rs = (float)oStruc.Fields["rs"].Value;

                        // A null structure name becomes the empty string so the string tests below
                        // do not meet a null.
                        if (oStruc.Fields["struc"].Value != DBNull.Value)
                        {
                            struc = (string)oStruc.Fields["struc"].Value;
                        }
                        else
                        {
                            struc = "";
                        }

                        if (oStruc.Fields["struc2"].Value != DBNull.Value)
                        {
                            struc2 = (string)oStruc.Fields["struc2"].Value;
                        }
                        else
                        {
                            struc2 = "";
                        }

                        // When tmp has no structure name but the output row does, the -UP/-DN
                        // suffix is stripped; for example, struc2 "Bridge-UP" gives struc
                        // "Bridge". struc2 keeps the suffix and later decides which side builds
                        // the tables.
                        if (struc == "" && struc2 != "")
                        {
                            struc = struc2.Replace("-UP", "").Replace("-DN", "");
                        }

                        // A null output value keeps the previous row's elevation, so the summary
                        // row may show a value from an earlier station.
                        if (oStruc.Fields["ws_elev"].Value != DBNull.Value)
                        {
                            gWsel = (float)oStruc.Fields["ws_elev"].Value;
                        }

                        if (oStruc.Fields["eg_elev"].Value != DBNull.Value)
                        {
                            gEgel = (float)oStruc.Fields["eg_elev"].Value;
                        }

                        if (oStruc.Fields["min_ch_el"].Value != DBNull.Value)
                        {
                            gMinCh = (float)oStruc.Fields["min_ch_el"].Value;
                        }

                        // Convert.ToInt32 is used for the group columns so any numeric storage
                        // type is accepted.
                        if (oStruc.Fields["group"].Value != DBNull.Value)
                        {
                            strucGroup = Convert.ToInt32(oStruc.Fields["group"].Value);
                        }
                        if (oStruc.Fields["bridge_group"].Value != DBNull.Value)
                        {
                            bridgeGroup = Convert.ToInt32(oStruc.Fields["bridge_group"].Value);
                        }
                        if (oStruc.Fields["culvert_group"].Value != DBNull.Value)
                        {
                            culvertGroup = Convert.ToInt32(oStruc.Fields["culvert_group"].Value);
                        }

                        // No structure name from either source marks a plain cross-section row: it
                        // records which section (1 to 4) it is and adds one summary row.
                        if (struc == "")
                        {
                            // Not taken while colFlag is always 1; it would read the section
                            // number from secno_2 and the companion value from secno_1.
                            if (colFlag == 0)
                            {
                                if (oStruc.Fields["secno_2"].Value != DBNull.Value)
                                {
                                    if (Convert.ToInt32(oStruc.Fields["secno_2"].Value) == 4)
                                    {
                                        gNsec[3] = rs;
                                        gNsecS[3] = 4;
                                        if (oStruc.Fields["secno_1"].Value != DBNull.Value)
                                        {
                                            gNsec_1[3] = (Convert.ToSingle(oStruc.Fields["secno_1"].Value));
                                        }
                                    }
                                    else if (Convert.ToInt32(oStruc.Fields["secno_2"].Value) == 3)
                                    {
                                        gNsecS[2] = 3;
                                        gNsec[2] = rs;
                                        if (oStruc.Fields["secno_1"].Value != DBNull.Value)
                                        {
                                            gNsec_1[2] = (Convert.ToSingle(oStruc.Fields["secno_1"].Value));
                                        }
                                    }
                                    else if (Convert.ToInt32(oStruc.Fields["secno_2"].Value) == 2)
                                    {
                                        gNsecS[1] = 2;
                                        gNsec[1] = rs;
                                        if (oStruc.Fields["secno_1"].Value != DBNull.Value)
                                        {
                                            gNsec_1[1] = (Convert.ToSingle(oStruc.Fields["secno_1"].Value));
                                        }
                                    }
                                    else if (Convert.ToInt32(oStruc.Fields["secno_2"].Value) == 1)
                                    {
                                        gNsecS[0] = 1;
                                        gNsec[0] = rs;
                                        if (oStruc.Fields["secno_1"].Value != DBNull.Value)
                                        {
                                            gNsec_1[0] = (Convert.ToSingle(oStruc.Fields["secno_1"].Value));
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // The secno_1 value picks the slot. For example, a row at rs 1050
                                // with secno_1 3 and secno_2 2 sets gNsec[2] = 1050, gNsecS[2] = 3
                                // and gNsec_1[2] = 2. Values outside 1 to 4, or a null secno_1,
                                // leave all slots unchanged.
                                if (oStruc.Fields["secno_1"].Value != DBNull.Value)
                                {
                                    if (Convert.ToInt32(oStruc.Fields["secno_1"].Value) == 4)
                                    {
                                        gNsecS[3] = 4;
                                        gNsec[3] = rs;
                                        if (oStruc.Fields["secno_2"].Value != DBNull.Value)
                                        {
                                            gNsec_1[3] = (Convert.ToSingle(oStruc.Fields["secno_2"].Value));
                                        }
                                    }
                                    else if (Convert.ToInt32(oStruc.Fields["secno_1"].Value) == 3)
                                    {
                                        gNsecS[2] = 3;
                                        gNsec[2] = rs;
                                        if (oStruc.Fields["secno_2"].Value != DBNull.Value)
                                        {
                                            gNsec_1[2] = (Convert.ToSingle(oStruc.Fields["secno_2"].Value));
                                        }
                                    }
                                    else if (Convert.ToInt32(oStruc.Fields["secno_1"].Value) == 2)
                                    {
                                        gNsecS[1] = 2;
                                        gNsec[1] = rs;
                                        if (oStruc.Fields["secno_2"].Value != DBNull.Value)
                                        {
                                            gNsec_1[1] = (Convert.ToSingle(oStruc.Fields["secno_2"].Value));
                                        }
                                    }
                                    else if (Convert.ToInt32(oStruc.Fields["secno_1"].Value) == 1)
                                    {
                                        gNsecS[0] = 1;
                                        gNsec[0] = rs;
                                        if (oStruc.Fields["secno_2"].Value != DBNull.Value)
                                        {
                                            gNsec_1[0] = (Convert.ToSingle(oStruc.Fields["secno_2"].Value));
                                        }
                                    }
                                }
                            }
                            // Plain rows print station, WSEL and minimum channel elevation; the
                            // chord, road and energy columns stay blank.
                            tablesumRow += "<tr>";

                            // River and reach are only printed when they change. For the rows
                            // Main/Upper, Main/Upper, Main/Lower: the first prints both, the
                            // second prints two blanks, and the third prints a blank river and
                            // Lower. A new river always prints its reach too.
                            if (lastRiver != river)
                            {
                                tablesumRow += "<td class='sum'>" + river + "</td>";
                                tablesumRow += "<td class='sum'>" + reach + "</td>";
                            }
                            else
                            {
                                tablesumRow += "<td class='sum'>&nbsp</td>";
                                if (lastReach != reach)
                                {
                                    tablesumRow += "<td class='sum'>" + reach + "</td>";
                                }
                                else
                                {
                                    tablesumRow += "<td class='sum'>&nbsp</td>";
                                }
                            }
                            // The station is joined as a float, so it prints with float.ToString()
                            // formatting.
                            tablesumRow += "<td class='sum'>" + rs + "</td>";
                            tablesumRow += "<td class='sum'>&nbsp</td>";
                            tablesumRow += "<td class='sum'>&nbsp</td>";
                            tablesumRow += "<td class='sum'>&nbsp</td>";
                            tablesumRow += "<td class='sum'>" + gWsel.ToString() + "</td>";
                            tablesumRow += "<td class='sum'>" + gMinCh.ToString() + "</td>";
                            tablesumRow += "</tr>";
                        }
                        else
                        {
                            // Only the station slots are cleared for a structure; gNsecS and
                            // gNsec_1 keep the values left by earlier rows unless the lookup below
                            // overwrites them.
                            gNsec[0] = -9999;
                            gNsec[1] = -9999;
                            gNsec[2] = -9999;
                            gNsec[3] = -9999;
                            int rowNo = 0;
                            int secnoColumn = 0;

                            // Apostrophes are doubled once here and reused in every query for this
                            // structure.
                            string riverSql = river.Replace("'", "''");
                            string reachSql = reach.Replace("'", "''");

                            // tmp rows tied to this structure carry its station in secnoStruc1 or
                            // secnoStruc2. They are read in id order so the first row fixes which
                            // secno column to read.
                            sql = "Select * From tmp Where river='" + riverSql + "'" +
                                " And reach='" + reachSql + "'" +
                                " And (secnoStruc1=" + rs + " Or secnoStruc2=" + rs + ") Order By [id]";
                            oTablesum.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                            if (!oTablesum.EOF && !oTablesum.BOF)
                            {
                                oTablesum.MoveFirst();
                                while (!oTablesum.EOF)
                                {
                                    rowNo++;
                                    // The first matched row sets the column for all rows of this
                                    // structure: secno_1 if it is non-null, else secno_2. For
                                    // example, if the first row has secno_1 null, every row is
                                    // read from secno_2, with secno_1 as the companion value.
                                    if (rowNo == 1)
                                    {
                                        if (oTablesum.Fields["secno_1"].Value != DBNull.Value)
                                        {
                                            secnoColumn = 1;
                                        }
                                        else
                                        {
                                            secnoColumn = 2;
                                        }

                                    }

                                    if (secnoColumn == 1)
                                    {
                                        if (oTablesum.Fields["secno_1"].Value != DBNull.Value)
                                        {
                                            if (Convert.ToInt32(oTablesum.Fields["secno_1"].Value) == 4)
                                            {
                                                gNsecS[3] = 4;
                                                // The slot gets the structure's own station (rs),
                                                // not the station of the tmp row being read, so all
                                                // filled slots share one value until the struc table
                                                // supplies secno1 to secno4.
                                                gNsec[3] = rs;
                                                if (oTablesum.Fields["secno_2"].Value != DBNull.Value)
                                                {
                                                    gNsec_1[3] = (Convert.ToSingle(oTablesum.Fields["secno_2"].Value));
                                                }
                                            }
                                            else if (Convert.ToInt32(oTablesum.Fields["secno_1"].Value) == 3)
                                            {
                                                gNsecS[2] = 3;
                                                gNsec[2] = rs;
                                                if (oTablesum.Fields["secno_2"].Value != DBNull.Value)
                                                {
                                                    gNsec_1[2] = (Convert.ToSingle(oTablesum.Fields["secno_2"].Value));
                                                }
                                            }
                                            else if (Convert.ToInt32(oTablesum.Fields["secno_1"].Value) == 2)
                                            {
                                                gNsecS[1] = 2;
                                                gNsec[1] = rs;
                                                if (oTablesum.Fields["secno_2"].Value != DBNull.Value)
                                                {
                                                    gNsec_1[1] = (Convert.ToSingle(oTablesum.Fields["secno_2"].Value));
                                                }
                                            }
                                            else if (Convert.ToInt32(oTablesum.Fields["secno_1"].Value) == 1)
                                            {
                                                gNsecS[0] = 1;
                                                gNsec[0] = rs;
                                                if (oTablesum.Fields["secno_2"].Value != DBNull.Value)
                                                {
                                                    gNsec_1[0] = (Convert.ToSingle(oTablesum.Fields["secno_2"].Value));
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (oTablesum.Fields["secno_2"].Value != DBNull.Value)
                                        {
                                            if (Convert.ToInt32(oTablesum.Fields["secno_2"].Value) == 4)
                                            {
                                                gNsecS[3] = 4;
                                                gNsec[3] = rs;
                                                if (oTablesum.Fields["secno_1"].Value != DBNull.Value)
                                                {
                                                    gNsec_1[3] = (Convert.ToSingle(oTablesum.Fields["secno_1"].Value));
                                                }
                                            }
                                            else if (Convert.ToInt32(oTablesum.Fields["secno_2"].Value) == 3)
                                            {
                                                gNsecS[2] = 3;
                                                gNsec[2] = rs;
                                                if (oTablesum.Fields["secno_1"].Value != DBNull.Value)
                                                {
                                                    gNsec_1[2] = (Convert.ToSingle(oTablesum.Fields["secno_1"].Value));
                                                }
                                            }
                                            else if (Convert.ToInt32(oTablesum.Fields["secno_2"].Value) == 2)
                                            {
                                                gNsecS[1] = 2;
                                                gNsec[1] = rs;
                                                if (oTablesum.Fields["secno_1"].Value != DBNull.Value)
                                                {
                                                    gNsec_1[1] = (Convert.ToSingle(oTablesum.Fields["secno_1"].Value));
                                                }
                                            }
                                            else if (Convert.ToInt32(oTablesum.Fields["secno_2"].Value) == 1)
                                            {
                                                gNsecS[0] = 1;
                                                gNsec[0] = rs;
                                                if (oTablesum.Fields["secno_1"].Value != DBNull.Value)
                                                {
                                                    gNsec_1[0] = (Convert.ToSingle(oTablesum.Fields["secno_1"].Value));
                                                }
                                            }
                                        }
                                    }
                                    oTablesum.MoveNext();
                                }
                            }
                            oTablesum.Close();

                            // Declared inside the structure branch, so these deck values start
                            // fresh at -9999, empty or false for each structure row; whatever
                            // stays at the default means that table had no value.
                            float minLoChord = -9999;
                            float upDist = -9999;
                            float dnDist = -9999;
                            float deckWidth = -9999;
                            float weirCoeff = -9999;
                            float maxSubmerge = -9999;
                            float inletCd = -9999;
                            float outletCd = -9999;
                            string weirShape = "";
                            string strucDesc = "";
                            int highFlowMethod = -9999;
                            int lowFlowMethod = -9999;
                            bool frictioncomponent = false;
                            bool weightcomponent = false;
                            bool pressureflowcomponent = false;

                            // All deck rows at this river, reach and station are read in id order.
                            sql = "Select * From deck Where river='" + riverSql + "'" +
                               " And reach='" + reachSql + "'" +
                               " And rs=" + rs +
                               " Order By [id]";
                            oLid.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                            if (!oLid.EOF && !oLid.BOF)
                            {
                                oLid.MoveFirst();
                                // Each non-null field overwrites the value from an earlier row, so
                                // with several deck rows the last non-null value of each field
                                // wins.
                                while (!oLid.EOF)
                                {
                                    if (oLid.Fields["DISTFROMUPSTREAM"].Value != DBNull.Value)
                                    {
                                        upDist = (float)oLid.Fields["DISTFROMUPSTREAM"].Value;
                                    }
                                    if (oLid.Fields["DECKROADWAYWIDTH"].Value != DBNull.Value)
                                    {
                                        deckWidth = (float)oLid.Fields["DECKROADWAYWIDTH"].Value;
                                    }
                                    if (oLid.Fields["WEIRCOEFF"].Value != DBNull.Value)
                                    {
                                        weirCoeff = (float)oLid.Fields["WEIRCOEFF"].Value;
                                    }
                                    if (oLid.Fields["MAXSUBMERGE"].Value != DBNull.Value)
                                    {
                                        maxSubmerge = (float)oLid.Fields["MAXSUBMERGE"].Value;
                                    }
                                    if (oLid.Fields["WEIRSHAPE"].Value != DBNull.Value)
                                    {
                                        weirShape = (string)oLid.Fields["WEIRSHAPE"].Value;
                                    }
                                    if (oLid.Fields["DESC"].Value != DBNull.Value)
                                    {
                                        strucDesc = (string)oLid.Fields["DESC"].Value;
                                    }
                                    if (oLid.Fields["highFlowMethod"].Value != DBNull.Value)
                                    {
                                        highFlowMethod = Convert.ToInt32(oLid.Fields["highFlowMethod"].Value);
                                    }
                                    if (oLid.Fields["lowFlowMethod"].Value != DBNull.Value)
                                    {
                                        lowFlowMethod = Convert.ToInt32(oLid.Fields["lowFlowMethod"].Value);
                                    }
                                    if (oLid.Fields["frictioncomponent"].Value != DBNull.Value)
                                    {
                                        // Direct casts need the column to hold a Boolean; a
                                        // non-Boolean value throws and ends in the catch block.
                                        frictioncomponent = (bool)oLid.Fields["frictioncomponent"].Value;
                                    }
                                    if (oLid.Fields["weightcomponent"].Value != DBNull.Value)
                                    {
                                        weightcomponent = (bool)oLid.Fields["weightcomponent"].Value;
                                    }
                                    if (oLid.Fields["pressureflowcomponent"].Value != DBNull.Value)
                                    {
                                        pressureflowcomponent = (bool)oLid.Fields["pressureflowcomponent"].Value;
                                    }
                                    if (oLid.Fields["inletcd"].Value != DBNull.Value)
                                    {
                                        inletCd = Convert.ToSingle(oLid.Fields["inletcd"].Value);
                                    }
                                    if (oLid.Fields["outletcd"].Value != DBNull.Value)
                                    {
                                        outletCd = Convert.ToSingle(oLid.Fields["outletcd"].Value);
                                    }
                                    if (oLid.Fields["MINLOCHORD"].Value != DBNull.Value)
                                    {
                                        minLoChord = (float)oLid.Fields["MINLOCHORD"].Value;
                                    }

                                    oLid.MoveNext();
                                }
                            }
                            oLid.Close();

                            // Only the upstream half of a structure (struc2 ending in -UP) writes
                            // the detail tables, so a structure reported as -UP and -DN rows is
                            // described once.
                            if (struc2.Contains("-UP"))
                            {
                                strucTable = "";
                                strucTable += "<hr>";
                                strucTable += "<table class='sum'>";

                                strucTable += "<tr>";
                                strucTable += "<td class='sum' style='font-weight:bold'>River/Reach:</td>";
                                strucTable += "<td class='sum'>" + river + ", " + reach + "</td>";
                                strucTable += "</tr>";

                                strucTable += "<tr>";
                                strucTable += "<td class='sum' style='font-weight:bold'>River Station:</td>";
                                strucTable += "<td class='sum'>" + rs + "</td>";
                                strucTable += "</tr>";

                                strucTable += "<tr>";
                                strucTable += "<td class='sum' style='font-weight:bold'>Type Of Structure:</td>";
                                strucTable += "<td class='sum'>" + struc + "</td>";
                                strucTable += "</tr>";

                                strucTable += "<tr>";
                                strucTable += "<td class='sum' style='font-weight:bold'>Description:</td>";
                                strucTable += "<td class='sum'>" + strucDesc + "</td>";
                                strucTable += "</tr>";

                                strucTable += "<tr>";
                                strucTable += "<td class='sum' style='font-weight:bold'>Distance from Upstream XS:</td>";
                                strucTable += "<td class='sum'>" + upDist.ToString() + "</td>";
                                strucTable += "</tr>";

                                strucTable += "<tr>";
                                strucTable += "<td class='sum' style='font-weight:bold'>Deck/Roadway Width:</td>";
                                strucTable += "<td class='sum'>" + deckWidth.ToString() + "</td>";
                                strucTable += "</tr>";

                                strucTable += "<tr>";
                                strucTable += "<td class='sum' style='font-weight:bold'>Weir Coefficient:</td>";
                                strucTable += "<td class='sum'>" + weirCoeff.ToString() + "</td>";
                                strucTable += "</tr>";

                                strucTable += "<tr>";
                                strucTable += "<td class='sum' style='font-weight:bold'>Maximum allowable submergence for weir flow:</td>";
                                strucTable += "<td class='sum'>" + maxSubmerge.ToString() + "</td>";
                                strucTable += "</tr>";

                                strucTable += "<tr>";
                                strucTable += "<td class='sum' style='font-weight:bold'>Elevation at which weir flow begins:</td>";
                                // The text replace turns the -9999 marker into 0 when there is no
                                // MINLOCHORD; for example, -9999 prints as 0 and 812.5 prints
                                // unchanged.
                                strucTable += "<td class='sum'>" + minLoChord.ToString().Replace("-9999", "0") + "</td>";
                                strucTable += "</tr>";

                                strucTable += "<tr>";
                                strucTable += "<td class='sum' style='font-weight:bold'>Weir crest shape:</td>";
                                strucTable += "<td class='sum'>" + weirShape + "</td>";
                                strucTable += "</tr>";

                                strucTable += "</table>";
                                strucTable += "<br>";
                                // Appends this HTML block to the report under the structure's
                                // river, reach, station and name, tagged with the report type and
                                // code 00001.
                                updateReportRecord(oReport, Missing, river, reach, rs.ToString(), struc, reportType, "00001", strucTable);
                            }

                            // An inline weir record at the same station replaces the upstream
                            // distance and width from the deck table, before the downstream
                            // distance is derived from them below.
                            sql = "Select * From inlineWeir Where river='" + riverSql + "'" +
                                " And reach='" + reachSql + "'" +
                                " And rs=" + rs;
                            oLid.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                            if (!oLid.EOF && !oLid.BOF)
                            {
                                oLid.MoveFirst();

                                if (oLid.Fields["IWDIST"].Value != DBNull.Value)
                                {
                                    upDist = (float)oLid.Fields["IWDIST"].Value;
                                }
                                if (oLid.Fields["WD"].Value != DBNull.Value)
                                {
                                    deckWidth = (float)oLid.Fields["WD"].Value;
                                }
                            }
                            oLid.Close();

                            // Culvert data last: its upstream distance overrides both deck and
                            // inline weir values.
                            bool abutmendSkew = false;
                            sql = "Select * From culvert Where river='" + riverSql + "'" +
                                " And reach='" + reachSql + "'" +
                                " And rs=" + rs;
                            oLid.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                            if (!oLid.EOF && !oLid.BOF)
                            {
                                oLid.MoveFirst();
                                if (oLid.Fields["disttoupstreamxs"].Value != DBNull.Value)
                                {
                                    upDist = (float)oLid.Fields["disttoupstreamxs"].Value;
                                }
                                // Cast without a null test, so a culvert row with a null
                                // abutmentSkew throws and the whole check returns false.
                                abutmendSkew = (bool)oLid.Fields["abutmentSkew"].Value;
                            }
                            oLid.Close();

                            float rdStalst = -9999;
                            float rdStaLast = -9999;
                            float grStalst = -9999;
                            float grStaLast = -9999;
                            float grrdElvlst = -9999;
                            float grrdElvLast = -9999;
                            float rdElvlst = -9999;
                            float rdElvLast = -9999;
                            float grElvlst = -9999;
                            float grElvLast = -9999;
                            float grrdStalst = -9999;
                            float grrdStaLast = -9999;

                            // Matched on struc2 with its -UP or -DN suffix, so the upstream and
                            // downstream rows of a structure each get their own cs geometry.
                            sql = "Select * From cs Where river='" + riverSql + "'" +
                                " And reach='" + reachSql + "'" +
                                " And rs=" + rs +
                                " And struc='" + struc2.Replace("'", "''") + "'";
                            oCs.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                            if (!oCs.EOF && !oCs.BOF)
                            {
                                oCs.MoveFirst();
                                // Only the first matched row is read. These casts require every
                                // ground, road and combined column to be non-null and single
                                // precision; otherwise the run goes to the catch block.
                                grStalst = (float)oCs.Fields["grStalst"].Value;
                                grElvlst = (float)oCs.Fields["grElvlst"].Value;
                                grStaLast = (float)oCs.Fields["grStaLast"].Value;
                                grElvLast = (float)oCs.Fields["grElvLast"].Value;

                                rdStalst = (float)oCs.Fields["rdStalst"].Value;
                                rdElvlst = (float)oCs.Fields["rdElvlst"].Value;
                                rdStaLast = (float)oCs.Fields["rdStaLast"].Value;
                                rdElvLast = (float)oCs.Fields["rdElvLast"].Value;

                                grrdStalst = (float)oCs.Fields["grrdStalst"].Value;
                                grrdElvlst = (float)oCs.Fields["grrdElvlst"].Value;
                                grrdStaLast = (float)oCs.Fields["grrdStaLast"].Value;
                                grrdElvLast = (float)oCs.Fields["grrdElvLast"].Value;
                            }
                            oCs.Close();

                            // A fresh list for each structure row, holding one strucClass per
                            // profile read from the struc table below; it drives the detail tables
                            // and all check helpers for this structure.
                            strucList = new ArrayList();
                            float mntprd = -9999;
                            float mntprdu = -9999;
                            float mxlocdu = -9999;
                            float mntprdd = -9999;
                            float mxlocdd = -9999;
                            float rise = -9999;
                            float length = -9999;
                            float culvwsin = -9999;
                            float culvwsout = -9999;
                            float area = -9999;
                            float cq = -9999;
                            float culvinvertup = -9999;
                            float culvinvertdn = -9999;
                            float totalq = -9999;
                            float qweir = -9999;
                            float wselv = -9999;
                            float critws = -9999;
                            float wsel1 = -9999;
                            float wsel4 = -9999;
                            float wsel3 = -9999;
                            float wsel2 = -9999;
                            float egel1 = -9999;
                            float egel4 = -9999;
                            float egel3 = -9999;
                            float egel2 = -9999;
                            float minChElv3 = -9999;
                            float bropenarea = -9999;
                            float bropenvel = -9999;
                            float convtotal = -9999;
                            float abutstlu = -9999;
                            float abutstru = -9999;
                            float abutstld = -9999;
                            float abutstrd = -9999;
                            float minChElv = -9999;
                            float ineffstalu = -9999;
                            float ineffstaru = -9999;
                            float ineffstald = -9999;
                            float ineffstard = -9999;
                            float staglu = -9999;
                            float stagru = -9999;
                            float stagld = -9999;
                            float stagrd = -9999;
                            float lifstacompu = -9999;
                            float rifstacompu = -9999;
                            float lifstacompd = -9999;
                            float rifstacompd = -9999;
                            float lmntprdu = -9999;
                            float rmntprdu = -9999;
                            float lmntprdd = -9999;
                            float rmntprdd = -9999;
                            float chnl3 = -9999;
                            float chnl4 = -9999;
                            float chnl2 = -9999;
                            float chnl1 = -9999;
                            float qgate = -9999;
                            float gateheight = -9999;
                            float gateopen = -9999;
                            float gateopenht = -9999;
                            float centersta = -9999;
                            float centersta2 = -9999;
                            float centersta3 = -9999;
                            float centersta1 = -9999;
                            float centersta4 = -9999;
                            float entlosscoeff = -9999;
                            float extlosscoeff = -9999;
                            float entloss = -9999;
                            float nval = -9999;
                            float nvaldef1 = -9999;
                            float nvaldef2 = -9999;
                            float scale = -9999;
                            float chart = -9999;
                            float criteria = -9999;
                            float velhead1 = -9999;
                            float velhead2 = -9999;
                            float velhead3 = -9999;
                            float velhead4 = -9999;
                            float maxLoChord = -9999;
                            float openHeight = -9999;
                            float topwidact1 = -9999;
                            float topwidact2 = -9999;
                            float topwidact3 = -9999;
                            float topwidact4 = -9999;
                            int frequencyOrder = -9999;
                            int countOrder = 0;
                            string strucName = "";
                            string typematerial = "";
                            string typem = "";
                            string profile = "";
                            string frequency = "";
                            string typeflow = "";
                            string gateName = "";
                            float topwidact = -9999;
                            float egel = -9999;
                            float chnlUp = -9999;
                            float chnlDn = -9999;
                            bool multiStruc = false;
                            int strucCount = 0;

                            // Counts the struc table entries at this station for the first profile
                            // in profileList. More than one marks the structure as one of several
                            // at the same place.
                            sql = "Select count(struc) as strucCount From struc Where river='" + riverSql + "'" +
                                " And reach='" + reachSql + "'" +
                                " And rs=" + rs +
                                " And Profile='" + Convert.ToString(profileList[0]).Replace("'", "''") + "'";
                            oIneff.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                            if (!oIneff.EOF && !oIneff.BOF)
                            {
                                oIneff.MoveFirst();
                                strucCount = Convert.ToInt32(oIneff.Fields["strucCount"].Value);
                            }
                            oIneff.Close();

                            if (strucCount > 1)
                            {
                                multiStruc = true;
                            }

                            // Floodway profiles are excluded, and rows come in id order, which
                            // sets the order of the profile rows in the tables below.
                            sql = "Select * From struc Where river='" + riverSql + "'" +
                                " And reach='" + reachSql + "'" +
                                " And rs=" + rs +
                                " And frequency <> 'Floodway'" +
                                " Order By [id]";
                            oIneff.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                            if (!oIneff.EOF && !oIneff.BOF)
                            {
                                oIneff.MoveFirst();
                                // These per-profile values are declared outside the loop, so a
                                // null field keeps the previous profile's value rather than going
                                // back to -9999.
                                while (!oIneff.EOF)
                                {
                                    if (oIneff.Fields["strucname"].Value != DBNull.Value)
                                    {
                                        strucName = (string)oIneff.Fields["strucname"].Value;
                                    }
                                    if (oIneff.Fields["profile"].Value != DBNull.Value)
                                    {
                                        profile = (string)oIneff.Fields["profile"].Value;
                                    }
                                    if (oIneff.Fields["frequency"].Value != DBNull.Value)
                                    {
                                        frequency = (string)oIneff.Fields["frequency"].Value;
                                    }
                                    if (oIneff.Fields["mntprd"].Value != DBNull.Value)
                                    {
                                        mntprd = (float)oIneff.Fields["mntprd"].Value;
                                    }
                                    if (oIneff.Fields["wsel"].Value != DBNull.Value)
                                    {
                                        wselv = (float)oIneff.Fields["wsel"].Value;
                                    }
                                    if (oIneff.Fields["wselv3"].Value != DBNull.Value)
                                    {
                                        wsel3 = (float)oIneff.Fields["wselv3"].Value;
                                    }
                                    if (oIneff.Fields["wselv2"].Value != DBNull.Value)
                                    {
                                        wsel2 = (float)oIneff.Fields["wselv2"].Value;
                                    }
                                    if (oIneff.Fields["wselv4"].Value != DBNull.Value)
                                    {
                                        wsel4 = (float)oIneff.Fields["wselv4"].Value;
                                    }
                                    if (oIneff.Fields["wselv1"].Value != DBNull.Value)
                                    {
                                        wsel1 = (float)oIneff.Fields["wselv1"].Value;
                                    }
                                    if (oIneff.Fields["egelv3"].Value != DBNull.Value)
                                    {
                                        egel3 = (float)oIneff.Fields["egelv3"].Value;
                                    }
                                    if (oIneff.Fields["egelv2"].Value != DBNull.Value)
                                    {
                                        egel2 = (float)oIneff.Fields["egelv2"].Value;
                                    }
                                    if (oIneff.Fields["egelv4"].Value != DBNull.Value)
                                    {
                                        egel4 = (float)oIneff.Fields["egelv4"].Value;
                                    }
                                    if (oIneff.Fields["egelv1"].Value != DBNull.Value)
                                    {
                                        egel1 = (float)oIneff.Fields["egelv1"].Value;
                                    }
                                    if (oIneff.Fields["egelv"].Value != DBNull.Value)
                                    {
                                        egel = (float)oIneff.Fields["egelv"].Value;
                                    }
                                    if (oIneff.Fields["critws"].Value != DBNull.Value)
                                    {
                                        critws = (float)oIneff.Fields["critws"].Value;
                                    }
                                    if (oIneff.Fields["LAbutStU"].Value != DBNull.Value)
                                    {
                                        abutstlu = (float)oIneff.Fields["LAbutStU"].Value;
                                    }
                                    if (oIneff.Fields["RAbutStU"].Value != DBNull.Value)
                                    {
                                        abutstru = (float)oIneff.Fields["RAbutStU"].Value;
                                    }
                                    if (oIneff.Fields["LAbutStD"].Value != DBNull.Value)
                                    {
                                        abutstld = (float)oIneff.Fields["LAbutStD"].Value;
                                    }
                                    if (oIneff.Fields["RAbutStD"].Value != DBNull.Value)
                                    {
                                        abutstrd = (float)oIneff.Fields["RAbutStD"].Value;
                                    }
                                    if (oIneff.Fields["mntprdu"].Value != DBNull.Value)
                                    {
                                        mntprdu = (float)oIneff.Fields["mntprdu"].Value;
                                    }
                                    if (oIneff.Fields["mntprdd"].Value != DBNull.Value)
                                    {
                                        mntprdd = (float)oIneff.Fields["mntprdd"].Value;
                                    }
                                    if (oIneff.Fields["lmntprdu"].Value != DBNull.Value)
                                    {
                                        lmntprdu = (float)oIneff.Fields["lmntprdu"].Value;
                                    }
                                    if (oIneff.Fields["rmntprdu"].Value != DBNull.Value)
                                    {
                                        rmntprdu = (float)oIneff.Fields["rmntprdu"].Value;
                                    }
                                    if (oIneff.Fields["lmntprdd"].Value != DBNull.Value)
                                    {
                                        lmntprdd = (float)oIneff.Fields["lmntprdd"].Value;
                                    }
                                    if (oIneff.Fields["rmntprdd"].Value != DBNull.Value)
                                    {
                                        rmntprdd = (float)oIneff.Fields["rmntprdd"].Value;
                                    }
                                    if (oIneff.Fields["mxlocdu"].Value != DBNull.Value)
                                    {
                                        mxlocdu = (float)oIneff.Fields["mxlocdu"].Value;
                                    }
                                    if (oIneff.Fields["mxlocdd"].Value != DBNull.Value)
                                    {
                                        mxlocdd = (float)oIneff.Fields["mxlocdd"].Value;
                                    }
                                    if (oIneff.Fields["ineffstal_up"].Value != DBNull.Value)
                                    {
                                        ineffstalu = (float)oIneff.Fields["ineffstal_up"].Value;
                                    }
                                    if (oIneff.Fields["ineffstar_up"].Value != DBNull.Value)
                                    {
                                        ineffstaru = (float)oIneff.Fields["ineffstar_up"].Value;
                                    }
                                    if (oIneff.Fields["ineffstal_dn"].Value != DBNull.Value)
                                    {
                                        ineffstald = (float)oIneff.Fields["ineffstal_dn"].Value;
                                    }
                                    if (oIneff.Fields["ineffstar_dn"].Value != DBNull.Value)
                                    {
                                        ineffstard = (float)oIneff.Fields["ineffstar_dn"].Value;
                                    }
                                    if (oIneff.Fields["stagL_up"].Value != DBNull.Value)
                                    {
                                        staglu = (float)oIneff.Fields["stagL_up"].Value;
                                    }
                                    if (oIneff.Fields["stagR_up"].Value != DBNull.Value)
                                    {
                                        stagru = (float)oIneff.Fields["stagR_up"].Value;
                                    }
                                    if (oIneff.Fields["stagL_dn"].Value != DBNull.Value)
                                    {
                                        stagld = (float)oIneff.Fields["stagL_dn"].Value;
                                    }
                                    if (oIneff.Fields["stagR_dn"].Value != DBNull.Value)
                                    {
                                        stagrd = (float)oIneff.Fields["stagR_dn"].Value;
                                    }
                                    if (oIneff.Fields["lifstacompu"].Value != DBNull.Value)
                                    {
                                        lifstacompu = (float)oIneff.Fields["lifstacompu"].Value;
                                    }
                                    if (oIneff.Fields["rifstacompu"].Value != DBNull.Value)
                                    {
                                        rifstacompu = (float)oIneff.Fields["rifstacompu"].Value;
                                    }
                                    if (oIneff.Fields["lifstacompd"].Value != DBNull.Value)
                                    {
                                        lifstacompd = (float)oIneff.Fields["lifstacompd"].Value;
                                    }
                                    if (oIneff.Fields["rifstacompd"].Value != DBNull.Value)
                                    {
                                        rifstacompd = (float)oIneff.Fields["rifstacompd"].Value;
                                    }
                                    if (oIneff.Fields["chnl4"].Value != DBNull.Value)
                                    {
                                        chnl4 = (float)oIneff.Fields["chnl4"].Value;
                                    }
                                    if (oIneff.Fields["chnl3"].Value != DBNull.Value)
                                    {
                                        chnl3 = (float)oIneff.Fields["chnl3"].Value;
                                    }
                                    if (oIneff.Fields["chnl2"].Value != DBNull.Value)
                                    {
                                        chnl2 = (float)oIneff.Fields["chnl2"].Value;
                                    }
                                    if (oIneff.Fields["chnl1"].Value != DBNull.Value)
                                    {
                                        chnl1 = (float)oIneff.Fields["chnl1"].Value;
                                    }
                                    if (oIneff.Fields["chnlUp"].Value != DBNull.Value)
                                    {
                                        chnlUp = (float)oIneff.Fields["chnlUp"].Value;
                                    }
                                    if (oIneff.Fields["chnlDn"].Value != DBNull.Value)
                                    {
                                        chnlDn = (float)oIneff.Fields["chnlDn"].Value;
                                    }
                                    if (oIneff.Fields["topwidact4"].Value != DBNull.Value)
                                    {
                                        topwidact4 = (float)oIneff.Fields["topWidAct4"].Value;
                                    }
                                    if (oIneff.Fields["topwidact3"].Value != DBNull.Value)
                                    {
                                        topwidact3 = (float)oIneff.Fields["topWidAct3"].Value;
                                    }
                                    if (oIneff.Fields["topwidact2"].Value != DBNull.Value)
                                    {
                                        topwidact2 = (float)oIneff.Fields["topWidAct2"].Value;
                                    }
                                    if (oIneff.Fields["topwidact1"].Value != DBNull.Value)
                                    {
                                        topwidact1 = (float)oIneff.Fields["topWidAct1"].Value;
                                    }
                                    if (oIneff.Fields["topwidact"].Value != DBNull.Value)
                                    {
                                        topwidact = (float)oIneff.Fields["topWidAct"].Value;
                                    }
                                    if (oIneff.Fields["minChElv3"].Value != DBNull.Value)
                                    {
                                        minChElv3 = (float)oIneff.Fields["minChElv3"].Value;
                                    }
                                    if (oIneff.Fields["minChElv"].Value != DBNull.Value)
                                    {
                                        minChElv = (float)oIneff.Fields["minChElv"].Value;
                                    }
                                    if (oIneff.Fields["qtotal"].Value != DBNull.Value)
                                    {
                                        totalq = (float)oIneff.Fields["qtotal"].Value;
                                    }
                                    if (oIneff.Fields["qweir"].Value != DBNull.Value)
                                    {
                                        qweir = (float)oIneff.Fields["qweir"].Value;
                                    }
                                    if (oIneff.Fields["rise"].Value != DBNull.Value)
                                    {
                                        rise = (float)oIneff.Fields["rise"].Value;
                                    }
                                    if (oIneff.Fields["culvLength"].Value != DBNull.Value)
                                    {
                                        length = (float)oIneff.Fields["culvLength"].Value;
                                    }
                                    if (oIneff.Fields["culvq"].Value != DBNull.Value)
                                    {
                                        cq = (float)oIneff.Fields["culvq"].Value;
                                    }
                                    if (oIneff.Fields["culvwsin"].Value != DBNull.Value)
                                    {
                                        culvwsin = (float)oIneff.Fields["culvwsin"].Value;
                                    }
                                    if (oIneff.Fields["culvwsout"].Value != DBNull.Value)
                                    {
                                        culvwsout = (float)oIneff.Fields["culvwsout"].Value;
                                    }
                                    if (oIneff.Fields["area"].Value != DBNull.Value)
                                    {
                                        area = (float)oIneff.Fields["area"].Value;
                                    }
                                    if (oIneff.Fields["culvinvertup"].Value != DBNull.Value)
                                    {
                                        culvinvertup = (float)oIneff.Fields["culvinvertup"].Value;
                                    }
                                    if (oIneff.Fields["culvinvertdn"].Value != DBNull.Value)
                                    {
                                        culvinvertdn = (float)oIneff.Fields["culvinvertdn"].Value;
                                    }
                                    if (oIneff.Fields["culventloscoef"].Value != DBNull.Value)
                                    {
                                        entlosscoeff = (float)oIneff.Fields["culventloscoef"].Value;
                                    }
                                    if (oIneff.Fields["culvextloscoef"].Value != DBNull.Value)
                                    {
                                        extlosscoeff = (float)oIneff.Fields["culvextloscoef"].Value;
                                    }
                                    if (oIneff.Fields["culventloss"].Value != DBNull.Value)
                                    {
                                        entloss = (float)oIneff.Fields["culventloss"].Value;
                                    }
                                    if (oIneff.Fields["culvnvalue"].Value != DBNull.Value)
                                    {
                                        nval = (float)oIneff.Fields["culvnvalue"].Value;
                                    }
                                    if (oIneff.Fields["culvnvaldef1"].Value != DBNull.Value)
                                    {
                                        nvaldef1 = (float)oIneff.Fields["culvnvaldef1"].Value;
                                    }
                                    if (oIneff.Fields["culvnvaldef2"].Value != DBNull.Value)
                                    {
                                        nvaldef2 = (float)oIneff.Fields["culvnvaldef2"].Value;
                                    }
                                    if (oIneff.Fields["culvTypeMaterial"].Value != DBNull.Value)
                                    {
                                        typematerial = (string)oIneff.Fields["culvTypeMaterial"].Value;
                                    }
                                    if (oIneff.Fields["structype"].Value != DBNull.Value)
                                    {
                                        typem = (string)oIneff.Fields["structype"].Value;
                                    }
                                    if (oIneff.Fields["typeflow"].Value != DBNull.Value)
                                    {
                                        typeflow = (string)oIneff.Fields["typeflow"].Value;
                                    }
                                    if (oIneff.Fields["scale"].Value != DBNull.Value)
                                    {
                                        scale = (float)oIneff.Fields["scale"].Value;
                                    }
                                    if (oIneff.Fields["chart"].Value != DBNull.Value)
                                    {
                                        chart = (float)oIneff.Fields["chart"].Value;
                                    }
                                    if (oIneff.Fields["culvcriteria"].Value != DBNull.Value)
                                    {
                                        criteria = (float)oIneff.Fields["culvcriteria"].Value;
                                    }
                                    if (oIneff.Fields["bropenarea"].Value != DBNull.Value)
                                    {
                                        bropenarea = (float)oIneff.Fields["bropenarea"].Value;
                                    }
                                    if (oIneff.Fields["bropenvel"].Value != DBNull.Value)
                                    {
                                        bropenvel = (float)oIneff.Fields["bropenvel"].Value;
                                    }
                                    if (oIneff.Fields["convtotal"].Value != DBNull.Value)
                                    {
                                        convtotal = (float)oIneff.Fields["convtotal"].Value;
                                    }
                                    if (oIneff.Fields["gatename"].Value != DBNull.Value)
                                    {
                                        gateName = (string)oIneff.Fields["gatename"].Value;
                                    }
                                    if (oIneff.Fields["qgate"].Value != DBNull.Value)
                                    {
                                        qgate = (float)oIneff.Fields["qgate"].Value;
                                    }
                                    if (oIneff.Fields["gateheight"].Value != DBNull.Value)
                                    {
                                        gateheight = (float)oIneff.Fields["gateheight"].Value;
                                    }
                                    if (oIneff.Fields["gateopen"].Value != DBNull.Value)
                                    {
                                        gateopen = (float)oIneff.Fields["gateopen"].Value;
                                    }
                                    if (oIneff.Fields["gateopenht"].Value != DBNull.Value)
                                    {
                                        gateopenht = (float)oIneff.Fields["gateopenht"].Value;
                                    }
                                    if (oIneff.Fields["centersta"].Value != DBNull.Value)
                                    {
                                        centersta = (float)oIneff.Fields["centersta"].Value;
                                    }
                                    if (oIneff.Fields["centersta2"].Value != DBNull.Value)
                                    {
                                        centersta2 = (float)oIneff.Fields["centersta2"].Value;
                                    }
                                    if (oIneff.Fields["centersta3"].Value != DBNull.Value)
                                    {
                                        centersta3 = (float)oIneff.Fields["centersta3"].Value;
                                    }
                                    if (oIneff.Fields["centersta1"].Value != DBNull.Value)
                                    {
                                        centersta1 = (float)oIneff.Fields["centersta1"].Value;
                                    }
                                    if (oIneff.Fields["centersta4"].Value != DBNull.Value)
                                    {
                                        centersta4 = (float)oIneff.Fields["centersta4"].Value;
                                    }
                                    // Stations supplied by the struc table override the
                                    // tmp-derived slots when non-null, and persist into the
                                    // ineffective-flow lookups after this loop.
                                    if (oIneff.Fields["secno1"].Value != DBNull.Value)
                                    {
                                        gNsec[0] = (float)oIneff.Fields["secno1"].Value;
                                    }
                                    if (oIneff.Fields["secno2"].Value != DBNull.Value)
                                    {
                                        gNsec[1] = (float)oIneff.Fields["secno2"].Value;
                                    }
                                    if (oIneff.Fields["secno3"].Value != DBNull.Value)
                                    {
                                        gNsec[2] = (float)oIneff.Fields["secno3"].Value;
                                    }
                                    if (oIneff.Fields["secno4"].Value != DBNull.Value)
                                    {
                                        gNsec[3] = (float)oIneff.Fields["secno4"].Value;
                                    }
                                    if (oIneff.Fields["velhead1"].Value != DBNull.Value)
                                    {
                                        velhead1 = (float)oIneff.Fields["velhead1"].Value;
                                    }
                                    if (oIneff.Fields["velhead2"].Value != DBNull.Value)
                                    {
                                        velhead2 = (float)oIneff.Fields["velhead2"].Value;
                                    }
                                    if (oIneff.Fields["velhead3"].Value != DBNull.Value)
                                    {
                                        velhead3 = (float)oIneff.Fields["velhead3"].Value;
                                    }
                                    if (oIneff.Fields["velhead4"].Value != DBNull.Value)
                                    {
                                        velhead4 = (float)oIneff.Fields["velhead4"].Value;
                                    }

                                    // The structure type from the table is overridden by the name.
                                    // Checks run in order, so a name containing both Bridge and
                                    // MultiOpen ends as MultiOpen.
                                    if (struc.Contains("Bridge"))
                                    {
                                        typem = "Bridge";
                                    }

                                    if (struc.Contains("InlineWeir"))
                                    {
                                        typem = "InlineWeir";
                                    }

                                    if (struc.Contains("MultiOpen"))
                                    {
                                        typem = "MultiOpen";
                                    }

                                    // Takes the higher of the upstream and downstream maximum low
                                    // chord; ties go to upstream. For example, mxlocdu 812.4 and
                                    // mxlocdd 812.1 give 812.4.
                                    if (mxlocdu >= mxlocdd)
                                    {
                                        maxLoChord = mxlocdu;
                                    }
                                    else
                                    {
                                        maxLoChord = mxlocdd;
                                    }

                                    // dnDist is the channel length at section 3 less the structure
                                    // width and upstream distance, rounded to two places. For
                                    // example, chnl3 120, deckWidth 32.5 and upDist 15.25 give
                                    // 72.25. openHeight is maxLoChord minus minChElv, such as
                                    // 812.4 - 798.15 = 14.25. A -9999 input is used as a number
                                    // here, not kept as the marker.
                                    if (struc.Contains("Bridge") || struc.Contains("Inline"))
                                    {
                                        dnDist = (float)Math.Round((double)(chnl3 - (deckWidth + upDist)), 2);
                                        openHeight = (float)Math.Round((double)(maxLoChord - minChElv), 2);
                                    }
                                    else if (struc == "Culvert")
                                    {
                                        // Only a name exactly equal to Culvert takes this path,
                                        // using culvert length and rise. Other names keep the
                                        // dnDist and openHeight left from the previous profile, or
                                        // -9999.
                                        dnDist = (float)Math.Round((double)(chnl3 - (length + upDist)), 2);
                                        openHeight = rise;
                                    }

                                    // Each profile row gets a new strucClass holding the current
                                    // values, so later overwrites of the locals do not change
                                    // entries already in the list.
                                    structure = new strucClass();
                                    structure.river = river;
                                    structure.reach = reach;
                                    structure.rs = rs;
                                    structure.struc = struc;
                                    structure.struc2 = struc2;
                                    structure.profile = profile;
                                    structure.frequency = frequency;
                                    structure.strucName = strucName;
                                    structure.strucType = typem;

                                    structure.abutstlu = abutstlu;
                                    structure.abutstru = abutstru;
                                    structure.abutstld = abutstld;
                                    structure.abutstrd = abutstrd;
                                    // Rounding to two places leaves the -9999 marker unchanged, so
                                    // the sentinel tests on these fields still work.
                                    structure.mntprd = (float)Math.Round((double)mntprd, 2);
                                    structure.mntprdu = (float)Math.Round((double)mntprdu, 2);
                                    structure.mntprdd = (float)Math.Round((double)mntprdd, 2);
                                    structure.lmntprdu = (float)Math.Round((double)lmntprdu, 2);
                                    structure.rmntprdu = (float)Math.Round((double)rmntprdu, 2);
                                    structure.lmntprdd = (float)Math.Round((double)lmntprdd, 2);
                                    structure.rmntprdd = (float)Math.Round((double)rmntprdd, 2);
                                    structure.mxlocdu = (float)Math.Round((double)mxlocdu, 2);
                                    structure.mxlocdd = (float)Math.Round((double)mxlocdd, 2);
                                    structure.ineffstalu = ineffstalu;
                                    structure.ineffstaru = ineffstaru;
                                    structure.ineffstald = ineffstald;
                                    structure.ineffstard = ineffstard;
                                    structure.staglu = staglu;
                                    structure.stagru = stagru;
                                    structure.stagld = stagld;
                                    structure.stagrd = stagrd;
                                    structure.lifstacompu = lifstacompu;
                                    structure.rifstacompu = rifstacompu;
                                    structure.lifstacompd = lifstacompd;
                                    structure.rifstacompd = rifstacompd;
                                    structure.chnlUp = chnlUp;
                                    structure.chnlDn = chnlDn;
                                    structure.chnl4 = chnl4;
                                    structure.chnl3 = chnl3;
                                    structure.chnl2 = chnl2;
                                    structure.chnl1 = chnl1;
                                    structure.minChElv3 = minChElv3;
                                    structure.minChElv = minChElv;
                                    structure.upDist = upDist;
                                    structure.dnDist = dnDist;
                                    structure.openHeight = openHeight;
                                    structure.deckWidth = deckWidth;
                                    structure.egel = egel;
                                    structure.egel4 = egel4;
                                    structure.egel3 = egel3;
                                    structure.egel2 = egel2;
                                    structure.egel1 = egel1;
                                    structure.mntprd = (float)Math.Round((double)mntprd, 2);
                                    structure.highflowmethod = highFlowMethod;
                                    structure.lowflowmethod = lowFlowMethod;
                                    structure.wsel4 = wsel4;
                                    structure.wsel3 = wsel3;
                                    structure.wsel2 = wsel2;
                                    structure.wsel1 = wsel1;
                                    structure.wselv = wselv;
                                    structure.topwidact4 = topwidact4;
                                    structure.topwidact3 = topwidact3;
                                    structure.topwidact2 = topwidact2;
                                    structure.topwidact1 = topwidact1;
                                    structure.critws = critws;
                                    structure.frictioncomponent = frictioncomponent;
                                    structure.weightcomponent = weightcomponent;
                                    structure.pressureflowcomponent = pressureflowcomponent;
                                    structure.bropenarea = bropenarea;
                                    structure.bropenvel = bropenvel;
                                    structure.convtotal = convtotal;
                                    structure.mxlocdu = (float)Math.Round((double)mxlocdu, 2);
                                    structure.mxlocdd = (float)Math.Round((double)mxlocdd, 2);
                                    structure.inletcd = inletCd;
                                    structure.outletcd = outletCd;

                                    structure.rise = rise;
                                    structure.culvlength = length;
                                    structure.culvwsin = culvwsin;
                                    structure.culvwsout = culvwsout;
                                    structure.culvarea = area;
                                    structure.culvq = cq;
                                    structure.qtotal = totalq;

                                    structure.entlosscoeff = entlosscoeff;
                                    structure.extlosscoeff = extlosscoeff;
                                    structure.entloss = entloss;
                                    structure.nval = nval;
                                    structure.nvaldef1 = nvaldef1;
                                    structure.nvaldef2 = nvaldef2;
                                    structure.typematerial = typematerial;
                                    structure.strucType = typem;
                                    structure.scale = scale;
                                    structure.chart = chart;
                                    // The weir flow start elevation comes from the deck
                                    // MINLOCHORD, -9999 when absent.
                                    structure.minelweirflow = minLoChord;

                                    structure.criteria = criteria;

                                    structure.gatename = gateName;
                                    structure.qgate = qgate;
                                    structure.gateheight = gateheight;
                                    structure.gateopen = gateopen;
                                    structure.gateopenht = gateopenht;
                                    structure.typeFlow = typeflow;
                                    structure.qweir = qweir;
                                    structure.culvinvertdn = culvinvertdn;
                                    structure.culvinvertup = culvinvertup;

                                    // secnoN holds the station of section N, secnoN_1 the section
                                    // number found for it, and secnoN_2 the companion secno value;
                                    // -9999 in secnoN means the section is absent.
                                    structure.secno4 = gNsec[3];
                                    structure.secno3 = gNsec[2];
                                    structure.secno2 = gNsec[1];
                                    structure.secno1 = gNsec[0];
                                    structure.secno4_1 = gNsecS[3];
                                    structure.secno3_1 = gNsecS[2];
                                    structure.secno2_1 = gNsecS[1];
                                    structure.secno1_1 = gNsecS[0];
                                    structure.secno4_2 = gNsec_1[3];
                                    structure.secno3_2 = gNsec_1[2];
                                    structure.secno2_2 = gNsec_1[1];
                                    structure.secno1_2 = gNsec_1[0];

                                    structure.frequencyOrder = frequencyOrder;
                                    structure.centersta = centersta;
                                    structure.centersta2 = centersta2;
                                    structure.centersta3 = centersta3;
                                    structure.centersta1 = centersta1;
                                    structure.centersta4 = centersta4;
                                    structure.multiStruc = multiStruc;
                                    structure.velhead1 = velhead1;
                                    structure.velhead2 = velhead2;
                                    structure.velhead3 = velhead3;
                                    structure.velhead4 = velhead4;
                                    // The group numbers come from the current main-query row and
                                    // are the same for every profile of this structure.
                                    structure.numStruc = strucGroup;
                                    structure.numBridge = bridgeGroup;
                                    structure.numCulvert = culvertGroup;
                                    structure.abutmendSkew = abutmendSkew;
                                    structure.grStalst = grStalst;
                                    structure.grElvlst = grElvlst;
                                    structure.grStaLast = grStaLast;
                                    structure.grElvLast = grElvLast;

                                    structure.rdStalst = rdStalst;
                                    structure.rdElvlst = rdElvlst;
                                    structure.rdStaLast = rdStaLast;
                                    structure.rdElvLast = rdElvLast;

                                    structure.grrdStalst = grrdStalst;
                                    structure.grrdElvlst = grrdElvlst;
                                    structure.grrdStaLast = grrdStaLast;
                                    structure.grrdElvLast = grrdElvLast;

                                    structure.topwidact4 = topwidact4;
                                    structure.topwidact3 = topwidact3;
                                    structure.topwidact2 = topwidact2;
                                    structure.topwidact1 = topwidact1;
                                    structure.topwidact = topwidact;

                                    strucList.Add(structure);

                                    // Only the profile whose frequency equals highestFrequency
                                    // adds a summary row, so each structure side adds at most one
                                    // row per matching profile.
                                    if (frequency == highestFrequency)
                                    {
                                        tablesumRow += "<tr>";

                                        if (lastRiver != river)
                                        {
                                            tablesumRow += "<td class='sum'>" + river + "</td>";
                                            tablesumRow += "<td class='sum'>" + reach + "</td>";
                                        }
                                        else
                                        {
                                            tablesumRow += "<td class='sum'>&nbsp</td>";
                                            if (lastReach != reach)
                                            {
                                                tablesumRow += "<td class='sum'>" + reach + "</td>";
                                            }
                                            else
                                            {
                                                tablesumRow += "<td class='sum'>&nbsp</td>";
                                            }
                                        }

                                        tablesumRow += "<td class='sum'>" + rs + "</td>";

                                        // Upstream rows show the upstream maximum low chord and
                                        // minimum top of road, downstream rows the downstream
                                        // pair. The values are unrounded and can print as -9999. A
                                        // struc2 with neither suffix adds no cells for these two
                                        // columns.
                                        if (struc2.Contains("-UP"))
                                        {
                                            tablesumRow += "<td class='sum'>" + mxlocdu.ToString() + "</td>";
                                            tablesumRow += "<td class='sum'>" + mntprdu.ToString() + "</td>";
                                        }
                                        else if (struc2.Contains("-DN"))
                                        {
                                            tablesumRow += "<td class='sum'>" + mxlocdd.ToString() + "</td>";
                                            tablesumRow += "<td class='sum'>" + mntprdd.ToString() + "</td>";
                                        }

                                        // These elevations come from the joined HecrasOutput row
                                        // of the main query, not from the struc table values read
                                        // above.
                                        tablesumRow += "<td class='sum'>" + gEgel.ToString() + "</td>";
                                        tablesumRow += "<td class='sum'>" + gWsel.ToString() + "</td>";
                                        tablesumRow += "<td class='sum'>" + gMinCh.ToString() + "</td>";

                                        if (struc2 != "")
                                        {
                                            tablesumRow += "<td class='sum'>" + struc2 + "</td>";
                                        }
                                        else
                                        {
                                            tablesumRow += "<td class='sum'>&nbsp</td>";
                                        }

                                        tablesumRow += "</tr>";
                                    }

                                    oIneff.MoveNext();
                                }
                            }
                            oIneff.Close();

                            // Built only from the upstream row's list; rows run in section order
                            // 4, 3, structure, 2, 1 with one line per profile.
                            if (strucList.Count > 0 && struc2.Contains("-UP"))
                            {
                                strucTable = "";
                                strucTable += "<table class='sum' title=''>";

                                strucTable += "<tr>";
                                strucTable += "<th class='sum'>Section</th>";
                                strucTable += "<th class='sum'>River Station</th>";
                                strucTable += "<th class='sum'>Length Channel</th>";
                                strucTable += "<th class='sum'>WSEL</th>";
                                strucTable += "<th class='sum'>EGEL</th>";
                                strucTable += "<th class='sum'>TopWidthActual</th>";
                                strucTable += "<th class='sum'>Frequency</th>";
                                strucTable += "</tr>";

                                // zz counts list entries that have this section. A line is written
                                // only while zz does not exceed profileList.Count and the
                                // frequency differs from the previous counted entry, and the
                                // station and channel length print only on the first. For example,
                                // frequencies A, A, B with two profiles give one line for A: the
                                // second A repeats the frequency and B has zz 3.
                                zz = 0;
                                string currFreq = "";
                                foreach (strucClass yy in strucList)
                                {
                                    if (yy.secno4 != -9999)
                                    {
                                        zz++;
                                        if (zz <= profileList.Count && currFreq != yy.frequency)
                                        {
                                            strucTable += "<tr>";
                                            if (zz == 1)
                                            {
                                                strucTable += "<td class='sum'>4</td>";
                                                strucTable += "<td class='sum'>" + yy.secno4.ToString().Replace("-9999", "") + "</td>";
                                                strucTable += "<td class='sum'>" + yy.chnl4.ToString().Replace("-9999", "") + "</td>";
                                            }
                                            else
                                            {
                                                strucTable += "<td class='sum'></td>";
                                                strucTable += "<td class='sum'></td>";
                                                strucTable += "<td class='sum'></td>";
                                            }

                                            strucTable += "<td class='sum'>" + yy.wsel4.ToString().Replace("-9999", "") + "</td>";
                                            strucTable += "<td class='sum'>" + yy.egel4.ToString().Replace("-9999", "") + "</td>";
                                            strucTable += "<td class='sum'>" + yy.topwidact4.ToString().Replace("-9999", "") + "</td>";
                                            strucTable += "<td class='sum'>" + yy.frequency + "</td>";
                                            strucTable += "</tr>";
                                        }
                                        currFreq = yy.frequency;
                                    }
                                }

                                // Section 3 uses the same rule as section 4, with its own counter
                                // and frequency reset.
                                zz = 0;
                                currFreq = "";
                                foreach (strucClass yy in strucList)
                                {
                                    if (yy.secno3 != -9999)
                                    {
                                        zz++;
                                        if (zz <= profileList.Count && currFreq != yy.frequency)
                                        {
                                            strucTable += "<tr>";
                                            if (zz == 1)
                                            {
                                                strucTable += "<td class='sum'>3</td>";
                                                strucTable += "<td class='sum'>" + yy.secno3.ToString().Replace("-9999", "") + "</td>";
                                                strucTable += "<td class='sum'>" + yy.chnl3.ToString().Replace("-9999", "") + "</td>";
                                            }
                                            else
                                            {
                                                strucTable += "<td class='sum'></td>";
                                                strucTable += "<td class='sum'></td>";
                                                strucTable += "<td class='sum'></td>";
                                            }
                                            strucTable += "<td class='sum'>" + yy.wsel3.ToString().Replace("-9999", "") + "</td>";
                                            strucTable += "<td class='sum'>" + yy.egel3.ToString().Replace("-9999", "") + "</td>";
                                            strucTable += "<td class='sum'>" + yy.topwidact3.ToString().Replace("-9999", "") + "</td>";
                                            strucTable += "<td class='sum'>" + yy.frequency + "</td>";
                                            strucTable += "</tr>";
                                        }
                                        currFreq = yy.frequency;
                                    }
                                }

                                // Structure lines: every entry with a station gets an upstream
                                // line and a derived downstream line; unlike the section blocks
                                // there is no profile-count or repeated-frequency limit.
                                zz = 0;
                                currFreq = "";
                                foreach (strucClass yy in strucList)
                                {
                                    if (yy.rs != -9999)
                                    {
                                        zz++;
                                        strucTable += "<tr>";
                                        if (yy.strucName != "")
                                        {
                                            // The structure name is appended in brackets when
                                            // present; the FONT tag shrinks this cell.
                                            strucTable += "<td class='sum'><FONT SIZE='-3'>" + yy.struc2 + "(" + yy.strucName + ")</FONT></td>";
                                        }
                                        else
                                        {
                                            strucTable += "<td class='sum'><FONT SIZE='-3'>" + yy.struc2 + "</FONT></td>";
                                        }
                                        if (zz == 1)
                                        {
                                            strucTable += "<td class='sum'>" + yy.rs.ToString().Replace("-9999", "") + "</td>";
                                            strucTable += "<td class='sum'>" + yy.chnlUp.ToString().Replace("-9999", "") + "</td>";
                                        }
                                        else
                                        {
                                            strucTable += "<td class='sum'></td>";
                                            strucTable += "<td class='sum'></td>";
                                        }
                                        strucTable += "<td class='sum'>" + yy.wselv.ToString().Replace("-9999", "") + "</td>";
                                        strucTable += "<td class='sum'>" + yy.egel.ToString().Replace("-9999", "") + "</td>";
                                        strucTable += "<td class='sum'>" + yy.topwidact.ToString().Replace("-9999", "") + "</td>";

                                        strucTable += "<td class='sum'>" + yy.frequency + "</th>";
                                        strucTable += "</tr>";

                                        // The downstream line is derived by replacing -UP with -DN
                                        // in the name and shows the same water surface, energy and
                                        // top width as the upstream line; only the channel length
                                        // changes to chnlDn.
                                        strucTable += "<tr>";
                                        if (yy.strucName != "")
                                        {
                                            strucTable += "<td class='sum'><FONT SIZE='-3'>" + yy.struc2.Replace("-UP", "-DN") + "(" + yy.strucName + ")</FONT></td>";
                                        }
                                        else
                                        {
                                            strucTable += "<td class='sum'><FONT SIZE='-3'>" + yy.struc2.Replace("-UP", "-DN") + "</FONT></td>";
                                        }
                                        strucTable += "<td class='sum'></td>";
                                        if (zz == 1)
                                        {
                                            strucTable += "<td class='sum'>" + yy.chnlDn.ToString().Replace("-9999", "") + "</td>";
                                        }
                                        else
                                        {
                                            strucTable += "<td class='sum'></td>";
                                        }
                                        strucTable += "<td class='sum'>" + yy.wselv.ToString().Replace("-9999", "") + "</td>";
                                        strucTable += "<td class='sum'>" + yy.egel.ToString().Replace("-9999", "") + "</td>";
                                        strucTable += "<td class='sum'>" + yy.topwidact.ToString().Replace("-9999", "") + "</td>";
                                        strucTable += "<td class='sum'>" + yy.frequency + "</td>";
                                        strucTable += "</tr>";
                                    }
                                }

                                // Section 2 follows the same counting and frequency rule as
                                // sections 4 and 3.
                                zz = 0;
                                currFreq = "";
                                foreach (strucClass yy in strucList)
                                {
                                    if (yy.secno2 != -9999)
                                    {
                                        zz++;
                                        if (zz <= profileList.Count && currFreq != yy.frequency)
                                        {
                                            strucTable += "<tr>";
                                            if (zz == 1)
                                            {
                                                strucTable += "<td class='sum'>2</td>";
                                                strucTable += "<td class='sum'>" + yy.secno2.ToString().Replace("-9999", "") + "</td>";
                                                strucTable += "<td class='sum'>" + yy.chnl2.ToString().Replace("-9999", "") + "</td>";
                                            }
                                            else
                                            {
                                                strucTable += "<td class='sum'></td>";
                                                strucTable += "<td class='sum'></td>";
                                                strucTable += "<td class='sum'></td>";
                                            }
                                            strucTable += "<td class='sum'>" + yy.wsel2.ToString().Replace("-9999", "") + "</td>";
                                            strucTable += "<td class='sum'>" + yy.egel2.ToString().Replace("-9999", "") + "</td>";
                                            strucTable += "<td class='sum'>" + yy.topwidact2.ToString().Replace("-9999", "") + "</td>";
                                            strucTable += "<td class='sum'>" + yy.frequency + "</td>";
                                            strucTable += "</tr>";
                                        }
                                        currFreq = yy.frequency;
                                    }
                                }

                                // Section 1 closes the table with the same rule.
                                zz = 0;
                                currFreq = "";
                                foreach (strucClass yy in strucList)
                                {
                                    if (yy.secno1 != -9999)
                                    {
                                        zz++;
                                        if (zz <= profileList.Count && currFreq != yy.frequency)
                                        {
                                            strucTable += "<tr>";
                                            if (zz == 1)
                                            {
                                                strucTable += "<td class='sum'>1</td>";
                                                strucTable += "<td class='sum'>" + yy.secno1.ToString().Replace("-9999", "") + "</td>";
                                                strucTable += "<td class='sum'>" + yy.chnl1.ToString().Replace("-9999", "") + "</td>";
                                            }
                                            else
                                            {
                                                strucTable += "<td class='sum'></td>";
                                                strucTable += "<td class='sum'></td>";
                                                strucTable += "<td class='sum'></td>";
                                            }
                                            strucTable += "<td class='sum'>" + yy.wsel1.ToString().Replace("-9999", "") + "</td>";
                                            strucTable += "<td class='sum'>" + yy.egel1.ToString().Replace("-9999", "") + "</td>";
                                            strucTable += "<td class='sum'>" + yy.topwidact1.ToString().Replace("-9999", "") + "</td>";
                                            strucTable += "<td class='sum'>" + yy.frequency + "</td>";
                                            strucTable += "</tr>";
                                        }
                                        currFreq = yy.frequency;
                                    }
                                }

                                strucTable += "</table>";
                                strucTable += "<br>";
                                // Appended under code 00002, after the deck table written under
                                // 00001 for the same structure.
                                updateReportRecord(oReport, Missing, river, reach, rs.ToString(), struc, reportType, "00002", strucTable);
                            }

                            // Ineffective flow areas are loaded for each section whose station is
                            // known, keyed by that station and ordered by left station.
                            ineffClass ineffData = new ineffClass();
                            ArrayList ineff4A = new ArrayList();

                            // gNsec now reflects the last struc profile row with non-null secno
                            // fields, or the tmp-derived station; -9999 skips the query and leaves
                            // the list empty.
                            if (gNsec[3] != -9999)
                            {
                                sql = "Select * From ineff WHERE [river]='" + riverSql + "'" +
                                    " AND [reach]='" + reachSql + "'" +
                                    " AND [rs]=" + gNsec[3] +
                                    " Order By [rs],[stal]";
                                // Each row's stal, star and elevation are cast without null
                                // checks, so a null in any of them ends the check in the catch
                                // block.
                                oInlineW.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                                if (!oInlineW.EOF && !oInlineW.BOF)
                                {
                                    oInlineW.MoveFirst();
                                    while (!oInlineW.EOF)
                                    {
                                        ineffData = new ineffClass();
                                        ineffData.stal = (float)oInlineW.Fields["stal"].Value;
                                        ineffData.star = (float)oInlineW.Fields["star"].Value;
                                        ineffData.elev = (float)oInlineW.Fields["elevation"].Value;
                                        ineff4A.Add(ineffData);
                                        oInlineW.MoveNext();
                                    }
                                }
                                oInlineW.Close();
                            }

                            // Section 1 areas, loaded the same way as section 4.
                            ArrayList ineff1A = new ArrayList();
                            if (gNsec[0] != -9999)
                            {
                                sql = "Select * From ineff WHERE [river]='" + riverSql + "'" +
                                    " AND [reach]='" + reachSql + "'" +
                                    " AND [rs]=" + gNsec[0] +
                                    " Order By [rs],[stal]";
                                oInlineW.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                                if (!oInlineW.EOF && !oInlineW.BOF)
                                {
                                    oInlineW.MoveFirst();
                                    oInlineW.MoveFirst();
                                    while (!oInlineW.EOF)
                                    {
                                        ineffData = new ineffClass();
                                        ineffData.stal = (float)oInlineW.Fields["stal"].Value;
                                        ineffData.star = (float)oInlineW.Fields["star"].Value;
                                        ineffData.elev = (float)oInlineW.Fields["elevation"].Value;
                                        ineff1A.Add(ineffData);
                                        oInlineW.MoveNext();
                                    }
                                }
                                oInlineW.Close();
                            }

                            // Section 3 areas, loaded the same way.
                            ArrayList ineff3A = new ArrayList();
                            if (gNsec[2] != -9999)
                            {
                                sql = "Select * From ineff WHERE [river]='" + riverSql + "'" +
                                    " AND [reach]='" + reachSql + "'" +
                                    " AND [rs]=" + gNsec[2] +
                                    " order by [rs],[stal]";
                                oInlineW.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                                if (!oInlineW.EOF && !oInlineW.BOF)
                                {
                                    oInlineW.MoveFirst();
                                    while (!oInlineW.EOF)
                                    {
                                        ineffData = new ineffClass();
                                        ineffData.stal = (float)oInlineW.Fields["stal"].Value;
                                        ineffData.star = (float)oInlineW.Fields["star"].Value;
                                        ineffData.elev = (float)oInlineW.Fields["elevation"].Value;
                                        ineff3A.Add(ineffData);
                                        oInlineW.MoveNext();
                                    }
                                }
                                oInlineW.Close();
                            }

                            // Section 2 areas, loaded the same way.
                            ArrayList ineff2A = new ArrayList();
                            gNsec_2[1] = 0;
                            if (gNsec[1] != -9999)
                            {
                                sql = "Select * From ineff WHERE [river]='" + riverSql + "'" +
                                    " AND [reach]='" + reachSql + "'" +
                                    " AND [rs]=" + gNsec[1] +
                                    " Order By [rs],[stal]";
                                oInlineW.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                                if (!oInlineW.EOF && !oInlineW.BOF)
                                {
                                    oInlineW.MoveFirst();
                                    while (!oInlineW.EOF)
                                    {
                                        ineffData = new ineffClass();
                                        ineffData.stal = (float)oInlineW.Fields["stal"].Value;
                                        ineffData.star = (float)oInlineW.Fields["star"].Value;
                                        ineffData.elev = (float)oInlineW.Fields["elevation"].Value;
                                        ineff2A.Add(ineffData);
                                        oInlineW.MoveNext();
                                    }
                                }
                                oInlineW.Close();
                            }

                            ineffClass ineffData1 = new ineffClass();
                            ineffClass ineffData2 = new ineffClass();
                            ineffClass ineffData3 = new ineffClass();
                            ineffClass ineffData4 = new ineffClass();

                            // Rows in the ineffective-flow table equal the longest of the four
                            // lists. For example, counts 2, 0, 3 and 1 give three rows, with
                            // shorter sections padded by blank cells.
                            int maxIneffCount = 0;
                            if (ineff1A.Count > maxIneffCount)
                            {
                                maxIneffCount = ineff1A.Count;
                            }
                            if (ineff2A.Count > maxIneffCount)
                            {
                                maxIneffCount = ineff2A.Count;
                            }
                            if (ineff3A.Count > maxIneffCount)
                            {
                                maxIneffCount = ineff3A.Count;
                            }
                            if (ineff4A.Count > maxIneffCount)
                            {
                                maxIneffCount = ineff4A.Count;
                            }

                            // The table is written only when at least one section has ineffective
                            // areas, and only for the upstream row, so it appears once per
                            // structure.
                            if (maxIneffCount > 0)
                            {
                                if (struc2.Contains("-UP"))
                                {

                                    strucTable = "";
                                    strucTable += "<table class='sum' title='Ineffective Flow'>";

                                    strucTable += "<tr>";
                                    strucTable += "<th class='sum'>Ineffective Flow Section 4</th>";
                                    strucTable += "<th class='sum'>Ineffective Flow Section 3</th>";
                                    strucTable += "<th class='sum'>Ineffective Flow Section 2</th>";
                                    strucTable += "<th class='sum'>Ineffective Flow Section 1</th>";
                                    strucTable += "</tr>";

                                    strucTable += "<tr>";

                                    strucTable += "<td class='sum'>";
                                    strucTable += "<table width='100%' border='0' align'center'>";
                                    strucTable += "<tr>";
                                    strucTable += "<td class='sum'>Sta L</th>";
                                    strucTable += "<td class='sum'>Sta R</th>";
                                    strucTable += "<td class='sum'>Elev</th>";
                                    strucTable += "</tr>";
                                    strucTable += "</table>";
                                    strucTable += "</td>";


                                    strucTable += "<td class='sum'>";
                                    strucTable += "<table width='100%' border='0'>";
                                    strucTable += "<tr>";
                                    strucTable += "<td class='sum'>Sta L</th>";
                                    strucTable += "<td class='sum'>Sta R</th>";
                                    strucTable += "<td class='sum'>Elev</th>";
                                    strucTable += "</tr>";
                                    strucTable += "</table>";
                                    strucTable += "</td>";


                                    strucTable += "<td class='sum'>";
                                    strucTable += "<table width='100%' border='0'>";
                                    strucTable += "<tr>";
                                    strucTable += "<td class='sum'>Sta L</th>";
                                    strucTable += "<td class='sum'>Sta R</th>";
                                    strucTable += "<td class='sum'>Elev</th>";
                                    strucTable += "</tr>";
                                    strucTable += "</table>";
                                    strucTable += "</td>";


                                    strucTable += "<td class='sum'>";
                                    strucTable += "<table width='100%' border='0'>";
                                    strucTable += "<tr>";
                                    strucTable += "<td class='sum'>Sta L</th>";
                                    strucTable += "<td class='sum'>Sta R</th>";
                                    strucTable += "<td class='sum'>Elev</th>";
                                    strucTable += "</tr>";
                                    strucTable += "</table>";
                                    strucTable += "</td>";
                                    strucTable += "</tr>";
                                    // A list shorter than zz gets a filler entry with -9999
                                    // values, which the Replace calls below print as empty cells.
                                    for (zz = 0; zz < maxIneffCount; zz++)
                                    {
                                        if (zz < ineff1A.Count)
                                        {
                                            ineffData1 = (ineffClass)ineff1A[zz];
                                        }
                                        else
                                        {
                                            ineffData1 = new ineffClass();
                                            ineffData1.stal = -9999;
                                            ineffData1.star = -9999;
                                            ineffData1.elev = -9999;
                                        }
                                        if (zz < ineff2A.Count)
                                        {
                                            ineffData2 = (ineffClass)ineff2A[zz];
                                        }
                                        else
                                        {
                                            ineffData2 = new ineffClass();
                                            ineffData2.stal = -9999;
                                            ineffData2.star = -9999;
                                            ineffData2.elev = -9999;
                                        }
                                        if (zz < ineff3A.Count)
                                        {
                                            ineffData3 = (ineffClass)ineff3A[zz];
                                        }
                                        else
                                        {
                                            ineffData3 = new ineffClass();
                                            ineffData3.stal = -9999;
                                            ineffData3.star = -9999;
                                            ineffData3.elev = -9999;
                                        }
                                        if (zz < ineff4A.Count)
                                        {
                                            ineffData4 = (ineffClass)ineff4A[zz];
                                        }
                                        else
                                        {
                                            ineffData4 = new ineffClass();
                                            ineffData4.stal = -9999;
                                            ineffData4.star = -9999;
                                            ineffData4.elev = -9999;
                                        }

                                        strucTable += "<tr>";

                                        strucTable += "<td>";
                                        strucTable += "<table width='100%' border='0'>";
                                        strucTable += "<tr>";
                                        // Columns run section 4, 3, 2, 1 to match the header
                                        // order, with each cell a nested three-column table of
                                        // left station, right station and elevation.
                                        strucTable += "<td width='33%'>" + ineffData4.stal.ToString().Replace("-9999", "") + "</td>";
                                        strucTable += "<td width='33%'>" + ineffData4.star.ToString().Replace("-9999", "") + "</td>";
                                        strucTable += "<td width='33%'>" + ineffData4.elev.ToString().Replace("-9999", "") + "</td>";
                                        strucTable += "</table>";
                                        strucTable += "</td>";

                                        strucTable += "<td>";
                                        strucTable += "<table width='100%' border='0'>";
                                        strucTable += "<tr>";
                                        strucTable += "<td width='33%'>" + ineffData3.stal.ToString().Replace("-9999", "") + "</td>";
                                        strucTable += "<td width='33%'>" + ineffData3.star.ToString().Replace("-9999", "") + "</td>";
                                        strucTable += "<td width='33%'>" + ineffData3.elev.ToString().Replace("-9999", "") + "</td>";
                                        strucTable += "</table>";
                                        strucTable += "</td>";

                                        strucTable += "<td>";
                                        strucTable += "<table width='100%' border='0'>";
                                        strucTable += "<tr>";
                                        strucTable += "<td width='33%'>" + ineffData2.stal.ToString().Replace("-9999", "") + "</td>";
                                        strucTable += "<td width='33%'>" + ineffData2.star.ToString().Replace("-9999", "") + "</td>";
                                        strucTable += "<td width='33%'>" + ineffData2.elev.ToString().Replace("-9999", "") + "</td>";
                                        strucTable += "</table>";
                                        strucTable += "</td>";

                                        strucTable += "<td>";
                                        strucTable += "<table width='100%' border='0'>";
                                        strucTable += "<tr>";
                                        strucTable += "<td width='33%'>" + ineffData1.stal.ToString().Replace("-9999", "") + "</td>";
                                        strucTable += "<td width='33%'>" + ineffData1.star.ToString().Replace("-9999", "") + "</td>";
                                        strucTable += "<td width='33%'>" + ineffData1.elev.ToString().Replace("-9999", "") + "</td>";
                                        strucTable += "</table>";
                                        strucTable += "</td>";

                                        strucTable += "</tr>";
                                    }

                                    strucTable += "</table>";
                                    strucTable += "<br>";
                                    // Appended under code 00003 after the profile table.
                                    updateReportRecord(oReport, Missing, river, reach, rs.ToString(), struc, reportType, "00003", strucTable);
                                }
                            }

                            // The distance check runs once per structure, for the first profile
                            // entry only, and the branch is chosen by that entry's struc2: Bridge
                            // first, then Culvert, then InlineWeir; a name matching none runs no
                            // distance check.
                            if (strucList.Count > 0)
                            {
                                countOrder = 0;
                                foreach (strucClass yy in strucList)
                                {
                                    countOrder++;
                                    if (yy.struc2.Contains("Bridge"))
                                    {
                                        if (countOrder == 1)
                                        {
                                            strucCheck_distance_br(
                                            mCon,
                                            messages,
                                            oReport,
                                            Missing,
                                            profileNA,
                                            river,
                                            reach,
                                            rs,
                                            yy);
                                        }
                                    }
                                    else if (yy.struc2.Contains("Culvert"))
                                    {
                                        if (countOrder == 1)
                                        {
                                            strucCheck_distance_cu(
                                            mCon,
                                            messages,
                                            oReport,
                                            Missing,
                                            profileNA,
                                            river,
                                            reach,
                                            rs,
                                            yy);
                                        }
                                    }
                                    else if (yy.struc2.Contains("InlineWeir"))
                                    {
                                        if (countOrder == 1)
                                        {
                                            strucCheck_distance_in(
                                            mCon,
                                            messages,
                                            oReport,
                                            Missing,
                                            profileNA,
                                            river,
                                            reach,
                                            rs,
                                            yy);
                                        }
                                    }
                                }
                            }

                            if (strucList.Count > 0)
                            {
                                // These three flags are false when passed to the bridge flow-type
                                // check.
                                bool invertBottomStTF = false;
                                bool invertLeftStTF = false;
                                bool invertRightStTF = false;

                                // A Culvert or MultiOpen name runs both the bridge and the culvert
                                // flow-type checks; a Bridge name runs only the bridge check.
                                if (struc2.Contains("Bridge") ||
                                    struc2.Contains("MultiOpen") ||
                                    struc2.Contains("Culvert"))
                                {
                                    strucCheck_typeFlow_br(
                                       mCon,
                                       messages,
                                       oReport,
                                       Missing,
                                       profileNA,
                                       river,
                                       reach,
                                       rs,
                                       strucList,
                                       frictionSlopeMethod,
                                       curUnit,
                                       invertBottomStTF,
                                       invertLeftStTF,
                                       invertRightStTF);
                                }
                                if (struc2.Contains("Culvert") || struc2.Contains("MultiOpen"))
                                {
                                    strucCheck_typeFlow_cu(
                                        mCon,
                                        messages,
                                        oReport,
                                        Missing,
                                        profileNA,
                                        river,
                                        reach,
                                        rs,
                                        strucList,
                                        frictionSlopeMethod,
                                        curUnit);
                                }
                                if (struc2.Contains("InlineWeir"))
                                {
                                    // profileNA is passed twice, followed by profileFW. The gate
                                    // opening values are those left from the last struc profile
                                    // row read.
                                    strucCheck_typeFlow_in(
                                            mCon,
                                            messages,
                                            oReport,
                                            Missing,
                                            profileNA,
                                            profileNA,
                                            profileFW,
                                            river,
                                            reach,
                                            rs,
                                            strucList,
                                            curUnit,
                                            gateopen,
                                            gateopenht);
                                }
                                // Runs for every structure row with a non-empty profile list, on
                                // both the -UP and -DN rows; the ineffective lists are passed in
                                // the order 3, 2, 1, 4.
                                strucCheck_geometry(
                                mCon,
                                messages,
                                oReport,
                                Missing,
                                profileNA,
                                river,
                                reach,
                                rs,
                                struc,
                                struc2,
                                gNsec,
                                cslidA,
                                strucList,
                                ineff3A,
                                ineff2A,
                                ineff1A,
                                ineff4A);

                                // Gets the same inputs as the geometry check plus the
                                // permanent-ineffective keys.
                                strucCheck_ineffFlow(
                                mCon,
                                messages,
                                oReport,
                                Missing,
                                profileNA,
                                river,
                                reach,
                                rs,
                                struc,
                                struc2,
                                gNsec,
                                strucList,
                                ineff3A,
                                ineff2A,
                                ineff1A,
                                ineff4A,
                                permIneffA);

                            }
                        }
                        // Updated after both branches so the next row can decide whether to print
                        // or blank the river and reach cells.
                        lastRiver = river;
                        lastReach = reach;
                        oStruc.MoveNext();
                    }
                }

                // The main loop is finished; oStruc is closed before the summary table is written.
                oStruc.Close();


                // The summary table is closed and written once, with empty river, reach, station,
                // structure and message id, after all per-structure blocks.
                tablesumRow += "</table>";
                updateReportRecord(oReport, Missing, "", "", "", "", reportType, "", tablesumRow);

                // Each lateral weir whose status is 0 gets the LW GD 01 message text. getMessage
                // finds it in the list loaded at the start.
                if (lateralWeirA.Count > 0)
                {
                    foreach (lateralWeirClass lt in lateralWeirA)
                    {
                        if (lt.status == 0)
                        {
                            messageID = "LW GD 01";
                            message = getMessage(messages, messageID);
                            // The weir's own river, reach and station tag the row, while struc is
                            // whatever the main loop left in it, or an empty string when the loop
                            // read no rows.
                            updateReportRecord(oReport, Missing, lt.river, lt.reach, lt.RiverStation.ToString(), struc, reportType, messageID, message);
                        }
                    }
                }

                // Runs after all per-structure output so it can work from the complete report.
                strucCheck_multipleStruc(mCon, messages, oReport, Missing);

                // Every other recordset was closed right after its query, so only the report
                // remains open here.
                oReport.Close();

                // References are dropped so the ADO objects can be released, then true signals the
                // pass ran to the end.
                Missing = null;
                lateralWeirA = null;
                messageData = null;
                messages = null;
                strucList = null;
                oCs = null;
                oIneffa = null;
                oInlineW = null;
                oPlan = null;
                oLid = null;
                oStruc = null;
                oTablesum = null;
                oIneff = null;
                oMsg = null;
                oReport = null;
                oLateralWeir = null;
                return true;
            }
            catch (Exception ex)
            {
                // Any failure lands here, such as a cast on a null field or a failed query.
                // References are dropped without closing the recordsets, and report rows already
                // written are not removed by this method.
                Missing = null;
                lateralWeirA = null;
                messageData = null;
                messages = null;
                strucList = null;
                oCs = null;
                oIneffa = null;
                oInlineW = null;
                oPlan = null;
                oLid = null;
                oStruc = null;
                oTablesum = null;
                oIneff = null;
                oMsg = null;
                oReport = null;
                oLateralWeir = null;

                // The error text and stack trace are logged under the name strucCheck(), and false
                // tells the caller the check stopped early.
                writeToErrorLog(ex.Message, ex.StackTrace, "strucCheck()");
                return false;
            }
        }
    }
}
