/*
 * Runs the geometry quality checks for one bridge or culvert face at a river, reach and river
 * station, and passes each finding to updateReportRecord. It first loads ground points for the
 * upstream and downstream structure faces and for sections 3 and 2, ordered by station, plus
 * roadway points and the maximum water surface at section 3. It then walks strucList, the
 * per-profile structure results, to choose one weir-flow profile and compare road and ground end
 * points, energy grade and velocity heads against it. Further checks cover multiple openings, gaps
 * in bridge road ids, weir against roadway elevation, lid options, and abutment stations. Each
 * message comes from a getMessage template with its $...$ placeholders replaced; any exception is
 * logged and the method returns false.
 */
using System;
using System.Collections;
using System.Linq;
using System.Diagnostics;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Data;
using ADODB;
using System.Reflection;
namespace checkras
{
    static partial class Program
    {
        #region StructureChecks
        //----------------------
        // Structure check - geometry
        //----------------------
        public static bool strucCheck_geometry(Connection mCon, ArrayList messageArrayList, Recordset reportRec, object oMissing, string profileNA, string river,
            string reach, float rs, string struc,
            string strucname, float[] secnoList,
            ArrayList lidOptionList, ArrayList strucList,
            ArrayList ineff3, ArrayList ineff2, ArrayList ineff1, ArrayList ineff4)
        {
            // i and j are loop counters; i is also reused as a running index into the section
            // point lists during the abutment comparison near the end.
            int i, j;
            // -9999 marks a value not yet read. Both sets of road and ground values are first
            // filled from the gr and road queries, then overwritten with each profile's values
            // inside the main strucList loop.
            float rdStalst = -9999, grStalst = -9999, rdElvlst = -9999, grElvlst = -9999;
            float rdStaLast = -9999, grStaLast = -9999, rdElvLast = -9999, grElvLast = -9999;
            float wselev = -9999;
            string sql = "";
            // secnoList needs at least four entries, because the lid-option check indexes it from
            // 0 to 3. Index 2 holds section 3 and index 1 holds section 2.
            float secNo3 = secnoList[2];
            float secNo2 = secnoList[1];
            string qcNo = "";
            string qcDescr = "";
            // Every report record written by this method uses this category.
            string category = "STRUCTURE CHECK";
            float egel3 = -9999;
            float velHead2 = -9999;
            float velHead3 = -9999;
            float velHead1 = -9999;
            float velHead4 = -9999;
            float mntprd = -9999;
            float minelwflo = -9999;

            //
            Recordset ordRec = new Recordset();
            // ordRec serves the four gr queries, ordRec1 the two road queries and ordRec2 the
            // grroad query. Each is closed before it is opened again, because an open ADO
            // Recordset cannot be reopened.
            Recordset ordRec1 = new Recordset();
            Recordset ordRec2 = new Recordset();
            Recordset wselRec = new Recordset();
            // Every point list is filled in ascending station order, since each query sorts by
            // [station]. The index alignment in the abutment check depends on that order.
            ArrayList grStrucUp = new ArrayList();
            ArrayList grSec3 = new ArrayList();
            ArrayList grStrucDn = new ArrayList();
            ArrayList grSec2 = new ArrayList();
            ArrayList roadUp = new ArrayList();
            ArrayList roadDn = new ArrayList();
            Point2 p2;

            // Any exception from the database or a cast goes to the catch below, which logs it and
            // returns false. Records already handed to updateReportRecord before the failure are
            // not undone.
            try
            {

                // Max WSE Check
                sql = "Select max(ws_elev) as wselev from hecrasOutput Where river=? AND reach=? AND RS=" + secNo3;
                // The station values are concatenated into the SQL text, while river and reach are
                // bound in order to the two '?' placeholders by createParamCommand.
                wselRec.Open(createParamCommand(mCon, sql, river, reach), Missing.Value, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockOptimistic, -1);
                // An empty Recordset reports EOF (and BOF), so this guard skips reading when no
                // row came back.
                if (!(wselRec.EOF || wselRec.BOF))
                {
                    wselRec.MoveFirst();

                    // MAX over zero matching rows still returns one row whose value is NULL. The
                    // DBNull test keeps wselev at -9999 in that case instead of failing the cast.
                    wselev = DBNull.Value.Equals(wselRec.Fields["wselev"].Value) ? wselev : (float)wselRec.Fields["wselev"].Value;
                }
                wselRec.Close();


                // Check And get ordinate first at upstream structure.
                sql = "Select * From gr where river=? And reach=? And rs=" + rs + " And struc Like '%-UP' Order By [station]";
                // Like '%-UP' matches every struc value that ends in -UP at this river station, so
                // the upstream faces of all structures there are merged into one station-sorted
                // list.
                ordRec.Open(createParamCommand(mCon, sql, river, reach), Missing.Value, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockOptimistic, -1);
                if (!(ordRec.EOF || ordRec.BOF))
                {
                    ordRec.MoveFirst();

                    while (!(ordRec.EOF))
                    {
                        // Unboxing with (float) succeeds only when the field value is a boxed
                        // Single. Any other stored type throws, and the catch ends the whole
                        // check.
                        grStaLast = (float)ordRec.Fields["station"].Value;
                        grElvLast = (float)ordRec.Fields["elevation"].Value;
                        p2 = new Point2();
                        p2.x = grStaLast;
                        p2.y = grElvLast;
                        // Each Point2 stores station in x and elevation in y. The abutment check
                        // compares both coordinates.
                        grStrucUp.Add(p2);

                        ordRec.MoveNext();
                    }
                }
                ordRec.Close();

                // Check And get ordinate first at downstream structure.
                sql = "Select * From gr where river=? And reach=? And rs=" + rs + " And struc Like '%-DN' Order By [station]";
                // This is the same read as above but for faces ending in -DN, which fills
                // grStrucDn.
                ordRec.Open(createParamCommand(mCon, sql, river, reach), Missing.Value, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockOptimistic, -1);
                if (!(ordRec.EOF || ordRec.BOF))
                {
                    ordRec.MoveFirst();

                    while (!(ordRec.EOF))
                    {
                        grStaLast = (float)ordRec.Fields["station"].Value;
                        grElvLast = (float)ordRec.Fields["elevation"].Value;
                        p2 = new Point2();
                        p2.x = grStaLast;
                        p2.y = grElvLast;
                        grStrucDn.Add(p2);

                        ordRec.MoveNext();
                    }
                }
                ordRec.Close();

                // Check And get ordinate first at the cross-section of section number 3.
                sql = "Select * From gr where river=? And reach=? And rs=" + secNo3 + " Order By [station]";
                // Section 3 is read at secNo3 with no struc filter, giving the plain cross-section
                // that grStrucUp is compared against later.
                ordRec.Open(createParamCommand(mCon, sql, river, reach), Missing.Value, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockOptimistic, -1);
                if (!(ordRec.EOF || ordRec.BOF))
                {
                    ordRec.MoveFirst();

                    while (!(ordRec.EOF))
                    {
                        grStalst = (float)ordRec.Fields["station"].Value;
                        grElvlst = (float)ordRec.Fields["elevation"].Value;
                        p2 = new Point2();
                        p2.x = grStalst;
                        p2.y = grElvlst;
                        grSec3.Add(p2);

                        ordRec.MoveNext();
                    }
                }
                ordRec.Close();

                // Check And get ordinate first at the cross-section of section number 2.
                sql = "Select * From gr where river=? And reach=? And rs=" + secNo2 + " Order By [station]";
                // Section 2 is read the same way at secNo2. It is the counterpart of the
                // downstream face in the abutment check.
                ordRec.Open(createParamCommand(mCon, sql, river, reach), Missing.Value, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockOptimistic, -1);
                if (!(ordRec.EOF || ordRec.BOF))
                {
                    ordRec.MoveFirst();

                    while (!(ordRec.EOF))
                    {
                        grStalst = (float)ordRec.Fields["station"].Value;
                        grElvlst = (float)ordRec.Fields["elevation"].Value;
                        p2 = new Point2();
                        p2.x = grStalst;
                        p2.y = grElvlst;
                        grSec2.Add(p2);

                        ordRec.MoveNext();
                    }
                }
                ordRec.Close();

                // Check And get ordinate first at Road (Embankment) at upstream structure.
                sql = "Select * From road where river=? And reach=? And rs=" + rs + " And struc Like '%-UP' Order By [station]";
                // Road rows use the hi column as the elevation of each point, with the same -UP
                // suffix filter as the ground query.
                ordRec1.Open(createParamCommand(mCon, sql, river, reach), Missing.Value, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockOptimistic, -1);
                if (!(ordRec1.EOF || ordRec1.BOF))
                {
                    ordRec1.MoveFirst();

                    while (!(ordRec1.EOF))
                    {
                        rdStaLast = (float)ordRec1.Fields["station"].Value;
                        rdElvLast = (float)ordRec1.Fields["hi"].Value;
                        p2 = new Point2();
                        p2.x = rdStaLast;
                        p2.y = rdElvLast;
                        roadUp.Add(p2);

                        ordRec1.MoveNext();
                    }
                }
                ordRec1.Close();

                // Check And get ordinate first at Road (Embankment) at downstream structure.
                sql = "Select * From road where river=? And reach=? And rs=" + rs + " And struc Like '%-DN' Order By [station]";
                // This reads the downstream road points, using the -DN suffix.
                ordRec1.Open(createParamCommand(mCon, sql, river, reach), Missing.Value, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockOptimistic, -1);
                if (!(ordRec1.EOF || ordRec1.BOF))
                {
                    ordRec1.MoveFirst();

                    while (!(ordRec1.EOF))
                    {
                        rdStaLast = (float)ordRec1.Fields["station"].Value;
                        rdElvLast = (float)ordRec1.Fields["hi"].Value;
                        p2 = new Point2();
                        p2.x = rdStaLast;
                        p2.y = rdElvLast;
                        roadDn.Add(p2);

                        ordRec1.MoveNext();
                    }
                }
                ordRec1.Close();

                string loHiFreq = "";
                // prevQ starts very high, so the first entry's flow normally passes the qTotal <=
                // prevQ test below.
                float qTotal = -99999;
                float prevQ = 99999;
                int somecount = 0;
                string strucFreq = "";
                float wsel2 = -9999;
                float wsel3 = -9999;
                bool ineff2AboveWs = false;
                bool ineff3AboveWs = false;

                //
                foreach (strucClass s in strucList)
                {
                    // This loop chooses loHiFreq, a weir profile, and its section water surfaces.
                    // Example: entries A weir q=100, B weir q=200, C non-weir q=150, D weir q=120
                    // give A (100<=99999), then skip B (200>100), then D (120<=150 from C).
                    // Result: loHiFreq is D, with wsel2 and wsel3 from D.
                    qTotal = s.qtotal;

                    // Only entries whose flow type contains "Weir" and whose frequency is not
                    // "Floodway" can be chosen. Both operands of & are always evaluated.
                    if ((s.typeFlow.Contains("Weir")) & (s.frequency != "Floodway"))
                    {
                        somecount++;
                        // The first weir entry sets loHiFreq even if it fails the flow test. In
                        // that case wsel2 and wsel3 can stay at -9999, and then any
                        // ineffective-area elevation counts as above the water surface.
                        if (somecount == 1)
                            loHiFreq = s.frequency;

                        if (qTotal <= prevQ)
                        {
                            loHiFreq = s.frequency;
                            wsel2 = s.wsel2;
                            wsel3 = s.wsel3;
                        }
                    }

                    // prevQ follows every entry, including non-weir and Floodway rows, so the test
                    // compares against the entry just before in list order.
                    prevQ = qTotal;
                }

                // When no entry qualified as weir flow, all the velocity-head and road-end checks
                // are skipped.
                if (loHiFreq != "") // Count the structure flow relationship data.
                {
                    if (ineff2.Count > 0)
                    {
                        // ineff2AboveWs becomes true as soon as one section-2 ineffective area
                        // lies above wsel2. The loop stops at the first such area.
                        foreach (ineffClass s in ineff2)
                        {
                            if (s.elev > wsel2)
                            {
                                ineff2AboveWs = true;
                                break;
                            }
                        }
                    }

                    if (ineff3.Count > 0)
                    {
                        // This is the same test for section 3 against wsel3.
                        foreach (ineffClass s in ineff3)
                        {
                            if (s.elev > wsel3)
                            {
                                ineff3AboveWs = true;
                                break;
                            }
                        }
                    }

                    somecount = 0;

                    foreach (strucClass s in strucList)
                    {
                        somecount++;

                        // Each profile's stored values replace the locals, so the checks below use
                        // values computed for that profile, not the rows read from gr and road
                        // above.
                        egel3 = s.egel3;
                        velHead2 = s.velhead2;
                        velHead3 = s.velhead3;
                        velHead1 = s.velhead1;
                        velHead4 = s.velhead4;
                        grStalst = s.grStalst;
                        grElvlst = s.grElvlst;
                        rdStalst = s.rdStalst;
                        rdElvlst = s.rdElvlst;
                        grStaLast = s.grStaLast;
                        grElvLast = s.grElvLast;
                        rdStaLast = s.rdStaLast;
                        rdElvLast = s.rdElvLast;

                        strucFreq = s.frequency;

                        //
                        if (highestFrequency == strucFreq)
                        {
                            // For the highestFrequency profile on upstream faces, this reports ST
                            // GD 01US when the road's first station and elevation both exceed the
                            // ground's. Unlike the loHiFreq branch below, it does not test egel3.
                            if ((rdStalst > grStalst) & rdElvlst > grElvlst & strucname.Contains("UP"))
                            {
                                qcNo = "ST GD 01US";
                                // getMessage returns the template for qcNo, and each Replace fills
                                // one placeholder. Numbers are inserted with the default float
                                // ToString format.
                                qcDescr = getMessage(messageArrayList, qcNo).Replace("$profilename$", strucFreq).Replace("$strucname$", strucname).Replace("$rdstal$", rdStalst.ToString()).Replace("$stal$", grStalst.ToString()).Replace("$hielv$", rdElvlst.ToString()).Replace("$grelv$", grElvlst.ToString()).Replace("$egel3$", egel3.ToString());
                                updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), struc, category, qcNo, qcDescr);
                            }
                        }

                        somecount++;

                        // The road-end checks below apply only to the chosen weir-flow profile.
                        if (loHiFreq == s.frequency)
                        {
                            // Example: road at station 10 and elevation 105, ground at station 15
                            // and elevation 100, egel3 = 102. Every condition holds, because the
                            // energy grade lies between ground and road. The message goes out as
                            // 01US or 01DS depending on the face.
                            if ((rdStalst < grStalst) & (rdElvlst > grElvlst) & (egel3 > grElvlst) & (egel3 < rdElvlst))
                            {
                                // The name is tested for the substrings "UP" and "DN" separately,
                                // so a name containing both produces two records.
                                if (strucname.Contains("UP"))
                                {
                                    qcNo = "ST GD 01US";
                                    qcDescr = getMessage(messageArrayList, qcNo).Replace("$profilename$", strucFreq).Replace("$strucname$", strucname).Replace("$rdstal$", rdStalst.ToString()).Replace("$stal$", grStalst.ToString()).Replace("$hielv$", rdElvlst.ToString()).Replace("$grelv$", grElvlst.ToString()).Replace("$egel3$", egel3.ToString());
                                    updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), struc, category, qcNo, qcDescr);
                                }
                                if (strucname.Contains("DN"))
                                {
                                    qcNo = "ST GD 01DS";
                                    qcDescr = getMessage(messageArrayList, qcNo).Replace("$profilename$", strucFreq).Replace("$strucname$", strucname).Replace("$rdstal$", rdStalst.ToString()).Replace("$stal$", grStalst.ToString()).Replace("$hielv$", rdElvlst.ToString()).Replace("$grelv$", grElvlst.ToString()).Replace("$egel3$", egel3.ToString());
                                    updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), struc, category, qcNo, qcDescr);
                                }
                            }

                            // This is the mirror test on the other pair of end values, where the
                            // road station exceeds the ground station, reported as 01UE or 01DE.
                            if ((rdStaLast > grStaLast) & (rdElvLast > grElvLast) & (egel3 > grElvLast) & (egel3 < rdElvLast))
                            {
                                if (strucname.Contains("UP"))
                                {
                                    qcNo = "ST GD 01UE";
                                    qcDescr = getMessage(messageArrayList, qcNo).Replace("$profilename$", strucFreq).Replace("$strucname$", strucname).Replace("$rdstar$", rdStaLast.ToString()).Replace("$star$", grStaLast.ToString()).Replace("$hielv$", rdElvLast.ToString()).Replace("$grelv$", grElvLast.ToString()).Replace("$egel3$", egel3.ToString());
                                    updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), struc, category, qcNo, qcDescr);
                                }
                                if (strucname.Contains("DN"))
                                {
                                    qcNo = "ST GD 01DE";
                                    qcDescr = getMessage(messageArrayList, qcNo).Replace("$profilename$", strucFreq).Replace("$strucname$", strucname).Replace("$rdstar$", rdStaLast.ToString()).Replace("$star$", grStaLast.ToString()).Replace("$hielv$", rdElvLast.ToString()).Replace("$grelv$", grElvLast.ToString()).Replace("$egel3$", egel3.ToString());
                                    updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), struc, category, qcNo, qcDescr);
                                }
                            }

                            // Because this is nested inside the loHiFreq test, these checks run
                            // only when the chosen weir profile is also lowestFrequency.
                            if (strucFreq == lowestFrequency)
                            {
                                // ST GD 03S3 needs section 3 to have ineffective areas, none of
                                // them above wsel3. Its velocity head must also exceed 0.5 and be
                                // larger than section 4's.
                                if (ineff3.Count > 0 && !ineff3AboveWs && velHead3 > 0.5 && velHead3 > velHead4)
                                {
                                    qcNo = "ST GD 03S3";
                                    qcDescr = getMessage(messageArrayList, qcNo).Replace("$profilename$", strucFreq).Replace("$strucname$", strucname);
                                    updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), struc, category, qcNo, qcDescr);
                                }

                                // ST GD 03S2 needs section 2 to have ineffective areas with at
                                // least one above wsel2. Its velocity head must also exceed 0.5
                                // and be larger than section 1's.
                                if (ineff2.Count > 0 && ineff2AboveWs && velHead2 > 0.5 && velHead2 > velHead1)
                                {
                                    qcNo = "ST GD 03S2";
                                    qcDescr = getMessage(messageArrayList, qcNo).Replace("$profilename$", strucFreq).Replace("$strucname$", strucname);
                                    updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), struc, category, qcNo, qcDescr);
                                }

                                // The 04 codes use the same velocity-head tests, but apply when
                                // the section has no ineffective areas at all.
                                if (ineff3.Count <= 0 && velHead3 > 0.5 && velHead3 > velHead4)
                                {
                                    qcNo = "ST GD 04S3";
                                    qcDescr = getMessage(messageArrayList, qcNo).Replace("$profilename$", strucFreq).Replace("$strucname$", strucname);
                                    updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), struc, category, qcNo, qcDescr);
                                }
                                if (ineff2.Count <= 0 && velHead2 > 0.5 && velHead2 > velHead1)
                                {
                                    qcNo = "ST GD 04S2";
                                    qcDescr = getMessage(messageArrayList, qcNo).Replace("$profilename$", strucFreq).Replace("$strucname$", strucname);
                                    updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), struc, category, qcNo, qcDescr);
                                }
                            }
                        }
                    }
                }

                // The match on "Culvert" is case-sensitive. Only entries with more than one
                // structure, at the highestFrequency profile, on a name containing "-UP" trigger
                // the report.
                if (strucname.IndexOf("Culvert") != -1)
                {
                    foreach (strucClass s in strucList)
                    {
                        if (s.numStruc > 1)
                        {
                            if (s.frequency == highestFrequency & strucname.Contains("-UP"))
                            {
                                qcNo = "MS MO 01C";
                                qcDescr = getMessage(messageArrayList, qcNo).Replace("$structure$", "Culvert");
                                updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), struc, category, qcNo, qcDescr);
                                // The break limits this to one MS MO 01C record per call, however
                                // many entries match.
                                break;
                            }
                        }

                    }
                }
                // The Bridge branch does the same multiple-opening report and then checks road ids
                // for gaps.
                if (strucname.IndexOf("Bridge") != -1)
                {
                    foreach (strucClass s in strucList)
                    {
                        if (s.numStruc > 1)
                        {
                            if (s.frequency == highestFrequency & strucname.Contains("-UP"))
                            {
                                qcNo = "MS MO 01B";
                                qcDescr = getMessage(messageArrayList, qcNo).Replace("$structure$", "Bridge");
                                updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), struc, category, qcNo, qcDescr);
                                break;
                            }
                        }

                    }

                    // rd_id1 holds the current row's id and rd_id2 the previous row's. They are
                    // compared only from the second row onward.
                    long rd_id1 = -9999;
                    long rd_id2 = -9999;
                    bool extraRecs = false;

                    j = 0;
                    // Missing structure points, to ensure only 1 bridge opening was drawn (but could be a culvert).

                    sql = "Select * from grroad Where river=? AND reach=? AND rs=" + rs + " AND struc=?" +
                        " AND rd_id is not Null AND Selected=1 ORDER by rd_id";

                    // The '?' placeholders are filled in order: river, reach, then strucname for
                    // struc.
                    ordRec2.Open(createParamCommand(mCon, sql, river, reach, strucname), Missing.Value, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockOptimistic, -1);
                    if (!(ordRec2.EOF || ordRec2.BOF))
                    {
                        ordRec2.MoveFirst();

                        while (!(ordRec2.EOF))
                        {
                            j++;

                            // The query excludes null rd_id values, so Convert.ToInt32 always
                            // receives a value here.
                            rd_id1 = Convert.ToInt32(ordRec2.Fields["rd_id"].Value);
                            if (j > 1)
                            {
                                // With ids sorted ascending, any step other than 1 sets the flag.
                                // For 3, 4, 5, 8, the step 8 - 5 = 3 flags it, and a repeated id
                                // such as 4, 4 (step 0) flags it too.
                                if ((rd_id1 - rd_id2) != 1)
                                    extraRecs = true;
                            }



                            rd_id2 = rd_id1;
                            ordRec2.MoveNext();

                        }
                    }
                    ordRec2.Close();

                    // One flag produces a record for each face substring present in the name, UP
                    // and/or DN.
                    if (extraRecs)
                    {
                        if (strucname.Contains("UP"))
                        {
                            qcNo = "ST GD 02BU";
                            qcDescr = getMessage(messageArrayList, qcNo).Replace("$profilename$", profileNA);
                            updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), struc, category, qcNo, qcDescr);
                        }
                        if (strucname.Contains("DN"))
                        {
                            qcNo = "ST GD 02BD";
                            qcDescr = getMessage(messageArrayList, qcNo).Replace("$profilename$", profileNA);
                            updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), struc, category, qcNo, qcDescr);
                        }
                    }
                  
                }

                // Structure-wide weir and maximum roadway check
                somecount = 0;
                // This resets before the weir-versus-roadway loop, so values from the earlier
                // loops do not carry over.
                mntprd = -9999;
                minelwflo = -9999;
                // The loop stops at the first entry where minelwflo <= mntprd, and only the first
                // offending entry writes a record. So a report appears exactly when the first
                // entry in strucList has minelwflo above mntprd.
                foreach (strucClass s in strucList)
                {
                    mntprd = s.mntprd;
                    minelwflo = s.minelweirflow;

                    // Example: minelwflo 101.2 with mntprd 100.5 passes and reports ST GD 01RDU or
                    // 01RDD. A value of 100.5 or less ends the loop.
                    if (minelwflo > mntprd)
                    {
                        somecount++;
                        if (somecount == 1)
                        {
                            if (strucname.Contains("UP"))
                            {
                                qcNo = "ST GD 01RDU";
                                qcDescr = getMessage(messageArrayList, qcNo).Replace("$strucname$", strucname).Replace("$minlocord$", minelwflo.ToString()).Replace("$mntprd$", mntprd.ToString());
                                updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), struc, category, qcNo, qcDescr);
                            }
                            if (strucname.Contains("DN"))
                            {
                                qcNo = "ST GD 01RDD";
                                qcDescr = getMessage(messageArrayList, qcNo).Replace("$strucname$", strucname).Replace("$minlocord$", minelwflo.ToString()).Replace("$mntprd$", mntprd.ToString());
                                updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), struc, category, qcNo, qcDescr);
                            }
                        }
                    }
                    else
                        break;

                }

                // Check interpolated top-width.

                string river1 = "";
                string reach1 = "";
                float lidRs = -9999;
                // Each lid option is a string split on '=' into river, reach and station. Fewer
                // than three parts, or an unparsable station, throws into the catch.
                if (lidOptionList.Count > 0)
                {
                    // Lid options are reported only when the structure name contains "UP".
                    if (strucname.Contains("UP"))
                    {
                        foreach (string s in lidOptionList)
                        {
                            string[] parts = s.Split('=');
                            river1 = parts[0];
                            reach1 = parts[1];
                            lidRs = Convert.ToSingle(parts[2]);
                            // Each of the four section numbers is compared for exact float
                            // equality with the parsed station. Index 0 maps to S1 and index 3 to
                            // S4.
                            for (i = 0; i <= 3; i++)
                            {
                                if (river == river1 & reach == reach1 & secnoList[i] == lidRs)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            qcNo = "ST GD 05S1";
                                            qcDescr = getMessage(messageArrayList, qcNo).Replace("$profilename$", profileNA);
                                            // This record is filed under the matching section's
                                            // station, lidRs, not under the structure's rs.
                                            updateReportRecord(reportRec, oMissing, river, reach, lidRs.ToString(), struc, category, qcNo, qcDescr);
                                            break;
                                        case 1:
                                            qcNo = "ST GD 05S2";
                                            qcDescr = getMessage(messageArrayList, qcNo).Replace("$profilename$", profileNA);
                                            updateReportRecord(reportRec, oMissing, river, reach, lidRs.ToString(), struc, category, qcNo, qcDescr);
                                            break;
                                        case 2:
                                            qcNo = "ST GD 05S3";
                                            qcDescr = getMessage(messageArrayList, qcNo).Replace("$profilename$", profileNA);
                                            updateReportRecord(reportRec, oMissing, river, reach, lidRs.ToString(), struc, category, qcNo, qcDescr);
                                            break;
                                        case 3:
                                            qcNo = "ST GD 05S4";
                                            qcDescr = getMessage(messageArrayList, qcNo).Replace("$profilename$", profileNA);
                                            updateReportRecord(reportRec, oMissing, river, reach, lidRs.ToString(), struc, category, qcNo, qcDescr);
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }

                // Check abutment stationing, if structure exists.
                float stLU = -9999;
                float stRU = -9999;
                float stLD = -9999;
                float stRD = -9999;
                bool mendSkew = false;
                // The abutment check reads the station values stored on each strucClass entry,
                // with -9999 meaning absent.
                if (strucList.Count > 0)
                {
                    foreach (strucClass s in strucList)
                    {
                        stLU = s.abutstlu;
                        stRU = s.abutstru;
                        stLD = s.abutstld;
                        stRD = s.abutstrd;
                        mendSkew = s.abutmendSkew;
                        // Any absent abutment station writes one ST GD 06 record and ends the
                        // loop, so later entries are not checked.
                        if (stLU == -9999 || stRU == -9999 || stLD == -9999 || stRD == -9999)
                        {
                            qcNo = "ST GD 06";
                            qcDescr = getMessage(messageArrayList, qcNo).Replace("$profilename$", profileNA);
                            updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), struc, category, qcNo, qcDescr);
                            break;
                        }
                        else
                        {
                            // When the entry's abutmendSkew flag is set, the point comparison is
                            // skipped.
                            if (!mendSkew)
                            {
                                if (stLU != -9999 && stRU != -9999)
                                {
                                    int upCount = 0, dnCount = 0, sec3Count = 0, sec2Count = 0;
                                    bool pointsDiffer = false;
                                    // The in-range counts for both faces and both sections use the
                                    // inclusive range stLU..stRU.
                                    foreach (Point2 p1 in grStrucUp)
                                    {
                                        if (p1.x >= stLU && p1.x <= stRU)
                                            upCount++;
                                    }

                                    foreach (Point2 p1 in grStrucDn)
                                    {
                                        if (p1.x >= stLU && p1.x <= stRU)
                                            dnCount++;
                                    }

                                    foreach (Point2 p1 in grSec3)
                                    {
                                        if (p1.x >= stLU && p1.x <= stRU)
                                            sec3Count++;
                                    }

                                    foreach (Point2 p1 in grSec2)
                                    {
                                        if (p1.x >= stLU && p1.x <= stRU)
                                            sec2Count++;
                                    }

                                    // Unequal in-range counts are reported straight away.
                                    // Pointwise comparison runs only when the counts match, so the
                                    // indexes below stay in range.
                                    if (upCount != sec3Count)
                                    {
                                        qcNo = "ST GD 07BU";
                                        qcDescr = getMessage(messageArrayList, qcNo).Replace("$profilename$", profileNA);
                                        updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), struc, category, qcNo, qcDescr);
                                    }
                                    else
                                    {
                                        // the points left of the abutment may differ in number: start i at section 3's surplus of them
                                        i = 0;
                                        // i starts at section 3's surplus of points left of stLU.
                                        // Example: 3 section points and 1 face point lie left, so
                                        // i = 2. The face's second point makes i = 4, and
                                        // grSec3[3] is section 3's first in-range point.
                                        foreach (Point2 p1 in grSec3) if (p1.x < stLU) i++;
                                        foreach (Point2 p1 in grStrucUp) if (p1.x < stLU) i--;
                                        foreach (Point2 p1 in grStrucUp)
                                        {
                                            i++;
                                            if (p1.x >= stLU && p1.x <= stRU)
                                            {
                                                // Both station and elevation must match exactly as
                                                // floats. The first difference stops the scan.
                                                p2 = (Point2)grSec3[i - 1];
                                                if (p1.x != p2.x || p1.y != p2.y)
                                                {
                                                    pointsDiffer = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    // A mismatch reports the same ST GD 07BU code as the count
                                    // test, but only one of the two can fire for a face.
                                    if (pointsDiffer)
                                    {
                                        qcNo = "ST GD 07BU";
                                        qcDescr = getMessage(messageArrayList, qcNo).Replace("$profilename$", profileNA);
                                        updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), struc, category, qcNo, qcDescr);
                                    }
                                    // The flag is reset so the downstream comparison starts fresh.
                                    pointsDiffer = false;
                                    // The downstream face is compared with section 2 in the same
                                    // way, reporting ST GD 07BD.
                                    if (dnCount != sec2Count)
                                    {
                                        qcNo = "ST GD 07BD";
                                        qcDescr = getMessage(messageArrayList, qcNo).Replace("$profilename$", profileNA);
                                        updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), struc, category, qcNo, qcDescr);
                                    }
                                    else
                                    {
                                        // the points left of the abutment may differ in number: start i at section 2's surplus of them
                                        i = 0;
                                        // The offset is computed as above, here from section 2's
                                        // surplus over the downstream face of points left of stLU.
                                        foreach (Point2 p1 in grSec2) if (p1.x < stLU) i++;
                                        foreach (Point2 p1 in grStrucDn) if (p1.x < stLU) i--;
                                        foreach (Point2 p1 in grStrucDn)
                                        {
                                            i++;
                                            if (p1.x >= stLU && p1.x <= stRU)
                                            {
                                                // The index works as in the upstream loop. It is
                                                // read only for in-range face points, where the
                                                // matching counts keep it within grSec2.
                                                p2 = (Point2)grSec2[i - 1];
                                                if (p1.x != p2.x || p1.y != p2.y)
                                                {
                                                    pointsDiffer = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    if (pointsDiffer)
                                    {
                                        qcNo = "ST GD 07BD";
                                        qcDescr = getMessage(messageArrayList, qcNo).Replace("$profilename$", profileNA);
                                        updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), struc, category, qcNo, qcDescr);
                                    }

                                }

                            }
                        }
                    }
                }

                // Cleanup.


                ordRec = null;
                // Every Recordset was already closed, so these assignments only drop references.
                ordRec2 = null;
                wselRec = null;
                ordRec1 = null;
                grStrucUp = null;
                grSec3 = null;
                grStrucDn = null;
                grSec2 = null;
                roadUp = null;
                roadDn = null;
                p2 = null;

                // true means every check ran. It does not mean no findings were written.
                return true;
            }
            catch (System.Exception e)
            {
                // Clean Up.

                ordRec = null;
                ordRec2 = null;
                wselRec = null;
                ordRec1 = null;
                grStrucUp = null;
                grSec3 = null;
                grStrucDn = null;
                grSec2 = null;
                roadUp = null;
                roadDn = null;
                p2 = null;

                // The method name is logged with the message and stack trace. The caller sees
                // false.
                writeToErrorLog(e.Message, e.StackTrace, "strucCheck_geometry()");
                return false;
            }

        }

        // Builds a text command whose '?' placeholders are filled with the given values in order.
        private static Command createParamCommand(Connection mCon, string sql, params string[] values)
        {
            // A new Command is built on each call and tied to the caller's connection. It is used
            // as the source argument of Recordset.Open.
            Command cmd = new Command();
            cmd.ActiveConnection = mCon;
            cmd.CommandText = sql;
            cmd.CommandType = CommandTypeEnum.adCmdText;
            foreach (string value in values)
            {
                // A null value is bound as an empty string.
                string text = value ?? "";
                // Parameters are appended in argument order to match the '?' positions. The size
                // is at least 1 so that an empty string still gets a valid variable-length
                // parameter.
                cmd.Parameters.Append(cmd.CreateParameter("", DataTypeEnum.adVarWChar, ParameterDirectionEnum.adParamInput, Math.Max(1, text.Length), text));
            }
            return cmd;
        }
        #endregion
    }
}
