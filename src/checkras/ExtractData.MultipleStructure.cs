/*
 * Rebuilds the multipleStruc table from scratch, one set of rows for each structure row in tmp
 * that has a struc value. When a structure's bridge and culvert group counts add up to more than
 * one, it writes one row per bridge group and one per culvert group. Bridge stations are parsed
 * from the deck table's centerStaBridge and abutmentBridge strings, and culvert stations are
 * averaged or enveloped over the culvert rows of each group. When struc is "MultiOpen" it writes
 * one row per multiOpen record, and bridge openings take the parsed deck values in order.
 * getBridgeWithinCulvert parses the same deck string to count its bridge entries; both methods
 * catch any exception, log it through Program.writeToErrorLog and return false or 0.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Security.Cryptography;
using ADODB;

using iTextSharp.text;
using iTextSharp.text.pdf;

namespace checkras
{
    static partial class ExtractData
    {

        /// <summary>
        /// Returns true after walking every tmp structure row, or false if any step throws. Each
        /// output row is committed by its own UpdateBatch call, so rows written before an exception
        /// remain in multipleStruc. The five recordsets are reused: rsDeck, rsCulvert and
        /// rsMultiOpen are opened and closed again for every structure or group, and rsMultiStruc
        /// stays open as the single append target.
        /// </summary>
        private static bool createMultipleStructureTable(ADODB.Connection mCon)
        {
            try
            {
                ADODB.Recordset rsCulvert = new ADODB.RecordsetClass();
                ADODB.Recordset rsMultiStruc = new ADODB.RecordsetClass();
                ADODB.Recordset rsStructure = new ADODB.RecordsetClass();
                ADODB.Recordset rsDeck = new ADODB.RecordsetClass();
                ADODB.Recordset rsMultiOpen = new ADODB.RecordsetClass();

                String sql = "";
                String river = "";
                String reach = "";
                // -9999 is used throughout as the "no value" marker for stations and group counts,
                // and it is also written to the output table where a station is missing.
                Single rs1 = -9999;
                String strucid = "";
                int bridgeGroup = -9999;
                int culvertGroup = -9999;
                object recAffected;
                object missing = Type.Missing;
                int i = 0;
                String openType = "";

                String[] xFields, yFields, xAbutFields, yAbutFields, ls_Parms, rs_Parms;

                float center_x = -9999;
                float center_y = -9999;
                float lu_x, ru_x, ld_x, rd_x;

                // Emptying the table first means a rerun replaces the previous results instead of
                // appending duplicates.
                mCon.Execute("Delete * From multipleStruc", out recAffected, 0);
                sql = "Select * From multipleStruc";
                // Opened with batch optimistic locking so that new rows can be added with AddNew
                // and pushed one at a time with UpdateBatch.
                rsMultiStruc.Open(sql, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                // Only tmp rows with a non-null struc are visited, and each one is treated as one
                // structure location identified by river, reach and rs.
                sql = "Select * From tmp Where struc is not Null";
                rsStructure.Open(sql, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                if (!(rsStructure.BOF || rsStructure.EOF))
                {
                    rsStructure.MoveFirst();
                    while (!(rsStructure.EOF))
                    {
                        // Both counts are reset for every row, so a null group field counts as
                        // zero instead of keeping the previous structure's value.
                        bridgeGroup = 0;
                        culvertGroup = 0;
                        river = (String)rsStructure.Fields["river"].Value;
                        reach = (String)rsStructure.Fields["reach"].Value;
                        rs1 = (float)rsStructure.Fields["rs"].Value;
                        strucid = (String)rsStructure.Fields["struc"].Value;
                        if (rsStructure.Fields["bridge_group"].Value != DBNull.Value)
                        {
                            bridgeGroup = (Int16)rsStructure.Fields["bridge_group"].Value;
                        }
                        if (rsStructure.Fields["culvert_group"].Value != DBNull.Value)
                        {
                            culvertGroup = (Int16)rsStructure.Fields["culvert_group"].Value;
                        }
                        // A stored -9999 means "no groups" and is normalised to zero so that it
                        // cannot distort the sum tested below.
                        if (bridgeGroup == -9999)
                        {
                            bridgeGroup = 0;
                        }
                        if (culvertGroup == -9999)
                        {
                            culvertGroup = 0;
                        }

                        // Only combined structures are split here. For example, 1 bridge group
                        // plus 1 culvert group gives 2 and is processed, while a lone bridge (1 +
                        // 0) is skipped.
                        if (bridgeGroup + culvertGroup > 1)
                        {
                            ArrayList pts = new ArrayList();
                            ArrayList abutments = new ArrayList();

                            // Single quotes in river and reach are doubled so the names stay
                            // inside the SQL string literals. Deck rows whose centre string is
                            // null or just the bare separator '|' are excluded.
                            sql = "Select * From deck Where river='" + river.Replace("'", "''") + "' And reach='" + reach.Replace("'", "''") + "' And rs=" + rs1 + " And (centerStaBridge is not Null And centerStaBridge <> '|')";
                            rsDeck.Open(sql, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                            // If no deck row matches, pts stays empty and no BridgeGrp rows are
                            // written for this structure, but culvert groups are still processed.
                            if (!(rsDeck.EOF || rsDeck.BOF))
                            {
                                rsDeck.MoveFirst();

                                // Only the first matching deck row is read. The strings hold
                                // upstream entries before '|' and downstream entries after it,
                                // with entries separated by ';'.
                                String bridgex = (String)rsDeck.Fields["centerStaBridge"].Value;
                                String abutBridge = (String)rsDeck.Fields["abutmentBridge"].Value;
                                String staBridgeDnInv = (String)rsDeck.Fields["struc"].Value;

                                // Example: "10;50|12" gives xFields ["10","50"] (upstream centres)
                                // and yFields ["12"] (downstream centres).
                                String[] bridgexy = bridgex.Split('|');

                                xFields = bridgexy[0].Split(';');
                                yFields = bridgexy[1].Split(';');

                                // Each abutment entry is a "left,right" pair, so "5,15;45,55|7,17"
                                // gives two upstream pairs and one downstream pair, indexed in
                                // step with the centre lists.
                                String[] bridgeLocxy = abutBridge.Split('|');
                                xAbutFields = bridgeLocxy[0].Split(';');
                                yAbutFields = bridgeLocxy[1].Split(';');

                                // The loop runs over the longer side, and the shorter side is
                                // padded with -9999. With the example above, the second point gets
                                // center_y, ld_x and rd_x of -9999.
                                if (xFields.Length >= yFields.Length)
                                {
                                    i = 0;
                                    foreach (String eachx in xFields)
                                    {
                                        i++;
                                        center_x = Convert.ToSingle(eachx);
                                        // The abutment list for the driving side is read at the
                                        // same index as the centre list, so it must have at least
                                        // as many entries or the indexing throws and the method
                                        // returns false.
                                        rs_Parms = xAbutFields[i - 1].Split(',');
                                        lu_x = Convert.ToSingle(rs_Parms[0]);
                                        ru_x = Convert.ToSingle(rs_Parms[1]);
                                        if (i <= yFields.Length)
                                        {
                                            center_y = Convert.ToSingle(yFields[i - 1]);
                                            ls_Parms = yAbutFields[i - 1].Split(',');
                                            ld_x = Convert.ToSingle(ls_Parms[0]);
                                            rd_x = Convert.ToSingle(ls_Parms[1]);
                                        }
                                        else
                                        {
                                            center_y = -9999;
                                            ld_x = -9999;
                                            rd_x = -9999;
                                        }
                                        Point2 p=new Point2();
                                        p.x = center_x;
                                        p.y = center_y;
                                        pts.Add(p);

                                        point4Class e = new point4Class();

                                        e.abutmentStaLeftUp = lu_x;
                                        e.abutmentStaRightUp = ru_x;
                                        e.abutmentStaLeftDn = ld_x;
                                        e.abutmentStaRightDn = rd_x;
                                        abutments.Add(e);
                                    }
                                }
                                else
                                {
                                    // Mirror of the branch above for the case where the downstream
                                    // list is longer: downstream values drive the loop and missing
                                    // upstream values become -9999.
                                    i = 0;
                                    foreach (String eachy in yFields)
                                    {
                                        i++;
                                        center_y = Convert.ToSingle(eachy);
                                        rs_Parms = yAbutFields[i - 1].Split(',');
                                        ld_x = Convert.ToSingle(rs_Parms[0]);
                                        rd_x = Convert.ToSingle(rs_Parms[1]);
                                        if (i <= xFields.Length)
                                        {
                                            center_x = Convert.ToSingle(xFields[i - 1]);
                                            ls_Parms = xAbutFields[i - 1].Split(',');
                                            lu_x = Convert.ToSingle(ls_Parms[0]);
                                            ru_x = Convert.ToSingle(ls_Parms[1]);
                                        }
                                        else
                                        {
                                            center_x = -9999;
                                            lu_x = -9999;
                                            ru_x = -9999;
                                        }
                                        Point2 p = new Point2();
                                        p.x = center_x;
                                        p.y = center_y;
                                        pts.Add(p);

                                        point4Class e = new point4Class();
                                        e.abutmentStaLeftUp = lu_x;
                                        e.abutmentStaRightUp = ru_x;
                                        e.abutmentStaLeftDn = ld_x;
                                        e.abutmentStaRightDn = rd_x;
                                        abutments.Add(e);
                                    }
                                }
                            }
                            // Closed after every use so the same recordset object can be opened
                            // again for the next query.
                            rsDeck.Close();
                            i = 0;
                            // pts and abutments were filled in step, so the i-th point pairs with
                            // the i-th abutment record. Rows are labelled "BridgeGrp #1",
                            // "BridgeGrp #2" and so on, in parse order.
                            foreach (Point2 each in pts)
                            {
                                i++;
                                point4Class pt4 = (point4Class)abutments[i - 1];

                                rsMultiStruc.AddNew(missing, missing);
                                rsMultiStruc.Fields["river"].Value = river;
                                rsMultiStruc.Fields["reach"].Value = reach;
                                rsMultiStruc.Fields["rs"].Value = rs1;
                                rsMultiStruc.Fields["struc"].Value = strucid;
                                rsMultiStruc.Fields["strucType"].Value = "BridgeGrp #" + i.ToString().Trim();
                                rsMultiStruc.Fields["centerStaUp"].Value = each.x;
                                // The upstream centre (x) goes to centerStaUp and the downstream
                                // centre (y) goes to centerStaDn. The four abutment stations map
                                // to stalup, starup, staldn and stardn in the same way.
                                rsMultiStruc.Fields["centerStaDn"].Value = each.y;
                                rsMultiStruc.Fields["stalup"].Value = pt4.abutmentStaLeftUp;
                                rsMultiStruc.Fields["starup"].Value = pt4.abutmentStaRightUp;
                                rsMultiStruc.Fields["staldn"].Value = pt4.abutmentStaLeftDn;
                                rsMultiStruc.Fields["stardn"].Value = pt4.abutmentStaRightDn;
                                // adAffectCurrent sends only the row just added.
                                rsMultiStruc.UpdateBatch(AffectEnum.adAffectCurrent);
                            }

                            // Culvert groups are looked up by the numbers 1 to culvertGroup in the
                            // culvert table's group column.
                            if (culvertGroup > 0)
                            {
                                // Fresh lists are created so the bridge points written above are
                                // not written a second time as culverts.
                                pts = new ArrayList();
                                abutments = new ArrayList();
                                for (int ii = 1; ii <= culvertGroup; ii++)
                                {
                                    i = 0;
                                    center_x = 0;
                                    center_y = 0;
                                    // The minimum starts at 9999 and the maximum at -9999, so the
                                    // first real station replaces them. If every station in a
                                    // group is -9999, these starting values are written unchanged.
                                    float lUpMin = 9999;
                                    float rUpMax = -9999;
                                    float lDnMin = 9999;
                                    float rDnMax = -9999;
                                    float tl;

                                    // group is bracketed because it is an SQL keyword.
                                    sql = "Select * From culvert Where river='" + river.Replace("'", "''") + "' And reach='" + reach.Replace("'", "''") + "' And rs=" + rs1 + " And [group]=" + ii;
                                    rsCulvert.Open(sql, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                                    // A group number with no culvert rows adds no entry, so the
                                    // labels below count written groups, not group numbers. For
                                    // example, if only groups 1 and 3 have rows, they are written
                                    // as #1 and #2.
                                    if (!(rsCulvert.EOF || rsCulvert.BOF))
                                    {
                                        rsCulvert.MoveFirst();
                                        while (!(rsCulvert.EOF))
                                        {
                                            i += 1;
                                            // Centre stations are summed here and divided by the
                                            // row count after the loop, which gives the mean
                                            // centre of all the group's barrels.
                                            center_x += (float)rsCulvert.Fields["upstreamCenterlineStation"].Value;
                                            center_y += (float)rsCulvert.Fields["dnstreamCenterlineStation"].Value;
                                            tl = (float)rsCulvert.Fields["LAbutStU"].Value;
                                            // -9999 entries are ignored. Taking the smallest left
                                            // and largest right stations gives an envelope
                                            // spanning every barrel: left stations 100 and 104
                                            // give 100, right stations 120 and 125 give 125.
                                            if (tl != -9999 && tl <= lUpMin)
                                            {
                                                lUpMin = tl;
                                            }
                                            tl = (float)rsCulvert.Fields["RAbutStU"].Value;
                                            if (tl != -9999 && tl >= rUpMax)
                                            {
                                                rUpMax = tl;
                                            }
                                            tl = (float)rsCulvert.Fields["LAbutStD"].Value;
                                            if (tl != -9999 && tl <= lDnMin)
                                            {
                                                lDnMin = tl;
                                            }
                                            tl = (float)rsCulvert.Fields["RAbutStD"].Value;
                                            if (tl != -9999 && tl >= rDnMax)
                                            {
                                                rDnMax = tl;
                                            }
                                            rsCulvert.MoveNext();
                                        }
                                        // i is at least 1 here, because this code is reached only
                                        // when the recordset had a row and the loop therefore ran
                                        // at least once.
                                        center_x /= i;
                                        center_y /= i;
                                        Point2 p = new Point2();
                                        p.x = center_x;
                                        p.y = center_y;
                                        pts.Add(p);

                                        point4Class e = new point4Class();
                                        e.abutmentStaLeftUp = lUpMin;
                                        e.abutmentStaRightUp = rUpMax;
                                        e.abutmentStaLeftDn = lDnMin;
                                        e.abutmentStaRightDn = rDnMax;
                                        abutments.Add(e);
                                    }

                                    // Closed for every group number, including empty ones, so it
                                    // can be reopened for the next group.
                                    rsCulvert.Close();
                                }

                                // Same write pattern as the bridge rows, labelled "CulvertGrp #n".
                                i = 0;
                                foreach (Point2 each in pts)
                                {
                                    i++;
                                    point4Class pt4 = (point4Class)abutments[i - 1];

                                    rsMultiStruc.AddNew(missing, missing);
                                    rsMultiStruc.Fields["river"].Value = river;
                                    rsMultiStruc.Fields["reach"].Value = reach;
                                    rsMultiStruc.Fields["rs"].Value = rs1;
                                    rsMultiStruc.Fields["struc"].Value = strucid;
                                    rsMultiStruc.Fields["strucType"].Value = "CulvertGrp #" + i.ToString().Trim();
                                    rsMultiStruc.Fields["centerStaUp"].Value = each.x;
                                    rsMultiStruc.Fields["centerStaDn"].Value = each.y;
                                    rsMultiStruc.Fields["stalup"].Value = pt4.abutmentStaLeftUp;
                                    rsMultiStruc.Fields["starup"].Value = pt4.abutmentStaRightUp;
                                    rsMultiStruc.Fields["staldn"].Value = pt4.abutmentStaLeftDn;
                                    rsMultiStruc.Fields["stardn"].Value = pt4.abutmentStaRightDn;
                                    rsMultiStruc.UpdateBatch(AffectEnum.adAffectCurrent);
                                }
                            }
                        }
                        // Checked independently of the group test above, so one structure row can
                        // produce both group rows and multi-opening rows.
                        if (strucid == "MultiOpen")
                        {
                            ArrayList ptsU = new ArrayList();
                            ArrayList abutmentsU = new ArrayList();

                            sql = "Select * From deck Where river='" + river.Replace("'", "''") + "' And reach='" + reach.Replace("'", "''") + "' And rs=" + rs1 + " And (centerStaBridge is not Null And centerStaBridge <> '|')";
                            rsDeck.Open(sql, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                            if (!(rsDeck.EOF || rsDeck.BOF))
                            {
                                rsDeck.MoveFirst();

                                // Same parsing as the bridge-group branch. The results go to
                                // separate lists that are matched to multiOpen records below.
                                String[] bridgexy = ((String)rsDeck.Fields["centerStaBridge"].Value).Split('|');

                                xFields = bridgexy[0].Split(';');
                                yFields = bridgexy[1].Split(';');

                                String[] bridgeLocxy = ((String)rsDeck.Fields["abutmentBridge"].Value).Split('|');
                                xAbutFields = bridgeLocxy[0].Split(';');
                                yAbutFields = bridgeLocxy[1].Split(';');

                                // As before, the longer side drives the loop and the missing
                                // stations on the other side become -9999.
                                if (xFields.Length >= yFields.Length)
                                {
                                    i = 0;
                                    foreach (String eachx in xFields)
                                    {
                                        i++;
                                        center_x = Convert.ToSingle(eachx);
                                        rs_Parms = xAbutFields[i - 1].Split(',');
                                        lu_x = Convert.ToSingle(rs_Parms[0]);
                                        ru_x = Convert.ToSingle(rs_Parms[1]);
                                        if (i <= yFields.Length)
                                        {
                                            center_y = Convert.ToSingle(yFields[i - 1]);
                                            ls_Parms = yAbutFields[i - 1].Split(',');
                                            ld_x = Convert.ToSingle(ls_Parms[0]);
                                            rd_x = Convert.ToSingle(ls_Parms[1]);
                                        }
                                        else
                                        {
                                            center_y = -9999;
                                            ld_x = -9999;
                                            rd_x = -9999;
                                        }
                                        Point2 p = new Point2();
                                        p.x = center_x;
                                        p.y = center_y;
                                        ptsU.Add(p);

                                        point4Class e = new point4Class();

                                        e.abutmentStaLeftUp = lu_x;
                                        e.abutmentStaRightUp = ru_x;
                                        e.abutmentStaLeftDn = ld_x;
                                        e.abutmentStaRightDn = rd_x;
                                        abutmentsU.Add(e);
                                    }
                                }
                                else
                                {
                                    // Mirror branch for a longer downstream list.
                                    i = 0;
                                    foreach (String eachy in yFields)
                                    {
                                        i++;
                                        center_y = Convert.ToSingle(eachy);
                                        rs_Parms = yAbutFields[i - 1].Split(',');
                                        ld_x = Convert.ToSingle(rs_Parms[0]);
                                        rd_x = Convert.ToSingle(rs_Parms[1]);
                                        if (i <= xFields.Length)
                                        {
                                            center_x = Convert.ToSingle(xFields[i - 1]);
                                            ls_Parms = xAbutFields[i - 1].Split(',');
                                            lu_x = Convert.ToSingle(ls_Parms[0]);
                                            ru_x = Convert.ToSingle(ls_Parms[1]);
                                        }
                                        else
                                        {
                                            center_x = -9999;
                                            lu_x = -9999;
                                            ru_x = -9999;
                                        }
                                        Point2 p = new Point2();
                                        p.x = center_x;
                                        p.y = center_y;
                                        ptsU.Add(p);

                                        point4Class e = new point4Class();
                                        e.abutmentStaLeftUp = lu_x;
                                        e.abutmentStaRightUp = ru_x;
                                        e.abutmentStaLeftDn = ld_x;
                                        e.abutmentStaRightDn = rd_x;
                                        abutmentsU.Add(e);
                                    }
                                }
                            }
                            rsDeck.Close();

                            // Counts bridge-type openings so that the n-th bridge opening in
                            // multiOpen takes the n-th parsed deck entry.
                            int bridgeCount = 0;
                            // Ordering by group makes the bridge openings line up with the deck
                            // entries in a fixed order.
                            sql = "Select * From multiOpen Where river='" + river.Replace("'", "''") + "' And reach='" + reach.Replace("'", "''") + "' And rs=" + rs1 + " Order By [group]";
                            rsMultiOpen.Open(sql, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                            if (!(rsMultiOpen.EOF || rsMultiOpen.BOF))
                            {
                                rsMultiOpen.MoveFirst();
                                while (!(rsMultiOpen.EOF))
                                {
                                    float leftStagnUp = (float)rsMultiOpen.Fields["leftStagnUp"].Value;
                                    float rightStagnUp = (float)rsMultiOpen.Fields["rightStagnUp"].Value;
                                    float leftStagnDn = (float)rsMultiOpen.Fields["leftStagnDn"].Value;
                                    float rightStagnDn = (float)rsMultiOpen.Fields["leftStagnDn"].Value;
                                    // The opening's own abutment stations are the defaults. They
                                    // are replaced only when a bridge opening finds a matching
                                    // deck entry.
                                    lu_x = (float)rsMultiOpen.Fields["LAbutStU"].Value;
                                    ru_x = (float)rsMultiOpen.Fields["RAbutStU"].Value;
                                    ld_x = (float)rsMultiOpen.Fields["LAbutStD"].Value;
                                    rd_x = (float)rsMultiOpen.Fields["RAbutStD"].Value;
                                    openType = (String)rsMultiOpen.Fields["openType"].Value;

                                    // Centres start at -9999, so non-bridge openings, and bridge
                                    // openings without a deck entry, are written with -9999 centre
                                    // stations.
                                    center_x = -9999;
                                    center_y = -9999;
                                    // A substring match: any openType text containing "Bridge"
                                    // counts as a bridge opening.
                                    if (openType.Contains("Bridge"))
                                    {
                                        bridgeCount += 1;
                                        // Example: with three bridge openings but only two parsed
                                        // deck entries, the third keeps its multiOpen abutments
                                        // and gets -9999 centres.
                                        if (bridgeCount <= ptsU.Count)
                                        {
                                            Point2 eachU = (Point2)ptsU[bridgeCount - 1];
                                            point4Class pt4 = (point4Class)abutmentsU[bridgeCount - 1];

                                            center_x = eachU.x;
                                            center_y = eachU.y;
                                            lu_x = pt4.abutmentStaLeftUp;
                                            ru_x = pt4.abutmentStaRightUp;
                                            ld_x = pt4.abutmentStaLeftDn;
                                            rd_x = pt4.abutmentStaRightDn;
                                        }
                                    }

                                    rsMultiStruc.AddNew(missing, missing);
                                    rsMultiStruc.Fields["river"].Value = river;
                                    rsMultiStruc.Fields["reach"].Value = reach;
                                    rsMultiStruc.Fields["rs"].Value = rs1;
                                    rsMultiStruc.Fields["struc"].Value = strucid;
                                    // For multi-opening rows, strucType holds the opening type
                                    // text itself instead of a numbered group label.
                                    rsMultiStruc.Fields["strucType"].Value = openType;
                                    rsMultiStruc.Fields["centerStaUp"].Value = center_x;
                                    rsMultiStruc.Fields["centerStaDn"].Value = center_y;
                                    rsMultiStruc.Fields["stalup"].Value = lu_x;
                                    rsMultiStruc.Fields["starup"].Value = ru_x;
                                    rsMultiStruc.Fields["staldn"].Value = ld_x;
                                    rsMultiStruc.Fields["stardn"].Value = rd_x;
                                    rsMultiStruc.UpdateBatch(AffectEnum.adAffectCurrent);

                                    rsMultiOpen.MoveNext();
                                }
                            }
                            // Closed whether or not rows were found, so it can be reopened for the
                            // next MultiOpen structure.
                            rsMultiOpen.Close();
                        }
                        rsStructure.MoveNext();
                    }
                }
                // Both recordsets are closed only on success. After an exception they are left as
                // they are and the method returns false.
                rsStructure.Close();
                rsMultiStruc.Close();

                return true;
            }
            catch (Exception g)
            {
                Program.writeToErrorLog(g.Message, g.StackTrace, "createMultipleStructureTable()");
                return false;
            }
        }

        /// <summary>
        /// Returns how many bridge centre entries the first matching deck row lists for the given
        /// river, reach and rs, taking the larger of the upstream and downstream counts. For
        /// example, "10;50|12" gives 2. It returns 0 when no row matches or when anything throws.
        /// </summary>
        private static int getBridgeWithinCulvert(ADODB.Connection mCon, string river, string reach, float rs)
        {
            try
            {
                ADODB.Recordset rsDeck = new ADODB.RecordsetClass();

                String sql = "";

                String[] xFields, yFields;

                int num_pts = 0;

                // Null river or reach values are replaced with empty strings before the quotes are
                // doubled, so Replace is never called on null.
                sql = "Select * From deck Where river='" + (river ?? "").Replace("'", "''") + "' And reach='" + (reach ?? "").Replace("'", "''") + "' And rs=" + rs + " And (centerStaBridge is not Null And centerStaBridge <> '|')";
                rsDeck.Open(sql, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                if (!(rsDeck.EOF || rsDeck.BOF))
                {
                    rsDeck.MoveFirst();

                    // Splitting an empty side still yields one element, so a string such as "|5"
                    // counts as 1 on each side and returns 1.
                    String[] bridgexy = ((String)rsDeck.Fields["centerStaBridge"].Value).Split('|');

                    xFields = bridgexy[0].Split(';');
                    yFields = bridgexy[1].Split(';');

                    // The larger count is used, matching the way the parsing loops in
                    // createMultipleStructureTable produce one point per entry of the longer side.
                    if (xFields.Length >= yFields.Length)
                    {
                        num_pts = xFields.Length;
                    }
                    else
                    {
                        num_pts = yFields.Length;
                    }
                }
                // Closed on the no-match path too, after which num_pts is still 0.
                rsDeck.Close();

                return num_pts;
            }
            catch (Exception g)
            {
                // The failure is logged with this method's name, and 0 is returned, which is the
                // same as "no bridge entries".
                Program.writeToErrorLog(g.Message, g.StackTrace, "getBridgeWithinCulvert()");
                return 0;
            }
        }               
    }
}
