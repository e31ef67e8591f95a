/*
 * Derives hydraulic coefficients and structure attributes from HEC-RAS style tables through ADO
 * recordsets, writing each result back to the database. For bridges, it computes contraction and
 * expansion ratios (cc and ce) for each profile and stores them in hecrasOutput. For inline weirs,
 * it writes the gate opening height range and derived station values. For culverts, it fills in
 * flow area, entrance loss, default Manning n values and material, using lookup tables on a second
 * connection. Each method uses -9999 to mean "not found yet", reads the class members profileList
 * or unitName, and logs any exception and returns false.
 */
using ADODB;
using System;
using System.Linq;

namespace checkras
{
    internal static partial class ExtractData
    {
        /// <summary>
        /// Doubles single quotes so a value can be placed inside a quoted SQL literal, for example
        /// O'Neil becomes O''Neil; null is returned unchanged.
        /// </summary>
        private static string sqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        /*
         * Compute Cc and Ce ratios and update Hec Output table
         */
        static bool computeBrCcCe(ADODB.Connection mCon)
        {
            // Any exception inside the body is logged and turns into a false return, so callers
            // only see success or failure.
            try
            {
                // The four recordsets are reused for every bridge: Rs walks the bridge rows, Rs1
                // the bridge's linked cross sections, Rs2 the cs rows at the bridge, and Rs3 the
                // per-profile output rows; each inner one is closed in the same pass so it can be
                // opened again.
                ADODB.Recordset Rs = new ADODB.RecordsetClass();
                ADODB.Recordset Rs1 = new ADODB.RecordsetClass();
                ADODB.Recordset Rs2 = new ADODB.RecordsetClass();
                ADODB.Recordset Rs3 = new ADODB.RecordsetClass();
                string Sql = "";
                string river = "", reach = "";
                string struc = "";
                // -9999 marks a value that has not been found; later steps compare against it
                // before using the value.
                float rs = -9999, rs1 = -9999;
                int secno_1 = -9999, secno_2 = -9999;
                string typeFlow = "";
                string profile = "";
                int oddEven = 0;
                float dnDnXs = -9999;
                float rs_XS3 = -9999, rs_XS2 = -9999, rs_XS1 = -9999;

                // Each tmp row whose struc is 'Bridge' drives one pass of the outer loop.
                Sql = "Select * From tmp Where [struc] = 'Bridge'";
                Rs.Open(Sql, mCon, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                if (!Rs.BOF && !Rs.EOF)
                {
                    Rs.MoveFirst();
                    while (!Rs.EOF)
                    {
                        river = sqlEscape(Convert.ToString(Rs.Fields["river"].Value));
                        reach = sqlEscape(Convert.ToString(Rs.Fields["reach"].Value));
                        rs = Convert.ToSingle(Rs.Fields["rs"].Value);
                        // oddEven chooses how tmp links cross sections to this bridge: 0 matches
                        // on secnostruc2 and reads the position from secno_2, any other value
                        // matches on secnostruc1 and reads secno_1.
                        oddEven = Convert.ToInt32(Rs.Fields["oddEven"].Value);
                        typeFlow = "";
                        // typeFlow may be null; keeping it empty makes the later "Low Flow" test
                        // false.
                        if (Rs.Fields["typeFlow"].Value != DBNull.Value)
                            typeFlow = Convert.ToString(Rs.Fields["typeFlow"].Value);
                        // Get Bridge x sections 
                        if (oddEven == 0)
                            Sql = "Select * from tmp Where [river]='" + river + "' AND [reach]='" + reach + "' AND [secnostruc2]=" + rs + " AND [STRUC] is Null";
                        else
                            Sql = "Select * from tmp Where [river]='" + river + "' AND [reach]='" + reach + "' AND [secnostruc1]=" + rs + " AND [STRUC] is Null";
                        Rs1.Open(Sql, mCon, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                        // Reset for each bridge so stations found for one bridge never carry into
                        // the next.
                        rs_XS1 = rs_XS2 = rs_XS3 = dnDnXs = -9999;
                        if (!Rs1.BOF && !Rs1.EOF)
                        {
                            Rs1.MoveFirst();
                            while (!Rs1.EOF)
                            {
                                // Reset for each row so a null position does not reuse the
                                // previous row's number; -9999 matches no case below.
                                secno_1 = secno_2 = -9999;
                                if (Rs1.Fields["secno_1"].Value != DBNull.Value)
                                    secno_1 = Convert.ToInt32(Rs1.Fields["secno_1"].Value);
                                if (Rs1.Fields["secno_2"].Value != DBNull.Value)
                                    secno_2 = Convert.ToInt32(Rs1.Fields["secno_2"].Value);
                                rs1 = Convert.ToSingle(Rs1.Fields["rs"].Value);
                                if (oddEven == 0)
                                {
                                    // Position 1, 2 and 3 give XS1, XS2 and XS3, and position 4
                                    // gives the far downstream section; other positions are
                                    // ignored, and if two rows share a position the later row
                                    // wins.
                                    switch (secno_2)
                                    {
                                        case 1:
                                            rs_XS1 = rs1;
                                            break;
                                        case 2:
                                            rs_XS2 = rs1;
                                            break;
                                        case 3:
                                            rs_XS3 = rs1;
                                            break;
                                        case 4:
                                            dnDnXs = rs1;
                                            break;
                                    }
                                }
                                else
                                {
                                    switch (secno_1)
                                    {
                                        case 1:
                                            rs_XS1 = rs1;
                                            break;
                                        case 2:
                                            rs_XS2 = rs1;
                                            break;
                                        case 3:
                                            rs_XS3 = rs1;
                                            break;
                                        case 4:
                                            dnDnXs = rs1;
                                            break;
                                    }
                                }
                                Rs1.MoveNext();
                            }

                        }
                        Rs1.Close();
                        // Geometry and output values for this bridge, all starting at -9999 so the
                        // checks below can tell which were found.
                        float abutSta_UpInv_l = -9999, abutSta_UpInv_r = -9999;
                        float abutSta_DnDnXs_l = -9999, abutSta_DnDnXs_r = -9999;
                        float hydr_depth_Xs1_ob = -9999, hydr_depth_Xs1_c = -9999;
                        float Top_Wdth_Act_DnDnXs = -9999;
                        float Top_Wdth_Act_UpInv = -9999;
                        float froude_Xs2 = -9999, froude_Xs1 = -9999;
                        double cc = -9999, ce = -9999;

                        // Get Upstream inv / dnDnXs
                        Sql = "Select * From cs Where river='" + river + "' And reach='" + reach + "' And rs = " + rs;
                        // Rows at the bridge's own rs whose struc contains "-UP" supply the
                        // upstream abutment stations; every other row supplies the downstream
                        // ones, and null stations stay -9999.
                        Rs2.Open(Sql, mCon, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                        if (!Rs2.BOF && !Rs2.EOF)
                        {
                            Rs2.MoveFirst();
                            while (!Rs2.EOF)
                            {
                                struc = Convert.ToString(Rs2.Fields["struc"].Value);
                                if (struc.IndexOf("-UP") != -1)
                                {
                                    if (Rs2.Fields["labutst"].Value != DBNull.Value)
                                        abutSta_UpInv_l = Convert.ToSingle(Rs2.Fields["labutst"].Value);
                                    if (Rs2.Fields["rabutst"].Value != DBNull.Value)
                                        abutSta_UpInv_r = Convert.ToSingle(Rs2.Fields["rabutst"].Value);
                                }
                                else
                                {
                                    if (Rs2.Fields["labutst"].Value != DBNull.Value)
                                        abutSta_DnDnXs_l = Convert.ToSingle(Rs2.Fields["labutst"].Value);
                                    if (Rs2.Fields["rabutst"].Value != DBNull.Value)
                                        abutSta_DnDnXs_r = Convert.ToSingle(Rs2.Fields["rabutst"].Value);
                                }
                                Rs2.MoveNext();
                            }

                        }
                        Rs2.Close();
                        // One pass per profile in profileList; all output-derived values are reset
                        // at the start of each pass.
                        foreach (string profname in profileList)
                        {
                            profile = sqlEscape(profname);
                            hydr_depth_Xs1_ob = hydr_depth_Xs1_c = Top_Wdth_Act_DnDnXs = Top_Wdth_Act_UpInv = froude_Xs2 = froude_Xs1 = -9999;
                            cc = ce = -9999;

                            // Depths are read only when XS1 is known and all three depths are
                            // non-null; the overbank depth is the mean of left and right, e.g. 2.0
                            // and 3.0 give 2.5.
                            if (rs_XS1 != -9999)
                            {
                                Sql = "Select hydr_depth_l,hydr_depth_r,hydr_depth_c From hecrasOutput Where [river]='" + river + "' AND [reach]='" + reach + "' AND [rs]=" + rs_XS1 + " And (hydr_depth_l is not Null And hydr_depth_r is not Null And hydr_depth_c is not Null) And profile='" + profile + "'";
                                Rs3.Open(Sql, mCon, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                                if (!Rs3.BOF && !Rs3.EOF)
                                {
                                    Rs3.MoveFirst();
                                    hydr_depth_Xs1_ob = (Convert.ToSingle(Rs3.Fields["hydr_depth_l"].Value) + Convert.ToSingle(Rs3.Fields["hydr_depth_r"].Value)) / 2;
                                    hydr_depth_Xs1_c = Convert.ToSingle(Rs3.Fields["hydr_depth_c"].Value);
                                }
                                Rs3.Close();
                            }
                            // A single query fetches the rows for all five stations in this
                            // profile; each row is then matched to a station by its rs.
                            Sql = "Select * From hecrasOutput Where [river]='" + river + "' AND [reach]='" + reach + "' AND ([rs]=" + dnDnXs + " OR [rs]=" + rs_XS3 + " OR [rs]=" + rs_XS2 + " OR [rs]=" + rs_XS1 + " OR [rs]=" + rs + ")  And profile='" + profile + "'";
                            Rs3.Open(Sql, mCon, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                            if (!Rs3.BOF && !Rs3.EOF)
                            {
                                Rs3.MoveFirst();
                                while (!Rs3.EOF)
                                {
                                    rs1 = Convert.ToSingle(Rs3.Fields["rs"].Value);
                                    struc = "";
                                    if (Rs3.Fields["struc"].Value != DBNull.Value)
                                    {
                                        struc = Convert.ToString(Rs3.Fields["struc"].Value);
                                    }

                                    // The else-if order decides which value a row supplies when
                                    // stations share an rs: far downstream first, then XS2, XS1,
                                    // and the bridge itself.
                                    if (rs1 == dnDnXs)
                                        Top_Wdth_Act_DnDnXs = Convert.ToSingle(Rs3.Fields["Top_Wdth_Act"].Value);
                                    else if (rs1 == rs_XS2)
                                        froude_Xs2 = Convert.ToSingle(Rs3.Fields["Froude_XS"].Value);
                                    else if (rs1 == rs_XS1)
                                        froude_Xs1 = Convert.ToSingle(Rs3.Fields["Froude_XS"].Value);
                                    else if (rs1 == rs && struc.IndexOf("-UP") != -1)
                                        Top_Wdth_Act_UpInv = Convert.ToSingle(Rs3.Fields["Top_Wdth_Act"].Value);
                                    Rs3.MoveNext();
                                }
                            }
                            Rs3.Close();
                            // Calculate Cc
                            if (dnDnXs != -9999 && typeFlow.IndexOf("Low Flow") != -1 && Top_Wdth_Act_DnDnXs != -9999 && Top_Wdth_Act_UpInv != -9999)
                            {
                                cc = Top_Wdth_Act_UpInv / Top_Wdth_Act_DnDnXs;
                            }
                            else if (Top_Wdth_Act_DnDnXs != -9999 && abutSta_UpInv_r != -9999 && abutSta_UpInv_l != -9999)
                            {
                                cc = (abutSta_UpInv_r - abutSta_UpInv_l) / Top_Wdth_Act_DnDnXs;
                            }


                            // Calculate Ce
                            // fc2_fc1 -- Froude Number XS2 / Froude number XS1
                            if (hydr_depth_Xs1_ob != -9999 && hydr_depth_Xs1_c != -9999 && froude_Xs2 != -9999 && froude_Xs1 != -9999)
                            {

                                // Linear combination of the depth ratio and Froude ratio; e.g.
                                // dob/dc 0.5 and Froude ratio 1.2 give -0.09 + 0.285 + 0.09 =
                                // 0.285.
                                ce = -0.09 + .57 * (hydr_depth_Xs1_ob / hydr_depth_Xs1_c) + .075 * (froude_Xs2 / froude_Xs1);
                            }
                            // Rows are written only when both cc and ce were computed; the same
                            // cc, ce, depth ratio and Froude ratio go to every row of the five
                            // stations for this profile.
                            if (ce != -9999 && cc != -9999 && hydr_depth_Xs1_ob != -9999 && hydr_depth_Xs1_c != -9999 && froude_Xs1 != -9999 && froude_Xs2 != -9999)
                            {
                                Sql = "UPDATE [hecrasOutput] SET [cc]=" + cc + ",[ce]=" + ce + ",[dob_dc]=" + hydr_depth_Xs1_ob / hydr_depth_Xs1_c + ",[fc2_fc1]=" + froude_Xs2 / froude_Xs1 + " Where [river]='" + river + "' AND [reach]='" + reach + "' AND ([rs]=" + dnDnXs + " OR [rs]=" + rs_XS3 + " OR [rs]=" + rs_XS2 + " OR [rs]=" + rs_XS1 + " OR [rs]=" + rs + ")  And profile='" + profile + "'";
                                mCon.Execute(Sql, out _, 0);
                            }

                        } // for each profile
                        // The inner loops close their own recordsets, so advancing here is the
                        // only step left for this bridge.
                        Rs.MoveNext();
                    }
                }
                Rs.Close();
                return true;
            }
            catch (Exception ex)
            {
                // The message, stack trace and method name go to the error log; false tells the
                // caller this step failed.
                Program.writeToErrorLog(ex.Message, ex.StackTrace, "computeBrCcCe()");
                return false;
            }
        }
        /// <summary>
        /// Groups inlineWeir_gate by river, reach and rs, copies the h range into the matching
        /// struc rows, then writes channel elevations and values derived from abutment stations and
        /// h back to inlineWeir_gate.
        /// </summary>
        private static bool updateInlineWeir(ADODB.Connection mCon)
        {
            try
            {
                string river = "", reach = "";
                float rs1 = -9999;

                ADODB.Recordset Rs = new ADODB.RecordsetClass();
                ADODB.Recordset Rs1 = new ADODB.RecordsetClass();
                // For each location this query gets the smallest left abutment station, largest
                // right abutment station, and smallest and largest h; a null aggregate becomes
                // -9999 below.
                string Sql = "Select river,reach,rs,min(LAbutStU) as abutMin, max(RAbutStU) as abutMax, min(h) as hMin, max(h) as hMax From inlineWeir_gate Group By river,reach,rs";
                float abutMin = -9999, abutMax = -9999, hMin = -9999, hMax = -9999;

                float minElvDn = -9999, minElvUp = -9999;
                object reccount;

                Rs.Open(Sql, mCon, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                if (!Rs.EOF && !Rs.BOF)
                {
                    Rs.MoveFirst();
                    while (!Rs.EOF)
                    {
                        river = sqlEscape(Convert.ToString(Rs.Fields["river"].Value));
                        reach = sqlEscape(Convert.ToString(Rs.Fields["reach"].Value));
                        rs1 = Convert.ToSingle(Rs.Fields["rs"].Value);

                        abutMin = Rs.Fields["abutMin"].Value != DBNull.Value ? Convert.ToSingle(Rs.Fields["abutMin"].Value) : -9999;
                        abutMax = Rs.Fields["abutMax"].Value != DBNull.Value ? Convert.ToSingle(Rs.Fields["abutMax"].Value) : -9999;

                        hMin = Rs.Fields["hMin"].Value != DBNull.Value ? Convert.ToSingle(Rs.Fields["hMin"].Value) : -9999;
                        hMax = Rs.Fields["hMax"].Value != DBNull.Value ? Convert.ToSingle(Rs.Fields["hMax"].Value) : -9999;

                        // Each struc row at the location receives the raw hMin and hMax, which can
                        // still be -9999 here because the zero substitution comes later.
                        Sql = "Select * From struc Where [river]='" + river + "' AND [reach]='" + reach + "' AND [rs]=" + rs1;
                        Rs1.Open(Sql, mCon, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                        if (!Rs1.BOF && !Rs1.EOF)
                        {
                            Rs1.MoveFirst();
                            while (!Rs1.EOF)
                            {
                                // With several struc rows the last row's elevations are kept; the
                                // elevations are not reset per group, so a group with no struc row
                                // keeps the previous group's values, or -9999 for the first group.
                                minElvDn = Convert.ToSingle(Rs1.Fields["minchelv2"].Value);
                                minElvUp = Convert.ToSingle(Rs1.Fields["minchelv3"].Value);
                                Rs1.Fields["openHeightMin"].Value = hMin;
                                Rs1.Fields["openHeightMax"].Value = hMax;
                                // With batch-optimistic locking the edits stay local until this
                                // call, which sends only the current row.
                                Rs1.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                                Rs1.MoveNext();
                            }
                        }
                        Rs1.Close();
                        // Missing aggregates become 0 before the arithmetic so -9999 never enters
                        // the derived stations.
                        if (abutMin == -9999)
                            abutMin = 0;
                        if (abutMax == -9999)
                            abutMax = 0;
                        if (hMin == -9999)
                            hMin = 0;
                        if (hMax == -9999)
                            hMax = 0;

                        // The left values are abutMin - hMin and the right values are abutMax +
                        // hMax, used for both the U and D columns; e.g. abutMin 100, hMin 5,
                        // abutMax 200, hMax 5 give 95 and 205.
                        Sql = "Update inlineWeir_gate Set minChlEl_Up=" + minElvUp + ",minChlEl_Dn=" + minElvDn + ",LIfStaCompU=" + (abutMin - hMin) + ",RIfStaCompU=" + (abutMax + hMax) + ",LIfStaCompD=" + (abutMin - hMin) + ",RIfStaCompD=" + (abutMax + hMax) + " Where river='" + river + "' And reach='" + reach + "' And Rs=" + rs1;
                        mCon.Execute(Sql, out reccount, 0);
                        Rs.MoveNext();
                    }
                }
                Rs.Close();
                return true;
            }
            catch (Exception E)
            {
                Program.writeToErrorLog(E.Message, E.StackTrace, "updateInlineWeir()");
                return false;
            }
        }
        /*
         * Process Culvert Data
         */

        private static bool updateCulvert(ADODB.Connection sysCon, ADODB.Connection mCon)
        {
            try
            {
                // rs walks the culvert rows on mCon; rs1, rs2 and rs3 read the pipearch,
                // culvertlossCoef and culvertNValue tables on sysCon.
                ADODB.Recordset rs = new ADODB.RecordsetClass();
                ADODB.Recordset rs1 = new ADODB.RecordsetClass();
                ADODB.Recordset rs2 = new ADODB.RecordsetClass();
                ADODB.Recordset rs3 = new ADODB.RecordsetClass();

                double area = -9999;
                string culvertType = "";
                int numOfCulvert = -9999;
                float rise = -9999, span = -9999;
                float entLoss = -9999;
                float nVal1 = -9999, nVal2 = -9999;
                // Approximation of pi used by the area formulas.
                double pi = 3.1416;
                int rowNum = 0;
                float arr_area = -9999, arr_rise = -9999, arr_area_prev = -9999, arr_rise_prev = -9999;
                string typematerial = "";
                float scale = -9999;
                float chart = -9999;
                string Sql = "Select * From pipearch";
                // The pipearch table is opened once, rewound for each arch culvert, and closed
                // after the loop.
                rs1.Open(Sql, sysCon, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);

                Sql = "Select * From culvert";

                rs.Open(Sql, mCon, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);

                if (!rs.EOF && !rs.BOF)
                {
                    rs.MoveFirst();
                    while (!rs.EOF)
                    {
                        // These direct casts need the exact field types (string, single, short); a
                        // null or other type throws and the whole method returns false.
                        culvertType = (string)rs.Fields["culvertType"].Value;
                        rise = (float)rs.Fields["rise"].Value;
                        span = (float)rs.Fields["span"].Value;
                        numOfCulvert = (short)rs.Fields["numBarrel"].Value;
                        scale = (float)rs.Fields["scale"].Value;
                        chart = (float)rs.Fields["chart"].Value;
                        area = -9999;

                        // The area is the total over all barrels, e.g. Circular with rise 3 and 2
                        // barrels gives 2*3.1416*9/4 = 14.137; an unlisted type leaves -9999 to be
                        // written.
                        switch (culvertType)
                        {
                            case "Circular":
                                area = numOfCulvert * (pi * Math.Pow(rise, 2)) / 4;
                                break;

                            case "Box":
                                area = numOfCulvert * rise * span;
                                break;

                            case "Ellipse":
                                area = numOfCulvert * pi * rise * span / 4;
                                break;

                            case "Semi-Circle":
                                area = numOfCulvert * (pi * Math.Pow(rise, 2)) / 2;
                                break;

                            // Arch areas come from the pipearch table by rise and are not
                            // multiplied by the barrel count.
                            case "Arch":
                            case "Pipe Arch":
                                double rise1 = -9999;
                                // The rise is scaled by 12 for English units and otherwise divided
                                // by 0.0254, turning feet or metres into inches before it is
                                // compared with the table's rise.
                                if (unitName == "English Units")
                                    rise1 = rise * 12;
                                else
                                    rise1 = rise / 0.0254;
                                // The scan takes the first row's area if the rise is below that
                                // row's rise; it stops on an exact match with the previous row's
                                // rise, checking either the converted or the raw rise; and it
                                // interpolates when the rise lies strictly between two rows, e.g.
                                // rows 18/1.1 and 22/1.6 with a rise of 20 give 1.1 + 0.5/4*2 =
                                // 1.35.
                                rowNum = 0; arr_area = -9999; arr_rise = -9999; arr_area_prev = -9999; arr_rise_prev = -9999;
                                rs1.MoveFirst();
                                while (!rs1.EOF)
                                {
                                    rowNum += 1;

                                    arr_rise = (float)rs1.Fields["rise"].Value;
                                    arr_area = (float)rs1.Fields["area"].Value;
                                    if (rowNum == 1 && rise1 < arr_rise)
                                    {
                                        area = arr_area;  // Least area
                                    }
                                    if (arr_rise_prev != -9999)
                                    {
                                        if (rise1 == arr_rise_prev)
                                        {
                                            // break leaves the while loop, not the switch, so the
                                            // code after the loop still runs.
                                            area = arr_area_prev; break;
                                        }
                                        else if (rise == arr_rise_prev)
                                        {
                                            area = arr_area_prev; break;
                                        }
                                        else if (rise1 > arr_rise_prev && rise1 < arr_rise)
                                        {
                                            area = arr_area_prev + (arr_area - arr_area_prev) / (arr_rise - arr_rise_prev) * (rise1 - arr_rise_prev);
                                        }
                                    }
                                    arr_rise_prev = arr_rise;
                                    arr_area_prev = arr_area;
                                    rs1.MoveNext();
                                }
                                // If nothing matched, the area from the last table row is used.
                                if (area == -9999)
                                {
                                    rs1.MoveLast();
                                    area = Convert.ToSingle(rs1.Fields["area"].Value);
                                }
                                break;
                        };
                        // Reset for each culvert so a failed lookup writes -9999 and an empty
                        // material instead of the previous culvert's values.
                        nVal1 = -9999;
                        nVal2 = -9999;
                        typematerial = "";
                        entLoss = -9999;
                        // Scale is matched as text and chart as a prefix, so a chart of 1 also
                        // matches entries starting with 10; only the first row returned is used.
                        Sql = "Select [loss coef],[type] From culvertlossCoef Where [scale]='" + scale.ToString() + "' And [chart] LIKE '" + chart.ToString() + "%'";
                        rs2.Open(Sql, sysCon, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                        if (!rs2.EOF && !rs2.BOF)
                        {
                            rs2.MoveFirst();
                            entLoss = (float)rs2.Fields["loss coef"].Value;
                            // Type 1 gets fixed concrete n values; any other type takes the
                            // culvertNValue row with the smallest rise at or above the culvert's
                            // rise, or the row with rise 180 when the rise is 180 or more.
                            if ((short)rs2.Fields["type"].Value == 1)
                            {
                                nVal1 = 0.011f;
                                nVal2 = 0.017f;
                                typematerial = "Concrete";
                            }
                            else
                            {
                                if (rise < 180)
                                    Sql = "Select * from culvertNValue Where [rise]>=" + rise + " ORDER BY [rise]";
                                else
                                    Sql = "Select * from culvertNValue Where [rise]=180";
                                rs3.Open(Sql, sysCon, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                                if (!rs3.EOF && !rs3.BOF)
                                {
                                    rs3.MoveFirst();
                                    nVal1 = (float)rs3.Fields["nVal1"].Value;
                                    nVal2 = (float)rs3.Fields["nVal2"].Value;
                                    typematerial = "Corrugated metal";
                                }
                                rs3.Close();
                            }
                        }
                        rs2.Close();

                        // nVal is copied from mannNtop, and the computed values are written to the
                        // current culvert row and saved one row at a time.
                        rs.Fields["nVal"].Value = rs.Fields["mannNtop"].Value;
                        rs.Fields["area"].Value = area;
                        rs.Fields["entLoss"].Value = entLoss;
                        rs.Fields["nValDef1"].Value = nVal1;
                        rs.Fields["nValDef2"].Value = nVal2;
                        rs.Fields["typeMaterial"].Value = typematerial;
                        rs.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                        rs.MoveNext();
                    }
                }
                // rs2 and rs3 are already closed inside the loop, so only the outer recordset and
                // the pipearch table remain open here.
                rs.Close();
                rs1.Close();
                return true;
            }
            catch (Exception E)
            {
                Program.writeToErrorLog(E.Message, E.StackTrace, "updateCulvert()");
                return false;
            }
        }
    }
}
