/*
 * Fills the four ineffective-flow station columns of the multipleStruc rows from the ineffective
 * areas on the sections bounding each structure. Each row of tmp that has a structure is matched
 * to its upstream section (secno 3) and downstream section (secno 2) through either the
 * secnostruc1/secno_1 or the secnostruc2/secno_2 columns, chosen by the parity of oddeven. The
 * inEff station pairs of those two sections are loaded into lists. For each multipleStruc row at
 * the structure, the nearest ineffective stations on either side of the upstream and downstream
 * centre stations are picked and written back with a batch update. The value -9999 marks "not
 * found" throughout, and any exception is logged and turned into a false return.
 */
using System.Collections;
using System;
using ADODB;

namespace checkras
{
	internal static partial class ExtractData
	{


        /// <summary>
        /// Compute the ineffective flow extents for multiple structures from the sections upstream and downstream of each structure
        /// </summary>
        /// <param name="mCon">Open database connection</param>
        /// <returns>True on success, false when an error was logged</returns>
        private static bool computeIneffForMultipleStruc(ADODB.Connection mCon)
        {
            try
            {
                // Each of the four recordsets is reused: rs walks the structure rows, rs1 finds
                // the bounding sections, rs2 is reopened for the upstream and then the downstream
                // inEff rows, and rs3 edits multipleStruc, so each must be closed before it is
                // reopened.
                ADODB.Recordset rs = new ADODB.Recordset(), rs1 = new ADODB.Recordset(), rs2 = new ADODB.Recordset(), rs3 = new ADODB.Recordset();
                string sSQL = "", river = "", reach = "";
                float rsValue = (float)-9999;
                int oddeven;
                float culvertGroup = (float)-9999, bridgeGroup = (float)-9999;
                float rsUp = (float)-9999, rsDn = (float)-9999, staL = (float)-9999, staR = (float)-9999;
                float stepDistance = (float)-9999;
                ArrayList inEffList_Up = new ArrayList();
                ArrayList inEffList_Dn = new ArrayList();
                Point2 p2 = new Point2();

                sSQL = "Select * From tmp Where [struc] Is not Null Order By oddeven";
                rs.Open(sSQL, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                if (!rs.BOF && !rs.EOF)
                {
                    rs.MoveFirst();
                    while (!rs.EOF)
                    {
                        // Single quotes are doubled so the river and reach names can be embedded
                        // in the SQL string literals built below.
                        river = Convert.ToString(rs.Fields["river"].Value).Replace("'", "''");
                        reach = Convert.ToString(rs.Fields["reach"].Value).Replace("'", "''");
                        rsValue = Convert.ToSingle(rs.Fields["rs"].Value);
                        string struc = Convert.ToString(rs.Fields["struc"].Value);
                        // Only the parity is kept, for example an oddeven of 5 becomes 1 and
                        // selects the secnostruc1/secno_1 columns, while 4 becomes 0 and selects
                        // secnostruc2/secno_2.
                        oddeven = Convert.ToInt32(rs.Fields["oddeven"].Value) % 2;

                        // The (short) casts need the fields to hold boxed Int16 values; any other
                        // type throws, and the catch block turns that into a false return.
                        if (!(rs.Fields["bridge_group"].Value == System.DBNull.Value)) bridgeGroup = (short)rs.Fields["bridge_group"].Value;
                        if (!(rs.Fields["culvert_group"].Value == System.DBNull.Value)) culvertGroup = (short)rs.Fields["culvert_group"].Value;

                        // Reset for every structure, so sections found for the previous structure
                        // cannot carry over; if none are found, the inEff queries filter on rs =
                        // -9999.
                        rsUp = (float)-9999;
                        rsDn = (float)-9999;
                        if (oddeven == 0)
                        {
                            sSQL = "Select * from tmp Where [river]='" + river + "' AND [reach]='" + reach + "' AND [secnostruc2]=" + rsValue + " AND ([secno_2] = 3 OR [secno_2] = 2) AND [STRUC] Is Null";
                        }
                        else
                        {
                            sSQL = "Select * from tmp Where [river]='" + river + "' AND [reach]='" + reach + "' AND [secnostruc1]=" + rsValue + " AND ([secno_1] = 3 OR [secno_1] = 2) AND [STRUC] Is Null";
                        }
                        rs1.Open(sSQL, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);

                        if (!rs1.BOF && !rs1.EOF)
                        {
                            rs1.MoveFirst();
                            // When several rows share the same secno value, the last one read
                            // wins.
                            while (!rs1.EOF)
                            {
                                if (oddeven == 0)
                                {
                                    if (Convert.ToInt32(rs1.Fields["secno_2"].Value) == 3)
                                    {
                                        rsUp = Convert.ToSingle(rs1.Fields["rs"].Value);
                                    }
                                    else if (Convert.ToInt32(rs1.Fields["secno_2"].Value) == 2)
                                    {
                                        rsDn = Convert.ToSingle(rs1.Fields["rs"].Value);
                                    }
                                }
                                else
                                {
                                    if (Convert.ToInt32(rs1.Fields["secno_1"].Value) == 3)
                                    {
                                        rsUp = Convert.ToSingle(rs1.Fields["rs"].Value);
                                    }
                                    else if (Convert.ToInt32(rs1.Fields["secno_1"].Value) == 2)
                                    {
                                        rsDn = Convert.ToSingle(rs1.Fields["rs"].Value);
                                    }
                                }

                                rs1.MoveNext();
                            }
                        }
                        rs1.Close();

                        // New lists per structure, so ineffective areas from the previous
                        // structure are not mixed in.
                        inEffList_Up = new ArrayList();
                        inEffList_Dn = new ArrayList();
                        sSQL = "Select * From inEff Where river='" + river + "' And Reach='" + reach + "' And rs=" + rsUp;
                        rs2.Open(sSQL, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                        if (!rs2.BOF && !rs2.EOF)
                        {
                            rs2.MoveFirst();
                            while (!rs2.EOF)
                            {
                                staL = Convert.ToSingle(rs2.Fields["staL"].Value);
                                staR = Convert.ToSingle(rs2.Fields["staR"].Value);
                                p2 = new Point2();
                                p2.x = staL;
                                p2.y = staR;

                                inEffList_Up.Add(p2);
                                rs2.MoveNext();
                            }
                        }
                        rs2.Close();
            
                        sSQL = "Select * From inEff Where river='" + river + "' And Reach='" + reach + "' And rs=" + rsDn;
                        rs2.Open(sSQL, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                        if (!rs2.BOF && !rs2.EOF)
                        {
                            rs2.MoveFirst();
                            while (!rs2.EOF)
                            {
                                staL = Convert.ToSingle(rs2.Fields["staL"].Value);
                                staR = Convert.ToSingle(rs2.Fields["staR"].Value);
                                p2 = new Point2();
                                p2.x = staL;
                                p2.y = staR;

                                inEffList_Dn.Add(p2);
                                rs2.MoveNext();
                            }
                        }
                        rs2.Close();

                        // When neither bounding section has ineffective areas, the multipleStruc
                        // rows of this structure are left unchanged.
                        if (inEffList_Up.Count > 0 || inEffList_Dn.Count > 0)
                        {
                            sSQL = "Select * From multipleStruc Where river='" + river + "' And Reach='" + reach + "' And rs=" + rsValue;
                            rs3.Open(sSQL, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                            if (!rs3.BOF && !rs3.EOF)
                            {
                                rs3.MoveFirst();
                                while (!rs3.EOF)
                                {
                                    float centerStaUp = -9999, centerStaDn = -9999;
                                    float inEffStaL_Up = -9999, inEffStaR_Up = -9999;
                                    float inEffStaL_Dn = -9999, inEffStaR_Dn = -9999;

                                    // The (float) casts need the fields to hold boxed Single
                                    // values; a Double would throw, and that is also handled by
                                    // the catch block.
                                    if (!(rs3.Fields["centerStaUp"].Value == System.DBNull.Value)) centerStaUp = (float)rs3.Fields["centerStaUp"].Value;
                                    if (!(rs3.Fields["centerStaDn"].Value == System.DBNull.Value)) centerStaDn = (float)rs3.Fields["centerStaDn"].Value;

                                    // Searches the upstream left stations at or right of the
                                    // centre for the closest one, which becomes the right limit.
                                    // With centre 100 and pairs (120,150) then (105,130), 120 is
                                    // taken at distance 20, then 105 replaces it at distance 5.
                                    // Because the test is <=, a tie goes to the later pair.
                                    // Starting at 9999 ignores stations more than 9999 from the
                                    // centre.
                                    stepDistance = 9999;
                                    foreach (Point2 pt in inEffList_Up)
                                    {
                                        staL = pt.x;
                                        staR = pt.y;

                                        if (staL != -9999 && centerStaUp != -9999 && Math.Abs(staL - centerStaUp) <= stepDistance && staL >= centerStaUp)
                                        {
                                            stepDistance = Math.Abs(staL - centerStaUp);
                                            inEffStaR_Up = staL;
                                        }
                                    }
                                    // Mirror search: upstream right stations at or left of the
                                    // centre give the left limit, so pairs (0,80) and (10,95) with
                                    // centre 100 yield 95.
                                    stepDistance = 9999;
                                    foreach (Point2 pt in inEffList_Up)
                                    {
                                        staL = pt.x;
                                        staR = pt.y;

                                        if (staR != -9999 && centerStaUp != -9999 && Math.Abs(staR - centerStaUp) <= stepDistance && staR <= centerStaUp)
                                        {
                                            stepDistance = Math.Abs(staR - centerStaUp);
                                            inEffStaL_Up = staR;
                                        }
                                    }

                                    // Same two searches repeated for the downstream section around
                                    // centerStaDn.
                                    stepDistance = 9999;
                                    foreach (Point2 pt in inEffList_Dn)
                                    {
                                        staL = pt.x;
                                        staR = pt.y;

                                        if (staL != -9999 && centerStaDn != -9999 && Math.Abs(staL - centerStaDn) <= stepDistance && staL >= centerStaDn)
                                        {
                                            stepDistance = Math.Abs(staL - centerStaDn);
                                            inEffStaR_Dn = staL;
                                        }
                                    }
                                    stepDistance = 9999;
                                    foreach (Point2 pt in inEffList_Dn)
                                    {
                                        staL = pt.x;
                                        staR = pt.y;

                                        if (staR != -9999 && centerStaDn != -9999 && Math.Abs(staR - centerStaDn) <= stepDistance && staR <= centerStaDn)
                                        {
                                            stepDistance = Math.Abs(staR - centerStaDn);
                                            inEffStaL_Dn = staR;
                                        }
                                    }

                                    // All four values are written even when a search found
                                    // nothing, so a row without a match gets -9999 over whatever
                                    // it held before.
                                    rs3.Fields["inEffStaL_Up"].Value = inEffStaL_Up;
                                    rs3.Fields["inEffStaR_Up"].Value = inEffStaR_Up;
                                    rs3.Fields["inEffStaL_Dn"].Value = inEffStaL_Dn;
                                    rs3.Fields["inEffStaR_Dn"].Value = inEffStaR_Dn;
                                    // With adAffectCurrent only the row under the cursor is sent
                                    // to the database before moving on.
                                    rs3.UpdateBatch(AffectEnum.adAffectCurrent);
                                    rs3.MoveNext();
                                }
                            }
                            rs3.Close();
                        }

                        // Advances to the next structure row only after its multipleStruc rows
                        // have been updated, because the lists and rsUp/rsDn are rebuilt for each
                        // structure.
                        rs.MoveNext();
                    }
                }
                rs.Close();
                return true;
            }
            catch (Exception ex)
            {
                // Recordsets left open by the failing step are not closed on this path; the error
                // is logged and false is returned to the caller.
                Program.writeToErrorLog(ex.Message, ex.StackTrace, "computeIneff()");
                return false;
            }
        }
    }
}
