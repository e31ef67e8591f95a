/*
 * Two routines walk a recordset of cross-section points (station, elevation, hi, lo, plus optional
 * selected, gr_id and rd_id fields) and reduce them to summary values for one river station: the
 * highest lo value among selected points and the left and right minima returned by computeMnTpRd.
 * Both keep only points inside the ground window and the section limits. When a structure span is
 * given, they also keep only points inside that span, starting it with a point interpolated at
 * encrStaL from the last point outside it. While reading, both clear the selected flag in the
 * database for a leading or duplicated first point. The structure routine writes one UPDATE to
 * multipleStruc. The opening routine also finds where lines from the first and last selected
 * points meet the ground profile, then updates multiopen for a bridge or every matching culvert
 * row for a culvert.
 */
using System;
using System.Collections;

namespace checkras
{
    /// <summary>
    /// Used to Extract the HEC-RAS Data from Several Different Locations
    /// </summary>
    static partial class ExtractData
    {
        /// <summary>
        /// Compute Ground and ROW Data for Multiple Structures
        /// </summary>
        /// <param name="mCon">ADO Database Connection to HEC-RAS Database</param>
        /// <param name="grrdRec">Recordset of Ground and Right of Way Data</param>
        /// <param name="encrStaL">Structure Left River Station on Upstream Face (or Unstar Line if No Structure)</param>
        /// <param name="encrStaR">Structure Right River Station on Upstream Face (or Unstar Line if No Structure)</param>
        /// <param name="staL">Left River Station of Cross Section</param>
        /// <param name="staR">Right River Station of Cross Section</param>
        /// <param name="grXmin">Left Minimum Station Where ROW Data is Available</param>
        /// <param name="grXmax">Right Maximum Station Where ROW Data is Available</param>
        /// <param name="curRiver">River Name</param>
        /// <param name="curReach">Reach Name</param>
        /// <param name="curRs">River Station</param>
        /// <param name="curStruc">Up or Dn (Upstream or Downstream)</param>
        /// <param name="openType">Open Type (e.g. Bridge)</param>
        /// <returns>True when completed, false on error</returns>
        private static bool computeGrRdDataMultipleStructure(ADODB.Connection mCon, ADODB.Recordset grrdRec, float encrStaL, float encrStaR, float staL, float staR, float grXmin, float grXmax, string curRiver, string curReach, float curRs, string curStruc, string openType)
        {
            // Any exception below is logged and turns into a false return. Any selected flags
            // already cleared through UpdateBatch before the failure stay written.
            try
            {
                //Variables - Begin
                object RecordsAffected; //intermediate

                // ptA receives the station and lo value of the entry just before the first
                // selected entry, or stays at the -9999 sentinel when the first selected entry has
                // no predecessor.
                Point2 ptA = new Point2(), ptB = new Point2();

                // Every complete row's station goes here, whether or not it lies in the ground
                // window or section, and the whole list is handed to computeMnTpRd.
                ArrayList staList = new ArrayList();
                // Ids are added only for rows whose gr_id is not null, so this list can be shorter
                // than staList and its indices need not line up with station positions.
                ArrayList grList = new ArrayList();
                // Filled like grList but from rd_id, so it too can be shorter than staList.
                ArrayList rdList = new ArrayList();
                // Holds one 0 for each projection onto the structure face. It is reset when the
                // left-side projection restarts the section list.
                ArrayList ittList = new ArrayList();
                // Each in-range point becomes a Point4 of station, elevation, hi and lo. Projected
                // points at encrStaL are added in the same form, so positions in this list are
                // what SkipSta indexes.
                ArrayList xySecList = new ArrayList();
                // Receives (station, lo) of every selected entry, in recordset order. The ground
                // maximum below is taken over these values.
                ArrayList xyLnList = new ArrayList();

                // Ground-flagged in-range points (station, elevation). In this routine the list is
                // only filled.
                ArrayList lmnLvTpRdList = new ArrayList();

                // pt2 and pt3 track the most recent row left of or right of the structure span.
                // The left projection interpolates from them, so until such a row is read they
                // keep whatever a new Point2/Point3 holds.
                Point2 pt2;
                pt2 = new Point2();
                Point2 xyPt = new Point2();

                Point3 pt3 = new Point3();

                Point4 xySec = new Point4();
                Point4 xySecB = new Point4();
                Point4 xySecA = new Point4();

                // SkipSta counts the entries placed in xySecList for in-range rows, including
                // projected ones, so SkipSta - 1 is the index of the newest entry.
                int SkipSta = 0;
                // Counts in-range rows that carry a gr_id.
                int CalcSta = 0;
                // Counts complete rows read so far. It tells whether the first in-structure row is
                // also the very first row, in which case there is nothing to project from.
                int NumLN = 0;
                // Counts selected entries met so far. A value of 1 marks the first one, which is
                // when ptA is captured.
                int SrchInd = 0;

                // The per-row values use -9999 to mean absent and are reset for each complete row.
                // curRdId is not reset, so it carries the last non-null rd_id forward.
                int curGrFg = -9999;
                int curRdFg = -9999;
                int curSelect = -9999;
                int curRdId = -9999;

                float ctrStaL, ctrElvL, ctrLoHi, ctrLoLo, ctrStaElvMn;

                // The right-side projection is guarded by this flag being 0 and sets it to 1, so
                // that block can run at most once per call.
                int intersectFg = -9999;
                // Incremented for each in-range row outside the structure span, starting from
                // -9999.
                int seqMin = -9999;
                float encrStaElvHi, encrStaElvMn;

                ptA.x = -9999.0f;
                ptA.y = -9999.0f;
                ptB.x = -9999.0f;
                ptB.y = -9999.0f;

                //Variables - End

                grrdRec.MoveFirst();

                // Rows are handled in recordset order. The projection reads pt2/pt3 from the
                // latest outside row, so which point it projects from depends on that order.
                while (grrdRec.EOF == false)
                {
                    // A row missing any of station, elevation, hi or lo is skipped entirely. It is
                    // not counted in NumLN or added to any list, but MoveNext below still advances
                    // past it.
                    if (grrdRec.Fields["station"].Value != System.DBNull.Value &&
                        grrdRec.Fields["elevation"].Value != System.DBNull.Value &&
                        grrdRec.Fields["hi"].Value != System.DBNull.Value &&
                        grrdRec.Fields["lo"].Value != System.DBNull.Value)
                    {
                        // NumLN is bumped before any range test, so it counts complete rows even
                        // when they fall outside the ground window.
                        NumLN++;

                        curSelect = -9999;
                        curGrFg = -9999;
                        curRdFg = -9999;

                        // Convert.ToSingle throws on a value it cannot convert, which ends the
                        // whole routine through the catch with a false result.
                        ctrStaL = Convert.ToSingle(grrdRec.Fields["station"].Value);
                        ctrElvL = Convert.ToSingle(grrdRec.Fields["elevation"].Value);
                        ctrLoHi = Convert.ToSingle(grrdRec.Fields["hi"].Value);
                        ctrLoLo = Convert.ToSingle(grrdRec.Fields["lo"].Value);

                        // A null selected value leaves curSelect at -9999, which every later test
                        // treats as not selected.
                        if (grrdRec.Fields["selected"].Value != System.DBNull.Value)
                        {
                            curSelect = Convert.ToInt32(grrdRec.Fields["selected"].Value);
                        }

                        // The station is recorded before any range test, so staList covers every
                        // complete row.
                        staList.Add(ctrStaL);

                        if (grrdRec.Fields["gr_id"].Value != System.DBNull.Value)
                        {
                            curGrFg = Convert.ToInt32(grrdRec.Fields["gr_id"].Value);
                            grList.Add(curGrFg);
                        }

                        if (grrdRec.Fields["rd_id"].Value != System.DBNull.Value)
                        {
                            curRdFg = Convert.ToInt32(grrdRec.Fields["rd_id"].Value);
                            rdList.Add(curRdFg);
                            // curRdId is overwritten by each non-null rd_id, so computeMnTpRd
                            // receives the id of the last such row read, even if that row is
                            // outside the range.
                            curRdId = curRdFg;
                        }

                        // Rows outside grXmin..grXmax still contribute to staList, grList and
                        // rdList above, but take no part in building the section.
                        if (ctrStaL >= grXmin && ctrStaL <= grXmax)
                        {
                            //No Structure - No Projection  
                            if (encrStaL == -9999.0f && encrStaR == -9999.0f)
                            {
                                // With no structure, every row inside staL..staR is kept as is and
                                // no projected point is added.
                                if (ctrStaL >= staL && ctrStaL <= staR)
                                {
                                    // SkipSta is bumped before the entry is added, so after the
                                    // Add the newest entry sits at SkipSta - 1.
                                    SkipSta++;

                                    xySec = new Point4();
                                    xySec.Value1 = ctrStaL;
                                    xySec.Value2 = ctrElvL;
                                    xySec.Value3 = ctrLoHi;
                                    xySec.Value4 = ctrLoLo;
                                    xySecList.Add(xySec);

                                    // Only rows with a gr_id are treated as ground points for
                                    // lmnLvTpRdList.
                                    if (curGrFg != -9999)
                                    {
                                        CalcSta++;

                                        xyPt = new Point2();
                                        xyPt.x = ctrStaL;
                                        xyPt.y = ctrElvL;
                                        lmnLvTpRdList.Add(xyPt);
                                    }

                                    // A selected flag on the first in-range entry is cleared in
                                    // the database and locally, so a selected run can never begin
                                    // with the section's first point.
                                    if (curSelect == 1 && SkipSta == 1)
                                    {
                                        grrdRec.Fields["selected"].Value = 0;
                                        // UpdateBatch with adAffectCurrent sends only the current
                                        // row's change, and it does so before the cursor moves on.
                                        grrdRec.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                                        curSelect = 0;
                                    }
                                    else if (curSelect == 1 && SkipSta == 2)
                                    {
                                        // When the second entry is selected, it is compared with
                                        // the first. For example, entries at station 100 with lo
                                        // 12.0 and again at 100 with 12.0 count as a duplicate,
                                        // and the second loses its flag.
                                        xySecA = (Point4)xySecList[SkipSta - 1];
                                        xySecB = (Point4)xySecList[SkipSta - 2];
                                        if (xySecA.Value1 == xySecB.Value1)
                                        {
                                            if (xySecA.Value4 == xySecB.Value4)
                                            {
                                                grrdRec.Fields["selected"].Value = 0;
                                                grrdRec.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                                                curSelect = 0;
                                            }
                                        }
                                    }

                                    // Reached only when the flag survived the clearing above, so
                                    // the flag counts only from the second distinct entry on.
                                    if (curSelect == 1)
                                    {
                                        SrchInd++;
                                        // Index SkipSta - 1 is the entry just added for this row,
                                        // so the point recorded is this row's station and lo.
                                        xySec = (Point4)xySecList[SkipSta - 1];
                                        xyPt = new Point2();
                                        if (xyPt != null && xySec != null)
                                        {
                                            xyPt.x = xySec.Value1;
                                            xyPt.y = xySec.Value4;
                                            xyLnList.Add(xyPt);
                                        }

                                        // On the first selected entry, ptA takes the station and
                                        // lo of the entry before it. With no earlier entry it is
                                        // reset to -9999.
                                        if (SrchInd == 1)
                                        {
                                            if (SkipSta > 1)
                                            {
                                                xySecA = (Point4)xySecList[SkipSta - 2];
                                                ptA.x = xySecA.Value1;
                                                ptA.y = xySecA.Value4;
                                            }
                                            else
                                            {
                                                ptA.x = -9999.0f;
                                                ptA.y = -9999.0f;
                                            }

                                            //ptB computed after minimum of xyLnList determined

                                        }
                                    }
                                }
                            }

                            //Structure but No Projection or Projection Only
                            else
                            {
                                // The structure branch keeps only rows inside both the section
                                // limits and encrStaL..encrStaR. The rows on either side only
                                // update pt2/pt3.
                                if (ctrStaL >= staL && ctrStaL <= staR)
                                {
                                    // Rows inside the span are the only ones added to xySecList in
                                    // this branch.
                                    if (ctrStaL >= encrStaL && ctrStaL <= encrStaR)
                                    {
                                        // After this bump, SkipSta == 1 means this is the first
                                        // in-structure row.
                                        SkipSta++;

                                        //Project to End-of-Structure
                                        if (SkipSta == 1 && NumLN != 1)
                                        {
                                            // Starting fresh at the first in-structure row makes
                                            // the projected point the first entry. ittList is
                                            // restarted with a single 0 for that projection.
                                            xySecList = new ArrayList();

                                            ittList = new ArrayList();
                                            ittList.Add(0);

                                            //General Line Form of Point A and Point B
                                            if (ctrStaL == pt2.x)
                                            {
                                                // When the current row sits at the same station as
                                                // the last outside row, that row's elevation, hi and
                                                // lo are taken directly without calling interpolate.
                                                ctrStaElvMn = pt2.y; //bottom
                                                encrStaElvHi = pt3.High;
                                                encrStaElvMn = pt3.Low;
                                            }
                                            else
                                            {
                                                // Each value is interpolated between the last
                                                // outside row (pt2.x) and the current row at
                                                // encrStaL. For example, with an outside row at
                                                // station 90, the current row at 110 and encrStaL at
                                                // 100, all three values are evaluated at station 100
                                                // between those rows.
                                                ctrStaElvMn = interpolate(pt2.x, ctrStaL, pt2.y, ctrElvL, encrStaL);
                                                encrStaElvHi = interpolate(pt2.x, ctrStaL, pt3.High, ctrLoHi, encrStaL);
                                                encrStaElvMn = interpolate(pt2.x, ctrStaL, pt3.Low, ctrLoLo, encrStaL);
                                            }

                                            // The projected entry is placed at encrStaL with the
                                            // interpolated bottom, hi and lo values.
                                            xySec = new Point4();
                                            if (xySec != null)
                                            {
                                                xySec.Value1 = encrStaL;
                                                xySec.Value2 = ctrStaElvMn;
                                                xySec.Value3 = encrStaElvHi;  //hi
                                                xySec.Value4 = encrStaElvMn;  //lo
                                            }

                                            xySecList.Add(xySec);

                                            // The extra count covers the projected entry. For
                                            // example, SkipSta goes from 1 to 2, and after the
                                            // row's own entry is added the list holds [projected,
                                            // current], so SkipSta - 1 still points at the newest
                                            // entry.
                                            SkipSta = SkipSta + 1;
                                        }

                                        // The row's own entry is always added after any projected
                                        // one.
                                        xySec = new Point4();
                                        if (xySec != null)
                                        {
                                            xySec.Value1 = ctrStaL;
                                            xySec.Value2 = ctrElvL;
                                            xySec.Value3 = ctrLoHi;
                                            xySec.Value4 = ctrLoLo;
                                        }

                                        xySecList.Add(xySec);

                                        if (curGrFg != -9999)
                                        {
                                            CalcSta++;

                                            xyPt = new Point2();
                                            xyPt.x = ctrStaL;
                                            xyPt.y = ctrElvL;
                                            lmnLvTpRdList.Add(xyPt);
                                        }

                                        // SkipSta is 1 here only when the first in-structure row
                                        // is also the first row read, because otherwise the
                                        // projection has already raised it to 2.
                                        if (curSelect == 1 && SkipSta == 1)
                                        {
                                            grrdRec.Fields["selected"].Value = 0;
                                            grrdRec.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                                        }
                                        else if (curSelect == 1 && SkipSta == 2)
                                        {
                                            // After a projection, the two entries compared are the
                                            // projected point and the current row. The flag is
                                            // cleared only if both station and lo are equal.
                                            xySecA = (Point4)xySecList[SkipSta - 1];
                                            xySecB = (Point4)xySecList[SkipSta - 2];
                                            if (xySecA != null && xySecB != null)
                                            {
                                                if (xySecA.Value1 == xySecB.Value1)
                                                {
                                                    if (xySecA.Value4 == xySecB.Value4)
                                                    {
                                                        grrdRec.Fields["selected"].Value = 0;
                                                        grrdRec.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                                                    }
                                                }
                                            }
                                        }

                                        // curSelect is re-read from the field rather than cleared
                                        // by hand. After a write of 0 above, the re-read yields 0,
                                        // so a cleared row is not treated as selected.
                                        curSelect = -9999;

                                        if (grrdRec.Fields["selected"].Value != System.DBNull.Value)
                                        {
                                            curSelect = Convert.ToInt32(grrdRec.Fields["selected"].Value);
                                        }

                                        // Selected in-structure entries are recorded exactly as in
                                        // the no-structure branch, using the newest entry's
                                        // station and lo.
                                        if (curSelect == 1)
                                        {
                                            SrchInd++;
                                            xySec = (Point4)xySecList[SkipSta - 1];
                                            xyPt = new Point2();
                                            if (xyPt != null && xySec != null)
                                            {
                                                xyPt.x = xySec.Value1;
                                                xyPt.y = xySec.Value4;
                                                xyLnList.Add(xyPt);
                                            }

                                            // The first selected entry sets ptA from the entry
                                            // before it. After a projection that earlier entry can
                                            // be the interpolated point at encrStaL.
                                            if (SrchInd == 1)
                                            {
                                                if (SkipSta > 1)
                                                {
                                                    xySecA = (Point4)xySecList[SkipSta - 2];
                                                    if (xySecA != null && ptA != null)
                                                    {
                                                        ptA.x = xySecA.Value1;
                                                        ptA.y = xySecA.Value4;
                                                    }
                                                }
                                                else
                                                {
                                                    ptA.x = -9999.0f;
                                                    ptA.y = -9999.0f;
                                                }

                                                //ptB computed after minimum of xyLnList determined

                                            }
                                        }
                                    }
                                    else if (ctrStaL < encrStaL) //Outside Structure and Upstream of Structure
                                    {
                                        // A row before the span becomes the latest outside point,
                                        // which the left-side projection interpolates from.
                                        seqMin++;

                                        pt2.x = ctrStaL;
                                        pt2.y = ctrElvL;

                                        pt3.x = ctrStaL;
                                        pt3.High = ctrLoHi;
                                        pt3.Low = ctrLoLo;
                                    }
                                    else if (ctrStaL > encrStaR)
                                    {
                                        // A row past the right end of the span also replaces
                                        // pt2/pt3, before the right-side projection runs.
                                        seqMin++;

                                        pt2.x = ctrStaL;
                                        pt2.y = ctrElvL;

                                        pt3.x = ctrStaL;
                                        pt3.High = ctrLoHi;
                                        pt3.Low = ctrLoLo;

                                        //Project to End-of-Structure
                                        if (intersectFg == 0)
                                        {
                                            // Setting the flag first stops this projection from
                                            // running for any later row to the right.
                                            intersectFg = 1;

                                            // SkipSta is bumped before the test. With no
                                            // in-structure entries yet it becomes 1 and no
                                            // projected entry is added.
                                            SkipSta = SkipSta + 1;
                                            if (SkipSta != 1)
                                            {
                                                // Each projection adds another 0 to ittList, so its
                                                // length follows the number of projected entries.
                                                ittList.Add(0);

                                                //General Line Form of Point A and Point B
                                                if (ctrStaL == pt2.x)
                                                {
                                                    ctrStaElvMn = pt2.y; //bottom
                                                    encrStaElvHi = pt3.High;
                                                    encrStaElvMn = pt3.Low;
                                                }
                                                else
                                                {
                                                    ctrStaElvMn = interpolate(pt2.x, ctrStaL, pt2.y, ctrElvL, encrStaL);
                                                    encrStaElvHi = interpolate(pt2.x, ctrStaL, pt3.High, ctrLoHi, encrStaL);
                                                    encrStaElvMn = interpolate(pt2.x, ctrStaL, pt3.Low, ctrLoLo, encrStaL);
                                                }

                                                xySec = new Point4();
                                                if (xySec != null)
                                                {
                                                    xySec.Value1 = encrStaL;
                                                    xySec.Value2 = ctrStaElvMn;
                                                    xySec.Value3 = encrStaElvHi;  //hi
                                                    xySec.Value4 = encrStaElvMn;  //lo
                                                }

                                                // The right-side projected entry is appended after
                                                // all in-structure entries, keeping xySecList in the
                                                // order the rows were read.
                                                xySecList.Add(xySec);

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Every row, complete or not, advances the cursor here, so the loop ends at
                    // EOF.
                    grrdRec.MoveNext();
                }

                //Retrieve Max of Ground
                float grElevMax = -9999.0f;

                // The highest lo value among selected entries. For example, y values 12.0, 15.5
                // and 14.0 give 15.5. With no selected entries the -9999 start value is what gets
                // written.
                foreach (Point2 pt in xyLnList)
                {
                    if (pt.y >= grElevMax)
                    {
                        grElevMax = pt.y;
                    }
                }

                float lMinOfGrRd;
                float rMinOfGrRd;
                float LAbutSta;

                string strSQL = "";

                // These start values are replaced by computeMnTpRd's result below. The abutment
                // stations stay at -9999, the same no-value marker used for absent data elsewhere
                // in this routine.
                lMinOfGrRd = 9999.0f;
                rMinOfGrRd = 9999.0f;
                LAbutSta = -9999.0f;
                float RAbutSta = -9999.0f;

                // computeMnTpRd receives all the lists built above together with the section
                // limits and abutment stations. The x of its result is taken as the left minimum
                // and the y as the right minimum.
                pt2 = computeMnTpRd(staList, grList, rdList, ittList, xySecList, curRdId, staL, staR, LAbutSta, RAbutSta);
                lMinOfGrRd = pt2.x;
                rMinOfGrRd = pt2.y;

                // Only an exact "-UP" writes the upstream (U) columns. Any other value writes the
                // downstream (D) columns.
                if (curStruc == "-UP")
                {
                    // Text values pass through escapeSqlText before being quoted. Numbers are
                    // concatenated in their default string form. MnTpRdU receives the same left
                    // value as LmnTpRdU.
                    strSQL = "Update multipleStruc Set mxLoCdU=" + grElevMax + ",LmnTpRdU=" + lMinOfGrRd + ",RmnTpRdU=" + rMinOfGrRd + ",MnTpRdU=" + lMinOfGrRd + " Where river='" + escapeSqlText(curRiver) + "' And reach='" + escapeSqlText(curReach) + "' And RS=" + curRs + " And structype='" + escapeSqlText(openType) + "'";
                }
                else
                {
                    // Same update as above, aimed at the downstream column set.
                    strSQL = "Update multipleStruc Set mxLoCdD=" + grElevMax + ",LmnTpRdD=" + lMinOfGrRd + ",RmnTpRdD=" + rMinOfGrRd + ",MnTpRdD=" + lMinOfGrRd + " Where river='" + escapeSqlText(curRiver) + "' And reach='" + escapeSqlText(curReach) + "' And RS=" + curRs + " And structype='" + escapeSqlText(openType) + "'";
                }

                // The UPDATE applies to every multipleStruc row matching river, reach, RS and
                // structype. RecordsAffected is not examined, so matching no row still returns
                // true.
                mCon.Execute(strSQL, out RecordsAffected, 0);

                // Releasing these references has no effect on the result. The database update
                // above is this routine's output.
                pt2 = null;

                staList = null;
                grList = null;
                rdList = null;
                ittList = null;
                xySecList = null;
                xyLnList = null;

                lmnLvTpRdList = null;
                pt2 = null;

                xyPt = null;

                pt3 = null;

                xySec = null;
                xySecA = null;
                xySecB = null;

                // True is returned only after the UPDATE has executed without throwing.
                return true;
            }
            catch (Exception e)
            {
                // The error log gets the message, the stack trace and a routine label, and the
                // caller sees false.
                Program.writeToErrorLog(e.Message, e.StackTrace, "computeGrRdDataMultipleOpen()");
                return false;
            }
        }

        /// <summary>
        /// Compute Ground and ROW Data for Multiple Openings (Bridge or Culvert)
        /// </summary>
        /// <param name="mCon">ADO Database Connection to HEC-RAS Database</param>
        /// <param name="grrdRec">Recordset of Ground and Right of Way Data</param>
        /// <param name="encrStaL">Structure Left River Station on Upstream Face (or Unstar Line if No Structure)</param>
        /// <param name="encrStaR">Structure Right River Station on Upstream Face (or Unstar Line if No Structure)</param>
        /// <param name="staL">Left River Station of Cross Section</param>
        /// <param name="staR">Right River Station of Cross Section</param>
        /// <param name="grXmin">Left Minimum Station Where ROW Data is Available</param>
        /// <param name="grXmax">Right Maximum Station Where ROW Data is Available</param>
        /// <param name="curRiver">River Name</param>
        /// <param name="curReach">Reach Name</param>
        /// <param name="curRs">River Station</param>
        /// <param name="curStruc">Up or Dn (Upstream or Downstream)</param>
        /// <param name="openType">Open Type (e.g. Bridge)</param>
        /// <returns>True when completed, false on error</returns>
        private static bool computeGrRdDataMultipleOpen(ADODB.Connection mCon, ADODB.Recordset grrdRec, float encrStaL, float encrStaR, float staL, float staR, float grXmin, float grXmax, string curRiver, string curReach, float curRs, string curStruc, string openType)
        {
            // Any exception below is logged and returns false. Selected flags cleared or culvert
            // rows already saved before the failure remain in the database.
            try
            {
                //Variables - Begin
                object RecordsAffected; //intermediate

                // ptA and ptB bound the opening on the left and right. They start at the first and
                // last neighbours of the selected run and are then moved to where lines from that
                // run meet the ground profile.
                Point2 ptA = new Point2(), ptB = new Point2();

                ArrayList staList = new ArrayList();
                ArrayList grList = new ArrayList();
                ArrayList rdList = new ArrayList();
                ArrayList ittList = new ArrayList();
                ArrayList xySecList = new ArrayList();
                ArrayList xyLnList = new ArrayList();

                ArrayList lmnLvTpRdList = new ArrayList();

                Point2 pt2;
                pt2 = new Point2();
                Point2 xyPt = new Point2();

                Point3 pt3 = new Point3();

                // Scratch endpoints for one ground segment of xySecList while searching for
                // intersections.
                Point2 pt2B = new Point2();
                Point2 pt2C = new Point2();

                Point4 xySec = new Point4();
                Point4 xySecB = new Point4();
                Point4 xySecA = new Point4();

                // ptLB and ptLC end up referring to the first and last Point2 objects in xyLnList,
                // not copies of them.
                Point2 ptLB = null;
                Point2 ptLC = null;

                int SkipSta = 0;
                int CalcSta = 0;
                int NumLN = 0;
                int SrchInd = 0;
                // Loop index for the right-to-left segment walk.
                int i;

                // SubsecEndInd holds SkipSta at the most recent selected entry. Because SkipSta -
                // 1 indexes that entry, SubsecEndInd itself indexes the entry just after it.
                int SubsecEndInd = 0;

                // Set to 1 when the endpoint being examined is itself one of the ground points in
                // lmnLvTpRdList.
                int exitLoop = 0;

                int curGrFg = -9999;
                int curRdFg = -9999;
                int curSelect = -9999;
                int curRdId = -9999;

                float ctrStaL, ctrElvL, ctrLoHi, ctrLoLo, ctrStaElvMn;

                int intersectFg = -9999;
                int seqMin = -9999;
                float encrStaElvHi, encrStaElvMn;

                ptA.x = -9999.0f;
                ptA.y = -9999.0f;
                ptB.x = -9999.0f;
                ptB.y = -9999.0f;

                //Variables - End

                grrdRec.MoveFirst();

                // The reading loop builds the same lists and clears the same flags as in
                // computeGrRdDataMultipleStructure. The additions are SubsecEndInd and the later
                // intersection search.
                while (grrdRec.EOF == false)
                {
                    // Rows missing any of the four numeric fields are skipped without being
                    // counted or recorded.
                    if (grrdRec.Fields["station"].Value != System.DBNull.Value &&
                        grrdRec.Fields["elevation"].Value != System.DBNull.Value &&
                        grrdRec.Fields["hi"].Value != System.DBNull.Value &&
                        grrdRec.Fields["lo"].Value != System.DBNull.Value)
                    {
                        NumLN++;

                        curSelect = -9999;
                        curGrFg = -9999;
                        curRdFg = -9999;

                        // A value Convert.ToSingle cannot handle throws and ends the routine
                        // through the catch.
                        ctrStaL = Convert.ToSingle(grrdRec.Fields["station"].Value);
                        ctrElvL = Convert.ToSingle(grrdRec.Fields["elevation"].Value);
                        ctrLoHi = Convert.ToSingle(grrdRec.Fields["hi"].Value);
                        ctrLoLo = Convert.ToSingle(grrdRec.Fields["lo"].Value);

                        if (grrdRec.Fields["selected"].Value != System.DBNull.Value)
                        {
                            curSelect = Convert.ToInt32(grrdRec.Fields["selected"].Value);
                        }

                        staList.Add(ctrStaL);

                        if (grrdRec.Fields["gr_id"].Value != System.DBNull.Value)
                        {
                            curGrFg = Convert.ToInt32(grrdRec.Fields["gr_id"].Value);
                            grList.Add(curGrFg);
                        }

                        if (grrdRec.Fields["rd_id"].Value != System.DBNull.Value)
                        {
                            curRdFg = Convert.ToInt32(grrdRec.Fields["rd_id"].Value);
                            rdList.Add(curRdFg);
                            // curRdId keeps the last non-null rd_id read, whatever its range, for
                            // computeMnTpRd.
                            curRdId = curRdFg;
                        }

                        // Rows outside the ground window are recorded in staList and the id lists
                        // only.
                        if (ctrStaL >= grXmin && ctrStaL <= grXmax)
                        {
                            //No Structure - No Projection  
                            if (encrStaL == -9999.0f && encrStaR == -9999.0f)
                            {
                                if (ctrStaL >= staL && ctrStaL <= staR)
                                {
                                    // SkipSta counts xySecList entries, so SkipSta - 1 indexes the
                                    // entry added next.
                                    SkipSta++;

                                    xySec = new Point4();
                                    xySec.Value1 = ctrStaL;
                                    xySec.Value2 = ctrElvL;
                                    xySec.Value3 = ctrLoHi;
                                    xySec.Value4 = ctrLoLo;
                                    xySecList.Add(xySec);

                                    if (curGrFg != -9999)
                                    {
                                        CalcSta++;

                                        xyPt = new Point2();
                                        xyPt.x = ctrStaL;
                                        xyPt.y = ctrElvL;
                                        lmnLvTpRdList.Add(xyPt);
                                    }

                                    // The first in-range entry may not start a selected run, so
                                    // its flag is cleared in the database and locally.
                                    if (curSelect == 1 && SkipSta == 1)
                                    {
                                        grrdRec.Fields["selected"].Value = 0;
                                        grrdRec.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                                        curSelect = 0;
                                    }
                                    else if (curSelect == 1 && SkipSta == 2)
                                    {
                                        // A selected second entry with the same station and lo as
                                        // the first is a duplicate and loses its flag. For
                                        // example, (100, 12.0) twice.
                                        xySecA = (Point4)xySecList[SkipSta - 1];
                                        xySecB = (Point4)xySecList[SkipSta - 2];
                                        if (xySecA.Value1 == xySecB.Value1)
                                        {
                                            if (xySecA.Value4 == xySecB.Value4)
                                            {
                                                grrdRec.Fields["selected"].Value = 0;
                                                grrdRec.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                                                curSelect = 0;
                                            }
                                        }
                                    }

                                    if (curSelect == 1)
                                    {
                                        SrchInd++;
                                        // The entry just added supplies the station and lo for
                                        // xyLnList.
                                        xySec = (Point4)xySecList[SkipSta - 1];
                                        xyPt = new Point2();
                                        if (xyPt != null && xySec != null)
                                        {
                                            xyPt.x = xySec.Value1;
                                            xyPt.y = xySec.Value4;
                                            xyLnList.Add(xyPt);
                                        }
                                        //SubsecEndInd used to determine the starting sta/elv when computing 
                                        // intersection points to determined passageway overtopping line
                                        SubsecEndInd = SkipSta;
                                        // Only the first selected entry sets ptA. Later ones only
                                        // extend xyLnList and move SubsecEndInd.
                                        if (SrchInd == 1)
                                        {
                                            if (SkipSta > 1)
                                            {
                                                xySecA = (Point4)xySecList[SkipSta - 2];
                                                ptA.x = xySecA.Value1;
                                                ptA.y = xySecA.Value4;
                                            }
                                            else
                                            {
                                                ptA.x = -9999.0f;
                                                ptA.y = -9999.0f;
                                            }

                                            //ptB computed after minimum of xyLnList determined

                                        }
                                    }
                                }
                            }

                            //Structure but No Projection or Projection Only
                            else
                            {
                                if (ctrStaL >= staL && ctrStaL <= staR)
                                {
                                    // As in the structure routine, only rows inside
                                    // encrStaL..encrStaR are added. Rows on either side only
                                    // refresh pt2/pt3.
                                    if (ctrStaL >= encrStaL && ctrStaL <= encrStaR)
                                    {
                                        SkipSta++;

                                        //Project to End-of-Structure
                                        if (SkipSta == 1 && NumLN != 1)
                                        {

                                            // At the first in-structure row with earlier rows
                                            // read, the list restarts with a projected point at
                                            // encrStaL, and ittList restarts with one 0.
                                            xySecList = new ArrayList();

                                            ittList = new ArrayList();
                                            ittList.Add(0);

                                            //General Line Form of Point A and Point B
                                            if (ctrStaL == pt2.x)
                                            {
                                                // Equal stations mean the outside row's elevation,
                                                // hi and lo are used directly instead of calling
                                                // interpolate.
                                                ctrStaElvMn = pt2.y; //bottom
                                                encrStaElvHi = pt3.High;
                                                encrStaElvMn = pt3.Low;
                                            }
                                            else
                                            {  //Project to Left Bank Station
                                                // interpolate is given the last outside row and the
                                                // current row and evaluated at encrStaL. For
                                                // example, rows at 90 and 110 with encrStaL 100
                                                // yield values at station 100.
                                                ctrStaElvMn = interpolate(pt2.x, ctrStaL, pt2.y, ctrElvL, encrStaL);
                                                encrStaElvHi = interpolate(pt2.x, ctrStaL, pt3.High, ctrLoHi, encrStaL);
                                                encrStaElvMn = interpolate(pt2.x, ctrStaL, pt3.Low, ctrLoLo, encrStaL);
                                            }

                                            xySec = new Point4();
                                            if (xySec != null)
                                            {
                                                xySec.Value1 = encrStaL;
                                                xySec.Value2 = ctrStaElvMn;
                                                xySec.Value3 = encrStaElvHi;  //hi
                                                xySec.Value4 = encrStaElvMn;  //lo
                                            }

                                            xySecList.Add(xySec);

                                            // Counting the projected entry keeps SkipSta - 1
                                            // pointing at the newest entry once the row's own
                                            // entry is added. For example, 1 becomes 2 for
                                            // [projected, current].
                                            SkipSta = SkipSta + 1;
                                        }

                                        xySec = new Point4();
                                        if (xySec != null)
                                        {
                                            xySec.Value1 = ctrStaL;
                                            xySec.Value2 = ctrElvL;
                                            xySec.Value3 = ctrLoHi;
                                            xySec.Value4 = ctrLoLo;
                                        }

                                        xySecList.Add(xySec);

                                        if (curGrFg != -9999)
                                        {
                                            CalcSta++;

                                            xyPt = new Point2();
                                            xyPt.x = ctrStaL;
                                            xyPt.y = ctrElvL;
                                            lmnLvTpRdList.Add(xyPt);
                                        }

                                        // SkipSta is 1 only when the first in-structure row is
                                        // also the first row read. Otherwise the projection has
                                        // raised it to 2.
                                        if (curSelect == 1 && SkipSta == 1)
                                        {
                                            grrdRec.Fields["selected"].Value = 0;
                                            grrdRec.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                                        }
                                        else if (curSelect == 1 && SkipSta == 2)
                                        {
                                            // After a projection, the projected point and the
                                            // current row are compared. A match on both station
                                            // and lo clears the flag.
                                            xySecA = (Point4)xySecList[SkipSta - 1];
                                            xySecB = (Point4)xySecList[SkipSta - 2];
                                            if (xySecA != null && xySecB != null)
                                            {
                                                if (xySecA.Value1 == xySecB.Value1)
                                                {
                                                    if (xySecA.Value4 == xySecB.Value4)
                                                    {
                                                        grrdRec.Fields["selected"].Value = 0;
                                                        grrdRec.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                                                    }
                                                }
                                            }
                                        }

                                        // Re-reading the field picks up a 0 written just above, so
                                        // a cleared row is not counted as selected.
                                        curSelect = -9999;

                                        if (grrdRec.Fields["selected"].Value != System.DBNull.Value)
                                        {
                                            curSelect = Convert.ToInt32(grrdRec.Fields["selected"].Value);
                                        }

                                        if (curSelect == 1)
                                        {
                                            SrchInd++;
                                            // The newest entry's station and lo go into xyLnList,
                                            // as in the no-structure branch.
                                            xySec = (Point4)xySecList[SkipSta - 1];
                                            xyPt = new Point2();
                                            if (xyPt != null && xySec != null)
                                            {
                                                xyPt.x = xySec.Value1;
                                                xyPt.y = xySec.Value4;
                                                xyLnList.Add(xyPt);
                                            }
                                            //SubsecEndInd used to determine the starting sta/elv when computing 
                                            // intersection points to determined passageway overtopping line
                                            SubsecEndInd = SkipSta;
                                            // On the first selected entry, ptA takes the previous
                                            // entry, which may be the projected point at encrStaL.
                                            if (SrchInd == 1)
                                            {
                                                if (SkipSta > 1)
                                                {
                                                    xySecA = (Point4)xySecList[SkipSta - 2];
                                                    if (xySecA != null && ptA != null)
                                                    {
                                                        ptA.x = xySecA.Value1;
                                                        ptA.y = xySecA.Value4;
                                                    }
                                                }
                                                else
                                                {
                                                    ptA.x = -9999.0f;
                                                    ptA.y = -9999.0f;
                                                }

                                                //ptB computed after minimum of xyLnList determined

                                            }
                                        }
                                    }
                                    else if (ctrStaL < encrStaL) //Outside Structure and Upstream of Structure
                                    {
                                        // A row before the span becomes the latest outside point
                                        // for the left projection.
                                        seqMin++;

                                        pt2.x = ctrStaL;
                                        pt2.y = ctrElvL;

                                        pt3.x = ctrStaL;
                                        pt3.High = ctrLoHi;
                                        pt3.Low = ctrLoLo;
                                    }
                                    else if (ctrStaL > encrStaR)
                                    {
                                        // A row past the span also refreshes pt2/pt3 before the
                                        // guarded right-side projection.
                                        seqMin++;

                                        pt2.x = ctrStaL;
                                        pt2.y = ctrElvL;

                                        pt3.x = ctrStaL;
                                        pt3.High = ctrLoHi;
                                        pt3.Low = ctrLoLo;

                                        //Project to End-of-Structure
                                        if (intersectFg == 0)
                                        {
                                            // The flag is set before projecting, so this block
                                            // runs at most once per call.
                                            intersectFg = 1;

                                            // The bump comes before the test. With no in-structure
                                            // entries yet SkipSta becomes 1 and nothing is added.
                                            SkipSta = SkipSta + 1;
                                            if (SkipSta != 1)
                                            {
                                                ittList.Add(0);

                                                //General Line Form of Point A and Point B
                                                if (ctrStaL == pt2.x)
                                                {
                                                    ctrStaElvMn = pt2.y; //bottom
                                                    encrStaElvHi = pt3.High;
                                                    encrStaElvMn = pt3.Low;
                                                }
                                                else
                                                {  //Project to Right Bank Station                                                        
                                                    ctrStaElvMn = interpolate(pt2.x, ctrStaL, pt2.y, ctrElvL, encrStaL);
                                                    encrStaElvHi = interpolate(pt2.x, ctrStaL, pt3.High, ctrLoHi, encrStaL);
                                                    encrStaElvMn = interpolate(pt2.x, ctrStaL, pt3.Low, ctrLoLo, encrStaL);
                                                }

                                                xySec = new Point4();
                                                if (xySec != null)
                                                {
                                                    xySec.Value1 = encrStaL;
                                                    xySec.Value2 = ctrStaElvMn;
                                                    xySec.Value3 = encrStaElvHi;  //hi
                                                    xySec.Value4 = encrStaElvMn;  //lo
                                                }

                                                // The right-side projected entry goes after all
                                                // in-structure entries in xySecList.
                                                xySecList.Add(xySec);

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The cursor advances for every row, so the loop ends at EOF.
                    grrdRec.MoveNext();
                }

                //Retrieve Max of Ground
                float grElevMax = -9999.0f;
                // NumPt identifies the first selected point during the pass below.
                int NumPt = 0;
                ADODB.Recordset oRecordset;

                // A single pass over the selected points records the first (ptLB), the last (ptLC)
                // and the highest lo. For example, y values 12.0, 15.5 and 14.0 give grElevMax
                // 15.5. With no selected points, grElevMax stays -9999.
                foreach (Point2 pt in xyLnList)
                {
                    NumPt++;
                    if (NumPt == 1)
                    {
                        ptLB = pt;
                    }

                    ptLC = pt;

                    if (pt.y >= grElevMax)
                    {
                        grElevMax = pt.y;
                    }
                }

                //Intersect between ptA and ptLB
                if (SkipSta > 1 && SrchInd != 0 && CalcSta != 0)
                {
                    // The search runs only with at least two section entries, at least one
                    // selected entry and at least one ground point. When no entry came before the
                    // first selected one, ptA becomes the same object as ptLB and the first
                    // xyLnList item, so later writes to ptA.x and ptA.y also change them.
                    if (ptA.x == -9999.0f)
                    {
                        ptA = ptLB;
                    }

                    // ptB is taken from the entry right after the last selected one. For example,
                    // SubsecEndInd 4 and SkipSta 6 give xySecList[4]. If the last selected entry
                    // is also the last entry, ptB keeps its -9999 values.
                    if (SubsecEndInd + 1 <= SkipSta)
                    {
                        xySec = (Point4)xySecList[SubsecEndInd];
                        ptB.x = xySec.Value1;
                        ptB.y = xySec.Value4;
                    }

                    //If Structure Point Retrieve Index
                    foreach (object o in lmnLvTpRdList)
                    {
                        // The match uses exact float equality on both station and elevation
                        // against the ground points.
                        if (((Point2)o).x == ptLB.x && ((Point2)o).y == ptLB.y)
                        {
                            exitLoop = 1;
                            break;
                        }
                    }

                    // When the first selected point is itself a ground point, ptA is set to it and
                    // no intersection is searched for.
                    if (exitLoop == 1)
                    {
                        ptA = ptLB;
                    }
                    else
                    {
                        // The line through ptA and ptLB is read from LineA, LineB and LineC right
                        // after the call. It is copied to the First* values because the next call
                        // overwrites those shared values.
                        generalFormLineCalc(ptA, ptLB);
                        FirstLineA = LineA;
                        FirstLineB = LineB;
                        FirstLineC = LineC;

                        // From here SkipSta is a 1-based position in xySecList and no longer
                        // counts entries. Each step pairs an entry with the one before it.
                        SkipSta = 0;
                        foreach (Point4 val in xySecList)
                        {
                            SkipSta++;
                            if (SkipSta > 1)
                            {
                                // Ground segments use elevation (Value2), whereas the selected
                                // points carry lo (Value4).
                                pt2C.x = val.Value1;
                                pt2C.y = val.Value2;
                                xySec = (Point4)xySecList[SkipSta - 2];
                                pt2B.x = xySec.Value1;
                                pt2B.y = xySec.Value2;
                                generalFormLineCalc(pt2B, pt2C);
                                SecondLineA = LineA;
                                SecondLineB = LineB;
                                SecondLineC = LineC;
                                // The crossing point is read from intersectX and intersectY right
                                // after this call, so it must come before the tests below.
                                intersectionPointCalc(FirstLineA, FirstLineB, FirstLineC, SecondLineA, SecondLineB, SecondLineC);
                                // For a horizontal ground segment only the x position is checked.
                                // It must lie between ptA and ptLB and within the segment.
                                if (pt2B.x != pt2C.x && pt2B.y == pt2C.y) //Horizontal Line When Structure Exists
                                {
                                    if (intersectX >= ptA.x && intersectX <= ptLB.x && intersectX >= pt2B.x && intersectX <= pt2C.x)
                                    {
                                        ptA.x = intersectX;
                                        ptA.y = intersectY;
                                        if (SkipSta > 1)
                                        {
                                            // SkipSta is above 1 inside this loop, so the first
                                            // qualifying segment from the left ends the search.
                                            break;
                                        }
                                    }
                                }
                                else if (intersectX >= ptA.x && intersectX <= ptLB.x && intersectX >= pt2B.x && intersectX <= pt2C.x) //points
                                {
                                    // For sloped segments the crossing must also fall between the
                                    // segment's end elevations, which rules out points that lie on
                                    // the extended line but off the segment.
                                    if ((intersectY <= pt2B.y && intersectY >= pt2C.y) || (intersectY >= pt2B.y && intersectY <= pt2C.y)) //eliminating points that aren't on the line
                                    {
                                        ptA.x = intersectX;
                                        ptA.y = intersectY;
                                        if (SkipSta > 1)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The flag is reset so the right-hand test starts clean.
                    exitLoop = 0;
                    foreach (object o in lmnLvTpRdList)
                    {
                        // The last selected point is checked against the ground points by exact
                        // station and elevation.
                        if (((Point2)o).x == ptLC.x && ((Point2)o).y == ptLC.y)
                        {
                            exitLoop = 1;
                            break;
                        }
                    }

                        if (exitLoop == 1)
                        {
                            // When the last selected point is a ground point, ptB becomes that
                            // same object, which is also the last xyLnList item.
                            ptB = ptLC;
                        }
                        else
                        {
                            // The line from ptLC to ptB is built once and copied before segment
                            // lines overwrite LineA, LineB and LineC.
                            generalFormLineCalc(ptLC, ptB);
                            FirstLineA = LineA;
                            FirstLineB = LineB;
                            FirstLineC = LineC;

                            // Segments are walked from right to left without a break. Each
                            // qualifying crossing replaces ptB, and because ptB.x is also the
                            // upper bound of the test, later crossings must lie further left. For
                            // example, hits at 140 and then 130 leave ptB at 130.
                            SkipSta = xySecList.Count - 1;
                            for (i = SkipSta; i > 0; i--)
                            {
                                xySec = (Point4)xySecList[i];
                                pt2C.x = xySec.Value1;
                                pt2C.y = xySec.Value2;
                                xySec = (Point4)xySecList[i - 1];
                                pt2B.x = xySec.Value1;
                                pt2B.y = xySec.Value2;
                                generalFormLineCalc(pt2B, pt2C);
                                SecondLineA = LineA;
                                SecondLineB = LineB;
                                SecondLineC = LineC;
                                intersectionPointCalc(FirstLineA, FirstLineB, FirstLineC, SecondLineA, SecondLineB, SecondLineC);
                                // A crossing counts when it lies between ptLC and the current ptB
                                // and within the segment's station range.
                                if (intersectX >= ptLC.x && intersectX <= ptB.x && intersectX >= pt2B.x && intersectX <= pt2C.x)
                                {
                                    ptB.x = intersectX;
                                    ptB.y = intersectY;
                                }
                            }
                        }
                }

                // The recordset object is created for every opening type, but only the culvert
                // case opens and closes it.
                oRecordset = new ADODB.RecordsetClass();

                float lMinOfGrRd = 9999.0f;
                float rMinOfGrRd = 9999.0f;
                float LAbutSta = -9999.0f;
                float RAbutSta = -9999.0f;
                // The abutment elevations are written out with their -9999 initial values.
                float LAbutElev = -9999.0f;
                float RAbutElev = -9999.0f;

                string strSQL = "";
                string rdSel = "";

                // Bridge is tested before "Culv Group". An openType containing neither leaves
                // rdSel empty, so the switch writes nothing and the routine still returns true.
                if (openType.IndexOf("Bridge") != -1)
                {
                    rdSel = "Bridge";
                }
                else if (openType.IndexOf("Culv Group") != -1)
                {
                    rdSel = "Culvert";
                }

                switch (rdSel)
                {
                    case "Bridge":

                        // When both ptA and ptB still hold -9999, the abutment stations stay at
                        // -9999 for computeMnTpRd and the UPDATE.
                        if (ptA.x == -9999.0f && ptB.x == -9999.0f)
                        {
                            lMinOfGrRd = -9999.0f;
                            rMinOfGrRd = -9999.0f;
                        }
                        else
                        {
                            // ptA or ptB can only be set after a selected entry is found, so
                            // xyLnList has at least one item here. Its first and last stations
                            // become the left and right abutment stations.
                            xyPt = (Point2)xyLnList[0];
                            LAbutSta = xyPt.x;
                            xyPt = (Point2)xyLnList[xyLnList.Count - 1];
                            RAbutSta = xyPt.x;
                        }

                        //LmnTpRd and RmnTpRd
                        pt2 = computeMnTpRd(staList, grList, rdList, ittList, xySecList, curRdId, staL, staR, LAbutSta, RAbutSta);
                        // computeMnTpRd is given the abutment stations found above. Its x is taken
                        // as the left minimum and its y as the right minimum.
                        lMinOfGrRd = pt2.x;
                        rMinOfGrRd = pt2.y;

                        // Only an exact "-UP" fills the upstream columns. Any other value fills
                        // the downstream ones.
                        if (curStruc == "-UP")
                        {
                            // MnTpRd is the smaller of the two minima. For example, left 105.2 and
                            // right 104.8 store 104.8. Text values pass through escapeSqlText.
                            strSQL = "Update multiopen Set LAbutStU=" + LAbutSta + ",LAbutElvU=" + LAbutElev + ",RAbutStU=" + RAbutSta + ",RAbutElvU=" + RAbutElev + ",mxLoCdU=" + grElevMax + ",LmnTpRdU=" + lMinOfGrRd + ",RmnTpRdU=" + rMinOfGrRd + ",MnTpRdU=" + Math.Min(lMinOfGrRd, rMinOfGrRd) + " Where river='" + escapeSqlText(curRiver) + "' And reach='" + escapeSqlText(curReach) + "' And RS=" + curRs + " And opentype='" + escapeSqlText(openType) + "'";
                        }
                        else
                        {
                            strSQL = "Update multiopen Set LAbutStD=" + LAbutSta + ",LAbutElvD=" + LAbutElev + ",RAbutStD=" + RAbutSta + ",RAbutElvD=" + RAbutElev + ",mxLoCdD=" + grElevMax + ",LmnTpRdD=" + lMinOfGrRd + ",RmnTpRdD=" + rMinOfGrRd + ",MnTpRdD=" + Math.Min(lMinOfGrRd, rMinOfGrRd) + " Where river='" + escapeSqlText(curRiver) + "' And reach='" + escapeSqlText(curReach) + "' And RS=" + curRs + " And opentype='" + escapeSqlText(openType) + "'";
                        }

                        // The UPDATE applies to every multiopen row matching river, reach, RS and
                        // opentype. RecordsAffected is not examined.
                        mCon.Execute(strSQL, out RecordsAffected, 0);
                        break;
                    case "Culvert":

                        //Retrieve Culvert Data
                        float lMnTpRd = -9999.0f;
                        // These hold the per-culvert results and are recomputed for each culvert
                        // row.
                        float rMnTpRd = -9999.0f;
                        float LAbutS = -9999.0f;
                        float RAbutS = -9999.0f;
                        float mxLoCd = -9999.0f;

                        string cType;

                        float span;
                        float rise;
                        float USCenR;
                        float USCenL;
                        float DSCenR;
                        float DSCenL;
                        float USLAbut;
                        float USRAbut;
                        float DSLAbut;
                        float DSRAbut;
                        float USInvert;
                        float DSInvert;

                        if (staL == -99999.0f && staR == 99999.0f)
                        {
                            strSQL = "Select * From culvert WHERE [River]='" + escapeSqlText(curRiver) + "' AND [Reach]='" + escapeSqlText(curReach) + "' AND [RS]=" + curRs;
                        }
                        else
                        {
                            strSQL = "Select * From culvert WHERE [River]='" + escapeSqlText(curRiver) + "' AND [Reach]='" + escapeSqlText(curReach) + "' AND [RS]=" + curRs;
                        }

                        // The dynamic cursor with batch optimistic locking lets the field
                        // assignments below be saved row by row through UpdateBatch.
                        oRecordset.Open(strSQL, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);

                        // With no culvert rows nothing is written, but the recordset is still
                        // closed below.
                        if (oRecordset.EOF != true && oRecordset.BOF != true)
                        {
                            oRecordset.MoveFirst();

                            while (oRecordset.EOF == false)
                            {
                                // Each culvert row is handled on its own. Convert.ToSingle throws
                                // on a null field, which aborts the routine, while rows already
                                // saved stay saved.
                                cType = Convert.ToString(oRecordset.Fields["culvertType"].Value);
                                rise = Convert.ToSingle(oRecordset.Fields["rise"].Value);
                                span = Convert.ToSingle(oRecordset.Fields["span"].Value);
                                USCenR = Convert.ToSingle(oRecordset.Fields["upstreamCenterlineStation"].Value);
                                USCenL = Convert.ToSingle(oRecordset.Fields["upstreamCenterlineStation"].Value);
                                DSCenR = Convert.ToSingle(oRecordset.Fields["dnstreamCenterlineStation"].Value);
                                DSCenL = Convert.ToSingle(oRecordset.Fields["dnstreamCenterlineStation"].Value);
                                USInvert = Convert.ToSingle(oRecordset.Fields["upstreaminvertelev"].Value);
                                DSInvert = Convert.ToSingle(oRecordset.Fields["dnstreaminvertelev"].Value);

                                // The abutment offset from the centerline depends on the
                                // upper-cased culvert type.
                                switch (cType.ToUpper())
                                {
                                    case "SEMI-CIRCLE":

                                        // A semi-circle is offset by the full rise on each side.
                                        // For example, centerline 500 and rise 4 give 496 and 504.
                                        USLAbut = USCenL - rise;
                                        USRAbut = USCenR + rise;
                                        DSLAbut = DSCenL - rise;
                                        DSRAbut = DSCenR + rise;

                                        break;
                                    case "CIRCULAR":

                                        // A circle is offset by half the rise. For example,
                                        // centerline 500 and rise 6 give 497 and 503.
                                        USLAbut = USCenL - (rise / 2);
                                        USRAbut = USCenR + rise / 2;
                                        DSLAbut = DSCenL - rise / 2;
                                        DSRAbut = DSCenR + rise / 2;

                                        break;
                                    default:

                                        // Any other type is offset by half the span. For example,
                                        // centerline 500 and span 10 give 495 and 505.
                                        USLAbut = USCenL - span / 2;
                                        USRAbut = USCenR + span / 2;
                                        DSLAbut = DSCenL - span / 2;
                                        DSRAbut = DSCenR + span / 2;

                                        break;
                                }

                                // Only an exact "-DN" picks the downstream face. Any other value
                                // picks the upstream face.
                                if (curStruc == "-DN")
                                {
                                    LAbutS = DSLAbut;
                                    RAbutS = DSRAbut;
                                    // The stored value is the crown elevation, rise plus invert.
                                    // For example, rise 6 and invert 100 give 106.
                                    mxLoCd = rise + DSInvert;
                                }
                                else
                                {
                                    LAbutS = USLAbut;
                                    RAbutS = USRAbut;
                                    mxLoCd = rise + USInvert;
                                }

                                // computeMnTpRd is called once per culvert row, with that
                                // culvert's own abutment stations and the same point lists.
                                pt2 = computeMnTpRd(staList, grList, rdList, ittList, xySecList, curRdId, staL, staR, LAbutS, RAbutS);
                                lMnTpRd = pt2.x;
                                rMnTpRd = pt2.y;

                                if (curStruc == "-DN")
                                {
                                    oRecordset.Fields["LAbutStD"].Value = LAbutS;
                                    oRecordset.Fields["RAbutStD"].Value = RAbutS;
                                    oRecordset.Fields["mxLoCdD"].Value = mxLoCd;
                                    oRecordset.Fields["LmnTpRdD"].Value = lMnTpRd;
                                    oRecordset.Fields["RmnTpRdD"].Value = rMnTpRd;

                                    // The smaller minimum is stored, and a tie keeps the left
                                    // value, which is the same number.
                                    if (lMnTpRd <= rMnTpRd)
                                    {
                                        oRecordset.Fields["MnTpRdD"].Value = lMnTpRd;
                                    }
                                    else
                                    {
                                        oRecordset.Fields["MnTpRdD"].Value = rMnTpRd;
                                    }

                                    // Only the current culvert row is sent to the database, and it
                                    // is sent before moving to the next one.
                                    oRecordset.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                                }
                                else
                                {
                                    oRecordset.Fields["LAbutStU"].Value = LAbutS;
                                    oRecordset.Fields["RAbutStU"].Value = RAbutS;
                                    oRecordset.Fields["mxLoCdU"].Value = mxLoCd;
                                    oRecordset.Fields["LmnTpRdU"].Value = lMnTpRd;
                                    oRecordset.Fields["RmnTpRdU"].Value = rMnTpRd;

                                    // Upstream uses the same rule of keeping the smaller of the
                                    // two minima.
                                    if (lMnTpRd <= rMnTpRd)
                                    {
                                        oRecordset.Fields["MnTpRdU"].Value = lMnTpRd;
                                    }
                                    else
                                    {
                                        oRecordset.Fields["MnTpRdU"].Value = rMnTpRd;
                                    }

                                    oRecordset.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                                }

                                // Moving on after the save means each culvert row is written at
                                // most once per call.
                                oRecordset.MoveNext();
                            }

                        }

                        // Closing follows the loop even when the query returned no rows.
                        oRecordset.Close();
                        break;
                }

                // Clearing these references has no effect on the result. The database writes above
                // are the output.
                oRecordset = null;

                pt2 = null;

                staList = null;
                grList = null;
                rdList = null;
                ittList = null;
                xySecList = null;
                xyLnList = null;

                lmnLvTpRdList = null;
                pt2 = null;

                xyPt = null;

                pt3 = null;

                pt2B = null;
                pt2C = null;

                ptLB = null;
                ptLC = null;

                xySec = null;
                xySecA = null;
                xySecB = null;

                // True is returned after whichever write path applied, including the case where
                // the opening type matched neither bridge nor culvert.
                return true;
            }
            catch (Exception e)
            {
                // The error log gets the message, the stack trace and this routine's label, and
                // the caller sees false.
                Program.writeToErrorLog(e.Message, e.StackTrace, "computeGrRdDataMultipleOpen()");
                return false;
            }
        }
    }
}
