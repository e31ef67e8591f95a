/*
 * Rebuilds the struc table that the cross section sheet reads, in three passes over one ADO
 * connection. First it empties struc. For each distinct structure in tmp, it writes one row per
 * profile, and per gate, culvert barrel or opening where those exist. Each row holds abutment
 * stations, road and low-chord elevations and geometry taken from cs, inlineweir_gate, culvert or
 * multiopen. Second, it finds each structure's numbered neighbouring sections through tmp and
 * copies per-profile results from hecrasOutput and reach lengths from cs into those rows. Third,
 * it stores the higher top of road and a flow-type label on every row.
 */
using System;
using System.Windows.Forms;
using ADODB;

using System.Reflection;

namespace checkras
{
    static partial class ExtractData
    {

        /// <summary>
        /// Doubles every single quote so a value can sit inside a single-quoted SQL literal, and
        /// turns null into an empty string so callers can concatenate without checking. Example:
        /// O'Neil becomes O''Neil, giving river='O''Neil' in a Where clause. Every river, reach and
        /// profile name spliced into SQL in this method passes through here first.
        /// </summary>
        static private string escapeSqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// The three stages depend on each other in order. Stage one inserts the rows, stage two
        /// only updates rows that stage one created, and stage three classifies rows using values
        /// that stage two wrote. Returns true when all stages finish, and false after logging if
        /// any statement or conversion throws. Each insert is committed by its own UpdateBatch, so
        /// rows written before a failure remain in struc.
        /// </summary>
        static private bool createStructureTable(ADODB.Connection mCon)
        {
            /*
             * THIS PROCEDURE CREATES THE STRUCTURE TABLE WHICH THE CROSS SECTION SHEET USES
             */
            try
            {
                // The eight recordsets are reused for many queries, and ADO raises an error when
                // Open is called on a recordset that is already open. That is why every Open below
                // is paired with a Close before the same object is opened again, even when the
                // result was empty. rScs stays open on struc for the whole of stage one and
                // receives every inserted row.
                ADODB.Recordset rScs = new Recordset();
                ADODB.Recordset rSchl = new Recordset();
                ADODB.Recordset rScvt = new Recordset();
                ADODB.Recordset rSgate = new Recordset();
                ADODB.Recordset rSstruc = new Recordset();
                ADODB.Recordset rS = new Recordset();
                ADODB.Recordset rSInts = new Recordset();
                ADODB.Recordset rS10 = new Recordset();

                string strSQL = "";
                string theRiver = "";
                string theReach = "";
                // -9999 is the marker for a value that was not found. It is written into struc as
                // an ordinary number, and stage three tests for it by exact equality, so any
                // replacement marker has to change in every place at once.
                float theRS = -9999;
                string theStruc = "";
                string theID = "";
                string strucType = "";
                float leftStagUp = -9999;
                float rightStagUp = -9999;
                float leftStagDn = -9999;
                float rightStagDn = -9999;
                float theRise = -9999;
                float theSpan = -9999;
                float theArea = -9999;
                float culvLength = -9999;
                float theInvUp = -9999;
                float theInvDn = -9999;
                float entLossCoef = -9999;
                float exitLossCoef = -9999;
                float entLoss = -9999;
                float nValue = -9999;
                float nValDef1 = -9999;
                float nValDef2 = -9999;
                float tscale = -9999;
                float tchart = -9999;
                float criteria = -9999;
                float lAbutStU = -9999;
                float rAbutStU = -9999;
                float lAbutStD = -9999;
                float rAbutStD = -9999;
                float mnTpRdU = -9999;
                float mnTpRdD = -9999;
                float mxLoCdU = -9999;
                float mxLoCdD = -9999;
                float lmnTpRdU = -9999;
                float rmnTpRdU = -9999;
                float lmnTpRdD = -9999;
                float rmnTpRdD = -9999;
                string culvMaterial = "";
                string gateName = "";
                object RecordsAffected;
                // Missing.Value fills AddNew's two optional arguments, so AddNew creates an empty
                // row whose fields are then set one by one before UpdateBatch commits it.
                object Missing = System.Reflection.Missing.Value;

                // Emptying struc first makes a rerun replace the table instead of appending to it.
                // Stages two and three assume struc holds only rows created in this run.
                mCon.Execute("Delete * From struc", out RecordsAffected, 0);

                strSQL = "Select * From struc";
                // Opening struc with a dynamic cursor and batch-optimistic locking lets AddNew
                // stage a new row locally. UpdateBatch with adAffectCurrent then sends only that
                // current row, so each row is saved as soon as its fields are filled.
                rScs.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);

                // Distinct on river, reach, rs and struc gives one pass per structure, even when
                // tmp has several rows for it. Rows whose struc is null are plain cross sections
                // and are left out.
                strSQL = "Select distinct river,reach,rs,struc From tmp Where struc is not Null";
                rS.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);

                // BOF and EOF both false is the ADO test for a non-empty recordset. When tmp has
                // no structures, the loop is skipped and struc stays empty, so the later stages
                // have nothing to update.
                if (rS.BOF == false && rS.EOF == false)
                {
                    rS.MoveFirst();
                    while (rS.EOF == false)
                    {
                        theRiver = Convert.ToString(rS.Fields["river"].Value);
                        theReach = Convert.ToString(rS.Fields["reach"].Value);
                        // rs is held as a single-precision number and later concatenated straight
                        // into SQL text, for example rs=1250.5. The lookups in cs, culvert,
                        // multiopen and hecrasOutput therefore match by numeric value.
                        theRS = Convert.ToSingle(rS.Fields["rs"].Value);
                        theStruc = Convert.ToString(rS.Fields["struc"].Value);

                        // These twelve face values are shared by every case below, so they are
                        // reset for each structure. Without the reset, a structure whose source
                        // rows leave a field null would inherit the previous structure's value.
                        lAbutStU = -9999;
                        rAbutStU = -9999;
                        lAbutStD = -9999;
                        rAbutStD = -9999;
                        mnTpRdU = -9999;
                        mnTpRdD = -9999;
                        mxLoCdU = -9999;
                        mxLoCdD = -9999;
                        lmnTpRdU = -9999;
                        rmnTpRdU = -9999;
                        lmnTpRdD = -9999;
                        rmnTpRdD = -9999;
                        // The structure name selects how geometry is gathered. A name that matches
                        // no case adds no rows to struc, which also leaves the later stages
                        // nothing to update for it.
                        switch (theStruc)
                        {
                            case "InlineWeir":
                                // The cs rows at this station include the structure's face
                                // sections, and the loop tells the upstream face from the other
                                // rows by the "-UP" tag in their struc column.
                                strSQL = "Select * From cs Where river='" + escapeSqlText(theRiver) + "' And reach='" + escapeSqlText(theReach) + "' And rs=" + theRS;
                                rSchl.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                                if (rSchl.BOF == false && rSchl.EOF == false)
                                {
                                    rSchl.MoveFirst();
                                    while (rSchl.EOF == false)
                                    {
                                        // Convert.ToString turns a null struc into an empty
                                        // string, so untagged rows and rows with any tag other
                                        // than "-UP" all feed the downstream D values. When
                                        // several rows fall on the same side, the last non-null
                                        // value read wins. A null field keeps whatever value was
                                        // there before, initially -9999.
                                        if (Convert.ToString(rSchl.Fields["struc"].Value).IndexOf("-UP") != -1)
                                        {
                                            if (rSchl.Fields["LAbutSt"].Value != DBNull.Value)
                                            {
                                                lAbutStU = Convert.ToSingle(rSchl.Fields["LAbutSt"].Value);
                                            }
                                            if (rSchl.Fields["RAbutSt"].Value != DBNull.Value)
                                            {
                                                rAbutStU = Convert.ToSingle(rSchl.Fields["RAbutSt"].Value);
                                            }
                                            if (rSchl.Fields["MnTpRd"].Value != DBNull.Value)
                                            {
                                                mnTpRdU = Convert.ToSingle(rSchl.Fields["MnTpRd"].Value);
                                            }
                                            if ((rSchl.Fields["MaxLoCd"].Value != DBNull.Value))
                                            {
                                                mxLoCdU = Convert.ToSingle(rSchl.Fields["MaxLoCd"].Value);
                                            }

                                            if ((rSchl.Fields["lMnTpRd"].Value != DBNull.Value))
                                            {
                                                lmnTpRdU = Convert.ToSingle(rSchl.Fields["lMnTpRd"].Value);
                                            }

                                            if ((rSchl.Fields["rMnTpRd"].Value != DBNull.Value))
                                            {
                                                rmnTpRdU = Convert.ToSingle(rSchl.Fields["rMnTpRd"].Value);
                                            }
                                        }
                                        else
                                        {
                                            // Downstream side: the same six cs columns as the
                                            // upstream branch, stored in the D-suffixed variables.
                                            if (rSchl.Fields["LAbutSt"].Value != DBNull.Value)
                                            {
                                                lAbutStD = Convert.ToSingle(rSchl.Fields["LAbutSt"].Value);
                                            }
                                            if (rSchl.Fields["RAbutSt"].Value != DBNull.Value)
                                            {
                                                rAbutStD = Convert.ToSingle(rSchl.Fields["RAbutSt"].Value);
                                            }
                                            if (rSchl.Fields["MnTpRd"].Value != DBNull.Value)
                                            {
                                                mnTpRdD = Convert.ToSingle(rSchl.Fields["MnTpRd"].Value);
                                            }
                                            if ((rSchl.Fields["MaxLoCd"].Value != DBNull.Value))
                                            {
                                                mxLoCdD = Convert.ToSingle(rSchl.Fields["MaxLoCd"].Value);
                                            }

                                            if ((rSchl.Fields["lMnTpRd"].Value != DBNull.Value))
                                            {
                                                lmnTpRdD = Convert.ToSingle(rSchl.Fields["lMnTpRd"].Value);
                                            }

                                            if ((rSchl.Fields["rMnTpRd"].Value != DBNull.Value))
                                            {
                                                rmnTpRdD = Convert.ToSingle(rSchl.Fields["rMnTpRd"].Value);
                                            }
                                        }

                                        rSchl.MoveNext();
                                    }
                                }
                                // Closing rSchl here lets the next structure, or the Bridge and
                                // combination-bridge reads, reopen it.
                                rSchl.Close();

                                // Gate values start at -9999 once per weir, not once per gate. A
                                // gate row with a null field therefore keeps the value read from
                                // the previous gate of the same weir.
                                float gateQTotal = -9999;
                                float gateHeight = -9999;
                                float gateOpening = -9999;

                                // The left join attaches the weir's gateqtotal to every gate row
                                // with the same river, reach and rs. Gate rows with no matching
                                // inlineweir record are still returned, with gateqtotal null.
                                // Ordering by id keeps the inserted rows in gate order.
                                strSQL = "Select inlineweir_gate.*,inlineweir.gateqtotal From inlineweir_gate Left Join inlineweir "
                                    + "On inlineweir.river = inlineweir_gate.river And inlineweir.reach = inlineweir_gate.reach "
                                    + "And inlineweir.rs = inlineweir_gate.rs Where inlineweir_gate.river='" + escapeSqlText(theRiver) + "' "
                                    + "And inlineweir_gate.reach='" + escapeSqlText(theReach) + "' And inlineweir_gate.rs=" + theRS
                                    + " Order By inlineweir_gate.id";
                                rSgate.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                                // Inserts happen only inside this loop, so an inline weir with no
                                // gate rows gets no struc rows at all.
                                if (rSgate.EOF == false && rSgate.BOF == false)
                                {
                                    rSgate.MoveFirst();

                                    while (rSgate.EOF == false)
                                    {
                                        if (rSgate.Fields["gatename"].Value != DBNull.Value)
                                        {
                                            // gateName is declared once for the whole method and
                                            // never reset, so a null gatename keeps the name from
                                            // the previous gate or weir. The direct casts here and
                                            // below unbox the field value, so the column must hold
                                            // exactly a string or a single-precision number. Any
                                            // other stored type throws and ends the method in the
                                            // catch.
                                            gateName = (string)rSgate.Fields["gatename"].Value;
                                        }

                                        if (rSgate.Fields["gateQtotal"].Value != DBNull.Value)
                                        {
                                            gateQTotal = (float)rSgate.Fields["gateQtotal"].Value;
                                        }

                                        if (rSgate.Fields["h"].Value != DBNull.Value)
                                        {
                                            gateHeight = (float)rSgate.Fields["h"].Value;
                                        }

                                        if (rSgate.Fields["opening"].Value != DBNull.Value)
                                        {
                                            gateOpening = (float)rSgate.Fields["opening"].Value;
                                        }

                                        // One row per gate per profile. A weir with 3 gates and 4
                                        // profiles yields 12 rows. Each carries the weir's shared
                                        // abutment, road and chord values plus that gate's name,
                                        // total flow, height and opening.
                                        foreach (string theProfile in profileList)
                                        {
                                            rScs.AddNew(Missing, Missing);
                                            rScs.Fields["river"].Value = theRiver;
                                            rScs.Fields["reach"].Value = theReach;
                                            rScs.Fields["rs"].Value = theRS;
                                            rScs.Fields["struc"].Value = theStruc;
                                            rScs.Fields["profile"].Value = theProfile;
                                            rScs.Fields["lAbutStU"].Value = lAbutStU;
                                            rScs.Fields["rAbutStU"].Value = rAbutStU;
                                            rScs.Fields["lAbutStD"].Value = lAbutStD;
                                            rScs.Fields["rAbutStD"].Value = rAbutStD;
                                            rScs.Fields["mnTpRdU"].Value = mnTpRdU;
                                            rScs.Fields["mnTpRdD"].Value = mnTpRdD;
                                            rScs.Fields["lmnTpRdU"].Value = lmnTpRdU;
                                            rScs.Fields["rmnTpRdU"].Value = rmnTpRdU;
                                            rScs.Fields["lmnTpRdD"].Value = lmnTpRdD;
                                            rScs.Fields["rmnTpRdD"].Value = rmnTpRdD;
                                            rScs.Fields["mxLoCdU"].Value = mxLoCdU;
                                            rScs.Fields["mxLoCdD"].Value = mxLoCdD;
                                            rScs.Fields["gatename"].Value = gateName;
                                            rScs.Fields["qgate"].Value = gateQTotal;
                                            rScs.Fields["gateheight"].Value = gateHeight;
                                            rScs.Fields["gateOpen"].Value = gateOpening;
                                            // Commits only this new row; the next AddNew starts a
                                            // fresh one.
                                            rScs.UpdateBatch(AffectEnum.adAffectCurrent);
                                        }

                                        rSgate.MoveNext();
                                    }
                                }
                                rSgate.Close();

                                break;
                            // Bridges read the same cs face values as inline weirs but have no
                            // gate or culvert detail, so exactly one row is written per profile.
                            case "Bridge":
                                strSQL = "Select * From cs Where river='" + escapeSqlText(theRiver) + "' And reach='" + escapeSqlText(theReach) + "' And rs=" + theRS;
                                rSchl.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                                if (rSchl.BOF == false && rSchl.EOF == false)
                                {
                                    rSchl.MoveFirst();
                                    while (rSchl.EOF == false)
                                    {
                                        if (Convert.ToString(rSchl.Fields["struc"].Value).IndexOf("-UP") != -1)
                                        {
                                            if (rSchl.Fields["LAbutSt"].Value != DBNull.Value)
                                            {
                                                lAbutStU = Convert.ToSingle(rSchl.Fields["LAbutSt"].Value);
                                            }
                                            if (rSchl.Fields["RAbutSt"].Value != DBNull.Value)
                                            {
                                                rAbutStU = Convert.ToSingle(rSchl.Fields["RAbutSt"].Value);
                                            }
                                            if (rSchl.Fields["MnTpRd"].Value != DBNull.Value)
                                            {
                                                mnTpRdU = Convert.ToSingle(rSchl.Fields["MnTpRd"].Value);
                                            }
                                            if ((rSchl.Fields["MaxLoCd"].Value != DBNull.Value))
                                            {
                                                mxLoCdU = Convert.ToSingle(rSchl.Fields["MaxLoCd"].Value);
                                            }

                                            if ((rSchl.Fields["lMnTpRd"].Value != DBNull.Value))
                                            {
                                                lmnTpRdU = Convert.ToSingle(rSchl.Fields["lMnTpRd"].Value);
                                            }

                                            if ((rSchl.Fields["rMnTpRd"].Value != DBNull.Value))
                                            {
                                                rmnTpRdU = Convert.ToSingle(rSchl.Fields["rMnTpRd"].Value);
                                            }
                                        }
                                        else
                                        {
                                            if (rSchl.Fields["LAbutSt"].Value != DBNull.Value)
                                            {
                                                lAbutStD = Convert.ToSingle(rSchl.Fields["LAbutSt"].Value);
                                            }
                                            if (rSchl.Fields["RAbutSt"].Value != DBNull.Value)
                                            {
                                                rAbutStD = Convert.ToSingle(rSchl.Fields["RAbutSt"].Value);
                                            }
                                            if (rSchl.Fields["MnTpRd"].Value != DBNull.Value)
                                            {
                                                mnTpRdD = Convert.ToSingle(rSchl.Fields["MnTpRd"].Value);
                                            }
                                            if ((rSchl.Fields["MaxLoCd"].Value != DBNull.Value))
                                            {
                                                mxLoCdD = Convert.ToSingle(rSchl.Fields["MaxLoCd"].Value);
                                            }

                                            if ((rSchl.Fields["lMnTpRd"].Value != DBNull.Value))
                                            {
                                                lmnTpRdD = Convert.ToSingle(rSchl.Fields["lMnTpRd"].Value);
                                            }

                                            if ((rSchl.Fields["rMnTpRd"].Value != DBNull.Value))
                                            {
                                                rmnTpRdD = Convert.ToSingle(rSchl.Fields["rMnTpRd"].Value);
                                            }
                                        }
                                        rSchl.MoveNext();
                                    }
                                }
                                rSchl.Close();

                                // With 5 profiles a bridge yields 5 rows that differ only in
                                // profile. Stage two fills in each row's hydraulic results
                                // afterwards.
                                foreach (string theProfile in profileList)
                                {
                                    rScs.AddNew(Missing, Missing);
                                    rScs.Fields["river"].Value = theRiver;
                                    rScs.Fields["reach"].Value = theReach;
                                    rScs.Fields["rs"].Value = theRS;
                                    rScs.Fields["struc"].Value = theStruc;
                                    rScs.Fields["profile"].Value = theProfile;
                                    rScs.Fields["lAbutStU"].Value = lAbutStU;
                                    rScs.Fields["rAbutStU"].Value = rAbutStU;
                                    rScs.Fields["lAbutStD"].Value = lAbutStD;
                                    rScs.Fields["rAbutStD"].Value = rAbutStD;
                                    rScs.Fields["mnTpRdU"].Value = mnTpRdU;
                                    rScs.Fields["mnTpRdD"].Value = mnTpRdD;
                                    rScs.Fields["lmnTpRdU"].Value = lmnTpRdU;
                                    rScs.Fields["rmnTpRdU"].Value = rmnTpRdU;
                                    rScs.Fields["lmnTpRdD"].Value = lmnTpRdD;
                                    rScs.Fields["rmnTpRdD"].Value = rmnTpRdD;
                                    rScs.Fields["mxLoCdU"].Value = mxLoCdU;
                                    rScs.Fields["mxLoCdD"].Value = mxLoCdD;
                                    rScs.UpdateBatch(AffectEnum.adAffectCurrent);
                                }
                                break;
                            case "Culvert":
                                // Each culvert record becomes its own set of rows at this station,
                                // and ordering by ID fixes the order in which the records are
                                // inserted.
                                strSQL = "Select * From culvert Where river='" + escapeSqlText(theRiver) + "' And reach='" + escapeSqlText(theReach) + "' And Rs=" + theRS + " Order By ID";
                                rScvt.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                                // Set from each culvert record and written to its rows. The
                                // MultiOpen case filters culverts on the same upstream centerline
                                // station column.
                                float upCenterSta = -9999;
                                if (rScvt.BOF == false && rScvt.EOF == false)
                                {
                                    rScvt.MoveFirst();
                                    while (rScvt.EOF == false)
                                    {
                                        // Unlike the cs reads, these conversions have no null
                                        // checks. Convert.ToSingle throws on DBNull, so every
                                        // culvert record needs all of these fields filled, or the
                                        // whole build ends in the catch and returns false.
                                        lAbutStU = Convert.ToSingle(rScvt.Fields["LAbutStU"].Value);
                                        rAbutStU = Convert.ToSingle(rScvt.Fields["RAbutStU"].Value);
                                        mnTpRdU = Convert.ToSingle(rScvt.Fields["MnTpRdU"].Value);
                                        mxLoCdU = Convert.ToSingle(rScvt.Fields["MxLoCdU"].Value);

                                        lAbutStD = Convert.ToSingle(rScvt.Fields["LAbutStD"].Value);
                                        rAbutStD = Convert.ToSingle(rScvt.Fields["RAbutStD"].Value);
                                        mnTpRdD = Convert.ToSingle(rScvt.Fields["MnTpRdD"].Value);
                                        mxLoCdD = Convert.ToSingle(rScvt.Fields["MxLoCdD"].Value);

                                        lmnTpRdU = Convert.ToSingle(rScvt.Fields["lMnTpRdU"].Value);
                                        rmnTpRdU = Convert.ToSingle(rScvt.Fields["rMnTpRdU"].Value);
                                        lmnTpRdD = Convert.ToSingle(rScvt.Fields["lMnTpRdD"].Value);
                                        rmnTpRdD = Convert.ToSingle(rScvt.Fields["rMnTpRdD"].Value);

                                        // culvertID becomes the row's strucName and culvertType
                                        // its strucType.
                                        theID = Convert.ToString(rScvt.Fields["culvertID"].Value);
                                        strucType = Convert.ToString(rScvt.Fields["culvertType"].Value);
                                        theRise = Convert.ToSingle(rScvt.Fields["rise"].Value);
                                        theSpan = Convert.ToSingle(rScvt.Fields["span"].Value);
                                        theArea = Convert.ToSingle(rScvt.Fields["area"].Value);
                                        culvLength = Convert.ToSingle(rScvt.Fields["culvertLength"].Value);
                                        // Besides being non-null, these values must already be
                                        // stored as single-precision numbers, because the cast
                                        // unboxes them directly and does not convert.
                                        theInvUp = (float)rScvt.Fields["upstreamInvertElev"].Value;
                                        theInvDn = (float)rScvt.Fields["dnstreamInvertElev"].Value;
                                        tscale = (float)rScvt.Fields["scale"].Value;
                                        tchart = (float)rScvt.Fields["chart"].Value;
                                        nValue = (float)rScvt.Fields["nVal"].Value;
                                        nValDef1 = (float)rScvt.Fields["nValDef1"].Value;
                                        nValDef2 = (float)rScvt.Fields["nValDef2"].Value;
                                        culvMaterial = (string)rScvt.Fields["typeMaterial"].Value;
                                        entLossCoef = (float)rScvt.Fields["entranceLossCoeff"].Value;
                                        exitLossCoef = (float)rScvt.Fields["exitLossCoeff"].Value;
                                        entLoss = (float)rScvt.Fields["entloss"].Value;
                                        criteria = (float)rScvt.Fields["criteria"].Value;
                                        upCenterSta = (float)rScvt.Fields["upstreamCenterlineStation"].Value;

                                        // Rows per culvert station: one per culvert record per
                                        // profile, so 2 records and 3 profiles give 6 rows. Each
                                        // row carries its own record's geometry, inverts, loss
                                        // coefficients, n values, material and centerline station,
                                        // plus that record's road, chord and abutment values.
                                        foreach (string theProfile in profileList)
                                        {
                                            rScs.AddNew(Missing, Missing);
                                            rScs.Fields["river"].Value = theRiver;
                                            rScs.Fields["reach"].Value = theReach;
                                            rScs.Fields["rs"].Value = theRS;
                                            rScs.Fields["struc"].Value = theStruc;

                                            rScs.Fields["profile"].Value = theProfile;
                                            rScs.Fields["strucName"].Value = theID;
                                            rScs.Fields["strucType"].Value = strucType;
                                            rScs.Fields["rise"].Value = theRise;
                                            rScs.Fields["span"].Value = theSpan;
                                            rScs.Fields["area"].Value = theArea;
                                            rScs.Fields["chart"].Value = tchart;
                                            rScs.Fields["scale"].Value = tscale;
                                            rScs.Fields["culvlength"].Value = culvLength;
                                            rScs.Fields["lAbutStU"].Value = lAbutStU;
                                            rScs.Fields["rAbutStU"].Value = rAbutStU;
                                            rScs.Fields["lAbutStD"].Value = lAbutStD;
                                            rScs.Fields["rAbutStD"].Value = rAbutStD;
                                            rScs.Fields["mnTpRdU"].Value = mnTpRdU;
                                            rScs.Fields["mnTpRdD"].Value = mnTpRdD;
                                            rScs.Fields["lmnTpRdU"].Value = lmnTpRdU;
                                            rScs.Fields["rmnTpRdU"].Value = rmnTpRdU;
                                            rScs.Fields["lmnTpRdD"].Value = lmnTpRdD;
                                            rScs.Fields["rmnTpRdD"].Value = rmnTpRdD;
                                            rScs.Fields["mxLoCdU"].Value = mxLoCdU;
                                            rScs.Fields["mxLoCdD"].Value = mxLoCdD;
                                            rScs.Fields["culvInvertUp"].Value = theInvUp;
                                            rScs.Fields["culvInvertDn"].Value = theInvDn;
                                            rScs.Fields["culvEntLosCoef"].Value = entLossCoef;
                                            rScs.Fields["culvExtLosCoef"].Value = exitLossCoef;
                                            rScs.Fields["culvEntLoss"].Value = entLoss;
                                            rScs.Fields["culvNvalue"].Value = nValue;
                                            rScs.Fields["culvNvalDef1"].Value = nValDef1;
                                            rScs.Fields["culvNvalDef2"].Value = nValDef2;
                                            rScs.Fields["culvTypeMaterial"].Value = culvMaterial;
                                            rScs.Fields["culvCriteria"].Value = criteria;
                                            rScs.Fields["upstreamCenterlineStation"].Value = upCenterSta;

                                            rScs.UpdateBatch(AffectEnum.adAffectCurrent);
                                        }
                                        rScvt.MoveNext();
                                    }
                                }
                                // The culvert rows are complete at this point; the
                                // combination-bridge rows below are extra rows under the same
                                // Culvert struc.
                                rScvt.Close();

                                //Look for any combination bridges within the culvert structure
                                int iBridge = getBridgeWithinCulvert(mCon, theRiver, theReach, theRS);
                                // A positive count adds rows for bridges sharing this culvert's
                                // station; zero or a negative count adds nothing. The abutment
                                // variables still hold the last culvert record's values here, and
                                // the cs read below overwrites only the fields it finds non-null.
                                if (iBridge > 0)
                                {
                                    // The same face read as the Bridge case, so combination
                                    // bridges get abutment, road and chord values from cs wherever
                                    // cs has them.
                                    strSQL = "Select * From cs Where river='" + escapeSqlText(theRiver) + "' And reach='" + escapeSqlText(theReach) + "' And rs=" + theRS;
                                    rSchl.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                                    if (rSchl.BOF == false && rSchl.EOF == false)
                                    {
                                        rSchl.MoveFirst();
                                        while (rSchl.EOF == false)
                                        {
                                            if (Convert.ToString(rSchl.Fields["struc"].Value).IndexOf("-UP") != -1)
                                            {
                                                if (rSchl.Fields["LAbutSt"].Value != DBNull.Value)
                                                {
                                                    lAbutStU = Convert.ToSingle(rSchl.Fields["LAbutSt"].Value);
                                                }
                                                if (rSchl.Fields["RAbutSt"].Value != DBNull.Value)
                                                {
                                                    rAbutStU = Convert.ToSingle(rSchl.Fields["RAbutSt"].Value);
                                                }
                                                if (rSchl.Fields["MnTpRd"].Value != DBNull.Value)
                                                {
                                                    mnTpRdU = Convert.ToSingle(rSchl.Fields["MnTpRd"].Value);
                                                }
                                                if ((rSchl.Fields["MaxLoCd"].Value != DBNull.Value))
                                                {
                                                    mxLoCdU = Convert.ToSingle(rSchl.Fields["MaxLoCd"].Value);
                                                }

                                                if ((rSchl.Fields["lMnTpRd"].Value != DBNull.Value))
                                                {
                                                    lmnTpRdU = Convert.ToSingle(rSchl.Fields["lMnTpRd"].Value);
                                                }

                                                if ((rSchl.Fields["rMnTpRd"].Value != DBNull.Value))
                                                {
                                                    rmnTpRdU = Convert.ToSingle(rSchl.Fields["rMnTpRd"].Value);
                                                }
                                            }
                                            else
                                            {
                                                if (rSchl.Fields["LAbutSt"].Value != DBNull.Value)
                                                {
                                                    lAbutStD = Convert.ToSingle(rSchl.Fields["LAbutSt"].Value);
                                                }
                                                if (rSchl.Fields["RAbutSt"].Value != DBNull.Value)
                                                {
                                                    rAbutStD = Convert.ToSingle(rSchl.Fields["RAbutSt"].Value);
                                                }
                                                if (rSchl.Fields["MnTpRd"].Value != DBNull.Value)
                                                {
                                                    mnTpRdD = Convert.ToSingle(rSchl.Fields["MnTpRd"].Value);
                                                }
                                                if ((rSchl.Fields["MaxLoCd"].Value != DBNull.Value))
                                                {
                                                    mxLoCdD = Convert.ToSingle(rSchl.Fields["MaxLoCd"].Value);
                                                }

                                                if ((rSchl.Fields["lMnTpRd"].Value != DBNull.Value))
                                                {
                                                    lmnTpRdD = Convert.ToSingle(rSchl.Fields["lMnTpRd"].Value);
                                                }

                                                if ((rSchl.Fields["rMnTpRd"].Value != DBNull.Value))
                                                {
                                                    rmnTpRdD = Convert.ToSingle(rSchl.Fields["rMnTpRd"].Value);
                                                }
                                            }
                                            rSchl.MoveNext();
                                        }
                                    }
                                    rSchl.Close();
                                    // Bridges are numbered from 1. A count of 2 with 3 profiles
                                    // writes six rows, named "Bridge #1" and "Bridge #2". Stage
                                    // three looks for the text "Bridge #" to classify these rows
                                    // as bridges even though their struc is Culvert. All numbered
                                    // bridges get identical values, because the faces are read
                                    // once.
                                    for (int x = 1; x <= iBridge; x++)
                                    {
                                        foreach (string theProfile in profileList)
                                        {
                                            rScs.AddNew(Missing, Missing);
                                            rScs.Fields["river"].Value = theRiver;
                                            rScs.Fields["reach"].Value = theReach;
                                            rScs.Fields["rs"].Value = theRS;
                                            rScs.Fields["struc"].Value = theStruc;
                                            rScs.Fields["strucName"].Value = "Bridge #" + Convert.ToString(x).Trim();
                                            rScs.Fields["profile"].Value = theProfile;
                                            rScs.Fields["lAbutStU"].Value = lAbutStU;
                                            rScs.Fields["rAbutStU"].Value = rAbutStU;
                                            rScs.Fields["lAbutStD"].Value = lAbutStD;
                                            rScs.Fields["rAbutStD"].Value = rAbutStD;
                                            rScs.Fields["mnTpRdU"].Value = mnTpRdU;
                                            rScs.Fields["mnTpRdD"].Value = mnTpRdD;
                                            rScs.Fields["lmnTpRdU"].Value = lmnTpRdU;
                                            rScs.Fields["rmnTpRdU"].Value = rmnTpRdU;
                                            rScs.Fields["lmnTpRdD"].Value = lmnTpRdD;
                                            rScs.Fields["rmnTpRdD"].Value = rmnTpRdD;
                                            rScs.Fields["mxLoCdU"].Value = mxLoCdU;
                                            rScs.Fields["mxLoCdD"].Value = mxLoCdD;
                                            rScs.UpdateBatch(AffectEnum.adAffectCurrent);
                                        }
                                    }
                                }
                                break;
                            // Each multiopen record is one opening. Its opentype decides whether
                            // it is written as a bridge opening, expanded into the culverts that
                            // lie within it, or left out.
                            case "MultiOpen":
                                strSQL = "Select * From multiopen Where river='" + escapeSqlText(theRiver) + "' And reach='" + escapeSqlText(theReach) + "' And Rs=" + theRS + " Order By ID";
                                rSstruc.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);

                                if (rSstruc.BOF == false && rSstruc.EOF == false)
                                {
                                    rSstruc.MoveFirst();
                                    while (rSstruc.EOF == false)
                                    {
                                        // theID first holds the opening type. The Bridge test must
                                        // run before the culvert loop below, because that loop
                                        // reuses theID for culvert IDs.
                                        theID = Convert.ToString(rSstruc.Fields["opentype"].Value);
                                        // These are the opening's stagnation limits on each side.
                                        // The upstream pair also decides which culverts belong to
                                        // the opening.
                                        leftStagUp = Convert.ToSingle(rSstruc.Fields["leftstagnup"].Value);
                                        rightStagUp = Convert.ToSingle(rSstruc.Fields["rightstagnup"].Value);
                                        leftStagDn = Convert.ToSingle(rSstruc.Fields["leftstagndn"].Value);
                                        rightStagDn = Convert.ToSingle(rSstruc.Fields["rightstagndn"].Value);
                                        // As with culverts, none of these reads is null-checked,
                                        // so every listed multiopen field must be present or the
                                        // conversion throws.
                                        lAbutStU = Convert.ToSingle(rSstruc.Fields["LAbutStU"].Value);
                                        rAbutStU = Convert.ToSingle(rSstruc.Fields["RAbutStU"].Value);
                                        mnTpRdU = Convert.ToSingle(rSstruc.Fields["MnTpRdU"].Value);
                                        mxLoCdU = Convert.ToSingle(rSstruc.Fields["MxLoCdU"].Value);
                                        lAbutStD = Convert.ToSingle(rSstruc.Fields["LAbutStD"].Value);
                                        rAbutStD = Convert.ToSingle(rSstruc.Fields["RAbutStD"].Value);
                                        mnTpRdD = Convert.ToSingle(rSstruc.Fields["MnTpRdD"].Value);
                                        lmnTpRdU = Convert.ToSingle(rSstruc.Fields["lMnTpRdU"].Value);
                                        rmnTpRdU = Convert.ToSingle(rSstruc.Fields["rMnTpRdU"].Value);
                                        lmnTpRdD = Convert.ToSingle(rSstruc.Fields["lMnTpRdD"].Value);
                                        rmnTpRdD = Convert.ToSingle(rSstruc.Fields["rMnTpRdD"].Value);
                                        mxLoCdD = Convert.ToSingle(rSstruc.Fields["MxLoCdD"].Value);

                                        // Bridge openings get one row per profile, named by their
                                        // opening type and carrying the four stagnation limits.
                                        // strucType is not set on these rows, which sends them to
                                        // the bridge-style rules in stage three.
                                        if (theID.IndexOf("Bridge") != -1)
                                        {
                                            foreach (string theProfile in profileList)
                                            {
                                                rScs.AddNew(Missing, Missing);
                                                rScs.Fields["river"].Value = theRiver;
                                                rScs.Fields["reach"].Value = theReach;
                                                rScs.Fields["rs"].Value = theRS;
                                                rScs.Fields["struc"].Value = theStruc;
                                                rScs.Fields["profile"].Value = theProfile;
                                                rScs.Fields["strucName"].Value = theID;
                                                rScs.Fields["lAbutStU"].Value = lAbutStU;
                                                rScs.Fields["rAbutStU"].Value = rAbutStU;
                                                rScs.Fields["lAbutStD"].Value = lAbutStD;
                                                rScs.Fields["rAbutStD"].Value = rAbutStD;
                                                rScs.Fields["mnTpRdU"].Value = mnTpRdU;
                                                rScs.Fields["mnTpRdD"].Value = mnTpRdD;
                                                rScs.Fields["lmnTpRdU"].Value = lmnTpRdU;
                                                rScs.Fields["rmnTpRdU"].Value = rmnTpRdU;
                                                rScs.Fields["lmnTpRdD"].Value = lmnTpRdD;
                                                rScs.Fields["rmnTpRdD"].Value = rmnTpRdD;
                                                rScs.Fields["mxLoCdU"].Value = mxLoCdU;
                                                rScs.Fields["mxLoCdD"].Value = mxLoCdD;
                                                rScs.Fields["stagL_up"].Value = leftStagUp;
                                                rScs.Fields["stagR_up"].Value = rightStagUp;
                                                rScs.Fields["stagL_dn"].Value = leftStagDn;
                                                rScs.Fields["stagR_dn"].Value = rightStagDn;
                                                rScs.UpdateBatch(AffectEnum.adAffectCurrent);
                                            }
                                        }
                                        // The two tests are independent, so an opening type
                                        // containing both "Bridge" and "Culv" is written both
                                        // ways.
                                        if (theID.IndexOf("Culv") != -1)
                                        {
                                            // A culvert belongs to this opening when its upstream
                                            // centerline station lies within the upstream
                                            // stagnation limits, inclusive at both ends. With
                                            // limits 120 and 180, barrels at 150 or 180 are
                                            // included and one at 185 is not.
                                            strSQL = "Select * From culvert Where river='" + escapeSqlText(theRiver) + "' And reach='" + escapeSqlText(theReach) + "' And Rs=" + theRS + " And (upstreamcenterlinestation>=" + leftStagUp + " And upstreamcenterlinestation<=" + rightStagUp + ") Order By [ID]";
                                            rScvt.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                                            if (rScvt.BOF == false && rScvt.EOF == false)
                                            {
                                                rScvt.MoveFirst();
                                                while (rScvt.EOF == false)
                                                {
                                                    // Only identity, geometry, criteria and loss values
                                                    // are copied for culverts inside an opening.
                                                    // Inverts, length, n values and material are left
                                                    // unset on these rows.
                                                    theID = Convert.ToString(rScvt.Fields["culvertID"].Value);
                                                    strucType = Convert.ToString(rScvt.Fields["culvertType"].Value);
                                                    theRise = Convert.ToSingle(rScvt.Fields["rise"].Value);
                                                    theSpan = Convert.ToSingle(rScvt.Fields["span"].Value);
                                                    theArea = Convert.ToSingle(rScvt.Fields["area"].Value);
                                                    criteria = Convert.ToSingle(rScvt.Fields["criteria"].Value);
                                                    entLossCoef = (float)rScvt.Fields["entranceLossCoeff"].Value;
                                                    exitLossCoef = (float)rScvt.Fields["exitLossCoeff"].Value;
                                                    entLoss = (float)rScvt.Fields["entloss"].Value;

                                                    // One row per matching culvert per profile. Each
                                                    // also carries the opening's stagnation limits and
                                                    // the opening-level abutment, road and chord values.
                                                    foreach (string theProfile in profileList)
                                                    {
                                                        rScs.AddNew(Missing, Missing);
                                                        rScs.Fields["river"].Value = theRiver;
                                                        rScs.Fields["reach"].Value = theReach;
                                                        rScs.Fields["rs"].Value = theRS;
                                                        rScs.Fields["struc"].Value = theStruc;
                                                        rScs.Fields["profile"].Value = theProfile;
                                                        rScs.Fields["strucName"].Value = theID;
                                                        rScs.Fields["strucType"].Value = strucType;
                                                        rScs.Fields["rise"].Value = theRise;
                                                        rScs.Fields["span"].Value = theSpan;
                                                        rScs.Fields["area"].Value = theArea;
                                                        rScs.Fields["culvCriteria"].Value = criteria;
                                                        rScs.Fields["culvEntLosCoef"].Value = entLossCoef;
                                                        rScs.Fields["culvExtLosCoef"].Value = exitLossCoef;
                                                        rScs.Fields["culvEntLoss"].Value = entLoss;
                                                        rScs.Fields["lAbutStU"].Value = lAbutStU;
                                                        rScs.Fields["rAbutStU"].Value = rAbutStU;
                                                        rScs.Fields["lAbutStD"].Value = lAbutStD;
                                                        rScs.Fields["rAbutStD"].Value = rAbutStD;
                                                        rScs.Fields["mnTpRdU"].Value = mnTpRdU;
                                                        rScs.Fields["lmnTpRdU"].Value = lmnTpRdU;
                                                        rScs.Fields["rmnTpRdU"].Value = rmnTpRdU;
                                                        rScs.Fields["lmnTpRdD"].Value = lmnTpRdD;
                                                        rScs.Fields["rmnTpRdD"].Value = rmnTpRdD;
                                                        rScs.Fields["mnTpRdD"].Value = mnTpRdD;
                                                        rScs.Fields["mxLoCdU"].Value = mxLoCdU;
                                                        rScs.Fields["mxLoCdD"].Value = mxLoCdD;
                                                        rScs.Fields["stagL_up"].Value = leftStagUp;
                                                        rScs.Fields["stagR_up"].Value = rightStagUp;
                                                        rScs.Fields["stagL_dn"].Value = leftStagDn;
                                                        rScs.Fields["stagR_dn"].Value = rightStagDn;
                                                        rScs.UpdateBatch(AffectEnum.adAffectCurrent);
                                                    }
                                                    rScvt.MoveNext();
                                                }
                                            }
                                            rScvt.Close();
                                        }
                                        rSstruc.MoveNext();
                                    }
                                }
                                // Closed after all openings of this structure have been handled,
                                // so the next MultiOpen structure can reopen rSstruc.
                                rSstruc.Close();
                                break;
                        }

                        rS.MoveNext();

                    }
                }

                // Closing rScs ends stage one. Stage two writes through SQL Update statements
                // rather than the recordset, and stage three reopens struc afresh so that it sees
                // those updates.
                rS.Close();
                rScs.Close();


                #region 'Step 2
                // In stage two, rs1 to rs4 hold the river stations of the structure's numbered
                // neighbouring sections. The numbered hydraulic values belong to those sections
                // for one profile at a time; unnumbered ones belong to the structure's own
                // station.
                float rs4 = -9999;
                float rs3 = -9999;
                float rs2 = -9999;
                float rs1 = -9999;
                float wsElv2 = -9999;
                float egElv2 = -9999;
                float minChElv2 = -9999;
                float wsElv3 = -9999;
                float egElv3 = -9999;
                float minChElv3 = -9999;
                float chnl1 = -9999;
                float chnl3 = -9999;
                float chnl4 = -9999;
                float chnl2 = -9999;
                float centerSta3 = -9999;
                float centerSta2 = -9999;
                float centerSta1 = -9999;
                float centerSta4 = -9999;
                float velHead1 = -9999;
                float velHead2 = -9999;
                float velHead3 = -9999;
                float velHead4 = -9999;
                float wsElv1 = -9999;
                float wsElv4 = -9999;
                float egElv1 = -9999;
                float egElv4 = -9999;
                float topWidAct = -9999;
                float topWidAct1 = -9999;
                float topWidAct2 = -9999;
                float topWidAct3 = -9999;
                float topWidAct4 = -9999;
                float culvWsIn = -9999;
                float culvWsOut = -9999;
                float culvQ = -9999;
                float minChElv = -9999;
                float topRoad = -9999;
                string typeFlow = "";
                float qGate = -9999;
                float qWeir = -9999;
                float chnlUp = -9999;
                float chnlDn = -9999;
                float egElv = -9999;
                float centerSta = -9999;

                // This query is not distinct, so every tmp row tagged with a structure triggers
                // the updates below. When a structure appears on several rows, later passes
                // overwrite earlier ones, and can differ only if their oddeven values pick
                // different link columns.
                strSQL = "Select * From tmp Where [struc] Is not Null Order By oddeven";
                rS.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                if (rS.BOF == false && rS.EOF == false)
                {
                    rS.MoveFirst();
                    while (rS.EOF == false)
                    {
                        theRiver = Convert.ToString(rS.Fields["river"].Value);
                        theReach = Convert.ToString(rS.Fields["reach"].Value);
                        theRS = Convert.ToSingle(rS.Fields["rs"].Value);
                        theStruc = Convert.ToString(rS.Fields["struc"].Value);

                        int oddeven;

                        // The remainder picks which pair of tmp columns links neighbouring
                        // sections to this structure. An oddeven of 4 gives 0 and uses secnostruc2
                        // and secno_2; 7 gives 1 and uses secnostruc1 and secno_1. A negative odd
                        // value gives -1 in C#, which also takes the secnostruc1 branch.
                        oddeven = Convert.ToInt32(rS.Fields["oddeven"].Value) % 2;

                        // Reset for each structure so a neighbour not found in tmp stays -9999
                        // instead of carrying the previous structure's station.
                        rs4 = -9999;
                        rs3 = -9999;
                        rs2 = -9999;
                        rs1 = -9999;
                        if (oddeven == 0)
                        {
                            // Selects ordinary sections (struc null) whose link column points at
                            // this structure's station and whose position number is 1 to 4.
                            strSQL = "Select * from tmp Where [river]='" + escapeSqlText(theRiver) + "' AND [reach]='" + escapeSqlText(theReach) + "' AND [secnostruc2]="
                                + theRS + " AND ([secno_2] = 3 OR [secno_2] = 2 OR [secno_2] = 4 OR [secno_2] = 1) AND [STRUC] Is Null";
                        }
                        else
                        {
                            strSQL = "Select * from tmp Where [river]='" + escapeSqlText(theRiver) + "' AND [reach]='" + escapeSqlText(theReach) + "' AND [secnostruc1]="
                                + theRS + " AND ([secno_1] = 3 OR [secno_1] = 2 OR [secno_1] = 1 OR [secno_1] = 4) AND [STRUC] Is Null";
                        }
                        rSInts.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);

                        if (rSInts.BOF == false && rSInts.EOF == false)
                        {
                            rSInts.MoveFirst();

                            while (rSInts.EOF == false)
                            {
                                // Each position number maps to one variable. If tmp holds two
                                // sections with the same number, the later row wins.
                                if (oddeven == 0)
                                {
                                    if (Convert.ToInt32(rSInts.Fields["secno_2"].Value) == 4)
                                    {
                                        rs4 = Convert.ToSingle(rSInts.Fields["rs"].Value);
                                    }
                                    else if (Convert.ToInt32(rSInts.Fields["secno_2"].Value) == 3)
                                    {
                                        rs3 = Convert.ToSingle(rSInts.Fields["rs"].Value);
                                    }
                                    else if (Convert.ToInt32(rSInts.Fields["secno_2"].Value) == 2)
                                    {
                                        rs2 = Convert.ToSingle(rSInts.Fields["rs"].Value);
                                    }
                                    else if (Convert.ToInt32(rSInts.Fields["secno_2"].Value) == 1)
                                    {
                                        rs1 = Convert.ToSingle(rSInts.Fields["rs"].Value);
                                    }
                                }
                                else
                                {
                                    if (Convert.ToInt32(rSInts.Fields["secno_1"].Value) == 4)
                                    {
                                        rs4 = Convert.ToSingle(rSInts.Fields["rs"].Value);
                                    }
                                    else if (Convert.ToInt32(rSInts.Fields["secno_1"].Value) == 3)
                                    {
                                        rs3 = Convert.ToSingle(rSInts.Fields["rs"].Value);
                                    }
                                    else if (Convert.ToInt32(rSInts.Fields["secno_1"].Value) == 2)
                                    {
                                        rs2 = Convert.ToSingle(rSInts.Fields["rs"].Value);
                                    }
                                    else if (Convert.ToInt32(rSInts.Fields["secno_1"].Value) == 1)
                                    {
                                        rs1 = Convert.ToSingle(rSInts.Fields["rs"].Value);
                                    }
                                }
                                rSInts.MoveNext();
                            }
                        }
                        rSInts.Close();

                        // This update has no profile filter, so every row of the structure (all
                        // profiles, gates, barrels and openings) gets the same four neighbour
                        // stations. A missing neighbour is written as -9999.
                        strSQL = "Update struc set secno2=" + rs2 + ",secno3=" + rs3 + ",secno4=" + rs4 + ",secno1=" + rs1 + " Where river='" + escapeSqlText(theRiver) + "' AND reach='" + escapeSqlText(theReach) + "' AND rs=" + theRS;

                        mCon.Execute(strSQL, out RecordsAffected, 0);

                        // For each profile, results are fetched for the four neighbours and for
                        // the structure itself, then written in one Update keyed by profile.
                        foreach (string theProfile in profileList)
                        {
                            // Chained assignment resets every per-profile value to -9999. A
                            // profile with no output row for a section then writes the marker
                            // instead of the previous profile's numbers.
                            centerSta4 = velHead4 = wsElv4 = egElv4 = topWidAct4 = chnl4 = -9999;
                            centerSta1 = velHead1 = wsElv1 = egElv1 = topWidAct1 = chnl1 = -9999;
                            wsElv3 = egElv3 = minChElv3 = centerSta3 = velHead3 = topWidAct3 = chnl3 = -9999;
                            wsElv2 = egElv2 = minChElv2 = centerSta2 = velHead2 = topWidAct2 = chnl2 = -9999;
                            egElv = topWidAct = centerSta = -9999;
                            // While rs4 is still -9999 the query asks for rs=-9999. That finds no
                            // row, so the section-4 values stay at the marker; the same holds for
                            // each neighbour below.
                            strSQL = "Select * From hecrasOutput Where [river]='" + escapeSqlText(theRiver) + "' AND [reach]='" + escapeSqlText(theReach) + "' AND [rs]=" + rs4 + " And profile='" + escapeSqlText(theProfile) + "'";
                            rS10.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                            if (rS10.BOF == false && rS10.EOF == false)
                            {
                                rS10.MoveFirst();
                                // These reads are not null-checked. A matching hecrasOutput row
                                // with a null in any of these columns makes Convert.ToSingle
                                // throw.
                                centerSta4 = Convert.ToSingle(rS10.Fields["Center_Station"].Value);
                                velHead4 = Convert.ToSingle(rS10.Fields["Vel_Head"].Value);
                                wsElv4 = Convert.ToSingle(rS10.Fields["ws_elev"].Value);
                                egElv4 = Convert.ToSingle(rS10.Fields["eg_elev"].Value);
                                topWidAct4 = Convert.ToSingle(rS10.Fields["Top_Wdth_Act"].Value);
                            }
                            rS10.Close();

                            // The column name contains a space, hence the brackets. Only the first
                            // matching cs row is read.
                            strSQL = "Select [rlen chl] From cs Where [river]='" + escapeSqlText(theRiver) + "' AND [reach]='" + escapeSqlText(theReach) + "' AND [rs]=" + rs4;
                            rSchl.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                            if (rSchl.BOF == false && rSchl.EOF == false)
                            {
                                rSchl.MoveFirst();
                                chnl4 = Convert.ToSingle(rSchl.Fields["rlen chl"].Value);
                            }
                            rSchl.Close();

                            // Section 1 is read the same way as section 4: output values for this
                            // profile, then the channel reach length from cs.
                            strSQL = "Select * From hecrasOutput Where [river]='" + escapeSqlText(theRiver) + "' AND [reach]='" + escapeSqlText(theReach) + "' AND [rs]=" + rs1 + " And profile='" + escapeSqlText(theProfile) + "'";
                            rS10.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                            if (rS10.BOF == false && rS10.EOF == false)
                            {
                                rS10.MoveFirst();
                                centerSta1 = Convert.ToSingle(rS10.Fields["Center_Station"].Value);
                                velHead1 = Convert.ToSingle(rS10.Fields["Vel_Head"].Value);
                                wsElv1 = Convert.ToSingle(rS10.Fields["ws_elev"].Value);
                                egElv1 = Convert.ToSingle(rS10.Fields["eg_elev"].Value);
                                topWidAct1 = Convert.ToSingle(rS10.Fields["Top_Wdth_Act"].Value);
                            }
                            rS10.Close();

                            strSQL = "Select [rlen chl] From cs Where [river]='" + escapeSqlText(theRiver) + "' AND [reach]='" + escapeSqlText(theReach) + "' AND [rs]=" + rs1;
                            rSchl.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                            if (rSchl.BOF == false && rSchl.EOF == false)
                            {
                                rSchl.MoveFirst();
                                chnl1 = Convert.ToSingle(rSchl.Fields["rlen chl"].Value);
                            }
                            rSchl.Close();

                            // Sections 3 and 2 also supply the minimum channel elevation. Their
                            // water surfaces are reused in the Update as the culvert inlet and
                            // outlet water surfaces.
                            strSQL = "Select * From hecrasOutput Where [river]='" + escapeSqlText(theRiver) + "' AND [reach]='" + escapeSqlText(theReach) + "' AND [rs]=" + rs3 + " And profile='" + escapeSqlText(theProfile) + "'";
                            rS10.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                            if (rS10.BOF == false && rS10.EOF == false)
                            {
                                rS10.MoveFirst();
                                wsElv3 = Convert.ToSingle(rS10.Fields["ws_elev"].Value);
                                egElv3 = Convert.ToSingle(rS10.Fields["eg_elev"].Value);
                                minChElv3 = Convert.ToSingle(rS10.Fields["min_ch_el"].Value);
                                centerSta3 = Convert.ToSingle(rS10.Fields["Center_Station"].Value);
                                velHead3 = Convert.ToSingle(rS10.Fields["Vel_Head"].Value);
                                topWidAct3 = Convert.ToSingle(rS10.Fields["Top_Wdth_Act"].Value);
                            }
                            rS10.Close();

                            strSQL = "Select [rlen chl] From cs Where [river]='" + escapeSqlText(theRiver) + "' AND [reach]='" + escapeSqlText(theReach) + "' AND [rs]=" + rs3;
                            rSchl.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                            if (rSchl.BOF == false && rSchl.EOF == false)
                            {
                                rSchl.MoveFirst();
                                chnl3 = Convert.ToSingle(rSchl.Fields["rlen chl"].Value);
                            }
                            rSchl.Close();

                            strSQL = "Select * From hecrasOutput Where [river]='" + escapeSqlText(theRiver) + "' AND [reach]='" + escapeSqlText(theReach) + "' AND [rs]=" + rs2 + " And profile='" + escapeSqlText(theProfile) + "'";
                            rS10.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                            if (rS10.BOF == false && rS10.EOF == false)
                            {
                                rS10.MoveFirst();
                                wsElv2 = Convert.ToSingle(rS10.Fields["ws_elev"].Value);
                                egElv2 = Convert.ToSingle(rS10.Fields["eg_elev"].Value);
                                minChElv2 = Convert.ToSingle(rS10.Fields["min_ch_el"].Value);
                                centerSta2 = Convert.ToSingle(rS10.Fields["Center_Station"].Value);
                                velHead2 = Convert.ToSingle(rS10.Fields["Vel_Head"].Value);
                                topWidAct2 = Convert.ToSingle(rS10.Fields["Top_Wdth_Act"].Value);
                            }
                            rS10.Close();

                            strSQL = "Select [rlen chl] From cs Where [river]='" + escapeSqlText(theRiver) + "' AND [reach]='" + escapeSqlText(theReach) + "' AND [rs]=" + rs2;
                            rSchl.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                            if (rSchl.BOF == false && rSchl.EOF == false)
                            {
                                rSchl.MoveFirst();
                                chnl2 = Convert.ToSingle(rSchl.Fields["rlen chl"].Value);
                            }
                            rSchl.Close();

                            // Reset for each profile. Below, these are filled only from non-null
                            // fields, so an empty result column is written as -9999.
                            culvQ = -9999;
                            qWeir = -9999;
                            qGate = -9999;
                            minChElv = -9999;
                            chnlUp = -9999;
                            chnlDn = -9999;

                            // The structure's own cs rows give the channel reach lengths of its
                            // faces. A row tagged "-UP" feeds chnlUp, a row tagged "-DN" feeds
                            // chnlDn, and rows with a null length are skipped.
                            strSQL = "Select * From cs Where [river]='" + escapeSqlText(theRiver) + "' AND [reach]='" + escapeSqlText(theReach) + "' AND [rs]=" + theRS;
                            rSchl.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);

                            if (rSchl.BOF == false && rSchl.EOF == false)
                            {
                                rSchl.MoveFirst();
                                while (rSchl.EOF == false)
                                {
                                    if (rSchl.Fields["rlen chl"].Value != DBNull.Value)
                                    {
                                        // theStruc is overwritten with the face tag here. The
                                        // outer loop reloads it from tmp for the next structure,
                                        // and nothing later in this profile's pass reads it.
                                        theStruc = (string)rSchl.Fields["struc"].Value;
                                        if (theStruc.Contains("-UP"))
                                        {
                                            chnlUp = Convert.ToSingle(rSchl.Fields["rlen chl"].Value);
                                        }
                                        if (theStruc.Contains("-DN"))
                                        {
                                            chnlDn = Convert.ToSingle(rSchl.Fields["rlen chl"].Value);
                                        }
                                    }
                                    rSchl.MoveNext();
                                }
                            }
                            rSchl.Close();

                            // Declared inside the profile loop, so these start at -9999 for every
                            // profile.
                            float wsEl = -9999;
                            float critWs = -9999;
                            float brOpenArea = -9999;
                            float brOpenVel = -9999;
                            float convTotal = -9999;
                            float qTotal = -9999;
                            float minElWeirFlow = -9999;
                            float gateOpenHt = -9999;

                            // The structure's own output row for this profile supplies the
                            // culvert, weir, gate and total discharges and the bridge and weir
                            // results. Every column is null-checked here, so the structure row may
                            // leave any of them empty.
                            strSQL = "Select * From hecrasOutput Where [river]='" + escapeSqlText(theRiver) + "' AND [reach]='" + escapeSqlText(theReach) + "' AND [rs]=" + theRS
                                     + " And profile='" + escapeSqlText(theProfile) + "'";
                            rS10.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);

                            if (rS10.BOF == false && rS10.EOF == false)
                            {
                                rS10.MoveFirst();

                                if (rS10.Fields["q_culv_group"].Value != DBNull.Value)
                                {
                                    culvQ = Convert.ToSingle(rS10.Fields["q_culv_group"].Value);
                                }

                                if (rS10.Fields["q_weir"].Value != DBNull.Value)
                                {
                                    qWeir = Convert.ToSingle(rS10.Fields["q_weir"].Value);
                                }

                                if (rS10.Fields["q_gates"].Value != DBNull.Value)
                                {
                                    qGate = Convert.ToSingle(rS10.Fields["q_gates"].Value);
                                }

                                if (rS10.Fields["min_ch_el"].Value != DBNull.Value)
                                {
                                    minChElv = Convert.ToSingle(rS10.Fields["min_ch_el"].Value);
                                }

                                if (rS10.Fields["ws_elev"].Value != DBNull.Value)
                                {
                                    wsEl = Convert.ToSingle(rS10.Fields["ws_elev"].Value);
                                }

                                if (rS10.Fields["eg_elev"].Value != DBNull.Value)
                                {
                                    egElv = Convert.ToSingle(rS10.Fields["eg_elev"].Value);
                                }

                                if (rS10.Fields["Top_Wdth_Act"].Value != DBNull.Value)
                                {
                                    topWidAct = Convert.ToSingle(rS10.Fields["Top_Wdth_Act"].Value);
                                }

                                if (rS10.Fields["crit_ws"].Value != DBNull.Value)
                                {
                                    critWs = Convert.ToSingle(rS10.Fields["crit_ws"].Value);
                                }

                                if (rS10.Fields["br_Open_Area"].Value != DBNull.Value)
                                {
                                    brOpenArea = Convert.ToSingle(rS10.Fields["br_Open_Area"].Value);
                                }

                                if (rS10.Fields["br_Open_Vel"].Value != DBNull.Value)
                                {
                                    brOpenVel = Convert.ToSingle(rS10.Fields["br_Open_Vel"].Value);
                                }

                                if (rS10.Fields["conv_Total"].Value != DBNull.Value)
                                {
                                    convTotal = Convert.ToSingle(rS10.Fields["conv_Total"].Value);
                                }

                                if (rS10.Fields["q_total"].Value != DBNull.Value)
                                {
                                    qTotal = Convert.ToSingle(rS10.Fields["q_Total"].Value);
                                }

                                if (rS10.Fields["min_el_weir_flow"].Value != DBNull.Value)
                                {
                                    minElWeirFlow = Convert.ToSingle(rS10.Fields["min_el_weir_flow"].Value);
                                }

                                if (rS10.Fields["Gate_Open_Ht"].Value != DBNull.Value)
                                {
                                    gateOpenHt = Convert.ToSingle(rS10.Fields["Gate_Open_Ht"].Value);
                                }

                                if (rS10.Fields["Center_Station"].Value != DBNull.Value)
                                {
                                    centerSta = Convert.ToSingle(rS10.Fields["Center_Station"].Value);
                                }
                            }
                            rS10.Close();
                            // All values go into one Update keyed by river, reach, rs and profile.
                            // Every struc row of that structure and profile, such as each barrel
                            // of a culvert, receives the same numbers. Float values, -9999
                            // included, are concatenated in their default string form.
                            strSQL = "Update struc set ";
                            strSQL = strSQL + " topWidAct1=" + topWidAct1 +
                                    ",topWidAct2=" + topWidAct2 +
                                    ",topWidAct3=" + topWidAct3 +
                                    ",topWidAct4=" + topWidAct4 +
                                    ",wsElv1=" + wsElv1 +
                                    ",wsElv4=" + wsElv4 +
                                    ",egelv1=" + egElv1 +
                                    ",egelv4=" + egElv4 +
                                    ",chnl1=" + chnl1 +
                                    ",chnlUp=" + chnlUp +
                                    ",chnlDn=" + chnlDn +
                                    ",egelv=" + egElv +
                                    ",topwidact=" + topWidAct;

                            // culvWsIn and culvWsOut are not read from the output table. They are
                            // copied from the section 3 and section 2 water surfaces, and stage
                            // three compares them with the upstream and downstream low chords.
                            strSQL = strSQL + ",gateOpenHt=" + gateOpenHt +
                                    ",velhead1=" + velHead1 +
                                    ",velhead2=" + velHead2 +
                                    ",velhead3=" + velHead3 +
                                    ",velhead4=" + velHead4 +
                                    ",centerSta1=" + centerSta1 +
                                    ",centerSta4=" + centerSta4 +
                                    ",centerSta2=" + centerSta2 +
                                    ",centerSta3=" + centerSta3 +
                                    ",centerSta=" + centerSta +
                                    ",minelweirflow=" + minElWeirFlow +
                                    ",qtotal=" + qTotal +
                                    ", bropenarea=" + brOpenArea +
                                    ",bropenvel=" + brOpenVel +
                                    ",convtotal=" + convTotal +
                                    ",wsel=" + wsEl +
                                    ", critws=" + critWs +
                                    ", minchelv=" + minChElv +
                                    ",qWeir=" + qWeir +
                                    ",qgate=" + qGate +
                                    ",minChelv2=" + minChElv2 +
                                    ",minChElv3=" + minChElv3 +
                                    ",wsElv2=" + wsElv2 +
                                    ",egelv2=" + egElv2 +
                                    ",wsElv3=" + wsElv3 +
                                    ",egelv3=" + egElv3 +
                                    ",culvQ=" + culvQ +
                                    ",culvWsIn=" + wsElv3 +
                                    ",culvWsOut=" + wsElv2 +
                                    ",chnl3=" + chnl3 +
                                    ",chnl4=" + chnl4 +
                                    ",chnl2=" + chnl2;

                            // The profile filter keeps each profile's results on its own rows.
                            // Without it, every pass would overwrite all profiles with the last
                            // profile's values.
                            strSQL = strSQL + " Where river='" + escapeSqlText(theRiver) + "' AND reach='" + escapeSqlText(theReach) + "' AND rs=" + theRS + " And profile='" + escapeSqlText(theProfile) + "'";
                            // Stage one created one row per profile for each structure, so this
                            // Update finds its target rows whenever the same profiles are iterated
                            // in both stages.
                            mCon.Execute(strSQL, out RecordsAffected, 0);
                        }
                        rS.MoveNext();
                    }

                }

                // Stage two ends here. struc now holds neighbour stations and per-profile results
                // for every structure listed in tmp.
                rS.Close();
                #endregion

                #region 'Get Maximum Top of Road and type of flow for each structure
                // Stage three reads every struc row and updates it in place through the recordset,
                // using values written by both earlier stages.
                strSQL = "Select * From struc";

                rScs.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                if (rScs.BOF == false && rScs.EOF == false)
                {
                    rScs.MoveFirst();
                    while (rScs.EOF == false)
                    {
                        theStruc = Convert.ToString(rScs.Fields["struc"].Value);
                        // strucName is null for plain Bridge and InlineWeir rows. theID is then
                        // set to empty, so the "Bridge #" test below never acts on a previous
                        // row's name.
                        if (rScs.Fields["strucName"].Value != DBNull.Value)
                        {
                            theID = (string)rScs.Fields["strucName"].Value;
                        }
                        else
                        {
                            theID = "";
                        }
                        // Convert.ToString yields an empty string for a null gatename, which the
                        // InlineWeir rule reads as having no gate.
                        gateName = Convert.ToString(rScs.Fields["gateName"].Value);
                        // These reads are not null-checked, so a null in any of these struc
                        // columns makes Convert.ToSingle throw and ends the build in the catch.
                        wsElv3 = Convert.ToSingle(rScs.Fields["wsElv3"].Value);
                        egElv3 = Convert.ToSingle(rScs.Fields["egElv3"].Value);
                        wsElv2 = Convert.ToSingle(rScs.Fields["wsElv2"].Value);
                        egElv2 = Convert.ToSingle(rScs.Fields["egElv2"].Value);
                        mnTpRdU = Convert.ToSingle(rScs.Fields["mnTpRdU"].Value);
                        mnTpRdD = Convert.ToSingle(rScs.Fields["mnTpRdD"].Value);
                        mxLoCdU = Convert.ToSingle(rScs.Fields["mxlocdU"].Value);
                        mxLoCdD = Convert.ToSingle(rScs.Fields["mxlocdD"].Value);
                        mxLoCdU = Convert.ToSingle(rScs.Fields["mxlocdU"].Value);
                        lAbutStU = Convert.ToSingle(rScs.Fields["lAbutStU"].Value);
                        rAbutStU = Convert.ToSingle(rScs.Fields["rAbutStU"].Value);
                        lAbutStD = Convert.ToSingle(rScs.Fields["lAbutStD"].Value);
                        rAbutStD = Convert.ToSingle(rScs.Fields["rAbutStD"].Value);

                        // Reset for each row, so optional fields that are null fall back to -9999
                        // rather than the previous row's value.
                        theRise = -9999;
                        theSpan = -9999;
                        theArea = -9999;
                        strucType = "";
                        typeFlow = "";
                        culvWsIn = -9999;
                        culvWsOut = -9999;
                        culvQ = -9999;
                        qGate = -9999;
                        qWeir = -9999;

                        // A row that matches none of the rules below keeps this label.
                        typeFlow = "UNKNOWN";

                        if (rScs.Fields["rise"].Value != DBNull.Value)
                        {
                            theRise = Convert.ToSingle(rScs.Fields["rise"].Value);
                        }

                        if (rScs.Fields["span"].Value != DBNull.Value)
                        {
                            theSpan = Convert.ToSingle(rScs.Fields["span"].Value);
                        }

                        if (rScs.Fields["area"].Value != DBNull.Value)
                        {
                            theArea = Convert.ToSingle(rScs.Fields["area"].Value);
                        }

                        if (rScs.Fields["strucType"].Value != DBNull.Value)
                        {
                            strucType = Convert.ToString(rScs.Fields["strucType"].Value);
                        }

                        if (rScs.Fields["culvWsIn"].Value != DBNull.Value)
                        {
                            culvWsIn = Convert.ToSingle(rScs.Fields["culvWsIn"].Value);
                        }

                        if (rScs.Fields["culvWsOut"].Value != DBNull.Value)
                        {
                            culvWsOut = Convert.ToSingle(rScs.Fields["culvWsOut"].Value);
                        }

                        if (rScs.Fields["culvQ"].Value != DBNull.Value)
                        {
                            culvQ = Convert.ToSingle(rScs.Fields["culvQ"].Value);
                        }

                        if (rScs.Fields["qGate"].Value != DBNull.Value)
                        {
                            qGate = Convert.ToSingle(rScs.Fields["qGate"].Value);
                        }

                        if (rScs.Fields["qWeir"].Value != DBNull.Value)
                        {
                            qWeir = Convert.ToSingle(rScs.Fields["qWeir"].Value);
                        }

                        // Takes the higher of the two minimum top-of-road values, and a -9999 on
                        // one side loses to any real elevation. Examples: 101.2 up and 100.8 down
                        // give 101.2; -9999 up and 100.8 down give 100.8; both missing give -9999.
                        // The result is stored as mnTpRd.
                        if (mnTpRdU >= mnTpRdD)
                        {
                            topRoad = mnTpRdU;
                        }
                        else
                        {
                            topRoad = mnTpRdD;
                        }

                        // Plain bridges and the numbered combination bridges inside a culvert are
                        // both classified here. Because this test comes first, a combination
                        // bridge never reaches the Culvert rule.
                        if (theStruc == "Bridge" || theID.Contains("Bridge #"))
                        {

                            // Needs both a road elevation and an upstream low chord; otherwise the
                            // row stays UNKNOWN.
                            if (topRoad != -9999 && mxLoCdU != -9999)
                            {
                                // The three groups cover disjoint cases of egElv3 against topRoad
                                // and mxLoCdU, so at most one label is set. Energy below both
                                // gives low flow. Energy at or above the low chord but not over
                                // the road gives pressure flow: sluice gate when wsElv2 is below
                                // mxLoCdD, submerged otherwise. Energy over the road adds weir
                                // flow. Example: egElv3 100.5, topRoad 101, mxLoCdU 100, wsElv2
                                // 99, mxLoCdD 99.5 gives Sluicegate Pressure Flow.
                                if (egElv3 <= topRoad && egElv3 < mxLoCdU)
                                {
                                    typeFlow = "Low Flow";
                                }

                                if (egElv3 <= topRoad && egElv3 >= mxLoCdU && wsElv2 < mxLoCdD)
                                {
                                    typeFlow = "Sluicegate Pressure Flow";
                                }
                                else if ((egElv3 <= topRoad && egElv3 >= mxLoCdU && wsElv2 >= mxLoCdD))
                                {
                                    typeFlow = "Submerged Pressure Flow";
                                }

                                // Energy above the road but below the upstream low chord.
                                if (egElv3 > topRoad && egElv3 < mxLoCdU)
                                {
                                    typeFlow = "Low and Weir Flow";
                                }

                                // Energy above both the road and the upstream low chord; the
                                // downstream water surface against mxLoCdD again picks sluice gate
                                // or submerged.
                                if (egElv3 > topRoad && egElv3 >= mxLoCdU && wsElv2 < mxLoCdD)
                                {
                                    typeFlow = "Sluicegate Pressure and Weir Flow";
                                }
                                else if ((egElv3 > topRoad && egElv3 >= mxLoCdU && wsElv2 >= mxLoCdD))
                                {
                                    typeFlow = "Submerged Pressure and Weir Flow";
                                }

                            }
                        }

                        else if (theStruc == "Culvert" && theID.Contains("Bridge #") == false)
                        {
                            // The four branches split on egElv3 against the road and the upstream
                            // low chord only. Once the guard passes, one label always applies to
                            // ordinary numbers. Example: egElv3 102, topRoad 101.5, mxLoCdU 103
                            // gives Low and Weir Flow.
                            if (topRoad != -9999 && mxLoCdU != -9999)
                            {
                                if (egElv3 <= topRoad && egElv3 < mxLoCdU)
                                {
                                    typeFlow = "Low Flow";
                                }
                                else if (egElv3 <= topRoad && egElv3 >= mxLoCdU)
                                {
                                    typeFlow = "Pressure Flow";
                                }
                                else if (egElv3 > topRoad && egElv3 < mxLoCdU)
                                {
                                    typeFlow = "Low and Weir Flow";
                                }
                                else if (egElv3 > topRoad && egElv3 >= mxLoCdU)
                                {
                                    typeFlow = "Pressure and Weir Flow";
                                }
                            }
                        }
                        else if (theStruc == "InlineWeir")
                        {
                            // Inline weirs are labelled from which discharges stage two found.
                            // Gate flow alone gives Gate and Weir Flow. Gate and weir flow
                            // together give Gate and Weir Flow only when the row has a gate name,
                            // and Weir Flow otherwise. Weir flow alone gives Weir Flow, and
                            // neither leaves UNKNOWN. Road and chord values play no part here.
                            if (qGate != -9999 && qWeir == -9999)
                            {
                                typeFlow = "Gate and Weir Flow";
                            }

                            else if (qGate != -9999 && qWeir != -9999)
                            {
                                if (gateName != "")
                                {
                                    typeFlow = "Gate and Weir Flow";
                                }
                                else
                                {
                                    typeFlow = "Weir Flow";
                                }
                            }
                            else if (qGate == -9999 && qWeir != -9999)
                            {
                                typeFlow = "Weir Flow";
                            }
                        }
                        else if (theStruc == "MultiOpen")
                        {

                            // Stage one sets strucType only on culvert rows, so a non-empty value
                            // marks a culvert inside an opening. Bridge openings have none and use
                            // the bridge-style rules in the else branch.
                            if (strucType != "")
                            {
                                if (topRoad != -9999)
                                {
                                    // With a known area, culvert rows combine the ratio culvQ /
                                    // (area * sqrt(rise)) against 4 with whether the inlet and
                                    // outlet water surfaces reach their low chords. Example: culvQ
                                    // 120, area 20, rise 4 gives 120 / (20 * 2) = 3. With egElv3
                                    // at or under the road that is Low Flow, unless both surfaces
                                    // reach their chords and egElv3 is at or above mxLoCdU, which
                                    // gives Pressure Flow.
                                    if (theArea > 0)
                                    {
                                        // A ratio of exactly 4 passes neither the below-4 nor the
                                        // above-4 terms. A missing rise of -9999 makes Math.Sqrt
                                        // return NaN, so every ratio comparison is false. Such
                                        // rows depend on the remaining terms or stay UNKNOWN.
                                        if ((egElv3 <= topRoad && egElv3 < mxLoCdU) || (egElv3 <= topRoad && culvWsIn < mxLoCdU && culvWsOut < mxLoCdD && culvQ / (theArea * Math.Sqrt(theRise)) < 4) || (egElv3 <= topRoad && culvWsIn < mxLoCdU && culvWsOut >= mxLoCdD && culvQ / (theArea * Math.Sqrt(theRise)) < 4) || (egElv3 <= topRoad && culvWsIn >= mxLoCdU && culvWsOut < mxLoCdD && culvQ / (theArea * Math.Sqrt(theRise)) < 4))
                                        {
                                            typeFlow = "Low Flow";
                                        }
                                        else if ((egElv3 <= topRoad && culvWsIn >= mxLoCdU && culvWsOut >= mxLoCdD) || (egElv3 <= topRoad && culvWsIn < mxLoCdU && culvWsOut < mxLoCdD && culvQ / (theArea * Math.Sqrt(theRise)) > 4) || (egElv3 <= topRoad && culvWsIn < mxLoCdU && culvWsOut >= mxLoCdD && culvQ / (theArea * Math.Sqrt(theRise)) > 4) || (egElv3 <= topRoad && culvWsIn >= mxLoCdU && culvWsOut < mxLoCdD && culvQ / (theArea * Math.Sqrt(theRise)) > 4))
                                        {
                                            typeFlow = "Pressure Flow";
                                        }
                                        else if ((egElv3 > topRoad && egElv3 < mxLoCdU) || (egElv3 > topRoad && culvWsIn < mxLoCdU && culvWsOut < mxLoCdD && culvQ / (theArea * Math.Sqrt(theRise)) < 4) || (egElv3 > topRoad && culvWsIn < mxLoCdU && culvWsOut >= mxLoCdD && culvQ / (theArea * Math.Sqrt(theRise)) < 4) || (egElv3 > topRoad && culvWsIn >= mxLoCdU && culvWsOut < mxLoCdD && culvQ / (theArea * Math.Sqrt(theRise)) < 4))
                                        {
                                            typeFlow = "Low and Weir Flow";
                                        }
                                        else if ((egElv3 > topRoad && culvWsIn >= mxLoCdU && culvWsOut >= mxLoCdD) || (egElv3 > topRoad && culvWsIn < mxLoCdU && culvWsOut < mxLoCdD && culvQ / (theArea * Math.Sqrt(theRise)) > 4) || (egElv3 > topRoad && culvWsIn < mxLoCdU && culvWsOut >= mxLoCdD && culvQ / (theArea * Math.Sqrt(theRise)) > 4) || (egElv3 > topRoad && culvWsIn >= mxLoCdU && culvWsOut < mxLoCdD && culvQ / (theArea * Math.Sqrt(theRise)) > 4))
                                        {
                                            typeFlow = "Pressure and Weir Flow";
                                        }
                                    }
                                    else
                                    {
                                        // Without a positive area, the test is headwater over
                                        // rise: energy minus the invert estimate (upstream low
                                        // chord less rise), divided by the rise. Example: mxLoCdU
                                        // 105, rise 5, egElv3 106.5 gives (106.5 - 100) / 5 = 1.3,
                                        // at least 1.2, so Pressure Flow. egElv3 105.5 gives 1.1,
                                        // which is Low Flow unless both water surfaces reach their
                                        // low chords.
                                        if (egElv3 <= topRoad)
                                        {
                                            if (culvWsIn >= mxLoCdU && culvWsOut >= mxLoCdD)
                                            {
                                                typeFlow = "Pressure Flow";
                                            }
                                            else if (((egElv3 - (mxLoCdU - theRise)) / theRise) >= 1.2)
                                            {
                                                typeFlow = "Pressure Flow";
                                            }
                                            else
                                            {
                                                typeFlow = "Low Flow";
                                            }
                                        }
                                        else
                                        {
                                            // The same rule when energy is over the road, with
                                            // weir flow added to each label.
                                            if (culvWsIn >= mxLoCdU && culvWsOut >= mxLoCdD)
                                            {
                                                typeFlow = "Pressure and Weir Flow";
                                            }
                                            else if (((egElv3 - (mxLoCdU - theRise)) / theRise) >= 1.2)
                                            {
                                                typeFlow = "Pressure and Weir Flow";
                                            }
                                            else
                                            {
                                                typeFlow = "Low and Weir Flow";
                                            }
                                        }

                                    }
                                }
                            }
                            else
                            {
                                // Bridge openings use the plain bridge rules, but only the road
                                // elevation is checked first. A missing upstream low chord of
                                // -9999 therefore compares as lower than any real energy grade
                                // line.
                                if (topRoad != -9999)
                                {
                                    if (egElv3 <= topRoad && egElv3 < mxLoCdU)
                                    {
                                        typeFlow = "Low Flow";
                                    }

                                    if (egElv3 <= topRoad && egElv3 >= mxLoCdU && wsElv2 < mxLoCdD)
                                    {
                                        typeFlow = "Sluicegate Pressure Flow";
                                    }
                                    else if ((egElv3 <= topRoad && egElv3 >= mxLoCdU && wsElv2 >= mxLoCdD))
                                    {
                                        typeFlow = "Submerged Pressure Flow";
                                    }

                                    if (egElv3 > topRoad && egElv3 < mxLoCdU)
                                    {
                                        typeFlow = "Low and Weir Flow";
                                    }

                                    if (egElv3 > topRoad && egElv3 >= mxLoCdU && wsElv2 < mxLoCdD)
                                    {
                                        typeFlow = "Sluicegate Pressure and Weir Flow";
                                    }
                                    else if ((egElv3 > topRoad && egElv3 >= mxLoCdU && wsElv2 >= mxLoCdD))
                                    {
                                        typeFlow = "Submerged Pressure and Weir Flow";
                                    }
                                }
                            }
                        }

                        // mnTpRd receives the chosen road elevation for every kind of structure,
                        // including inline weirs. typeFlow receives the label, and UpdateBatch
                        // writes only this row before moving to the next.
                        rScs.Fields["mnTpRd"].Value = topRoad;
                        rScs.Fields["typeFlow"].Value = typeFlow;
                        rScs.UpdateBatch(AffectEnum.adAffectCurrent);

                        rScs.MoveNext();
                    }
                }
                rScs.Close();
                #endregion

                // Reached only after all three stages have finished without an exception.
                return true;
            }
            catch (System.Exception ex)
            {
                // Any failure ends here, including a null or mistyped field in one of the
                // unchecked conversions. The message, stack trace and method name go to
                // Program.writeToErrorLog, and the caller receives false.
                Program.writeToErrorLog(ex.Message, ex.StackTrace, "createStructureTable()");
                return false;
            }

        }
    }

}
