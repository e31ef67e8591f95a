/*
 * Rebuilds the nt and vnt tables from the mann and verticalNValue tables. The n values are laid
 * out as rows of left-overbank, channel and right-overbank values per cross section, with bank
 * stations and the exp/contr coefficients joined in from cs. Each method empties its output and
 * staging tables, fills staging with INSERT…SELECT, then walks it sorted, buffering (station, n)
 * points until the river/reach/RS/struc key changes. Each buffer is split at the bank stations
 * into three lists written side by side. A second pass fills section numbers from tmp and, unless
 * profileNA is empty, coefficients from hecrasOutput.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using System.Windows.Forms;
using ADODB;
using System.Windows;

namespace checkras {
    static partial class ExtractData {
        /// <summary>
        /// Profile name matched against hecrasOutput.profile in the second pass of both methods.
        /// Only an empty string skips that lookup; a null value passes the != "" test, and the
        /// query then uses an empty profile through the ?? operator.
        /// </summary>
        public static string profileNA { get; set; }
        /// <summary>
        /// Fills nt from nt1 in two passes over one connection: the first writes one nt row per
        /// list position of each grouped section, the second updates those rows in place. Returns
        /// true only after both passes finish; any exception is logged and gives false. Rows
        /// already added to nt stay, since each one is written by its own UpdateBatch call.
        /// </summary>
        private static bool createNTtable(Connection mCon) {
            try {
                // rs reads nt1 and rsMain appends to and then updates nt. rs1 reads tmp and
                // rsMain2 reads hecrasOutput, and both are reopened for every nt row in the second
                // pass.
                Recordset rsMain = new Recordset();
                Recordset rsMain2 = new Recordset();
                Recordset rs = new Recordset();
                Recordset rs1 = new Recordset();
                // o only receives the affected-record count from Execute and is never read; r is
                // Type.Missing, passed for both optional arguments of AddNew.
                object o; object r = Type.Missing;
 
                string sqlStr = "";
                string river_s = "";
                string reach_s = "";
                // -9999 is used throughout as the marker for "no value read yet", and it is tested
                // by exact float comparison.
                float  rs_f = -9999;

                // Both tables are emptied first so each run starts from scratch; nt1 is only a
                // staging table for the sorted walk below.
                mCon.Execute("Delete * From nt",out o, 0);
                mCon.Execute("Delete * From nt1",out o, 0);

                // First staging insert takes only mann rows whose manning value is nonzero. The
                // LEFT JOIN keeps rows with no matching cs row, whose bank stations, exp and contr
                // then come through as null.
                sqlStr = "INSERT INTO nt1 ([river],[reach],[Rs],[struc],[mann],[station],[stalob],[starob],[exp],[cntr],[order]) SELECT mann.RIVER,mann.REACH,mann.RS,mann.STRUC,mann.manning,mann.station,cs.bankstal,cs.bankstar,cs.exp,cs.contr,mann.order FROM mann LEFT JOIN cs ON mann.River = cs.River AND mann.REACH = cs.REACH AND mann.RS = cs.RS AND mann.struc=cs.struc Where mann.manning  <> 0";
                mCon.Execute(sqlStr,out o, 0);
                // Second insert appends every verticalNValue row, using verticalSta as the station
                // and the ID as order, joined to cs on the same four columns.
                sqlStr = "INSERT INTO nt1 ([river],[reach],[Rs],[struc],[mann],[station],[stalob],[starob],[exp],[cntr],[order]) SELECT verticalNValue.RIVER,verticalNValue.REACH,verticalNValue.RS,verticalNValue.STRUC,verticalNValue.verticalNValue,verticalSta,cs.bankstal,cs.bankstar,cs.exp,cs.contr,verticalNValue.ID FROM verticalNValue LEFT JOIN cs ON verticalNValue.River = cs.River AND verticalNValue.REACH = cs.REACH AND verticalNValue.RS = cs.RS AND verticalNValue.struc=cs.struc";
                mCon.Execute(sqlStr, out o, 0);


                // The grouping below depends on this sort: rows with one river/reach/RS/struc key
                // must be adjacent, and stations must ascend inside a group. Points are assigned
                // to banks in this order, and the value carried across a bank comes from the point
                // before it.
                sqlStr = "Select *  From nt1 Order By river,reach,rs desc,struc DESC,station";
                // A dynamic cursor lets the recordset be walked twice, once to count and once to
                // process, by returning with MoveFirst.
                rs.Open(sqlStr, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);

                sqlStr = "Select *  From nt";
                rsMain.Open(sqlStr, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);


                // EOF and BOF both true means nt1 is empty; then nothing is written, and the
                // second pass finds nt empty as well.
                if (rs.EOF == false && rs.BOF == false)
                {
                    // pnts buffers the current group's points, with x as the station and y as the
                    // n value. pnts_l, pnts_c and pnts_r receive the n values split at the left
                    // and right bank stations.
                    Point2 pnt = new Point2();
                    ArrayList pnts = new ArrayList();
                    ArrayList pnts_l = new ArrayList();
                    ArrayList pnts_c = new ArrayList();
                    ArrayList pnts_r = new ArrayList();
                    
                    float mann_f = -9999;
                    float rs_f_p = -9999;
                    string struc_s = "";
                    string struc_s_p = "";
                    // hash is the group key of the current row and hash_p that of the previous
                    // row. rs_f_p and struc_s_p keep the previous row's RS and struc for writing a
                    // flushed group.
                    string hash = "";
                    string hash_p = "";
                    int i = 0;
                    int ii = 0;
                    float station_f = -9999;
                    float lob_f = -9999;
                    float rob_f = -9999;
                    float exp_f = -9999;
                    float cntr_f = -9999;
                    int cnt = 0;
                    float nLeft_f = -9999;
                    float nMid_f = -9999;
                    float nRight_f = -9999;
                    int ic = 0;
                    

                    river_s = "";
                    reach_s = "";
                    rs_f = -9999;
                    station_f = -9999;
                    mann_f = -9999;
                    lob_f = -9999;
                    rob_f = -9999;
                    exp_f = -9999;
                    cntr_f = -9999;
                    cnt = 0;

                    // The counting pass sets cnt to the number of rows so the main loop can
                    // recognise its last row. There it flushes the final group, which no later key
                    // change would trigger.
                    rs.MoveFirst();
                    while (rs.EOF == false)
                    {
                        cnt += 1;
                        rs.MoveNext();
                    }

                    
                    struc_s = "";

                    station_f = -9999;
                    mann_f = -9999;
                    lob_f = -9999;
                    rob_f = -9999;
                    exp_f = -9999;
                    cntr_f = -9999;
                    i = 0;
                    rs.MoveFirst();
                    while (rs.EOF == false)
                    {
                        i += 1;

                        // Convert.ToSingle throws on a null RS, which ends the method through the
                        // catch block.
                        river_s = Convert.ToString(rs.Fields["river"].Value);
                        reach_s = Convert.ToString(rs.Fields["reach"].Value);
                        rs_f = Convert.ToSingle(rs.Fields["rs"].Value);

                        
                        // A null struc becomes an empty string so that keys of sections without a
                        // structure compare equal.
                        if (rs.Fields["struc"].Value != System.DBNull.Value)
                        {
                            struc_s = Convert.ToString(rs.Fields["struc"].Value);
                        }
                        else
                        {
                            struc_s = "";
                        }

                        // Example key: river "A", reach "B", RS 1200.5 and no struc give
                        // "A=B=1200.5=". RS is formatted by float.ToString under the current
                        // culture. Splitting on '=' later recovers river and reach only when they
                        // contain no '='.
                        hash = river_s + "=" + reach_s + "=" + rs_f.ToString() + "=" + struc_s;

                        // A key change after the first row flushes the buffered group. This runs
                        // before the current row's fields are read below, so lob_f, rob_f, exp_f
                        // and cntr_f still hold the previous group's values. Reading the fields
                        // first would pair the old points with the new section's banks.
                        if (i > 1 && hash_p != hash)
                        {
                            
                            pnts_l = new ArrayList();
                            pnts_c = new ArrayList();
                            pnts_r = new ArrayList();

                            if (pnts.Count > 0)
                            {
                                foreach (Point2 pnt1 in pnts)
                                {
                                    
                                    // Left overbank: stations strictly below the left bank
                                    // station.
                                    if(pnt1.x < lob_f)
                                    {
                                        pnts_l.Add(pnt1.y);
                                    }

                                    // Channel: from the left bank inclusive to the right bank
                                    // exclusive. When the first channel point is not exactly at
                                    // the left bank, the last left value is copied in first, so
                                    // the list starts with the value in force at the bank. With no
                                    // left point, that index throws and the method returns false.
                                    if(pnt1.x >= lob_f && pnt1.x < rob_f)
                                    {
                                        if(pnts_c.Count == 0)
                                        {
                                            if(pnt1.x != lob_f)
                                            {
                                                pnts_c.Add(pnts_l[pnts_l.Count - 1]);
                                            }
                                           

                                        }
                                       
                                            pnts_c.Add(pnt1.y);

                                        


                                    }


                                   
                                    // Right overbank: from the right bank on, and only once a
                                    // channel value exists; right points met before any channel
                                    // value are dropped. A first right point beyond the bank gets
                                    // the last channel value copied in first. Example: lob 100,
                                    // rob 300 and points
                                    // (0,.05),(50,.06),(150,.035),(250,.04),(350,.07) give left
                                    // [.05,.06], channel [.06,.035,.04] and right [.04,.07].
                                    if (pnt1.x >= rob_f)
                                    {
                                        if(pnts_c.Count>0)
                                        {
                                            if (pnts_r.Count == 0)
                                            {
                                                if(pnt1.x > rob_f)
                                                {
                                                    pnts_r.Add(pnts_c[pnts_c.Count - 1]);
                                                }



                                            }
                                           
                                                pnts_r.Add(pnt1.y);
                                           
                                        }

                                        
                                       
                                    }

                                    
                                }
                            }

                            // ii becomes the length of the longest list; one of the three tests
                            // always holds, so ii is always set, and it is 0 when all lists are
                            // empty. In the example the lengths 2, 3 and 2 give ii = 3.
                            ii = -9999;
                            if (pnts_l.Count >= pnts_c.Count && pnts_l.Count >= pnts_r.Count)
                            {
                                ii = pnts_l.Count;
                            }
                            else if(pnts_c.Count >= pnts_l.Count && pnts_c.Count >= pnts_r.Count)
                            {
                                ii = pnts_c.Count;
                            }
                            else if (pnts_r.Count >= pnts_l.Count && pnts_r.Count >= pnts_c.Count)
                            {
                                ii = pnts_r.Count;
                            }

                            
                            if(ii != -9999)
                            {
                                nLeft_f = -9999;
                                nMid_f = -9999;
                                nRight_f = -9999;

                               
                                // One nt row is written per position: row k takes the k-th value
                                // of each list. The example gives rows (.05,.06,.04),
                                // (.06,.035,.07) and (-,.04,-).
                                for (ic = 1; ic <= ii; ic = ic + 1)
                                {
                                    // The reset on each row makes a shorter list leave its column
                                    // unset rather than repeating its last value.
                                    nLeft_f = -9999;
                                    nMid_f = -9999;
                                    nRight_f = -9999;

                                    if (ic <= pnts_l.Count)
                                    {
                                        nLeft_f = Convert.ToSingle(pnts_l[ic - 1]);
                                    }
                                    if (ic <= pnts_c.Count)
                                    {
                                        nMid_f = Convert.ToSingle(pnts_c[ic - 1]);
                                    }
                                    if (ic <= pnts_r.Count)
                                    {
                                        nRight_f = Convert.ToSingle(pnts_r[ic - 1]);
                                    }

                                    



                                    // AddNew creates an empty record, the fields are set one by
                                    // one, and UpdateBatch on the current record writes it right
                                    // away.
                                    rsMain.AddNew(r, r);

                                    // River and reach come from the previous key, because river_s
                                    // and reach_s already hold the current row's values.
                                    rsMain.Fields["River"].Value = hash_p.Split('=')[0];
                                    rsMain.Fields["Reach"].Value = hash_p.Split('=')[1];
                                    rsMain.Fields["RS"].Value = rs_f_p;
                                    rsMain.Fields["struc"].Value = struc_s_p;
                                    // exp and cntr belong to the previous group; they are -9999
                                    // when no non-null value was ever read.
                                    rsMain.Fields["exp"].Value = exp_f;
                                    rsMain.Fields["cntr"].Value = cntr_f;


                                    // A -9999 value leaves the column untouched, so a position
                                    // beyond a list's length keeps the table's default.
                                    if (nLeft_f != -9999)
                                    {
                                        rsMain.Fields["nLob"].Value = nLeft_f;
                                    }
                                    if (nMid_f != -9999)
                                    {
                                        rsMain.Fields["nChl"].Value = nMid_f;
                                    }
                                    if (nRight_f != -9999)
                                    {
                                        rsMain.Fields["nRob"].Value = nRight_f;
                                    }



                                    rsMain.UpdateBatch(AffectEnum.adAffectCurrent);
                                }

                                
                            }



                        }

                        // A null field keeps the value from an earlier row instead of resetting.
                        // For example, a section with null bank stations reuses the previous
                        // section's bank stations.
                        if(rs.Fields["station"].Value != System.DBNull.Value)
                        {
                            station_f = Convert.ToSingle(rs.Fields["station"].Value);
                        }
                        if (rs.Fields["mann"].Value != System.DBNull.Value)
                        {
                            mann_f = Convert.ToSingle(rs.Fields["mann"].Value);
                        }
                        if (rs.Fields["staLob"].Value != System.DBNull.Value)
                        {
                            lob_f = Convert.ToSingle(rs.Fields["staLob"].Value);
                        }
                        if (rs.Fields["staRob"].Value != System.DBNull.Value)
                        {
                            rob_f = Convert.ToSingle(rs.Fields["staRob"].Value);
                        }
                        if (rs.Fields["exp"].Value != System.DBNull.Value)
                        {
                            exp_f = Convert.ToSingle(rs.Fields["exp"].Value);
                        }
                        if (rs.Fields["cntr"].Value != System.DBNull.Value)
                        {
                            cntr_f = Convert.ToSingle(rs.Fields["cntr"].Value);
                        }


                        // A new group drops the previous group's points, which were flushed above.
                        // On the first row hash_p is empty and the list is already empty.
                        if (hash_p != hash)
                        {
                            pnts.Clear();

                        }


                        // Only before any station has been read does a row stay out of pnts. A
                        // later null station reuses the last station with the current n value.
                        if (station_f != -9999)
                        {
                            pnt = new Point2();
                            pnt.x = station_f;
                            pnt.y = mann_f;
                            pnts.Add(pnt);


                        }


                        // On the last row, the group containing it is flushed here. This split
                        // differs from the one above: right values are kept even without channel
                        // values. If the first right point lies beyond the bank with no channel
                        // value, -9999 goes first, which the writing loop leaves unset.
                        if (i == cnt)
                        {
                            
                            pnts_l = new ArrayList();
                            pnts_c = new ArrayList();
                            pnts_r = new ArrayList();

                            if (pnts.Count > 0)
                            {
                                foreach (Point2 pnt1 in pnts)
                                {

                                    if (pnt1.x < lob_f)
                                    {
                                        pnts_l.Add(pnt1.y);
                                    }

                                    if (pnt1.x >= lob_f && pnt1.x < rob_f)
                                    {
                                        if (pnts_c.Count == 0)
                                        {
                                            if (pnt1.x != lob_f)
                                            {
                                                pnts_c.Add(pnts_l[pnts_l.Count - 1]);
                                            }


                                        }

                                        pnts_c.Add(pnt1.y);




                                    }



                                    if (pnt1.x >= rob_f)
                                    {
                                        

                                        if (pnts_r.Count == 0)
                                        {


                                            if (pnt1.x > rob_f)
                                            {

                                                if (pnts_c.Count > 0)
                                                {
                                                    pnts_r.Add(pnts_c[pnts_c.Count - 1]);
                                                }
                                                else
                                                {
                                                    pnts_r.Add(-9999);
                                                }
                                                    
                                            }



                                        }

                                        pnts_r.Add(pnt1.y);





                                    }


                                }
                            }

                            // The tests run in a different order than above, but still select the
                            // longest list's length.
                            ii = -9999;
                            if (pnts_l.Count >= pnts_r.Count && pnts_l.Count >= pnts_c.Count)
                            {
                                ii = pnts_l.Count;
                            }
                            else if (pnts_r.Count >= pnts_l.Count && pnts_r.Count >= pnts_c.Count)
                            {
                                ii = pnts_r.Count;
                            }
                            else if (pnts_c.Count >= pnts_l.Count && pnts_c.Count >= pnts_r.Count)
                            {
                                ii = pnts_c.Count;
                            }
                            

                            if (ii != -9999)
                            {
                                nLeft_f = -9999;
                                nMid_f = -9999;
                                nRight_f = -9999;

                                for (ic = 1; ic <= ii; ic = ic + 1)
                                {
                                    nLeft_f = -9999;
                                    nMid_f = -9999;
                                    nRight_f = -9999;

                                    if (ic <= pnts_l.Count)
                                    {
                                        nLeft_f = Convert.ToSingle(pnts_l[ic - 1]);
                                    }
                                    if (ic <= pnts_r.Count)
                                    {
                                        nRight_f = Convert.ToSingle(pnts_r[ic - 1]);
                                    }
                                    if (ic <= pnts_c.Count)
                                    {
                                        nMid_f = Convert.ToSingle(pnts_c[ic - 1]);
                                    }





                                    rsMain.AddNew(r, r);

                                    // River and reach are the last row's own values. RS and struc
                                    // come from rs_f_p and struc_s_p, which at this point hold the
                                    // values of the row before the last one.
                                    rsMain.Fields["River"].Value = river_s;
                                    rsMain.Fields["Reach"].Value = reach_s;
                                    rsMain.Fields["RS"].Value = rs_f_p;
                                    rsMain.Fields["struc"].Value = struc_s_p;
                                    rsMain.Fields["exp"].Value = exp_f;
                                    rsMain.Fields["cntr"].Value = cntr_f;


                                    if (nLeft_f != -9999)
                                    {
                                        rsMain.Fields["nLob"].Value = nLeft_f;
                                    }
                                    if (nMid_f != -9999)
                                    {
                                        rsMain.Fields["nChl"].Value = nMid_f;
                                    }
                                    if (nRight_f != -9999)
                                    {
                                        rsMain.Fields["nRob"].Value = nRight_f;
                                    }



                                    rsMain.UpdateBatch(AffectEnum.adAffectCurrent);
                                }


                            }



                        }




                        // This row's key, struc and RS are kept for the next iteration's change
                        // test and flush.
                        hash_p = hash;                      
                        struc_s_p = struc_s;
                        
                        rs_f_p = rs_f;
                        rs.MoveNext();
                    }
                }
                // The nt1 reader is closed before the second pass walks the rows just written to
                // nt.
                rs.Close();
               

                // The second pass visits every nt row and copies matching values into it in place.
                if (rsMain.EOF == false && rsMain.BOF == false)
                {
                    rsMain.MoveFirst();
                    while (rsMain.EOF == false)
                    {
                        river_s = Convert.ToString(rsMain.Fields["river"].Value);
                        reach_s = Convert.ToString(rsMain.Fields["reach"].Value);
                        rs_f = Convert.ToSingle(rsMain.Fields["rs"].Value);

                        // Single quotes are doubled so names containing apostrophes stay valid SQL
                        // literals. RS is inserted through float.ToString. tmp is matched on
                        // river, reach and RS only, not struc, so rows of different structures at
                        // one RS receive the same section numbers.
                        sqlStr = "Select *  From tmp Where river='" + river_s.Replace("'", "''") + "' AND reach='" + reach_s.Replace("'", "''") + "' And rs=" + rs_f;                        
                        rs1.Open(sqlStr, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);

                        // When tmp has no match, the four section-number columns of this nt row
                        // are left as they are.
                        if (rs1.EOF == false && rs1.BOF == false)
                        {
                            rs1.MoveFirst();

                           
                            rsMain.Fields["secno_1"].Value = rs1.Fields["secno_1"].Value;
                            rsMain.Fields["secno_2"].Value = rs1.Fields["secno_2"].Value;
                            rsMain.Fields["secnostruc1"].Value = rs1.Fields["secnostruc1"].Value;
                            rsMain.Fields["secnostruc2"].Value = rs1.Fields["secnostruc2"].Value;
                            
                            rsMain.UpdateBatch(AffectEnum.adAffectCurrent);
                        }
                        // rs1 must be closed before it can be opened again for the next nt row.
                        rs1.Close();

                        if(profileNA != "")
                        {
                            // Same river/reach/RS match, narrowed to profileNA. The first matching
                            // row supplies Cc and Ce, which go into newCc and newCe, and dob_dc
                            // and fc2_fc1 under their own names.
                            sqlStr = "Select *  From hecrasOutput Where river='" + river_s.Replace("'", "''") + "' AND reach='" + reach_s.Replace("'", "''") + "' And rs=" + rs_f + " And profile='" + (profileNA ?? "").Replace("'", "''") + "'";
                            rsMain2.Open(sqlStr, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                            
                            if (rsMain2.EOF == false && rsMain2.BOF == false)
                            {
                                rsMain2.MoveFirst();
                                
                                rsMain.Fields["newCc"].Value = rsMain2.Fields["Cc"].Value;
                                rsMain.Fields["newCe"].Value = rsMain2.Fields["Ce"].Value;
                                rsMain.Fields["dob_dc"].Value = rsMain2.Fields["dob_dc"].Value;
                                rsMain.Fields["fc2_fc1"].Value = rsMain2.Fields["fc2_fc1"].Value;                                

                                rsMain.UpdateBatch(AffectEnum.adAffectCurrent);
                            }
                            // rsMain2 is closed on every iteration so the next open of the same
                            // object succeeds.
                            rsMain2.Close();
                        }
                        
                        rsMain.MoveNext();
                    }
                }
                rsMain.Close();


                // Reached only after both passes complete; every recordset opened above has been
                // closed by now.
                return true;
            }
            catch (Exception ex)
            {
                // The exception message and stack trace go to the error log under this method's
                // tag; returning false lets the caller see that nt may be partly filled.
                Program.writeToErrorLog(ex.Message, ex.StackTrace, "createNTTable()");
                return false;
            }
        }

        /// <summary>
        /// Fills vnt the same way createNTtable fills nt, but only from verticalNValue rows, staged
        /// in vnt1. Rows are sorted by the verticalNValue ID carried in [order]. Grouping still
        /// breaks on the river/reach/RS/struc key, so a section forms one group only when its rows'
        /// IDs are contiguous in that order. Returns true on success and false after logging an
        /// exception.
        /// </summary>
        private static bool createVerticalNTtable(Connection mCon)
        {
            try
            {
                Recordset rsMain = new Recordset();
                Recordset rsMain2 = new Recordset();
                Recordset rs = new Recordset();
                Recordset rs1 = new Recordset();
                // As above, o only collects the Execute record count, and r supplies Type.Missing
                // for the optional AddNew arguments.
                object o; object r = Type.Missing;

                string sqlStr = "";
                string river_s = "";
                string reach_s = "";
                float rs_f = -9999;

                // vnt and vnt1 are emptied first so each run rebuilds them from scratch.
                mCon.Execute("Delete * From vnt", out o, 0);
                mCon.Execute("Delete * From vnt1", out o, 0);

                // Only the vertical values are staged here, with the same LEFT JOIN to cs, so rows
                // with no cs match carry null bank stations and coefficients.
                sqlStr = "INSERT INTO vnt1 ([river],[reach],[Rs],[struc],[mann],[station],[stalob],[starob],[exp],[cntr],[order]) SELECT verticalNValue.RIVER,verticalNValue.REACH,verticalNValue.RS,verticalNValue.STRUC,verticalNValue.verticalNValue,verticalSta,cs.bankstal,cs.bankstar,cs.exp,cs.contr,verticalNValue.ID FROM verticalNValue LEFT JOIN cs ON verticalNValue.River = cs.River AND verticalNValue.REACH = cs.REACH AND verticalNValue.RS = cs.RS AND verticalNValue.struc=cs.struc";
                mCon.Execute(sqlStr, out o, 0);


                // Sorting by [order] first means stations ascend only within runs of equal order,
                // and rows of one section must follow each other for the key-change grouping to
                // treat them as one group.
                sqlStr = "Select * From vnt1 Order By [order],struc DESC,station";
                rs.Open(sqlStr, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);

                sqlStr = "Select * From vnt";
                rsMain.Open(sqlStr, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);


                if (rs.EOF == false && rs.BOF == false)
                {
                    Point2 pnt = new Point2();
                    ArrayList pnts = new ArrayList();
                    ArrayList pnts_l = new ArrayList();
                    ArrayList pnts_c = new ArrayList();
                    ArrayList pnts_r = new ArrayList();

                    float mann_f = -9999;
                    float rs_f_p = -9999;
                    string struc_s = "";
                    string struc_s_p = "";
                    string hash = "";
                    string hash_p = "";
                    int i = 0;
                    int ii = 0;
                    float station_f = -9999;
                    float lob_f = -9999;
                    float rob_f = -9999;
                    float exp_f = -9999;
                    float cntr_f = -9999;
                    int cnt = 0;
                    float nLeft_f = -9999;
                    float nMid_f = -9999;
                    float nRight_f = -9999;
                    int ic = 0;


                    river_s = "";
                    reach_s = "";
                    rs_f = -9999;
                    station_f = -9999;
                    mann_f = -9999;
                    lob_f = -9999;
                    rob_f = -9999;
                    exp_f = -9999;
                    cntr_f = -9999;
                    cnt = 0;

                    // The row count drives the last-row flush in the loop below, as in
                    // createNTtable.
                    rs.MoveFirst();
                    while (rs.EOF == false)
                    {
                        cnt += 1;
                        rs.MoveNext();
                    }


                    struc_s = "";

                    station_f = -9999;
                    mann_f = -9999;
                    lob_f = -9999;
                    rob_f = -9999;
                    exp_f = -9999;
                    cntr_f = -9999;
                    i = 0;
                    rs.MoveFirst();
                    while (rs.EOF == false)
                    {
                        i += 1;

                        river_s = Convert.ToString(rs.Fields["river"].Value);
                        reach_s = Convert.ToString(rs.Fields["reach"].Value);
                        rs_f = Convert.ToSingle(rs.Fields["rs"].Value);


                        if (rs.Fields["struc"].Value != System.DBNull.Value)
                        {
                            struc_s = Convert.ToString(rs.Fields["struc"].Value);
                        }
                        else
                        {
                            struc_s = "";
                        }

                        // Same key format as in createNTtable, with RS formatted under the current
                        // culture.
                        hash = river_s + "=" + reach_s + "=" + rs_f.ToString() + "=" + struc_s;

                        // A key change flushes the previous group before this row's bank stations
                        // and coefficients are read, so the split uses the previous group's lob_f
                        // and rob_f.
                        if (i > 1 && hash_p != hash)
                        {

                            pnts_l = new ArrayList();
                            pnts_c = new ArrayList();
                            pnts_r = new ArrayList();

                            if (pnts.Count > 0)
                            {
                                foreach (Point2 pnt1 in pnts)
                               {

                                    if (pnt1.x < lob_f)
                                    {
                                        pnts_l.Add(pnt1.y);
                                    }

                                    // Channel: stations from the left bank inclusive to the right
                                    // bank exclusive. If the first one is not exactly at the bank,
                                    // the last left value is copied in first; this index throws
                                    // when no left point precedes it.
                                    if (pnt1.x >= lob_f && pnt1.x < rob_f)
                                    {
                                        if (pnts_c.Count == 0)
                                        {
                                            if (pnt1.x != lob_f)
                                            {
                                                pnts_c.Add(pnts_l[pnts_l.Count - 1]);
                                            }


                                        }

                                        pnts_c.Add(pnt1.y);




                                    }



                                    // Right overbank values are collected only once a channel
                                    // value exists; a first point beyond the bank starts with the
                                    // last channel value.
                                    if (pnt1.x >= rob_f)
                                    {
                                        if (pnts_c.Count > 0)
                                        {
                                            if (pnts_r.Count == 0)
                                            {
                                                if (pnt1.x > rob_f)
                                                {
                                                    pnts_r.Add(pnts_c[pnts_c.Count - 1]);
                                                }



                                            }

                                            pnts_r.Add(pnt1.y);

                                        }




                                    }


                                }
                            }

                            // ii is the longest list's length; it is 0 when the group had no
                            // points, and then no vnt rows are written.
                            ii = -9999;
                            if (pnts_l.Count >= pnts_c.Count && pnts_l.Count >= pnts_r.Count)
                            {
                                ii = pnts_l.Count;
                            }
                            else if (pnts_c.Count >= pnts_l.Count && pnts_c.Count >= pnts_r.Count)
                            {
                                ii = pnts_c.Count;
                            }
                            else if (pnts_r.Count >= pnts_l.Count && pnts_r.Count >= pnts_c.Count)
                            {
                                ii = pnts_r.Count;
                            }


                            if (ii != -9999)
                            {
                                nLeft_f = -9999;
                                nMid_f = -9999;
                                nRight_f = -9999;


                                // Row k of the group takes the k-th value from each list; columns
                                // for positions past a list's end stay unset.
                                for (ic = 1; ic <= ii; ic = ic + 1)
                                {
                                    nLeft_f = -9999;
                                    nMid_f = -9999;
                                    nRight_f = -9999;

                                    if (ic <= pnts_l.Count)
                                    {
                                        nLeft_f = Convert.ToSingle(pnts_l[ic - 1]);
                                    }
                                    if (ic <= pnts_c.Count)
                                    {
                                        nMid_f = Convert.ToSingle(pnts_c[ic - 1]);
                                    }
                                    if (ic <= pnts_r.Count)
                                    {
                                        nRight_f = Convert.ToSingle(pnts_r[ic - 1]);
                                    }





                                    rsMain.AddNew(r, r);

                                    // River and reach are split back out of the previous key,
                                    // since river_s and reach_s now hold the current row.
                                    rsMain.Fields["River"].Value = hash_p.Split('=')[0];
                                    rsMain.Fields["Reach"].Value = hash_p.Split('=')[1];
                                    rsMain.Fields["RS"].Value = rs_f_p;
                                    rsMain.Fields["struc"].Value = struc_s_p;
                                    rsMain.Fields["exp"].Value = exp_f;
                                    rsMain.Fields["cntr"].Value = cntr_f;


                                    if (nLeft_f != -9999)
                                    {
                                        rsMain.Fields["nLob"].Value = nLeft_f;
                                    }
                                    if (nMid_f != -9999)
                                    {
                                        rsMain.Fields["nChl"].Value = nMid_f;
                                    }
                                    if (nRight_f != -9999)
                                    {
                                        rsMain.Fields["nRob"].Value = nRight_f;
                                    }



                                    rsMain.UpdateBatch(AffectEnum.adAffectCurrent);
                                }


                            }



                        }

                        // Null fields keep the last non-null value, which can come from an earlier
                        // section.
                        if (rs.Fields["station"].Value != System.DBNull.Value)
                        {
                            station_f = Convert.ToSingle(rs.Fields["station"].Value);
                        }
                        if (rs.Fields["mann"].Value != System.DBNull.Value)
                        {
                            mann_f = Convert.ToSingle(rs.Fields["mann"].Value);
                        }
                        if (rs.Fields["staLob"].Value != System.DBNull.Value)
                        {
                            lob_f = Convert.ToSingle(rs.Fields["staLob"].Value);
                        }
                        if (rs.Fields["staRob"].Value != System.DBNull.Value)
                        {
                            rob_f = Convert.ToSingle(rs.Fields["staRob"].Value);
                        }
                        if (rs.Fields["exp"].Value != System.DBNull.Value)
                        {
                            exp_f = Convert.ToSingle(rs.Fields["exp"].Value);
                        }
                        if (rs.Fields["cntr"].Value != System.DBNull.Value)
                        {
                            cntr_f = Convert.ToSingle(rs.Fields["cntr"].Value);
                        }


                        // The buffer is cleared only when the key changes, after the old group has
                        // been written.
                        if (hash_p != hash)
                        {
                            pnts.Clear();

                        }


                        if (station_f != -9999)
                        {
                            pnt = new Point2();
                            pnt.x = station_f;
                            pnt.y = mann_f;
                            pnts.Add(pnt);


                        }


                        // The last row flushes its own group, with the relaxed right-bank rule:
                        // right values are kept without channel values, and a -9999 placeholder
                        // goes first when the first right point is past the bank with no channel
                        // value.
                        if (i == cnt)
                        {

                            pnts_l = new ArrayList();
                            pnts_c = new ArrayList();
                            pnts_r = new ArrayList();

                            if (pnts.Count > 0)
                            {
                                foreach (Point2 pnt1 in pnts)
                                {

                                    if (pnt1.x < lob_f)
                                    {
                                        pnts_l.Add(pnt1.y);
                                    }

                                    if (pnt1.x >= lob_f && pnt1.x < rob_f)
                                    {
                                        if (pnts_c.Count == 0)
                                        {
                                            if (pnt1.x != lob_f)
                                            {
                                                pnts_c.Add(pnts_l[pnts_l.Count - 1]);
                                            }


                                        }

                                        pnts_c.Add(pnt1.y);




                                    }



                                    if (pnt1.x >= rob_f)
                                    {


                                        if (pnts_r.Count == 0)
                                        {


                                            if (pnt1.x > rob_f)
                                            {

                                                if (pnts_c.Count > 0)
                                                {
                                                    pnts_r.Add(pnts_c[pnts_c.Count - 1]);
                                                }
                                                else
                                                {
                                                    pnts_r.Add(-9999);
                                                }

                                            }



                                        }

                                        pnts_r.Add(pnt1.y);





                                    }


                                }
                            }

                            // The same longest-list choice, with the tests in a different order.
                            ii = -9999;
                            if (pnts_l.Count >= pnts_r.Count && pnts_l.Count >= pnts_c.Count)
                            {
                                ii = pnts_l.Count;
                            }
                            else if (pnts_r.Count >= pnts_l.Count && pnts_r.Count >= pnts_c.Count)
                            {
                                ii = pnts_r.Count;
                            }
                            else if (pnts_c.Count >= pnts_l.Count && pnts_c.Count >= pnts_r.Count)
                            {
                                ii = pnts_c.Count;
                            }


                            if (ii != -9999)
                            {
                                nLeft_f = -9999;
                                nMid_f = -9999;
                                nRight_f = -9999;

                                for (ic = 1; ic <= ii; ic = ic + 1)
                                {
                                    nLeft_f = -9999;
                                    nMid_f = -9999;
                                    nRight_f = -9999;

                                    if (ic <= pnts_l.Count)
                                    {
                                        nLeft_f = Convert.ToSingle(pnts_l[ic - 1]);
                                    }
                                    if (ic <= pnts_r.Count)
                                    {
                                        nRight_f = Convert.ToSingle(pnts_r[ic - 1]);
                                    }
                                    if (ic <= pnts_c.Count)
                                    {
                                        nMid_f = Convert.ToSingle(pnts_c[ic - 1]);
                                    }





                                    rsMain.AddNew(r, r);

                                    // The last row's river and reach are combined with rs_f_p and
                                    // struc_s_p, which still hold the previous row's values here.
                                    rsMain.Fields["River"].Value = river_s;
                                    rsMain.Fields["Reach"].Value = reach_s;
                                    rsMain.Fields["RS"].Value = rs_f_p;
                                    rsMain.Fields["struc"].Value = struc_s_p;
                                    rsMain.Fields["exp"].Value = exp_f;
                                    rsMain.Fields["cntr"].Value = cntr_f;


                                    if (nLeft_f != -9999)
                                    {
                                        rsMain.Fields["nLob"].Value = nLeft_f;
                                    }
                                    if (nMid_f != -9999)
                                    {
                                        rsMain.Fields["nChl"].Value = nMid_f;
                                    }
                                    if (nRight_f != -9999)
                                    {
                                        rsMain.Fields["nRob"].Value = nRight_f;
                                    }



                                    rsMain.UpdateBatch(AffectEnum.adAffectCurrent);
                                }


                            }



                        }




                        // This row's key, struc and RS are saved for the next iteration.
                        hash_p = hash;
                        struc_s_p = struc_s;

                        rs_f_p = rs_f;
                        rs.MoveNext();
                    }
                }
                rs.Close();


                // The second pass over vnt fills the same extra columns as for nt.
                if (rsMain.EOF == false && rsMain.BOF == false)
                {
                    rsMain.MoveFirst();
                    while (rsMain.EOF == false)
                    {
                        river_s = Convert.ToString(rsMain.Fields["river"].Value);
                        reach_s = Convert.ToString(rsMain.Fields["reach"].Value);
                        rs_f = Convert.ToSingle(rsMain.Fields["rs"].Value);

                        // tmp is matched on river, reach and RS without struc; quotes in names are
                        // doubled for the SQL literal.
                        sqlStr = "Select *  From tmp Where river='" + river_s.Replace("'", "''") + "' AND reach='" + reach_s.Replace("'", "''") + "' And rs=" + rs_f;
                        rs1.Open(sqlStr, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);

                        if (rs1.EOF == false && rs1.BOF == false)
                        {
                            rs1.MoveFirst();


                            rsMain.Fields["secno_1"].Value = rs1.Fields["secno_1"].Value;
                            rsMain.Fields["secno_2"].Value = rs1.Fields["secno_2"].Value;
                            rsMain.Fields["secnostruc1"].Value = rs1.Fields["secnostruc1"].Value;
                            rsMain.Fields["secnostruc2"].Value = rs1.Fields["secnostruc2"].Value;

                            rsMain.UpdateBatch(AffectEnum.adAffectCurrent);
                        }
                        rs1.Close();

                        // Skipped only when profileNA is exactly empty; a null profileNA runs the
                        // query with an empty profile.
                        if (profileNA != "")
                        {
                            sqlStr = "Select *  From hecrasOutput Where river='" + river_s.Replace("'", "''") + "' AND reach='" + reach_s.Replace("'", "''") + "' And rs=" + rs_f + " And profile='" + (profileNA ?? "").Replace("'", "''") + "'";
                            // The first hecrasOutput row for this section and profile supplies Cc,
                            // Ce, dob_dc and fc2_fc1.
                            rsMain2.Open(sqlStr, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);

                            if (rsMain2.EOF == false && rsMain2.BOF == false)
                            {
                                rsMain2.MoveFirst();

                                rsMain.Fields["newCc"].Value = rsMain2.Fields["Cc"].Value;
                                rsMain.Fields["newCe"].Value = rsMain2.Fields["Ce"].Value;
                                rsMain.Fields["dob_dc"].Value = rsMain2.Fields["dob_dc"].Value;
                                rsMain.Fields["fc2_fc1"].Value = rsMain2.Fields["fc2_fc1"].Value;

                                rsMain.UpdateBatch(AffectEnum.adAffectCurrent);
                            }
                            // Closed on each iteration so the same recordset object can be
                            // reopened for the next row.
                            rsMain2.Close();
                        }

                        rsMain.MoveNext();
                    }
                }
                rsMain.Close();


                return true;
            }
            catch (Exception ex)
            {
                // This logs under the same tag as createNTtable, so entries from the two methods
                // are told apart only by their stack traces.
                Program.writeToErrorLog(ex.Message, ex.StackTrace, "createNTTable()");
                return false;
            }

            
        }
        
    }


}
