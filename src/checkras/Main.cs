/*
 * Provides the program's shared static settings, its entry point and two routines that run SQL
 * over ADO connections. Main fixes the thread culture to invariant and runs FormMain until it
 * closes. updateReportTable copies user comments and flags from the previous report snapshot
 * (report_old) onto matching rows of the current report, then replaces report_old with a copy of
 * report. multipleProfileCheck loads message templates from one connection, and boundary
 * conditions, the plan's flow type and per-section profile results from another. It builds an HTML
 * summary table and passes each finding, filled from a template via getMessage, to
 * updateReportRecord. Both routines report an exception through writeToErrorLog and then return
 * false.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;

namespace checkras
{
    static partial class Program
    {
        public static System.Collections.Generic.List<string> messageStatusList;
        /// <summary>
        /// Backing store for profileList. The field and the property are both public and share this
        /// one slot, so a write through either one is seen by the other.
        /// </summary>
        public static System.Collections.ArrayList _profileList;

        /// <summary>
        /// Backing stores for the three frequency properties below. The values are kept as strings,
        /// not numbers, so callers must parse them to compare them.
        /// </summary>
        public static string _lowestFrequency;
        public static string _highestFrequency;
        public static string _onlyOneFrequency;

        /// <summary>
        /// Backing store for userDataPath, read and written through the property of the same name.
        /// </summary>
        public static string _userDataPath;

        /// <summary>
        /// Plain pass-through with no validation, so null or any ArrayList can be stored and the
        /// same instance is handed back.
        /// </summary>
        public static ArrayList profileList
        {
            get { return _profileList; }
            set { _profileList = value; }
        }

        /// <summary>
        /// Pass-through to _lowestFrequency and likewise for the next two properties; they add no
        /// checks or conversion.
        /// </summary>
        public static string lowestFrequency
        {
            get { return _lowestFrequency; }
            set { _lowestFrequency = value; }
        }

        public static string highestFrequency
        {
            get { return _highestFrequency; }
            set { _highestFrequency = value; }
        }

        public static string onlyOneFrequency
        {
            get { return _onlyOneFrequency; }
            set { _onlyOneFrequency = value; }
        }

        public static string userDataPath
        {
            get { return _userDataPath; }
            set { _userDataPath = value; }
        }

        /// <summary>
        /// main ftn
        /// </summary>
        [STAThread]
        static void Main()
        {
            //the HEC-RAS files and the SQL text write numbers with a decimal point, whatever the user's locale
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            // Visual styles and the text-rendering default must be set before the first window or
            // control exists; SetCompatibleTextRenderingDefault throws once any control has been
            // created. The STAThread attribute on Main gives Windows Forms and the COM-based ADODB
            // objects the single-threaded apartment they run on.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Blocks until the main form closes, so all later work in the program happens in event
            // handlers on this thread.
            Application.Run(new FormMain());
        }

        /// <summary>
        /// Carries forward what users typed on the last run's report. Each report_old row that has
        /// river, reach, rs and messageId, plus a comment or a set flag, updates the report rows
        /// with the same four values. Then report_old is rebuilt as a full copy of report, so the
        /// next run starts from this run's rows. It returns true even when either table is empty;
        /// it returns false only after logging an exception.
        /// </summary>
        public static bool updateReportTable(ADODB.Connection mCon)
        {

            try
            {
                // Receives the affected-row count from each Execute call; the value is never read.
                object records = new object();
                ADODB.Recordset rset_old = new ADODB.RecordsetClass();
                ADODB.Recordset rset_new = new ADODB.RecordsetClass();
                string ssql = "";
                string strRiver = "";
                string strReach = "";
                string strMsgId = "";
                string strComments = "";
                bool blnFlag = false;
                bool blnSuccess_old = false;
                bool blnSuccess_new = false;
                // -9999 marks "no rs value"; the key test below treats it as missing.
                float rs = -9999;
                ssql = "Select * From report_old";
                // This first open only tests whether report_old has any row: on a static cursor, a
                // set with neither EOF nor BOF holds at least one record.
                rset_old.Open(ssql, mCon, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                // Get Records
                if (!rset_old.EOF && !rset_old.BOF)
                {
                    blnSuccess_old = true;
                }
                // The recordset is closed here so the same object can be reopened below with the
                // filtered query.
                rset_old.Close();

                ssql = "Select * From report";
                rset_new.Open(ssql, mCon, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                // Get Records
                if (!rset_new.EOF && !rset_new.BOF)
                {
                    blnSuccess_new = true;
                }
                rset_new.Close();

                // Carry-over needs rows on both sides: with an empty report there is nothing to
                // update, and with an empty report_old there is nothing to carry.
                if (blnSuccess_old & blnSuccess_new)
                {
                    // Rows with an empty messageId are filtered in SQL; rows where it is NULL also
                    // drop out, because NULL <> '' is not true.
                    ssql = "Select * From report_old Where messageID <> ''";
                    rset_old.Open(ssql, mCon, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                    // Get Records
                    if (!rset_old.EOF && !rset_old.BOF)
                    {
                        rset_old.MoveFirst();
                        while (!rset_old.EOF)
                        {
                            // Every value is reset for each row, so a NULL column cannot inherit
                            // the previous row's value.
                            strRiver = "";
                            strMsgId = "";
                            strReach = "";
                            strMsgId = "";
                            rs = -9999;
                            strMsgId = "";
                            strComments = "";
                            blnFlag = false;
                            if (rset_old.Fields["river"].Value != DBNull.Value)
                            {
                                strRiver = (string)rset_old.Fields["river"].Value;
                            }
                            if (rset_old.Fields["reach"].Value != DBNull.Value)
                            {
                                strReach = (string)rset_old.Fields["reach"].Value;
                            }
                            if (rset_old.Fields["rs"].Value != DBNull.Value)
                            {
                                // Unboxing to float needs the column to be single precision; any
                                // other numeric type throws InvalidCastException and sends control
                                // to the catch.
                                rs = (float)rset_old.Fields["rs"].Value;
                            }
                            if (rset_old.Fields["messageId"].Value != DBNull.Value)
                            {
                                strMsgId = (string)rset_old.Fields["messageId"].Value;
                            }
                            if (rset_old.Fields["comments"].Value != DBNull.Value)
                            {
                                strComments = (string)rset_old.Fields["comments"].Value;
                            }
                            if (rset_old.Fields["flag"].Value != DBNull.Value)
                            {
                                blnFlag = (bool)rset_old.Fields["flag"].Value;
                            }
                            // A row qualifies only when all four key parts are present. For
                            // example, river "North", reach "Upper", rs NULL leaves rs at -9999,
                            // so the row is skipped.
                            if (strRiver != "" & strReach != "" & rs != -9999 & strMsgId != "")
                            {
                                // Only rows holding user input are carried: a non-empty comment, a
                                // true flag, or both.
                                if (strComments != "" || blnFlag)
                                {
                                    // Single quotes are doubled so text stays one literal: Bull's
                                    // Run becomes 'Bull''s Run'. blnFlag prints as True or False.
                                    // rs is formatted with the invariant culture set in Main, so
                                    // 1250.5 is written as 1250.5 and never as 1250,5.
                                    ssql = "Update report Set comments = '" + strComments.Replace("'", "''") + "',flag = " + blnFlag.ToString() + " Where river='" + strRiver.Replace("'", "''") + "' And reach='" + strReach.Replace("'", "''") + "' And rs=" + rs + " And messageId='" + strMsgId.Replace("'", "''") + "'";
                                    // Updates every report row with the same four key values; if
                                    // none match, nothing changes and the old comment is not
                                    // carried.
                                    mCon.Execute(ssql, out records, 0);
                                }
                            }
                            rset_old.MoveNext();
                        }
                    }
                    rset_old.Close();
                }
                // The snapshot refresh depends only on report having rows. When report is empty,
                // report_old is left as it is, so earlier comments still reach the next run.
                if (blnSuccess_new)
                {
                    // Clears report_old before the copy so it mirrors report exactly. The delete
                    // and the insert are separate statements: if the insert throws, the catch
                    // returns false with report_old already emptied.
                    ssql = "Delete * From report_old";
                    mCon.Execute(ssql, out records, 0);
                    // The column list and the Select list correspond by position, so a new report
                    // column must be added to both, in the same place.
                    ssql = "INSERT INTO report_old ([River],[Reach],[RS],[Struc],[checkType],[messageId],[message],[comments],[timeStamp],[flag]) "
                                + "Select report.river,report.reach,report.rs,report.struc,report.checktype,report.messageId,report.message,report.comments,report.timestamp,report.flag "
                                + "FROM report";
                    mCon.Execute(ssql, out records, 0);
                }
                // The recordsets are already closed; these assignments only drop the references.
                rset_new = null;
                rset_old = null;
                records = null;
                return true;
            }
            catch (System.Exception ex)
            {
                // Logs the message, the stack trace and the method name; the false return lets the
                // caller tell that the carry-over or refresh did not complete.
                writeToErrorLog(ex.Message, ex.StackTrace, "updateReportTable()");
                return false;
            }
        }

        /// <summary>
        /// Runs the multiple-profile checks under check type MPCHECK. sysCon supplies the message
        /// templates, and mCon supplies the report, plan, boundaryCondition and multipleProfile
        /// tables. Two passes follow. One compares consecutive profiles at each cross section and
        /// builds the summary table. The other compares boundary conditions across profiles and
        /// reports on the method, slope, starting WSEL and rating-curve settings. It returns true
        /// when finished, including when no templates exist. On an exception it logs, shows a
        /// message box and returns false.
        /// </summary>
        public static bool multipleProfileCheck(ADODB.Connection sysCon, ADODB.Connection mCon, ArrayList multipleProfileList)
        {

            string strSQL = "";
            string messageId = "";
            string msgTemp = "";
            string message = "";
            string checkType = "MPCHECK";


            // Passed unchanged to every updateReportRecord call along with rsReport.
            object records = System.Reflection.Missing.Value;
            ADODB.Recordset rsMessage = new ADODB.RecordsetClass();
            ADODB.Recordset rsReport = new ADODB.RecordsetClass();
            ADODB.Recordset rSMPCheckTable = new ADODB.RecordsetClass();
            // This first instance is replaced by a new one for each template row read below.
            messageClass cMessage = new messageClass();
            System.Collections.ArrayList messageList = new System.Collections.ArrayList();


            try
            {

                // Gates every check: with no MPCHECK templates, neither pass runs and no summary
                // is written.
                bool isMessageAvailable = false;
                strSQL = "Select * From report";
                // Kept open for the whole method and handed to updateReportRecord for each
                // finding; it is closed once all checks are done.
                rsReport.Open(strSQL, mCon, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockOptimistic, 0);

                strSQL = "Select * From message Where messageType='MPCHECK'";
                rsMessage.Open(strSQL, sysCon, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                // Get Records
                if (!rsMessage.EOF && !rsMessage.BOF)
                {
                    isMessageAvailable = true;
                    rsMessage.MoveFirst();
                    while (!rsMessage.EOF)
                    {
                        // messageid is cast without a NULL test, so a NULL id throws. Templates
                        // whose message is NULL are left out of messageList.
                        messageId = (string)rsMessage.Fields["messageid"].Value;

                        if (rsMessage.Fields["message"].Value != DBNull.Value)
                        {
                            msgTemp = (string)rsMessage.Fields["message"].Value;
                            cMessage = new messageClass();
                            cMessage.messageid = messageId;
                            cMessage.message = msgTemp;
                            messageList.Add(cMessage);
                        }
                        rsMessage.MoveNext();
                    }
                }
                rsMessage.Close();
                rsMessage = null;

                if (isMessageAvailable)
                {
                    // Counts boundary rows in the second pass, so the comparisons that need a
                    // previous profile start at the second row.
                    int i = 0;
                    string strRiver = "";
                    string strReach = "";
                    float rs = -9999;
                    string strSTruc = "";
                    string profileType = "";
                    string frequency = "";
                    string flow = "";

                    ADODB.Recordset rsPlan = new ADODB.RecordsetClass();
                    // Only the first plan row's flowType is used. If there is none, or it is NULL,
                    // flow stays "" and every check that tests flow is skipped.
                    strSQL = "Select * From plan";
                    rsPlan.Open(strSQL, mCon, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                    if (!rsPlan.EOF && !rsPlan.BOF)
                    {
                        rsPlan.MoveFirst();
                        if (rsPlan.Fields["flowType"].Value != DBNull.Value)
                        {
                            flow = (string)rsPlan.Fields["flowType"].Value;
                        }
                    }
                    rsPlan.Close();

                    System.Collections.ArrayList boundaryList = new System.Collections.ArrayList();
                    ADODB.Recordset rsBoundary = new ADODB.RecordsetClass();
                    float upTypeValue = -9999;
                    float dnTypeValue = -9999;
                    float upSlopeValue = -9999;
                    float dnSlopeValue = -9999;
                    float knownWSUp = -9999;
                    float knownWSDn = -9999;
                    bool dischargeStatusUp = false;
                    bool wsElevStatusUp = false;
                    bool dischargeStatusDn = false;
                    bool wsElevStatusDn = false;
                    int firstDnType = -9999;
                    float critWs = -9999;
                    float wsElev = -9999;
                    boundaryClass boundaryItem;
                    string boundaryProfile = "";

                    // This unordered query reads the dnType of whichever row comes back first,
                    // including Floodway rows and rows with no frequency. That single value (4 is
                    // labelled "Rating Curve" below) decides between the method-difference checks
                    // and the rating-curve checks.
                    strSQL = "Select * From boundaryCondition";
                    rsBoundary.Open(strSQL, mCon, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                    if (!rsBoundary.EOF && !rsBoundary.BOF)
                    {
                        rsBoundary.MoveFirst();
                        firstDnType = Convert.ToInt32(rsBoundary.Fields["dnType"].Value);
                    }
                    rsBoundary.Close();

                    // The profiles compared in the second pass, ordered by frequencyOrder from
                    // high to low. Floodway rows and rows with a NULL frequency are excluded.
                    strSQL = "Select * From boundaryCondition Where frequency is not Null And frequency <> 'Floodway' Order By frequencyOrder DESC";
                    rsBoundary.Open(strSQL, mCon, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                    if (!rsBoundary.EOF && !rsBoundary.BOF)
                    {
                        rsBoundary.MoveFirst();
                        while (!rsBoundary.EOF)
                        {
                            // These columns are cast without NULL tests, so a NULL in any of them
                            // throws and ends the whole check through the catch.
                            strRiver = (string)rsBoundary.Fields["river"].Value;
                            strReach = (string)rsBoundary.Fields["reach"].Value;
                            boundaryProfile = (string)rsBoundary.Fields["profile"].Value;
                            frequency = (string)rsBoundary.Fields["frequency"].Value;
                            // The method codes are converted to int but stored in float variables;
                            // the second pass casts them back through short.
                            upTypeValue = Convert.ToInt32(rsBoundary.Fields["upType"].Value);
                            dnTypeValue = Convert.ToInt32(rsBoundary.Fields["dnType"].Value);
                            upSlopeValue = (float)rsBoundary.Fields["upSlope"].Value;
                            dnSlopeValue = (float)rsBoundary.Fields["dnSlope"].Value;
                            knownWSUp = (float)rsBoundary.Fields["knownWSUp"].Value;
                            knownWSDn = (float)rsBoundary.Fields["knownWSDn"].Value;
                            dischargeStatusUp = (bool)rsBoundary.Fields["dischargeStatusUp"].Value;
                            wsElevStatusUp = (bool)rsBoundary.Fields["wsElevStatusUp"].Value;
                            dischargeStatusDn = (bool)rsBoundary.Fields["dischargeStatusDn"].Value;
                            wsElevStatusDn = (bool)rsBoundary.Fields["wsElevStatusDn"].Value;
                            // critWs and wsElev are not reset per row, so a NULL keeps the
                            // previous row's value, and a NULL on the first row leaves -9999.
                            critWs = DBNull.Value.Equals(rsBoundary.Fields["critWs"].Value) ? critWs : (float)rsBoundary.Fields["critWs"].Value;
                            wsElev = DBNull.Value.Equals(rsBoundary.Fields["wsElev"].Value) ? wsElev : (float)rsBoundary.Fields["wsElev"].Value;
                            // A new object per row keeps each list entry independent of the shared
                            // locals.
                            boundaryItem = new boundaryClass();
                            boundaryItem.river = strRiver;
                            boundaryItem.reach = strReach;
                            boundaryItem.profile = boundaryProfile;
                            boundaryItem.frequency = frequency;
                            boundaryItem.upType = upTypeValue;
                            boundaryItem.dnType = dnTypeValue;
                            boundaryItem.upSlope = upSlopeValue;
                            boundaryItem.dnSlope = dnSlopeValue;
                            boundaryItem.upKnownWs = knownWSUp;
                            boundaryItem.dnKnownWs = knownWSDn;
                            boundaryItem.upDischargeStatus = dischargeStatusUp;
                            boundaryItem.upWsElevStatus = wsElevStatusUp;
                            boundaryItem.dnDischargeStatus = dischargeStatusDn;
                            boundaryItem.dnWsElevStatus = wsElevStatusDn;
                            boundaryItem.critWs = critWs;
                            boundaryItem.wsElev = wsElev;
                            boundaryList.Add(boundaryItem);
                            rsBoundary.MoveNext();
                        }
                    }
                    rsBoundary.Close();
                    rsBoundary = null;
                    // Reset before the multipleProfile pass reuses these variables.
                    strRiver = "";
                    strReach = "";
                    rs = -9999;
                    strSTruc = "";

                    int upType = -9999;
                    int prevUpMethod = -9999;
                    float upSlope = -9999;
                    float prevUpSlope = -9999;
                    int dnType = -9999;
                    int prevDownMethod = -9999;
                    float dnSlope = -9999;
                    float prevDnSlope = -9999;
                    bool isUpMethodDifferent = false;
                    bool isDnMethodDifferent = false;
                    bool isUpSlopeDifferent = false;
                    bool isDnSlopeDifferent = false;
                    bool isAboveCritDepth = false;
                    string streamName = "";
                    string upMethod = "";
                    string downMethod = "";
                    string downMessage3 = "";
                    string upMessage3 = "";
                    string downMessage2 = "";
                    string upMessage2 = "";
                    i = 0;
                    // Tally of profiles per method code, by index 0 to 4. A code outside that
                    // range is not counted, so no "all profiles used code k" test can hold for it.
                    int[] arUpMethod = new int[5];
                    int[] arDownMethod = new int[5];
                    // Ends equal to the number of boundary rows. So arDownMethod[1] == tempCounter
                    // means every profile used code 1, which the switch labels Known W.S.
                    int tempCounter = 0;
                    // Start true and turn false once a profile's known water surface is below the
                    // previous profile's.
                    bool isSWSELIndeceasing_D = true;
                    bool isSWSELIndeceasing_U = true;
                    bool upDischargeStatus = false;
                    bool upWsElevStatus = false;
                    bool dnDischargeStatus = false;
                    bool dnWsElevStatus = false;
                    // upPrevSWSEL and downPrevSWSEL hold the current row's known elevations; the
                    // two Min variables hold the previous row's for comparison.
                    float upPrevSWSEL = -9999;
                    float downPrevSWSEL = -9999;
                    float upPrevMinSWSEL = -9999;
                    float downPrevMinSWSEL = -9999;
                    bool isCritUsedMoreThanOnce = false;
                    float q_Total = -9999;
                    float wSel = -9999;
                    float topwdthAct = -9999;
                    float velHead = -9999;
                    float prevQ = -9999;
                    float prevWspro = -9999;
                    float prevTopwdthact_Tol = -9999;
                    float prevVelHead_Tol = -9999;
                    string prevProfileName = "";
                    string uniqueIDPrev = "";
                    int secno_1 = -9999;
                    int secno_2 = -9999;
                    int prevSecno_1 = -9999;
                    int prevSecno_2 = -9999;
                    string sumTable = "";
                    string prevRiver = "";
                    string prevReach = "";
                    float prevRs = -9999;
                    string uniqueID = "";

                    // The HTML summary grows row by row in the pass below and is written as one
                    // report record with an empty messageId.
                    sumTable += "<table class='sum'>";
                    sumTable += "<tr>";
                    sumTable += "<th class='sum'>River</th>";
                    sumTable += "<th class='sum'>Reach</th>";
                    sumTable += "<th class='sum'>RS</th>";
                    sumTable += "<th class='sum'>WSEL</th>";
                    sumTable += "<th class='sum'>Q Total</th>";
                    sumTable += "<th class='sum'>Top Wdth Act</th>";
                    sumTable += "<th class='sum'>Vel Head</th>";
                    sumTable += "<th class='sum'>Profile</th>";
                    sumTable += "</tr>";

                    // Sorting by river, reach, rs DESC, frequencyOrder DESC keeps all profiles of
                    // a section together, so each row only needs comparing with the one before it.
                    strSQL = "Select * From multipleProfile Where frequency <> 'Floodway'" + "ORDER BY river,reach,rs DESC,frequencyOrder DESC";
                    rSMPCheckTable.Open(strSQL, mCon, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                    if (!rSMPCheckTable.EOF && !rSMPCheckTable.BOF)
                    {
                        rSMPCheckTable.MoveFirst();
                        while (!rSMPCheckTable.EOF)
                        {
                            // Reset per row, so a NULL column shows as -9999 in the table and in
                            // the comparisons.
                            strRiver = "";
                            strReach = "";
                            rs = -9999;
                            strSTruc = "";
                            q_Total = -9999;
                            wSel = -9999;
                            topwdthAct = -9999;
                            velHead = -9999;
                            secno_1 = -9999;
                            secno_2 = -9999;
                            strRiver = (string)rSMPCheckTable.Fields["river"].Value;
                            strReach = (string)rSMPCheckTable.Fields["reach"].Value;
                            // rs, river, reach, profile and frequency are cast without NULL tests,
                            // so a NULL there throws.
                            rs = (float)rSMPCheckTable.Fields["rs"].Value;
                            if (rSMPCheckTable.Fields["struc"].Value != DBNull.Value)
                            {
                                strSTruc = (string)rSMPCheckTable.Fields["struc"].Value;
                            }

                            // profileType is overwritten with the frequency, so messages and
                            // prevProfileName name profiles by frequency.
                            profileType = (string)rSMPCheckTable.Fields["profile"].Value;
                            frequency = (string)rSMPCheckTable.Fields["frequency"].Value;
                            profileType = frequency;

                            if (rSMPCheckTable.Fields["qtotal"].Value != DBNull.Value)
                            {
                                q_Total = (float)rSMPCheckTable.Fields["qTotal"].Value;
                            }
                            if (rSMPCheckTable.Fields["wsel"].Value != DBNull.Value)
                            {
                                wSel = (float)rSMPCheckTable.Fields["wSel"].Value;
                            }
                            if (rSMPCheckTable.Fields["topwdthact"].Value != DBNull.Value)
                            {
                                topwdthAct = (float)rSMPCheckTable.Fields["topwdthact"].Value;
                            }
                            if (rSMPCheckTable.Fields["velHead"].Value != DBNull.Value)
                            {
                                velHead = (float)rSMPCheckTable.Fields["velHead"].Value;
                            }
                            if (rSMPCheckTable.Fields["secno_1"].Value != DBNull.Value)
                            {
                                // The secno columns are unboxed as short, so they must be 16-bit
                                // integers.
                                secno_1 = (short)rSMPCheckTable.Fields["secno_1"].Value;
                            }
                            if (rSMPCheckTable.Fields["secno_2"].Value != DBNull.Value)
                            {
                                secno_2 = (short)rSMPCheckTable.Fields["secno_2"].Value;
                            }

                            // Section key. struc is part of it, so a structure row at the same rs
                            // is a different section; for example "Creek=Upper=1200=" versus
                            // "Creek=Upper=1200=B".
                            uniqueID = strRiver + "=" + strReach + "=" + rs.ToString() + "=" + strSTruc;



                            // The first row at a new rs prints rs; later profiles at the same rs
                            // get a blank rs cell. River and reach cells are blanked when they
                            // repeat the previous row: a second reach on the same river shows only
                            // the reach.
                            if (rs != prevRs)
                            {
                                sumTable += "<tr>";
                                if (prevRiver != strRiver)
                                {
                                    sumTable += "<td class='sum'>" + strRiver + "</td>";
                                    sumTable += "<td class='sum'>" + strReach + "</td>";

                                }
                                else
                                {
                                    // Blank cells keep every data row at eight columns, matching
                                    // the header.
                                    sumTable += "<td class='sum'>" + "&nbsp" + "</td>";
                                    if (prevReach != strReach)
                                    {
                                        sumTable += "<td class='sum'>" + strReach + "</td>";
                                    }
                                    else
                                    {
                                        sumTable += "<td class='sum'>" + "&nbsp" + "</td>";
                                    }

                                }
                                sumTable += "<td class='sum'>" + rs.ToString() + "</td>";
                                // Missing values print as -9999.
                                sumTable += "<td class='sum'>" + wSel.ToString() + "</td>";
                                sumTable += "<td class='sum'>" + q_Total.ToString() + "</td>";
                                sumTable += "<td class='sum'>" + topwdthAct.ToString() + "</td>";
                                sumTable += "<td class='sum'>" + velHead.ToString() + "</td>";
                                sumTable += "<td class='sum'>" + frequency + "</td>";
                                sumTable += "</tr>";
                            }
                            else
                            {
                                sumTable += "<tr>";
                                if (prevRiver != strRiver)
                                {
                                    sumTable += "<td class='sum'>" + strRiver + "</td>";
                                    sumTable += "<td class='sum'>" + strReach + "</td>";

                                }
                                else
                                {
                                    sumTable += "<td class='sum'>" + "&nbsp" + "</td>";
                                    if (prevReach != strReach)
                                    {
                                        sumTable += "<td class='sum'>" + strReach + "</td>";
                                    }
                                    else
                                    {
                                        sumTable += "<td class='sum'>" + "&nbsp" + "</td>";
                                    }

                                }
                                // Same row layout as above except for the blank rs cell.
                                sumTable += "<td class='sum'>" + "&nbsp" + "</td>";
                                sumTable += "<td class='sum'>" + wSel.ToString() + "</td>";
                                sumTable += "<td class='sum'>" + q_Total.ToString() + "</td>";
                                sumTable += "<td class='sum'>" + topwdthAct.ToString() + "</td>";
                                sumTable += "<td class='sum'>" + velHead.ToString() + "</td>";
                                sumTable += "<td class='sum'>" + frequency + "</td>";
                                sumTable += "</tr>";
                            }

                            // Comparisons run only between consecutive rows with the same section
                            // key, so the first profile of each section only seeds the previous
                            // values.
                            if (uniqueID == uniqueIDPrev)
                            {
                                // The discharge drops from the previous profile to this one; for
                                // example, prevQ 5000 and q_Total 4200 emit MP DC 01 with both
                                // values filled in.
                                if (prevQ > q_Total)
                                {
                                    messageId = "MP DC 01";
                                    message = getMessage(messageList, messageId);
                                    message = message.Replace("$profilename1$", prevProfileName);
                                    message = message.Replace("$profilename2$", profileType);
                                    message = message.Replace("$qtotal1$", prevQ.ToString());
                                    message = message.Replace("$qtotal2$", q_Total.ToString());
                                    msgTemp = message;
                                    updateReportRecord(rsReport, records, strRiver, strReach, rs.ToString(), strSTruc, checkType, messageId, message);
                                }
                                // The WSEL drop check is skipped for rows with a struc value.
                                if (prevWspro > wSel & strSTruc == "")
                                {
                                    messageId = "MP WS 01";
                                    message = getMessage(messageList, messageId);
                                    message = message.Replace("$profilename1$", prevProfileName);
                                    message = message.Replace("$profilename2$", profileType);
                                    message = message.Replace("$wsel1$", prevWspro.ToString());
                                    message = message.Replace("$wsel2$", wSel.ToString());
                                    msgTemp = message;
                                    updateReportRecord(rsReport, records, strRiver, strReach, rs.ToString(), strSTruc, checkType, messageId, message);
                                }
                                // Needs exactly equal top widths, a velocity-head drop greater
                                // than 0.5 and the listed secno values absent on both rows. For
                                // example, 2.1 then 1.4 gives 0.7 and emits MP TW 01.
                                if (prevTopwdthact_Tol == topwdthAct)
                                {
                                    if ((prevVelHead_Tol - velHead > 0.5) && secno_1 != 3 && secno_2 != 2 && prevSecno_1 != 3 && prevSecno_2 != 2)
                                    {
                                        messageId = "MP TW 01";
                                        message = getMessage(messageList, messageId);
                                        message = message.Replace("$profilename1$", prevProfileName);
                                        message = message.Replace("$profilename2$", profileType);
                                        message = message.Replace("$topwdthAct1$", prevTopwdthact_Tol.ToString());
                                        message = message.Replace("$topwdthAct2$", topwdthAct.ToString());
                                        msgTemp = message;
                                        updateReportRecord(rsReport, records, strRiver, strReach, rs.ToString(), strSTruc, checkType, messageId, message);
                                    }
                                }
                            }
                            // The previous values are updated on every row, including the first of
                            // a section, so the next row always compares with its immediate
                            // predecessor.
                            prevRiver = strRiver;
                            prevReach = strReach;
                            prevRs = rs;
                            prevTopwdthact_Tol = topwdthAct;
                            prevVelHead_Tol = velHead;
                            prevSecno_1 = secno_1;
                            prevSecno_2 = secno_2;
                            prevProfileName = profileType;
                            uniqueIDPrev = uniqueID;
                            prevQ = q_Total;
                            prevWspro = wSel;
                            rSMPCheckTable.MoveNext();
                        }
                    }
                    // The summary is closed and written even when no data rows were added, leaving
                    // only the header row.
                    sumTable += "</table>";
                    messageId = "";
                    // Written with empty location fields and an empty messageId, so it is not tied
                    // to any section.
                    updateReportRecord(rsReport, records, "", "", "", "", checkType, messageId, sumTable);
                    rSMPCheckTable.Close();

                    // The second pass walks the boundary profiles in frequencyOrder DESC order,
                    // tallies the method codes, builds per-profile detail lines and sets the
                    // difference flags. The findings after the loop use the values left by the
                    // last row.
                    if (boundaryList.Count > 0)
                    {
                        foreach (boundaryClass boundary in boundaryList)
                        {
                            i = i + 1;
                            tempCounter = tempCounter + 1;
                            strRiver = boundary.river;
                            strReach = boundary.reach;
                            profileType = boundary.profile;
                            frequency = boundary.frequency;
                            streamName = strRiver + ", " + strReach;
                            // The float codes are narrowed to short, then widened to int for the
                            // comparisons.
                            dnType = (short)boundary.dnType;
                            upType = (short)boundary.upType;
                            dnSlope = boundary.dnSlope;
                            upSlope = boundary.upSlope;
                            upPrevSWSEL = boundary.upKnownWs;
                            downPrevSWSEL = boundary.dnKnownWs;
                            upDischargeStatus = boundary.upDischargeStatus;
                            upWsElevStatus = boundary.upWsElevStatus;
                            dnDischargeStatus = boundary.dnDischargeStatus;
                            dnWsElevStatus = boundary.dnWsElevStatus;
                            critWs = boundary.critWs;
                            wsElev = boundary.wsElev;
                            isAboveCritDepth = false;

                            if (upType == 0) arUpMethod[0] = arUpMethod[0] + 1;
                            if (upType == 1) arUpMethod[1] = arUpMethod[1] + 1;
                            if (upType == 2) arUpMethod[2] = arUpMethod[2] + 1;
                            if (upType == 3) arUpMethod[3] = arUpMethod[3] + 1;
                            if (upType == 4) arUpMethod[4] = arUpMethod[4] + 1;
                            if (dnType == 0) arDownMethod[0] = arDownMethod[0] + 1;
                            if (dnType == 1) arDownMethod[1] = arDownMethod[1] + 1;
                            if (dnType == 2) arDownMethod[2] = arDownMethod[2] + 1;
                            if (dnType == 3) arDownMethod[3] = arDownMethod[3] + 1;
                            if (dnType == 4) arDownMethod[4] = arDownMethod[4] + 1;
                            string upMessage = "";
                            string downMessage = "";
                            // Codes 0 and any other unlisted value leave the label empty, so the
                            // detail line reads "computed from ."
                            switch (upType)
                            {
                                case 1:
                                    {
                                        upMessage = "Known W.S.";
                                        break;
                                    }
                                case 2:
                                    {
                                        upMessage = "Critical Depth";
                                        break;
                                    }
                                case 3:
                                    {
                                        upMessage = "Normal Depth";
                                        break;
                                    }
                                case 4:
                                    {
                                        upMessage = "Rating Curve";
                                        break;
                                    }
                            }

                            switch (dnType)
                            {
                                case 1:
                                    {
                                        downMessage = "Known W.S.";
                                        break;
                                    }
                                case 2:
                                    {
                                        downMessage = "Critical Depth";
                                        break;
                                    }
                                case 3:
                                    {
                                        downMessage = "Normal Depth";
                                        break;
                                    }
                                case 4:
                                    {
                                        downMessage = "Rating Curve";
                                        break;
                                    }
                            }
                            // These detail strings gain one line per boundary row across every
                            // river and reach, and are appended to the messages below.
                            upMethod = upMethod + "Starting WSEL of the " + frequency + " is computed from " + upMessage + ".<br>";
                            downMethod = downMethod + "Starting WSEL of the " + frequency + " is computed from " + downMessage + ".<br>";
                            downMessage2 = downMessage2 + "SWSEL of the " + frequency + " is at " + downPrevSWSEL.ToString() + "<br>";
                            upMessage2 = upMessage2 + "SWSEL of the " + frequency + " is at " + upPrevSWSEL.ToString() + "<br>";
                            downMessage3 = downMessage3 + "Starting WSEL of the " + frequency + " is computed from the ES of " + dnSlope + "<br>";
                            upMessage3 = upMessage3 + "Starting WSEL of the " + frequency + " is computed from the ES of " + upSlope + "<br>";
                            // Set when any profile's water surface exceeds its critical value; for
                            // example, wsElev 101.2 against critWs 100.8. When both are -9999 the
                            // test is false.
                            if (wsElev > critWs)
                            {
                                isCritUsedMoreThanOnce = true;
                            }
                            // The difference tests start at the second profile because the first
                            // has nothing to compare with.
                            if (i > 1)
                            {
                                // For example, known WS 102.0 on the first profile and 101.5 on
                                // the next clears the "increasing" flag.
                                if (upPrevMinSWSEL > upPrevSWSEL)
                                {
                                    isSWSELIndeceasing_U = false;
                                }
                                if (downPrevMinSWSEL > downPrevSWSEL)
                                {
                                    isSWSELIndeceasing_D = false;
                                }
                                if (prevUpMethod != upType)
                                {
                                    isUpMethodDifferent = true;
                                }
                                if (prevDownMethod != dnType)
                                {
                                    isDnMethodDifferent = true;
                                }

                                if (prevUpSlope != upSlope)
                                {
                                    isUpSlopeDifferent = true;
                                }

                                if (prevDnSlope != dnSlope)
                                {
                                    isDnSlopeDifferent = true;
                                }
                            }

                            // Keeps this row's values as the comparison base for the next row.
                            upPrevMinSWSEL = upPrevSWSEL;
                            downPrevMinSWSEL = downPrevSWSEL;
                            prevUpMethod = upType;
                            prevUpSlope = upSlope;
                            prevDownMethod = dnType;
                            prevDnSlope = dnSlope;
                        }
                        // Uses streamName, strRiver and strReach from the last boundary row, so
                        // each finding below is emitted at most once per run. The method checks
                        // are skipped when the first row's downstream code is 4.
                        if (isDnMethodDifferent && firstDnType != 4)
                        {
                            messageId = "MP SW 01DD";
                            message = getMessage(messageList, messageId);
                            message = message.Replace("$streamname$", streamName);
                            message = message + "<br>" + downMethod + "The same method should be used for all the profiles.";
                            msgTemp = message;
                            updateReportRecord(rsReport, records, strRiver, strReach, "", "", checkType, messageId, message);
                        }

                        if (isUpMethodDifferent && firstDnType != 4)
                        {
                            messageId = "MP SW 01UD";
                            message = getMessage(messageList, messageId);
                            message = message.Replace("$streamname$", streamName);
                            message = message + "<br>" + upMethod + "The same method should be used for all the profiles.";
                            msgTemp = message;
                            updateReportRecord(rsReport, records, strRiver, strReach, "", "", checkType, messageId, message);
                        }

                        // Every profile uses a downstream known WS and the elevations fall at
                        // least once; reported only for subcritical or mixed flow.
                        if (arDownMethod[1] == tempCounter && !(isSWSELIndeceasing_D))
                        {
                            if (flow == "Subcritical Flow" || flow == "Mixed Flow")
                            {
                                messageId = "MP KW 01D";
                                message = getMessage(messageList, messageId);
                                message = message.Replace("$streamname$", streamName);
                                message = message + "<br>" + downMessage2 + "" + "The starting water-surface elevations are not in an increasing order.  The SWSELs should be fixed or provide an explanation.";
                                msgTemp = message;
                                updateReportRecord(rsReport, records, strRiver, strReach, "", "", checkType, messageId, message);
                            }
                        }

                        // Every profile uses a downstream known WS, and the last row's downstream
                        // code is also 1; reported only for subcritical or mixed flow.
                        if (arDownMethod[1] == tempCounter & dnType == 1)
                        {
                            if (flow == "Subcritical Flow" || flow == "Mixed Flow")
                            {
                                messageId = "MP SW 01DK";
                                message = getMessage(messageList, messageId);
                                message = message.Replace("$streamname$", streamName);
                                msgTemp = message;
                                updateReportRecord(rsReport, records, strRiver, strReach, "", "", checkType, messageId, message);
                            }
                        }

                        // Every profile uses downstream code 3 (Normal Depth) and the slopes
                        // differ. rs still holds the last multipleProfile row's value.
                        if (arDownMethod[3] == tempCounter & isDnSlopeDifferent)
                        {
                            messageId = "MP SW 01DS";
                            message = getMessage(messageList, messageId);
                            message = message.Replace("$streamname$", streamName);
                            message = message + "<br>" + downMessage3 + "The Energy Slopes are different. The Energy Slopes should be the same or provide an explanation.";
                            msgTemp = message;
                            updateReportRecord(rsReport, records, strRiver, strReach, rs.ToString(), "", checkType, messageId, message);
                        }

                        // Every profile uses downstream code 2 (Critical Depth); reported only for
                        // subcritical or mixed flow.
                        if (arDownMethod[2] == tempCounter)
                        {
                            if (flow == "Subcritical Flow" || flow == "Mixed Flow")
                            {
                                messageId = "MP SW 01DC";
                                message = getMessage(messageList, messageId);
                                message = message.Replace("$streamname$", streamName);
                                msgTemp = message;
                                updateReportRecord(rsReport, records, strRiver, strReach, "", "", checkType, messageId, message);
                            }
                        }

                        // Any upstream slope differs between profiles; reported only for
                        // supercritical flow.
                        if (isUpSlopeDifferent)
                        {
                            if (flow == "Supercritical Flow")
                            {
                                messageId = "MP SW 01US";
                                message = getMessage(messageList, messageId);
                                message = message.Replace("$streamname$", streamName);
                                message = message + "<br>" + downMessage3 + "The Energy Slopes are different. The Energy Slopes should be the same or provide an explanation.";
                                msgTemp = message;
                                updateReportRecord(rsReport, records, strRiver, strReach, rs.ToString(), "", checkType, messageId, message);
                            }
                        }

                        if (arDownMethod[1] == tempCounter & isAboveCritDepth & flow == "Supercritical Flow")
                        {
                            messageId = "MP KW 02U";
                            message = getMessage(messageList, messageId);
                            message = message.Replace("$streamname$", streamName);
                            message = message + "<br>" + upMessage3 + "One or more of the starting water-surface elevations is more than the critical depth. The SWSELs should be fixed or use critical depth or provide an explanation.";
                            msgTemp = message;
                            updateReportRecord(rsReport, records, strRiver, strReach, "", "", checkType, messageId, message);
                        }

                        // Every profile uses upstream code 3, the flow is supercritical and some
                        // profile's wsElev exceeded critWs.
                        if (arUpMethod[3] == tempCounter & flow == "Supercritical Flow" & isCritUsedMoreThanOnce)
                        {
                            messageId = "MP ES 01U";
                            message = getMessage(messageList, messageId);
                            message = message.Replace("$streamname$", streamName);
                            message = message + "<br>" + upMessage3 + "The Energy Slopes are the same.  However, one of the SWSELs is more than the critical depth. Use a steeper Energy Slope or use Critical Depth or provide an explanation.";
                            msgTemp = message;
                            updateReportRecord(rsReport, records, strRiver, strReach, "", "", checkType, messageId, message);
                        }

                        // In the rating-curve checks, the discharge and WS-elevation statuses come
                        // from the last boundary row. Exactly one of the two being true emits MP
                        // RC 01D; both true emits MP SW 01DR below.
                        if (firstDnType == 4)
                        {
                            if (flow == "Subcritical Flow" || flow == "Mixed Flow")
                            {
                                if (!dnDischargeStatus & dnWsElevStatus || dnDischargeStatus & !(dnWsElevStatus))
                                {
                                    messageId = "MP RC 01D";
                                    message = getMessage(messageList, messageId);
                                    message = message.Replace("$streamname$", streamName);
                                    msgTemp = message;
                                    updateReportRecord(rsReport, records, strRiver, strReach, rs.ToString(), "", checkType, messageId, message);
                                }
                            }
                        }

                        // The same exactly-one test on the upstream statuses, for supercritical or
                        // mixed flow.
                        if (firstDnType == 4)
                        {
                            if (flow == "Supercritical Flow" || flow == "Mixed Flow")
                            {
                                if (!upDischargeStatus & upWsElevStatus || upDischargeStatus & !(upWsElevStatus))
                                {
                                    messageId = "MP RC 01U";
                                    message = getMessage(messageList, messageId);
                                    message = message.Replace("$streamname$", streamName);
                                    message = message + "<br>" + downMessage2;
                                    msgTemp = message;
                                    updateReportRecord(rsReport, records, strRiver, strReach, "", "", checkType, messageId, message);
                                }
                            }
                        }

                        // Every profile uses an upstream known WS and the elevations fall at least
                        // once. This emits MP KW 01U with detail, and the next block emits MP SW
                        // 01UK under the same conditions.
                        if (arUpMethod[1] == tempCounter & (flow == "Supercritical Flow" | flow == "Mixed Flow") & !(isSWSELIndeceasing_U))
                        {
                            messageId = "MP KW 01U";
                            message = getMessage(messageList, messageId);
                            message = message.Replace("$streamname$", streamName);
                            message = message + "<br>" + upMessage2 + "" + "The starting water-surface elevations are not in an increasing order. The SWSELs should be fixed or use energy slope or provide an explanation.";
                            msgTemp = message;
                            updateReportRecord(rsReport, records, strRiver, strReach, "", "", checkType, messageId, message);
                        }

                        if (arUpMethod[1] == tempCounter)
                        {
                            if (flow == "Supercritical Flow" || flow == "Mixed Flow")
                            {
                                if (!(isSWSELIndeceasing_U))
                                {
                                    messageId = "MP SW 01UK";
                                    message = getMessage(messageList, messageId);
                                    message = message.Replace("$streamname$", streamName);
                                    msgTemp = message;
                                    updateReportRecord(rsReport, records, strRiver, strReach, "", "", checkType, messageId, message);
                                }
                            }
                        }

                        // Both downstream statuses true, with the first row's downstream code 4
                        // and subcritical or mixed flow.
                        if (firstDnType == 4)
                        {
                            if (flow == "Subcritical Flow" || flow == "Mixed Flow")
                            {
                                if (dnDischargeStatus & dnWsElevStatus)
                                {
                                    messageId = "MP SW 01DR";
                                    message = getMessage(messageList, messageId);
                                    message = message.Replace("$streamname$", streamName);
                                    msgTemp = message;
                                    updateReportRecord(rsReport, records, strRiver, strReach, "", "", checkType, messageId, message);
                                }
                            }
                        }

                        // Both upstream statuses true, with the first row's downstream code 4 and
                        // supercritical or mixed flow.
                        if (firstDnType == 4)
                        {
                            if (flow == "Supercritical Flow" || flow == "Mixed Flow")
                            {
                                if (upDischargeStatus & upWsElevStatus)
                                {
                                    messageId = "MP SW 01UR";
                                    message = getMessage(messageList, messageId);
                                    message = message.Replace("$streamname$", streamName);
                                    msgTemp = message;
                                    updateReportRecord(rsReport, records, strRiver, strReach, "", "", checkType, messageId, message);
                                }
                            }
                        }
                    }

                    // rsReport is closed only after both passes have written all their findings.
                    rsReport.Close();
                    rSMPCheckTable = null;
                    rsReport = null;
                    records = null;
                    cMessage = null;
                    messageList = null;
                }
                return true;
            }
            catch (System.Exception ex)
            {
                // Drops the references, logs the error and then shows the full exception text,
                // stack trace included, before returning false.
                rSMPCheckTable = null;
                rsReport = null;
                records = null;
                cMessage = null;
                messageList = null;
                writeToErrorLog(ex.Message, ex.StackTrace, "multipleProfileCheck()");
                System.Windows.Forms.MessageBox.Show("Errors: " + ex.ToString(), "multipleProfileCheck");
                return false;
            }
        }
    }
}
