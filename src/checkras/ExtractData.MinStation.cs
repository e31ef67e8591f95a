/*
 * Computes a center station for each cross-section row in the CS table that has a structure label,
 * and writes it back through ADODB recordsets opened with batch-optimistic locking. For a bridge
 * it takes the midpoint of the lowest ground points in gr between the bank stations. For a culvert
 * it copies the upstream or downstream centerline station from the culvert table. For a
 * multiple-opening structure it sets up and down centers for each opening, and for bridge openings
 * it refines them with the same lowest-ground search. Any exception is logged and turned into a
 * false return.
 */
using ADODB;
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Diagnostics;
using System.Data.OleDb;

namespace checkras
{
    static partial class ExtractData
    {
         /// <summary>
         /// Returns true after all labelled CS rows have been visited. Returns false if any step
         /// throws; rows already sent with UpdateBatch before the exception are not rolled back
         /// here.
         /// </summary>
         static private bool computeMinStation(ADODB.Connection mCon)
        {
            try
            {
                // rs walks the CS rows and stays open for the whole loop. The other three
                // recordsets are reopened for each query, so each Open below is paired with a
                // Close before the same object is opened again.
                ADODB.Recordset rs = new ADODB.Recordset();
                ADODB.Recordset rs02 = new ADODB.Recordset();
                ADODB.Recordset rsC = new ADODB.Recordset();
                ADODB.Recordset rsM = new ADODB.Recordset();

                // Only rows with a non-null structure label are visited; all other cross sections
                // keep their stored center station.
                string what = "Select * From CS Where struc is not Null";

                // With batch-optimistic locking, edits stay local until UpdateBatch, which is
                // called after each field assignment.
                rs.Open(what, mCon, ADODB.CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                // MoveFirst runs only when there are rows; on an empty result EOF is already true
                // and the loop is skipped.
                if (rs.BOF == false && rs.EOF == false) { rs.MoveFirst(); }
                while (rs.EOF == false)
                {
                    string river = System.Convert.ToString(rs.Fields["river"].Value);
                    string reach = System.Convert.ToString(rs.Fields["reach"].Value);
                    Single rsValue = System.Convert.ToSingle(rs.Fields["rs"].Value);
                    string struc = System.Convert.ToString(rs.Fields["struc"].Value);
                    Single bankStaL = System.Convert.ToSingle(rs.Fields["bankStaL"].Value);
                    Single bankStaR = System.Convert.ToSingle(rs.Fields["bankStaR"].Value);
                    // -9999 marks "not found"; later tests compare against it exactly, so it must
                    // stay the same literal throughout.
                    Single minElev = -9999, centerStation = -9999;

                    // The labels are matched by substring in this order, so a label containing
                    // "Bridge" takes this branch even if it also contains "Culvert" or
                    // "MultiOpen".
                    if (struc.IndexOf("Bridge") != -1)
                    {
                        // Finds the lowest ground elevation for this structure between the left
                        // and right bank stations, with both ends included.
                        what = "Select min(elevation) as minElev From gr WHERE river='" + quoteSql(river) + "' And REACH='" + quoteSql(reach) + "' And rs=" + rsValue + " And struc='" + quoteSql(struc) + "' And (station >=" + bankStaL + " And station <=" + bankStaR + ")";
                        rs02.Open(what, mCon, ADODB.CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                        if (rs02.BOF == false && rs02.EOF == false)
                        {
                            rs02.MoveFirst();
                            // An aggregate over no rows still returns one row holding NULL, so
                            // this check is what keeps minElev at the sentinel.
                            if (rs02.Fields["minElev"].Value != System.DBNull.Value)
                            {
                                minElev = System.Convert.ToSingle(rs02.Fields["minElev"].Value);
                            }
                        }
                        rs02.Close();

                        if (minElev != -9999)
                        {
                            // Selects every station whose elevation is within 0.001 of the
                            // minimum, so a flat bottom spread over several points is measured by
                            // its full width rather than by one point.
                            what = "Select min(station) as minSta, max(station) as maxSta From gr WHERE river='" + quoteSql(river) + "' And REACH='" + quoteSql(reach) + "' And rs=" + rsValue + " And struc='" + quoteSql(struc) + "' And (station >=" + bankStaL + " And station <=" + bankStaR + " And elevation < " + (minElev + 0.001f) + ")";
                            rs02.Open(what, mCon, ADODB.CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                            if (rs02.BOF == false && rs02.EOF == false)
                            {
                                rs02.MoveFirst();
                                // The center is the midpoint of that low span. For example, a
                                // minimum of 100.0 at stations 40 and 60 gives 50; a single lowest
                                // point gives that point's own station.
                                centerStation = (System.Convert.ToSingle(rs02.Fields["minSta"].Value) + System.Convert.ToSingle(rs02.Fields["maxSta"].Value)) / 2f;
                                rs.Fields["centerSta"].Value = centerStation;
                                // Commits only the current CS row.
                                rs.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                            }
                            rs02.Close();
                        }
                    }

                    else if (struc.IndexOf("Culvert") != -1)
                    {
                        // The culvert row is matched by river, reach and rs, and only the first
                        // matching row is read.
                        what = "Select * From culvert WHERE river='" + quoteSql(river) + "' And REACH='" + quoteSql(reach) + "' And rs=" + rsValue;
                        rsC.Open(what, mCon, ADODB.CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                        if (rsC.BOF == false && rsC.EOF == false)
                        {
                            rsC.MoveFirst();
                            Single x = System.Convert.ToSingle(rsC.Fields["upstreamCenterlineStation"].Value);
                            Single y = System.Convert.ToSingle(rsC.Fields["dnstreamCenterlineStation"].Value);
                            centerStation = -9999;
                            // Only the exact label "Culvert-UP" uses the upstream centerline;
                            // every other culvert label uses the downstream one.
                            if (struc == "Culvert-UP")
                            { centerStation = x; }
                            else { centerStation = y; }

                            rs.Fields["centerSta"].Value = centerStation;
                            rs.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                        }
                        rsC.Close();
                    }

                    else if (struc.IndexOf("MultiOpen") != -1)
                    {
                        // Every opening stored for this section is visited, and each result is
                        // written to that opening's own multiopen row, not to the CS row.
                        what = "Select * From multiopen WHERE river='" + quoteSql(river) + "' And REACH='" + quoteSql(reach) + "' And rs=" + rsValue;
                        rsM.Open(what, mCon, ADODB.CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                        if (rsM.BOF == false && rsM.EOF == false)
                        {
                            rsM.MoveFirst();
                            while (rsM.EOF == false)
                            {
                                string openType = System.Convert.ToString(rsM.Fields["openType"].Value);
                                Single leftStagnUp = System.Convert.ToSingle(rsM.Fields["leftStagnUp"].Value);
                                Single rightStagnUp = System.Convert.ToSingle(rsM.Fields["rightStagnUp"].Value);
                                Single leftStagnDn = System.Convert.ToSingle(rsM.Fields["leftStagnDn"].Value);
                                Single rightStagnDn = System.Convert.ToSingle(rsM.Fields["rightStagnDn"].Value);

                                // The default centers are the midpoints of the stagnation limits.
                                // For example, left 10 and right 30 give 20.
                                Single x = (leftStagnUp + rightStagnUp) / 2f;
                                Single y = (leftStagnDn + rightStagnDn) / 2f;

                                rsM.Fields["centerSta-up"].Value = x;
                                rsM.Fields["centerSta-dn"].Value = y;
                                // The defaults are committed first, so an opening whose later
                                // search finds no ground points keeps these midpoints.
                                rsM.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);


                                // Bridge openings refine the up and down centers separately, each
                                // within its own stagnation limits. The gr filter here uses river,
                                // reach, rs and station only.
                                if (openType.IndexOf("Bridge") != -1)
                                {
                                    // Resetting the sentinels keeps values from a previous opening
                                    // from passing the != -9999 test.
                                    minElev = -9999;
                                    centerStation = -9999;
                                    what = "Select min(elevation) as minElev From gr WHERE river='" + quoteSql(river) + "' And REACH='" + quoteSql(reach) + "' And rs=" + rsValue + " And (station >=" + leftStagnUp + " And station <=" + rightStagnUp + ")";
                                    rs02.Open(what, mCon, ADODB.CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                                    if (rs02.BOF == false && rs02.EOF == false)
                                    {
                                        rs02.MoveFirst();
                                        if (rs02.Fields["minElev"].Value != System.DBNull.Value)
                                        {
                                            minElev = System.Convert.ToSingle(rs02.Fields["minElev"].Value);
                                        }
                                    }
                                    rs02.Close();

                                    if (minElev != -9999)
                                    {
                                        // Uses the same 0.001 tolerance as the single-bridge case,
                                        // so a flat low span is centered rather than pinned to one
                                        // point.
                                        what = "Select min(station) as minSta, max(station) as maxSta From gr WHERE river='" + quoteSql(river) + "' And REACH='" + quoteSql(reach) + "' And rs=" + rsValue + " And (station >=" + leftStagnUp + " And station <=" + rightStagnUp + " And elevation < " + (minElev + 0.001f) + ")";
                                        rs02.Open(what, mCon, ADODB.CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                                        if (rs02.BOF == false && rs02.EOF == false)
                                        {
                                            rs02.MoveFirst();
                                            centerStation = (System.Convert.ToSingle(rs02.Fields["minSta"].Value) + System.Convert.ToSingle(rs02.Fields["maxSta"].Value)) / 2f;

                                            // Replaces the default upstream midpoint and stores
                                            // the minimum elevation that was found.
                                            rsM.Fields["centerSta-up"].Value = centerStation;
                                            rsM.Fields["minElv-up"].Value = minElev;
                                            rsM.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);

                                        }
                                        rs02.Close();
                                    }


                                    // Reset again so that the upstream result cannot stand in for
                                    // a missing downstream minimum.
                                    minElev = -9999;
                                    centerStation = -9999;
                                    what = "Select min(elevation) as minElev From gr WHERE river='" + quoteSql(river) + "' And REACH='" + quoteSql(reach) + "' And rs=" + rsValue + " And (station >=" + leftStagnDn + " And station <=" + rightStagnDn + ")";
                                    rs02.Open(what, mCon, ADODB.CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                                    if (rs02.BOF == false && rs02.EOF == false)
                                    {
                                        rs02.MoveFirst();
                                        if (rs02.Fields["minElev"].Value != System.DBNull.Value)
                                        {
                                            minElev = System.Convert.ToSingle(rs02.Fields["minElev"].Value);
                                        }
                                    }
                                    rs02.Close();

                                    if (minElev != -9999)
                                    {
                                        what = "Select min(station) as minSta, max(station) as maxSta From gr WHERE river='" + quoteSql(river) + "' And REACH='" + quoteSql(reach) + "' And rs=" + rsValue + " And (station >=" + leftStagnDn + " And station <=" + rightStagnDn + " And elevation < " + (minElev + 0.001f) + ")";
                                        rs02.Open(what, mCon, ADODB.CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                                        if (rs02.BOF == false && rs02.EOF == false)
                                        {
                                            rs02.MoveFirst();
                                            centerStation = (System.Convert.ToSingle(rs02.Fields["minSta"].Value) + System.Convert.ToSingle(rs02.Fields["maxSta"].Value)) / 2f;

                                            // Replaces the default downstream midpoint and stores
                                            // its minimum elevation.
                                            rsM.Fields["centerSta-dn"].Value = centerStation;
                                            rsM.Fields["minElv-dn"].Value = minElev;
                                            rsM.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);

                                        }
                                        rs02.Close();
                                    }
                                }
                                else if (openType.IndexOf("Culv") != -1)
                                {
                                    // Culvert openings keep the stagnation midpoints computed
                                    // above. Opening types that match neither branch also keep the
                                    // midpoints written earlier.
                                    rsM.Fields["centerSta-up"].Value = x;
                                    rsM.Fields["centerSta-dn"].Value = y;
                                    rsM.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                                }

                                // Advances through the openings; the CS cursor advances separately
                                // below, once all openings are done.
                                rsM.MoveNext();
                            }
                        }
                        rsM.Close();
                    }


                    rs.MoveNext();
                }

                // Only rs is still open at this point; the helper recordsets were closed inside
                // their branches.
                rs.Close();
                rs = null;
                rs02 = null;
                rsC = null;
                rsM = null;
                return true;
            }
            catch (Exception ex)
            {
                // Logs the message and stack trace together with the method name. The false return
                // is the only failure signal the caller gets.
                Program.writeToErrorLog(ex.Message, ex.StackTrace, "computeMinStation()");
                return false;
            }

        }
    }
}
