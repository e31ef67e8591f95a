/*
 * Computes abutment stations, maximum low chord and minimum top-of-road elevations for bridge,
 * culvert and inline weir cross sections, and writes them to the cs or culvert tables through an
 * ADO connection. computeGrRdData walks one structure's grroad rows and keeps the points inside
 * the station window, and also inside the encroachment window when one is set. The kept points
 * flagged selected form the opening, whose ends are then moved to where its chord meets the ground
 * line. computeMnTpRd derives left and right minimum top road from the kept points.
 * computeMnTpRdForMultipleStructure clears the selected flags and feeds each multiple-structure
 * row's upstream and downstream grroad points to computeGrRdDataMultipleStructure.
 */
using ADODB;
using System;
using System.Collections;
using System.Data.OleDb;
using System.Windows.Forms;

namespace checkras
{
    internal static partial class ExtractData
    {
        //Parameters to be calculated and stored in cs table
        //LAbutSt = LeftAbutmentStation
        //LAbutElv = LeftAbutmentElevation
        //RAbutSt = RightAbutmentStation
        //RAbutElv =RightAbutmentElevation
        //maxLoCd =MaximumLowChord
        //LmnTpRd =LeftMinimumTopRoad
        //RmnTpRd =RightMinimumTopRoad
        //MnTpRd  =MinimumTopRoad

        private static string EscapeSqlLiteral(string value)
        {
            // Doubles every single quote, so a'b becomes a''b and stays inside a quoted SQL
            // literal; a null value becomes an empty literal.
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns true when every step finishes and false after logging any caught exception. The
        /// value -9999 is the "unset" sentinel for every station and elevation here; encrStaL and
        /// encrStaR both at -9999 mean there is no encroachment. The previous-point and next-point
        /// logic takes the rows in recordset order, so that order must run by ascending station.
        /// The method may clear the selected field of grrdRec rows. strucName picks the branch that
        /// writes results, and curStruc is appended to it to match the struc column.
        /// </summary>
        private static bool computeGrRdData(string strucName, Connection mCon, Recordset grrdRec, Recordset csRec, float encrStaL, float encrStaR, float staL, float staR, float grXmin, float grXmax, string curRiver, string curReach, float curRs, string curStruc)
        {
            try
            {
                // p1 and p2 become the left and right ends of the opening; -9999 in x means that
                // end was not found.
                Point2 p1 = new Point2();
                Point2 p2 = new Point2();

                // listSt, listGrId and listRdId collect every complete row, inside or outside the
                // windows, and only go to computeMnTpRd. listGrData holds kept points as (station,
                // elevation, hi, lo). listEmptyRd holds (station, lo) for the selected kept
                // points. listRdStaEl holds (station, elevation) for kept points that have a
                // gr_id. listRdData is filled only when the encroachment branch resets the lists.
                ArrayList listSt = new ArrayList();
                ArrayList listGrId = new ArrayList();
                ArrayList listRdId = new ArrayList();
                ArrayList listRdData = new ArrayList();
                ArrayList listGrData = new ArrayList();
                ArrayList listEmptyRd = new ArrayList();
                ArrayList listRdStaEl = new ArrayList();

                // pt0 and pt3 remember the last point inside the station window but outside the
                // encroachment window; they supply the left side of the boundary point built at
                // encrStaL.
                Point2 pt0 = new Point2();
                Point3 pt3 = new Point3();
                Point2 pt1 = new Point2();
                Point2 pt2 = new Point2();
                Point2 firstRd = new Point2();
                Point2 curPt = new Point2();
                Point4 rec4 = new Point4();
                Point4 cur4 = new Point4();
                Point4 prev4 = new Point4();
                Point2 encrPoint = null;
                Point2 encrPoint1 = null;
                object rc;
                Recordset weirRec = new Recordset();
                Recordset culvRec = new Recordset();
                int grCount = 0;
                int rdCount = 0;
                int grPtCount = 0;
                int recCount = 0;
                int idx = 0;
                // lastRdIdx is the 1-based position of the last selected point in listGrData,
                // which makes listGrData[lastRdIdx] the kept point just after it.
                int lastRdIdx = 0;
                int found = 0;
                int rdIdVal;
                int grIdVal;
                // Holds the rd_id of the last complete row that had one, whatever its station.
                int lastRdId = -9999;
                int selected = -9999;
                float sta, elev, hi, lo, interpElev, interpHi, interpLo;
                string sql = "";

                p1.x = -9999f;
                p1.y = -9999f;
                p2.x = -9999f;
                p2.y = -9999f;

                grrdRec.MoveFirst();
                while (!grrdRec.EOF)
                {
                    // A row missing station, elevation, hi or lo is skipped entirely: it is not
                    // counted in recCount and not added to any list.
                    if (grrdRec.Fields["station"].Value != DBNull.Value && grrdRec.Fields["elevation"].Value != DBNull.Value && grrdRec.Fields["hi"].Value != DBNull.Value && grrdRec.Fields["lo"].Value != DBNull.Value)
                    {
                        recCount++;
                        selected = -9999;
                        grIdVal = -9999;
                        rdIdVal = -9999;
                        sta = Convert.ToSingle(grrdRec.Fields["station"].Value);
                        elev = Convert.ToSingle(grrdRec.Fields["elevation"].Value);
                        hi = Convert.ToSingle(grrdRec.Fields["hi"].Value);
                        lo = Convert.ToSingle(grrdRec.Fields["lo"].Value);
                        if (grrdRec.Fields["selected"].Value != DBNull.Value)
                        {
                            selected = Convert.ToInt32(grrdRec.Fields["selected"].Value);
                        }
                        // listSt grows for every complete row, but gr_id and rd_id are appended
                        // only when they are non-null, so the three lists line up index for index
                        // only when those columns are filled.
                        listSt.Add(sta);
                        if (grrdRec.Fields["gr_id"].Value != DBNull.Value)
                        {
                            grIdVal = Convert.ToInt32(grrdRec.Fields["gr_id"].Value);
                            listGrId.Add(grIdVal);
                        }
                        if (grrdRec.Fields["rd_id"].Value != DBNull.Value)
                        {
                            rdIdVal = Convert.ToInt32(grrdRec.Fields["rd_id"].Value);
                            listRdId.Add(rdIdVal);
                            lastRdId = rdIdVal;
                        }
                        // Rows outside the ground range [grXmin, grXmax] are ignored before either
                        // window test.
                        if (sta >= grXmin && sta <= grXmax)
                        {
                            // Without encroachment, every point inside [staL, staR] is kept.
                            if (encrStaL == -9999f && encrStaR == -9999f)
                            {
                                if (sta >= staL && sta <= staR)
                                {
                                    grCount++;
                                    rec4 = new Point4();
                                    rec4.Value1 = sta;
                                    rec4.Value2 = elev;
                                    rec4.Value3 = hi;
                                    rec4.Value4 = lo;
                                    listGrData.Add(rec4);
                                    if (grIdVal != -9999)
                                    {
                                        grPtCount++;
                                        curPt = new Point2();
                                        curPt.x = sta;
                                        curPt.y = elev;
                                        listRdStaEl.Add(curPt);
                                    }
                                    // A selected flag on the first kept point is cleared in the
                                    // database and locally, so the opening cannot start at the
                                    // window's first point.
                                    if (selected == 1 && grCount == 1)
                                    {
                                        grrdRec.Fields["selected"].Value = 0;
                                        grrdRec.UpdateBatch(AffectEnum.adAffectCurrent);
                                        selected = 0;
                                    }
                                    else if (selected == 1 && grCount == 2)
                                    {
                                        // On the second kept point the flag is cleared only when
                                        // it repeats the first point's station and lo, for example
                                        // two rows at station 50 both with lo 12.
                                        cur4 = listGrData[grCount - 1] as Point4;
                                        prev4 = listGrData[grCount - 2] as Point4;
                                        if (cur4.Value1 == prev4.Value1 && cur4.Value4 == prev4.Value4)
                                        {
                                            grrdRec.Fields["selected"].Value = 0;
                                            grrdRec.UpdateBatch(AffectEnum.adAffectCurrent);
                                            selected = 0;
                                        }
                                    }
                                    // Each selected point adds (station, lo) to listEmptyRd. The
                                    // first one also sets the provisional left end p1 to the kept
                                    // point before it, or to -9999 when nothing was kept earlier.
                                    if (selected == 1)
                                    {
                                        rdCount++;
                                        cur4 = listGrData[grCount - 1] as Point4;
                                        curPt = new Point2();
                                        curPt.x = cur4 != null ? cur4.Value1 : curPt.x;
                                        curPt.y = cur4 != null ? cur4.Value4 : curPt.y;
                                        listEmptyRd.Add(curPt);
                                        lastRdIdx = grCount;
                                        if (rdCount == 1)
                                        {
                                            if (grCount > 1)
                                            {
                                                prev4 = listGrData[grCount - 2] as Point4;
                                                p1.x = prev4.Value1;
                                                p1.y = prev4.Value4;
                                            }
                                            else
                                            {
                                                p1.x = -9999f;
                                                p1.y = -9999f;
                                            }
                                        }
                                    }
                                }
                            }
                            else if (sta >= staL && sta <= staR)
                            {
                                // With encroachment, a point is kept only when it lies inside both
                                // the station window and [encrStaL, encrStaR].
                                if (sta >= encrStaL && sta <= encrStaR)
                                {
                                    grCount++;
                                    // The first point inside the encroachment window, unless it is
                                    // also the first complete row, discards everything kept so
                                    // far. A boundary point at encrStaL is then inserted, built by
                                    // interpolate from pt0/pt3 and the current row, or copied from
                                    // pt0/pt3 when the stations are equal. grCount goes 1, then 2
                                    // after the boundary point, so the current point lands at
                                    // index 1 and grCount still equals listGrData.Count.
                                    if (grCount == 1 && recCount != 1)
                                    {
                                        listGrData = new ArrayList();
                                        listRdData = new ArrayList();
                                        // The single 0 here is read by computeMnTpRd as the road
                                        // flag of the boundary point.
                                        listRdData.Add(0);
                                        if (sta == pt0.x)
                                        {
                                            interpElev = pt0.y;
                                            interpHi = pt3.High;
                                            interpLo = pt3.Low;
                                        }
                                        else
                                        {
                                            interpElev = interpolate(pt0.x, sta, pt0.y, elev, encrStaL);
                                            interpHi = interpolate(pt0.x, sta, pt3.High, hi, encrStaL);
                                            interpLo = interpolate(pt0.x, sta, pt3.Low, lo, encrStaL);
                                        }
                                        cur4 = new Point4();
                                        if (cur4 != null)
                                        {
                                            cur4.Value1 = encrStaL;
                                            cur4.Value2 = interpElev;
                                            cur4.Value3 = interpHi;
                                            cur4.Value4 = interpLo;
                                        }
                                        listGrData.Add(cur4);
                                        grCount++;
                                    }
                                    cur4 = new Point4();
                                    if (cur4 != null)
                                    {
                                        cur4.Value1 = sta;
                                        cur4.Value2 = elev;
                                        cur4.Value3 = hi;
                                        cur4.Value4 = lo;
                                    }
                                    listGrData.Add(cur4);
                                    if (grIdVal != -9999)
                                    {
                                        grPtCount++;
                                        curPt = new Point2();
                                        curPt.x = sta;
                                        curPt.y = elev;
                                        listRdStaEl.Add(curPt);
                                    }
                                    // Same clearing rules as the branch without encroachment, but
                                    // selected is not reset locally. It is re-read from the field
                                    // below, so a cleared flag reads back as 0. When a boundary
                                    // point was inserted, grCount is already 2 for the first real
                                    // point, so only the duplicate rule can clear it.
                                    if (selected == 1 && grCount == 1)
                                    {
                                        grrdRec.Fields["selected"].Value = 0;
                                        grrdRec.UpdateBatch(AffectEnum.adAffectCurrent);
                                    }
                                    else if (selected == 1 && grCount == 2)
                                    {
                                        cur4 = listGrData[grCount - 1] as Point4;
                                        prev4 = listGrData[grCount - 2] as Point4;
                                        if (cur4 != null && prev4 != null && cur4.Value1 == prev4.Value1 && cur4.Value4 == prev4.Value4)
                                        {
                                            grrdRec.Fields["selected"].Value = 0;
                                            grrdRec.UpdateBatch(AffectEnum.adAffectCurrent);
                                        }
                                    }
                                    selected = -9999;
                                    if (grrdRec.Fields["selected"].Value != DBNull.Value)
                                    {
                                        selected = Convert.ToInt32(grrdRec.Fields["selected"].Value);
                                    }
                                    if (selected == 1)
                                    {
                                        rdCount++;
                                        cur4 = listGrData[grCount - 1] as Point4;
                                        curPt = new Point2();
                                        if (curPt != null && cur4 != null)
                                        {
                                            curPt.x = cur4.Value1;
                                            curPt.y = cur4.Value4;
                                            listEmptyRd.Add(curPt);
                                        }
                                        lastRdIdx = grCount;
                                        if (rdCount == 1)
                                        {
                                            if (grCount > 1)
                                            {
                                                prev4 = listGrData[grCount - 2] as Point4;
                                                if (prev4 != null)
                                                {
                                                    p1.x = prev4.Value1;
                                                    p1.y = prev4.Value4;
                                                }
                                            }
                                            else
                                            {
                                                p1.x = -9999f;
                                                p1.y = -9999f;
                                            }
                                        }
                                    }
                                }
                                else if (sta < encrStaL || sta > encrStaR)
                                {
                                    // Points inside the station window but outside the
                                    // encroachment window overwrite pt0/pt3, so the last one seen
                                    // before the first point inside the window is the one used for
                                    // the boundary point.
                                    pt0.x = sta;
                                    pt0.y = elev;
                                    pt3.x = sta;
                                    pt3.High = hi;
                                    pt3.Low = lo;
                                }
                            }
                        }
                    }
                    grrdRec.MoveNext();
                }

                // maxLoCd becomes the highest lo among the selected points. encrPoint and
                // encrPoint1 are the first and last selected points, and both stay null when
                // nothing was selected.
                float maxLoCd = -9999f;
                idx = 0;
                float lMnTpRd, rMnTpRd, mnTpRd, lAbutSt, rAbutSt, lAbutElv, rAbutElv;
                foreach (Point2 rdPt in listEmptyRd)
                {
                    idx++;
                    if (idx == 1)
                    {
                        encrPoint = rdPt;
                    }
                    encrPoint1 = rdPt;
                    if (rdPt.y >= maxLoCd)
                    {
                        maxLoCd = rdPt.y;
                    }
                }
                // The ends are refined only when at least two points were kept and there is at
                // least one selected point and one ground point; otherwise p1 and p2 keep the
                // values set in the loop.
                if (grCount > 1 && rdCount != 0 && grPtCount != 0)
                {
                    // When no kept point came before the opening, the left end starts at the first
                    // selected point itself.
                    if (p1.x == -9999f)
                    {
                        p1 = encrPoint;
                    }
                    // p2 is the kept point right after the last selected one, taken as (station,
                    // lo). If the last selected point is also the last kept point, p2 stays at
                    // -9999.
                    if (lastRdIdx + 1 <= grCount)
                    {
                        rec4 = listGrData[lastRdIdx] as Point4;
                        p2.x = rec4.Value1;
                        p2.y = rec4.Value4;
                    }
                    // The match needs the same station and the selected point's lo equal to that
                    // ground point's elevation; on a match the left end is the first selected
                    // point itself.
                    foreach (Point2 grPt in listRdStaEl)
                    {
                        if (grPt.x == encrPoint.x && grPt.y == encrPoint.y)
                        {
                            found = 1;
                            break;
                        }
                    }
                    if (found == 1)
                    {
                        p1 = encrPoint;
                    }
                    else
                    {
                        // Otherwise the chord from p1 to the first selected point is intersected
                        // with each ground segment. The line coefficients are read from LineA,
                        // LineB and LineC after each generalFormLineCalc call and copied, because
                        // the next call overwrites them. The intersection is read from intersectX
                        // and intersectY.
                        generalFormLineCalc(p1, encrPoint);
                        FirstLineA = LineA;
                        FirstLineB = LineB;
                        FirstLineC = LineC;
                        idx = 0;
                        foreach (Point4 grPt4 in listGrData)
                        {
                            idx++;
                            pt2.x = grPt4.Value1;
                            pt2.y = grPt4.Value2;
                            // For idx 1, Math.Max makes pt1 the same point as pt2, giving a
                            // zero-length first segment; after that pt1 is the previous kept
                            // point, using ground elevation rather than lo.
                            rec4 = listGrData[Math.Max(idx - 2, 0)] as Point4;
                            pt1.x = rec4.Value1;
                            pt1.y = rec4.Value2;
                            generalFormLineCalc(pt1, pt2);
                            SecondLineA = LineA;
                            SecondLineB = LineB;
                            SecondLineC = LineC;
                            intersectionPointCalc(FirstLineA, FirstLineB, FirstLineC, SecondLineA, SecondLineB, SecondLineC);
                            // A horizontal ground segment is accepted on the x-range tests alone;
                            // any other segment also needs intersectY between its end elevations.
                            // Each accepted hit moves p1, which narrows the x range for later
                            // segments. The loop stops at the first hit after the first segment.
                            if (pt1.x != pt2.x && pt1.y == pt2.y)
                            {
                                if (intersectX >= p1.x && intersectX <= encrPoint.x && intersectX >= pt1.x && intersectX <= pt2.x)
                                {
                                    p1.x = intersectX;
                                    p1.y = intersectY;
                                    if (idx > 1)
                                    {
                                        break;
                                    }
                                }
                            }
                            else if (intersectX >= p1.x && intersectX <= encrPoint.x && intersectX >= pt1.x && intersectX <= pt2.x)
                            {
                                if ((intersectY <= pt1.y && intersectY >= pt2.y) || (intersectY >= pt1.y && intersectY <= pt2.y))
                                {
                                    p1.x = intersectX;
                                    p1.y = intersectY;
                                    if (idx > 1)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    found = 0;
                    foreach (Point2 grPt in listRdStaEl)
                    {
                        if (grPt.x == encrPoint1.x && grPt.y == encrPoint1.y)
                        {
                            found = 1;
                            break;
                        }
                    }
                    if (found == 1)
                    {
                        p2 = encrPoint1;
                    }
                    else
                    {
                        // The right end uses the same test for the chord from the last selected
                        // point to p2, but only against the last ground segment in listGrData.
                        generalFormLineCalc(encrPoint1, p2);
                        FirstLineA = LineA;
                        FirstLineB = LineB;
                        FirstLineC = LineC;
                        idx = listGrData.Count - 1;
                        if (idx > 0)
                        {
                            rec4 = listGrData[idx] as Point4;
                            pt2.x = rec4.Value1;
                            pt2.y = rec4.Value2;
                            rec4 = listGrData[idx - 1] as Point4;
                            pt1.x = rec4.Value1;
                            pt1.y = rec4.Value2;
                            generalFormLineCalc(pt1, pt2);
                            SecondLineA = LineA;
                            SecondLineB = LineB;
                            SecondLineC = LineC;
                            intersectionPointCalc(FirstLineA, FirstLineB, FirstLineC, SecondLineA, SecondLineB, SecondLineC);
                            if (intersectX >= encrPoint1.x && intersectX <= p2.x && intersectX >= pt1.x && intersectX <= pt2.x)
                            {
                                p2.x = intersectX;
                                p2.y = intersectY;
                            }
                        }
                    }
                }

                // Abutment elevations are never computed in this method, so they are always
                // written as -9999.
                lMnTpRd = 9999f;
                rMnTpRd = 9999f;
                mnTpRd = -9999f;
                lAbutSt = -9999f;
                rAbutSt = -9999f;
                lAbutElv = -9999f;
                rAbutElv = -9999f;

                switch (strucName)
                {
                    // Nothing is computed or written for this structure name.
                    case "MultipleOpen":
                        break;

                    case "Bridge":
                        // With neither end found, the abutment stations stay -9999; otherwise they
                        // are the first and last selected stations. The -9999 road values set here
                        // are replaced whenever computeMnTpRd returns a point.
                        if (p1.x == -9999f && p2.x == -9999f)
                        {
                            lMnTpRd = -9999f;
                            rMnTpRd = -9999f;
                        }
                        else
                        {
                            firstRd = listEmptyRd[0] as Point2;
                            curPt = listEmptyRd[listEmptyRd.Count - 1] as Point2;
                            lAbutSt = firstRd.x;
                            rAbutSt = curPt.x;
                        }
                        // computeMnTpRd returns null only after catching an exception, and then
                        // nothing is written; otherwise mnTpRd is the lower of the left and right
                        // minimums.
                        curPt = computeMnTpRd(listSt, listGrId, listRdId, listRdData, listGrData, lastRdId, staL, staR, lAbutSt, rAbutSt);
                        if (curPt != null)
                        {
                            lMnTpRd = curPt.x;
                            rMnTpRd = curPt.y;
                            if (lMnTpRd <= rMnTpRd)
                            {
                                mnTpRd = lMnTpRd;
                            }
                            else
                            {
                                mnTpRd = rMnTpRd;
                            }
                            // The row is matched on river, reach, rs and struc equal to strucName
                            // plus curStruc; for example, Bridge with -DN matches struc Bridge-DN.
                            sql = "Update cs Set LAbutSt=" + lAbutSt + ",LAbutElv=" + lAbutElv + ",RAbutSt=" + rAbutSt + ",RAbutElv=" + rAbutElv + ",maxLoCd=" + maxLoCd + ",LmnTpRd=" + lMnTpRd + ",RmnTpRd=" + rMnTpRd + ",MnTpRd=" + mnTpRd + " Where river='" + EscapeSqlLiteral(curRiver) + "' And reach='" + EscapeSqlLiteral(curReach) + "' And rs=" + curRs + " And struc='" + EscapeSqlLiteral(strucName + curStruc) + "'";
                            mCon.Execute(sql, out rc, 0);
                        }
                        break;

                    case "Culvert":
                        {
                            float rise = -9999f;
                            float span = -9999f;
                            float upCentL = -9999f;
                            float upCentR = -9999f;
                            float dnCentL = -9999f;
                            float dnCentR = -9999f;
                            float upLAbut = -9999f;
                            float upRAbut = -9999f;
                            float dnLAbut = -9999f;
                            float dnRAbut = -9999f;
                            float upInvert = -9999f;
                            float dnInvert = -9999f;
                            // Every culvert row at this river, reach and RS is processed, and each
                            // gets its own abutment, low chord and top-road values.
                            sql = "Select * From culvert WHERE [River]='" + EscapeSqlLiteral(curRiver) + "' AND [Reach]='" + EscapeSqlLiteral(curReach) + "' AND [RS]=" + curRs;
                            culvRec.Open(sql, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                            if (!culvRec.EOF && !culvRec.BOF)
                            {
                                culvRec.MoveFirst();
                                while (!culvRec.EOF)
                                {
                                    // Convert.ToSingle on a DBNull field throws, which ends the
                                    // method through the catch with false.
                                    string culvType = Convert.ToString(culvRec.Fields["culvertType"].Value);
                                    rise = Convert.ToSingle(culvRec.Fields["rise"].Value);
                                    span = Convert.ToSingle(culvRec.Fields["span"].Value);
                                    upCentL = Convert.ToSingle(culvRec.Fields["upstreamCenterlineStation"].Value);
                                    // Left and right centerlines both come from the same
                                    // centerline column; each abutment is the centerline minus or
                                    // plus a half width.
                                    upCentR = Convert.ToSingle(culvRec.Fields["upstreamCenterlineStation"].Value);
                                    dnCentL = Convert.ToSingle(culvRec.Fields["dnstreamCenterlineStation"].Value);
                                    dnCentR = Convert.ToSingle(culvRec.Fields["dnstreamCenterlineStation"].Value);
                                    upInvert = Convert.ToSingle(culvRec.Fields["upstreaminvertelev"].Value);
                                    dnInvert = Convert.ToSingle(culvRec.Fields["dnstreaminvertelev"].Value);
                                    switch (culvType.ToUpper())
                                    {
                                        // A semi-circle uses the full rise as the half width, a
                                        // circular culvert uses half the rise, and any other type
                                        // uses half the span. For example, circular with rise 4 at
                                        // centerline 100 gives 98 and 102, and span 6 otherwise
                                        // gives 97 and 103.
                                        case "SEMI-CIRCLE":
                                            upLAbut = upCentL - rise;
                                            upRAbut = upCentR + rise;
                                            dnLAbut = dnCentL - rise;
                                            dnRAbut = dnCentR + rise;
                                            break;

                                        case "CIRCULAR":
                                            upLAbut = upCentL - rise / 2f;
                                            upRAbut = upCentR + rise / 2f;
                                            dnLAbut = dnCentL - rise / 2f;
                                            dnRAbut = dnCentR + rise / 2f;
                                            break;

                                        default:
                                            upLAbut = upCentL - span / 2f;
                                            upRAbut = upCentR + span / 2f;
                                            dnLAbut = dnCentL - span / 2f;
                                            dnRAbut = dnCentR + span / 2f;
                                            break;
                                    }
                                    // Only "-DN" selects the downstream values and D-suffixed
                                    // fields; any other curStruc uses the upstream ones.
                                    if (curStruc == "-DN")
                                    {
                                        lAbutSt = dnLAbut;
                                        rAbutSt = dnRAbut;
                                        // Low chord is invert plus rise, for example invert 95
                                        // with rise 4 gives 99.
                                        maxLoCd = rise + dnInvert;
                                    }
                                    else
                                    {
                                        lAbutSt = upLAbut;
                                        rAbutSt = upRAbut;
                                        maxLoCd = rise + upInvert;
                                    }
                                    curPt = computeMnTpRd(listSt, listGrId, listRdId, listRdData, listGrData, lastRdId, staL, staR, lAbutSt, rAbutSt);
                                    // A null result, which means computeMnTpRd hit an exception,
                                    // stores -9999 for both sides instead of stopping.
                                    lMnTpRd = curPt != null ? curPt.x : -9999f;
                                    rMnTpRd = curPt != null ? curPt.y : -9999f;
                                    if (curStruc == "-DN")
                                    {
                                        culvRec.Fields["LAbutStD"].Value = lAbutSt;
                                        culvRec.Fields["RAbutStD"].Value = rAbutSt;
                                        culvRec.Fields["mxLoCdD"].Value = maxLoCd;
                                        culvRec.Fields["LmnTpRdD"].Value = lMnTpRd;
                                        culvRec.Fields["RmnTpRdD"].Value = rMnTpRd;
                                        if (lMnTpRd <= rMnTpRd)
                                        {
                                            culvRec.Fields["MnTpRdD"].Value = lMnTpRd;
                                        }
                                        else
                                        {
                                            culvRec.Fields["MnTpRdD"].Value = rMnTpRd;
                                        }
                                        // Writes the current culvert row; the recordset was opened
                                        // batch-optimistic, so UpdateBatch is what sends the
                                        // change.
                                        culvRec.UpdateBatch(AffectEnum.adAffectCurrent);
                                    }
                                    else
                                    {
                                        culvRec.Fields["LAbutStU"].Value = lAbutSt;
                                        culvRec.Fields["RAbutStU"].Value = rAbutSt;
                                        culvRec.Fields["mxLoCdU"].Value = maxLoCd;
                                        culvRec.Fields["LmnTpRdU"].Value = lMnTpRd;
                                        culvRec.Fields["RmnTpRdU"].Value = rMnTpRd;
                                        if (lMnTpRd <= rMnTpRd)
                                        {
                                            culvRec.Fields["MnTpRdU"].Value = lMnTpRd;
                                        }
                                        else
                                        {
                                            culvRec.Fields["MnTpRdU"].Value = rMnTpRd;
                                        }
                                        culvRec.UpdateBatch(AffectEnum.adAffectCurrent);
                                    }
                                    culvRec.MoveNext();
                                }
                            }
                            // Culvert results go only to the culvert table; the cs table is not
                            // updated in this branch.
                            culvRec.Close();
                        }
                        break;

                    case "InlineWeir":
                        // Unlike the bridge branch, abutments are taken when either end was found;
                        // listEmptyRd then has at least one point.
                        if (p1.x != -9999f || p2.x != -9999f)
                        {
                            firstRd = listEmptyRd[0] as Point2;
                            curPt = listEmptyRd[listEmptyRd.Count - 1] as Point2;
                            lAbutSt = firstRd.x;
                            rAbutSt = curPt.x;
                        }
                        else
                        {
                            lMnTpRd = -9999f;
                            rMnTpRd = -9999f;
                        }
                        // When no end was found, computeMnTpRd receives -9999 abutments. The left
                        // minimum then only counts stations at or below -9999, while the right
                        // minimum counts every station.
                        curPt = computeMnTpRd(listSt, listGrId, listRdId, listRdData, listGrData, lastRdId, staL, staR, lAbutSt, rAbutSt);
                        if (curPt != null)
                        {
                            lMnTpRd = curPt.x;
                            rMnTpRd = curPt.y;
                            if (lMnTpRd <= rMnTpRd)
                            {
                                mnTpRd = lMnTpRd;
                            }
                            else
                            {
                                mnTpRd = rMnTpRd;
                            }
                        }
                        // The low chord from the selected points is discarded. It becomes
                        // gateInvert plus height from the last weir row that has both, for example
                        // 90 plus 5 gives 95, or -9999 when no row does.
                        maxLoCd = -9999f;
                        sql = "Select * From inlineWeir WHERE [River]='" + EscapeSqlLiteral(curRiver) + "' AND [Reach]='" + EscapeSqlLiteral(curReach) + "' AND [RS]=" + curRs;
                        weirRec.Open(sql, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                        if (!weirRec.EOF && !weirRec.BOF)
                        {
                            weirRec.MoveFirst();
                            while (!weirRec.EOF)
                            {
                                if (weirRec.Fields["gateInvert"].Value != DBNull.Value && weirRec.Fields["height"].Value != DBNull.Value)
                                {
                                    maxLoCd = Convert.ToSingle(weirRec.Fields["gateInvert"].Value) + Convert.ToSingle(weirRec.Fields["height"].Value);
                                }
                                weirRec.MoveNext();
                            }
                        }
                        weirRec.Close();
                        // Uses the same cs row key as the bridge branch.
                        sql = "Update cs Set LAbutSt=" + lAbutSt + ",LAbutElv=" + lAbutElv + ",RAbutSt=" + rAbutSt + ",RAbutElv=" + rAbutElv + ",maxLoCd=" + maxLoCd + ",LmnTpRd=" + lMnTpRd + ",RmnTpRd=" + rMnTpRd + ",MnTpRd=" + mnTpRd + " Where river='" + EscapeSqlLiteral(curRiver) + "' And reach='" + EscapeSqlLiteral(curReach) + "' And rs=" + curRs + " And struc='" + EscapeSqlLiteral(strucName + curStruc) + "'";
                        mCon.Execute(sql, out rc, 0);
                        break;

                    default:
                        break;
                }

                return true;
            }
            catch (Exception error)
            {
                // Any failure, including a missing field or a failed SQL statement, is logged
                // under this method's name and reported as false.
                Program.writeToErrorLog(error.Message, error.StackTrace, "computeGrRdData()");
                return false;
            }
        }

        /// <summary>
        /// Returns true after every multipleStruc row is processed and false after logging any
        /// caught exception. For each row it gathers the encroachment range and the upstream and
        /// downstream ground station ranges. It then hands the matching grroad points for each side
        /// to computeGrRdDataMultipleStructure with "-UP" or "-DN".
        /// </summary>
        private static bool computeMnTpRdForMultipleStructure(Connection mCon)
        {
            try
            {
                Recordset grrdRec;
                Recordset encrRec;
                Recordset grRec;
                Recordset strucRec;

                string sql;
                object rc;
                // Clears the selected flag on every grroad row, in every river and reach, before
                // any structure is processed.
                sql = "Update grroad Set selected = 0";
                mCon.Execute(sql, out rc, 0);

                string curRiver;
                string curReach;
                string curStruc;
                string subStruc;

                float curRs;
                float encrStaL;
                float encrStaR;
                float staL;
                float staR;
                float staLDn;
                float staRDn;

                float lowChordCentStaUp;
                float lowChordCentStaDn;
                grRec = new Recordset();
                grrdRec = new Recordset();
                encrRec = new Recordset();
                strucRec = new Recordset();

                sql = "Select * from multipleStruc";
                strucRec.Open(sql, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                if (!strucRec.EOF && !strucRec.BOF)
                {
                    strucRec.MoveFirst();
                    while (!strucRec.EOF)
                    {
                        // These direct casts need a string or a boxed float in the field; DBNull
                        // or another numeric type throws and sends the method to the catch.
                        curRiver = (string)strucRec.Fields["river"].Value;
                        curReach = (string)strucRec.Fields["reach"].Value;
                        curStruc = (string)strucRec.Fields["strucType"].Value;
                        subStruc = (string)strucRec.Fields["struc"].Value;
                        curRs = (float)strucRec.Fields["rs"].Value;
                        staL = (float)strucRec.Fields["staLUp"].Value;
                        staR = (float)strucRec.Fields["staRUp"].Value;
                        staLDn = (float)strucRec.Fields["staLDn"].Value;
                        staRDn = (float)strucRec.Fields["staRDn"].Value;
                        lowChordCentStaUp = (float)strucRec.Fields["centerStaUp"].Value;
                        lowChordCentStaDn = (float)strucRec.Fields["centerStaDn"].Value;

                        // -9999 on both sides means no encroachment when no ENCR row exists.
                        encrStaL = -9999;
                        encrStaR = -9999;

                        /*extract encr*/
                        sql = "Select * From ENCR WHERE river='" + EscapeSqlLiteral(curRiver) + "' And reach='" + EscapeSqlLiteral(curReach) + "' And rs=" + curRs + " Order By value1,value2";
                        // Sorting by value1 then value2 and reading the last row selects the pair
                        // with the largest value1, with ties broken by the largest value2.
                        encrRec.Open(sql, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                        if (!encrRec.EOF && !encrRec.BOF)
                        {
                            encrRec.MoveLast();
                            encrStaL = Convert.ToSingle(encrRec.Fields["value1"].Value);
                            encrStaR = Convert.ToSingle(encrRec.Fields["value2"].Value);
                        }

                        encrRec.Close();

                        float grXmax = -9999;
                        float grXmin = -9999;
                        float grXmaxDn = -9999;
                        float grXminDn = -9999;

                        /*extract grukup*/
                        sql = "Select * From gr Where river='" + EscapeSqlLiteral(curRiver) + "' And reach='" + EscapeSqlLiteral(curReach) + "' And rs=" + curRs + " And struc Like '%-UP' Order By [station]";
                        // LIKE '%-UP' matches every struc ending in -UP at this cross section, not
                        // only this sub structure. The first and last rows by station give the
                        // minimum and maximum of the ground range.
                        grRec.Open(sql, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                        if (!grRec.EOF && !grRec.BOF)
                        {
                            grRec.MoveFirst();
                            grXmin = (float)grRec.Fields["station"].Value;
                            grRec.MoveLast();
                            grXmax = (float)grRec.Fields["station"].Value;
                        }
                        grRec.Close();

                        /*extract grukdn*/
                        sql = "Select * From gr Where river='" + EscapeSqlLiteral(curRiver) + "' And reach='" + EscapeSqlLiteral(curReach) + "' And rs=" + curRs + " And struc Like '%-DN' Order By [station]";
                        // Same range lookup for the downstream ground points; both stay -9999 when
                        // there are none.
                        grRec.Open(sql, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                        if (!grRec.EOF && !grRec.BOF)
                        {
                            grRec.MoveFirst();
                            grXminDn = (float)grRec.Fields["station"].Value;
                            grRec.MoveLast();
                            grXmaxDn = (float)grRec.Fields["station"].Value;
                        }
                        grRec.Close();

                        /*extract grroad up*/
                        sql = "Select * From grroad Where river='" + EscapeSqlLiteral(curRiver) + "' And reach='" + EscapeSqlLiteral(curReach) + "' And rs=" + curRs + " And Struc='" + EscapeSqlLiteral(subStruc) + "-UP" + "' Order By station,gr_id,rd_id";
                        // Picks only this sub structure's upstream points, sorted by station, then
                        // gr_id, then rd_id.
                        grrdRec.Open(sql, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                        if (!grrdRec.EOF && !grrdRec.BOF)
                        {
                            grrdRec.MoveFirst();
                            // Upstream uses the up station window, the -UP ground range and the
                            // shared encroachment range.
                            computeGrRdDataMultipleStructure(mCon, grrdRec, encrStaL, encrStaR, staL, staR, grXmin, grXmax, curRiver, curReach, curRs, "-UP", curStruc);
                        }

                        // Each recordset is closed before its next Open so the same Recordset
                        // object can be reused.
                        grrdRec.Close();
                        /*extract grroad dn */
                        sql = "Select * From grroad Where river='" + EscapeSqlLiteral(curRiver) + "' And reach='" + EscapeSqlLiteral(curReach) + "' And rs=" + curRs + " And Struc='" + EscapeSqlLiteral(subStruc) + "-DN" + "' Order By station,gr_id,rd_id";
                        grrdRec.Open(sql, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                        if (!grrdRec.EOF && !grrdRec.BOF)
                        {
                            // Downstream uses the down station window and the -DN ground range,
                            // with the same encroachment range as upstream.
                            computeGrRdDataMultipleStructure(mCon, grrdRec, encrStaL, encrStaR, staLDn, staRDn, grXminDn, grXmaxDn, curRiver, curReach, curRs, "-DN", curStruc);
                        }
                        grrdRec.Close();
                        strucRec.MoveNext();
                    }
                }
                strucRec.Close();
                return true;
            }
            catch (Exception error)
            {
                Program.writeToErrorLog(error.Message, error.StackTrace, "computeMnTpRdForMultipleStructure()");
                return false;
            }
        }

        /// <summary>
        /// Calculate minimum top road elevation
        /// </summary>
        /// <param name="st"></param> : station
        /// <param name="grId"></param>:ground ID
        /// <param name="rdId"></param>: RoadId
        /// <param name="rdData"></param>:road data
        /// <param name="grData"></param>: ground data
        /// <param name="lastRd"></param>: last road
        /// <param name="staL"></param>: station left through river
        /// <param name="staR"></param>: station right through river
        /// <param name="LAbutSta"></param>: Left Abutment station
        /// <param name="RAbutSta"></param>: Right Abutment station
        /// <returns>Minimum top road</returns>
        private static Point2 computeMnTpRd(ArrayList st, ArrayList grId, ArrayList rdId, ArrayList rdData, ArrayList grData, float lastRd, float staL, float staR, float LAbutSta, float RAbutSta)
        {
            // Returns (left minimum, right minimum) top of road, with -9999 for a side that has no
            // qualifying point, or null after logging an exception. An empty grId or rdId list
            // throws on the index and gives null.
            try
            {
                int firstBoundChk = 0;
                int lastBoundChk = 0;
                float valToCheck = -9999.0f;
                float sta = -9999.0f;
                float grElev = -9999.0f;
                float rdHi = -9999.0f;
                int i = 0;
                float minLft = -9999.0f;
                float minRgt = -9999.0f;
                Point4 pt4 = new Point4();
                minLft = 99999f;
                minRgt = 99999f;
                // When the first two rows share a station and carry complementary flags
                // (ground-only then road-only, or the reverse), the first entry is marked as both;
                // this changes the caller's lists.
                if (st.Count >= 2)
                {
                    if (object.Equals(st[0], st[1]))
                    {
                        if ((Convert.ToInt32(grId[0]) == 1) && (Convert.ToInt32(rdId[0]) == 0) && (Convert.ToInt32(grId[1]) == 0) && (Convert.ToInt32(rdId[1]) == 1))
                        {
                            grId[0] = 1;
                            rdId[0] = 1;
                        }
                        if ((Convert.ToInt32(grId[0]) == 0) && (Convert.ToInt32(rdId[0]) == 1) && (Convert.ToInt32(grId[1]) == 1) && (Convert.ToInt32(rdId[1]) == 0))
                        {
                            grId[0] = 1;
                            rdId[0] = 1;
                        }
                    }
                }
                // The first row is classed as 1 for road-only, 2 for ground and road, or 3 for any
                // other flag pair.
                if (Convert.ToInt32(grId[0]) == 0 && Convert.ToInt32(rdId[0]) == 1)
                {
                    firstBoundChk = 1;
                }
                else if (Convert.ToInt32(grId[0]) == 1 && Convert.ToInt32(rdId[0]) == 1)
                {
                    firstBoundChk = 2;
                }
                else
                {
                    firstBoundChk = 3;
                }
                // The last row is classed as 4 when both ids are 0, 5 when both are non-zero, or 6
                // otherwise.
                if (Convert.ToInt32(grId[grId.Count - 1]) == 0 && Convert.ToInt32(rdId[rdId.Count - 1]) == 0)
                {
                    lastBoundChk = 4;
                }
                else if (Convert.ToInt32(grId[grId.Count - 1]) != 0 && Convert.ToInt32(rdId[rdId.Count - 1]) != 0)
                {
                    lastBoundChk = 5;
                }
                else
                {
                    lastBoundChk = 6;
                }

                // With a single kept point no minimum is taken, so both sides end as -9999.
                if (grData.Count > 1)
                {
                    i = 0;
                    foreach (Point4 pt in grData)
                    {
                        i++;
                        sta = pt.Value1;
                        grElev = pt.Value2;
                        rdHi = pt.Value3;
                        if (sta >= staL && sta <= staR)
                        {
                            // Each point's top is the higher of ground elevation and road hi.
                            if (grElev >= rdHi)
                            {
                                valToCheck = grElev;
                            }
                            else
                            {
                                valToCheck = rdHi;
                            }
                            // The rdData flag is read at the same position as the point and only
                            // while that position exists in rdData. A matching flag under class 3
                            // or 6 makes the point use its ground elevation alone.
                            if (firstBoundChk == 3 && i <= rdData.Count && Convert.ToInt32(rdData[i - 1]) == 1)
                            {
                                valToCheck = grElev;
                            }
                            if (lastBoundChk == 6 && i <= rdData.Count && Convert.ToInt32(rdData[i - 1]) == lastRd)
                            {
                                valToCheck = grElev;
                            }
                            // The left minimum covers points at or left of the right abutment, and
                            // the right minimum covers points at or right of the left abutment.
                            // For example, tops 102, 98 and 101 at stations 10, 20 and 30 with
                            // abutments 15 and 25 give 98 on both sides.
                            if (sta <= RAbutSta && valToCheck <= minLft)
                            {
                                minLft = valToCheck;
                            }
                            if (sta >= LAbutSta && valToCheck <= minRgt)
                            {
                                minRgt = valToCheck;
                            }
                        }
                    }
                }
                // 99999 marks a side with no qualifying point and becomes the usual -9999
                // sentinel.
                if (minLft == 99999)
                {
                    minLft = -9999;
                }
                if (minRgt == 99999)
                {
                    minRgt = -9999;
                }

                // x carries the left minimum and y the right minimum; callers take the lower of
                // the two as the overall minimum.
                return new Point2() { x = minLft, y = minRgt };
            }
            catch (Exception error)
            {
                Program.writeToErrorLog(error.Message, error.StackTrace, "computeMnTpRd()");
                return null;
            }
        }
    }
}
