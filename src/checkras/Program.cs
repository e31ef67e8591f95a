/*
 * Runs a floodway consistency check that compares each profileFW row of the FW table with the most
 * recently read profileNA row, and reports the findings through updateReportRecord. It first loads
 * message templates from sysCon, then reads the plan, boundary-condition, change-WS and
 * lateral-weir tables from mCon into in-memory lists. Two passes over the FW table follow. The
 * first pass reads in descending ID order and builds an HTML summary table, which it writes out in
 * reverse order. The second pass reads in ascending ID order and runs the per-location checks.
 * After the last row, stream-level checks use the values left over from that row, and the method
 * returns false only when an exception was logged.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using ADODB;
using System.Data.OleDb;

namespace checkras
{
    static partial class Program
    {
        /// <summary>
        /// sysCon supplies only the FWCHECK message templates. mCon supplies every model table and
        /// also receives the report rows. profileFW and profileNA are the two profile names that
        /// select FW rows, and each row's profile text is matched exactly against them to choose
        /// slot 1 or slot 0 of the paired arrays. aSurcharge is the allowed surcharge; surcharge
        /// values and target values (value1) are compared against it. The return value is true
        /// after a full run and false after an exception has been logged.
        /// </summary>
        public static bool fwCheck(ADODB.Connection sysCon, ADODB.Connection mCon, string profileFW, string profileNA, float aSurcharge)
        {
            // Passed unchanged as the second argument of every updateReportRecord call;
            // Reflection.Missing.Value is the standard placeholder for an omitted optional COM
            // argument.
            object missing = System.Reflection.Missing.Value;
            string sqlString;
            boundaryClass boundary;
            ArrayList boundaryArray = new ArrayList();
            ArrayList changeWsArray = new ArrayList();
            ArrayList lateralArray = new ArrayList();
            ADODB.Recordset planRs = new ADODB.RecordsetClass();
            ADODB.Recordset rsLateralWeir = new ADODB.RecordsetClass();
            ADODB.Recordset profileRs = new ADODB.RecordsetClass();
            ADODB.Recordset rsMessage = new ADODB.RecordsetClass();
            ADODB.Recordset rsReport = new ADODB.RecordsetClass();
            ADODB.Recordset rsBC = new ADODB.RecordsetClass();
            ADODB.Recordset rsChangeWs = new ADODB.RecordsetClass();
            messageClass message = new messageClass();
            ArrayList messageArray = new ArrayList();
            // These scratch values are shared by the loading loops and both FW passes. When the
            // method ends, river, reach, rs0 and struc still hold the last FW row read, and the
            // stream-level messages at the end are filed against that location.
            string river = "", reach = "", struc = "", idStr = "", prevIdStr = "";
            float rs0 = -9999;
            string prevRiver = "", prevReach = "";
            string reportStr = "";
            string profName = "";
            string msgStrIndex = "", msgStr = "";
            // Stays -9999 when the plan table is empty or its equalConvReduction is null. The
            // later checks only test for != -1, so -9999 behaves the same as any other value that
            // is not -1.
            int equalConvReduction = -9999;
            float prevRs = -99999;
            fwSumClass fwSum;
            ArrayList fwWS = new ArrayList();
            // In every two-slot array, index 0 holds the profileNA value and index 1 holds the
            // profileFW value. The float arrays start at 0 by default. Only method, encValue1/2,
            // slopeLeft/Right and surchargeVal are reset to -9999 on each row; every other slot
            // keeps the last non-null value read, possibly from an earlier row.
            int[] method = new int[2];
            float[] reachLenChl = new float[2];
            float[] centerSta = new float[2];
            // prevCenterSta, prevEncrStaLeft and prevEncrStaRight hold slot 1 of the previous
            // profileFW row in the first pass. They are the upstream side of the encroachment
            // slope calculation.
            float[] prevCenterSta = new float[2];
            float[] topWidth = new float[2];
            float[] wsSurcharge = new float[2];
            float[] encValue1 = new float[2];
            float[] encValue2 = new float[2];
            float[] staLob = new float[2];
            float[] staRob = new float[2];
            float[] effStaLeft = new float[2];
            float[] effStaRight = new float[2];
            // The Br arrays hold a snapshot of the effective and encroachment stations taken at
            // the latest bridgePref 3 row of the second pass. Later rows whose struc contains
            // "-UP" compare that snapshot against their own upstream abutment stations.
            float[] effStaLeftBr = new float[2];
            float[] effStaRightBr = new float[2];
            float[] encrStaLeft = new float[2];
            float[] encrStaRight = new float[2];
            float[] prevEncrStaLeft = new float[2];
            float[] prevEncrStaRight = new float[2];
            float[] encrStaLeftBr = new float[2];
            float[] encrStaRightBr = new float[2];
            float[] wsel = new float[2];
            float[] qTotal = new float[2];
            float[] convTotal = new float[2];
            float[] lobElev = new float[2];
            float[] robElev = new float[2];
            int[] slopeLeft = new int[2];
            int[] slopeRight = new int[2];
            float[] surchargeVal = new float[2];
            float[] lAbutStaUp = new float[2];
            float[] rAbutStaUp = new float[2];
            float[] lAbutStaDn = new float[2];
            float[] rAbutStaDn = new float[2];
            // River station of the bridgePref 3 snapshot. Messages built from the snapshot are
            // filed under this station rather than the current rs0; it stays -9999 until such a
            // row has been seen.
            float bridgeRs = -9999;
            // Structure code for the current row, taken from secno_1/secno_2 or set to 88 or 99
            // when neither is present. It drives the bridge checks (2, 3), the slope source (3)
            // and the switch that skips the open-channel checks for 0, 2 and 3.
            int bridgePref = -9999;
            // ds_x and us_x are scratch copies of the secno pair used to classify rows that carry
            // both secno_1 and secno_2.
            int ds_x = -9999;
            int us_x = -9999;
            // Passed as the check type with every report entry, including the summary table.
            string checkType = "FLOODWAY CHECK";
            try
            {
                sqlString = "Select * From report";
                // Opened first and kept open for the whole run, because every updateReportRecord
                // call receives this recordset. It is closed only on the success path, near the
                // end.
                rsReport.Open(sqlString, mCon, CursorTypeEnum.adOpenKeyset, ADODB.LockTypeEnum.adLockOptimistic, 0);

                sqlString = "Select * From message Where messageType='FWCHECK'";
                // The templates come from sysCon, unlike every other table. They are filtered to
                // messageType FWCHECK and keyed by messageid for the later getMessage lookups.
                rsMessage.Open(sqlString, sysCon, CursorTypeEnum.adOpenKeyset, ADODB.LockTypeEnum.adLockOptimistic, 0);
                if (rsMessage.EOF == false && rsMessage.BOF == false)
                {
                    rsMessage.MoveFirst();
                    while (rsMessage.EOF == false)
                    {
                        msgStrIndex = (String)(rsMessage.Fields["messageid"].Value);
                        // Rows with a null message text are skipped, so no entry exists in
                        // messageArray for such an id. Null-handling for a missing id is up to
                        // getMessage.
                        if (rsMessage.Fields["message"].Value != System.DBNull.Value)
                        {
                            msgStr = (String)(rsMessage.Fields["message"].Value);
                            message = new messageClass();
                            message.messageid = msgStrIndex;
                            message.message = msgStr;
                            messageArray.Add(message);
                        }
                        rsMessage.MoveNext();
                    }
                }
                rsMessage.Close();

                //check for equal conveyance reduction
                equalConvReduction = -9999;
                sqlString = "Select * From plan";
                // Only the first plan row is consulted, and only its equalConvReduction value.
                planRs.Open(sqlString, mCon, CursorTypeEnum.adOpenKeyset, ADODB.LockTypeEnum.adLockOptimistic, 0);
                if (planRs.EOF == false && planRs.BOF == false)
                {
                    planRs.MoveFirst();
                    if (planRs.Fields["equalConvReduction"].Value != System.DBNull.Value)
                    {
                        equalConvReduction = Convert.ToInt32(planRs.Fields["equalConvReduction"].Value);
                    }
                }
                planRs.Close();

                //get boundary conditions with a frequency
                float upSlope = -9999;
                float dnSlope = -9999;
                float knownWsDn = -9999;
                float knownWsUp = -9999;
                float check = -9999;
                string freq = "", profileBC = "";
                // Only boundary rows with a frequency are loaded, because the final checks select
                // them by the frequency texts "1%-annual-chance" and "Floodway". The direct
                // (String) and (float) casts need non-null fields of exactly those types; a DBNull
                // or a double would throw InvalidCastException, which the catch below logs.
                sqlString = "Select * From boundaryCondition Where frequency is not Null";
                rsBC.Open(sqlString, mCon, CursorTypeEnum.adOpenKeyset, ADODB.LockTypeEnum.adLockOptimistic, 0);
                if (rsBC.EOF == false && rsBC.BOF == false)
                {
                    rsBC.MoveFirst();
                    while (rsBC.EOF == false)
                    {
                        //read boundary record
                        river = (String)(rsBC.Fields["river"].Value);
                        reach = (String)(rsBC.Fields["reach"].Value);
                        profileBC = (String)(rsBC.Fields["profile"].Value);
                        ds_x = Convert.ToInt32(rsBC.Fields["upType"].Value);
                        us_x = Convert.ToInt32(rsBC.Fields["dnType"].Value);
                        upSlope = (float)(rsBC.Fields["upSlope"].Value);
                        dnSlope = (float)(rsBC.Fields["dnSlope"].Value);
                        freq = (String)(rsBC.Fields["frequency"].Value);
                        knownWsDn = (float)(rsBC.Fields["knownWSDn"].Value);
                        knownWsUp = (float)(rsBC.Fields["knownWSUp"].Value);

                        // A new object is created for each record so that each list entry is
                        // separate. Reusing one instance would leave every entry pointing at the
                        // last row.
                        boundary = new boundaryClass();
                        boundary.river = river;
                        boundary.reach = reach;
                        boundary.profile = profileBC;
                        boundary.upSlope = upSlope;
                        boundary.dnSlope = dnSlope;
                        boundary.frequency = freq;
                        boundary.dnKnownWs = knownWsDn;
                        boundary.upKnownWs = knownWsUp;
                        boundaryArray.Add(boundary);

                        rsBC.MoveNext();
                    }
                }
                rsBC.Close();

                //get change wse
                string wsC = "", profileWs = "";
                changeWsClass changeWs = new changeWsClass();
                sqlString = "Select * From changeWs";
                rsChangeWs.Open(sqlString, mCon, CursorTypeEnum.adOpenKeyset, ADODB.LockTypeEnum.adLockOptimistic, 0);
                if (rsChangeWs.EOF == false && rsChangeWs.BOF == false)
                {
                    rsChangeWs.MoveFirst();
                    while (rsChangeWs.EOF == false)
                    {
                        // Key format is river=reach=rs, without a structure part. The second pass
                        // matches it as a prefix of its own river=reach=rs=struc key, with a
                        // trailing "=" added.
                        wsC = (String)(rsChangeWs.Fields["river"].Value) + "=" + (String)(rsChangeWs.Fields["reach"].Value) + "=" + Convert.ToString(rsChangeWs.Fields["rs"].Value);
                        // The profile is stored, but the later change-WS match compares only
                        // idStr, so a changeWs row flags its location whatever profile it names.
                        profileWs = (String)(rsChangeWs.Fields["profile"].Value);
                        changeWs = new changeWsClass();
                        changeWs.idStr = wsC;
                        changeWs.profile = profileWs;
                        changeWsArray.Add(changeWs);
                        rsChangeWs.MoveNext();
                    }
                }
                rsChangeWs.Close();

                //get lateral weir
                float stationLw = -9999, elevationLw=-9999;
                int statusLw = -9999, typeLw = -9999;
                lateralWeirClass lateralWeir = new lateralWeirClass();
                sqlString = "Select * From lateralweir";
                rsLateralWeir.Open(sqlString, mCon, CursorTypeEnum.adOpenKeyset, ADODB.LockTypeEnum.adLockOptimistic, 0);
                if (rsLateralWeir.EOF == false && rsLateralWeir.BOF == false)
                {
                    rsLateralWeir.MoveFirst();
                    while (rsLateralWeir.EOF == false)
                    {
                        river = (String)(rsLateralWeir.Fields["river"].Value);
                        reach = (String)(rsLateralWeir.Fields["reach"].Value);
                        // rs0 doubles as scratch here. The FW passes overwrite it before it
                        // matters.
                        rs0 = (float)(rsLateralWeir.Fields["rs"].Value);
                        statusLw = Convert.ToInt32(rsLateralWeir.Fields["status"].Value);
                        typeLw = Convert.ToInt32(rsLateralWeir.Fields["type"].Value);
                        // station and RiverStation are the two bounds in the lateral-weir
                        // placement test of the first pass: the previous row's rs must reach
                        // station, and the current rs must not exceed RiverStation.
                        stationLw = (float)(rsLateralWeir.Fields["station"].Value);
                        elevationLw = (float)(rsLateralWeir.Fields["elevation"].Value);
                        lateralWeir = new lateralWeirClass();
                        lateralWeir.river = river;
                        lateralWeir.reach = reach;
                        lateralWeir.RiverStation = rs0;
                        lateralWeir.status = statusLw;
                        lateralWeir.WeirType = typeLw;
                        lateralWeir.station = stationLw;
                        lateralWeir.elevation = elevationLw;
                        lateralArray.Add(lateralWeir);
                        rsLateralWeir.MoveNext();
                    }
                }
                rsLateralWeir.Close();

                //get fw profile data
                prevRiver = "";
                prevReach = "";
                prevIdStr = "";
                prevRs = -9999;
                int numOfCs = 0;
                float bridgeCenterSta = -9999, bridgeEncrStaL = -9999, bridgeEncrStaR = -9999;

                // Both profiles are read in one query, newest ID first. The summary list is
                // therefore built in reverse and printed backwards later. quoteSqlValue doubles
                // any single quote so that a profile name containing one does not end the SQL
                // literal early.
                sqlString = "Select * From FW Where profile='" + quoteSqlValue(profileFW) + "' Or profile='" + quoteSqlValue(profileNA) + "'  Order By [ID] DESC";

                profileRs.Open(sqlString, mCon, CursorTypeEnum.adOpenKeyset, ADODB.LockTypeEnum.adLockOptimistic, 0);
                // The summary table, the second pass and all per-row checks live inside this
                // block. For an empty FW result no table is written, and method[1] is still 0, so
                // none of the final stream-level checks run either.
                if (profileRs.EOF == false && profileRs.BOF == false)
                {
                    //add table to report database, create table header
                    reportStr = "";
                    // 13 header cells. Every data row written below must produce the same 13 cells
                    // in the same order, or the columns shift.
                    reportStr += "<table class='sum'>";
                    reportStr += "<tr>";
                    reportStr += "<th class='sum'>River</th>";
                    reportStr += "<th class='sum'>Reach</th>";
                    reportStr += "<th class='sum'>RS</th>";
                    reportStr += "<th class='sum'>Method</th>";
                    reportStr += "<th class='sum'>Surcharge</th>";
                    reportStr += "<th class='sum'>EncStaL</th>";
                    reportStr += "<th class='sum'>EncStaR</th>";
                    reportStr += "<th class='sum'>LStaEff</th>";
                    reportStr += "<th class='sum'>RStaEff</th>";
                    reportStr += "<th class='sum'>LeftSlope</th>";
                    reportStr += "<th class='sum'>RightSlope</th>";
                    reportStr += "<th class='sum'>Structure</th>";
                    reportStr += "<th class='sum'>LateralWeir Station</th>";
                    reportStr += "</tr>";
                    idStr = "";
                    prevIdStr = "";
                    //loop to update summary table
                    profileRs.MoveFirst();
                    // First pass: builds one fwSumClass row per FW record, in descending ID order,
                    // plus spacer rows for lateral weirs. The encroachment side slopes are
                    // computed only for profileFW rows.
                    while (profileRs.EOF == false)
                    {
                        //read fw record
                        struc = "";
                        // Only these slots are cleared per row. The other paired arrays keep their
                        // previous values when a field is null, so a blank field shows the last
                        // value read rather than -9999.
                        method[0] = -9999;
                        method[1] = -9999;
                        encValue1[0] = -9999;
                        encValue1[1] = -9999;
                        encValue2[0] = -9999;
                        encValue2[1] = -9999;
                        surchargeVal[0] = -9999;
                        surchargeVal[1] = -9999;
                        river = (String)(profileRs.Fields["river"].Value);
                        reach = (String)(profileRs.Fields["reach"].Value);
                        rs0 = (float)(profileRs.Fields["rs"].Value);
                        profName = (String)(profileRs.Fields["profile"].Value);
                        if (profileRs.Fields["struc"].Value != System.DBNull.Value)
                        {
                            struc = (String)(profileRs.Fields["struc"].Value);
                        }
                        // Location key. For example, river Main, reach Upper, rs 105.5 and no
                        // structure give "Main=Upper=105.5=". The trailing part tells a structure
                        // row apart from a plain cross-section at the same station.
                        idStr = river + "=" + reach + "=" + Convert.ToString(rs0) + "=" + struc;
                        // Counts key changes between consecutive rows. The slope code only asks
                        // whether the count is above 1, so the first location read gets blank
                        // slopes. Adjacent NA and FW rows with the same key count once.
                        if (prevIdStr != idStr)
                        {
                            numOfCs = numOfCs + 1;
                        }
                        //define structure type
                        if (profileRs.Fields["secno_1"].Value != System.DBNull.Value && profileRs.Fields["secno_2"].Value == System.DBNull.Value)
                        {
                            bridgePref = (Int16)(profileRs.Fields["secno_1"].Value);
                        }
                        else if (profileRs.Fields["secno_1"].Value == System.DBNull.Value && profileRs.Fields["secno_2"].Value != System.DBNull.Value)
                        {
                            bridgePref = (Int16)(profileRs.Fields["secno_2"].Value);
                        }
                        else if (profileRs.Fields["secno_1"].Value != System.DBNull.Value && profileRs.Fields["secno_2"].Value != System.DBNull.Value)
                        {
                            ds_x = (Int16)(profileRs.Fields["secno_1"].Value);
                            us_x = (Int16)(profileRs.Fields["secno_2"].Value);
                            bridgePref = ds_x;
                            if ((ds_x == 2 && us_x == 4) || (ds_x == 4 && us_x == 2))
                            {
                                bridgePref = 2;
                            }
                            else if ((ds_x == 1 && us_x == 3) || (ds_x == 3 && us_x == 1))
                            {
                                bridgePref = 3;
                            }
                            else if ((ds_x == 1 && us_x == 4) || (ds_x == 4 && us_x == 1))
                            {
                                bridgePref = 4;
                            }

                        }
                        else if (struc != "")
                        {
                            bridgePref = 88;
                        }
                        else
                        {
                            bridgePref = 99;
                        }
                        // The profile text is compared with C# == (exact, case-sensitive). A row
                        // that matches neither name adds no summary row, although it still updates
                        // the previous-row values at the bottom of the loop.
                        if (profName == profileNA)
                        {
                            if (profileRs.Fields["method"].Value != System.DBNull.Value)
                            {
                                method[0] = Convert.ToInt32(profileRs.Fields["method"].Value);
                            }
                            if (profileRs.Fields["value1"].Value != System.DBNull.Value)
                            {
                                encValue1[0] = (float)(profileRs.Fields["value1"].Value);
                            }
                            if (profileRs.Fields["value2"].Value != System.DBNull.Value)
                            {
                                encValue2[0] = (float)(profileRs.Fields["value2"].Value);
                            }
                            if (profileRs.Fields["surcharge"].Value != System.DBNull.Value)
                            {
                                surchargeVal[0] = (float)(profileRs.Fields["surcharge"].Value);
                            }
                            if (profileRs.Fields["topwidth"].Value != System.DBNull.Value)
                            {
                                topWidth[0] = (float)(profileRs.Fields["topwidth"].Value);
                            }
                            if (profileRs.Fields["surcharge"].Value != System.DBNull.Value)
                            {
                                wsSurcharge[0] = (float)(profileRs.Fields["surcharge"].Value);
                            }
                            if (profileRs.Fields["effStaL"].Value != System.DBNull.Value)
                            {
                                effStaLeft[0] = (float)(profileRs.Fields["effStaL"].Value);
                            }
                            if (profileRs.Fields["effStaR"].Value != System.DBNull.Value)
                            {
                                effStaRight[0] = (float)(profileRs.Fields["effStaR"].Value);
                            }
                            if (profileRs.Fields["encrStaL"].Value != System.DBNull.Value)
                            {
                                encrStaLeft[0] = (float)(profileRs.Fields["encrStaL"].Value);
                            }
                            if (profileRs.Fields["encrStaR"].Value != System.DBNull.Value)
                            {
                                encrStaRight[0] = (float)(profileRs.Fields["encrStaR"].Value);
                            }
                            if (profileRs.Fields["centerSta"].Value != System.DBNull.Value)
                            {
                                centerSta[0] = (float)(profileRs.Fields["centerSta"].Value);
                            }
                            // The channel reach length goes into slot 1 in both branches. The
                            // slope divisor is therefore whatever rlenchl was read last, from
                            // either profile.
                            if (profileRs.Fields["rlenchl"].Value != System.DBNull.Value)
                            {
                                reachLenChl[1] = (float)(profileRs.Fields["rlenchl"].Value);
                            }
                            // Summary rows store display strings. An unset method or surcharge
                            // shows as "-9999", and the stations show the slot's current value.
                            fwSum = new fwSumClass();
                            fwSum.river = river;
                            fwSum.reach = reach;
                            fwSum.rs = rs0.ToString();
                            fwSum.method = method[0].ToString();
                            fwSum.surcharge = surchargeVal[0].ToString();
                            fwSum.encstal = encrStaLeft[0].ToString();
                            fwSum.encstar = encrStaRight[0].ToString();
                            fwSum.effstal = effStaLeft[0].ToString();
                            fwSum.effstar = effStaRight[0].ToString();
                            // "&nbsp" marks an empty cell. The writer below compares the slope
                            // strings to this exact text to skip numeric parsing, so any other
                            // blank marker would reach Convert.ToSingle and throw.
                            fwSum.leftslope = "&nbsp";
                            fwSum.rightslope = "&nbsp";
                            if (struc != "")
                            {
                                fwSum.struc = struc;
                            }
                            else
                            {
                                fwSum.struc = "&nbsp";
                            }
                            fwSum.lateralWeirstation = "&nbsp";
                            fwWS.Add(fwSum);
                        }
                        else if (profName == profileFW)
                        {
                            //keep previous xs stations
                            prevCenterSta[1] = centerSta[1];
                            prevEncrStaLeft[1] = encrStaLeft[1];
                            prevEncrStaRight[1] = encrStaRight[1];

                            if (profileRs.Fields["method"].Value != System.DBNull.Value)
                            {
                                method[1] = Convert.ToInt32(profileRs.Fields["method"].Value);
                            }
                            if (profileRs.Fields["value1"].Value != System.DBNull.Value)
                            {
                                encValue1[1] = (float)(profileRs.Fields["value1"].Value);
                            }
                            if (profileRs.Fields["value2"].Value != System.DBNull.Value)
                            {
                                encValue2[1] = (float)(profileRs.Fields["value2"].Value);
                            }
                            if (profileRs.Fields["surcharge"].Value != System.DBNull.Value)
                            {
                                surchargeVal[1] = (float)(profileRs.Fields["surcharge"].Value);
                            }
                            if (profileRs.Fields["topwidth"].Value != System.DBNull.Value)
                            {
                                topWidth[1] = (float)(profileRs.Fields["topwidth"].Value);
                            }
                            if (profileRs.Fields["surcharge"].Value != System.DBNull.Value)
                            {
                                wsSurcharge[1] = (float)(profileRs.Fields["surcharge"].Value);
                            }
                            if (profileRs.Fields["effStaL"].Value != System.DBNull.Value)
                            {
                                effStaLeft[1] = (float)(profileRs.Fields["effStaL"].Value);
                            }
                            if (profileRs.Fields["effStaR"].Value != System.DBNull.Value)
                            {
                                effStaRight[1] = (float)(profileRs.Fields["effStaR"].Value);
                            }
                            if (profileRs.Fields["encrStaL"].Value != System.DBNull.Value)
                            {
                                encrStaLeft[1] = (float)(profileRs.Fields["encrStaL"].Value);
                            }
                            if (profileRs.Fields["encrStaR"].Value != System.DBNull.Value)
                            {
                                encrStaRight[1] = (float)(profileRs.Fields["encrStaR"].Value);
                            }
                            if (profileRs.Fields["centerSta"].Value != System.DBNull.Value)
                            {
                                centerSta[1] = (float)(profileRs.Fields["centerSta"].Value);
                            }
                            if (profileRs.Fields["rlenchl"].Value != System.DBNull.Value)
                            {
                                reachLenChl[1] = (float)(profileRs.Fields["rlenchl"].Value);
                            }
                            //save for slope calculation later
                            if (bridgePref == 2)
                            {
                                bridgeCenterSta = centerSta[1];
                                bridgeEncrStaL = encrStaLeft[1];
                                bridgeEncrStaR = encrStaRight[1];
                            }
                            fwSum = new fwSumClass();
                            fwSum.river = river;
                            fwSum.reach = reach;
                            fwSum.rs = rs0.ToString();
                            fwSum.method = method[1].ToString();
                            fwSum.surcharge = surchargeVal[1].ToString();
                            fwSum.encstal = encrStaLeft[1].ToString();
                            fwSum.encstar = encrStaRight[1].ToString();
                            fwSum.effstal = effStaLeft[1].ToString();
                            fwSum.effstar = effStaRight[1].ToString();
                            // Side slope of the encroachment is the change in the distance from
                            // center station to encroachment station, divided by the reach length.
                            // Example: previous center 500 and left encroachment 300 (distance
                            // 200), current center 520 and encroachment 340 (distance 180), reach
                            // 100 give sLeft = (200 - 180) / 100 = 0.2.
                            if (numOfCs > 1)
                            {
                                float sLeft = -9999;
                                float sRight = -9999;
                                // A bridgePref 3 row measures against the saved bridgePref 2
                                // stations, not the previous FW row. These are still -9999 if no
                                // such row has come before.
                                if (bridgePref != 3)
                                {
                                    // This is float division, so a zero reach length yields
                                    // infinity or NaN instead of throwing.
                                    sLeft = (prevCenterSta[1] - prevEncrStaLeft[1] - (centerSta[1] - encrStaLeft[1])) / reachLenChl[1];
                                    sRight = (prevEncrStaRight[1] - prevCenterSta[1] - (encrStaRight[1] - centerSta[1])) / reachLenChl[1];
                                }
                                else
                                {
                                    sLeft = (bridgeCenterSta - bridgeEncrStaL - (centerSta[1] - encrStaLeft[1])) / reachLenChl[1];
                                    sRight = (bridgeEncrStaR - bridgeCenterSta - (encrStaRight[1] - centerSta[1])) / reachLenChl[1];
                                }
                                // Both branches of each test round to two decimals the same way.
                                // Highlighting of steep slopes happens only when the table is
                                // written. Structure rows always show blank slopes.
                                if (struc == "")
                                {
                                    if (Math.Abs(sLeft) < 1)
                                    {
                                        fwSum.leftslope = Math.Round(sLeft, 2).ToString();
                                    }
                                    else
                                    {
                                        fwSum.leftslope = Math.Round(sLeft, 2).ToString();
                                    }
                                    if (Math.Abs(sRight) < 1)
                                    {
                                        fwSum.rightslope = Math.Round(sRight, 2).ToString();
                                    }
                                    else
                                    {
                                        fwSum.rightslope = Math.Round(sRight, 2).ToString();
                                    }
                                }
                                else
                                {
                                    fwSum.leftslope = "&nbsp";
                                    fwSum.rightslope = "&nbsp";
                                }
                            }
                            else
                            {
                                fwSum.leftslope = "&nbsp";
                                fwSum.rightslope = "&nbsp";
                            }
                            // Structure rows show their name; plain cross-sections show a blank
                            // cell.
                            if (struc != "")
                            {
                                fwSum.struc = struc;
                            }
                            else
                            {
                                fwSum.struc = "&nbsp";
                            }
                            fwSum.lateralWeirstation = "&nbsp";
                            fwWS.Add(fwSum);
                        }
                        // Adds a spacer row showing only the weir station when the previous and
                        // current rows share river and reach with the weir, prevRs >= station and
                        // rs0 <= RiverStation. Example: prevRs 1200, rs0 1000, station 1100,
                        // RiverStation 1150 passes. The test runs after every row, so one weir can
                        // be listed more than once.
                        foreach (lateralWeirClass lateralStation in lateralArray)
                        {
                            if (prevRiver == river && lateralStation.river == river && prevReach == reach && lateralStation.reach == reach && prevRs >= lateralStation.station && rs0 <= lateralStation.RiverStation)
                            {
                                fwSum = new fwSumClass();
                                fwSum.river = "&nbsp";
                                fwSum.reach = "&nbsp";
                                fwSum.rs = "&nbsp";
                                fwSum.method = "&nbsp";
                                fwSum.surcharge = "&nbsp";
                                fwSum.encstal = "&nbsp";
                                fwSum.encstar = "&nbsp";
                                fwSum.effstal = "&nbsp";
                                fwSum.effstar = "&nbsp";
                                fwSum.struc = "&nbsp";
                                fwSum.lateralWeirstation = lateralStation.station.ToString();
                                fwWS.Add(fwSum);
                            }
                        }
                        // Updated after each row of either profile, so the weir test and numOfCs
                        // always look at the row read immediately before.
                        prevRiver = river;
                        prevReach = reach;
                        prevRs = rs0;
                        prevIdStr = idStr;
                        profileRs.MoveNext();
                    }

                    //write record to report database
                    int n1 = fwWS.Count - 1;
                    int n2 = 0;
                    prevRiver = "";
                    prevReach = "";
                    for (int i = 0; i < n1; i++)
                    {
                        n2 = n1 - i;
                        fwSum = (fwSumClass)fwWS[n2];
                        reportStr += "<tr>";
                        // River and reach cells are blank when they repeat the row above. A weir
                        // spacer row sets prevRiver to "&nbsp", so the next real row prints its
                        // river and reach again.
                        if (prevRiver != fwSum.river)
                        {
                            reportStr += "<td class='sum'>" + fwSum.river + "</td>";
                            reportStr += "<td class='sum'>" + fwSum.reach + "</td>";
                        }
                        else
                        {
                            reportStr += "<td class='sum'>&nbsp</td>";
                            if (prevReach != fwSum.reach)
                            {
                                reportStr += "<td class='sum'>" + fwSum.reach + "</td>";
                            }
                            else
                            {
                                reportStr += "<td class='sum'>&nbsp</td>";
                            }
                        }
                        reportStr += "<td class='sum'>" + fwSum.rs + "</td>";
                        reportStr += "<td class='sum'>" + fwSum.method + "</td>";
                        reportStr += "<td class='sum'>" + fwSum.surcharge + "</td>";
                        reportStr += "<td class='sum'>" + fwSum.encstal + "</td>";
                        reportStr += "<td class='sum'>" + fwSum.encstar + "</td>";
                        reportStr += "<td class='sum'>" + fwSum.effstal + "</td>";
                        reportStr += "<td class='sum'>" + fwSum.effstar + "</td>";
                        // Slopes with an absolute value of 1 or more get class sum1 instead of
                        // sum; for example "1.25" is highlighted and "0.2" is not. The string is
                        // parsed back with Convert.ToSingle under the same culture that formatted
                        // it.
                        if (fwSum.leftslope == "&nbsp")
                        {
                            reportStr += "<td class='sum'>" + fwSum.leftslope + "</td>";
                        }
                        else if (Math.Abs(Convert.ToSingle(fwSum.leftslope)) < 1)
                        {
                            reportStr += "<td class='sum'>" + fwSum.leftslope + "</td>";
                        }
                        else
                        {
                            reportStr += "<td class='sum1'>" + fwSum.leftslope + "</td>";
                        }
                        if (fwSum.rightslope == "&nbsp")
                        {
                            reportStr += "<td class='sum'>" + fwSum.rightslope + "</td>";
                        }
                        else if (Math.Abs(Convert.ToSingle(fwSum.rightslope)) < 1)
                        {
                            reportStr += "<td class='sum'>" + fwSum.rightslope + "</td>";
                        }
                        else
                        {
                            reportStr += "<td class='sum1'>" + fwSum.rightslope + "</td>";
                        }
                        reportStr += "<td class='sum'>" + fwSum.struc + "</td>";
                        reportStr += "<td class='sum'>" + fwSum.lateralWeirstation + "</td>";
                        reportStr += "</tr>";
                        prevRiver = fwSum.river;
                        prevReach = fwSum.reach;
                    }
                    // Index 0 is written with a copy of the loop body. Any change to the row
                    // layout or to the slope highlighting has to be made in both places.
                    fwSum = (fwSumClass)fwWS[0];
                    reportStr += "<tr>";
                    if (prevRiver != fwSum.river)
                    {
                        reportStr += "<td class='sum'>" + fwSum.river + "</td>";
                        reportStr += "<td class='sum'>" + fwSum.reach + "</td>";
                    }
                    else
                    {
                        reportStr += "<td class='sum'>&nbsp</td>";
                        if (prevReach != fwSum.reach)
                        {
                            reportStr += "<td class='sum'>" + fwSum.reach + "</td>";
                        }
                        else
                        {
                            reportStr += "<td class='sum'>&nbsp</td>";
                        }
                    }
                    reportStr += "<td class='sum'>" + fwSum.rs + "</td>";
                    reportStr += "<td class='sum'>" + fwSum.method + "</td>";
                    reportStr += "<td class='sum'>" + fwSum.surcharge + "</td>";
                    reportStr += "<td class='sum'>" + fwSum.encstal + "</td>";
                    reportStr += "<td class='sum'>" + fwSum.encstar + "</td>";
                    reportStr += "<td class='sum'>" + fwSum.effstal + "</td>";
                    reportStr += "<td class='sum'>" + fwSum.effstar + "</td>";
                    if (fwSum.leftslope == "&nbsp")
                    {
                        reportStr += "<td class='sum'>" + fwSum.leftslope + "</td>";
                    }
                    else if (Math.Abs(Convert.ToSingle(fwSum.leftslope)) < 1)
                    {
                        reportStr += "<td class='sum'>" + fwSum.leftslope + "</td>";
                    }
                    else
                    {
                        reportStr += "<td class='sum1'>" + fwSum.leftslope + "</td>";
                    }
                    if (fwSum.rightslope == "&nbsp")
                    {
                        reportStr += "<td class='sum'>" + fwSum.rightslope + "</td>";
                    }
                    else if (Math.Abs(Convert.ToSingle(fwSum.rightslope)) < 1)
                    {
                        reportStr += "<td class='sum'>" + fwSum.rightslope + "</td>";
                    }
                    else
                    {
                        reportStr += "<td class='sum1'>" + fwSum.rightslope + "</td>";
                    }
                    reportStr += "<td class='sum'>" + fwSum.struc + "</td>";
                    reportStr += "<td class='sum'>" + fwSum.lateralWeirstation + "</td>";
                    reportStr += "</tr>";
                    reportStr += "</table>";
                    // The whole table goes out as one report entry, with empty river, reach, rs,
                    // structure and message id arguments.
                    updateReportRecord(rsReport, missing, "", "", "", "", checkType, "", reportStr);

                    // Sets the upstream abutments and the left downstream abutment of both slots
                    // to -9999 before the second pass. The abutment slots are not cleared per row
                    // afterwards, so they carry over until a non-null value is read.
                    lAbutStaUp[0] = -9999;
                    rAbutStaUp[0] = -9999;
                    lAbutStaDn[0] = -9999;
                    lAbutStaDn[0] = -9999;
                    lAbutStaUp[1] = -9999;
                    rAbutStaUp[1] = -9999;
                    lAbutStaDn[1] = -9999;
                    lAbutStaDn[1] = -9999;
                    prevIdStr = "";
                    idStr = "";

                    //loop to check other profiles for mismatches
                    profileRs.Close();
                    // Second pass: the same filter as the first query, but in ascending ID order.
                    // Each FW row is checked against the NA values still held in slot 0.
                    sqlString = "Select * From FW Where profile='" + quoteSqlValue(profileFW) + "' Or profile='" + quoteSqlValue(profileNA) + "'  Order By [ID]";
                    profileRs.Open(sqlString, mCon, CursorTypeEnum.adOpenKeyset, ADODB.LockTypeEnum.adLockOptimistic, 0);
                    // No EOF check is made before MoveFirst. This relies on the filter being
                    // identical to the first query, which was already found to have rows.
                    profileRs.MoveFirst();
                    while (profileRs.EOF == false)
                    {
                        //read fw record
                        struc = "";
                        idStr = "";
                        method[0] = -9999;
                        method[1] = -9999;
                        encValue1[0] = -9999;
                        encValue1[1] = -9999;
                        encValue2[0] = -9999;
                        encValue2[1] = -9999;
                        slopeLeft[0] = -9999;
                        slopeLeft[1] = -9999;
                        slopeRight[0] = -9999;
                        slopeRight[1] = -9999;
                        surchargeVal[0] = -9999;
                        surchargeVal[1] = -9999;
                        river = (String)(profileRs.Fields["river"].Value);
                        reach = (String)(profileRs.Fields["reach"].Value);
                        rs0 = (float)(profileRs.Fields["rs"].Value);
                        profName = (String)(profileRs.Fields["profile"].Value);
                        if (profileRs.Fields["struc"].Value != System.DBNull.Value)
                        {
                            struc = (String)(profileRs.Fields["struc"].Value);
                        }
                        idStr = river + "=" + reach + "=" + Convert.ToString(rs0) + "=" + struc;
                        //define structure type
                        if (profileRs.Fields["secno_1"].Value != System.DBNull.Value && profileRs.Fields["secno_2"].Value == System.DBNull.Value)
                        {
                            bridgePref = (Int16)(profileRs.Fields["secno_1"].Value);
                        }
                        else if (profileRs.Fields["secno_1"].Value == System.DBNull.Value && profileRs.Fields["secno_2"].Value != System.DBNull.Value)
                        {
                            bridgePref = (Int16)(profileRs.Fields["secno_2"].Value);
                        }
                        else if (profileRs.Fields["secno_1"].Value != System.DBNull.Value && profileRs.Fields["secno_2"].Value != System.DBNull.Value)
                        {
                            ds_x = (Int16)(profileRs.Fields["secno_1"].Value);
                            us_x = (Int16)(profileRs.Fields["secno_2"].Value);
                            bridgePref = ds_x;
                            if ((ds_x == 2 && us_x == 4) || (ds_x == 4 && us_x == 2))
                            {
                                bridgePref = 2;
                            }
                            else if ((ds_x == 1 && us_x == 3) || (ds_x == 3 && us_x == 1))
                            {
                                bridgePref = 3;
                            }
                            else if ((ds_x == 1 && us_x == 4) || (ds_x == 4 && us_x == 1))
                            {
                                bridgePref = 4;
                            }
                        }
                        else if (struc != "")
                        {
                            bridgePref = 88;
                        }
                        else
                        {
                            bridgePref = 99;
                        }
                        // NA rows only refresh slot 0; they report nothing themselves. Their
                        // values stay in slot 0 for the FW rows that follow, whatever location
                        // those rows belong to.
                        if (profName == profileNA)
                        {
                            if (profileRs.Fields["method"].Value != System.DBNull.Value)
                            {
                                method[0] = (Int16)(profileRs.Fields["method"].Value);
                            }
                            if (profileRs.Fields["value1"].Value != System.DBNull.Value)
                            {
                                encValue1[0] = (float)(profileRs.Fields["value1"].Value);
                            }
                            if (profileRs.Fields["value2"].Value != System.DBNull.Value)
                            {
                                encValue2[0] = (float)(profileRs.Fields["value2"].Value);
                            }
                            if (profileRs.Fields["slopeL"].Value != System.DBNull.Value)
                            {
                                slopeLeft[0] = Convert.ToInt32(profileRs.Fields["slopeL"].Value);
                            }
                            if (profileRs.Fields["slopeR"].Value != System.DBNull.Value)
                            {
                                slopeRight[0] = Convert.ToInt32(profileRs.Fields["slopeR"].Value);
                            }
                            if (profileRs.Fields["surcharge"].Value != System.DBNull.Value)
                            {
                                surchargeVal[0] = (float)(profileRs.Fields["surcharge"].Value);
                            }
                            if (profileRs.Fields["topwidth"].Value != System.DBNull.Value)
                            {
                                topWidth[0] = (float)(profileRs.Fields["topwidth"].Value);
                            }
                            if (profileRs.Fields["surcharge"].Value != System.DBNull.Value)
                            {
                                wsSurcharge[0] = (float)(profileRs.Fields["surcharge"].Value);
                            }
                            if (profileRs.Fields["effStaL"].Value != System.DBNull.Value)
                            {
                                effStaLeft[0] = (float)(profileRs.Fields["effStaL"].Value);
                            }
                            if (profileRs.Fields["effStaR"].Value != System.DBNull.Value)
                            {
                                effStaRight[0] = (float)(profileRs.Fields["effStaR"].Value);
                            }
                            if (profileRs.Fields["encrStaL"].Value != System.DBNull.Value)
                            {
                                encrStaLeft[0] = (float)(profileRs.Fields["encrStaL"].Value);
                            }
                            if (profileRs.Fields["encrStaR"].Value != System.DBNull.Value)
                            {
                                encrStaRight[0] = (float)(profileRs.Fields["encrStaR"].Value);
                            }
                            if (profileRs.Fields["staLob_elv"].Value != System.DBNull.Value)
                            {
                                lobElev[0] = (float)(profileRs.Fields["staLob_elv"].Value);
                            }
                            if (profileRs.Fields["staRob_elv"].Value != System.DBNull.Value)
                            {
                                robElev[0] = (float)(profileRs.Fields["staRob_elv"].Value);
                            }
                            if (profileRs.Fields["wSel"].Value != System.DBNull.Value)
                            {
                                wsel[0] = (float)(profileRs.Fields["wSel"].Value);
                            }
                            if (profileRs.Fields["qTotal"].Value != System.DBNull.Value)
                            {
                                qTotal[0] = (float)(profileRs.Fields["qTotal"].Value);
                            }
                            if (profileRs.Fields["staLob"].Value != System.DBNull.Value)
                            {
                                staLob[0] = (float)(profileRs.Fields["staLob"].Value);
                            }
                            if (profileRs.Fields["staRob"].Value != System.DBNull.Value)
                            {
                                staRob[0] = (float)(profileRs.Fields["staRob"].Value);
                            }
                            if (profileRs.Fields["convTotal"].Value != System.DBNull.Value)
                            {
                                convTotal[0] = (float)(profileRs.Fields["convTotal"].Value);
                            }
                            if (profileRs.Fields["LAbutStU"].Value != System.DBNull.Value)
                            {
                                lAbutStaUp[0] = (float)(profileRs.Fields["LAbutStU"].Value);
                            }
                            if (profileRs.Fields["RAbutStU"].Value != System.DBNull.Value)
                            {
                                rAbutStaUp[0] = (float)(profileRs.Fields["RAbutStU"].Value);
                            }
                            if (profileRs.Fields["LAbutStD"].Value != System.DBNull.Value)
                            {
                                lAbutStaDn[0] = (float)(profileRs.Fields["LAbutStD"].Value);
                            }
                            if (profileRs.Fields["RAbutStD"].Value != System.DBNull.Value)
                            {
                                rAbutStaDn[0] = (float)(profileRs.Fields["RAbutStD"].Value);
                            }
                            // Rounding to two decimals before any comparison; the -9999 sentinel
                            // is unchanged by it.
                            surchargeVal[0] = (float)Math.Round(surchargeVal[0], 2);
                        }
                        else if (profName == profileFW)
                        {
                            if (profileRs.Fields["method"].Value != System.DBNull.Value)
                            {
                                method[1] = Convert.ToInt32(profileRs.Fields["method"].Value);
                            }
                            if (profileRs.Fields["value1"].Value != System.DBNull.Value)
                            {
                                encValue1[1] = (float)(profileRs.Fields["value1"].Value);
                            }
                            if (profileRs.Fields["value2"].Value != System.DBNull.Value)
                            {
                                encValue2[1] = (float)(profileRs.Fields["value2"].Value);
                            }
                            if (profileRs.Fields["slopeL"].Value != System.DBNull.Value)
                            {
                                slopeLeft[1] = Convert.ToInt32(profileRs.Fields["slopeL"].Value);
                            }
                            if (profileRs.Fields["slopeR"].Value != System.DBNull.Value)
                            {
                                slopeRight[1] = Convert.ToInt32(profileRs.Fields["slopeR"].Value);
                            }
                            if (profileRs.Fields["surcharge"].Value != System.DBNull.Value)
                            {
                                surchargeVal[1] = (float)(profileRs.Fields["surcharge"].Value);
                            }
                            if (profileRs.Fields["topwidth"].Value != System.DBNull.Value)
                            {
                                topWidth[1] = (float)(profileRs.Fields["topwidth"].Value);
                            }
                            if (profileRs.Fields["surcharge"].Value != System.DBNull.Value)
                            {
                                wsSurcharge[1] = (float)(profileRs.Fields["surcharge"].Value);
                            }
                            if (profileRs.Fields["effStaL"].Value != System.DBNull.Value)
                            {
                                effStaLeft[1] = (float)(profileRs.Fields["effStaL"].Value);
                            }
                            if (profileRs.Fields["effStaR"].Value != System.DBNull.Value)
                            {
                                effStaRight[1] = (float)(profileRs.Fields["effStaR"].Value);
                            }
                            if (profileRs.Fields["encrStaL"].Value != System.DBNull.Value)
                            {
                                encrStaLeft[1] = (float)(profileRs.Fields["encrStaL"].Value);
                            }
                            if (profileRs.Fields["encrStaR"].Value != System.DBNull.Value)
                            {
                                encrStaRight[1] = (float)(profileRs.Fields["encrStaR"].Value);
                            }
                            if (profileRs.Fields["staLob_elv"].Value != System.DBNull.Value)
                            {
                                lobElev[1] = (float)(profileRs.Fields["staLob_elv"].Value);
                            }
                            if (profileRs.Fields["staRob_elv"].Value != System.DBNull.Value)
                            {
                                robElev[1] = (float)(profileRs.Fields["staRob_elv"].Value);
                            }
                            if (profileRs.Fields["wSel"].Value != System.DBNull.Value)
                            {
                                wsel[1] = (float)(profileRs.Fields["wSel"].Value);
                            }
                            if (profileRs.Fields["qTotal"].Value != System.DBNull.Value)
                            {
                                qTotal[1] = (float)(profileRs.Fields["qTotal"].Value);
                            }
                            if (profileRs.Fields["staLob"].Value != System.DBNull.Value)
                            {
                                staLob[1] = (float)(profileRs.Fields["staLob"].Value);
                            }
                            if (profileRs.Fields["staRob"].Value != System.DBNull.Value)
                            {
                                staRob[1] = (float)(profileRs.Fields["staRob"].Value);
                            }
                            if (profileRs.Fields["convTotal"].Value != System.DBNull.Value)
                            {
                                convTotal[1] = (float)(profileRs.Fields["convTotal"].Value);
                            }
                            if (profileRs.Fields["LAbutStU"].Value != System.DBNull.Value)
                            {
                                lAbutStaUp[1] = (float)(profileRs.Fields["LAbutStU"].Value);
                            }
                            if (profileRs.Fields["RAbutStU"].Value != System.DBNull.Value)
                            {
                                rAbutStaUp[1] = (float)(profileRs.Fields["RAbutStU"].Value);
                            }
                            if (profileRs.Fields["LAbutStD"].Value != System.DBNull.Value)
                            {
                                lAbutStaDn[1] = (float)(profileRs.Fields["LAbutStD"].Value);
                            }
                            if (profileRs.Fields["RAbutStD"].Value != System.DBNull.Value)
                            {
                                rAbutStaDn[1] = (float)(profileRs.Fields["RAbutStD"].Value);
                            }
                            // From here, each check compares this row's profileFW values (slot 1)
                            // with the last profileNA values read (slot 0). Every hit is passed to
                            // updateReportRecord with the message id, the template text with its
                            // $...$ placeholders filled in, and this row's location.
                            surchargeVal[1] = (float)Math.Round(surchargeVal[1], 2);
                            // bridgePref 2 checks: a method must be set, methods 2 and 3 are
                            // flagged, encroachments must not pass the downstream abutments or the
                            // bank stations, a method needs both encroachment stations, surcharge
                            // must be within limits, and method 1 encroachments must not sit
                            // outside the NA effective stations.
                            if (bridgePref == 2)
                            {
                                //check bridge preference
                                if (method[1] == -9999)
                                {
                                    msgStrIndex = "FW ST 01S2";
                                    msgStr = getMessage(messageArray, msgStrIndex);
                                    reportStr = msgStr;
                                    updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                }
                                if (method[1] == 2 || method[1] == 3)
                                {
                                    msgStrIndex = "FW ST 02S2";
                                    msgStr = getMessage(messageArray, msgStrIndex);
                                    msgStr = msgStr.Replace("$encmthd$", method[1].ToString());
                                    reportStr = msgStr;
                                    updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                }
                                // Flags a left encroachment that lies beyond the FW downstream
                                // left abutment while the NA effective left station lies before
                                // it. The != -9999 guard skips a station stored as -9999.
                                if (effStaLeft[0] < lAbutStaDn[1] && encrStaLeft[1] > lAbutStaDn[1] && encrStaLeft[1] != -9999)
                                {
                                    msgStrIndex = "FW ST 03S2L";
                                    msgStr = getMessage(messageArray, msgStrIndex);
                                    msgStr = msgStr.Replace("$ineffstal$", effStaLeft[0].ToString());
                                    msgStr = msgStr.Replace("$abutstal$", lAbutStaDn[1].ToString());
                                    msgStr = msgStr.Replace("$encstal$", encrStaLeft[1].ToString());
                                    reportStr = msgStr;
                                    updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                }
                                if (effStaRight[0] > rAbutStaDn[1] && encrStaRight[1] < rAbutStaDn[1] && encrStaRight[1] != -9999)
                                {
                                    msgStrIndex = "FW ST 03S2R";
                                    msgStr = getMessage(messageArray, msgStrIndex);
                                    msgStr = msgStr.Replace("$ineffstar$", effStaRight[0].ToString());
                                    msgStr = msgStr.Replace("$abutstar$", rAbutStaDn[1].ToString());
                                    msgStr = msgStr.Replace("$encstar$", encrStaRight[1].ToString());
                                    reportStr = msgStr;
                                    updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                }
                                // Left encroachment station beyond the FW left overbank station.
                                // The right-side test mirrors this with the comparison reversed.
                                if (encrStaLeft[1] > staLob[1] && encrStaLeft[1] != -9999)
                                {
                                    msgStrIndex = "FW ST 04S2L";
                                    msgStr = getMessage(messageArray, msgStrIndex);
                                    msgStr = msgStr.Replace("$strucname$", struc);
                                    msgStr = msgStr.Replace("$encstal$", encrStaLeft[1].ToString());
                                    msgStr = msgStr.Replace("$stalob$", staLob[1].ToString());
                                    reportStr = msgStr;
                                    updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                }
                                if (encrStaRight[1] < staRob[1] && encrStaRight[1] != -9999)
                                {
                                    msgStrIndex = "FW ST 04S2R";
                                    msgStr = getMessage(messageArray, msgStrIndex);
                                    msgStr = msgStr.Replace("$strucname$", struc);
                                    msgStr = msgStr.Replace("$encstar$", encrStaRight[1].ToString());
                                    msgStr = msgStr.Replace("$starob$", staRob[1].ToString());
                                    reportStr = msgStr;
                                    updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                }
                                // A method is set but at least one encroachment station equals
                                // -9999.
                                if (method[1] != -9999)
                                {
                                    if (encrStaLeft[1] == -9999 || encrStaRight[1] == -9999)
                                    {
                                        msgStrIndex = "FW ST 05S2";
                                        msgStr = getMessage(messageArray, msgStrIndex);
                                        msgStr = msgStr.Replace("$encmthd$", method[1].ToString());
                                        reportStr = msgStr;
                                        updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                    }
                                }
                                // Negative surcharge test on the rounded value. Example: -0.15 is
                                // flagged and -0.05 is not.
                                if (surchargeVal[1] < -0.09)
                                {
                                    msgStrIndex = "FW ST 06S2";
                                    msgStr = getMessage(messageArray, msgStrIndex);
                                    msgStr = msgStr.Replace("$negsurchrg$", surchargeVal[1].ToString());
                                    reportStr = msgStr;
                                    updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                }
                                // Surcharge above the allowed value. Example: 1.05 against an
                                // aSurcharge of 1.0 is flagged.
                                if (surchargeVal[1] > aSurcharge)
                                {
                                    msgStrIndex = "FW ST 07S2";
                                    msgStr = getMessage(messageArray, msgStrIndex);
                                    msgStr = msgStr.Replace("$surcharge$", surchargeVal[1].ToString());
                                    msgStr = msgStr.Replace("$allowsurchrg$", aSurcharge.ToString());
                                    reportStr = msgStr;
                                    updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                }
                                // Method 1 with the left encroachment short of the NA effective
                                // left station, which itself lies short of the left overbank
                                // station.
                                if (encrStaLeft[1] < effStaLeft[0] && effStaLeft[0] < staLob[1] && method[1] == 1 && encrStaLeft[1] != -9999)
                                {
                                    msgStrIndex = "FW ST 08S2L";
                                    msgStr = getMessage(messageArray, msgStrIndex);
                                    msgStr = msgStr.Replace("$strucname$", struc);
                                    msgStr = msgStr.Replace("$encstal$", encrStaLeft[1].ToString());
                                    msgStr = msgStr.Replace("$stalob$", staLob[1].ToString());
                                    msgStr = msgStr.Replace("$ineffstal$", effStaLeft[0].ToString());
                                    reportStr = msgStr;
                                    updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                }
                                if (encrStaRight[1] > effStaRight[0] && effStaRight[0] > staRob[1] && method[1] == 1 && encrStaRight[1] != -9999)
                                {
                                    msgStrIndex = "FW ST 08S2R";
                                    msgStr = getMessage(messageArray, msgStrIndex);
                                    msgStr = msgStr.Replace("$strucname$", struc);
                                    msgStr = msgStr.Replace("$encstar$", encrStaRight[1].ToString());
                                    msgStr = msgStr.Replace("$starob$", staRob[1].ToString());
                                    msgStr = msgStr.Replace("$ineffstar$", effStaRight[0].ToString());
                                    reportStr = msgStr;
                                    updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                }
                            }
                            // The snapshot is taken before the bridgePref 3 checks, so a later
                            // "-UP" row can test these stations against its upstream abutments.
                            // The checks mirror the bridgePref 2 set, but without the abutment
                            // tests.
                            if (bridgePref == 3)
                            {
                                //save current xs to check for inconsistent effective values later
                                bridgeRs = rs0;
                                effStaLeftBr[0] = effStaLeft[0];
                                effStaLeftBr[1] = effStaLeft[1];

                                effStaRightBr[0] = effStaRight[0];
                                effStaRightBr[1] = effStaRight[1];

                                encrStaLeftBr[0] = encrStaLeft[0];
                                encrStaLeftBr[1] = encrStaLeft[1];

                                encrStaRightBr[0] = encrStaRight[0];
                                encrStaRightBr[1] = encrStaRight[1];

                                //check bridge preference
                                if (method[1] == -9999)
                                {
                                    msgStrIndex = "FW ST 01S3";
                                    msgStr = getMessage(messageArray, msgStrIndex);
                                    reportStr = msgStr;
                                    updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                }
                                if (method[1] == 2 || method[1] == 3)
                                {
                                    msgStrIndex = "FW ST 03";
                                    msgStr = getMessage(messageArray, msgStrIndex);
                                    msgStr = msgStr.Replace("$encmthd$", method[1].ToString());
                                    reportStr = msgStr;
                                    updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                }
                                if (encrStaLeft[1] > staLob[1] && encrStaLeft[1] != -9999)
                                {
                                    msgStrIndex = "FW ST 04S3L";
                                    msgStr = getMessage(messageArray, msgStrIndex);
                                    msgStr = msgStr.Replace("$strucname$", struc);
                                    msgStr = msgStr.Replace("$encstal$", encrStaLeft[1].ToString());
                                    msgStr = msgStr.Replace("$stalob$", staLob[1].ToString());
                                    reportStr = msgStr;
                                    updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                }
                                if (encrStaRight[1] < staRob[1] && encrStaRight[1] != -9999)
                                {
                                    msgStrIndex = "FW ST 04S3R";
                                    msgStr = getMessage(messageArray, msgStrIndex);
                                    msgStr = msgStr.Replace("$strucname$", struc);
                                    msgStr = msgStr.Replace("$encstar$", encrStaRight[1].ToString());
                                    msgStr = msgStr.Replace("$starob$", staRob[1].ToString());
                                    reportStr = msgStr;
                                    updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                }
                                if (method[1] != -9999)
                                {
                                    if (encrStaLeft[1] == -9999 || encrStaRight[1] == -9999)
                                    {
                                        msgStrIndex = "FW ST 05S3";
                                        msgStr = getMessage(messageArray, msgStrIndex);
                                        msgStr = msgStr.Replace("$encmthd$", method[1].ToString());
                                        reportStr = msgStr;
                                        updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                    }
                                }
                                if (surchargeVal[1] < -0.09)
                                {
                                    msgStrIndex = "FW ST 06S3";
                                    msgStr = getMessage(messageArray, msgStrIndex);
                                    msgStr = msgStr.Replace("$negsurchrg$", surchargeVal[1].ToString());
                                    reportStr = msgStr;
                                    updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                }
                                if (surchargeVal[1] > aSurcharge)
                                {
                                    msgStrIndex = "FW ST 07S3";
                                    msgStr = getMessage(messageArray, msgStrIndex);
                                    msgStr = msgStr.Replace("$surcharge$", surchargeVal[1].ToString());
                                    msgStr = msgStr.Replace("$allowsurchrg$", aSurcharge.ToString());
                                    reportStr = msgStr;
                                    updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                }
                                if (encrStaLeft[1] < effStaLeft[0] && effStaLeft[0] < staLob[1] && method[1] == 1 && encrStaLeft[1] != -9999)
                                {
                                    msgStrIndex = "FW ST 08S3L";
                                    msgStr = getMessage(messageArray, msgStrIndex);
                                    msgStr = msgStr.Replace("$strucname$", struc);
                                    msgStr = msgStr.Replace("$encstal$", encrStaLeft[1].ToString());
                                    msgStr = msgStr.Replace("$stalob$", staLob[1].ToString());
                                    msgStr = msgStr.Replace("$ineffstal$", effStaLeft[0].ToString());
                                    reportStr = msgStr;
                                    updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                }
                                if (encrStaRight[1] > effStaRight[0] && effStaRight[0] > staRob[1] && method[1] == 1 && encrStaRight[1] != -9999)
                                {
                                    msgStrIndex = "FW ST 08S3R";
                                    msgStr = getMessage(messageArray, msgStrIndex);
                                    msgStr = msgStr.Replace("$strucname$", struc);
                                    msgStr = msgStr.Replace("$encstar$", encrStaRight[1].ToString());
                                    msgStr = msgStr.Replace("$starob$", staRob[1].ToString());
                                    msgStr = msgStr.Replace("$ineffstar$", effStaRight[0].ToString());
                                    reportStr = msgStr;
                                    updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                }
                            }
                            //check for blocked bridge stations
                            if (struc != "")
                            {
                                // This is a case-sensitive substring search, so "-Up" does not
                                // match.
                                if (struc.IndexOf("-UP") != -1)
                                {
                                    // Same blocked-abutment rule as the bridgePref 2 test, but
                                    // against this row's upstream abutments.
                                    if (encrStaLeft[1] > lAbutStaUp[1] && effStaLeft[0] < lAbutStaUp[1] && encrStaLeft[1] != -9999)
                                    {
                                        msgStrIndex = "FW ST 03BUL";
                                        msgStr = getMessage(messageArray, msgStrIndex);
                                        msgStr = msgStr.Replace("$strucname$", struc);
                                        msgStr = msgStr.Replace("$ineffstal$", effStaLeft[0].ToString());
                                        msgStr = msgStr.Replace("$abutstal$", lAbutStaUp[1].ToString());
                                        msgStr = msgStr.Replace("$encstal$", encrStaLeft[1].ToString());
                                        reportStr = msgStr;
                                        updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                    }
                                    if (encrStaRight[1] < rAbutStaUp[1] && effStaRight[0] > rAbutStaUp[1] && encrStaRight[1] != -9999)
                                    {
                                        msgStrIndex = "FW ST 03BUR";
                                        msgStr = getMessage(messageArray, msgStrIndex);
                                        msgStr = msgStr.Replace("$strucname$", struc);
                                        msgStr = msgStr.Replace("$ineffstar$", effStaRight[0].ToString());
                                        msgStr = msgStr.Replace("$abutstar$", rAbutStaUp[1].ToString());
                                        msgStr = msgStr.Replace("$encstar$", encrStaRight[1].ToString());
                                        reportStr = msgStr;
                                        updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                    }
                                    // The encroachment passes the left overbank station while that
                                    // station lies before the upstream left abutment.
                                    if (encrStaLeft[1] > staLob[1] && staLob[1] < lAbutStaUp[1] && encrStaLeft[1] != -9999)
                                    {
                                        msgStrIndex = "FW ST 04BUL";
                                        msgStr = getMessage(messageArray, msgStrIndex);
                                        msgStr = msgStr.Replace("$strucname$", struc);
                                        msgStr = msgStr.Replace("$encstal$", encrStaLeft[1].ToString());
                                        msgStr = msgStr.Replace("$stalob$", staLob[1].ToString());
                                        reportStr = msgStr;
                                        updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                    }
                                    if (encrStaRight[1] < staRob[1] && staRob[1] > rAbutStaUp[1] && encrStaRight[1] != -9999)
                                    {
                                        msgStrIndex = "FW ST 04BUR";
                                        msgStr = getMessage(messageArray, msgStrIndex);
                                        msgStr = msgStr.Replace("$strucname$", struc);
                                        msgStr = msgStr.Replace("$encstar$", encrStaRight[1].ToString());
                                        msgStr = msgStr.Replace("$starob$", staRob[1].ToString());
                                        reportStr = msgStr;
                                        updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                    }

                                    // Surcharge limits apply only when the structure name also
                                    // contains "Bridge".
                                    if (struc.IndexOf("Bridge") != -1)
                                    {
                                        //check surcharge
                                        if (surchargeVal[1] < -0.09)
                                        {
                                            msgStrIndex = "FW ST 06BU";
                                            msgStr = getMessage(messageArray, msgStrIndex);
                                            msgStr = msgStr.Replace("$strucname$", struc);
                                            msgStr = msgStr.Replace("$negsurchrg$", surchargeVal[1].ToString());
                                            reportStr = msgStr;
                                            updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                        }
                                        if (surchargeVal[1] > aSurcharge)
                                        {
                                            msgStrIndex = "FW ST 07BU";
                                            msgStr = getMessage(messageArray, msgStrIndex);
                                            msgStr = msgStr.Replace("$surcharge$", surchargeVal[1].ToString());
                                            msgStr = msgStr.Replace("$allowsurchrg$", aSurcharge.ToString());
                                            reportStr = msgStr;
                                            updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                        }
                                    }
                                    //bridge upstream
                                    if (effStaLeftBr[0] < lAbutStaUp[1] && encrStaLeftBr[1] > lAbutStaUp[1] && encrStaLeftBr[1] != -9999)
                                    {
                                        msgStrIndex = "FW ST 03S3L";
                                        msgStr = getMessage(messageArray, msgStrIndex);
                                        msgStr = msgStr.Replace("$ineffstal$", effStaLeftBr[0].ToString());
                                        msgStr = msgStr.Replace("$abutstal$", lAbutStaUp[1].ToString());
                                        msgStr = msgStr.Replace("$encstal$", encrStaLeftBr[1].ToString());
                                        reportStr = msgStr;
                                        updateReportRecord(rsReport, missing, river, reach, bridgeRs.ToString(), struc, checkType, msgStrIndex, reportStr);
                                    }
                                    if (effStaRightBr[0] > rAbutStaUp[1] && encrStaRightBr[1] < rAbutStaUp[1] && encrStaRightBr[1] != -9999)
                                    {
                                        msgStrIndex = "FW ST 03S3R";
                                        msgStr = getMessage(messageArray, msgStrIndex);
                                        msgStr = msgStr.Replace("$ineffstar$", effStaRightBr[0].ToString());
                                        msgStr = msgStr.Replace("$abutstar$", rAbutStaUp[1].ToString());
                                        msgStr = msgStr.Replace("$encstar$", encrStaRightBr[1].ToString());
                                        reportStr = msgStr;
                                        updateReportRecord(rsReport, missing, river, reach, bridgeRs.ToString(), struc, checkType, msgStrIndex, reportStr);
                                    }
                                }
                                if (struc.IndexOf("-DN") != -1)
                                {
                                    // Mirrors the upstream group using the downstream abutments.
                                    if (encrStaLeft[1] > lAbutStaDn[1] && effStaLeft[0] < lAbutStaDn[1] && encrStaLeft[1] != -9999)
                                    {
                                        msgStrIndex = "FW ST 03BDL";
                                        msgStr = getMessage(messageArray, msgStrIndex);
                                        msgStr = msgStr.Replace("$strucname$", struc);
                                        msgStr = msgStr.Replace("$ineffstal$", effStaLeft[0].ToString());
                                        msgStr = msgStr.Replace("$abutstal$", lAbutStaDn[1].ToString());
                                        msgStr = msgStr.Replace("$encstal$", encrStaLeft[1].ToString());
                                        reportStr = msgStr;
                                        updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                    }
                                    if (encrStaRight[1] < rAbutStaDn[1] && effStaRight[0] > rAbutStaDn[1] && encrStaRight[1] != -9999)
                                    {
                                        msgStrIndex = "FW ST 03BDR";
                                        msgStr = getMessage(messageArray, msgStrIndex);
                                        msgStr = msgStr.Replace("$strucname$", struc);
                                        msgStr = msgStr.Replace("$ineffstar$", effStaRight[0].ToString());
                                        msgStr = msgStr.Replace("$abutstar$", rAbutStaDn[1].ToString());
                                        msgStr = msgStr.Replace("$encstar$", encrStaRight[1].ToString());
                                        reportStr = msgStr;
                                        updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                    }
                                    // Unlike the upstream version, this test also requires the NA
                                    // effective left station to lie beyond the left overbank
                                    // station.
                                    if (encrStaLeft[1] > staLob[1] && effStaLeft[0] > staLob[1] && staLob[1] < lAbutStaDn[1] && encrStaLeft[1] != -9999)
                                    {
                                        msgStrIndex = "FW ST 04BDL";
                                        msgStr = getMessage(messageArray, msgStrIndex);
                                        msgStr = msgStr.Replace("$strucname$", struc);
                                        msgStr = msgStr.Replace("$encstal$", encrStaLeft[1].ToString());
                                        msgStr = msgStr.Replace("$stalob$", staLob[1].ToString());
                                        reportStr = msgStr;
                                        updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                    }
                                    if (encrStaRight[1] < staRob[1] && effStaRight[0] < staRob[1] && staRob[1] > rAbutStaDn[1] && encrStaRight[1] != -9999)
                                    {
                                        msgStrIndex = "FW ST 04BDR";
                                        msgStr = getMessage(messageArray, msgStrIndex);
                                        msgStr = msgStr.Replace("$strucname$", struc);
                                        msgStr = msgStr.Replace("$encstar$", encrStaRight[1].ToString());
                                        msgStr = msgStr.Replace("$starob$", staRob[1].ToString());
                                        reportStr = msgStr;
                                        updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                    }
                                    if (struc.IndexOf("Bridge") != -1)
                                    {
                                        //check surcharge
                                        if (surchargeVal[1] < -0.09)
                                        {
                                            msgStrIndex = "FW ST 06BD";
                                            msgStr = getMessage(messageArray, msgStrIndex);
                                            msgStr = msgStr.Replace("$strucname$", struc);
                                            msgStr = msgStr.Replace("$negsurchrg$", surchargeVal[1].ToString());
                                            reportStr = msgStr;
                                            updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                        }
                                        if (surchargeVal[1] > aSurcharge)
                                        {
                                            msgStrIndex = "FW ST 07BD";
                                            msgStr = getMessage(messageArray, msgStrIndex);
                                            msgStr = msgStr.Replace("$surcharge$", surchargeVal[1].ToString());
                                            msgStr = msgStr.Replace("$allowsurchrg$", aSurcharge.ToString());
                                            reportStr = msgStr;
                                            updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                        }
                                    }
                                }
                            }
                            //check other messages
                            switch (bridgePref)
                            {
                                case 0:
                                    break;
                                case 2:
                                    break;
                                case 3:
                                    break;
                                default:
                                    if (struc == "")
                                    {
                                        //check method
                                        if (method[1] == 0)
                                        {
                                            msgStrIndex = "FW EM 01";
                                            msgStr = getMessage(messageArray, msgStrIndex);
                                            reportStr = msgStr;
                                            updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                        }
                                        if (method[1] == 2 || method[1] == 3)
                                        {
                                            msgStrIndex = "FW EM 02";
                                            msgStr = getMessage(messageArray, msgStrIndex);
                                            msgStr = msgStr.Replace("$encmethod$", method[1].ToString());
                                            reportStr = msgStr;
                                            updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                        }
                                        // check encroachments
                                        if (encrStaLeft[1] > staLob[1] && encrStaLeft[1] != -9999)
                                        {
                                            msgStrIndex = "FW FW 01L";
                                            msgStr = getMessage(messageArray, msgStrIndex);
                                            msgStr = msgStr.Replace("$stalob$", staLob[1].ToString());
                                            msgStr = msgStr.Replace("$encrstal$", encrStaLeft[1].ToString());
                                            reportStr = msgStr;
                                            updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                        }
                                        // NA left-bank elevation above the NA water surface. Both
                                        // values may come from an earlier NA row if this row's
                                        // fields were null.
                                        if (lobElev[0] > wsel[0])
                                        {
                                            msgStrIndex = "FW FW 03L";
                                            msgStr = getMessage(messageArray, msgStrIndex);
                                            msgStr = msgStr.Replace("$lobelev$", lobElev[0].ToString());
                                            msgStr = msgStr.Replace("$wsel$", wsel[0].ToString());
                                            reportStr = msgStr;
                                            updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                        }
                                        if (encrStaRight[1] < staRob[1] && encrStaRight[1] != -9999 && staRob[1] != -9999)
                                        {
                                            msgStrIndex = "FW FW 01R";
                                            msgStr = getMessage(messageArray, msgStrIndex);
                                            msgStr = msgStr.Replace("$encrstar$", encrStaRight[1].ToString());
                                            msgStr = msgStr.Replace("$starob$", staRob[1].ToString());
                                            reportStr = msgStr;
                                            updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                        }
                                        if (robElev[0] > wsel[0])
                                        {
                                            msgStrIndex = "FW FW 03R";
                                            msgStr = getMessage(messageArray, msgStrIndex);
                                            msgStr = msgStr.Replace("$wsel$", wsel[0].ToString());
                                            msgStr = msgStr.Replace("$robelev$", robElev[0].ToString());
                                            reportStr = msgStr;
                                            updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                        }
                                        // With a method set, the left encroachment lies short of
                                        // the NA effective left station, which itself lies short
                                        // of the left overbank station.
                                        if (encrStaLeft[1] < effStaLeft[0] && staLob[1] > effStaLeft[0] && method[1] != -9999 && encrStaLeft[1] != -9999)
                                        {
                                            msgStrIndex = "FW FW 04L";
                                            msgStr = getMessage(messageArray, msgStrIndex);
                                            msgStr = msgStr.Replace("$ineffstal$", effStaLeft[0].ToString());
                                            msgStr = msgStr.Replace("$stalob$", staLob[1].ToString());
                                            msgStr = msgStr.Replace("$encstal$", encrStaLeft[1].ToString());
                                            reportStr = msgStr;
                                            updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                        }
                                        if (encrStaRight[1] > effStaRight[0] && staRob[1] < effStaRight[0] && method[1] != -9999 && encrStaRight[1] != -9999)
                                        {
                                            msgStrIndex = "FW FW 04R";
                                            msgStr = getMessage(messageArray, msgStrIndex);
                                            msgStr = msgStr.Replace("$ineffstar$", effStaRight[0].ToString());
                                            msgStr = msgStr.Replace("$starob$", staRob[1].ToString());
                                            msgStr = msgStr.Replace("$encstar$", encrStaRight[1].ToString());
                                            reportStr = msgStr;
                                            updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                        }
                                        // The encroachment stays inside the overbank while the NA
                                        // effective left station lies beyond it.
                                        if (encrStaLeft[1] < staLob[1] && effStaLeft[0] > staLob[1] && encrStaLeft[1] != -9999)
                                        {
                                            msgStrIndex = "FW FW 05L";
                                            msgStr = getMessage(messageArray, msgStrIndex);
                                            msgStr = msgStr.Replace("$ineffstal$", effStaLeft[0].ToString());
                                            msgStr = msgStr.Replace("$stalob$", staLob[1].ToString());
                                            msgStr = msgStr.Replace("$encstal$", encrStaLeft[1].ToString());
                                            reportStr = msgStr;
                                            updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                        }
                                        if (encrStaRight[1] > staRob[1] && effStaRight[0] < staRob[1] && encrStaRight[1] != -9999)
                                        {
                                            msgStrIndex = "FW FW 05R";
                                            msgStr = getMessage(messageArray, msgStrIndex);
                                            msgStr = msgStr.Replace("$ineffstar$", effStaRight[0].ToString());
                                            msgStr = msgStr.Replace("$starob$", staRob[1].ToString());
                                            msgStr = msgStr.Replace("$encstar$", encrStaRight[1].ToString());
                                            reportStr = msgStr;
                                            updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                        }
                                        // Same layout as the test above, but using the FW
                                        // effective station (slot 1) instead of the NA one.
                                        if (effStaLeft[1] > staLob[1] && encrStaLeft[1] < staLob[1] && encrStaLeft[1] != -9999)
                                        {
                                            msgStrIndex = "FW FW 06L";
                                            msgStr = getMessage(messageArray, msgStrIndex);
                                            msgStr = msgStr.Replace("$ineffstal$", effStaLeft[1].ToString());
                                            msgStr = msgStr.Replace("$stalob$", staLob[1].ToString());
                                            msgStr = msgStr.Replace("$encstal$", encrStaLeft[1].ToString());
                                            reportStr = msgStr;
                                            updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                        }
                                        if (effStaRight[1] < staRob[1] && encrStaRight[1] > staRob[1] && encrStaRight[1] != -9999)
                                        {
                                            msgStrIndex = "FW FW 06R";
                                            msgStr = getMessage(messageArray, msgStrIndex);
                                            msgStr = msgStr.Replace("$ineffstar$", effStaRight[1].ToString());
                                            msgStr = msgStr.Replace("$starob$", staRob[1].ToString());
                                            msgStr = msgStr.Replace("$encstar$", encrStaRight[1].ToString());
                                            reportStr = msgStr;
                                            updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                        }
                                        // This reuses id FW FW 03L under a different condition
                                        // (slope code 2 with the bank below the water surface). No
                                        // placeholders are filled, so the template text is passed
                                        // as stored; slope code 1 triggers the right-side version.
                                        if (slopeLeft[1] == 2 && lobElev[0] < wsel[0])
                                        {
                                            msgStrIndex = "FW FW 03L";
                                            msgStr = getMessage(messageArray, msgStrIndex);
                                            reportStr = msgStr;
                                            updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                        }
                                        if (slopeRight[1] == 1 && robElev[0] < wsel[0])
                                        {
                                            msgStrIndex = "FW FW 03R";
                                            msgStr = getMessage(messageArray, msgStrIndex);
                                            reportStr = msgStr;
                                            updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                        }
                                        //check surcharge
                                        if (surchargeVal[1] != -9999 && surchargeVal[1] < -0.1)
                                        {
                                            msgStrIndex = "FW SC 01";
                                            msgStr = getMessage(messageArray, msgStrIndex);
                                            reportStr = msgStr;
                                            updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                        }
                                        if (surchargeVal[1] != -9999 && surchargeVal[1] > aSurcharge)
                                        {
                                            msgStrIndex = "FW SC 02";
                                            msgStr = getMessage(messageArray, msgStrIndex);
                                            msgStr = msgStr.Replace("$surcharge$", surchargeVal[1].ToString());
                                            msgStr = msgStr.Replace("$allowsurchrg$", aSurcharge.ToString());
                                            reportStr = msgStr;
                                            updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                        }
                                    }
                                    break;
                            }
                            //check for change wse
                            foreach (changeWsClass changeWse in changeWsArray)
                            {
                                if (idStr.StartsWith(changeWse.idStr + "="))
                                {
                                    msgStrIndex = "FW SC 03";
                                    msgStr = getMessage(messageArray, msgStrIndex);
                                    reportStr = msgStr;
                                    updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                }
                            }
                            //compare existing and floodway HECRAS methods
                            if (method[1] == 4 || method[1] == 5)
                            {
                                // A target of exactly 0 is flagged; a null target (-9999) is not.
                                if (encValue1[1] == 0)
                                {
                                    msgStrIndex = "FW EM 04";
                                    msgStr = getMessage(messageArray, msgStrIndex);
                                    reportStr = msgStr;
                                    updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                }
                                if (encValue1[1] > aSurcharge && encValue1[1] != -9999)
                                {
                                    msgStrIndex = "FW EM 05";
                                    msgStr = getMessage(messageArray, msgStrIndex);
                                    msgStr = msgStr.Replace("$aSurchrg$", aSurcharge.ToString());
                                    msgStr = msgStr.Replace("$targsurchrg$", encValue1[1].ToString());
                                    reportStr = msgStr;
                                    updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                }
                                // Both messages depend only on equalConvReduction differing from
                                // -1. Method 5 sends id FW EM 07M4 and method 4 sends FW EM 07M5.
                                if (equalConvReduction != -1 && method[1] == 5)
                                {
                                    msgStrIndex = "FW EM 07M4";
                                    msgStr = getMessage(messageArray, msgStrIndex);
                                    reportStr = msgStr;
                                    updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                }
                                if (equalConvReduction != -1 && method[1] == 4)
                                {
                                    msgStrIndex = "FW EM 07M5";
                                    msgStr = getMessage(messageArray, msgStrIndex);
                                    reportStr = msgStr;
                                    updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                }
                                // Inside this block only method 5 passes the test. It is flagged
                                // when either value1 or value2 is null.
                                if (method[1] == 1 || method[1] == 5)
                                {
                                    if (encValue1[1] == -9999 || encValue2[1] == -9999)
                                    {
                                        msgStrIndex = "FW EM 08";
                                        msgStr = getMessage(messageArray, msgStrIndex);
                                        msgStr = msgStr.Replace("$encmethod$", method[1].ToString());
                                        reportStr = msgStr;
                                        updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                    }
                                }
                                // Method 4 is flagged only when both values are null.
                                if (method[1] == 4 && encValue1[1] == -9999 && encValue2[1] == -9999)
                                {
                                    msgStrIndex = "FW EM 08";
                                    msgStr = getMessage(messageArray, msgStrIndex);
                                    msgStr = msgStr.Replace("$encmethod$", method[1].ToString());
                                    reportStr = msgStr;
                                    updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                }
                                if (method[1] == 5)
                                {
                                    if (encrStaLeft[1] < effStaLeft[0] && encrStaLeft[1] != -9999)
                                    {
                                        msgStrIndex = "FW EM 03L";
                                        msgStr = getMessage(messageArray, msgStrIndex);
                                        msgStr = msgStr.Replace("$encstal$", encrStaLeft[1].ToString());
                                        msgStr = msgStr.Replace("$effstal$", effStaLeft[0].ToString());
                                        reportStr = msgStr;
                                        updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                    }
                                    if (encrStaRight[1] > effStaRight[0] && encrStaRight[1] != -9999)
                                    {
                                        msgStrIndex = "FW EM 03R";
                                        msgStr = getMessage(messageArray, msgStrIndex);
                                        msgStr = msgStr.Replace("$encstar$", encrStaRight[1].ToString());
                                        msgStr = msgStr.Replace("$effstar$", effStaRight[0].ToString());
                                        reportStr = msgStr;
                                        updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                    }
                                    // Method 5 flags value1 greater than value2. Example: 2.0 and
                                    // 1.5 is flagged.
                                    if (encValue1[1] > encValue2[1])
                                    {
                                        msgStrIndex = "FW EM 06";
                                        msgStr = getMessage(messageArray, msgStrIndex);
                                        msgStr = msgStr.Replace("$encval2$", encValue2[1].ToString());
                                        msgStr = msgStr.Replace("$encval1$", encValue1[1].ToString());
                                        reportStr = msgStr;
                                        updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                    }
                                }
                                //fw encroachment
                                if (bridgePref != 3 && method[1] > 0 && encrStaLeft[1] == -9999 && encrStaRight[1] == -9999)
                                {
                                    if (struc == "" || struc.IndexOf("Bridge-Up") != -1)
                                    {
                                        msgStrIndex = "FW FW 02";
                                        msgStr = getMessage(messageArray, msgStrIndex);
                                        msgStr = msgStr.Replace("$method$", method[1].ToString());
                                        reportStr = msgStr;
                                        updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                                    }
                                }
                            }
                            //check discharge
                            if (prevIdStr == idStr && qTotal[0] != qTotal[1])
                            {
                                msgStrIndex = "FW FD 01";
                                msgStr = getMessage(messageArray, msgStrIndex);
                                reportStr = msgStr;
                                updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                            }
                        }
                        prevRiver = river;
                        prevReach = reach;
                        prevRs = rs0;
                        prevIdStr = idStr;
                        profileRs.MoveNext();
                    }
                }
                // Closes the second-pass recordset, or the first one if it returned no rows.
                profileRs.Close();

                //check boundary conditions and conveyance
                knownWsDn = -9999;
                knownWsUp = -9999;
                check = -9999;

                if (method[1] == 1)
                {
                    //fw encroachment
                    if (qTotal[0] == qTotal[1] && (Math.Abs(convTotal[1] - convTotal[0]) / convTotal[0]) > 0.01)
                    {
                        msgStrIndex = "FW SW 04M1";
                        msgStr = getMessage(messageArray, msgStrIndex);
                        msgStr = msgStr.Replace("$streamname$", river + ", " + reach);
                        msgStr = msgStr.Replace("$asurcharge$", aSurcharge.ToString());
                        msgStr = msgStr.Replace("$convtotalfw$", convTotal[1].ToString());
                        msgStr = msgStr.Replace("$convtotalna$", convTotal[0].ToString());
                        reportStr = msgStr;
                        updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                    }
                    // Exact float equality of the NA and FW water surfaces.
                    if (wsel[0] == wsel[1])
                    {
                        msgStrIndex = "FW SW 05M1";
                        msgStr = getMessage(messageArray, msgStrIndex);
                        msgStr = msgStr.Replace("$streamname$", river + ", " + reach);
                        reportStr = msgStr;
                        updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                    }
                    //get info from boundary
                    foreach (boundaryClass bound in boundaryArray)
                    {
                        if (bound.frequency == "1%-annual-chance")
                        {
                            knownWsDn = bound.dnKnownWs;
                        }
                        if (bound.frequency == "Floodway")
                        {
                            knownWsUp = bound.dnKnownWs;
                        }
                    }
                    // Exact float comparison. Example: 100.0 + 1.0 equals a Floodway 101.0 and
                    // passes, while 101.1 is flagged.
                    if (knownWsDn != -9999 && knownWsUp != -9999 && knownWsDn + aSurcharge != knownWsUp)
                    {
                        msgStrIndex = "FW SW 01M1";
                        msgStr = getMessage(messageArray, msgStrIndex);
                        msgStr = msgStr.Replace("$streamname$", river + ", "+ reach);
                        msgStr = msgStr.Replace("$knownwsfw$", knownWsUp.ToString());
                        msgStr = msgStr.Replace("$knownws100yr$", knownWsDn.ToString());
                        msgStr = msgStr.Replace("$allowsurchrg$", aSurcharge.ToString());
                        reportStr = msgStr;
                        updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                    }
                }
                // Same conveyance test as for method 1, but filed under the M4 message id.
                if (method[1] == 4 || method[1] == 5)
                {
                    //fw encroachment
                    if (qTotal[0] == qTotal[1] && (Math.Abs(convTotal[1] - convTotal[0]) / convTotal[0]) > 0.01)
                    {
                        msgStrIndex = "FW SW 04M4";
                        msgStr = getMessage(messageArray, msgStrIndex);
                        msgStr = msgStr.Replace("$streamname$", river + ", " + reach);
                        msgStr = msgStr.Replace("$asurcharge$", aSurcharge.ToString());
                        msgStr = msgStr.Replace("$convtotalfw$", convTotal[1].ToString());
                        msgStr = msgStr.Replace("$convtotalna$", convTotal[0].ToString());
                        reportStr = msgStr;
                        updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                    }
                    //get info from boundary
                    foreach (boundaryClass bound in boundaryArray)
                    {
                        // check takes the downstream slope of the 1% boundary and is later used
                        // only to test that such a boundary was found with a slope other than
                        // -9999.
                        if (bound.frequency == "1%-annual-chance")
                        {
                            knownWsDn = bound.dnKnownWs;
                            check = bound.dnSlope;
                        }
                        if (bound.frequency == "Floodway")
                        {
                            knownWsUp = bound.dnKnownWs;
                        }
                    }
                    // Skipped when the target equals aSurcharge. Example: 1% at 100.0 with target
                    // 0.5 expects 100.5; a Floodway value of 100.8 is flagged.
                    if (knownWsDn != -9999 && knownWsUp != -9999 && knownWsDn + encValue1[1] != knownWsUp && encValue1[1] != aSurcharge)
                    {
                        msgStrIndex = "FW SW 01M4";
                        msgStr = getMessage(messageArray, msgStrIndex);
                        msgStr = msgStr.Replace("$streamname$", river + ", " + reach);
                        msgStr = msgStr.Replace("$knownwsfw$", knownWsUp.ToString());
                        msgStr = msgStr.Replace("$knownws100yr$", knownWsDn.ToString());
                        msgStr = msgStr.Replace("$targSurchrg$", encValue1[1].ToString());
                        msgStr = msgStr.Replace("$allowsurchrg$", aSurcharge.ToString());
                        reportStr = msgStr;
                        updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                    }
                    // Flags a target above the allowed surcharge, but only when both known water
                    // surfaces exist.
                    if (knownWsDn != -9999 && knownWsUp != -9999 && encValue1[1] > aSurcharge)
                    {
                        msgStrIndex = "FW SW 02M4";
                        msgStr = getMessage(messageArray, msgStrIndex);
                        msgStr = msgStr.Replace("$streamname$", river + ", " + reach);
                        msgStr = msgStr.Replace("$knownwsfw$", knownWsUp.ToString());
                        msgStr = msgStr.Replace("$knownws100yr$", knownWsDn.ToString());
                        msgStr = msgStr.Replace("$targSurchrg$", encValue1[1].ToString());
                        msgStr = msgStr.Replace("$allowsurchrg$", aSurcharge.ToString());
                        reportStr = msgStr;
                        updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                    }
                    // Example: NA water surface 100.0 plus target 0.5 is 100.5, which is below an
                    // FW water surface of 100.7, so the check is flagged.
                    if (check != -9999 && encValue1[1] <= aSurcharge && wsel[0] + encValue1[1] < wsel[1])
                    {
                        msgStrIndex = "FW SW 03M4";
                        msgStr = getMessage(messageArray, msgStrIndex);
                        msgStr = msgStr.Replace("$streamname$", river + ", " + reach);
                        msgStr = msgStr.Replace("$wselfw$", wsel[1].ToString());
                        msgStr = msgStr.Replace("$wselna$", wsel[0].ToString());
                        msgStr = msgStr.Replace("$targsurchrg$", encValue1[1].ToString());
                        msgStr = msgStr.Replace("$allowsurchrg$", aSurcharge.ToString());
                        reportStr = msgStr;
                        updateReportRecord(rsReport, missing, river, reach, rs0.ToString(), struc, checkType, msgStrIndex, reportStr);
                    }
                }
                // The report recordset is closed only here, after the last updateReportRecord
                // call.
                rsReport.Close();

                // Drops the references before returning. The read recordsets were already closed
                // above.
                planRs = null;
                rsLateralWeir = null;
                profileRs = null;
                rsMessage = null;
                rsReport = null;
                rsBC = null;
                rsChangeWs = null;
                missing = null;
                boundaryArray = null;
                changeWsArray = null;
                lateralArray = null;
                message = null;
                messageArray = null;

                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including an InvalidCastException from an unexpected field type
                // or a null, ends the run here. The error is logged with the method name, and the
                // false return tells the caller the check did not finish.
                planRs = null;
                rsLateralWeir = null;
                profileRs = null;
                rsMessage = null;
                rsReport = null;
                rsBC = null;
                rsChangeWs = null;
                missing = null;
                boundaryArray = null;
                changeWsArray = null;
                lateralArray = null;
                message = null;
                messageArray = null;
                writeToErrorLog(ex.Message, ex.StackTrace, "fwCheck()");
                return false;
            }
        }

        /// <summary>
        /// Doubles each single quote so that the value stays inside a SQL string literal; for
        /// example "Mill's Run" becomes "Mill''s Run". A null value becomes an empty string.
        /// </summary>
        private static string quoteSqlValue(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

    }
}
