/*
 * Fills in next-point columns on the ground (gr) and road point tables, merges both into GRROAD,
 * then estimates missing ground elevations and road hi/lo values by interpolating along each
 * cross-section. It also flags points where the road low value sits above the ground, writes
 * end-point summaries per section to cs, and writes opening centre and abutment station strings to
 * deck. The stages must run in this order, because each one reads columns the previous stage
 * wrote. Six recordsets and several locals (notably num) are shared across stages. sqlText escapes
 * text values that are spliced into the SQL strings.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using ADODB;

namespace checkras
{
    static partial class ExtractData
    {
       
        /// <summary>
        /// Runs every stage against the supplied open connection and returns true when all of them
        /// finish. Any exception from a query, a cursor move, a cast or a conversion is logged
        /// through Program.writeToErrorLog with the method name, and the method returns false. No
        /// transaction wraps the stages, so tables keep whatever the completed steps had already
        /// written.
        /// </summary>
        private static bool computeAbutment(ADODB.Connection mCon)
        {
            // A single try covers the whole method, so one bad row in any table stops every later
            // stage.
            try
            {
                // Each recordset serves one table throughout: rs for gr, rs1 for road, rs2 for
                // grroad, rs3 for deck, rst for tmp and rsm for multiopen. An ADO recordset cannot
                // be opened again while it is open, so every Open below is paired with a Close
                // before the same object is reused.
                Recordset rs = new RecordsetClass();
                Recordset rs1 = new RecordsetClass();
                Recordset rs2 = new RecordsetClass();
                Recordset rs3 = new RecordsetClass();
                Recordset rst = new RecordsetClass();
                Recordset rsm = new RecordsetClass();

                string str; int i = 0, n = 0;
                string strucSuffix = "";

                // -9999 is the "no value" sentinel for every float here. It is also written to the
                // database as-is: road hi/lo for stations outside any road segment, and cs end
                // points of empty sets. Later filters such as lo<> -9999 depend on that value.
                float x = -9999, y = -9999;
                long curId = -9999, prevId = -9999;
                int num = -9999;
                float hi = -9999, lo = -9999;

                //Computer nextX and nextY in GR Table

                for (i = 0; i <= 1; i++)
                {
                    // The loop runs twice, with i selecting the suffix for each pass.
                    if (i == 0) { strucSuffix = "-UP"; }
                    else { strucSuffix = "-DN"; }

                    //Computer number of GR Records
                    num = -9999;
                    strucSuffix = "";
                    x = -9999; y = -9999; curId = -9999; prevId = -9999;
                    // Because strucSuffix is empty at this point, the LIKE pattern is just '%'.
                    // That pattern matches every row whose struc is not null, so both passes count
                    // and walk the same set of gr rows.
                    str = "Select count(id) as numRec From gr Where [struc] LIKE '%" + strucSuffix + "'";

                    // The row count is taken first because the walk below identifies the final row
                    // by comparing its 1-based position n with num.
                    rs.Open(str, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockOptimistic, 0);
                    if (rs.BOF == false && rs.EOF == false)
                    {
                        rs.MoveFirst();
                        
                        // num stays -9999 when the aggregate returns no row, and the num > 0 test
                        // then skips the walk.
                        num = Convert.ToInt32(rs.Fields["numRec"].Value);
                    }
                    rs.Close();

                    //Computer nextX and nextX
                    if (num > 0)
                    {
                        // The sort groups points by section and structure, then by station. The
                        // walk treats an ID of 1 as the first point of a group, so IDs are
                        // expected to restart at 1 within each group.
                        str = "Select gr.* From gr Where [struc] LIKE '%" + strucSuffix + "' ORDER BY river,reach,rs,struc,station,id";

                        rs.Open(str, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockOptimistic, 0);
                        if (rs.BOF == false && rs.EOF == false)
                        {
                            // n is the 1-based position of the current row in the sorted set.
                            n = 0;
                            prevId = -9999; curId = -9999;
                            rs.MoveFirst();
                            while (!rs.EOF)
                            {
                                n = n + 1;
                                curId = Convert.ToInt32(rs.Fields["ID"].Value);
                                // For the first point of a group, the walk peeks at the following
                                // row and copies its station and elevation into this row's
                                // nextX/nextY. The copy happens only when that following row is
                                // not itself an ID 1, i.e. when the group has more than one point.
                                if (curId == 1)
                                {
                                    rs.MoveNext();
                                    x = Convert.ToSingle(rs.Fields["station"].Value);
                                    y = Convert.ToSingle(rs.Fields["elevation"].Value);

                                    long id = Convert.ToInt32(rs.Fields["ID"].Value);
                                    // MovePrevious brings the cursor back to the row being
                                    // processed, so the field writes and UpdateBatch land on it
                                    // and not on the row that was peeked at.
                                    rs.MovePrevious();
  
                                    if (id != curId)
                                    {
                                        rs.Fields["nextX"].Value = x;
                                        rs.Fields["nextY"].Value = y;
                                        // UpdateBatch with adAffectCurrent commits the pending
                                        // changes of the current row only.
                                        rs.UpdateBatch(AffectEnum.adAffectCurrent);
                                    }
                                }
                                else if (n != num)
                                {
                                    // A middle row whose ID rose from the previous row: its next
                                    // point is normally the following row.
                                    if (prevId < curId)
                                    {
                                        rs.MoveNext();
                                        x = Convert.ToSingle(rs.Fields["station"].Value);
                                        y = Convert.ToSingle(rs.Fields["elevation"].Value);

                                        long id = Convert.ToInt32(rs.Fields["ID"].Value);
                                        rs.MovePrevious();
                                        // A following ID of 1 means the next row starts a new
                                        // group, so this row is its group's last point and points
                                        // to itself. Example: IDs 1,2,3,1,2 at stations
                                        // 0,10,20,0,5 give nextX 10,20,20,5,5. The final 5 comes
                                        // from the last-row branch below.
                                        if (id != 1)
                                        {
                                            rs.Fields["nextX"].Value = x;
                                            rs.Fields["nextY"].Value = y;
                                            rs.UpdateBatch(AffectEnum.adAffectCurrent);
                                        }
                                        else
                                        {
                                            rs.Fields["nextX"].Value = rs.Fields["station"].Value;
                                            rs.Fields["nextY"].Value = rs.Fields["elevation"].Value;
                                            rs.UpdateBatch(AffectEnum.adAffectCurrent);
                                        }
                                    }
                                    else if (curId == 1)
                                    {
                                        rs.MoveNext();
                                        x = Convert.ToSingle(rs.Fields["station"].Value);
                                        y = Convert.ToSingle(rs.Fields["elevation"].Value);

                                        long id = Convert.ToInt32(rs.Fields["ID"].Value);
                                        rs.MovePrevious();
                                        if (id > curId)
                                        { rs.Fields["nextX"].Value = x;
                                        rs.Fields["nextY"].Value = y;
                                        rs.UpdateBatch(AffectEnum.adAffectCurrent);
                                        }
                                    }

                                }
                                else
                                {
                                    // The final row of the whole set has no following row to peek
                                    // at, so its next point is its own station and elevation.
                                    rs.Fields["nextX"].Value = rs.Fields["station"].Value;
                                    rs.Fields["nextY"].Value = rs.Fields["elevation"].Value;
                                    rs.UpdateBatch(AffectEnum.adAffectCurrent);
                                }
                                // prevId supplies the "ID increased" test for the next row. A row
                                // whose ID neither rose nor equals 1 is left unwritten.
                                prevId = curId;

                                rs.MoveNext();
                            }
                        }
                        rs.Close();
                    }


                    // Terrain
                    hi = -9999; lo = -9999;
                    //Computer number of GR Records
                    num = -9999;
                    strucSuffix = "";
                    x = -9999; y = -9999; curId = -9999; prevId = -9999;
                   
                    // The road table gets the same treatment. Here too the empty suffix makes the
                    // pattern '%', so every road row with a non-null struc is counted.
                    str = "Select count(id) as numRec From road Where [struc] LIKE '%" + strucSuffix + "'";

                    rs1.Open(str, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockOptimistic, 0);

                    if (rs1.BOF == false && rs1.EOF == false)
                    {
                        rs1.MoveFirst();
                        num = Convert.ToInt32(rs1.Fields["numRec"].Value);
            
                    }
                  
                    rs1.Close();

                    //Computer nextX and nextX
                    if (num > 0)
                    {
                        // This walk is the same as the gr walk, except that station, hi and lo of
                        // the following row go into nextX, nextHi and nextLo.
                        str = "Select * From road Where [struc] LIKE '%" + strucSuffix + "' ORDER BY river,reach,rs,struc,station,id";

                        rs1.Open(str, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockOptimistic, 0);

                       
                        n = 0;
                        prevId = -9999; curId = -9999;
                        if (rs1.BOF == false && rs1.EOF == false)
                        {
                            rs1.MoveFirst();
                            while (!rs1.EOF)
                            {
                                n = n + 1;
                                curId = Convert.ToInt32(rs1.Fields["ID"].Value);
                                // Unlike the gr walk, the first point of a group is written only
                                // when the following row's ID is greater than 1.
                                if (curId == 1)
                                {
                                    rs1.MoveNext();
                                    x = Convert.ToSingle(rs1.Fields["station"].Value);
                                    hi = Convert.ToSingle(rs1.Fields["hi"].Value);
                                    lo = Convert.ToSingle(rs1.Fields["lo"].Value);

                                    long id = Convert.ToInt32(rs1.Fields["ID"].Value);
                                    rs1.MovePrevious();
                                 
                                    // Example: a group with IDs 1,2 at stations 0 and 12 gives row
                                    // 1 nextX 12, with nextHi and nextLo taken from row 2.
                                    if (id > curId)
                                    {
                                        rs1.Fields["nextX"].Value = x;
                                        rs1.Fields["nextHi"].Value = hi;
                                        rs1.Fields["nextLo"].Value = lo;

                                        rs1.UpdateBatch(AffectEnum.adAffectCurrent);
                                    }
                                }
                                else if (n != num)
                                {
                                    if (prevId < curId)
                                    {
                                        rs1.MoveNext();
                                        x = Convert.ToSingle(rs1.Fields["station"].Value);
                                        hi = Convert.ToSingle(rs1.Fields["hi"].Value);
                                        lo = Convert.ToSingle(rs1.Fields["lo"].Value);


                                        long id = Convert.ToInt32(rs1.Fields["ID"].Value);
                                        rs1.MovePrevious();
                                        // A following ID of 1 closes the group, so the row's next
                                        // point repeats its own station, hi and lo, just as in the
                                        // gr walk.
                                        if (id != 1)
                                        {
                                            rs1.Fields["nextX"].Value = x;
                                            rs1.Fields["nextHi"].Value = hi;
                                            rs1.Fields["nextLo"].Value = lo;

                                            rs1.UpdateBatch(AffectEnum.adAffectCurrent);
                                        }
                                        else
                                        {
                                            rs1.Fields["nextX"].Value = rs1.Fields["station"].Value;
                                            rs1.Fields["nextHi"].Value = rs1.Fields["hi"].Value;
                                            rs1.Fields["nextLo"].Value = rs1.Fields["lo"].Value;
                                            rs1.UpdateBatch(AffectEnum.adAffectCurrent);
                                        }
                                    }
                                    else if (curId == 1)
                                    {
                                        rs1.MoveNext();
                                        x = Convert.ToSingle(rs1.Fields["station"].Value);
                                        hi = Convert.ToSingle(rs1.Fields["hi"].Value);
                                        lo = Convert.ToSingle(rs1.Fields["lo"].Value);

                                        long id = Convert.ToInt32(rs1.Fields["ID"].Value);
                                        rs1.MovePrevious();
                                        if (id > curId)
                                        {
                                            rs1.Fields["nextX"].Value = x;
                                            rs1.Fields["nextHi"].Value = hi;
                                            rs1.Fields["nextLo"].Value = lo;

                                            rs1.UpdateBatch(AffectEnum.adAffectCurrent);
                                        }
                                    }

                                }
                                else
                                {
                                    // For the final road row the values are only read into locals.
                                    // Nothing is written, so its next-point columns keep whatever
                                    // they held before.
                                    x = Convert.ToSingle(rs1.Fields["station"].Value);
                                    hi = Convert.ToSingle(rs1.Fields["hi"].Value);
                                    lo = Convert.ToSingle(rs1.Fields["lo"].Value);

                                    long id = Convert.ToInt32(rs1.Fields["ID"].Value);
                                }

                                // The previous ID is kept for the prevId < curId test on the next
                                // road row.
                                prevId = curId;

                                rs1.MoveNext();
                            }
                        }

                        rs1.Close();
                    }
                
                }

                object v;
                // GRROAD is emptied first so the two inserts rebuild it from scratch and a second
                // run does not duplicate rows.
                mCon.Execute("Delete * From GRROAD", out v, 0);

                // Left Join
                str = "INSERT INTO [GRROAD] ([River],[Reach],[RS],[Struc],[station],[Elevation],[Hi],[Lo],[gr_Id],[rd_id],[nextX_GR],[nextElv],[nextX_RD],[nextHi],[nextLo]) Select "
                    + "gr.[River],gr.[Reach],gr.[RS],gr.[Struc],gr.[station],gr.[elevation],road.[Hi],road.[Lo],gr.[Id],road.[id],gr.[nextX],gr.[nextY],road.[nextX],road.[nextHi],road.[nextLo] "
                    + "FROM [gr] LEFT JOIN [road] ON (gr.[River] = road.[River] AND gr.[Reach] = road.[Reach] AND gr.[RS] = road.[RS] AND gr.[struc] = road.[struc] AND gr.[station] = road.[station]) WHERE gr.[Struc] is not Null";

                // The left join keeps every gr row that has a struc. It pairs that row with the
                // road point at the same river, reach, rs, struc and station. Where no road point
                // exists at that station, Hi, Lo, rd_id, nextX_RD, nextHi and nextLo are null, and
                // the estimation pass below fills them in.
                mCon.Execute(str, out v, 0);

                // Right Join
                str = "INSERT INTO [GRROAD] ([River],[Reach],[RS],[Struc],[station],[Elevation],[Hi],[Lo],[gr_Id],[rd_id],[nextX_GR],[nextElv],[nextX_RD],[nextHi],[nextLo]) Select "
                + "road.[River],road.[Reach],road.[RS],road.[Struc],road.[Station],gr.[elevation],road.[Hi],road.[Lo],gr.[id],road.[Id] ,gr.[nextX],gr.[nextY],road.[nextX],road.[nextHi],road.[nextLo] "
                + "FROM (gr RIGHT JOIN road ON gr.[River] = road.[River] AND gr.[Reach] = road.[Reach] AND gr.[RS] = road.[RS] AND gr.[struc] = road.[struc] AND gr.[station] = road.[station]) WHERE "
                + "gr.[elevation] IS null AND road.[Struc] IS Not Null";

                // The right join adds road points that have no matching ground point, selected by
                // gr.elevation being null. GRROAD then holds ground and road stations for each
                // section, with Elevation null on road-only rows and gr_id null there too.
                mCon.Execute(str, out v, 0);

                // estimate ground HI and LO
                float h = -9999, sta = -9999, laststa = -9999; string type = "";
                // h1, grNextX and h3 hold the most recent complete ground segment: its start
                // elevation, end station and end elevation. They are not reset between sections or
                // passes.
                float h1 = -9999, grNextX = -9999, h3 = -9999;
                // cx1 and cx2 are the start and end stations of the most recent road segment. The
                // road hi and lo estimates interpolate between them.
                float cx1 = -9999, cx2 = -9999;
                // rdhi/rdlo are the hi and lo at cx1, and nexthi/nextlo the hi and lo at cx2.
                float rdhi = -9999, rdlo = -9999, nexthi = -9999, nextlo = -9999;
                float hiest = -9999, loest = -9999;
                string river = "", reach = "", riverl = "", reachl = "";
                // lastrs, with river and reach, identifies the section of the previous row so a
                // change of section can be detected.
                float rsl = -9999, lastrs = -9999;
               
                // GRROAD is processed in two passes, -UP then -DN, so that interpolation never
                // spans points from both sides of a structure.
                for (i = 0; i <= 1; i++)
                {
                    if (i == 0) { strucSuffix = "-UP"; }
                    else { strucSuffix = "-DN"; }

                    // Ordering by station, with gr_id and rd_id breaking ties, makes consecutive
                    // rows successive points along one side of a section. The carried-over laststa
                    // and segment values depend on that ordering.
                    str = "Select grroad.* From grroad Where [struc] LIKE '%" + strucSuffix + "' ORDER BY [RIVER],[REACH],[RS],[STRUC],[STATION],[gr_ID],[rd_id]";
                
                    rs2.Open(str, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockOptimistic, 0);

                    // All road segment and station state starts empty for each pass, so nothing
                    // from the -UP pass leaks into -DN.
                    hiest = -9999; loest = -9999; cx1 = -9999; cx2 = -9999; rdhi = -9999; rdlo = -9999; nexthi = -9999; nextlo = -9999; sta = -9999; laststa = -9999;
                    river = ""; reach = ""; lastrs = -9999;

                    // num counts rows that came from gr, i.e. those with a non-null gr_id. It
                    // accumulates over the whole pass rather than per section, and the value left
                    // by the -DN pass is read again in the abutment stage.
                    num = 0;
                    if (rs2.BOF == false && rs2.EOF == false)
                    {
                        num = 0;
                        rs2.MoveFirst();
                        while (!rs2.EOF)
                        {
                            riverl = Convert.ToString(rs2.Fields["river"].Value);
                            reachl = Convert.ToString(rs2.Fields["reach"].Value);
                            rsl = Convert.ToSingle(rs2.Fields["rs"].Value);
                            sta = Convert.ToSingle(rs2.Fields["station"].Value);

                            // Count number of gr records
                            if (rs2.Fields["gr_id"].Value != System.DBNull.Value)
                            {
                                num = num + 1;
                            }

                            // if change river
                            if (river != riverl || reach != reachl || lastrs != rsl)
                            {
                                // A new river, reach or rs clears the road segment and laststa, so
                                // road values never carry across sections. The ground segment
                                // values h1, grNextX and h3 are kept.
                                hiest = -9999; loest = -9999; cx1 = -9999; cx2 = -9999; rdhi = -9999; rdlo = -9999; nexthi = -9999; nextlo = -9999; laststa = -9999;
                            }

                            //set gr elevation and next point
                            if (rs2.Fields["elevation"].Value != System.DBNull.Value & rs2.Fields["nextX_GR"].Value != System.DBNull.Value & rs2.Fields["nextElv"].Value != System.DBNull.Value)
                            {
                                // A ground row whose next point is known becomes the current
                                // ground segment. Road-only rows that follow it are interpolated
                                // against this segment.
                                h1 = Convert.ToSingle(rs2.Fields["elevation"].Value);
                                grNextX = Convert.ToSingle(rs2.Fields["nextX_GR"].Value);
                                h3 = Convert.ToSingle(rs2.Fields["nextElv"].Value);
                            }

                            //set road hi lo
                            if (rs2.Fields["nextLo"].Value != System.DBNull.Value & rs2.Fields["nextX_RD"].Value != System.DBNull.Value & rs2.Fields["nextLo"].Value != System.DBNull.Value)
                            {
                                // A row carrying road next-point data defines a lo segment. It
                                // runs from this station (cx1) to nextX_RD (cx2), with rdlo and
                                // nextlo as the end values.
                                cx1 = sta;
                                rdlo = Convert.ToSingle(rs2.Fields["lo"].Value);
                                cx2 = Convert.ToSingle(rs2.Fields["nextX_RD"].Value);
                                nextlo = Convert.ToSingle(rs2.Fields["nextLo"].Value);
                            }

                            if (rs2.Fields["nextHi"].Value != System.DBNull.Value & rs2.Fields["nextX_RD"].Value != System.DBNull.Value & rs2.Fields["nextHi"].Value != System.DBNull.Value)
                            {
                                // The hi segment shares cx1 and cx2 with the lo segment and sets
                                // rdhi and nexthi.
                                cx1 = sta;
                                rdhi = Convert.ToSingle(rs2.Fields["hi"].Value);
                                cx2 = Convert.ToSingle(rs2.Fields["nextX_RD"].Value);
                                nexthi = Convert.ToSingle(rs2.Fields["nextHi"].Value);
                            }

                            //Interpolate gr elevation estimation
                            h = -9999; 
                            // A road-only row has no ground elevation, so one is estimated. If its
                            // station equals the previous row's, h1 is taken directly. Otherwise
                            // interpolate receives laststa and grNextX as station bounds and h1
                            // and h3 as values. Example: previous station 10, ground next station
                            // 20, h1 100, h3 110 and sta 15 give interpolate(10, 20, 100, 110,
                            // 15).
                            if (rs2.Fields["elevation"].Value == System.DBNull.Value)
                            {
                                if (laststa == sta) { h = h1; }
                                else { h = interpolate(laststa, grNextX, h1, h3, sta); }
                                
                                // The estimate is stored so the selection test below, and the cs
                                // summaries later, see an elevation on this row.
                                rs2.Fields["elevation"].Value = h;
                                
                                rs2.UpdateBatch(AffectEnum.adAffectCurrent);
                            }

                            //Interpolate road hi lo estimation
                            hiest = -9999; loest = -9999;
                            // A ground-only row has no road hi, so hi and lo are estimated. A
                            // station equal to cx1 takes the segment start values, and a station
                            // between cx1 and cx2 is interpolated. Any other station keeps -9999.
                            // For example, right after a section change cx1 and cx2 are both
                            // -9999, and no positive station satisfies cx1 <= sta <= cx2.
                            if (rs2.Fields["hi"].Value == System.DBNull.Value)
                            {
                                if (sta == cx1)
                                {
                                    hiest = rdhi; loest = rdlo;
                                }
                                else if (cx1 <= sta && sta <= cx2)
                                {
                                    hiest = interpolate(cx1, cx2, rdhi, nexthi, sta);
                                    loest = interpolate(cx1, cx2, rdlo, nextlo, sta);
                                }

                                // -9999 is stored as hi and lo for ground stations outside every
                                // road segment. Later road queries skip such points with lo<>
                                // -9999.
                                rs2.Fields["hi"].Value = hiest;
                                rs2.Fields["lo"].Value = loest;

                                rs2.UpdateBatch(AffectEnum.adAffectCurrent);
                            }

                            // This marks points where the road low value is above the ground: lo
                            // 105 over elevation 100 sets selected to 1, while lo 95 does not. The
                            // single & evaluates both null checks; the following && then guards
                            // the conversions. num > 0 requires at least one ground row earlier in
                            // this pass.
                            if (rs2.Fields["Lo"].Value != System.DBNull.Value & rs2.Fields["elevation"].Value != System.DBNull.Value && Convert.ToSingle(rs2.Fields["lo"].Value) > Convert.ToSingle(rs2.Fields["elevation"].Value)
                                && Convert.ToSingle(rs2.Fields["lo"].Value) != -9999 && num > 0)
                            {
                                rs2.Fields["selected"].Value = 1;
                                rs2.UpdateBatch(AffectEnum.adAffectCurrent);
                            }

                            // Save previous station, river, reach, rs
                            laststa = sta;

                            river = riverl;
                            reach = reachl;
                            lastrs = rsl;

                            // All writes above use the current row, so the cursor moves on only
                            // after they are committed.
                            rs2.MoveNext();
                        }
                    }
                    rs2.Close();
                }

                // Twelve end-point values per section. The grrd values come from merged GRROAD
                // points (the larger of elevation and hi), the gr values from ground elevation,
                // and the rd values from road hi. The lst values are the lowest station and the
                // last values the highest.
                float stalst = -9999, elvlst = -9999, stalast = -9999, elvlast = -9999, grstalst = -9999, grelvlst = -9999, grstalast = -9999, grelvlast = -9999, rdstalst = -9999, rdelvlst = -9999, rdstalast = -9999, rdelvlast = -9999;
                
                // tmp lists the sections to summarise. A row with a null struc is a plain
                // cross-section; any other row gets separate -UP and -DN summaries.
                str = "Select * From tmp";
                rst.Open(str, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockOptimistic, 0);
                // MoveFirst is called without the BOF/EOF check used elsewhere, so it runs even if
                // tmp returned no rows.
                rst.MoveFirst();
                while (!rst.EOF)
                {
                    riverl = (string)rst.Fields["river"].Value;
                    reachl = (string)rst.Fields["reach"].Value;
                    // These direct casts need text river and reach and a single-precision rs. A
                    // DBNull or a different column type throws and ends the method through the
                    // catch.
                    rsl = (float)rst.Fields["rs"].Value;
                    if (rst.Fields["struc"].Value != System.DBNull.Value) { type = (string)rst.Fields["struc"].Value; }
                    else { type = ""; }

                    // Resetting the values makes any table with no rows for this section write
                    // -9999 for its four values.
                    stalst = -9999; elvlst = -9999; stalast = -9999; elvlast = -9999; grstalst = -9999; grelvlst = -9999; grstalast = -9999; grelvlast = -9999; rdstalst = -9999; rdelvlst = -9999; rdstalast = -9999; rdelvlast = -9999;
                    if (type == "")
                    {
                        //Terrain
                        str = "Select * From grroad WHERE [river]='" + sqlText(riverl) + "' And [reach]='" + sqlText(reachl) + "' AND rs=" + rsl + " Order By [station]";
                        // The merged points are ordered by station, so the first and last rows
                        // give the section's end stations.
                        rs2.Open(str, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockOptimistic, 0);
                        if (rs2.BOF == false && rs2.EOF == false)
                        {
                            rs2.MoveFirst();
                            h1 = -9999; lo = -9999;
                            stalst = (float)rs2.Fields["station"].Value;
                            if (rs2.Fields["elevation"].Value != System.DBNull.Value) { h1 = (float)rs2.Fields["elevation"].Value; }
                            // The variable lo holds the road hi value here. The end elevation is
                            // the larger of ground elevation and hi, with a null side counted as
                            // -9999. Example: elevation 100 with hi 102 gives 102; elevation 100
                            // with hi null gives 100.
                            if (rs2.Fields["hi"].Value != System.DBNull.Value) { lo = (float)rs2.Fields["hi"].Value; }

                            if (h1 > lo) { elvlst = h1; }
                            else { elvlst = lo; }


                            // MoveLast on the dynamic cursor reaches the highest station. h1 and
                            // lo are reset so values from the first row cannot leak into the last.
                            rs2.MoveLast();
                            h1 = -9999; lo = -9999;
                            stalast = (float)rs2.Fields["station"].Value;
                            if (rs2.Fields["elevation"].Value != System.DBNull.Value) { h1 = (float)rs2.Fields["elevation"].Value; }
                            if (rs2.Fields["hi"].Value != System.DBNull.Value) { lo = (float)rs2.Fields["hi"].Value; }

                            if (h1 > lo) { elvlast = h1; }
                            else { elvlast = lo; }
                        }
                        rs2.Close();

                        //Ground
                        str = "Select * From gr WHERE [river]='" + sqlText(riverl) + "' And [reach]='" + sqlText(reachl) + "' AND rs=" + rsl + " Order By [station]";
                        // Ground end points use direct float casts, so the first and last gr rows
                        // of the section must have a non-null elevation.
                        rs.Open(str, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockOptimistic, 0);
                        if (rs.BOF == false && rs.EOF == false)
                        {
                            rs.MoveFirst();
                            grstalst = (float)rs.Fields["station"].Value;
                            grelvlst = (float)rs.Fields["elevation"].Value;

                            rs.MoveLast();
                            grstalast = (float)rs.Fields["station"].Value;
                            grelvlast = (float)rs.Fields["elevation"].Value;
                        }
                        rs.Close();

                        //Road
                        str = "Select * From road WHERE [river]='" + sqlText(riverl) + "' And [reach]='" + sqlText(reachl) + "' AND rs=" + rsl + " Order By [station]";
                        // Road end points use hi as their elevation value.
                        rs1.Open(str, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockOptimistic, 0);
                        if (rs1.BOF == false && rs1.EOF == false)
                        {
                            rs1.MoveFirst();
                            rdstalst = (float)rs1.Fields["station"].Value;
                            rdelvlst = (float)rs1.Fields["hi"].Value;

                            rs1.MoveLast();
                            rdstalast = (float)rs1.Fields["station"].Value;
                            rdelvlast = (float)rs1.Fields["hi"].Value;
                        }
                        rs1.Close();

                        //Label
                        str = "Update cs Set grrdStalst=" + stalst + ",grrdElvlst=" + elvlst + ",grrdStaLast=" + stalast + ",grrdElvLast=" + elvlast + ",grStalst=" + grstalst + ",grElvlst=" + grelvlst + ",grStaLast=" + grstalast + ",grElvLast=" + grelvlast + ",rdStalst=" + rdstalst + ",rdElvlst=" + rdelvlst + ",rdStaLast=" + rdstalast + ",rdElvLast=" + rdelvlast + " Where river='" + sqlText(riverl) + "' And reach='" + sqlText(reachl) + "' And rs=" + rsl;

                        // The floats are concatenated with their default string form, and the
                        // update applies to every cs row of this section.
                        mCon.Execute(str, out v, 0);
                    }
                    else
                    {
                       
                        // A structure section gets the same summary twice, once per side, each
                        // time filtered by struc suffix.
                        stalst = -9999; elvlst = -9999; stalast = -9999; elvlast = -9999; grstalst = -9999; grelvlst = -9999; grstalast = -9999; grelvlast = -9999; rdstalst = -9999; rdelvlst = -9999; rdstalast = -9999; rdelvlast = -9999;

                        //UP
                        //Terrain
                        str = "Select * From grroad WHERE [river]='" + sqlText(riverl) + "' And [reach]='" + sqlText(reachl) + "' AND rs=" + rsl + " And struc Like '%-UP' Order By [station]";
                        // Only -UP merged points are read, so the end stations are those of the
                        // upstream side.
                        rs2.Open(str, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockOptimistic, 0);
                        if (rs2.BOF == false && rs2.EOF == false)
                        {
                            rs2.MoveFirst();
                            h1 = -9999; lo = -9999;
                            stalst = (float)rs2.Fields["station"].Value;
                            if (rs2.Fields["elevation"].Value != System.DBNull.Value) { h1 = (float)rs2.Fields["elevation"].Value; }
                            if (rs2.Fields["hi"].Value != System.DBNull.Value) { lo = (float)rs2.Fields["hi"].Value; }

                            if (h1 > lo) { elvlst = h1; }
                            else { elvlst = lo; }


                            rs2.MoveLast();
                            h1 = -9999; lo = -9999;
                            stalast = (float)rs2.Fields["station"].Value;
                            if (rs2.Fields["elevation"].Value != System.DBNull.Value) { h1 = (float)rs2.Fields["elevation"].Value; }
                            if (rs2.Fields["hi"].Value != System.DBNull.Value) { lo = (float)rs2.Fields["hi"].Value; }

                            if (h1 > lo) { elvlast = h1; }
                            else { elvlast = lo; }
                        }

                        rs2.Close();

                        //Ground
                        str = "Select * From gr WHERE [river]='" + sqlText(riverl) + "' And [reach]='" + sqlText(reachl) + "' AND rs=" + rsl + " And struc Like '%-UP' Order By [station]";
                        // Ground end points for the upstream side only.
                        rs.Open(str, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockOptimistic, 0);
                        if (rs.BOF == false && rs.EOF == false)
                        {
                            rs.MoveFirst();
                            grstalst = (float)rs.Fields["station"].Value;
                            grelvlst = (float)rs.Fields["elevation"].Value;

                            rs.MoveLast();
                            grstalast = (float)rs.Fields["station"].Value;
                            grelvlast = (float)rs.Fields["elevation"].Value;
                        }

                        rs.Close();

                        //Road
                        str = "Select * From road WHERE [river]='" + sqlText(riverl) + "' And [reach]='" + sqlText(reachl) + "' AND rs=" + rsl + " And struc Like '%-UP' Order By [station]";
                        // Road end points for the upstream side only, again taking hi as the
                        // elevation.
                        rs1.Open(str, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockOptimistic, 0);
                        if (rs1.BOF == false && rs1.EOF == false)
                        {
                            rs1.MoveFirst();
                            rdstalst = (float)rs1.Fields["station"].Value;
                            rdelvlst = (float)rs1.Fields["hi"].Value;

                            rs1.MoveLast();
                            rdstalast = (float)rs1.Fields["station"].Value;
                            rdelvlast = (float)rs1.Fields["hi"].Value;
                        }

                        rs1.Close();

                        //Label
                        str = "Update cs Set grrdStalst=" + stalst + ",grrdElvlst=" + elvlst + ",grrdStaLast=" + stalast + ",grrdElvLast=" + elvlast + ",grStalst=" + grstalst + ",grElvlst=" + grelvlst + ",grStaLast=" + grstalast + ",grElvLast=" + grelvlast + ",rdStalst=" + rdstalst + ",rdElvlst=" + rdelvlst + ",rdStaLast=" + rdstalast + ",rdElvLast=" + rdelvlast + " Where river='" + sqlText(riverl) + "' And reach='" + sqlText(reachl) + "' And rs=" + rsl + " And struc Like '%-UP'";

                        // The extra struc Like '%-UP' condition targets only the upstream cs row
                        // of this section.
                        mCon.Execute(str, out v, 0);

                        //DN
                        stalst = -9999; elvlst = -9999; stalast = -9999; elvlast = -9999; grstalst = -9999; grelvlst = -9999; grstalast = -9999; grelvlast = -9999; rdstalst = -9999; rdelvlst = -9999; rdstalast = -9999; rdelvlast = -9999;
                        //Terrain

                        str = "Select * From grroad WHERE [river]='" + sqlText(riverl) + "' And [reach]='" + sqlText(reachl) + "' AND rs=" + rsl + " And struc Like '%-DN' Order By [station]";
                        // The downstream side repeats the same steps with '%-DN', after all twelve
                        // values are reset.
                        rs2.Open(str, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockOptimistic, 0);
                        if (rs2.BOF == false && rs2.EOF == false)
                        {
                            rs2.MoveFirst();
                            h1 = -9999; lo = -9999;
                            stalst = (float)rs2.Fields["station"].Value;
                            if (rs2.Fields["elevation"].Value != System.DBNull.Value) { h1 = (float)rs2.Fields["elevation"].Value; }
                            if (rs2.Fields["hi"].Value != System.DBNull.Value) { lo = (float)rs2.Fields["hi"].Value; }

                            if (h1 > lo) { elvlst = h1; }
                            else { elvlst = lo; }


                            rs2.MoveLast();
                            h1 = -9999; lo = -9999;
                            stalast = (float)rs2.Fields["station"].Value;
                            if (rs2.Fields["elevation"].Value != System.DBNull.Value) { h1 = (float)rs2.Fields["elevation"].Value; }
                            if (rs2.Fields["hi"].Value != System.DBNull.Value) { lo = (float)rs2.Fields["hi"].Value; }

                            if (h1 > lo) { elvlast = h1; }
                            else { elvlast = lo; }
                        }
                        rs2.Close();

                        //Ground
                        str = "Select * From gr WHERE [river]='" + sqlText(riverl) + "' And [reach]='" + sqlText(reachl) + "' AND rs=" + rsl + " And struc Like '%-DN' Order By [station]";
                        rs.Open(str, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockOptimistic, 0);
                        if (rs.BOF == false && rs.EOF == false)
                        {
                            rs.MoveFirst();
                            grstalst = (float)rs.Fields["station"].Value;
                            grelvlst = (float)rs.Fields["elevation"].Value;

                            rs.MoveLast();
                            grstalast = (float)rs.Fields["station"].Value;
                            grelvlast = (float)rs.Fields["elevation"].Value;
                        }
                        rs.Close();

                        //Road
                        str = "Select * From road WHERE [river]='" + sqlText(riverl) + "' And [reach]='" + sqlText(reachl) + "' AND rs=" + rsl + " And struc Like '%-DN' Order By [station]";
                        rs1.Open(str, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockOptimistic, 0);
                        if (rs1.BOF == false && rs1.EOF == false)
                        {
                            rs1.MoveFirst();
                            rdstalst = (float)rs1.Fields["station"].Value;
                            rdelvlst = (float)rs1.Fields["hi"].Value;

                            rs1.MoveLast();
                            rdstalast = (float)rs1.Fields["station"].Value;
                            rdelvlast = (float)rs1.Fields["hi"].Value;
                        }
                        rs1.Close();

                        //Label
                        str = "Update cs Set grrdStalst=" + stalst + ",grrdElvlst=" + elvlst + ",grrdStaLast=" + stalast + ",grrdElvLast=" + elvlast + ",grStalst=" + grstalst + ",grElvlst=" + grelvlst + ",grStaLast=" + grstalast + ",grElvLast=" + grelvlast + ",rdStalst=" + rdstalst + ",rdElvlst=" + rdelvlst + ",rdStaLast=" + rdstalast + ",rdElvLast=" + rdelvlast + " Where river='" + sqlText(riverl) + "' And reach='" + sqlText(reachl) + "' And rs=" + rsl + " And struc Like '%-DN'";

                        // This writes the downstream summary to the -DN cs row of the section.
                        mCon.Execute(str, out v, 0); 
                    }//End if

                    // The cursor advances once per tmp row, for both the terrain and the structure
                    // branches.
                    rst.MoveNext();
                }
                rst.Close();

           

                //Computer abutment 
                float grx1 = -99999, grx2 = 999999;
                // numStruc defaults to 0 when deck has no row or a null count for the section.
                int numStruc = 0;
                // Only structure sections take part in the abutment stage.
                str = "Select * From tmp Where [struc] Is not Null";

                rst.Open(str, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockOptimistic, 0);

                string str1;
                n = 0;
                if (rst.BOF == false && rst.EOF == false)
                {
                    rst.MoveFirst();
                    while (!rst.EOF)
                    {
                        riverl = Convert.ToString(rst.Fields["river"].Value);
                        reachl = Convert.ToString(rst.Fields["reach"].Value);
                        type = Convert.ToString(rst.Fields["struc"].Value);
                        rsl = Convert.ToSingle(rst.Fields["rs"].Value);

                    

                        // Every type other than MultiOpen goes through Abutment plus a single deck
                        // update for the section.
                        if (type != "MultiOpen")
                        {
                           
                            // Abutment is called for the upstream side and then the downstream
                            // side, with -99999 and 999999 as the two bounds. Both calls happen
                            // before deck is read and updated below.
                            Abutment(type, mCon, riverl, reachl, rsl, "-UP", grx1, grx2);
                            Abutment(type, mCon, riverl, reachl, rsl, "-DN", grx1, grx2);

                            numStruc = 0;
                            str = "Select * From deck Where river='" + sqlText(riverl) + "' And reach='" + sqlText(reachl) + "' And rs=" + rsl;
                            // Only the first deck row of the section supplies numStruc.
                            rs3.Open(str, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockOptimistic, 0);
                            if (rs3.EOF == false && rs3.BOF == false)
                            {
                                rs3.MoveFirst();
                                if (rs3.Fields["numStruc"].Value != System.DBNull.Value) { numStruc = Convert.ToInt32(rs3.Fields["numStruc"].Value); }
                            }
                            rs3.Close();

                            string up = "", down = "", center = "", upAbut = "", dnAbut = "";
                           
                          
                            // A culvert needs at least one structure and a bridge more than one.
                            // Otherwise up and down stay empty and deck receives just "|" in both
                            // fields.
                            if ((type == "Culvert" && numStruc > 0) || (type == "Bridge" && numStruc > 1))
                            {
                                if (numStruc > 0)
                                {
                                    prevId = -9999; curId = -9999;
                                    x = -9999; y = -9999;
                                    ArrayList p = new ArrayList();
                                    //UP Centro
                                    str = "Select * From road Where river='" + sqlText(riverl) + "' And reach='" + sqlText(reachl) + "' And rs=" + rsl + " And (struc = 'Culvert-UP' Or struc = 'Bridge-UP') And lo<> -9999 Order By [ID]";

                                    // These are the road points on the upstream structure side
                                    // that have a real low value, ordered by ID so that
                                    // neighbouring points follow each other.
                                    rs1.Open(str, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockOptimistic, 0);
                                    if (rs1.EOF == false && rs1.BOF == false)
                                    {
                                        rs1.MoveFirst(); 
                                        while (!rs1.EOF)
                                        {
                                            curId = Convert.ToInt32(rs1.Fields["id"].Value);

                                            y = (float)rs1.Fields["station"].Value;
                                            // When two IDs are consecutive, the previous station
                                            // (x) and the current station (y) form one pair. num
                                            // still holds the gr-row count from the final -DN
                                            // estimation pass, so nothing is collected when that
                                            // count is 1 or less. Example: IDs 4,5,6 at stations
                                            // 30,40,55 give pairs (30,40) and (40,55).
                                            if (num > 1 && curId - prevId == 1)
                                            {
                                                Point2 pp = new Point2();
                                                pp.x = x;
                                                pp.y = y;
                                                p.Add(pp);
                                            }
                                            prevId = curId;
                                            // The current station is kept as the start of the next
                                            // row's pair.
                                            x = y;
                                            rs1.MoveNext();
                                        }
                                    }
                                    rs1.Close();
                                 
                                    foreach (Point2 pp1 in p)
                                    {
                                        if (up == "")
                                        {
                                            // Each pair contributes its midpoint to up and
                                            // "start,end" to upAbut, with pairs joined by ";".
                                            // Example: pairs (30,40) and (40,55) give up "35;47.5"
                                            // and upAbut "30,40;40,55".
                                            up = ((pp1.x + pp1.y) / 2).ToString();

                                            upAbut = pp1.x.ToString() + "," + pp1.y.ToString();
                                        }
                                        else { up = up + ";" + (pp1.x + pp1.y) / 2 + "";
                                        upAbut = upAbut + ";" + pp1.x + "," + pp1.y + "";
                                        }
                                       
                                    }

                                    //DN Centro
                                    prevId = -9999; curId = -9999;
                                    x = -9999; y = -9999;
                                    // A fresh list keeps upstream pairs out of the downstream
                                    // strings.
                                    p = new ArrayList();
                                    str = "Select * From road Where river='" + sqlText(riverl) + "' And reach='" + sqlText(reachl) + "' And rs=" + rsl + " And (struc = 'Culvert-DN' Or struc = 'Bridge-DN') And lo<> -9999 Order By [ID]";

                                    rs1.Open(str, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockOptimistic, 0);
                                    if (rs1.EOF == false && rs1.BOF == false)
                                    {
                                        rs1.MoveFirst();
                                        while (!rs1.EOF)
                                        {
                                            curId = Convert.ToInt32(rs1.Fields["id"].Value);

                                            y = (float)rs1.Fields["station"].Value;
                                            // The same consecutive-ID pairing runs over the
                                            // downstream road points.
                                            if (num > 1 && curId - prevId == 1)
                                            {
                                                Point2 pp = new Point2();
                                                pp.x = x;
                                                pp.y = y;
                                                p.Add(pp);
                                            }
                                            prevId = curId;
                                            x = y;
                                            rs1.MoveNext();
                                        }
                                    }
                                    rs1.Close();
                                    foreach (Point2 pp1 in p)
                                    {
                                        if (down == "")
                                        {
                                            // The downstream midpoints and pairs are built the
                                            // same way as the upstream ones, into down and dnAbut.
                                            down = ((pp1.x + pp1.y) / 2).ToString();
                                            
                                            dnAbut = pp1.x + "," + pp1.y;
                                            
                                        }
                                        else { down = down + ";" + (pp1.x + pp1.y) / 2 + "";
                                        dnAbut = dnAbut + ";" + pp1.x + "," + pp1.y + "";
                                        }
                                    }
                                 
                                } //for nums > 0
                            }//if culvert or bridge

                            // The upstream and downstream parts are joined with "|", e.g.
                            // "35;47.5|20". An empty side leaves an empty part on that side of the
                            // bar.
                            center = up + "|" + down;
                            str1 = upAbut + "|" + dnAbut;

                            str = "Update deck Set [centerStaBridge]='" + center + "', [abutmentBridge]='" + str1 + "' Where river='" + sqlText(riverl) + "' And reach='" + sqlText(reachl) + "' And rs=" + rsl;
                            
                            // Every deck row of the section is updated, with both strings written
                            // inside quotes.
                            mCon.Execute(str, out v, 0);

                       

                        }//if type is not multiopen
                        else if (type == "MultiOpen")
                        {
                              // These values hold one opening's left and right stations for each
                              // side, plus its type.
                              float leftstagnup = -9999; float rightstagnup = -9999; float leftstagndn = -9999; float rightstagndn = -9999; String opentype = "";

                            str = "Select * From multiopen Where river='" + sqlText(riverl) + "' And reach='" + sqlText(reachl) + "' And RS = " + rsl;
                          

                            // Each multiopen row for the section is handled in turn.
                            rsm.Open(str, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockOptimistic, 0);
                            if (rsm.EOF == false && rsm.BOF == false)
                            {
                                rsm.MoveFirst();
                                while (!rsm.EOF)
                                {
                                    leftstagnup = Convert.ToSingle(rsm.Fields["leftstagnup"].Value);
                                    leftstagndn = Convert.ToSingle(rsm.Fields["leftstagndn"].Value);
                                    rightstagnup = Convert.ToSingle(rsm.Fields["rightstagnup"].Value);
                                    rightstagndn = Convert.ToSingle(rsm.Fields["rightstagndn"].Value);
                                    opentype = Convert.ToString(rsm.Fields["opentype"].Value);

                                    // AbutmentMultipleOpen is called once per side, using that
                                    // side's left and right stations and the opening type.
                                    AbutmentMultipleOpen(mCon, riverl, reachl, rsl, "-UP", leftstagnup, rightstagnup, opentype);
                                    AbutmentMultipleOpen(mCon, riverl, reachl, rsl, "-DN", leftstagndn, rightstagndn, opentype);

                                    
                                    //Create a string containing GRROAD's list around Structure
                                    string up = "";
                                    string upAbut = "";
                                    string down = "";
                                    string dnAbut = "";

                                    prevId = -9999; curId = -9999;
                                    x = -9999; y = -9999;
                                    ArrayList p = new ArrayList();
                                    //UP Centro
                                    str = "Select * From road Where river='" + sqlText(riverl) + "' And reach='" + sqlText(reachl) + "' And rs=" + rsl + " And struc Like '%-UP' And lo<> -9999 Order By [ID]";

                                    // Unlike the bridge and culvert case, any struc ending in -UP
                                    // qualifies here.
                                    rs1.Open(str, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockOptimistic, 0);
                                    if (rs1.EOF == false && rs1.BOF == false)
                                    {
                                        rs1.MoveFirst();
                                        while (!rs1.EOF)
                                        {
                                            curId = Convert.ToInt32(rs1.Fields["id"].Value);

                                            y = (float)rs1.Fields["station"].Value;
                                            // The pairing rule and the num condition are the same
                                            // as in the bridge and culvert branch.
                                            if (num > 1 && curId - prevId == 1)
                                            {
                                                Point2 pp = new Point2();
                                                pp.x = x;
                                                pp.y = y;
                                                p.Add(pp);
                                            }
                                            prevId = curId;
                                            x = y;
                                            rs1.MoveNext();
                                        }
                                    }
                                    
                                    rs1.Close();
                                    foreach (Point2 pp1 in p)
                                    {
                                        if (up == "")
                                        {
                                            up = ((pp1.x + pp1.y) / 2).ToString();

                                            upAbut = pp1.x.ToString() + "," + pp1.y.ToString();
                                        }
                                        else
                                        {
                                            up = up + ";" + (pp1.x + pp1.y) / 2 + "";
                                            upAbut = upAbut + ";" + pp1.x + "," + pp1.y + "";
                                        }

                                    }

                                    //DN Centro
                                    prevId = -9999; curId = -9999;
                                    x = -9999; y = -9999;
                                    p = new ArrayList();
                                    str = "Select * From road Where river='" + sqlText(riverl) + "' And reach='" + sqlText(reachl) + "' And rs=" + rsl + " And struc Like '%-DN' And lo<> -9999 Order By [ID]";

                                    // The downstream road points of any struc ending in -DN go
                                    // through the same pairing.
                                    rs1.Open(str, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockOptimistic, 0);
                                    if (rs1.EOF == false && rs1.BOF == false)
                                    {
                                        rs1.MoveFirst();
                                        while (!rs1.EOF)
                                        {
                                            curId = Convert.ToInt32(rs1.Fields["id"].Value);

                                            y = (float)rs1.Fields["station"].Value;
                                            if (num > 1 && curId - prevId == 1)
                                            {
                                                Point2 pp = new Point2();
                                                pp.x = x;
                                                pp.y = y;
                                                p.Add(pp);
                                            }
                                            prevId = curId;
                                            x = y;
                                            rs1.MoveNext();
                                        }
                                    }
                                    rs1.Close();

                                    foreach (Point2 pp1 in p)
                                    {
                                        if (down == "")
                                        {
                                            down = ((pp1.x + pp1.y) / 2).ToString();

                                            dnAbut = pp1.x + "," + pp1.y;
                                         
                                        }
                                        else
                                        {
                                            down = down + ";" + (pp1.x + pp1.y) / 2 + "";
                                            dnAbut = dnAbut + ";" + pp1.x + "," + pp1.y + "";      
                                        }

                                    }

                                    //Label
                                   str = "Update deck Set [centerStaBridge]='" + up + "|" + down + "', [abutmentBridge]='" + upAbut + "|" + dnAbut + "' Where river='" + sqlText(riverl) + "' And reach='" + sqlText(reachl) + "' And rs=" + rsl;

                                    // Each multiopen row rewrites the same deck row(s) for the
                                    // section, so the strings from the last iteration are the ones
                                    // kept.
                                    mCon.Execute(str, out v, 0);
                                    rsm.MoveNext();
                                }
                            }

                            // The multiopen recordset is closed only after all openings of the
                            // section have been processed.
                            rsm.Close();
                        } //if Type is MultiOpen
                        // The tmp cursor advances once per structure section, whichever branch
                        // ran.
                        rst.MoveNext();
                    }
                }

                // All recordsets have been closed by this point, and the references are dropped.
                rs = null;
                rs1 = null;
                rs2 = null;
                rs3 = null;
                rst = null;
                rsm = null;

                // true is returned only when every stage completed without an exception.
                return true;
            }
            catch (Exception er) { Program.writeToErrorLog(er.Message, er.StackTrace, "computeAbutment()"); return false; }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. Bear's
        /// Creek becomes Bear''s Creek. A null value becomes an empty string.
        /// </summary>
        private static string sqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }
       
    }
}
