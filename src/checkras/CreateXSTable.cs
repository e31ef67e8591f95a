/*
 * Rebuilds the xs (cross section) table through ADODB and prepares structure ground data.
 * createXStable first writes ground elevations at levee stations into geometry, for the left bank
 * and then the right bank. It then stores per-group row counts in ineff and finally refills xs
 * from HecrasOutput joined to cs, tmp and geometry. Abutment and AbutmentMultipleOpen find the
 * first and last ground stations of a section, the last ENCR interval and the grroad rows, and
 * hand them to computeGrRdData or computeGrRdDataMultipleOpen. Every query that takes values goes
 * through createParameterizedCommand, and every method logs any exception and returns false.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using ADODB;
using DataTable = System.Data.DataTable;
using System.Reflection;
using System.Security.Cryptography;


namespace checkras
{
    static partial class ExtractData
    {
        //createXSTable creates or updates
        //the xs table (cross section)
        private static Boolean createXStable(ADODB.Connection mCon)
        {
            // Any exception, including a failed cast or query, lands in the catch below; changes
            // already made, such as the emptied xs table, are not undone there.
            try
            {
                string SQL = "";
                object temp;

                // rs is reused for every gr lookup, so each open is matched by a Close before the
                // next open on the same object; reopening an open ADODB recordset raises an error.
                ADODB.Recordset rsIneff = new ADODB.Recordset();
                ADODB.Recordset rs = new ADODB.Recordset();
                ADODB.Recordset RsLevee = new ADODB.Recordset();

                // Clearing xs first makes the INSERT at the end rebuild the table rather than add
                // duplicate rows on a second run.
                mCon.Execute("delete * from xs", out temp, 0);

                string CurRiver = "";
                string CurReach = "";
                // -9999 is the "not found" sentinel used by every comparison below; a real station
                // of exactly -9999 would be read as missing.
                float curRs = -9999;
                float leveeSta = -9999;
                float elevGrLow = -9999;
                float elevGrLowSta = -9999;
                float elevGrLowElev = -9999;
                float elevGrHigh = -9999;
                float elevGrHighSta = -9999;
                float elevGrHighElev = -9999;
                int countLevee = 0;
                

                //Update LB Elevation
                SQL = "Select * From geometry Where leveeStaL is not Null";
                // A keyset cursor with optimistic locking makes the geometry rows writable, so
                // leveeElvGrL can be set on the current row and saved with UpdateBatch.
                RsLevee.Open(SQL, mCon, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockOptimistic, 0);
                if (!RsLevee.EOF && !RsLevee.BOF)
                {
                    RsLevee.MoveFirst();
                    while (!RsLevee.EOF)
                    {
                        CurRiver = (string)RsLevee.Fields["river"].Value;
                        CurReach = (string)RsLevee.Fields["reach"].Value;
                        // These unboxing casts need the fields to hold Single values; a null rs or
                        // a value of another numeric type throws InvalidCastException and ends the
                        // method through the catch.
                        curRs = (float)RsLevee.Fields["rs"].Value;
                        leveeSta = (float)RsLevee.Fields["leveeStaL"].Value;

                        SQL = "Select * From gr Where river=? And reach=? And rs=? And station=?";
                        // First try a ground point exactly at the levee station; when one exists
                        // its elevation is used directly and no interpolation is needed.
                        openParameterized(rs, mCon, SQL, CurRiver, CurReach, curRs, leveeSta);
                        if (!rs.EOF && !rs.BOF)
                        {
                            rs.MoveFirst();
                            elevGrLow = (float)rs.Fields["elevation"].Value;
                            // elevGrLow is reused here only as a holder for the matched elevation.
                            RsLevee.Fields["leveeElvGrL"].Value = elevGrLow;
                            RsLevee.UpdateBatch(AffectEnum.adAffectAll);
                            rs.Close();
                        }
                        else
                        {
                            rs.Close();
                            // The sentinels and the counter are reset for every geometry row so
                            // bracketing points from the previous section cannot leak into this
                            // one.
                            elevGrLowSta = -9999;
                            elevGrHigh = -9999;
                            countLevee = 0;
                            SQL = "Select * From gr Where river=? And reach=? And rs=?";
                            openParameterized(rs, mCon, SQL, CurRiver, CurReach, curRs);
                            if (!rs.EOF && !rs.BOF)
                            {
                                rs.MoveFirst();
                                while (!rs.EOF)
                                {
                                    // Each gr row of the section is scanned. The last row read
                                    // with a station below the levee becomes the low bracket, and
                                    // the first row read above it becomes the high bracket.
                                    // Because the query has no ORDER BY, "last" and "first" follow
                                    // the order the rows are returned in.
                                    elevGrHighSta = (float)rs.Fields["station"].Value;
                                    elevGrHighElev = (float)rs.Fields["elevation"].Value;
                                    if (elevGrHighSta < leveeSta)
                                    {
                                        elevGrLowSta = elevGrHighSta;
                                        elevGrLowElev = elevGrHighElev;
                                    }
                                    if (elevGrHighSta > leveeSta)
                                    {
                                        // countLevee makes only the first point above the levee
                                        // count; here elevGrHigh receives that point's station and
                                        // elevGrLow its elevation.
                                        countLevee = countLevee + 1;
                                        if (countLevee == 1)
                                        {
                                            elevGrHigh = elevGrHighSta;
                                            elevGrLow = elevGrHighElev;
                                        }
                                    }
                                    rs.MoveNext();
                                }
                            }
                            rs.Close();
                            // Both brackets must exist. Example: with ground stations 100, 150 and
                            // 200 and a levee at 120, the brackets are 100 and 150, and
                            // interpolate gets (100, 150, elev at 100, elev at 150, 120). With a
                            // levee at 250 nothing lies above, elevGrHigh stays -9999, and
                            // leveeElvGrL is left unchanged.
                            if (elevGrLowSta != -9999 && elevGrHigh != -9999)
                            {
                                // elevGrHighElev is reused to hold the interpolated ground
                                // elevation before it is written back.
                                elevGrHighElev = interpolate(elevGrLowSta, elevGrHigh, elevGrLowElev, elevGrLow, leveeSta);
                                RsLevee.Fields["leveeElvGrL"].Value = elevGrHighElev;
                                RsLevee.UpdateBatch(AffectEnum.adAffectAll);
                            }
                        }
                        // The row must be saved before moving on, since UpdateBatch was already
                        // called for the pending field change.
                        RsLevee.MoveNext();
                    }
                }
                RsLevee.Close();

                //update right bank
                SQL = "Select * From geometry Where leveeStaR is not Null";
                // Right bank pass, identical to the left bank pass but reading leveeStaR and
                // writing leveeElvGrR.
                RsLevee.Open(SQL, mCon, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockOptimistic, 0);
                if (!RsLevee.EOF && !RsLevee.BOF)
                {
                    RsLevee.MoveFirst();
                    while (!RsLevee.EOF)
                    {
                        CurRiver = (string)RsLevee.Fields["river"].Value;
                        CurReach = (string)RsLevee.Fields["reach"].Value;
                        curRs = (float)RsLevee.Fields["rs"].Value;
                        leveeSta = (float)RsLevee.Fields["leveeStaR"].Value;

                        SQL = "Select * From gr Where river=? And reach=? And rs=? And station=?";
                        // Exact match on the right levee station, as for the left bank.
                        openParameterized(rs, mCon, SQL, CurRiver, CurReach, curRs, leveeSta);
                        if (!rs.EOF && !rs.BOF)
                        {
                            rs.MoveFirst();
                            elevGrLow = (float)rs.Fields["elevation"].Value;
                            RsLevee.Fields["leveeElvGrR"].Value = elevGrLow;
                            RsLevee.UpdateBatch(AffectEnum.adAffectAll);
                            rs.Close();
                        }
                        else
                        {
                            rs.Close();
                            // Reset per geometry row, as in the left bank pass.
                            elevGrLowSta = -9999;
                            elevGrHigh = -9999;
                            countLevee = 0;

                            SQL = "Select * From gr Where river=? And reach=? And rs=?";
                            openParameterized(rs, mCon, SQL, CurRiver, CurReach, curRs);

                            if (!rs.EOF && !rs.BOF)
                            {
                                rs.MoveFirst();
                                while (!rs.EOF)
                                {
                                    elevGrHighSta = (float)rs.Fields["station"].Value;
                                    elevGrHighElev = (float)rs.Fields["elevation"].Value;
                                    // Same bracketing scan: the last row read below the station
                                    // gives the low point, and the first row read above it gives
                                    // the high station (elevGrHigh) and elevation (elevGrLow).
                                    if (elevGrHighSta < leveeSta)
                                    {
                                        elevGrLowSta = elevGrHighSta;
                                        elevGrLowElev = elevGrHighElev;
                                    }

                                    if (elevGrHighSta > leveeSta)
                                    {
                                        countLevee = countLevee + 1;
                                        if (countLevee == 1)
                                        {
                                            elevGrHigh = elevGrHighSta;
                                            elevGrLow = elevGrHighElev;
                                        }
                                    }
                                    rs.MoveNext();
                                }
                            }
                            rs.Close();

                            // Without a ground point on each side of the right levee, leveeElvGrR
                            // keeps its current value.
                            if (elevGrLowSta != -9999 && elevGrHigh != -9999)
                            {
                                elevGrHighElev = interpolate(elevGrLowSta, elevGrHigh, elevGrLowElev, elevGrLow, leveeSta);
                                RsLevee.Fields["leveeElvGrR"].Value = elevGrHighElev;
                                RsLevee.UpdateBatch(AffectEnum.adAffectAll);
                            }
                        }
                        RsLevee.MoveNext();
                    }
                }
                RsLevee.Close();

                // Counts the ineff rows that share each river, reach, rs and struc combination.
                SQL = "Select river,reach,rs,struc,count(rs) as numRec From ineff Group By river,reach,rs,struc";
                rsIneff.Open(SQL, mCon, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockOptimistic, 0);
                if (!rsIneff.EOF && !rsIneff.BOF)
                {
                    rsIneff.MoveFirst();

                    while (!rsIneff.EOF)
                    {
                        SQL = "Update ineff Set num = ? Where river=? And reach=? And rs = ? And struc = ?";
                        // Writes each group's count into num on every row of that group; for
                        // example, three ineff rows with the same key all get num = 3. Parameter
                        // types follow the runtime types of the field values.
                        executeParameterized(mCon, SQL, rsIneff.Fields["numRec"].Value, rsIneff.Fields["river"].Value,
                            rsIneff.Fields["reach"].Value, rsIneff.Fields["rs"].Value, rsIneff.Fields["struc"].Value);
                        rsIneff.MoveNext();
                    }
                }
                rsIneff.Close();

                // The levee elevation updates above must run before this INSERT, because it copies
                // geometry.leveeelvgrl and leveeelvgrr into xs. The LEFT JOINs keep every
                // HecrasOutput row and leave the cs, tmp and geometry columns null when nothing
                // matches. tmp and geometry are joined without struc, so several matching rows
                // there give one xs row per combination.
                SQL =
                    "INSERT INTO [XS] ([ID],[river],[reach],[Rs],[Struc],[profile],wsel,convRatio,topWidAct,effStaL,effStaR,qLob,qRob,qchl,critWs,velhead,qtotal,egslope,centerSta,lob_elev,rob_elev,MAXCHLDEPTH,Top_W_Act_Left,Top_W_Act_Right,Sta_WS_Lft,Sta_WS_Rgt,Top_W_Left,Top_W_Right,rlenLob,rlenChl,rlenRob,bankstal,bankstar,grrdStalst,grrdStaLast,grrdElvlst,grrdElvLast,grStalst,grStaLast,grElvlst,grElvLast,secno_1,secno_2,opt_block,opt_levee_l,opt_levee_r,elev_levee_L,elev_levee_R,sta_levee_L,sta_levee_R,ineffnum,ineffopt,leveeelvgrl,leveeelvgrr) " +
                    "SELECT HecrasOutput.id, HecrasOutput.river, HecrasOutput.reach, HecrasOutput.rs, HecrasOutput.struc, HecrasOutput.profile,HecrasOutput.WS_Elev, HecrasOutput.Conv_Ratio, HecrasOutput.Top_Wdth_Act, HecrasOutput.Left_Sta_Eff,HecrasOutput.Rght_Sta_Eff, HecrasOutput.Q_Left, HecrasOutput.Q_Right, HecrasOutput.Q_Channel,HecrasOutput.Crit_WS,HecrasOutput.Vel_Head,HecrasOutput.Q_total,HecrasOutput.EG_Slope,HecrasOutput.Center_Station,HecrasOutput.lob_elev,HecrasOutput.rob_elev,HecrasOutput.Max_Chl_Dpth,HecrasOutput.Top_W_Act_Left,HecrasOutput.Top_W_Act_Right,HecrasOutput.Sta_WS_Lft,HecrasOutput.Sta_WS_Rgt,HecrasOutput.Top_W_Left,HecrasOutput.Top_W_Right,cs.[RLEN LOB],cs.[RLEN CHL],cs.[RLEN ROB],cs.bankstal,bankstar,cs.grrdStalst,cs.grrdStaLast,cs.grrdElvlst,cs.grrdElvLast,cs.grStalst,cs.grStaLast,cs.grElvlst,cs.grElvLast,tmp.secno_1,tmp.secno_2,geometry.blockopt,geometry.leveeoptl,geometry.leveeoptr,geometry.leveeElvL,geometry.leveeElvR,geometry.leveeStaL,geometry.leveeStaR,geometry.ineffnum,geometry.ineffopt,geometry.leveeelvgrl,geometry.leveeelvgrr " +
                    "FROM ((HecrasOutput LEFT JOIN CS ON (HecrasOutput.STRUC=CS.STRUC) AND (HecrasOutput.RS=CS.RS) AND (HecrasOutput.REACH=CS.REACH) AND (HecrasOutput.RIVER=CS.RIVER)) LEFT JOIN tmp ON (HecrasOutput.RS=tmp.RS) AND (HecrasOutput.REACH=tmp.REACH) AND (HecrasOutput.RIVER=tmp.RIVER)) LEFT JOIN geometry ON (HecrasOutput.RS=geometry.RS) AND (HecrasOutput.REACH=geometry.REACH) AND (HecrasOutput.RIVER=geometry.RIVER)";

                mCon.Execute(SQL, out temp, 0);
                return true;
            }
            catch (Exception ex)
            {
                // Errors are logged with the method name, and false tells the caller the xs table
                // may be incomplete.
                Program.writeToErrorLog(ex.Message, ex.StackTrace, "createXSTable()");
                return false;
            }
        }

        /// <summary>
        /// Gathers ground extents and the last encroachment interval for one structure section,
        /// then calls computeGrRdData. InlineWeir sections are matched on river, reach and rs only;
        /// other structures also need a struc ending with curStruc. It returns true even when too
        /// few ground points exist to do anything.
        /// </summary>
        private static Boolean Abutment(string strucName, ADODB.Connection mCon, string curRiver, string curReach, 
            float curRs, string curStruc, float staL, float staR)
        {
            try
            {
                ADODB.Recordset rsEncr = new ADODB.Recordset();
                ADODB.Recordset rs = new ADODB.Recordset();
                ADODB.Recordset rsRes = new ADODB.Recordset();
                ADODB.Recordset rsst = new ADODB.Recordset();

                string SQL = "";
                object[] values;

                float stStaINTERVALLEFT;
                float stStaINTERVALRIGHT;
                float staSTLEFT = -9999;
                float staSTRIGHT = -9999;
                int F = 0;

                // For non-InlineWeir structures, LIKE with a leading % matches any struc value
                // that ends with curStruc.
                if (strucName != "InlineWeir")
                {
                    SQL = "Select * From cs Where [River]=? AND [Reach]=? AND [RS]=? AND [Struc] LIKE ?";
                    values = new object[] { curRiver, curReach, curRs, "%" + curStruc };
                }
                else
                {
                    SQL = "Select * From cs Where [River]=? AND [Reach]=? AND [RS]=?";
                    values = new object[] { curRiver, curReach, curRs };
                }

                // Passing the values array binds it directly as the params array, so each element
                // fills one ? marker in order. rsRes stays open for computeGrRdData and is closed
                // after it.
                openParameterized(rsRes, mCon, SQL, values);


                if (strucName != "InlineWeir")
                {
                    SQL = "Select [station] FROM gr WHERE [River]=?" +
                        " AND [Reach]=? AND [RS]=?" +
                        " AND [Struc] LIKE ? ORDER BY [STATION]";
                    values = new object[] { curRiver, curReach, curRs, "%" + curStruc };
                }
                else
                {
                    SQL = "Select [station] FROM gr WHERE [River]=?" +
                        " AND [Reach]=? AND [RS]=? ORDER BY [STATION]";
                    values = new object[] { curRiver, curReach, curRs };
                }

                openParameterized(rsst, mCon, SQL, values);
                // The rows are sorted by station, so the first row gives the leftmost station and
                // the last row the rightmost. Example: stations 10, 40 and 95 give F = 3,
                // staSTLEFT = 10 and staSTRIGHT = 95.
                if (!rsst.EOF && !rsst.BOF)
                {
                    rsst.MoveFirst();

                    while (!rsst.EOF)
                    {
                        F = F + 1;

                        if (F == 1)
                        {
                            staSTLEFT = System.Convert.ToSingle(rsst.Fields["station"].Value);
                            staSTRIGHT = System.Convert.ToSingle(rsst.Fields["station"].Value);
                        }
                        else
                        {
                            staSTRIGHT = System.Convert.ToSingle(rsst.Fields["station"].Value);
                        }

                        rsst.MoveNext();
                    }
                }

                rsst.Close();

                // At least two ground points are required. With one or none, grroad is not read,
                // computeGrRdData is not called, and the method still returns true.
                if (F > 1)
                {

                    if (strucName != "InlineWeir")
                    {
                        // The grroad rows are ordered by section, station and then the two ids, so
                        // computeGrRdData receives them in that sequence.
                        SQL = "Select grroad.* FROM grroad WHERE [River]=?" +
                            " AND [Reach]=? AND [RS]=?" +
                            " AND [Struc] LIKE ? ORDER BY river,reach,rs,struc,station,gr_id,rd_id";
                        values = new object[] { curRiver, curReach, curRs, "%" + curStruc };
                    }
                    else
                    {
                        SQL = "Select grroad.* FROM grroad WHERE [River]=?" +
                            " AND [Reach]=? AND [RS]=?" +
                            " ORDER BY river,reach,rs,struc,station,gr_id,rd_id";
                        values = new object[] { curRiver, curReach, curRs };
                    }

                    openParameterized(rs, mCon, SQL, values);

                    if (!rs.EOF && !rs.BOF)
                    {
                        stStaINTERVALLEFT = -9999;
                        stStaINTERVALRIGHT = -9999;
                        SQL = "Select * From ENCR WHERE [River]=? AND [Reach]=?" +
                            " AND [RS]=? Order By value1,value2";
                        // ENCR is filtered by river, reach and rs only, regardless of structure
                        // type.
                        openParameterized(rsEncr, mCon, SQL, curRiver, curReach, curRs);
                        if (!rsEncr.EOF && !rsEncr.BOF)
                        {
                            // With rows ordered by value1 and then value2, MoveLast picks the row
                            // with the largest value1, and ties are broken by the largest value2.
                            // When there are no ENCR rows, both interval bounds stay -9999 and are
                            // passed on as they are.
                            rsEncr.MoveLast();
                            stStaINTERVALLEFT = System.Convert.ToSingle(rsEncr.Fields["value1"].Value);
                            stStaINTERVALRIGHT = System.Convert.ToSingle(rsEncr.Fields["value2"].Value);
                        }
                        rsEncr.Close();
                        computeGrRdData(strucName, mCon, rs, rsRes, stStaINTERVALLEFT, stStaINTERVALRIGHT, 
                            staL, staR, staSTLEFT, staSTRIGHT, curRiver, curReach, curRs, curStruc);
                    }
                    rs.Close();
                }
                // rsRes is closed here in every path because it is always opened above, whereas rs
                // is closed only inside the branch that opened it.
                rsRes.Close();
                rsEncr = null;
                rs = null;
                rsst = null;
                rsRes = null;
                return true;
            }
            catch (Exception ex)
            {
                Program.writeToErrorLog(ex.Message, ex.StackTrace, "Abutment()");
                return false;
            }
        }

        /// <summary>
        /// Same flow as Abutment for sections with several openings: it always matches struc by
        /// suffix, has no InlineWeir branch and no cs recordset, and passes openType on to
        /// computeGrRdDataMultipleOpen.
        /// </summary>
        private static Boolean AbutmentMultipleOpen(ADODB.Connection mCon, string curRiver, string curReach,
            float curRs, string curStruc, float staL, float staR, string openType)
        {
            try
            {
                ADODB.Recordset rsEncr = new ADODB.Recordset();
                ADODB.Recordset rs = new ADODB.Recordset();
                ADODB.Recordset rsst = new ADODB.Recordset();

                string SQL = "";

                float stStaINTERVALLEFT;
                float stStaINTERVALRIGHT;
                float staSTLEFT = -9999;
                float staSTRIGHT = -9999;
                int F = 0;

                SQL = "Select [station] FROM gr WHERE [River]=?" +
                    " AND [Reach]=? AND [RS]=?" +
                    " AND [Struc] LIKE ? ORDER BY [STATION]";
                // The ground stations are ordered, so the first row gives the left end and the
                // last row the right end of the section.
                openParameterized(rsst, mCon, SQL, curRiver, curReach, curRs, "%" + curStruc);
                if (!rsst.EOF && !rsst.BOF)
                {
                    rsst.MoveFirst();

                    while (!rsst.EOF)
                    {
                        F = F + 1;

                        if (F == 1)
                        {
                            staSTLEFT = System.Convert.ToSingle(rsst.Fields["station"].Value);
                            staSTRIGHT = System.Convert.ToSingle(rsst.Fields["station"].Value);
                        }
                        else
                        {
                            staSTRIGHT = System.Convert.ToSingle(rsst.Fields["station"].Value);
                        }

                        rsst.MoveNext();
                    }
                }

                rsst.Close();

                // At least two ground points are needed before grroad and ENCR are read; otherwise
                // the method returns true without computing anything.
                if (F > 1)
                {

                    SQL = "Select grroad.* FROM grroad WHERE [River]=?" +
                        " AND [Reach]=? AND [RS]=?" +
                        " AND [Struc] LIKE ? ORDER BY river,reach,rs,struc,station,gr_id,rd_id";

                    openParameterized(rs, mCon, SQL, curRiver, curReach, curRs, "%" + curStruc);

                    if (!rs.EOF && !rs.BOF)
                    {
                        stStaINTERVALLEFT = -9999;
                        stStaINTERVALRIGHT = -9999;
                        SQL = "Select * From ENCR WHERE [River]=? AND [Reach]=?" +
                            " AND [RS]=? Order By value1,value2";
                        openParameterized(rsEncr, mCon, SQL, curRiver, curReach, curRs);
                        if (!rsEncr.EOF && !rsEncr.BOF)
                        {
                            // Takes the ENCR row with the largest value1 (then value2); the bounds
                            // stay -9999 when the section has none.
                            rsEncr.MoveLast();
                            stStaINTERVALLEFT = System.Convert.ToSingle(rsEncr.Fields["value1"].Value);
                            stStaINTERVALRIGHT = System.Convert.ToSingle(rsEncr.Fields["value2"].Value);
                        }
                        rsEncr.Close();

                        // rs is still open here, and computeGrRdDataMultipleOpen reads the grroad
                        // rows from it before it is closed below.
                        computeGrRdDataMultipleOpen(mCon, rs, stStaINTERVALLEFT, stStaINTERVALRIGHT,
                            staL, staR, staSTLEFT, staSTRIGHT, curRiver, curReach, curRs, curStruc, openType);
                    }
                    rs.Close();
                }
                rsEncr = null;
                rs = null;
                rsst = null;
                return true;
            }
            catch (Exception ex)
            {
                Program.writeToErrorLog(ex.Message, ex.StackTrace, "AbutmentMultipleOpen()");
                return false;
            }
        }

        //opens a recordset on a query whose ? markers are filled with the given values
        private static void openParameterized(ADODB.Recordset recordset, ADODB.Connection mCon, string SQL, params object[] values)
        {
            ADODB.Command command = createParameterizedCommand(mCon, SQL, values);
            // Missing.Value for the connection lets the command's own ActiveConnection be used;
            // the keyset cursor with optimistic locking leaves the recordset updatable, and the
            // caller must Close it.
            recordset.Open(command, Missing.Value, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockOptimistic, -1);
        }

        //runs a query whose ? markers are filled with the given values
        private static void executeParameterized(ADODB.Connection mCon, string SQL, params object[] values)
        {
            ADODB.Command command = createParameterizedCommand(mCon, SQL, values);
            object temp;
            object parameters = Missing.Value;
            // Passing Missing.Value as the parameters argument makes the command use the
            // parameters already appended by createParameterizedCommand.
            command.Execute(out temp, ref parameters, -1);
        }

        /// <summary>
        /// Builds a text command whose unnamed parameters are appended in array order, so they bind
        /// to the ? markers strictly by position; the count and order of values must match the
        /// markers in SQL.
        /// </summary>
        private static ADODB.Command createParameterizedCommand(ADODB.Connection mCon, string SQL, object[] values)
        {
            ADODB.Command command = new ADODB.Command();
            command.ActiveConnection = mCon;
            command.CommandText = SQL;
            command.CommandType = CommandTypeEnum.adCmdText;
            foreach (object value in values)
            {
                // A C# null is sent as DBNull.Value so the provider receives a database null
                // rather than a missing argument.
                object paramValue = value ?? DBNull.Value;
                DataTypeEnum type = DataTypeEnum.adVariant;
                int size = 0;
                // Strings and nulls become adVarWChar, with the size set to the string length and
                // never below 1. For example, "%" + "B1" gives "%B1" with size 3, and a null gets
                // size 1.
                if (paramValue is string || paramValue is DBNull)
                {
                    type = DataTypeEnum.adVarWChar;
                    size = Math.Max(1, (paramValue as string ?? "").Length);
                }
                else if (paramValue is float)
                {
                    // float maps to adSingle, which matches the Single casts used when reading rs
                    // and station fields.
                    type = DataTypeEnum.adSingle;
                }
                else if (paramValue is double)
                {
                    type = DataTypeEnum.adDouble;
                }
                else if (paramValue is int)
                {
                    // Any other runtime type, such as long or decimal, keeps adVariant with size 0
                    // and lets the provider convert the value.
                    type = DataTypeEnum.adInteger;
                }
                command.Parameters.Append(command.CreateParameter("", type, ParameterDirectionEnum.adParamInput, size, paramValue));
            }
            return command;
        }
    }
}
