/*
 * Runs a batch of cross-section checks over hydraulic model results stored in database tables,
 * records each finding as a templated message, and builds one HTML summary table. Message
 * templates come from sysCon; all other reads and writes go through mCon. The method first derives
 * cumulative and structure-relative distances on the xs table and caches plan settings and small
 * lookup tables in ArrayLists. It then walks xs rows in several passes (per section, lowest
 * frequency, frequencyNA, each entry of profileList), comparing each row with the one before it.
 * Throughout, -9999 and the empty string mean a value was null or not read, and most checks are
 * gated on that.
 */
using System;

using System.Reflection;
using System.Windows.Forms;

namespace checkras
{
    static partial class Program
    {
        /*****************************************************************/
        public static bool xsCheck(ADODB.Connection sysCon, ADODB.Connection mCon, string profileNA, string frequencyNA)
        {
            // Lookup lists filled once before any xs pass, from the junction, changeWs,
            // lateralweir, boundaryCondition, ratingCurve, blockOpt and cs tables. They are
            // untyped ArrayLists whose entries are cast back to their class in each foreach. The
            // later passes scan the lists they need once per xs row instead of querying the tables
            // again.
            System.Collections.ArrayList junctionNames = new System.Collections.ArrayList();
            System.Collections.ArrayList changeWsNames = new System.Collections.ArrayList();
            System.Collections.ArrayList lateralWeirNames = new System.Collections.ArrayList();
            System.Collections.ArrayList boundaryNames = new System.Collections.ArrayList();

            // Rating curve entries and blocked-obstruction entries, one object per row of their
            // tables. The blocked entries are matched to an xs row by river, reach and rs. They
            // are then split against the row's centre station, both to build the flow-code letters
            // and to run the obstruction checks.
            System.Collections.ArrayList ratingCurveNames = new System.Collections.ArrayList();
            System.Collections.ArrayList blockOptNames = new System.Collections.ArrayList();

            // Holds "river=reach=rs" keys for sections whose cs rows have a lidOption set. The GD
            // 01 check builds the same string from the current xs row and compares the two
            // exactly, so both sides must be formatted the same way.
            System.Collections.ArrayList xsTransNames = new System.Collections.ArrayList();

            // allMessages keeps one messageClass for each XSCHECK template that has non-null text.
            // Every finding later fetches its text from this list by id through getMessage, so the
            // list must be filled before the first check runs.
            messageClass tmpMessageObject = new messageClass();
            System.Collections.ArrayList allMessages = new System.Collections.ArrayList();

            // This value is passed unchanged to every updateReportRecord call, together with
            // rsReport.
            object missingValue = System.Reflection.Missing.Value;

            // Recordsets are created once and opened again for each query. rsXs and rsXsCheck each
            // serve several different queries. Every Open must therefore be matched by a Close
            // before the next Open on the same object, because ADODB will not open a Recordset
            // that is already open.
            ADODB.Recordset rsLateralWeir = new ADODB.Recordset();
            ADODB.Recordset rsChangeWs = new ADODB.Recordset();
            ADODB.Recordset rsPlan = new ADODB.Recordset();
            ADODB.Recordset rsJunctionName = new ADODB.Recordset();
            ADODB.Recordset rsXsCheck = new ADODB.Recordset();
            ADODB.Recordset rsMessage = new ADODB.Recordset();
            ADODB.Recordset rsBoundaryCondition = new ADODB.Recordset();
            ADODB.Recordset rsRatingCurve = new ADODB.Recordset();
            ADODB.Recordset rsBlockOpt = new ADODB.Recordset();
            ADODB.Recordset rsClTrans = new ADODB.Recordset();
            ADODB.Recordset rsXs = new ADODB.Recordset();
            ADODB.Recordset rsReport = new ADODB.Recordset();
            ADODB.Recordset rsGround = new ADODB.Recordset();
            ADODB.Recordset rsIneff = new ADODB.Recordset();

            string sql = "";
            // messageID (capital D) is used only while loading templates. messageId, declared
            // further down, names the finding currently being reported.
            string messageID = "";
            string largeMessage = "";
            string message = "";
            string frequencyMin = "";
            // Category string passed with every finding and with the summary table, so all output
            // from this method shares one check type.
            string checkType = "XS CHECK";
            // Accumulates the HTML summary table. Rows are appended during the lowest-frequency
            // pass, and the whole string is handed to updateReportRecord once the table is closed.
            string reportMessage = "";
            string xs_riv = "";
            string xs_reach = "";
            string xs_struc = "";
            // Keys of the row handled just before the current one. They are reset before each pass
            // that compares neighbouring rows, so the first row of a pass never looks like it has
            // a predecessor.
            string prevRiver = "";
            string prevReach = "";
            string lidOption = "";
            // Numeric locals start at -9999. The checks read that value as "null in the database"
            // or "not read yet", so a stored value of exactly -9999 is handled the same way as a
            // missing one.
            float xs_xsrs = -9999;
            float prevRs = -9999;
            string tempID = "";
            string oldTempID = "";
            float xs_Qtotal = -9999;
            // The MinusOne variables hold the previous row's values. They are copied at the end of
            // each loop iteration and drive the checks that compare a section with its neighbour.
            float xs_qTotalMinusOne = -9999;
            float xs_rlenlob = -9999;
            float xs_rlenchl = -9999;
            float xs_rlenrob = -9999;
            float xs_rlenchlMinusOne = -9999;
            // xs_secno is derived from the secno_1 and secno_2 columns by a fixed mapping. 88 is
            // assigned when both are null and the row has a structure, and 99 when both are null
            // and it has none.
            int xs_secno = -9999;
            int xs_secnoMinusOne = -9999;
            int secno_1 = -9999;
            int secno_2 = -9999;
            float xs_nchl = -9999;
            float xs_wsel = -9999;
            float xs_critws = -9999;
            float xs_VelHead = -9999;
            float xs_VelHeadMinusOne = -9999;
            float xs_maxchldepth = -9999;
            float xs_maxchldepthMinusOne = -9999;
            float xs_convRatio = -9999;
            float xs_convRatioMinusOne = -9999;
            float xs_TOPWIDACT = -9999;
            float xs_topWidActMinusOne = -9999;
            float xs_topWidActLeft = -9999;
            float xs_topWidActRight = -9999;
            float xs_egslope = -9999;
            float xs_qlob = -9999;
            float xs_qrob = -9999;
            float xs_qlobMinusOne = -9999;
            float xs_qrobMinusOne = -9999;

            float xs_bankstal = -9999;
            float xs_bankstar = -9999;
            float xs_effstal = -9999;
            float xs_effstar = -9999;
            float xs_ineffstal = -9999;
            float xs_ineffstar = -9999;
            float xs_ineffelvl = -9999;
            float xs_ineffelvr = -9999;
            float xs_grStalst = -9999;
            float xs_grElvlst = -9999;
            float xs_grStaLast = -9999;
            float xs_grElvLast = -9999;
            float xs_grrdStalst = -9999;
            float xs_grrdElvlst = -9999;
            float xs_grrdStaLast = -9999;
            float xs_grrdElvLast = -9999;
            float xs_staWSLeft = -9999;
            float xs_staWSRight = -9999;
            float xs_topWidLeft = -9999;
            float xs_topWidRight = -9999;
            int xs_ineffNumLeft = -9999;
            int xs_ineffNumRight = -9999;
            float xs_ineffGrElevL = -9999;
            float xs_ineffGrElevR = -9999;
            int xs_ineffopt = -9999;

            float xs_elev_levee_l = -9999;
            float xs_elev_levee_r = -9999;
            float xs_sta_levee_l = -9999;
            float xs_sta_levee_r = -9999;

            string xs_opt_Block = "";
            // Starts true and is cleared in the lowest-frequency pass as soon as two consecutive
            // rows with read discharges differ. If it is still true at the end, XS DC 02 is
            // reported once.
            bool allQTotalIsTheSame = true;
            // firstRs, firstWsel and firstCritws come from the first row of each profile in the
            // profile pass, and lastRs from its last row. Each profile overwrites them, so the
            // boundary-condition checks see the values from the last profile in profileList.
            float firstRs = -9999;
            float lastRs = -9999;
            float firstWsel = -9999;
            float firstCritws = -9999;
            // Distance from the nearest structure, read from the dist column that the second
            // pre-pass fills. It stays -9999 where dist is null.
            float xs_dist = -9999;

            float xs_centerSta = -9999;
            float xs_lobElev = -9999;

            // Lowest water surface above a levee ground elevation across all frequencies at one
            // section. It is looked up per row in the XS LV 05 checks.
            float wselMin = -9999;

            // critFlowFlag becomes true when any lowest-frequency row has a main channel reach
            // length above 500 and is never cleared. flag is reused by the XS CD 01 scan over
            // ineffective areas.
            bool critFlowFlag = false;
            bool flag = false;

            // Start and end stations of the block being tested in the obstruction checks,
            // overwritten for each block in turn.
            float blockStaLeft = -9999;
            float blockStaRight = -9999;

            string messageId = "";
            // Every step below runs inside one try block. The first exception abandons the rest of
            // the checks, and the catch logs it and returns false.
            try
            {
                // The report recordset stays open for the whole run, because every
                // updateReportRecord call writes through it. It is opened with batch-optimistic
                // locking, so its changes are held by the recordset rather than sent row by row.
                sql = "Select * From report";
                rsReport.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);

                // Templates are read from the system database (sysCon), not the model database,
                // and only those whose messageType is XSCHECK are loaded.
                sql = "Select * From message Where messageType='XSCHECK'";
                rsMessage.Open(sql, sysCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);

                // The EOF/BOF test skips the loop when the query returned no rows. In that case
                // allMessages stays empty and every later getMessage lookup has nothing to match.
                if (!(rsMessage.EOF) & !(rsMessage.BOF))
                {
                    rsMessage.MoveFirst();

                    while (!(rsMessage.EOF == true))
                    {
                        messageID = (string)rsMessage.Fields["messageid"].Value;

                        // A template row with null text is left out of allMessages entirely, so
                        // its id is absent from the list.
                        if (rsMessage.Fields["message"].Value != System.DBNull.Value)
                        {
                            message = (string)rsMessage.Fields["message"].Value;
                            tmpMessageObject = new messageClass();
                            tmpMessageObject.messageid = messageID;
                            tmpMessageObject.message = message;
                            allMessages.Add(tmpMessageObject);
                        }

                        rsMessage.MoveNext();
                    }
                }
                // Templates are copied into memory so the sysCon recordset can be closed before
                // the long passes over mCon begin.
                rsMessage.Close();

                // Table header with ten columns. Every row appended later (section rows and
                // lateral-weir rows) emits exactly ten td cells so the columns line up.
                reportMessage = reportMessage + "<table class='sum'>";
                reportMessage = reportMessage + "<tr>";
                reportMessage = reportMessage + "<th class='sum'>River</th>";
                reportMessage = reportMessage + "<th class='sum'>Reach</th>";
                reportMessage = reportMessage + "<th class='sum'>RS</th>";
                reportMessage = reportMessage + "<th class='sum'>Struc</th>";
                reportMessage = reportMessage + "<th class='sum'>Len Lob</th>";
                reportMessage = reportMessage + "<th class='sum'>Len Chl</th>";
                reportMessage = reportMessage + "<th class='sum'>Len Rob</th>";
                reportMessage = reportMessage + "<th class='sum'>TopwdthAct</th>";
                reportMessage = reportMessage + "<th class='sum'>Q Total</th>";
                reportMessage = reportMessage + "<th class='sum'>Flow Code</th>";
                reportMessage = reportMessage + "</tr>";

                // Clears dist on every xs row. The second pre-pass only writes a distance when
                // dist is null or larger, so stale values from an earlier run would otherwise
                // block the update.
                sql = "Update xs Set dist = null";
                object recordsAffected;
                mCon.Execute(sql, out recordsAffected, 0);
                //************************************************************
                int xsCount = 0;
                float distance = -9999;
                float oldDistance = -9999;
                float cumDistance = -9999;
                // First pre-pass: lowest-frequency rows ordered by river station, highest first,
                // with structure rows ordered by struc within the same rs. This order defines what
                // "previous" means when the running distance is summed.
                sql = "Select * From xs Where frequency='" + escapeSqlText(lowestFrequency) + "' Order By rs desc, struc desc";
                rsXs.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                if (!(rsXs.EOF) & !(rsXs.BOF))
                {

                    rsXs.MoveFirst();

                    while (!(rsXs.EOF == true))
                    {
                        xsCount = xsCount + 1;
                        xs_riv = (string)rsXs.Fields["river"].Value;
                        xs_reach = (string)rsXs.Fields["reach"].Value;
                        xs_xsrs = (float)rsXs.Fields["rs"].Value;

                        if (rsXs.Fields["struc"].Value != System.DBNull.Value)
                        {
                            xs_struc = (string)rsXs.Fields["struc"].Value;
                        }
                        else
                        {
                            xs_struc = "";
                        }

                        // A row with a null rlenchl gets no cumDist and does not advance the
                        // running total. Its successor therefore adds the length of the last row
                        // that did have one.
                        if (rsXs.Fields["rlenchl"].Value != System.DBNull.Value)
                        {
                            distance = (float)rsXs.Fields["rlenchl"].Value;


                            // cumDist is the sum of the channel lengths of all earlier rows, not
                            // including the row's own length. With lengths 300, 200 and 150 in
                            // order, the rows get 0, 0 + 300 = 300, and 300 + 200 = 500.
                            if (xsCount == 1)
                            {
                                cumDistance = 0;
                            }
                            else
                            {
                                cumDistance = cumDistance + oldDistance;
                            }


                            // Neither UPDATE filters on frequency, so the rows of every frequency
                            // at that section receive the same cumDist. Without a struc, the
                            // second form also updates every structure row at that rs.
                            if (xs_struc != "")
                            {
                                sql = "Update xs Set cumDist=" + cumDistance + " Where river='" + escapeSqlText(xs_riv) + "' And reach='" + escapeSqlText(xs_reach) + "' And rs=" + xs_xsrs + " And struc='" + escapeSqlText(xs_struc) + "'";
                            }
                            else
                            {
                                sql = "Update xs Set cumDist=" + cumDistance + " Where river='" + escapeSqlText(xs_riv) + "' And reach='" + escapeSqlText(xs_reach) + "' And rs=" + xs_xsrs;
                            }

                            mCon.Execute(sql, out recordsAffected, 0);
                            // Saved after the update so the next row adds this row's length, which
                            // makes cumDist lag one row behind the lengths.
                            oldDistance = distance;
                        }

                        rsXs.MoveNext();
                    }
                }
                rsXs.Close();

                // Second pre-pass: the same ordering, limited to rows that received a cumDist.
                // Here structure rows marked -UP or -DN push their distance onto the plain
                // sections on either side of them.
                sql = "Select * From xs Where frequency='" + escapeSqlText(lowestFrequency) + "' And cumDist is not Null Order By rs desc, struc desc";
                rsXs.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                if (!(rsXs.EOF) & !(rsXs.BOF))
                {
                    // newCumDist is the cumDist of the neighbour being visited. loopCount records
                    // how many rows a walk visited so the cursor can be moved back afterwards.
                    float newCumDist = -9999f;
                    int loopCount = 0;
                    int loopCounter = 0;
                    rsXs.MoveFirst();
                    while (!(rsXs.EOF == true))
                    {
                        xs_riv = (string)rsXs.Fields["river"].Value;
                        xs_reach = (string)rsXs.Fields["reach"].Value;
                        cumDistance = (float)rsXs.Fields["cumDist"].Value;

                        if (rsXs.Fields["struc"].Value != System.DBNull.Value)
                        {
                            xs_struc = (string)rsXs.Fields["struc"].Value;
                        }
                        else
                        {
                            xs_struc = "";
                        }
                        // From a -UP structure row the cursor walks backwards over the preceding
                        // rows, which have higher rs and smaller cumDist. It stops at the next
                        // structure row or at the beginning of the recordset.
                        if (xs_struc.Contains("-UP"))
                        {
                            loopCount = 0;
                            rsXs.MovePrevious();

                            // The walk needs a cursor that can move backwards; adOpenDynamic
                            // supports MovePrevious.
                            while (!(rsXs.BOF == true))
                            {
                                loopCount = loopCount + 1;
                                xs_riv = (string)rsXs.Fields["river"].Value;
                                xs_reach = (string)rsXs.Fields["reach"].Value;
                                xs_xsrs = (float)rsXs.Fields["rs"].Value;
                                newCumDist = (float)rsXs.Fields["cumDist"].Value;

                                if (rsXs.Fields["struc"].Value != System.DBNull.Value)
                                {
                                    xs_struc = (string)rsXs.Fields["struc"].Value;
                                }
                                else
                                {
                                    xs_struc = "";
                                }

                                // A row with any struc value ends the walk, so distances only
                                // spread across plain sections up to the next structure.
                                if (xs_struc != "")
                                {
                                    break;
                                }
                                else
                                {
                                    // The distance is the gap in cumDist. With the -UP row at 900
                                    // and preceding rows at 700 and 450, they get 200 and 450. The
                                    // "dist is Null Or dist >=" guard keeps the smaller value, so
                                    // a section between two structures (say 200 from one, 150 from
                                    // the other) ends with 150.
                                    sql = "Update xs Set dist=" + (cumDistance - newCumDist) + " Where river='" + escapeSqlText(xs_riv) + "' And reach='" + escapeSqlText(xs_reach) + "' And rs=" + xs_xsrs + " And (dist is Null Or dist >=" + (cumDistance - newCumDist) + ")";
                                    mCon.Execute(sql, out recordsAffected, 0);
                                }
                                rsXs.MovePrevious();
                            }

                            // After a walk that ran off the start (BOF), loopCount + 1 forward
                            // moves bring the cursor back to the -UP row. The outer MoveNext then
                            // continues from there.
                            for (loopCounter = 1; loopCounter <= (loopCount + 1); loopCounter++)
                            {
                                rsXs.MoveNext();
                            }
                        }

                        // From a -DN structure row the cursor walks forwards over the following
                        // rows, which have larger cumDist, until the next structure row or the
                        // end.
                        if (xs_struc.Contains("-DN"))
                        {
                            // cumDist is read again at the current cursor position, because the
                            // -UP branch above may have moved the cursor and overwritten
                            // cumDistance.
                            cumDistance = (float)rsXs.Fields["cumDist"].Value;
                            loopCount = 0;
                            rsXs.MoveNext();

                            while (!(rsXs.EOF == true))
                            {
                                loopCount = loopCount + 1;
                                xs_riv = (string)rsXs.Fields["river"].Value;
                                xs_reach = (string)rsXs.Fields["reach"].Value;
                                xs_xsrs = (float)rsXs.Fields["rs"].Value;
                                newCumDist = (float)rsXs.Fields["cumDist"].Value;

                                if (rsXs.Fields["struc"].Value != System.DBNull.Value)
                                {
                                    xs_struc = (string)rsXs.Fields["struc"].Value;
                                }
                                else
                                {
                                    xs_struc = "";
                                }

                                if (xs_struc != "")
                                {
                                    break;
                                }
                                else
                                {
                                    // The distance is the following row's cumDist minus this
                                    // one's. With the -DN row at 1000 and following rows at 1150
                                    // and 1400, they get 150 and 400. The same guard keeps the
                                    // smallest distance seen.
                                    sql = "Update xs Set dist=" + (newCumDist - cumDistance) + " Where river='" + escapeSqlText(xs_riv) + "' And reach='" + escapeSqlText(xs_reach) + "' And rs=" + xs_xsrs + " And (dist is Null or dist >=" + (newCumDist - cumDistance) + ")";
                                    mCon.Execute(sql, out recordsAffected, 0);
                                }

                                rsXs.MoveNext();
                            }

                            // When the walk stopped at a structure row, it made loopCount forward
                            // moves, so loopCount backward moves return the cursor to the -DN row.
                            for (loopCounter = 1; loopCounter <= loopCount; loopCounter++)
                            {
                                rsXs.MovePrevious();
                            }
                        }
                        // Advances the outer scan. All dist updates were sent straight through
                        // mCon.Execute, not through this recordset.
                        rsXs.MoveNext();
                    }
                }
                rsXs.Close();

                //************************************************************

                float stdStepTolV = -9999;

                float criticalTolV = -9999;

                float flowTolRatioV = -9999;

                float splitFlowTolV = -9999;

                float splitFlowTolRatioV = -9999;

                int fsmIndex = -9999;

                int numStdStepTrials = -9999;

                string flowType = "";

                sql = "Select * From plan";
                rsPlan.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                // Only the first plan row is read. With an empty plan table every value stays
                // -9999, and of the four XS CT checks only XS CT 03 (fewer than 20 trials) is met.
                if (!(rsPlan.EOF) & !(rsPlan.BOF))
                {
                    rsPlan.MoveFirst();
                    stdStepTolV = System.Convert.ToSingle(rsPlan.Fields["stdStepTol"].Value);
                    // Rounding to two places decides the closing comparisons. A stored 0.014
                    // becomes 0.01 and does not exceed 0.01 in XS CT 01, while 0.02 does.
                    stdStepTolV = (float)Math.Round(stdStepTolV, 2);

                    criticalTolV = System.Convert.ToSingle(rsPlan.Fields["criticalTol"].Value);
                    criticalTolV = (float)Math.Round(criticalTolV, 2);

                    flowTolRatioV = System.Convert.ToSingle(rsPlan.Fields["flowTolRatio"].Value);
                    flowTolRatioV = (float)Math.Round(flowTolRatioV, 2);

                    splitFlowTolV = System.Convert.ToSingle(rsPlan.Fields["splitFlowTol"].Value);
                    splitFlowTolV = (float)Math.Round(splitFlowTolV, 2);

                    splitFlowTolRatioV = System.Convert.ToSingle(rsPlan.Fields["splitFlowTolRatio"].Value);
                    splitFlowTolRatioV = (float)Math.Round(splitFlowTolRatioV, 2);

                    // The friction slope method code is kept as an integer. The closing XS FS 01
                    // check fires only when it is not 1, and the switch below turns it into the
                    // name used in that message.
                    fsmIndex = System.Convert.ToInt32(rsPlan.Fields["frictionSlopeMethod"].Value);

                    numStdStepTrials = System.Convert.ToInt32(rsPlan.Fields["numStdStepTrials"].Value);

                    flowType = (string)rsPlan.Fields["flowType"].Value;
                }
                rsPlan.Close();

                /*******************START FOR PARAMTER FILE CHECKS****************************************************************************/
                string fsmName = "";
                // Codes 1 to 6 map to names. Any other code, including -9999 from an empty plan,
                // leaves fsmName empty.
                switch (fsmIndex)
                {
                    case 1:
                        fsmName = "Average Conveyance";
                        break;
                    case 2:
                        fsmName = "Average Friction Slope";
                        break;

                    case 3:
                        fsmName = "Geometric Mean Friction Slope";
                        break;

                    case 4:
                        fsmName = "Harmonic Mean Friction Slope";
                        break;

                    case 5:
                        fsmName = "HEC6 Slope Average Method";
                        break;

                    case 6:
                        fsmName = "Program Selects Appropriate Method";
                        break;
                }
                /*junction*/
                string junctionName = "";
                float junctionLength = -9999;
                string junctionUp = "";
                string junctionDn = "";

                junctionNameClass tmpNameObject = new junctionNameClass();

                // Junction rows are cached with name, length and the two river/reach labels. Only
                // the name and the two labels appear later, in the XS JT 02 messages.
                sql = "Select * From junction";
                rsJunctionName.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                if (!(rsJunctionName.EOF) & !(rsJunctionName.BOF))
                {
                    rsJunctionName.MoveFirst();
                    while (!(rsJunctionName.EOF == true))
                    {
                        junctionName = (string)rsJunctionName.Fields["junctionName"].Value;
                        // The direct casts assume these columns are never null; a DBNull value
                        // would throw an InvalidCastException and end the run in the catch block.
                        junctionLength = (float)rsJunctionName.Fields["junctionLength"].Value;
                        junctionUp = (string)rsJunctionName.Fields["junctionUp"].Value;
                        junctionDn = (string)rsJunctionName.Fields["junctionDn"].Value;


                        tmpNameObject = new junctionNameClass();
                        tmpNameObject.junctionName = junctionName;
                        tmpNameObject.junctionLength = junctionLength;
                        tmpNameObject.riverReach1 = junctionUp;
                        tmpNameObject.riverReach2 = junctionDn;

                        junctionNames.Add(tmpNameObject);
                        rsJunctionName.MoveNext();
                    }
                }
                rsJunctionName.Close();


                float weirStation = -9999;
                float weirElev = -9999;
                int weirStatus = -9999;
                int weirType = -9999;

                lateralWeirClass tmpLateralClass = new lateralWeirClass();

                // Lateral weirs are cached for two uses. They add extra rows to the summary table,
                // and when the list is non-empty the XS DC 01 discharge-decrease check is skipped
                // for every section.
                sql = "Select * From lateralweir";
                rsLateralWeir.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                if (!(rsLateralWeir.EOF) & !(rsLateralWeir.BOF))
                {
                    rsLateralWeir.MoveFirst();
                    while (!(rsLateralWeir.EOF == true))
                    {
                        xs_riv = (string)rsLateralWeir.Fields["river"].Value;
                        xs_reach = (string)rsLateralWeir.Fields["reach"].Value;
                        xs_xsrs = (float)rsLateralWeir.Fields["rs"].Value;
                        weirStatus = System.Convert.ToInt32(rsLateralWeir.Fields["status"].Value);
                        weirType = System.Convert.ToInt32(rsLateralWeir.Fields["type"].Value);
                        weirStation = (float)rsLateralWeir.Fields["station"].Value;
                        weirElev = (float)rsLateralWeir.Fields["elevation"].Value;


                        tmpLateralClass = new lateralWeirClass();
                        tmpLateralClass.river = xs_riv;
                        tmpLateralClass.reach = xs_reach;
                        tmpLateralClass.RiverStation = xs_xsrs;
                        tmpLateralClass.status = weirStatus;
                        tmpLateralClass.WeirType = weirType;
                        tmpLateralClass.station = weirStation;
                        tmpLateralClass.elevation = weirElev;
                        lateralWeirNames.Add(tmpLateralClass);
                        rsLateralWeir.MoveNext();
                    }
                }
                rsLateralWeir.Close();

                string changeWsProfile = "";
                string changeWsEntry = "";

                changeWsClass tmpChangeWsClass = new changeWsClass();

                // Change-of-water-surface entries are keyed "river=reach=rs" using
                // Convert.ToString of the rs field. The profile pass builds currentId the same way
                // from the float rs and compares it together with the profile name.
                sql = "Select * From changeWs";
                rsChangeWs.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                if (!(rsChangeWs.EOF) & !(rsChangeWs.BOF))
                {
                    rsChangeWs.MoveFirst();
                    while (!(rsChangeWs.EOF == true))
                    {
                        changeWsEntry = (string)rsChangeWs.Fields["river"].Value + "=" + (string)rsChangeWs.Fields["reach"].Value + "=" + System.Convert.ToString(rsChangeWs.Fields["rs"].Value);
                        changeWsProfile = (string)rsChangeWs.Fields["profile"].Value;

                        tmpChangeWsClass = new changeWsClass();
                        tmpChangeWsClass.idStr = changeWsEntry;
                        tmpChangeWsClass.profile = changeWsProfile;
                        changeWsNames.Add(tmpChangeWsClass);
                        rsChangeWs.MoveNext();
                    }
                }
                rsChangeWs.Close();

                blockOptClass tmpBlockOptClass = new blockOptClass();

                // Blocked-obstruction rows keep their left/right stations, elevation and ground
                // elevation, so the main pass can test them against each section's centre station
                // and ground points.
                sql = "Select * From blockOpt";
                rsBlockOpt.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                if (!(rsBlockOpt.EOF) & !(rsBlockOpt.BOF))
                {
                    rsBlockOpt.MoveFirst();
                    while (!(rsBlockOpt.EOF == true))
                    {
                        tmpBlockOptClass = new blockOptClass();
                        tmpBlockOptClass.river = (string)rsBlockOpt.Fields["river"].Value;
                        tmpBlockOptClass.reach = (string)rsBlockOpt.Fields["reach"].Value;
                        tmpBlockOptClass.rs = (float)rsBlockOpt.Fields["rs"].Value;
                        tmpBlockOptClass.stal = (float)rsBlockOpt.Fields["stationl"].Value;
                        tmpBlockOptClass.star = (float)rsBlockOpt.Fields["stationr"].Value;
                        tmpBlockOptClass.elev = (float)rsBlockOpt.Fields["elevation"].Value;
                        tmpBlockOptClass.grelev = (float)rsBlockOpt.Fields["grelev"].Value;

                        blockOptNames.Add(tmpBlockOptClass);
                        rsBlockOpt.MoveNext();
                    }
                }
                rsBlockOpt.Close();

                float upType = -9999;
                float dnType = -9999;
                float upSlope = -9999;
                float dnSlope = -9999;



                string bconfile = "";
                string frequency = "";

                boundaryClass tmpBoundaryNameClass = new boundaryClass();

                // Only boundary conditions for onlyOneFrequency are loaded. The closing boundary
                // checks run only when that frequency is non-empty, so the list and its use stay
                // in step.
                sql = "Select * From boundaryCondition where frequency = '" + escapeSqlText(onlyOneFrequency) + "'";
                rsBoundaryCondition.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                if (!(rsBoundaryCondition.EOF) & !(rsBoundaryCondition.BOF))
                {
                    rsBoundaryCondition.MoveFirst();
                    while (!(rsBoundaryCondition.EOF == true))
                    {
                        xs_riv = (string)rsBoundaryCondition.Fields["river"].Value;
                        xs_reach = (string)rsBoundaryCondition.Fields["reach"].Value;
                        bconfile = (string)rsBoundaryCondition.Fields["profile"].Value;
                        frequency = (string)rsBoundaryCondition.Fields["frequency"].Value;
                        // upType and dnType are converted to integers and stored in floats. The
                        // closing checks compare them with 1, 2, 3 and 4.
                        upType = System.Convert.ToInt32(rsBoundaryCondition.Fields["upType"].Value);
                        dnType = System.Convert.ToInt32(rsBoundaryCondition.Fields["dnType"].Value);
                        upSlope = (float)rsBoundaryCondition.Fields["upSlope"].Value;
                        dnSlope = (float)rsBoundaryCondition.Fields["dnSlope"].Value;

                        tmpBoundaryNameClass = new boundaryClass();
                        tmpBoundaryNameClass.river = xs_riv;
                        tmpBoundaryNameClass.reach = xs_reach;
                        tmpBoundaryNameClass.profile = bconfile;
                        tmpBoundaryNameClass.upSlope = upSlope;
                        tmpBoundaryNameClass.dnSlope = dnSlope;
                        tmpBoundaryNameClass.upType = upType;
                        tmpBoundaryNameClass.dnType = dnType;
                        tmpBoundaryNameClass.frequency = frequency;
                        // The four status columns are cast straight to bool, so a null in any of
                        // them throws and ends the run in the catch block.
                        tmpBoundaryNameClass.dnDischargeStatus = (bool)rsBoundaryCondition.Fields["dischargeStatusDn"].Value;
                        tmpBoundaryNameClass.upDischargeStatus = (bool)rsBoundaryCondition.Fields["dischargeStatusUp"].Value;
                        tmpBoundaryNameClass.dnWsElevStatus = (bool)rsBoundaryCondition.Fields["wsElevStatusDn"].Value;
                        tmpBoundaryNameClass.upWsElevStatus = (bool)rsBoundaryCondition.Fields["wsElevStatusUp"].Value;
                        boundaryNames.Add(tmpBoundaryNameClass);
                        rsBoundaryCondition.MoveNext();
                    }
                }
                rsBoundaryCondition.Close();

                float ratingcurve = -9999;

                ratingCurveClass tmpRatingCurveClass = new ratingCurveClass();

                // Rating curve rows are cached with their struc and value; struc is cast directly,
                // so a null struc here would throw.
                sql = "Select * From ratingCurve";
                rsRatingCurve.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                if (!(rsRatingCurve.EOF) & !(rsRatingCurve.BOF))
                {
                    rsRatingCurve.MoveFirst();
                    while (!(rsRatingCurve.EOF == true))
                    {
                        xs_riv = (string)rsRatingCurve.Fields["river"].Value;
                        xs_reach = (string)rsRatingCurve.Fields["reach"].Value;
                        xs_xsrs = (float)rsRatingCurve.Fields["rs"].Value;
                        xs_struc = (string)rsRatingCurve.Fields["struc"].Value;
                        ratingcurve = (float)rsRatingCurve.Fields["value"].Value;

                        tmpRatingCurveClass = new ratingCurveClass();
                        tmpRatingCurveClass.river = xs_riv;
                        tmpRatingCurveClass.reach = xs_reach;
                        tmpRatingCurveClass.rs = xs_xsrs;
                        tmpRatingCurveClass.struc = xs_struc;
                        tmpRatingCurveClass.value = ratingcurve;
                        ratingCurveNames.Add(tmpRatingCurveClass);
                        rsRatingCurve.MoveNext();
                    }
                }
                rsRatingCurve.Close();


                string transRiver = "";
                string transReach = "";
                string transEntry = "";
                float transRs = -9999;
                // Distinct sections from the cs table that have a lidOption. Each becomes a
                // "river=reach=rs" key built with float.ToString, matching the key built during
                // the frequencyNA pass.
                sql = "Select Distinct river,reach,rs From cs Where lidOption Is not Null";
                rsClTrans.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                if (!(rsClTrans.EOF) & !(rsClTrans.BOF))
                {
                    rsClTrans.MoveFirst();
                    while (!(rsClTrans.EOF == true))
                    {
                        transRiver = (string)rsClTrans.Fields["river"].Value;
                        transReach = (string)rsClTrans.Fields["reach"].Value;
                        transRs = (float)rsClTrans.Fields["rs"].Value;
                        transEntry = transRiver + "=" + transReach + "=" + transRs.ToString();
                        xsTransNames.Add(transEntry);
                        rsClTrans.MoveNext();
                    }
                }
                rsClTrans.Close();
                string loopFrequency = "";


                // Per-section pass for the ineffective-area check XS IF 01. Each distinct
                // river/reach/rs/struc combination is checked once on each side against its
                // highest qualifying water surface.
                sql = "Select distinct river,reach,rs,struc From xs";
                rsXs.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                if (!(rsXs.EOF) & !(rsXs.BOF))
                {
                    rsXs.MoveFirst();
                    while (!(rsXs.EOF == true))
                    {
                        xs_riv = (string)rsXs.Fields["river"].Value;
                        xs_reach = (string)rsXs.Fields["reach"].Value;
                        xs_xsrs = (float)rsXs.Fields["rs"].Value;

                        // Keeps rows whose water surface is above the left ineffective ground
                        // elevation, leaving out the Floodway frequency. A null ineffGrElevL makes
                        // the difference null, which fails the > 0 test, so such rows drop out.
                        // The filter does not include struc.
                        sql = "Select * From xs Where river='" + escapeSqlText(xs_riv) + "' And reach='" + escapeSqlText(xs_reach) + "' And Rs=" + xs_xsrs +
                        " And (wsel - ineffGrElevL) > 0  And frequency <> 'Floodway' Order By wsel";

                        rsXsCheck.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                        if (!(rsXsCheck.EOF) & !(rsXsCheck.BOF))
                        {
                            // Rows are ordered by wsel, so MoveLast picks the row with the highest
                            // water surface. The locals are reset first so that a null column in
                            // that row cannot carry over a value from the previous section.
                            rsXsCheck.MoveLast();
                            xs_wsel = -9999;
                            xs_ineffstal = -9999;
                            xs_ineffelvl = -9999;
                            xs_ineffstar = -9999;
                            xs_ineffelvr = -9999;
                            xs_ineffGrElevL = -9999;
                            xs_ineffGrElevR = -9999;

                            xs_riv = (string)rsXsCheck.Fields["river"].Value;
                            xs_reach = (string)rsXsCheck.Fields["reach"].Value;
                            xs_xsrs = (float)rsXsCheck.Fields["rs"].Value;
                            loopFrequency = (string)rsXsCheck.Fields["frequency"].Value;
                            if (rsXsCheck.Fields["struc"].Value != System.DBNull.Value)
                            {
                                xs_struc = (string)rsXsCheck.Fields["struc"].Value;
                            }

                            if (rsXsCheck.Fields["wsel"].Value != System.DBNull.Value)
                            {
                                xs_wsel = (float)rsXsCheck.Fields["wsel"].Value;
                            }

                            if (rsXsCheck.Fields["ineffstal"].Value != System.DBNull.Value)
                            {
                                xs_ineffstal = (float)rsXsCheck.Fields["ineffstal"].Value;
                            }

                            if (rsXsCheck.Fields["ineffelvl"].Value != System.DBNull.Value)
                            {
                                xs_ineffelvl = (float)rsXsCheck.Fields["ineffelvl"].Value;
                            }

                            if (rsXsCheck.Fields["ineffstar"].Value != System.DBNull.Value)
                            {
                                xs_ineffstar = (float)rsXsCheck.Fields["ineffstar"].Value;
                            }

                            if (rsXsCheck.Fields["ineffelvr"].Value != System.DBNull.Value)
                            {
                                xs_ineffelvr = (float)rsXsCheck.Fields["ineffelvr"].Value;
                            }

                            if (rsXsCheck.Fields["ineffGrElevL"].Value != System.DBNull.Value)
                            {
                                xs_ineffGrElevL = (float)rsXsCheck.Fields["ineffGrElevL"].Value;
                            }


                            if (rsXsCheck.Fields["ineffGrElevR"].Value != System.DBNull.Value)
                            {
                                xs_ineffGrElevR = (float)rsXsCheck.Fields["ineffGrElevR"].Value;
                            }

                            // secno mapping. A single non-null value is used as is. With both set,
                            // the pairs (2,4) become 2, (1,3) become 3, (1,4) become 4, in either
                            // order, and any other pair keeps secno_1. For example secno_1 = 4 and
                            // secno_2 = 1 gives 4, while 1 and 2 gives 1.
                            if (rsXsCheck.Fields["secno_1"].Value != System.DBNull.Value && rsXsCheck.Fields["secno_2"].Value == System.DBNull.Value)
                            {
                                xs_secno = System.Convert.ToInt32(rsXsCheck.Fields["secno_1"].Value);
                            }
                            else if (rsXsCheck.Fields["secno_1"].Value == System.DBNull.Value && rsXsCheck.Fields["secno_2"].Value != System.DBNull.Value)
                            {
                                xs_secno = System.Convert.ToInt32(rsXsCheck.Fields["secno_2"].Value);
                            }
                            else if (rsXsCheck.Fields["secno_1"].Value != System.DBNull.Value && rsXsCheck.Fields["secno_2"].Value != System.DBNull.Value)
                            {
                                secno_1 = System.Convert.ToInt32(rsXsCheck.Fields["secno_1"].Value);
                                secno_2 = System.Convert.ToInt32(rsXsCheck.Fields["secno_2"].Value);
                                xs_secno = secno_1;

                                if ((secno_1 == 2 && secno_2 == 4) || (secno_1 == 4 && secno_2 == 2))
                                {
                                    xs_secno = 2;
                                }
                                else if ((secno_1 == 1 && secno_2 == 3) || (secno_1 == 3 && secno_2 == 1))
                                {
                                    xs_secno = 3;
                                }
                                else if ((secno_1 == 1 && secno_2 == 4) || (secno_1 == 4 && secno_2 == 1))
                                {
                                    xs_secno = 4;
                                }
                            }
                            else
                            {
                                // Neither secno column is set: 88 marks a structure row and 99 a
                                // plain section, so later checks can tell them apart from real
                                // codes.
                                if (xs_struc != "")
                                {
                                    xs_secno = 88;
                                }
                                else
                                {
                                    xs_secno = 99;
                                }
                            }


                            // Rows whose derived code is 88, 3 or 2 are left out of this check.
                            // The single & only combines bools here, so evaluating every operand
                            // has no side effect.
                            if (xs_secno != 88 & xs_secno != 3 & xs_secno != 2)
                            {
                                // XS IF 01L fires when the water surface sits above the ground
                                // under the left ineffective area but not above its trigger
                                // elevation. For example ground 100.0, ineffective elevation 105.0
                                // and wsel 103.0 fires, while wsel 106.0 does not. The message
                                // shows the frequency, wsel, ground and ineffective elevations.
                                if (xs_ineffGrElevL != -9999 && xs_wsel > xs_ineffGrElevL && xs_wsel <= xs_ineffelvl)
                                {
                                    messageId = "XS IF 01L";
                                    largeMessage = getMessage(allMessages, messageId);
                                    largeMessage = largeMessage.Replace("$assignedname$", loopFrequency);
                                    largeMessage = largeMessage.Replace("$wsel$", xs_wsel.ToString());
                                    largeMessage = largeMessage.Replace("$grelv$", xs_ineffGrElevL.ToString());
                                    largeMessage = largeMessage.Replace("$ineffell$", xs_ineffelvl.ToString());
                                    message = largeMessage;

                                    updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                                }
                            }


                        }
                        rsXsCheck.Close();
                        // Same check for the right side, using ineffGrElevR. The query runs even
                        // when the left query found nothing, because rsXsCheck was closed just
                        // above.
                        sql = "Select * From xs Where river='" + escapeSqlText(xs_riv) + "' And reach='" + escapeSqlText(xs_reach) + "' And Rs=" + xs_xsrs +
                        " And (wsel - ineffGrElevR) > 0  And frequency <> 'Floodway' Order By wsel";

                        rsXsCheck.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                        if (!(rsXsCheck.EOF) & !(rsXsCheck.BOF))
                        {
                            rsXsCheck.MoveLast();
                            xs_wsel = -9999;
                            xs_ineffstal = -9999;
                            xs_ineffelvl = -9999;
                            xs_ineffstar = -9999;
                            xs_ineffelvr = -9999;
                            xs_ineffGrElevL = -9999;
                            xs_ineffGrElevR = -9999;

                            xs_riv = (string)rsXsCheck.Fields["river"].Value;
                            xs_reach = (string)rsXsCheck.Fields["reach"].Value;
                            xs_xsrs = (float)rsXsCheck.Fields["rs"].Value;
                            loopFrequency = (string)rsXsCheck.Fields["frequency"].Value;

                            if (rsXsCheck.Fields["struc"].Value != System.DBNull.Value)
                            {
                                xs_struc = (string)rsXsCheck.Fields["struc"].Value;
                            }

                            if (rsXsCheck.Fields["wsel"].Value != System.DBNull.Value)
                            {
                                xs_wsel = (float)rsXsCheck.Fields["wsel"].Value;
                            }

                            if (rsXsCheck.Fields["ineffstal"].Value != System.DBNull.Value)
                            {
                                xs_ineffstal = (float)rsXsCheck.Fields["ineffstal"].Value;
                            }

                            if (rsXsCheck.Fields["ineffelvl"].Value != System.DBNull.Value)
                            {
                                xs_ineffelvl = (float)rsXsCheck.Fields["ineffelvl"].Value;
                            }

                            if (rsXsCheck.Fields["ineffstar"].Value != System.DBNull.Value)
                            {
                                xs_ineffstar = (float)rsXsCheck.Fields["ineffstar"].Value;
                            }

                            if (rsXsCheck.Fields["ineffelvr"].Value != System.DBNull.Value)
                            {
                                xs_ineffelvr = (float)rsXsCheck.Fields["ineffelvr"].Value;
                            }

                            if (rsXsCheck.Fields["ineffGrElevL"].Value != System.DBNull.Value)
                            {
                                xs_ineffGrElevL = (float)rsXsCheck.Fields["ineffGrElevL"].Value;
                            }


                            if (rsXsCheck.Fields["ineffGrElevR"].Value != System.DBNull.Value)
                            {
                                xs_ineffGrElevR = (float)rsXsCheck.Fields["ineffGrElevR"].Value;
                            }

                            if (rsXsCheck.Fields["secno_1"].Value != System.DBNull.Value && rsXsCheck.Fields["secno_2"].Value == System.DBNull.Value)
                            {
                                xs_secno = System.Convert.ToInt32(rsXsCheck.Fields["secno_1"].Value);
                            }
                            else if (rsXsCheck.Fields["secno_1"].Value == System.DBNull.Value && rsXsCheck.Fields["secno_2"].Value != System.DBNull.Value)
                            {
                                xs_secno = System.Convert.ToInt32(rsXsCheck.Fields["secno_2"].Value);
                            }
                            else if (rsXsCheck.Fields["secno_1"].Value != System.DBNull.Value && rsXsCheck.Fields["secno_2"].Value != System.DBNull.Value)
                            {
                                secno_1 = System.Convert.ToInt32(rsXsCheck.Fields["secno_1"].Value);
                                secno_2 = System.Convert.ToInt32(rsXsCheck.Fields["secno_2"].Value);
                                xs_secno = secno_1;

                                if ((secno_1 == 2 && secno_2 == 4) || (secno_1 == 4 && secno_2 == 2))
                                {
                                    xs_secno = 2;
                                }
                                else if ((secno_1 == 1 && secno_2 == 3) || (secno_1 == 3 && secno_2 == 1))
                                {
                                    xs_secno = 3;
                                }
                                else if ((secno_1 == 1 && secno_2 == 4) || (secno_1 == 4 && secno_2 == 1))
                                {
                                    xs_secno = 4;
                                }
                            }
                            else
                            {
                                if (xs_struc != "")
                                {
                                    xs_secno = 88;
                                }
                                else
                                {
                                    xs_secno = 99;
                                }
                            }


                            if (xs_secno != 88 & xs_secno != 3 & xs_secno != 2)
                            {
                                // XS IF 01R mirrors the left test with the right-side ground and
                                // ineffective elevations.
                                if (xs_ineffGrElevR != -9999 && xs_wsel > xs_ineffGrElevR && xs_wsel <= xs_ineffelvr)
                                {
                                    messageId = "XS IF 01R";
                                    largeMessage = getMessage(allMessages, messageId);
                                    largeMessage = largeMessage.Replace("$assignedname$", loopFrequency);
                                    largeMessage = largeMessage.Replace("$wsel$", xs_wsel.ToString());
                                    largeMessage = largeMessage.Replace("$grelv$", xs_ineffGrElevR.ToString());
                                    largeMessage = largeMessage.Replace("$ineffelr$", xs_ineffelvr.ToString());
                                    message = largeMessage;
                                    updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);

                                }
                            }
                        }
                        rsXsCheck.Close();
                        // Moves to the next distinct section only after both side queries are
                        // closed, so rsXsCheck can be reopened for it.
                        rsXs.MoveNext();
                    }
                    rsXs.Close();
                }

                // Ground elevations at the left and right levees, read per row in the main and
                // frequencyNA passes. The XS LV 01 to 03 freeboard checks and the XS LV 05 lookups
                // use them.
                float leveeElvGrL = -9999;
                float leveeElvGrR = -9999;


                // Main pass over the lowest frequency in ID order. It builds the flow-code string,
                // writes it back to the type column, appends summary rows, and runs the
                // per-section checks. The previous-row keys are reset so the first row has no
                // predecessor.
                sql = "Select * From xs Where [frequency]='" + escapeSqlText(lowestFrequency) + "' Order By [ID]";
                rsXsCheck.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);

                prevRiver = "";
                prevReach = "";
                prevRs = -9999;

                if (!(rsXsCheck.EOF) & !(rsXsCheck.BOF))
                {
                    rsXsCheck.MoveFirst();
                    while (!(rsXsCheck.EOF == true))
                    {
                        // Per-row reset, so that a null column reads as -9999 for this row instead
                        // of keeping the previous row's value.
                        xs_struc = ""; xs_effstal = -9999; xs_effstar = -9999; xs_TOPWIDACT = -9999;
                        xs_topWidActLeft = -9999; xs_topWidActRight = -9999;
                        xs_wsel = -9999; xs_critws = -9999; xs_grrdElvlst = -9999; xs_grrdElvLast = -9999;
                        xs_grrdStalst = -9999; xs_grrdStaLast = -9999;
                        xs_grElvlst = -9999; xs_grElvLast = -9999; xs_grStalst = -9999; xs_grStaLast = -9999;
                        xs_Qtotal = -9999; xs_rlenlob = -9999; xs_rlenchl = -9999;
                        xs_rlenrob = -9999; xs_opt_Block = "";
                        xs_ineffopt = -9999; xs_qlob = -9999; xs_qrob = -9999;
                        xs_ineffNumLeft = -9999; xs_ineffNumRight = -9999;

                        xs_ineffstal = -9999;
                        xs_ineffelvl = -9999; xs_ineffstar = -9999; xs_ineffelvr = -9999;
                        xs_bankstal = -9999; xs_bankstar = -9999; xs_egslope = -9999;

                        lidOption = "";
                        xs_nchl = -9999;
                        xs_elev_levee_l = -9999; xs_elev_levee_r = -9999;
                        xs_sta_levee_l = -9999;
                        xs_sta_levee_r = -9999;
                        xs_centerSta = -9999;
                        xs_lobElev = -9999;

                        leveeElvGrL = -9999;
                        leveeElvGrR = -9999;

                        xs_staWSLeft = -9999; xs_staWSRight = -9999; xs_topWidLeft = -9999; xs_topWidRight = -9999;

                        xs_ineffGrElevL = -9999;
                        xs_ineffGrElevR = -9999;


                        xs_riv = (string)rsXsCheck.Fields["river"].Value;
                        xs_reach = (string)rsXsCheck.Fields["reach"].Value;
                        xs_xsrs = (float)rsXsCheck.Fields["rs"].Value;
                        // tempID identifies the section without its structure. Two consecutive
                        // rows at the same river/reach/rs (for example the two sides of a
                        // structure) share it, which switches the summary to the repeat-row
                        // branch.
                        tempID = xs_riv + "=" + xs_reach + "=" + xs_xsrs;

                        if (rsXsCheck.Fields["struc"].Value != System.DBNull.Value)
                        {
                            xs_struc = (string)rsXsCheck.Fields["struc"].Value;
                        }

                        if (rsXsCheck.Fields["effstal"].Value != System.DBNull.Value)
                        {
                            xs_effstal = (float)rsXsCheck.Fields["effstal"].Value;
                        }

                        if (rsXsCheck.Fields["effstar"].Value != System.DBNull.Value)
                        {
                            xs_effstar = (float)rsXsCheck.Fields["effstar"].Value;
                        }

                        if (rsXsCheck.Fields["TOPWIDACT"].Value != System.DBNull.Value)
                        {
                            xs_TOPWIDACT = (float)rsXsCheck.Fields["TOPWIDACT"].Value;
                        }

                        if (rsXsCheck.Fields["Top_W_Act_Left"].Value != System.DBNull.Value)
                        {
                            xs_topWidActLeft = (float)rsXsCheck.Fields["Top_W_Act_Left"].Value;
                        }

                        if (rsXsCheck.Fields["Top_W_Act_Right"].Value != System.DBNull.Value)
                        {
                            xs_topWidActRight = (float)rsXsCheck.Fields["Top_W_Act_Right"].Value;
                        }

                        if (rsXsCheck.Fields["Sta_WS_Lft"].Value != System.DBNull.Value)
                        {
                            xs_staWSLeft = (float)rsXsCheck.Fields["Sta_WS_Lft"].Value;
                        }

                        if (rsXsCheck.Fields["Sta_WS_Rgt"].Value != System.DBNull.Value)
                        {
                            xs_staWSRight = (float)rsXsCheck.Fields["Sta_WS_Rgt"].Value;
                        }

                        if (rsXsCheck.Fields["Top_W_Left"].Value != System.DBNull.Value)
                        {
                            xs_topWidLeft = (float)rsXsCheck.Fields["Top_W_Left"].Value;
                        }

                        if (rsXsCheck.Fields["Top_W_Right"].Value != System.DBNull.Value)
                        {
                            xs_topWidRight = (float)rsXsCheck.Fields["Top_W_Right"].Value;
                        }

                        if (rsXsCheck.Fields["wsel"].Value != System.DBNull.Value)
                        {
                            xs_wsel = (float)rsXsCheck.Fields["wsel"].Value;
                        }

                        if (rsXsCheck.Fields["critws"].Value != System.DBNull.Value)
                        {
                            xs_critws = (float)rsXsCheck.Fields["critws"].Value;
                        }


                        if (rsXsCheck.Fields["grrdStalst"].Value != System.DBNull.Value)
                        {
                            xs_grrdStalst = (float)rsXsCheck.Fields["grrdStalst"].Value;
                        }

                        if (rsXsCheck.Fields["grrdElvlst"].Value != System.DBNull.Value)
                        {
                            xs_grrdElvlst = (float)rsXsCheck.Fields["grrdElvlst"].Value;
                        }

                        if (rsXsCheck.Fields["grrdStaLast"].Value != System.DBNull.Value)
                        {
                            xs_grrdStaLast = (float)rsXsCheck.Fields["grrdStaLast"].Value;
                        }

                        if (rsXsCheck.Fields["grrdElvLast"].Value != System.DBNull.Value)
                        {
                            xs_grrdElvLast = (float)rsXsCheck.Fields["grrdElvLast"].Value;
                        }


                        if (rsXsCheck.Fields["grStalst"].Value != System.DBNull.Value)
                        {
                            xs_grStalst = (float)rsXsCheck.Fields["grStalst"].Value;
                        }

                        if (rsXsCheck.Fields["grElvlst"].Value != System.DBNull.Value)
                        {
                            xs_grElvlst = (float)rsXsCheck.Fields["grElvlst"].Value;
                        }

                        if (rsXsCheck.Fields["grStaLast"].Value != System.DBNull.Value)
                        {
                            xs_grStaLast = (float)rsXsCheck.Fields["grStaLast"].Value;
                        }

                        if (rsXsCheck.Fields["grElvLast"].Value != System.DBNull.Value)
                        {
                            xs_grElvLast = (float)rsXsCheck.Fields["grElvLast"].Value;
                        }

                        if (rsXsCheck.Fields["qtotal"].Value != System.DBNull.Value)
                        {
                            xs_Qtotal = (float)rsXsCheck.Fields["qtotal"].Value;
                        }

                        if (rsXsCheck.Fields["rlenlob"].Value != System.DBNull.Value)
                        {
                            xs_rlenlob = (float)rsXsCheck.Fields["rlenlob"].Value;
                        }

                        if (rsXsCheck.Fields["rlenchl"].Value != System.DBNull.Value)
                        {
                            xs_rlenchl = (float)rsXsCheck.Fields["rlenchl"].Value;
                        }

                        if (rsXsCheck.Fields["rlenrob"].Value != System.DBNull.Value)
                        {
                            xs_rlenrob = (float)rsXsCheck.Fields["rlenrob"].Value;
                        }

                        if (rsXsCheck.Fields["opt_Block"].Value != System.DBNull.Value)
                        {
                            xs_opt_Block = (string)rsXsCheck.Fields["opt_Block"].Value;
                        }

                        if (rsXsCheck.Fields["convRatio"].Value != System.DBNull.Value)
                        {
                            xs_convRatio = (float)rsXsCheck.Fields["convRatio"].Value;
                        }

                        if (rsXsCheck.Fields["velhead"].Value != System.DBNull.Value)
                        {
                            xs_VelHead = (float)rsXsCheck.Fields["velhead"].Value;
                        }

                        if (rsXsCheck.Fields["maxchldepth"].Value != System.DBNull.Value)
                        {
                            xs_maxchldepth = (float)rsXsCheck.Fields["maxchldepth"].Value;
                        }

                        if (rsXsCheck.Fields["ineffopt"].Value != System.DBNull.Value)
                        {
                            xs_ineffopt = System.Convert.ToInt32(rsXsCheck.Fields["ineffopt"].Value);
                        }

                        if (rsXsCheck.Fields["qlob"].Value != System.DBNull.Value)
                        {
                            xs_qlob = (float)rsXsCheck.Fields["qlob"].Value;
                        }

                        if (rsXsCheck.Fields["qrob"].Value != System.DBNull.Value)
                        {
                            xs_qrob = (float)rsXsCheck.Fields["qrob"].Value;
                        }

                        if (rsXsCheck.Fields["ineffstal"].Value != System.DBNull.Value)
                        {
                            xs_ineffstal = (float)rsXsCheck.Fields["ineffstal"].Value;
                        }

                        if (rsXsCheck.Fields["ineffelvl"].Value != System.DBNull.Value)
                        {
                            xs_ineffelvl = (float)rsXsCheck.Fields["ineffelvl"].Value;
                        }

                        if (rsXsCheck.Fields["ineffstar"].Value != System.DBNull.Value)
                        {
                            xs_ineffstar = (float)rsXsCheck.Fields["ineffstar"].Value;
                        }

                        if (rsXsCheck.Fields["ineffelvr"].Value != System.DBNull.Value)
                        {
                            xs_ineffelvr = (float)rsXsCheck.Fields["ineffelvr"].Value;
                        }

                        if (rsXsCheck.Fields["bankstal"].Value != System.DBNull.Value)
                        {
                            xs_bankstal = (float)rsXsCheck.Fields["bankstal"].Value;
                        }

                        if (rsXsCheck.Fields["bankstar"].Value != System.DBNull.Value)
                        {
                            xs_bankstar = (float)rsXsCheck.Fields["bankstar"].Value;
                        }

                        if (rsXsCheck.Fields["egslope"].Value != System.DBNull.Value)
                        {
                            xs_egslope = (float)rsXsCheck.Fields["egslope"].Value;
                        }

                        if (rsXsCheck.Fields["nchl"].Value != System.DBNull.Value)
                        {
                            xs_nchl = (float)rsXsCheck.Fields["nchl"].Value;
                        }

                        if (rsXsCheck.Fields["nchl"].Value != System.DBNull.Value)
                        {
                            xs_nchl = (float)rsXsCheck.Fields["nchl"].Value;
                        }

                        if (rsXsCheck.Fields["elev_levee_L"].Value != System.DBNull.Value)
                        {
                            xs_elev_levee_l = (float)rsXsCheck.Fields["elev_levee_L"].Value;
                        }

                        if (rsXsCheck.Fields["elev_levee_R"].Value != System.DBNull.Value)
                        {
                            xs_elev_levee_r = (float)rsXsCheck.Fields["elev_levee_R"].Value;
                        }

                        if (rsXsCheck.Fields["sta_levee_L"].Value != System.DBNull.Value)
                        {
                            xs_sta_levee_l = (float)rsXsCheck.Fields["sta_levee_L"].Value;
                        }

                        if (rsXsCheck.Fields["sta_levee_R"].Value != System.DBNull.Value)
                        {
                            xs_sta_levee_r = (float)rsXsCheck.Fields["sta_levee_R"].Value;
                        }

                        if (rsXsCheck.Fields["centerSta"].Value != System.DBNull.Value)
                        {
                            xs_centerSta = (float)rsXsCheck.Fields["centerSta"].Value;
                        }

                        if (rsXsCheck.Fields["lob_elev"].Value != System.DBNull.Value)
                        {
                            xs_lobElev = (float)rsXsCheck.Fields["lob_elev"].Value;
                        }

                        if (rsXsCheck.Fields["ineffGrElevL"].Value != System.DBNull.Value)
                        {
                            xs_ineffGrElevL = (float)rsXsCheck.Fields["ineffGrElevL"].Value;
                        }


                        if (rsXsCheck.Fields["ineffGrElevR"].Value != System.DBNull.Value)
                        {
                            xs_ineffGrElevR = (float)rsXsCheck.Fields["ineffGrElevR"].Value;
                        }

                        if (rsXsCheck.Fields["ineffNumLeft"].Value != System.DBNull.Value)
                        {
                            xs_ineffNumLeft = System.Convert.ToInt32(rsXsCheck.Fields["ineffNumLeft"].Value);
                        }

                        if (rsXsCheck.Fields["ineffNumRight"].Value != System.DBNull.Value)
                        {
                            xs_ineffNumRight = System.Convert.ToInt32(rsXsCheck.Fields["ineffNumRight"].Value);
                        }

                        if (rsXsCheck.Fields["leveeElvGrL"].Value != System.DBNull.Value)
                        {
                            leveeElvGrL = (float)rsXsCheck.Fields["leveeElvGrL"].Value;
                        }


                        if (rsXsCheck.Fields["leveeElvGrR"].Value != System.DBNull.Value)
                        {
                            leveeElvGrR = (float)rsXsCheck.Fields["leveeElvGrR"].Value;
                        }

                        // DL: the left overbank width from water edge (bank minus water-surface
                        // station minus left top width) matches the one from the effective limit,
                        // after rounding, and both exceed 25. For example bank 500, water station
                        // 100 and top width 300 give 100 on both sides, so DL is set, provided the
                        // left active top width and the left ineffective station were read.
                        if (Math.Round((double)(xs_bankstal - xs_staWSLeft - xs_topWidLeft), 0) == Math.Round((double)(xs_bankstal - xs_effstal - xs_topWidActLeft), 0) && (xs_bankstal - xs_staWSLeft - xs_topWidLeft) > 25 && (xs_bankstal - xs_effstal - xs_topWidActLeft) > 25 && xs_topWidActLeft != -9999 && xs_ineffstal != -9999)
                        {
                            lidOption = "DL";
                        }

                        // DR mirrors DL on the right: (water station − bank − right top width)
                        // against (effective station − bank − right active top width). Both must
                        // round to the same value and exceed 25.
                        if (Math.Round((double)(xs_staWSRight - xs_bankstar - xs_topWidRight), 0) == Math.Round((double)(xs_effstar - xs_bankstar - xs_topWidActRight), 0) && (xs_staWSRight - xs_bankstar - xs_topWidRight) > 25 && (xs_effstar - xs_bankstar - xs_topWidActRight) > 25 && xs_topWidActRight != -9999 && xs_ineffstar != -9999)
                        {
                            if (lidOption != "")
                            {
                                lidOption = lidOption + ",DR";
                            }
                            else
                            {
                                lidOption = "DR";
                            }
                        }

                        // EL and ER are added when the water surface is above the ground elevation
                        // at the first or last station. They are appended comma-separated after
                        // any D codes, so a row may read "DL,EL,ER".
                        if (xs_wsel > xs_grrdElvlst)
                        {
                            if (lidOption != "")
                            {
                                lidOption = lidOption + ",EL";
                            }
                            else
                            {
                                lidOption = "EL";
                            }
                        }

                        if (xs_wsel > xs_grrdElvLast)
                        {
                            if (lidOption != "")
                            {
                                lidOption = lidOption + ",ER";
                            }
                            else
                            {
                                lidOption = "ER";
                            }
                        }

                        // C marks a row whose water surface equals critical depth exactly. It is a
                        // float equality, so both values must have been stored identically.
                        if (xs_wsel == xs_critws)
                        {
                            if (lidOption != "")
                            {
                                lidOption = lidOption + ",C";
                            }
                            else
                            {
                                lidOption = "C";
                            }
                        }

                        // Counts blocks on each side of the centre station. A block whose left
                        // station is at or left of centre counts left, and one whose right station
                        // is at or right of centre counts right. A block from 80 to 120 with
                        // centre 100 counts on both sides and yields "BL,BR".
                        int blockOptLeft = 0;
                        int blockOptRight = 0;
                        if (blockOptNames.Count > 0)
                        {
                            foreach (blockOptClass blockItem in blockOptNames)
                            {
                                if (blockItem.river == xs_riv && blockItem.reach == xs_reach && blockItem.rs == xs_xsrs)
                                {
                                    if (blockItem.stal <= xs_centerSta)
                                    {
                                        blockOptLeft = blockOptLeft + 1;
                                    }

                                    if (blockItem.star >= xs_centerSta)
                                    {
                                        blockOptRight = blockOptRight + 1;
                                    }
                                }
                            }
                        }

                        // One block on a side adds BL or BR and several add MBL or MBR. Letters
                        // are appended in the fixed order D, E, C, B, I, so the resulting string
                        // is deterministic for a given row.
                        if (blockOptLeft == 1)
                        {
                            if (lidOption == "")
                            {
                                lidOption = lidOption + "BL";
                            }
                            else
                            {
                                lidOption = lidOption + ",BL";
                            }
                        }

                        if (blockOptLeft > 1 && blockOptLeft != 1)
                        {
                            if (lidOption == "")
                            {
                                lidOption = lidOption + "MBL";
                            }
                            else
                            {
                                lidOption = lidOption + ",MBL";
                            }
                        }

                        if (blockOptRight == 1)
                        {
                            if (lidOption == "")
                            {
                                lidOption = lidOption + "BR";
                            }
                            else
                            {
                                lidOption = lidOption + ",BR";
                            }
                        }

                        if (blockOptRight > 1 && blockOptRight != 1)
                        {
                            if (lidOption == "")
                            {
                                lidOption = lidOption + "MBR";
                            }
                            else
                            {
                                lidOption = lidOption + ",MBR";
                            }
                        }



                        // The counts of ineffective areas per side come from ineffNumLeft and
                        // ineffNumRight. One adds IL or IR and more than one adds MIL or MIR, for
                        // example "EL,IL,MIR".
                        if (xs_ineffNumLeft == 1)
                        {
                            if (lidOption == "")
                            {
                                lidOption = lidOption + "IL";
                            }
                            else
                            {
                                lidOption = lidOption + ",IL";
                            }
                        }

                        if (xs_ineffNumLeft > 1 && xs_ineffNumLeft != 1)
                        {
                            if (lidOption == "")
                            {
                                lidOption = lidOption + "MIL";
                            }
                            else
                            {
                                lidOption = lidOption + ",MIL";
                            }
                        }

                        if (xs_ineffNumRight == 1)
                        {
                            if (lidOption == "")
                            {
                                lidOption = lidOption + "IR";
                            }
                            else
                            {
                                lidOption = lidOption + ",IR";
                            }
                        }

                        if (xs_ineffNumRight > 1 && xs_ineffNumRight != 1)
                        {
                            if (lidOption == "")
                            {
                                lidOption = lidOption + "MIR";
                            }
                            else
                            {
                                lidOption = lidOption + ",MIR";
                            }
                        }

                        // The flow code is written to the current row's type column. With
                        // batch-optimistic locking the change stays in the recordset until
                        // UpdateBatch sends the current record, so it must follow the assignment.
                        rsXsCheck.Fields["type"].Value = lidOption;
                        rsXsCheck.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);



                        // A lateral weir whose river station lies between the previous row's rs
                        // and this row's, on the same river and reach, gets its own summary row
                        // before this section's row. With previous rs 1200 and current 1000, a
                        // weir at 1100 is listed.
                        if (lateralWeirNames.Count > 0)
                        {
                            foreach (lateralWeirClass weirItem in lateralWeirNames)
                            {
                                if (prevRiver == weirItem.river && xs_riv == weirItem.river && prevReach == weirItem.reach & xs_reach == weirItem.reach && prevRs >= weirItem.RiverStation && xs_xsrs <= weirItem.RiverStation)
                                {
                                    reportMessage = reportMessage + "<tr>";


                                    if (prevRiver != xs_riv)
                                    {
                                        reportMessage = reportMessage + "<td class='sum'>" + xs_riv + "</td>";
                                        reportMessage = reportMessage + "<td class='sum'>" + xs_reach + "</td>";
                                    }
                                    else
                                    {
                                        reportMessage = reportMessage + "<td class='sum'>" + "&nbsp" + "</td>";

                                        if (prevReach != xs_reach)
                                        {
                                            reportMessage = reportMessage + "<td class='sum'>" + xs_reach + "</td>";
                                        }
                                        else
                                        {
                                            reportMessage = reportMessage + "<td class='sum'>" + "&nbsp" + "</td>";
                                        }
                                    }



                                    // The weir row fills the RS column with the weir station and
                                    // the Len Lob column with its weir type, and pads the other
                                    // five columns with &nbsp so the row has ten cells.
                                    reportMessage = reportMessage + "<td class='sum'>" + weirItem.station + "</td>";
                                    reportMessage = reportMessage + "<td class='sum'>" + "&nbsp" + "</td>";
                                    reportMessage = reportMessage + "<td class='sum'>" + weirItem.WeirType + "</td>";
                                    reportMessage = reportMessage + "<td class='sum'>" + "&nbsp" + "</td>";
                                    reportMessage = reportMessage + "<td class='sum'>" + "&nbsp" + "</td>";
                                    reportMessage = reportMessage + "<td class='sum'>" + "&nbsp" + "</td>";
                                    reportMessage = reportMessage + "<td class='sum'>" + "&nbsp" + "</td>";
                                    reportMessage = reportMessage + "<td class='sum'>" + "&nbsp" + "</td>";
                                    reportMessage = reportMessage + "</tr>";
                                }
                            }
                        }

                        // XS DF 01L/01R are reported when the row has an ineffective-area option
                        // and the flow code gained DL or DR above. Substring matching is enough
                        // here because no other letter group in the code contains "DL" or "DR".
                        if (xs_ineffopt != -9999 && lidOption.Contains("DL"))
                        {
                            messageId = "XS DF 01L";
                            largeMessage = getMessage(allMessages, messageId);
                            largeMessage = largeMessage.Replace("$assignedname$", lowestFrequency);
                            message = largeMessage;
                            updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                        }

                        if (xs_ineffopt != -9999 && lidOption.Contains("DR"))
                        {
                            messageId = "XS DF 01R";
                            largeMessage = getMessage(allMessages, messageId);
                            largeMessage = largeMessage.Replace("$assignedname$", lowestFrequency);
                            message = largeMessage;
                            updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                        }

                        // A new section (tempID differs from the last row) without a structure
                        // shows &nbsp in the Struc column; with a structure it shows the struc
                        // text. A repeated section always shows struc. River and reach are printed
                        // only when they change from the previous row.
                        if (oldTempID != tempID)
                        {
                            if (xs_struc == "")
                            {
                                reportMessage = reportMessage + "<tr>";
                                if (prevRiver != xs_riv)
                                {
                                    reportMessage = reportMessage + "<td class='sum'>" + xs_riv + "</td>";
                                    reportMessage = reportMessage + "<td class='sum'>" + xs_reach + "</td>";
                                }
                                else
                                {
                                    reportMessage = reportMessage + "<td class='sum'>" + "&nbsp" + "</td>";

                                    if (prevReach != xs_reach)
                                    {
                                        reportMessage = reportMessage + "<td class='sum'>" + xs_reach + "</td>";
                                    }
                                    else
                                    {
                                        reportMessage = reportMessage + "<td class='sum'>" + "&nbsp" + "</td>";
                                    }
                                }
                                reportMessage = reportMessage + "<td class='sum'>" + xs_xsrs.ToString() + "</td>";
                                reportMessage = reportMessage + "<td class='sum'>" + "&nbsp" + "</td>";
                                reportMessage = reportMessage + "<td class='sum'>" + xs_rlenlob.ToString() + "</td>";
                                reportMessage = reportMessage + "<td class='sum'>" + xs_rlenchl.ToString() + "</td>";
                                reportMessage = reportMessage + "<td class='sum'>" + xs_rlenrob.ToString() + "</td>";
                                reportMessage = reportMessage + "<td class='sum'>" + xs_TOPWIDACT.ToString() + "</td>";
                                reportMessage = reportMessage + "<td class='sum'>" + xs_Qtotal.ToString() + "</td>";
                                if (lidOption != "")
                                {
                                    reportMessage = reportMessage + "<td class='sum'>" + lidOption + "</td>";
                                }
                                else
                                {
                                    reportMessage = reportMessage + "<td class='sum'>" + "&nbsp" + "</td>";
                                }
                                reportMessage = reportMessage + "</tr>";
                            }
                            else
                            {
                                reportMessage = reportMessage + "<tr>";
                                if (prevRiver != xs_riv)
                                {
                                    reportMessage = reportMessage + "<td class='sum'>" + xs_riv + "</td>";
                                    reportMessage = reportMessage + "<td class='sum'>" + xs_reach + "</td>";
                                }
                                else
                                {
                                    reportMessage = reportMessage + "<td class='sum'>" + "&nbsp" + "</td>";

                                    if (prevReach != xs_reach)
                                    {
                                        reportMessage = reportMessage + "<td class='sum'>" + xs_reach + "</td>";
                                    }
                                    else
                                    {
                                        reportMessage = reportMessage + "<td class='sum'>" + "&nbsp" + "</td>";
                                    }
                                }
                                reportMessage = reportMessage + "<td class='sum'>" + xs_xsrs.ToString() + "</td>";
                                reportMessage = reportMessage + "<td class='sum'>" + xs_struc + "</td>";
                                reportMessage = reportMessage + "<td class='sum'>" + xs_rlenlob.ToString() + "</td>";
                                reportMessage = reportMessage + "<td class='sum'>" + xs_rlenchl.ToString() + "</td>";
                                reportMessage = reportMessage + "<td class='sum'>" + xs_rlenrob.ToString() + "</td>";
                                reportMessage = reportMessage + "<td class='sum'>" + xs_TOPWIDACT.ToString() + "</td>";
                                reportMessage = reportMessage + "<td class='sum'>" + xs_Qtotal.ToString() + "</td>";
                                if (lidOption != "")
                                {
                                    reportMessage = reportMessage + "<td class='sum'>" + lidOption + "</td>";
                                }
                                else
                                {
                                    reportMessage = reportMessage + "<td class='sum'>" + "&nbsp" + "</td>";
                                }
                                reportMessage = reportMessage + "</tr>";
                            }
                        }
                        else
                        {
                            reportMessage = reportMessage + "<tr>";
                            if (prevRiver != xs_riv)
                            {
                                reportMessage = reportMessage + "<td class='sum'>" + xs_riv + "</td>";
                                reportMessage = reportMessage + "<td class='sum'>" + xs_reach + "</td>";
                            }
                            else
                            {
                                reportMessage = reportMessage + "<td class='sum'>" + "&nbsp" + "</td>";

                                if (prevReach != xs_reach)
                                {
                                    reportMessage = reportMessage + "<td class='sum'>" + xs_reach + "</td>";
                                }
                                else
                                {
                                    reportMessage = reportMessage + "<td class='sum'>" + "&nbsp" + "</td>";
                                }
                            }
                            reportMessage = reportMessage + "<td class='sum'>" + xs_xsrs.ToString() + "</td>";
                            reportMessage = reportMessage + "<td class='sum'>" + xs_struc + "</td>";
                            reportMessage = reportMessage + "<td class='sum'>" + xs_rlenlob.ToString() + "</td>";
                            reportMessage = reportMessage + "<td class='sum'>" + xs_rlenchl.ToString() + "</td>";
                            reportMessage = reportMessage + "<td class='sum'>" + xs_rlenrob.ToString() + "</td>";
                            reportMessage = reportMessage + "<td class='sum'>" + xs_TOPWIDACT.ToString() + "</td>";
                            reportMessage = reportMessage + "<td class='sum'>" + xs_Qtotal.ToString() + "</td>";
                            if (lidOption != "")
                            {
                                reportMessage = reportMessage + "<td class='sum'>" + lidOption + "</td>";
                            }
                            else
                            {
                                reportMessage = reportMessage + "<td class='sum'>" + "&nbsp" + "</td>";
                            }
                            reportMessage = reportMessage + "</tr>";
                        }

                        // Per-section ineffective areas, read in ascending left-station order. The
                        // full list feeds XS CD 01, and the left/right lists feed the obstruction
                        // and XS IF 03 checks.
                        blockOptLeft = 0;
                        blockOptRight = 0;
                        ineffClass tmpIneffClass;
                        System.Collections.ArrayList ineffNames = new System.Collections.ArrayList();
                        System.Collections.ArrayList ineffLeftNames = new System.Collections.ArrayList();
                        System.Collections.ArrayList ineffRightNames = new System.Collections.ArrayList();
                        float ineffElev = -9999;
                        // Ordering by stal means the last entry of the left list is the area
                        // nearest the channel and the first entry of the right list is the nearest
                        // on the right. The XS IF 03 checks depend on that order.
                        sql = "Select * From ineff WHERE river='" + escapeSqlText(xs_riv) + "' And reach='" + escapeSqlText(xs_reach) + "' And rs=" + xs_xsrs + " Order By [stal]";
                        rsIneff.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                        if (!(rsIneff.EOF) & !(rsIneff.BOF))
                        {
                            rsIneff.MoveFirst();
                            while (!(rsIneff.EOF == true))
                            {
                                xs_ineffstal = (float)rsIneff.Fields["stal"].Value;
                                xs_ineffstar = (float)rsIneff.Fields["star"].Value;
                                ineffElev = (float)rsIneff.Fields["elevation"].Value;

                                tmpIneffClass = new ineffClass();
                                tmpIneffClass.stal = xs_ineffstal;
                                tmpIneffClass.star = xs_ineffstar;
                                tmpIneffClass.elev = ineffElev;
                                ineffNames.Add(tmpIneffClass);

                                // An area entirely left of centre (end at or before centre) goes
                                // to the left list, and one entirely right (start at or after
                                // centre) to the right list. With centre 100, an area from 20 to
                                // 60 is left, 140 to 200 is right, and 80 to 120 goes to neither
                                // list.
                                if (xs_ineffstar <= xs_centerSta)
                                {
                                    ineffLeftNames.Add(tmpIneffClass);
                                }

                                if (xs_ineffstal >= xs_centerSta)
                                {
                                    ineffRightNames.Add(tmpIneffClass);
                                }
                                rsIneff.MoveNext();
                            }
                        }
                        rsIneff.Close();

                        // Blocked-obstruction checks run only when some block exists. Blocks for
                        // this section are split by their right station: at or left of centre goes
                        // to the left list, at or right of centre to the right list. With centre
                        // 100, a block from 80 to 120 joins only the right list.
                        if (blockOptNames.Count > 0)
                        {
                            System.Collections.ArrayList lstblokOptLeft = new System.Collections.ArrayList();
                            System.Collections.ArrayList lstblokOptRight = new System.Collections.ArrayList();
                            Point2 aPt;
                            Point4 aBlockPt;
                            bool reacheOverLapFlag = false;
                            bool reacheOverLapFlagRight = false;
                            foreach (blockOptClass blockItem in blockOptNames)
                            {
                                if (blockItem.river == xs_riv && blockItem.reach == xs_reach && blockItem.rs == xs_xsrs)
                                {
                                    if (blockItem.star <= xs_centerSta)
                                    {
                                        aBlockPt = new Point4();
                                        aBlockPt.Value1 = blockItem.stal;
                                        aBlockPt.Value2 = blockItem.star;
                                        aBlockPt.Value3 = blockItem.elev;
                                        aBlockPt.Value4 = blockItem.grelev;
                                        lstblokOptLeft.Add(aBlockPt);
                                    }

                                    if (blockItem.star >= xs_centerSta)
                                    {
                                        aBlockPt = new Point4();
                                        aBlockPt.Value1 = blockItem.stal;
                                        aBlockPt.Value2 = blockItem.star;
                                        aBlockPt.Value3 = blockItem.elev;
                                        aBlockPt.Value4 = blockItem.grelev;
                                        lstblokOptRight.Add(aBlockPt);
                                    }
                                }
                            }


                            // Ground points are fetched only when this section has a block on at
                            // least one side, in ID order, as station/elevation pairs.
                            if (lstblokOptLeft.Count > 0 || lstblokOptRight.Count > 0)
                            {
                                System.Collections.ArrayList groundArray = new System.Collections.ArrayList();

                                float staVal = -9999;
                                float elevVal = -9999;
                                sql = "Select * From gr Where river='" + escapeSqlText(xs_riv) + "' And reach='" + escapeSqlText(xs_reach) + "' And rs=" + xs_xsrs + " Order By [ID]";
                                rsGround.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                                if (!(rsGround.EOF) & !(rsGround.BOF))
                                {
                                    rsGround.MoveFirst();
                                    while (!(rsGround.EOF == true))
                                    {
                                        staVal = (float)rsGround.Fields["station"].Value;
                                        elevVal = (float)rsGround.Fields["Elevation"].Value;

                                        aPt = new Point2();
                                        aPt.x = staVal;
                                        aPt.y = elevVal;
                                        groundArray.Add(aPt);
                                        rsGround.MoveNext();
                                    }
                                }
                                rsGround.Close();

                                // A single left block is tested only when it starts exactly at the
                                // first ground station. XS BO 01L fires if any ground point inside
                                // the block is lower than lob_elev.
                                if (lstblokOptLeft.Count == 1)
                                {
                                    reacheOverLapFlag = false;
                                    foreach (Point4 blockPt in lstblokOptLeft)
                                    {
                                        blockStaLeft = blockPt.Value1;
                                        blockStaRight = blockPt.Value2;

                                        if (blockStaLeft == xs_grStalst)
                                        {
                                            foreach (Point2 groundPt in groundArray)
                                            {
                                                staVal = groundPt.x;
                                                elevVal = groundPt.y;

                                                if (staVal >= blockStaLeft && staVal <= blockStaRight && elevVal < xs_lobElev)
                                                {
                                                    reacheOverLapFlag = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }



                                    if (reacheOverLapFlag)
                                    {

                                        messageId = "XS BO 01L";
                                        largeMessage = getMessage(allMessages, messageId);
                                        message = largeMessage;
                                        updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                                    }
                                }
                                else if (lstblokOptLeft.Count > 1)
                                {
                                    // With several left blocks, the first stage looks for any
                                    // ground point inside any block that lies below the water
                                    // surface. Only if one is found does the second stage compare
                                    // the blocks with the left ineffective areas.
                                    reacheOverLapFlag = false;
                                    foreach (Point4 blockPt in lstblokOptLeft)
                                    {
                                        blockStaLeft = blockPt.Value1;
                                        blockStaRight = blockPt.Value2;

                                        foreach (Point2 groundPt in groundArray)
                                        {
                                            staVal = groundPt.x;
                                            elevVal = groundPt.y;

                                            if (staVal >= blockStaLeft && staVal <= blockStaRight && elevVal < xs_wsel)
                                            {
                                                reacheOverLapFlag = true;
                                                break;
                                            }
                                        }
                                    }



                                    // Second stage: the flag is reset and set again only when a
                                    // block reaches outside an ineffective area, or that area's
                                    // elevation is below the water surface. If there are no left
                                    // ineffective areas the loop does not run and nothing is
                                    // reported.
                                    if (reacheOverLapFlag)
                                    {
                                        reacheOverLapFlag = false;
                                        foreach (ineffClass ineffItem in ineffLeftNames)
                                        {
                                            xs_ineffstal = ineffItem.stal;
                                            xs_ineffstar = ineffItem.star;
                                            ineffElev = ineffItem.elev;
                                            // An ineffective area end stored as -9999 is treated
                                            // as reaching the first or last ground station, so an
                                            // open-ended area covers the whole side.
                                            if (xs_ineffstal == -9999) { xs_ineffstal = xs_grStalst; }
                                            if (xs_ineffstar == -9999) { xs_ineffstar = xs_grStaLast; }
                                            foreach (Point4 blockPt in lstblokOptLeft)
                                            {
                                                blockStaLeft = blockPt.Value1;
                                                blockStaRight = blockPt.Value2;

                                                // A block starting before the area or ending after
                                                // it counts as not contained. For example, an area
                                                // from 0 to 150 with a block from 120 to 160 sets
                                                // the flag.
                                                if (blockStaLeft < xs_ineffstal || blockStaRight > xs_ineffstar)
                                                {
                                                    reacheOverLapFlag = true;
                                                    break;
                                                }

                                                if (ineffElev < xs_wsel) { reacheOverLapFlag = true; break; }
                                            }

                                            if (reacheOverLapFlag) { break; }
                                        }


                                        if (reacheOverLapFlag)
                                        {
                                            messageId = "XS BO 02L";
                                            largeMessage = getMessage(allMessages, messageId);
                                            message = largeMessage;
                                            updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                                        }
                                    }
                                }


                                // A single right block is tested only when it ends exactly at the
                                // last ground station. It uses the same lob_elev test as the left
                                // side and reports XS BO 01R.
                                if (lstblokOptRight.Count == 1)
                                {
                                    reacheOverLapFlagRight = false;
                                    foreach (Point4 blockPt in lstblokOptRight)
                                    {
                                        blockStaLeft = blockPt.Value1;
                                        blockStaRight = blockPt.Value2;

                                        if (blockStaRight == xs_grStaLast)
                                        {
                                            foreach (Point2 groundPt in groundArray)
                                            {
                                                staVal = groundPt.x;
                                                elevVal = groundPt.y;
                                                if (staVal >= blockStaLeft && staVal <= blockStaRight && elevVal < xs_lobElev)
                                                {
                                                    reacheOverLapFlagRight = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    if (reacheOverLapFlagRight)
                                    {
                                        messageId = "XS BO 01R";
                                        largeMessage = getMessage(allMessages, messageId);
                                        message = largeMessage;
                                        updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                                    }
                                }
                                else if (lstblokOptRight.Count > 1)
                                {
                                    // Multiple right blocks follow the same two-stage test as the
                                    // left side, against the right ineffective areas, and report
                                    // XS BO 02R.
                                    reacheOverLapFlagRight = false;
                                    foreach (Point4 blockPt in lstblokOptRight)
                                    {
                                        blockStaLeft = blockPt.Value1;
                                        blockStaRight = blockPt.Value2;

                                        foreach (Point2 groundPt in groundArray)
                                        {
                                            staVal = groundPt.x;
                                            elevVal = groundPt.y;

                                            if (staVal >= blockStaLeft && staVal <= blockStaRight && elevVal < xs_wsel)
                                            {
                                                reacheOverLapFlagRight = true;
                                                break;
                                            }
                                        }
                                    }



                                    if (reacheOverLapFlagRight)
                                    {
                                        reacheOverLapFlagRight = false;
                                        foreach (ineffClass ineffItem in ineffRightNames)
                                        {
                                            xs_ineffstal = ineffItem.stal;
                                            xs_ineffstar = ineffItem.star;
                                            ineffElev = ineffItem.elev;

                                            if (xs_ineffstal == -9999) { xs_ineffstal = xs_grStalst; }
                                            if (xs_ineffstar == -9999) { xs_ineffstar = xs_grStaLast; }
                                            foreach (Point4 blockPt in lstblokOptRight)
                                            {
                                                blockStaLeft = blockPt.Value1;
                                                blockStaRight = blockPt.Value2;

                                                if (blockStaLeft < xs_ineffstal || blockStaRight > xs_ineffstar)
                                                { reacheOverLapFlagRight = true; break; }

                                                if (ineffElev < xs_wsel) { reacheOverLapFlagRight = true; break; }
                                            }

                                            if (reacheOverLapFlagRight) { break; }
                                        }

                                        if (reacheOverLapFlagRight)
                                        {
                                            messageId = "XS BO 02R";
                                            largeMessage = getMessage(allMessages, messageId);
                                            message = largeMessage;
                                            updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                                        }
                                    }
                                }
                            }
                        }

                        //XS DT 01
                        if (xs_rlenlob != -9999 && xs_rlenchl != -9999 && xs_rlenrob != -9999 && (xs_rlenlob - xs_rlenchl) > 25 && (xs_rlenrob - xs_rlenchl) > 25 && xs_struc == "")
                        {
                            // XS DT 01 is reached for a plain section when both overbank reach
                            // lengths exceed the channel length by more than 25. For example, lob
                            // 400, chl 350 and rob 380 give differences 50 and 30, so it fires.
                            messageId = "XS DT 01";
                            largeMessage = getMessage(allMessages, messageId);
                            largeMessage = largeMessage.Replace("$lob$", xs_rlenlob.ToString());
                            largeMessage = largeMessage.Replace("$chl$", xs_rlenchl.ToString());
                            largeMessage = largeMessage.Replace("$rob$", xs_rlenrob.ToString());
                            message = largeMessage;
                            updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                        }

                        //XS DT 02R
                        if (xs_rlenrob != -9999 && xs_rlenchl != -9999 && (xs_rlenrob / xs_rlenchl) > 2)
                        {
                            // XS DT 02R is reached when the right overbank length is more than
                            // twice the channel length: 900 against 400 gives 2.25. It also
                            // applies to structure rows. A zero channel length with a positive
                            // overbank gives positive infinity, which passes the test.
                            messageId = "XS DT 02R";
                            largeMessage = getMessage(allMessages, messageId);
                            largeMessage = largeMessage.Replace("$rob$", xs_rlenrob.ToString());
                            largeMessage = largeMessage.Replace("$chl$", xs_rlenchl.ToString());
                            message = largeMessage;
                            updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                        }

                        //XS DT 02L
                        if (xs_rlenlob != -9999 && xs_rlenchl != -9999 && (xs_rlenlob / xs_rlenchl) > 2)
                        {
                            // XS DT 02L is the same ratio test for the left overbank; 700 against
                            // 400 gives 1.75 and is not reported.
                            messageId = "XS DT 02L";
                            largeMessage = getMessage(allMessages, messageId);
                            largeMessage = largeMessage.Replace("$lob$", xs_rlenlob.ToString());
                            largeMessage = largeMessage.Replace("$chl$", xs_rlenchl.ToString());
                            message = largeMessage;
                            updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                        }

                        // XS IF 02L and 02R are reported when a side has more than one ineffective
                        // area, matching the MIL and MIR flow-code letters.
                        if (xs_ineffNumLeft > 1)
                        {
                            messageId = "XS IF 02L";
                            largeMessage = getMessage(allMessages, messageId);
                            message = largeMessage;
                            updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                        }

                        if (xs_ineffNumRight > 1)
                        {
                            messageId = "XS IF 02R";
                            largeMessage = getMessage(allMessages, messageId);
                            message = largeMessage;
                            updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                        }

                        // XS IF 03L takes the end station of the innermost left area, or its start
                        // when the end is unset. It fires when the left bank is left of that
                        // station, i.e. the area reaches past the bank. With bank 400 and area end
                        // 450 it fires.
                        if (ineffLeftNames.Count > 0)
                        {
                            float xs_stal = -9999;
                            tmpIneffClass = (ineffClass)ineffLeftNames[ineffLeftNames.Count - 1];
                            if (tmpIneffClass.star != -9999)
                            {
                                xs_stal = tmpIneffClass.star;
                            }
                            else if (tmpIneffClass.stal != -9999)
                            {
                                xs_stal = tmpIneffClass.stal;
                            }
                            if (xs_bankstal < xs_stal && xs_stal != -9999)
                            {
                                messageId = "XS IF 03L";
                                largeMessage = getMessage(allMessages, messageId);
                                largeMessage = largeMessage.Replace("$ineffstal$", xs_stal.ToString());
                                largeMessage = largeMessage.Replace("$bankstal$", xs_bankstal.ToString());
                                message = largeMessage;
                                updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                            }
                        }

                        // XS IF 03R uses the start station of the innermost right area, or its end
                        // when the start is unset. It fires when the right bank lies beyond it,
                        // for example bank 600 and area start 550.
                        if (ineffRightNames.Count > 0)
                        {
                            float xs_star = -9999;
                            tmpIneffClass = (ineffClass)ineffRightNames[0];

                            if (tmpIneffClass.stal != -9999)
                            {
                                xs_star = tmpIneffClass.stal;
                            }
                            else if (tmpIneffClass.star != -9999)
                            {
                                xs_star = tmpIneffClass.star;
                            }
                            if (xs_bankstar > xs_star && xs_star != -9999)
                            {
                                messageId = "XS IF 03R";
                                largeMessage = getMessage(allMessages, messageId);
                                largeMessage = largeMessage.Replace("$ineffstar$", xs_star.ToString());
                                largeMessage = largeMessage.Replace("$bankstar$", xs_bankstar.ToString());
                                message = largeMessage;
                                updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                            }
                        }

                        // XS EC 01L/01R apply to plain sections where the flow code has EL or ER
                        // and the effective limit equals the first or last ground station. The
                        // message shows the water surface and that ground elevation.
                        if (lidOption.Contains("EL") && xs_struc == "" && xs_effstal == xs_grrdStalst)
                        {
                            messageId = "XS EC 01L";
                            largeMessage = getMessage(allMessages, messageId);
                            largeMessage = largeMessage.Replace("$assignedname$", lowestFrequency);
                            largeMessage = largeMessage.Replace("$wsel$", xs_wsel.ToString());
                            largeMessage = largeMessage.Replace("$grelv$", xs_grrdElvlst.ToString());
                            message = largeMessage;
                            updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                        }



                        if (lidOption.Contains("ER") && xs_struc == "" && xs_effstar == xs_grrdStaLast)
                        {
                            messageId = "XS EC 01R";
                            largeMessage = getMessage(allMessages, messageId);
                            largeMessage = largeMessage.Replace("$assignedname$", lowestFrequency);
                            largeMessage = largeMessage.Replace("$wsel$", xs_wsel.ToString());
                            largeMessage = largeMessage.Replace("$grelv$", xs_grrdElvLast.ToString());
                            message = largeMessage;
                            updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                        }

                        // The bridge variants (-UP and -DN rows) compare the effective limits with
                        // grStalst and grStaLast instead of grrdStalst and grrdStaLast. They
                        // report the grElv ends instead of the grrdElv ends.
                        if (lidOption.Contains("EL") && xs_struc.Contains("-UP") && xs_effstal == xs_grStalst)
                        {
                            messageId = "XS EC 01BUL";
                            largeMessage = getMessage(allMessages, messageId);
                            largeMessage = largeMessage.Replace("$assignedname$", lowestFrequency);
                            largeMessage = largeMessage.Replace("$wsel$", xs_wsel.ToString());

                            largeMessage = largeMessage.Replace("$grelv$", xs_grElvlst.ToString());
                            message = largeMessage;
                            updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                        }

                        if (lidOption.Contains("ER") && xs_struc.Contains("-UP") && xs_effstar == xs_grStaLast)
                        {
                            messageId = "XS EC 01BUR";
                            largeMessage = getMessage(allMessages, messageId);
                            largeMessage = largeMessage.Replace("$assignedname$", lowestFrequency);
                            largeMessage = largeMessage.Replace("$wsel$", xs_wsel.ToString());
                            largeMessage = largeMessage.Replace("$grelv$", xs_grElvLast.ToString());
                            message = largeMessage;
                            updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                        }

                        if (lidOption.Contains("EL") && xs_struc.Contains("-DN") && xs_effstal == xs_grStalst)
                        {
                            messageId = "XS EC 01BDL";
                            largeMessage = getMessage(allMessages, messageId);
                            largeMessage = largeMessage.Replace("$assignedname$", lowestFrequency);
                            largeMessage = largeMessage.Replace("$wsel$", xs_wsel.ToString());
                            largeMessage = largeMessage.Replace("$grelv$", xs_grElvlst.ToString());
                            message = largeMessage;
                            updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                        }

                        if (lidOption.Contains("ER") && xs_struc.Contains("-DN") && xs_effstar == xs_grStaLast)
                        {
                            messageId = "XS EC 01BDR";
                            largeMessage = getMessage(allMessages, messageId);
                            largeMessage = largeMessage.Replace("$assignedname$", lowestFrequency);
                            largeMessage = largeMessage.Replace("$wsel$", xs_wsel.ToString());
                            largeMessage = largeMessage.Replace("$grelv$", xs_grElvLast.ToString());
                            message = largeMessage;
                            updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                        }

                        // XS CD 01 checks a plain section at critical depth that has an
                        // ineffective-area option. It fires when any of the section's ineffective
                        // areas has an elevation at or above the water surface.
                        if (xs_wsel == xs_critws && xs_ineffopt != -9999 && xs_struc == "")
                        {
                            flag = false;
                            foreach (ineffClass inf in ineffNames)
                            {
                                ineffElev = inf.elev;
                                if (ineffElev >= xs_wsel) { flag = true; break; }
                            }

                            if (flag)
                            {
                                messageId = "XS CD 01";
                                largeMessage = getMessage(allMessages, messageId);
                                largeMessage = largeMessage.Replace("$assignedname$", lowestFrequency);
                                message = largeMessage;
                                updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                            }
                        }

                        // XS CD 02 flags a plain section with a critical water surface value whose
                        // channel roughness was read and is below 0.025, for example 0.020.
                        if (xs_critws != -9999 && xs_nchl < 0.025 && xs_struc == "" && xs_nchl != -9999)
                        {
                            messageId = "XS CD 02";
                            largeMessage = getMessage(allMessages, messageId);
                            largeMessage = largeMessage.Replace("$assignedname$", lowestFrequency);
                            message = largeMessage;
                            updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                        }
                        //xs_rlenchl
                        if (xs_rlenchl > 500)
                        {
                            // The flag persists for the rest of the run, so one long reach
                            // anywhere at this frequency is enough for the closing XS FS 01 check.
                            critFlowFlag = true;
                        }
                        //xs_Qtotal

                        if (xs_qTotalMinusOne != -9999 && xs_Qtotal != -9999 && xs_Qtotal != xs_qTotalMinusOne)
                        {
                            // Only rows where both discharges were read count, so a missing
                            // discharge neither sets nor clears the flag.
                            allQTotalIsTheSame = false;
                        }

                        // XS LV 04L/04R fire when a levee is defined on that side and its
                        // elevation is below the water surface. For example levee 101.0 with wsel
                        // 102.0 fires.
                        if (xs_sta_levee_l != -9999 && xs_elev_levee_l < xs_wsel)
                        {

                            messageId = "XS LV 04L";
                            largeMessage = getMessage(allMessages, messageId);
                            largeMessage = largeMessage.Replace("$assignedname$", lowestFrequency);
                            largeMessage = largeMessage.Replace("$wselev$", xs_wsel.ToString());
                            largeMessage = largeMessage.Replace("$leveel$", xs_elev_levee_l.ToString());
                            message = largeMessage;
                            updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                        }

                        if (xs_sta_levee_r != -9999 && xs_elev_levee_r < xs_wsel)
                        {



                            messageId = "XS LV 04R";
                            largeMessage = getMessage(allMessages, messageId);
                            largeMessage = largeMessage.Replace("$assignedname$", lowestFrequency);
                            largeMessage = largeMessage.Replace("$wselev$", xs_wsel.ToString());
                            largeMessage = largeMessage.Replace("$leveer$", xs_elev_levee_r.ToString());
                            message = largeMessage;
                            updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                        }

                        // Reset per row, so the XS LV 05 messages never show a value left from a
                        // previous section.
                        wselMin = -9999;
                        frequencyMin = "";

                        // The XS LV 05 checks run only when this row's discharge equals the
                        // previous row's. On the first row the previous value is -9999, so they
                        // run there only if this discharge is also unset.
                        if (xs_qTotalMinusOne == xs_Qtotal)
                        {
                            if (xs_sta_levee_l != -9999)
                            {
                                wselMin = -9999;

                                // Searches every frequency at this section (no frequency filter)
                                // for water surfaces above the left levee ground elevation.
                                // Ordering by wsel makes the first row the lowest such surface,
                                // and its frequency is reported as the minimum.
                                sql = "Select * From xs Where river='" + escapeSqlText(xs_riv) + "' And reach='" + escapeSqlText(xs_reach) + "' And rs=" + xs_xsrs + " And wsel>" + leveeElvGrL + " Order By wsel";
                                rsXs.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                                if (!(rsXs.EOF) & !(rsXs.BOF))
                                {
                                    rsXs.MoveFirst();
                                    if (rsXs.Fields["wsel"].Value != System.DBNull.Value)
                                    {
                                        wselMin = (float)rsXs.Fields["wsel"].Value;
                                    }
                                    frequencyMin = (string)rsXs.Fields["frequency"].Value;
                                }
                                rsXs.Close();

                                // XS LV 05L fires when such a surface exists, the left levee is
                                // above the current water surface, and the levee ground elevation
                                // is below that minimum. For example ground 95.0, levee 104.0,
                                // current wsel 103.0 and minimum 96.5 fires.
                                if (wselMin != -9999 && xs_elev_levee_l > xs_wsel && leveeElvGrL < wselMin)
                                {



                                    messageId = "XS LV 05L";
                                    largeMessage = getMessage(allMessages, messageId);
                                    largeMessage = largeMessage.Replace("$assignednameMin$", frequencyMin);
                                    largeMessage = largeMessage.Replace("$assignednameMax$", lowestFrequency);
                                    largeMessage = largeMessage.Replace("$wselMax$", xs_wsel.ToString());
                                    largeMessage = largeMessage.Replace("$wselMin$", wselMin.ToString());
                                    largeMessage = largeMessage.Replace("$grelv$", leveeElvGrL.ToString());
                                    largeMessage = largeMessage.Replace("$leveeelvl$", xs_elev_levee_l.ToString());
                                    message = largeMessage;
                                    updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                                }
                            }

                            if (xs_sta_levee_r != -9999)
                            {
                                wselMin = -9999;

                                // Same lookup for the right levee, using leveeElvGrR.
                                sql = "Select * From xs Where river='" + escapeSqlText(xs_riv) + "' And reach='" + escapeSqlText(xs_reach) + "' And rs=" + xs_xsrs + " And wsel>" + leveeElvGrR + " Order By wsel";
                                rsXs.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                                if (!(rsXs.EOF) & !(rsXs.BOF))
                                {
                                    rsXs.MoveFirst();
                                    if (rsXs.Fields["wsel"].Value != System.DBNull.Value)
                                    {
                                        wselMin = (float)rsXs.Fields["wsel"].Value;
                                    }
                                    frequencyMin = (string)rsXs.Fields["frequency"].Value;
                                }
                                rsXs.Close();

                                if (wselMin != -9999 && xs_elev_levee_r > xs_wsel && leveeElvGrR < wselMin)
                                {




                                    messageId = "XS LV 05R";
                                    largeMessage = getMessage(allMessages, messageId);
                                    largeMessage = largeMessage.Replace("$assignednameMin$", frequencyMin);
                                    largeMessage = largeMessage.Replace("$assignednameMax$", lowestFrequency);
                                    largeMessage = largeMessage.Replace("$wselMax$", xs_wsel.ToString());
                                    largeMessage = largeMessage.Replace("$wselMin$", wselMin.ToString());
                                    largeMessage = largeMessage.Replace("$grelv$", leveeElvGrR.ToString());
                                    largeMessage = largeMessage.Replace("$leveeelvr$", xs_elev_levee_r.ToString());
                                    message = largeMessage;
                                    updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                                }
                            }
                        }



                        // Current values become the previous-row values for the next iteration.
                        // This must come after all checks so that every comparison within the row
                        // sees the true predecessor.
                        oldTempID = tempID;
                        prevRiver = xs_riv;
                        prevReach = xs_reach;
                        prevRs = xs_xsrs;
                        xs_secnoMinusOne = xs_secno;
                        xs_convRatioMinusOne = xs_convRatio;
                        xs_VelHeadMinusOne = xs_VelHead;
                        xs_topWidActMinusOne = xs_TOPWIDACT;
                        xs_maxchldepthMinusOne = xs_maxchldepth;
                        xs_rlenchlMinusOne = xs_rlenchl;
                        xs_qTotalMinusOne = xs_Qtotal;

                        rsXsCheck.MoveNext();
                    }
                }
                // Closes the main pass, finishes the table, and records it as one entry with empty
                // river, reach, rs, struc and message id.
                rsXsCheck.Close();
                reportMessage = reportMessage + "</table>";
                updateReportRecord(rsReport, missingValue, "", "", "", "", checkType, "", reportMessage);



                // XS FS 01 is a single run-wide finding. It names the river from the last row read
                // and the friction slope method name, which is empty for codes outside 1 to 6.
                if (critFlowFlag && fsmIndex != 1)
                {
                    messageId = "XS FS 01";
                    largeMessage = getMessage(allMessages, messageId);
                    largeMessage = largeMessage.Replace("$streamname$", xs_riv);
                    largeMessage = largeMessage.Replace("$frictionslopename$", fsmName.ToString());
                    message = largeMessage;
                    updateReportRecord(rsReport, missingValue, "", "", "", "", checkType, messageId, message);
                }

                // State for the frequencyNA pass. The previous-row keys and xs_secnoMinusOne are
                // reset. The other MinusOne values keep whatever the last row of the main pass
                // left.
                xs_dist = -9999;
                float dif = -9999;
                float xs_secnoOne = -9999;
                float xs_critwsMinusOne = -9999;
                float xs_wselMinusOne = -9999;
                prevRiver = "";
                prevReach = "";
                prevRs = -9999;
                xs_secnoMinusOne = -9999;
                // countLevee counts every levee side seen during the whole pass and is never reset
                // per row. Only the first levee side encountered is judged against the 3.5
                // threshold; every later one uses 3 or 4.
                int countLevee = 0;

                // Pass over the frequencyNA rows in ID order, for the cs-flag, levee freeboard and
                // neighbour comparison checks.
                sql = "Select * From xs Where [frequency]='" + escapeSqlText(frequencyNA) + "' Order By [ID]";
                rsXsCheck.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                if (!(rsXsCheck.EOF) & !(rsXsCheck.BOF))
                {
                    rsXsCheck.MoveFirst();
                    while (!(rsXsCheck.EOF == true))
                    {
                        // Per-row reset of the values this pass reads. xs_dist and dif are
                        // included so a row without a dist is treated as -9999.
                        xs_struc = "";
                        xs_effstal = -9999;
                        xs_effstar = -9999;
                        xs_TOPWIDACT = -9999;
                        xs_wsel = -9999;
                        xs_critws = -9999;
                        xs_grrdElvlst = -9999;
                        xs_grrdElvLast = -9999;
                        xs_Qtotal = -9999;
                        xs_rlenlob = -9999;
                        xs_rlenchl = -9999;
                        xs_rlenrob = -9999;
                        xs_opt_Block = "";
                        xs_ineffopt = -9999;
                        xs_qlob = -9999;
                        xs_qrob = -9999;
                        xs_ineffstal = -9999;
                        xs_ineffelvl = -9999;
                        xs_ineffstar = -9999;
                        xs_ineffelvr = -9999;
                        xs_bankstal = -9999;
                        xs_bankstar = -9999;
                        xs_egslope = -9999;

                        lidOption = "";
                        xs_nchl = -9999;
                        xs_elev_levee_l = -9999;
                        xs_elev_levee_r = -9999;
                        xs_sta_levee_l = -9999;
                        xs_sta_levee_r = -9999;
                        xs_dist = -9999;
                        dif = -9999;

                        leveeElvGrL = -9999;
                        leveeElvGrR = -9999;

                        xs_secnoOne = -9999;

                        xs_riv = (string)rsXsCheck.Fields["river"].Value;
                        xs_reach = (string)rsXsCheck.Fields["reach"].Value;
                        xs_xsrs = (float)rsXsCheck.Fields["rs"].Value;

                        if (rsXsCheck.Fields["struc"].Value != System.DBNull.Value)
                        {
                            xs_struc = (string)rsXsCheck.Fields["struc"].Value;
                        }

                        if (rsXsCheck.Fields["effstal"].Value != System.DBNull.Value)
                        {
                            xs_effstal = (float)rsXsCheck.Fields["effstal"].Value;
                        }

                        if (rsXsCheck.Fields["effstar"].Value != System.DBNull.Value)
                        {
                            xs_effstar = (float)rsXsCheck.Fields["effstar"].Value;
                        }

                        if (rsXsCheck.Fields["TOPWIDACT"].Value != System.DBNull.Value)
                        {
                            xs_TOPWIDACT = (float)rsXsCheck.Fields["TOPWIDACT"].Value;
                        }

                        if (rsXsCheck.Fields["wsel"].Value != System.DBNull.Value)
                        {
                            xs_wsel = (float)rsXsCheck.Fields["wsel"].Value;
                        }

                        if (rsXsCheck.Fields["critws"].Value != System.DBNull.Value)
                        {
                            xs_critws = (float)rsXsCheck.Fields["critws"].Value;
                        }

                        if (rsXsCheck.Fields["grrdElvlst"].Value != System.DBNull.Value)
                        {
                            xs_grrdElvlst = (float)rsXsCheck.Fields["grrdElvlst"].Value;
                        }

                        if (rsXsCheck.Fields["grrdElvLast"].Value != System.DBNull.Value)
                        {
                            xs_grrdElvLast = (float)rsXsCheck.Fields["grrdElvLast"].Value;
                        }

                        if (rsXsCheck.Fields["qtotal"].Value != System.DBNull.Value)
                        {
                            xs_Qtotal = (float)rsXsCheck.Fields["qtotal"].Value;
                        }

                        if (rsXsCheck.Fields["rlenlob"].Value != System.DBNull.Value)
                        {
                            xs_rlenlob = (float)rsXsCheck.Fields["rlenlob"].Value;
                        }

                        if (rsXsCheck.Fields["rlenchl"].Value != System.DBNull.Value)
                        {
                            xs_rlenchl = (float)rsXsCheck.Fields["rlenchl"].Value;
                        }

                        if (rsXsCheck.Fields["rlenrob"].Value != System.DBNull.Value)
                        {
                            xs_rlenrob = (float)rsXsCheck.Fields["rlenrob"].Value;
                        }

                        if (rsXsCheck.Fields["opt_Block"].Value != System.DBNull.Value)
                        {
                            xs_opt_Block = (string)rsXsCheck.Fields["opt_Block"].Value;
                        }

                        if (rsXsCheck.Fields["convRatio"].Value != System.DBNull.Value)
                        {
                            xs_convRatio = (float)rsXsCheck.Fields["convRatio"].Value;
                        }

                        if (rsXsCheck.Fields["velhead"].Value != System.DBNull.Value)
                        {
                            xs_VelHead = (float)rsXsCheck.Fields["velhead"].Value;
                        }

                        if (rsXsCheck.Fields["maxchldepth"].Value != System.DBNull.Value)
                        {
                            xs_maxchldepth = (float)rsXsCheck.Fields["maxchldepth"].Value;
                        }

                        if (rsXsCheck.Fields["ineffopt"].Value != System.DBNull.Value)
                        {
                            xs_ineffopt = System.Convert.ToInt32(rsXsCheck.Fields["ineffopt"].Value);
                        }

                        if (rsXsCheck.Fields["qlob"].Value != System.DBNull.Value)
                        {
                            xs_qlob = (float)rsXsCheck.Fields["qlob"].Value;
                        }

                        if (rsXsCheck.Fields["qrob"].Value != System.DBNull.Value)
                        {
                            xs_qrob = (float)rsXsCheck.Fields["qrob"].Value;
                        }

                        if (rsXsCheck.Fields["ineffstal"].Value != System.DBNull.Value)
                        {
                            xs_ineffstal = (float)rsXsCheck.Fields["ineffstal"].Value;
                        }

                        if (rsXsCheck.Fields["ineffelvl"].Value != System.DBNull.Value)
                        {
                            xs_ineffelvl = (float)rsXsCheck.Fields["ineffelvl"].Value;
                        }

                        if (rsXsCheck.Fields["ineffstar"].Value != System.DBNull.Value)
                        {
                            xs_ineffstar = (float)rsXsCheck.Fields["ineffstar"].Value;
                        }

                        if (rsXsCheck.Fields["ineffelvr"].Value != System.DBNull.Value)
                        {
                            xs_ineffelvr = (float)rsXsCheck.Fields["ineffelvr"].Value;
                        }

                        if (rsXsCheck.Fields["bankstal"].Value != System.DBNull.Value)
                        {
                            xs_bankstal = (float)rsXsCheck.Fields["bankstal"].Value;
                        }

                        if (rsXsCheck.Fields["bankstar"].Value != System.DBNull.Value)
                        {
                            xs_bankstar = (float)rsXsCheck.Fields["bankstar"].Value;
                        }

                        if (rsXsCheck.Fields["egslope"].Value != System.DBNull.Value)
                        {
                            xs_egslope = (float)rsXsCheck.Fields["egslope"].Value;
                        }

                        if (rsXsCheck.Fields["nchl"].Value != System.DBNull.Value)
                        {
                            xs_nchl = (float)rsXsCheck.Fields["nchl"].Value;
                        }

                        if (rsXsCheck.Fields["elev_levee_L"].Value != System.DBNull.Value)
                        {
                            xs_elev_levee_l = (float)rsXsCheck.Fields["elev_levee_L"].Value;
                        }

                        if (rsXsCheck.Fields["elev_levee_R"].Value != System.DBNull.Value)
                        {
                            xs_elev_levee_r = (float)rsXsCheck.Fields["elev_levee_R"].Value;
                        }

                        if (rsXsCheck.Fields["sta_levee_L"].Value != System.DBNull.Value)
                        {
                            xs_sta_levee_l = (float)rsXsCheck.Fields["sta_levee_L"].Value;
                        }

                        if (rsXsCheck.Fields["sta_levee_R"].Value != System.DBNull.Value)
                        {
                            xs_sta_levee_r = (float)rsXsCheck.Fields["sta_levee_R"].Value;
                        }

                        if (rsXsCheck.Fields["dist"].Value != System.DBNull.Value)
                        {
                            xs_dist = (float)rsXsCheck.Fields["dist"].Value;
                        }

                        if (rsXsCheck.Fields["leveeElvGrL"].Value != System.DBNull.Value)
                        {
                            leveeElvGrL = (float)rsXsCheck.Fields["leveeElvGrL"].Value;
                        }

                        if (rsXsCheck.Fields["leveeElvGrR"].Value != System.DBNull.Value)
                        {
                            leveeElvGrR = (float)rsXsCheck.Fields["leveeElvGrR"].Value;
                        }

                        if (rsXsCheck.Fields["critws"].Value != System.DBNull.Value)
                        {
                            xs_critws = (float)rsXsCheck.Fields["critws"].Value;
                        }

                        // xs_secnoOne keeps the raw secno_1 value separately from the mapped
                        // xs_secno, because the XS GD 01 gate below tests both.
                        if (rsXsCheck.Fields["secno_1"].Value != System.DBNull.Value)
                        {
                            xs_secnoOne = System.Convert.ToInt32(rsXsCheck.Fields["secno_1"].Value);
                        }

                        if (rsXsCheck.Fields["secno_1"].Value != System.DBNull.Value && rsXsCheck.Fields["secno_2"].Value == System.DBNull.Value)
                        {
                            xs_secno = System.Convert.ToInt32(rsXsCheck.Fields["secno_1"].Value);
                        }
                        else if (rsXsCheck.Fields["secno_1"].Value == System.DBNull.Value && rsXsCheck.Fields["secno_2"].Value != System.DBNull.Value)
                        {
                            xs_secno = System.Convert.ToInt32(rsXsCheck.Fields["secno_2"].Value);
                        }
                        else if (rsXsCheck.Fields["secno_1"].Value != System.DBNull.Value && rsXsCheck.Fields["secno_2"].Value != System.DBNull.Value)
                        {
                            secno_1 = System.Convert.ToInt32(rsXsCheck.Fields["secno_1"].Value);
                            secno_2 = System.Convert.ToInt32(rsXsCheck.Fields["secno_2"].Value);
                            xs_secno = secno_1;

                            if ((secno_1 == 2 && secno_2 == 4) || (secno_1 == 4 && secno_2 == 2))
                            {
                                xs_secno = 2;
                            }
                            else if ((secno_1 == 1 && secno_2 == 3) || (secno_1 == 3 && secno_2 == 1))
                            {
                                xs_secno = 3;
                            }
                            else if ((secno_1 == 1 && secno_2 == 4) || (secno_1 == 4 && secno_2 == 1))
                            {
                                xs_secno = 4;
                            }
                        }
                        else
                        {
                            if (xs_struc != "")
                            {
                                xs_secno = 88;
                            }
                            else
                            {
                                xs_secno = 99;
                            }
                        }


                        // XS GD 01 is considered only when the mapped code is not 88, 1, 3 or 4
                        // and the raw secno_1 is not 2. The section must then appear in the list
                        // of sections with a lidOption in cs.
                        if (xs_secno != 88 & xs_secno != 1 & xs_secnoOne != 2 & xs_secno != 3 & xs_secno != 4)
                        {
                            if (xsTransNames.Count > 0)
                            {
                                foreach (var item in xsTransNames)
                                {
                                    // The key uses the same river=reach=rs format as xsTransNames.
                                    // The Trim only strips surrounding whitespace, so the float
                                    // formatting must match exactly; break stops after the first
                                    // match so the message is reported once.
                                    if ((string)item == xs_riv + "=" + xs_reach + "=" + xs_xsrs.ToString().Trim())
                                    {
                                        messageId = "XS GD 01";
                                        largeMessage = getMessage(allMessages, messageId);
                                        message = largeMessage;
                                        updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                                        break;
                                    }
                                }
                            }
                        }


                        // XS LV 03L: the first levee side in the pass, at a section more than 100
                        // from a structure, is flagged when its freeboard (levee ground elevation
                        // minus water surface) is under 3.5. Ground 105.0 and wsel 102.0 give 3.0
                        // and fire. The value is shown rounded to two decimals.
                        if (xs_sta_levee_l != -9999)
                        {
                            countLevee = countLevee + 1;
                            dif = leveeElvGrL - xs_wsel;

                            if ((countLevee == 1 && xs_dist > 100))
                            {
                                if (dif < 3.5)
                                {
                                    messageId = "XS LV 03L";
                                    largeMessage = getMessage(allMessages, messageId);
                                    largeMessage = largeMessage.Replace("$lfrbrd$", System.Math.Round(dif, 2).ToString());
                                    message = largeMessage;
                                    updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                                }
                            }
                        }


                        // The right side increments countLevee too. On a row with levees on both
                        // sides the counter already reaches 2 here, so only the left side can be
                        // the first and take the 3.5 threshold.
                        if (xs_sta_levee_r != -9999)
                        {
                            countLevee = countLevee + 1;
                            dif = leveeElvGrR - xs_wsel;

                            if ((countLevee == 1 && xs_dist > 100))
                            {
                                if (dif < 3.5)
                                {
                                    messageId = "XS LV 03R";
                                    largeMessage = getMessage(allMessages, messageId);
                                    largeMessage = largeMessage.Replace("$rfrbrd$", System.Math.Round(dif, 2).ToString());
                                    message = largeMessage;
                                    updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                                }
                            }
                        }

                        // XS LV 01L/01R: once more than one levee side has been seen, sections
                        // more than 100 from a structure need a freeboard of at least 3. Because
                        // countLevee is already 2 on a two-levee first row, its left side is
                        // tested here as well as by XS LV 03L.
                        if (xs_sta_levee_l != -9999)
                        {
                            dif = leveeElvGrL - xs_wsel;

                            if ((countLevee > 1 && xs_dist > 100))
                            {
                                if (dif < 3)
                                {
                                    messageId = "XS LV 01L";
                                    largeMessage = getMessage(allMessages, messageId);
                                    largeMessage = largeMessage.Replace("$lfrbrd$", System.Math.Round(dif, 2).ToString());
                                    message = largeMessage;
                                    updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                                }
                            }
                        }

                        if (xs_sta_levee_r != -9999)
                        {
                            dif = leveeElvGrR - xs_wsel;

                            if ((countLevee > 1 && xs_dist > 100))
                            {
                                if (dif < 3)
                                {
                                    messageId = "XS LV 01R";
                                    largeMessage = getMessage(allMessages, messageId);
                                    largeMessage = largeMessage.Replace("$rfrbrd$", System.Math.Round(dif, 2).ToString());
                                    message = largeMessage;
                                    updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                                }
                            }
                        }

                        // XS LV 02L/02R: sections less than 100 from a structure need a freeboard
                        // of at least 4. A null dist stays -9999 and meets the < 100 test, while a
                        // dist of exactly 100 meets neither the 01 nor the 02 condition.
                        if (xs_sta_levee_l != -9999)
                        {
                            dif = leveeElvGrL - xs_wsel;

                            if ((countLevee > 1 && xs_dist < 100))
                            {
                                if (dif < 4)
                                {
                                    messageId = "XS LV 02L";
                                    largeMessage = getMessage(allMessages, messageId);
                                    largeMessage = largeMessage.Replace("$lfrbrd$", System.Math.Round(dif, 2).ToString());
                                    message = largeMessage;
                                    updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                                }
                            }
                        }

                        if (xs_sta_levee_r != -9999)
                        {
                            dif = leveeElvGrR - xs_wsel;

                            if ((countLevee > 1 && xs_dist < 100))
                            {
                                if (dif < 4)
                                {
                                    messageId = "XS LV 02R";
                                    largeMessage = getMessage(allMessages, messageId);
                                    largeMessage = largeMessage.Replace("$rfrbrd$", System.Math.Round(dif, 2).ToString());
                                    message = largeMessage;
                                    updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                                }
                            }
                        }



                        // Neighbour comparisons need a previous row in this pass; prevRs is -9999
                        // only on the first row.
                        if (prevRs != -9999)
                        {
                            // XS DC 04L/04R fire when both this row and the previous one are plain
                            // sections with no secno (99) and the overbank discharges on the
                            // facing sides were both not read. The message puts the current rs in
                            // $presecno$ and the previous rs in $secno$, and the finding is
                            // recorded at the previous rs.
                            if (xs_secnoMinusOne == 99 && xs_secno == 99 && xs_qrobMinusOne == -9999 && xs_qlob == -9999)
                            {
                                messageId = "XS DC 04L";
                                largeMessage = getMessage(allMessages, messageId);
                                largeMessage = largeMessage.Replace("$presecno$", xs_xsrs.ToString());
                                largeMessage = largeMessage.Replace("$secno$", prevRs.ToString());
                                message = largeMessage;
                                updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, prevRs.ToString(), xs_struc, checkType, messageId, message);
                            }

                            if (xs_secnoMinusOne == 99 && xs_secno == 99 && xs_qlobMinusOne == -9999 && xs_qrob == -9999)
                            {
                                messageId = "XS DC 04R";
                                largeMessage = getMessage(allMessages, messageId);
                                largeMessage = largeMessage.Replace("$presecno$", xs_xsrs.ToString());
                                largeMessage = largeMessage.Replace("$secno$", prevRs.ToString());
                                message = largeMessage;
                                updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, prevRs.ToString(), xs_struc, checkType, messageId, message);
                            }

                            // XS LC 01 fires for a plain section at critical depth whose
                            // predecessor was not. The predecessor's channel length must exceed
                            // 500 and be more than 1.1 times this row's active top width. With
                            // length 600 and top width 400 the ratio is 1.5; the message shows
                            // that ratio and this rs.
                            if (xs_secno != 4 && xs_secno != 3 && xs_secno != 2 && xs_struc == "" && xs_rlenchlMinusOne / xs_TOPWIDACT > 1.1 && xs_wselMinusOne != xs_critwsMinusOne && xs_critws == xs_wsel && xs_rlenchlMinusOne > 500)
                            {
                                messageId = "XS LC 01";
                                largeMessage = getMessage(allMessages, messageId);
                                largeMessage = largeMessage.Replace("$ratioVal$", System.Math.Round((xs_rlenchlMinusOne / xs_TOPWIDACT), 2).ToString());
                                largeMessage = largeMessage.Replace("$secnocritical$", xs_xsrs.ToString());
                                largeMessage = largeMessage.Replace("$Assigned_Name$", frequencyNA);

                                message = largeMessage;
                                updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, prevRs.ToString(), xs_struc, checkType, messageId, message);
                            }

                            // XS SP 01 compares two consecutive plain sections with no secno. Each
                            // ratio is computed only when both of its inputs were read and
                            // otherwise stays -9999, which blocks the test below.
                            if (xs_secnoMinusOne == 99 && xs_secno == 99)
                            {
                                float convRatioVal = -9999;
                                float difVal = -9999;
                                float topWidthVal = -9999;
                                float maxChanDepthRatioVal = -9999;

                                if (xs_VelHead != -9999 && xs_VelHeadMinusOne != -9999)
                                {
                                    difVal = Math.Abs(xs_VelHead - xs_VelHeadMinusOne);
                                }

                                if (xs_convRatio != -9999 && xs_convRatioMinusOne != -9999)
                                {
                                    convRatioVal = (xs_convRatio / xs_convRatioMinusOne);
                                }

                                if (xs_TOPWIDACT != -9999 && xs_topWidActMinusOne != -9999)
                                {
                                    topWidthVal = (xs_TOPWIDACT / xs_topWidActMinusOne);
                                }

                                if (xs_maxchldepth != -9999 && xs_maxchldepthMinusOne != -9999)
                                {
                                    maxChanDepthRatioVal = (xs_maxchldepth / xs_maxchldepthMinusOne);
                                }

                                if (difVal != -9999 && convRatioVal != -9999 && topWidthVal != -9999 && maxChanDepthRatioVal != -9999 && xs_rlenchlMinusOne != -9999)
                                {
                                    // All limits must hold: velocity head change above 0.5,
                                    // conveyance ratio from 0.7 to 1.4, depth ratio from 0.9 to
                                    // 1.1, top width ratio from 0.5 to 2, and previous channel
                                    // length over 550 (ratio to 500 above 1.1). For example 0.8,
                                    // 1.1, 1.0, 1.2 and 600 fires.
                                    if (difVal > 0.5 && (convRatioVal >= 0.7 && convRatioVal <= 1.4) && (maxChanDepthRatioVal >= 0.9 && maxChanDepthRatioVal <= 1.1) && (topWidthVal >= 0.5 && topWidthVal <= 2) && (xs_rlenchlMinusOne / 500f) > 1.1)
                                    {
                                        messageId = "XS SP 01";
                                        largeMessage = getMessage(allMessages, messageId);
                                        largeMessage = largeMessage.Replace("$secnoup$", prevRs.ToString());
                                        largeMessage = largeMessage.Replace("$secnodn$", xs_xsrs.ToString());
                                        message = largeMessage;
                                        updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                                    }
                                }
                            }
                        }


                        // Besides the values carried in the main pass, this pass also carries the
                        // overbank discharges and the critical and actual water surfaces that XS
                        // DC 04 and XS LC 01 compare with.
                        oldTempID = tempID;
                        prevRiver = xs_riv;
                        prevReach = xs_reach;
                        prevRs = xs_xsrs;
                        xs_secnoMinusOne = xs_secno;
                        xs_convRatioMinusOne = xs_convRatio;
                        xs_VelHeadMinusOne = xs_VelHead;
                        xs_topWidActMinusOne = xs_TOPWIDACT;
                        xs_maxchldepthMinusOne = xs_maxchldepth;
                        xs_rlenchlMinusOne = xs_rlenchl;
                        xs_qTotalMinusOne = xs_Qtotal;
                        xs_qlobMinusOne = xs_qlob;
                        xs_qrobMinusOne = xs_qrob;
                        xs_critwsMinusOne = xs_critws;
                        xs_wselMinusOne = xs_wsel;

                        rsXsCheck.MoveNext();
                    }
                }
                rsXsCheck.Close();

                // Profile pass: each name in profileList is scanned separately, excluding Floodway
                // rows, with the previous-row state reset so that comparisons never cross from one
                // profile into the next.
                string profileName = "";
                int profileRowCount = 0;
                foreach (string profileItem in profileList)
                {
                    prevRiver = "";
                    prevReach = "";
                    prevRs = -9999;
                    xs_secnoMinusOne = -9999;
                    profileRowCount = 0;

                    sql = "Select * From xs Where profile='" + escapeSqlText(profileItem) + "' And frequency <> 'Floodway' Order By [ID]";
                    rsXsCheck.Open(sql, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                    if (!(rsXsCheck.EOF) & !(rsXsCheck.BOF))
                    {
                        rsXsCheck.MoveFirst();
                        while (!(rsXsCheck.EOF == true))
                        {
                            profileRowCount = profileRowCount + 1;
                            xs_struc = "";
                            xs_effstal = -9999;
                            xs_effstar = -9999;
                            xs_TOPWIDACT = -9999;
                            xs_wsel = -9999;
                            xs_critws = -9999;
                            xs_grrdElvlst = -9999;
                            xs_grrdElvLast = -9999;
                            xs_Qtotal = -9999;
                            xs_rlenlob = -9999;
                            xs_rlenchl = -9999;
                            xs_rlenrob = -9999;
                            xs_opt_Block = "";
                            xs_ineffopt = -9999;
                            xs_qlob = -9999;
                            xs_qrob = -9999;
                            xs_ineffstal = -9999;
                            xs_ineffelvl = -9999;
                            xs_ineffstar = -9999;
                            xs_ineffelvr = -9999;
                            xs_bankstal = -9999;
                            xs_bankstar = -9999;
                            xs_egslope = -9999;

                            lidOption = "";
                            xs_nchl = -9999;
                            xs_elev_levee_l = -9999;
                            xs_elev_levee_r = -9999;
                            xs_sta_levee_l = -9999;
                            xs_sta_levee_r = -9999;
                            profileName = "";
                            loopFrequency = "";

                            xs_riv = (string)rsXsCheck.Fields["river"].Value;
                            xs_reach = (string)rsXsCheck.Fields["reach"].Value;
                            xs_xsrs = (float)rsXsCheck.Fields["rs"].Value;

                            if (rsXsCheck.Fields["profile"].Value != System.DBNull.Value)
                            {
                                profileName = (string)rsXsCheck.Fields["profile"].Value;
                            }

                            if (rsXsCheck.Fields["frequency"].Value != System.DBNull.Value)
                            {
                                loopFrequency = (string)rsXsCheck.Fields["frequency"].Value;
                            }

                            if (rsXsCheck.Fields["struc"].Value != System.DBNull.Value)
                            {
                                xs_struc = (string)rsXsCheck.Fields["struc"].Value;
                            }

                            if (rsXsCheck.Fields["effstal"].Value != System.DBNull.Value)
                            {
                                xs_effstal = (float)rsXsCheck.Fields["effstal"].Value;
                            }

                            if (rsXsCheck.Fields["effstar"].Value != System.DBNull.Value)
                            {
                                xs_effstar = (float)rsXsCheck.Fields["effstar"].Value;
                            }

                            if (rsXsCheck.Fields["TOPWIDACT"].Value != System.DBNull.Value)
                            {
                                xs_TOPWIDACT = (float)rsXsCheck.Fields["TOPWIDACT"].Value;
                            }

                            if (rsXsCheck.Fields["wsel"].Value != System.DBNull.Value)
                            {
                                xs_wsel = (float)rsXsCheck.Fields["wsel"].Value;
                            }

                            if (rsXsCheck.Fields["critws"].Value != System.DBNull.Value)
                            {
                                xs_critws = (float)rsXsCheck.Fields["critws"].Value;
                            }

                            if (rsXsCheck.Fields["grrdElvlst"].Value != System.DBNull.Value)
                            {
                                xs_grrdElvlst = (float)rsXsCheck.Fields["grrdElvlst"].Value;
                            }

                            if (rsXsCheck.Fields["grrdElvLast"].Value != System.DBNull.Value)
                            {
                                xs_grrdElvLast = (float)rsXsCheck.Fields["grrdElvLast"].Value;
                            }

                            if (rsXsCheck.Fields["qtotal"].Value != System.DBNull.Value)
                            {
                                xs_Qtotal = (float)rsXsCheck.Fields["qtotal"].Value;
                            }

                            if (rsXsCheck.Fields["rlenlob"].Value != System.DBNull.Value)
                            {
                                xs_rlenlob = (float)rsXsCheck.Fields["rlenlob"].Value;
                            }

                            if (rsXsCheck.Fields["rlenchl"].Value != System.DBNull.Value)
                            {
                                xs_rlenchl = (float)rsXsCheck.Fields["rlenchl"].Value;
                            }

                            if (rsXsCheck.Fields["rlenrob"].Value != System.DBNull.Value)
                            {
                                xs_rlenrob = (float)rsXsCheck.Fields["rlenrob"].Value;
                            }

                            if (rsXsCheck.Fields["opt_Block"].Value != System.DBNull.Value)
                            {
                                xs_opt_Block = (string)rsXsCheck.Fields["opt_Block"].Value;
                            }

                            if (rsXsCheck.Fields["convRatio"].Value != System.DBNull.Value)
                            {
                                xs_convRatio = (float)rsXsCheck.Fields["convRatio"].Value;
                            }

                            if (rsXsCheck.Fields["velhead"].Value != System.DBNull.Value)
                            {
                                xs_VelHead = (float)rsXsCheck.Fields["velhead"].Value;
                            }

                            if (rsXsCheck.Fields["maxchldepth"].Value != System.DBNull.Value)
                            {
                                xs_maxchldepth = (float)rsXsCheck.Fields["maxchldepth"].Value;
                            }

                            if (rsXsCheck.Fields["ineffopt"].Value != System.DBNull.Value)
                            {
                                xs_ineffopt = System.Convert.ToInt32(rsXsCheck.Fields["ineffopt"].Value);
                            }

                            if (rsXsCheck.Fields["qlob"].Value != System.DBNull.Value)
                            {
                                xs_qlob = (float)rsXsCheck.Fields["qlob"].Value;
                            }

                            if (rsXsCheck.Fields["qrob"].Value != System.DBNull.Value)
                            {
                                xs_qrob = (float)rsXsCheck.Fields["qrob"].Value;
                            }

                            if (rsXsCheck.Fields["ineffstal"].Value != System.DBNull.Value)
                            {
                                xs_ineffstal = (float)rsXsCheck.Fields["ineffstal"].Value;
                            }

                            if (rsXsCheck.Fields["ineffelvl"].Value != System.DBNull.Value)
                            {
                                xs_ineffelvl = (float)rsXsCheck.Fields["ineffelvl"].Value;
                            }

                            if (rsXsCheck.Fields["ineffstar"].Value != System.DBNull.Value)
                            {
                                xs_ineffstar = (float)rsXsCheck.Fields["ineffstar"].Value;
                            }

                            if (rsXsCheck.Fields["ineffelvr"].Value != System.DBNull.Value)
                            {
                                xs_ineffelvr = (float)rsXsCheck.Fields["ineffelvr"].Value;
                            }

                            if (rsXsCheck.Fields["bankstal"].Value != System.DBNull.Value)
                            {
                                xs_bankstal = (float)rsXsCheck.Fields["bankstal"].Value;
                            }

                            if (rsXsCheck.Fields["bankstar"].Value != System.DBNull.Value)
                            {
                                xs_bankstar = (float)rsXsCheck.Fields["bankstar"].Value;
                            }

                            if (rsXsCheck.Fields["egslope"].Value != System.DBNull.Value)
                            {
                                xs_egslope = (float)rsXsCheck.Fields["egslope"].Value;
                            }

                            if (rsXsCheck.Fields["nchl"].Value != System.DBNull.Value)
                            {
                                xs_nchl = (float)rsXsCheck.Fields["nchl"].Value;
                            }

                            if (rsXsCheck.Fields["elev_levee_L"].Value != System.DBNull.Value)
                            {
                                xs_elev_levee_l = (float)rsXsCheck.Fields["elev_levee_L"].Value;
                            }

                            if (rsXsCheck.Fields["elev_levee_R"].Value != System.DBNull.Value)
                            {
                                xs_elev_levee_r = (float)rsXsCheck.Fields["elev_levee_R"].Value;
                            }

                            if (rsXsCheck.Fields["sta_levee_L"].Value != System.DBNull.Value)
                            {
                                xs_sta_levee_l = (float)rsXsCheck.Fields["sta_levee_L"].Value;
                            }

                            if (rsXsCheck.Fields["sta_levee_R"].Value != System.DBNull.Value)
                            {
                                xs_sta_levee_r = (float)rsXsCheck.Fields["sta_levee_R"].Value;
                            }

                            // The first row of each profile sets firstRs, firstWsel and
                            // firstCritws. The closing boundary checks use these for the
                            // upstream-end findings.
                            if (profileRowCount == 1)
                            {
                                firstRs = xs_xsrs;
                                firstWsel = xs_wsel;
                                firstCritws = xs_critws;
                            }

                            // Built with Convert.ToString of the float rs, the same way the
                            // changeWs keys were built from the rs field, so the two strings can
                            // be compared directly.
                            string currentId = xs_riv + "=" + xs_reach + "=" + System.Convert.ToString(xs_xsrs);

                            if (rsXsCheck.Fields["secno_1"].Value != System.DBNull.Value && rsXsCheck.Fields["secno_2"].Value == System.DBNull.Value)
                            {
                                xs_secno = System.Convert.ToInt32(rsXsCheck.Fields["secno_1"].Value);
                            }
                            else if (rsXsCheck.Fields["secno_1"].Value == System.DBNull.Value && rsXsCheck.Fields["secno_2"].Value != System.DBNull.Value)
                            {
                                xs_secno = System.Convert.ToInt32(rsXsCheck.Fields["secno_2"].Value);
                            }
                            else if (rsXsCheck.Fields["secno_1"].Value != System.DBNull.Value && rsXsCheck.Fields["secno_2"].Value != System.DBNull.Value)
                            {
                                secno_1 = System.Convert.ToInt32(rsXsCheck.Fields["secno_1"].Value);
                                secno_2 = System.Convert.ToInt32(rsXsCheck.Fields["secno_2"].Value);
                                xs_secno = secno_1;

                                if ((secno_1 == 2 && secno_2 == 4) || (secno_1 == 4 && secno_2 == 2))
                                {
                                    xs_secno = 2;
                                }
                                else if ((secno_1 == 1 && secno_2 == 3) || (secno_1 == 3 && secno_2 == 1))
                                {
                                    xs_secno = 3;
                                }
                                else if ((secno_1 == 1 && secno_2 == 4) || (secno_1 == 4 && secno_2 == 1))
                                {
                                    xs_secno = 4;
                                }
                            }
                            else
                            {
                                if (xs_struc != "")
                                {
                                    xs_secno = 88;
                                }
                                else
                                {
                                    xs_secno = 99;
                                }
                            }

                            // XS CW 01 is reported for every changeWs entry that matches both this
                            // section and this row's profile name, so duplicate entries produce
                            // duplicate findings.
                            if (changeWsNames.Count > 0)
                            {
                                foreach (changeWsClass changeWsItem in changeWsNames)
                                {
                                    if (changeWsItem.idStr == currentId && profileName == changeWsItem.profile)
                                    {
                                        messageId = "XS CW 01";
                                        largeMessage = getMessage(allMessages, messageId);
                                        largeMessage = largeMessage.Replace("$assignedname$", loopFrequency);
                                        message = largeMessage;
                                        updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                                    }
                                }
                            }

                            if (prevRs != -9999)
                            {
                                // XS DC 01 fires when the discharge falls from the previous row,
                                // for example from 5000 to 4200. It is skipped whenever the model
                                // has any lateral weir at all.
                                if (xs_qTotalMinusOne != -9999 && xs_Qtotal != -9999 && xs_Qtotal < xs_qTotalMinusOne && lateralWeirNames.Count <= 0)
                                {
                                    messageId = "XS DC 01";
                                    largeMessage = getMessage(allMessages, messageId);
                                    largeMessage = largeMessage.Replace("$assignedname$", loopFrequency);
                                    message = largeMessage;
                                    updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                                }

                                // XS DC 03 fires when the discharge changes between neighbours and
                                // this row's mapped code is 3 or 2.
                                if (xs_qTotalMinusOne != -9999 && xs_Qtotal != -9999 && xs_Qtotal != xs_qTotalMinusOne)
                                {
                                    if (xs_secno == 3 || xs_secno == 2)
                                    {
                                        messageId = "XS DC 03";
                                        largeMessage = getMessage(allMessages, messageId);
                                        largeMessage = largeMessage.Replace("$assignedname$", loopFrequency);
                                        message = largeMessage;
                                        updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, xs_xsrs.ToString(), xs_struc, checkType, messageId, message);
                                    }
                                }
                            }

                            oldTempID = tempID;
                            prevRiver = xs_riv;
                            prevReach = xs_reach;
                            prevRs = xs_xsrs;
                            xs_secnoMinusOne = xs_secno;
                            xs_convRatioMinusOne = xs_convRatio;
                            xs_VelHeadMinusOne = xs_VelHead;
                            xs_topWidActMinusOne = xs_TOPWIDACT;
                            xs_maxchldepthMinusOne = xs_maxchldepth;
                            xs_rlenchlMinusOne = xs_rlenchl;
                            xs_qTotalMinusOne = xs_Qtotal;

                            rsXsCheck.MoveNext();
                        }
                    }
                    rsXsCheck.Close();
                    // After each profile, lastRs holds the rs of its last row, or stays as before
                    // when the profile returned no rows. After the loop it belongs to the last
                    // profile, for the downstream-end boundary findings.
                    lastRs = xs_xsrs;
                }

                // XS DC 02 is reported once, without a location, when no two consecutive
                // lowest-frequency rows had different read discharges.
                if (allQTotalIsTheSame)
                {
                    messageId = "XS DC 02";
                    largeMessage = getMessage(allMessages, messageId);
                    largeMessage = largeMessage.Replace("$assignedname$", lowestFrequency);
                    message = largeMessage;
                    updateReportRecord(rsReport, missingValue, "", "", "", "", checkType, messageId, message);
                }

                // Tolerances are compared after rounding to two decimals. A water surface
                // tolerance of 0.02 fires XS CT 01, while 0.01 or 0.014 does not; XS CT 02 applies
                // the same limit to the critical depth tolerance.
                if (stdStepTolV > 0.01)
                {
                    messageId = "XS CT 01";
                    largeMessage = getMessage(allMessages, messageId);
                    largeMessage = largeMessage.Replace("$wstol$", stdStepTolV.ToString());
                    message = largeMessage;
                    updateReportRecord(rsReport, missingValue, "", "", "", "", checkType, messageId, message);
                }

                if (criticalTolV > 0.01)
                {
                    messageId = "XS CT 02";
                    largeMessage = getMessage(allMessages, messageId);
                    largeMessage = largeMessage.Replace("$cdtol$", criticalTolV.ToString());
                    message = largeMessage;
                    updateReportRecord(rsReport, missingValue, "", "", "", "", checkType, messageId, message);
                }

                // XS CT 03 fires when the maximum number of iterations is below 20, including the
                // -9999 left by an empty plan table.
                if (numStdStepTrials < 20)
                {
                    messageId = "XS CT 03";
                    largeMessage = getMessage(allMessages, messageId);
                    largeMessage = largeMessage.Replace("$maxnoiter$", numStdStepTrials.ToString());
                    message = largeMessage;
                    updateReportRecord(rsReport, missingValue, "", "", "", "", checkType, messageId, message);
                }

                // Because the flow tolerance was rounded to two places, any value that rounds to
                // 0.01 or more fires XS CT 04. A stored 0.004 becomes 0 and does not.
                if (flowTolRatioV > 0.001)
                {
                    messageId = "XS CT 04";
                    largeMessage = getMessage(allMessages, messageId);
                    largeMessage = largeMessage.Replace("$flowtol$", flowTolRatioV.ToString());
                    message = largeMessage;
                    updateReportRecord(rsReport, missingValue, "", "", "", "", checkType, messageId, message);
                }

                // The flow regime text is matched exactly: "Supercritical Flow" reports XS FR 01
                // and "Mixed Flow" reports XS FR 02.
                if (flowType == "Supercritical Flow")
                {
                    messageId = "XS FR 01";
                    largeMessage = getMessage(allMessages, messageId);
                    message = largeMessage;
                    updateReportRecord(rsReport, missingValue, "", "", "", "", checkType, messageId, message);
                }

                if (flowType == "Mixed Flow")
                {
                    messageId = "XS FR 02";
                    largeMessage = getMessage(allMessages, messageId);
                    message = largeMessage;
                    updateReportRecord(rsReport, missingValue, "", "", "", "", checkType, messageId, message);
                }


                // Boundary findings, only when a single frequency was chosen. The location
                // recorded is xs_riv, xs_reach and xs_struc as left by the profile pass, with
                // firstRs for upstream and lastRs for downstream findings, while the message
                // itself names the boundary's own river and reach.
                if (onlyOneFrequency != "")
                {
                    foreach (boundaryClass boundaryItem in boundaryNames)
                    {
                        // The regime tests use substring checks. "Mixed Flow" contains neither
                        // "Supercritical" nor "Subcritical", so under mixed flow every negated
                        // test passes. For example, a downstream type 1 then reports XS SW 01DK.
                        if (boundaryItem.dnType == 1 && !(flowType.Contains("Supercritical")))
                        {
                            messageId = "XS SW 01DK";
                            largeMessage = getMessage(allMessages, messageId);
                            largeMessage = largeMessage.Replace("$streamname$", boundaryItem.river + ", " + boundaryItem.reach);
                            largeMessage = largeMessage.Replace("$Assigned_Name$", boundaryItem.frequency);
                            message = largeMessage;
                            updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, lastRs.ToString(), xs_struc, checkType, messageId, message);
                        }

                        if (boundaryItem.upType == 1 && !(flowType.Contains("Subcritical")))
                        {
                            messageId = "XS SW 01UK";
                            largeMessage = getMessage(allMessages, messageId);
                            largeMessage = largeMessage.Replace("$streamname$", boundaryItem.river + ", " + boundaryItem.reach);
                            largeMessage = largeMessage.Replace("$Assigned_Name$", boundaryItem.frequency);
                            message = largeMessage;
                            updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, firstRs.ToString(), xs_struc, checkType, messageId, message);
                        }

                        // A downstream type 2 boundary is reported regardless of flow regime, and
                        // the message names the boundary's profile.
                        if (boundaryItem.dnType == 2)
                        {
                            messageId = "XS SW 01DC";
                            largeMessage = getMessage(allMessages, messageId);
                            largeMessage = largeMessage.Replace("$streamname$", boundaryItem.river + ", " + boundaryItem.reach);
                            largeMessage = largeMessage.Replace("$ffn$", boundaryItem.profile);
                            message = largeMessage;
                            updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, lastRs.ToString(), xs_struc, checkType, messageId, message);

                        }

                        // XS SW 01US needs an upstream type 3 boundary under a supercritical
                        // regime with an upstream slope set, and a first water surface above
                        // critical depth at the start of the last profile.
                        if (boundaryItem.upType == 3 && flowType.Contains("Supercritical") && boundaryItem.upSlope != -9999 && firstWsel > firstCritws)
                        {
                            messageId = "XS SW 01US";
                            largeMessage = getMessage(allMessages, messageId);
                            largeMessage = largeMessage.Replace("$streamname$", boundaryItem.river + ", " + boundaryItem.reach);
                            largeMessage = largeMessage.Replace("$Assigned_Name$", boundaryItem.frequency);
                            message = largeMessage;
                            updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, firstRs.ToString(), xs_struc, checkType, messageId, message);
                        }

                        // Type 4 boundaries report XS SW 01DR downstream unless the regime is
                        // supercritical, and XS SW 01UR upstream unless it is subcritical.
                        if (boundaryItem.dnType == 4 && !(flowType.Contains("Supercritical")))
                        {
                            messageId = "XS SW 01DR";
                            largeMessage = getMessage(allMessages, messageId);
                            largeMessage = largeMessage.Replace("$streamname$", boundaryItem.river + ", " + boundaryItem.reach);
                            largeMessage = largeMessage.Replace("$Assigned_Name$", boundaryItem.frequency);
                            message = largeMessage;
                            updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, lastRs.ToString(), xs_struc, checkType, messageId, message);
                        }


                        if (boundaryItem.upType == 4 && !(flowType.Contains("Subcritical")))
                        {
                            messageId = "XS SW 01UR";
                            largeMessage = getMessage(allMessages, messageId);
                            largeMessage = largeMessage.Replace("$streamname$", boundaryItem.river + ", " + boundaryItem.reach);
                            largeMessage = largeMessage.Replace("$Assigned_Name$", boundaryItem.frequency);
                            message = largeMessage;
                            updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, firstRs.ToString(), xs_struc, checkType, messageId, message);
                        }

                        // XS RC 01D/01U add a second type 4 finding when that end's discharge or
                        // water surface status flag is set. They use the same regime conditions as
                        // XS SW 01DR/01UR.
                        if (boundaryItem.dnDischargeStatus == true || boundaryItem.dnWsElevStatus == true)
                        {
                            if (boundaryItem.dnType == 4 && !(flowType.Contains("Supercritical")))
                            {
                                messageId = "XS RC 01D";
                                largeMessage = getMessage(allMessages, messageId);
                                largeMessage = largeMessage.Replace("$streamname$", boundaryItem.river + ", " + boundaryItem.reach);
                                largeMessage = largeMessage.Replace("$Assigned_Name$", boundaryItem.frequency);
                                message = largeMessage;
                                updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, lastRs.ToString(), xs_struc, checkType, messageId, message);
                            }
                        }

                        if (boundaryItem.upDischargeStatus == true || boundaryItem.upWsElevStatus == true)
                        {
                            if (boundaryItem.upType == 4 && !(flowType.Contains("Subcritical")))
                            {
                                messageId = "XS RC 01U";
                                largeMessage = getMessage(allMessages, messageId);
                                largeMessage = largeMessage.Replace("$streamname$", boundaryItem.river + ", " + boundaryItem.reach);
                                largeMessage = largeMessage.Replace("$Assigned_Name$", boundaryItem.frequency);
                                message = largeMessage;
                                updateReportRecord(rsReport, missingValue, xs_riv, xs_reach, firstRs.ToString(), xs_struc, checkType, messageId, message);
                            }
                        }
                    }
                }

                // XS JT 01 is reported once when any junction exists, followed by one XS JT 02 per
                // junction naming it and its two river/reach labels.
                if (junctionNames.Count > 0)
                {
                    messageId = "XS JT 01";
                    largeMessage = getMessage(allMessages, messageId);
                    message = largeMessage;
                    updateReportRecord(rsReport, missingValue, "", "", "", "", checkType, messageId, message);

                    messageId = "XS JT 02";
                    foreach (junctionNameClass item in junctionNames)
                    {
                        junctionName = item.junctionName;
                        junctionUp = item.riverReach1;
                        junctionDn = item.riverReach2;

                        largeMessage = getMessage(allMessages, messageId);
                        largeMessage = largeMessage.Replace("$junctionname$", junctionName);
                        largeMessage = largeMessage.Replace("$riverreach1$", junctionUp);
                        largeMessage = largeMessage.Replace("$riverreach2$", junctionDn);
                        message = largeMessage;
                        updateReportRecord(rsReport, missingValue, "", "", "", "", checkType, messageId, message);
                    }
                }

                // References are cleared on the success path. The recordsets were closed after use
                // above, except rsXs inside the per-section pass, which is closed only when that
                // query returned rows.
                junctionNames = null;
                changeWsNames = null;
                lateralWeirNames = null;
                boundaryNames = null;
                ratingCurveNames = null;

                blockOptNames = null;
                xsTransNames = null;

                tmpMessageObject = null;
                allMessages = null;

                missingValue = null;

                rsLateralWeir = null;
                rsChangeWs = null;
                rsJunctionName = null;
                rsXsCheck = null;
                rsXs = null;
                rsPlan = null;
                rsMessage = null;
                rsReport = null;
                rsBoundaryCondition = null;
                rsRatingCurve = null;
                rsBlockOpt = null;
                rsClTrans = null;
                rsGround = null;
                rsIneff = null;



                // true tells the caller that every pass ran to completion.
                return true;
            }
            catch (System.Exception ex)
            {
                // On any exception the same references are cleared. The error message and stack
                // trace are logged under the name xsCheck(), and false is returned so the caller
                // knows the check stopped partway.
                junctionNames = null;
                changeWsNames = null;
                lateralWeirNames = null;
                boundaryNames = null;
                ratingCurveNames = null;

                blockOptNames = null;
                xsTransNames = null;

                tmpMessageObject = null;
                allMessages = null;

                missingValue = null;

                rsLateralWeir = null;
                rsChangeWs = null;
                rsJunctionName = null;
                rsXsCheck = null;
                rsXs = null;
                rsPlan = null;
                rsMessage = null;
                rsReport = null;
                rsBoundaryCondition = null;
                rsRatingCurve = null;
                rsBlockOpt = null;
                rsClTrans = null;
                rsGround = null;
                rsIneff = null;

                writeToErrorLog(ex.Message, ex.StackTrace, "xsCheck()");
                return false;
            }
        }

        /// <summary>
        /// Doubles every single quote so a value can sit inside a quoted SQL string literal:
        /// "Bank's Creek" becomes "Bank''s Creek". Null passes through as null, and string
        /// concatenation then treats it as empty.
        /// </summary>
        private static string escapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        /*********************************************************************************************/
    }
}
