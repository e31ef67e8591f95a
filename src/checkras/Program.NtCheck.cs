/*
 * Runs the Manning n and coefficient check over a model database and writes each finding as a row
 * of the report table. ntCheck loads the NT message texts from the system connection. It writes an
 * HTML table of every nt row and a minimum/maximum table, then groups nt rows by station and flags
 * out-of-range n values and coefficients. Next it compares channel n across numbered sections
 * around the structures listed in tmp, and flags stations that have verticalNValue rows. Every
 * finding goes through updateReportRecord, and failures are appended to a log by writeToErrorLog.
 */
using ADODB;
using System;
using System.Collections;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

namespace checkras
{
    static partial class Program
    {
        /// <summary>
        /// Returns true once every stage has run, or false after logging if any step throws. sysCon
        /// supplies the message texts; mCon holds the report, nt, tmp and verticalNValue tables.
        /// All stages share the open report recordset and the loaded message list, so both must be
        /// ready before the first finding is written.
        /// </summary>
        public static bool ntCheck(Connection sysCon, Connection mCon)
        {
            // Passed as both the field-list and the value arguments of Recordset.AddNew in
            // updateReportRecord, so AddNew adds an empty row that is then filled field by field.
            Object oMissing = Missing.Value;
            ADODB.Recordset reportRec = new ADODB.Recordset();
            ADODB.Recordset ntRec = new ADODB.Recordset();
            ADODB.Recordset verticalNValueRec = new ADODB.Recordset();
            ADODB.Recordset crossSecRec = new ADODB.Recordset();
            ADODB.Recordset tmpRec = new ADODB.Recordset();
            messageClass msg = new messageClass();

            // Holds messageClass entries loaded from the message table; getMessage searches it by
            // id for every finding.
            ArrayList messageArray = new ArrayList();
            // List of station groups: each element is an ArrayList of ntClass rows sharing river,
            // reach, rs and struc, in the order the nt query returned them.
            ArrayList nChlList = new ArrayList();
            // Group currently being filled; it is pushed into nChlList when the station key
            // changes.
            ArrayList nTmpArray = new ArrayList();
            String sqlm = "";
            String messageId = "";
            String messageStr = "";
            String checkType = "NT CHECK";
            String river = "";
            String reach = "";
            String rs = "";
            String struc = "";
            String prevRiver = "";
            String prevReach = "";
            String crossSecStr = "";


            float nlob;
            float nrob;
            float nCh;
            // -9999 marks a missing value throughout. The minimum trackers start at 9999 and the
            // maximum trackers at -9999, so the first real value replaces both; a column with no
            // values at all shows 9999 as minimum and -9999 as maximum in the summary table.
            float maxnlob = -9999;
            float minnlob = 9999;
            float maxnrob = -9999;
            float minnrob = 9999;
            float maxnCh = -9999;
            float minnCh = 9999;
            float maxnCc = -9999;
            float minnCc = 9999;
            float maxnCe = -9999;
            float minnCe = 9999;
            float lob = -9999;
            float rob = -9999;
            float chl = -9999;
            float cc = -9999;
            float ce = -9999;

            String rsLob = "";
            String rsRob = "";
            String rsChl = "";
            String rsCc = "";
            String rsCe = "";

            String prevField = "";
            String rss;
            // Section number derived from secno_1 and secno_2: -99 for a row with neither and no
            // structure, -88 for a structure not named Bridge, 99 for a bridge.
            int secnum = -9999;
            int secnum1 = -9999;
            int secnum2 = -9999;
            // Smallest channel n in the current group, reset to 9999 for each group.
            float minChlNVal = 9999;
            float lobNVal = -9999;
            float robNVal = -9999;

            // Per-group flags set when any row crosses a threshold: tLob/tRob for overbank n under
            // 0.03, tLob2/tRob2 for overbank n above 0.2, tCh1 for channel n of at least 0.025,
            // and tCh2 for channel n above 0.1.
            bool tLob = false;
            bool tLob2 = false;
            bool tRob = false;
            bool tRob2 = false;
            bool tCh1 = false;
            bool tCh2 = false;
            int lobCnt = 0;
            int chlCnt = 0;
            int robCnt = 0;

            // Parity of the oddeven column of a tmp row: 0 selects the secno_2 and secnostruc2
            // columns, 1 selects secno_1 and secnostruc1.
            int oddEven = -9999;
            // secNCm holds the smallest channel n found for section N around the current
            // structure, and secNRs the river station of that section; secChlUp and secChlDn hold
            // the smallest channel n on structure rows whose struc contains -UP or -DN.
            float sec1Cm = -9999;
            float sec2Cm = -9999;
            float sec3Cm = -9999;
            float sec4Cm = -9999;
            float sec1Rs = -9999;
            float sec2Rs = -9999;
            float sec3Rs = -9999;
            float sec4Rs = -9999;
            float secRs = -9999;
            float secChlUp = -9999;
            float secChlDn = -9999;
            String tempStr = "";

            try
            {

                sqlm = "Select * From report";
                // Kept open for the whole check; each updateReportRecord call appends one row to
                // it and writes that row with UpdateBatch.
                reportRec.Open(sqlm, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);

                //Get check message info into a Recordset
                sqlm = "Select * From message Where left(messageId,2) = 'NT'";
                // Only message ids whose first two characters are NT are loaded. Rows with a null
                // message are skipped, so getMessage returns an empty string for their ids.
                tmpRec.Open(sqlm, sysCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);



                if ((!tmpRec.EOF) && (!tmpRec.BOF))
                {
                    tmpRec.MoveFirst();
                    while (!tmpRec.EOF)
                    {
                        messageId = (string)tmpRec.Fields["messageid"].Value;
                        if (tmpRec.Fields["message"].Value != DBNull.Value)
                        {
                            messageStr = (string)tmpRec.Fields["message"].Value;
                            msg = new messageClass();
                            msg.messageid = messageId;
                            msg.message = messageStr;
                            messageArray.Add(msg);
                        }
                        tmpRec.MoveNext();
                    }
                }
                tmpRec.Close();


                // Header of the HTML table listing every nt row; the whole table is later stored
                // as a single report row with no river, reach or message id.
                tempStr += "<table class='sum'>";
                tempStr += "<tr>";
                tempStr += "<th class='sum'>River</th>";
                tempStr += "<th class='sum'>Reach</th>";
                tempStr += "<th class='sum'>RS</th>";
                tempStr += "<th class='sum'>Structure</th>";
                tempStr += "<th class='sum'>NLOB</th>";
                tempStr += "<th class='sum'>NCHL</th>";
                tempStr += "<th class='sum'>NROB</th>";
                tempStr += "<th class='sum'>CNTR</th>";
                tempStr += "<th class='sum'>EXP</th>";
                tempStr += "</tr>";

                //Get All nt records into a Recordset.  Used for all Manning N checks.
                ntClass nt = null;
                sqlm = "Select * From nt";
                // Rows are handled in the order the query returns them. Grouping below only merges
                // consecutive rows with the same key, so rows of one station that are not adjacent
                // form separate groups.
                ntRec.Open(sqlm, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);

                if ((!ntRec.EOF) && (!ntRec.BOF))
                {
                    ntRec.MoveFirst();
                    while (!ntRec.EOF)
                    {
                        // Reset per row so a null column reads as -9999 and a missing struc as an
                        // empty string.
                        struc = "";
                        nlob = -9999;
                        nCh = -9999;
                        nrob = -9999;
                        cc = -9999;
                        ce = -9999;
                        secnum = -9999;


                        river = (string)ntRec.Fields["river"].Value;
                        reach = (string)ntRec.Fields["reach"].Value;
                        rs = Convert.ToString(ntRec.Fields["rs"].Value);
                        if (ntRec.Fields["struc"].Value != DBNull.Value)
                        {
                            struc = (string)ntRec.Fields["struc"].Value;
                        }

                        // Station key deciding grouping and whether the HTML row shows station and
                        // structure; river A, reach B, rs 100 and no structure give A=B=100=.
                        rss = river + "=" + reach + "=" + rs + "=" + struc;
                        if (ntRec.Fields["nLob"].Value != DBNull.Value)
                        {
                            // Unboxing requires the column to hold a single-precision value; any
                            // other numeric type throws and ends the check with false.
                            nlob = (float)ntRec.Fields["nLob"].Value;
                            rsLob = nlob.ToString();

                            // The range covers every non-null value across all rows; a null cell
                            // leaves both trackers untouched and shows &nbsp in the table.
                            if (maxnlob <= nlob)
                            {
                                maxnlob = nlob;
                            }

                            if (minnlob >= nlob)
                            {
                                minnlob = nlob;
                            }
                        }
                        else
                        {
                            rsLob = "&nbsp";
                        }

                        if (ntRec.Fields["nChl"].Value != DBNull.Value)
                        {
                            nCh = (float)ntRec.Fields["nChl"].Value;
                            rsChl = nCh.ToString();

                            if (maxnCh <= nCh)
                            {
                                maxnCh = nCh;
                            }
                            if (minnCh >= nCh)
                            {
                                minnCh = nCh;
                            }
                        }
                        else
                        {
                            rsChl = "&nbsp";
                        }
                        if (ntRec.Fields["nRob"].Value != DBNull.Value)
                        {
                            nrob = (float)ntRec.Fields["nRob"].Value;
                            rsRob = nrob.ToString();

                            if (maxnrob <= nrob)
                            {
                                maxnrob = nrob;
                            }
                            if (minnrob >= nrob)
                            {
                                minnrob = nrob;
                            }
                        }
                        else
                        {
                            rsRob = "&nbsp";
                        }
                        if (ntRec.Fields["cntr"].Value != DBNull.Value)
                        {
                            cc = (float)ntRec.Fields["cntr"].Value;
                            rsCc = cc.ToString();
                            if (maxnCc <= cc)
                            {
                                maxnCc = cc;
                            }
                            if (minnCc >= cc)
                            {
                                minnCc = cc;
                            }
                        }
                        else
                        {
                            rsCc = "&nbsp";
                        }
                        if (ntRec.Fields["exp"].Value != DBNull.Value)
                        {
                            ce = (float)ntRec.Fields["exp"].Value;
                            rsCe = ce.ToString();
                            if (maxnCe <= ce)
                            {
                                maxnCe = ce;
                            }
                            if (minnCe >= ce)
                            {
                                minnCe = ce;
                            }
                        }
                        else
                        {
                            rsCe = "&nbsp";
                        }
                        // Derives one section number from the two section columns. With only one
                        // present that one is used; with both, the pair maps to a single number;
                        // with neither, the structure decides.
                        if ((ntRec.Fields["secno_1"].Value != DBNull.Value) && (ntRec.Fields["secno_2"].Value == DBNull.Value))
                        {
                            secnum = Convert.ToInt32(ntRec.Fields["secno_1"].Value);
                        }
                        else if ((ntRec.Fields["secno_1"].Value == DBNull.Value) && (ntRec.Fields["secno_2"].Value != DBNull.Value))
                        {
                            secnum = Convert.ToInt32(ntRec.Fields["secno_2"].Value);
                        }
                        else if ((ntRec.Fields["secno_1"].Value != DBNull.Value) && (ntRec.Fields["secno_2"].Value != DBNull.Value))
                        {
                            // With both present the result defaults to secno_1, while the pairs
                            // {2,4}, {1,3} and {1,4} in either order map to 2, 3 and 4. For
                            // example, 4 and 1 give 4, while 1 and 2 give 1.
                            secnum1 = Convert.ToInt32(ntRec.Fields["secno_1"].Value);
                            secnum2 = Convert.ToInt32(ntRec.Fields["secno_2"].Value);
                            secnum = secnum1;
                            if ((secnum1 == 2 && secnum2 == 4) || (secnum1 == 4 && secnum2 == 2))
                            {
                                secnum = 2;
                            }
                            else if ((secnum1 == 1 && secnum2 == 3) || (secnum1 == 3 && secnum2 == 1))
                            {
                                secnum = 3;
                            }
                            else if ((secnum1 == 1 && secnum2 == 4) || (secnum1 == 4 && secnum2 == 1))
                            {
                                secnum = 4;
                            }

                        }
                        else if ((ntRec.Fields["secno_1"].Value == DBNull.Value) && (ntRec.Fields["secno_2"].Value == DBNull.Value))
                        {
                            //bridge check should be for all types of bridges
                            if (struc != "")
                            {
                                // Any structure name containing Bridge, with that exact case, gets
                                // 99. Other structures get -88 and plain cross sections -99, the
                                // only value the NT TL 02 check tests.
                                if (struc.IndexOf("Bridge") != -1)
                                {
                                    secnum = 99;
                                }
                                else
                                {
                                    secnum = -88;
                                }
                            }
                            else
                            {
                                secnum = -99;
                            }
                        }

                        // Copy of the row carried into nChlList for the per-group checks; missing
                        // values remain -9999.
                        nt = new ntClass();
                        nt.river = river;
                        nt.reach = reach;
                        nt.RiverStation = rs;
                        nt.struc = struc;
                        nt.LeftOverbank = nlob;
                        nt.Channel = nCh;
                        nt.RightOverbank = nrob;
                        nt.ContractionCoef = cc;
                        nt.ExpansionCoef = ce;
                        nt.secnum = secnum;


                        // True whenever river or reach differs from the previous row, so a
                        // river/reach heading row is written at the first row and at each change
                        // of either.
                        if (((prevRiver == river) && (prevReach != reach)) || ((prevRiver != river) && (prevReach == reach)) || ((prevRiver != river) && (prevReach != reach)))
                        {
                            tempStr += "<tr>";
                            tempStr += "<td class='sum'>" + river + "</td>";
                            tempStr += "<td class='sum'>" + reach + "</td>";
                            tempStr += "<td class='sum'>&nbsp</td>";
                            tempStr += "<td class='sum'>&nbsp</td>";
                            tempStr += "<td class='sum'>&nbsp</td>";
                            tempStr += "<td class='sum'>&nbsp</td>";
                            tempStr += "<td class='sum'>&nbsp</td>";
                            tempStr += "<td class='sum'>&nbsp</td>";
                            tempStr += "<td class='sum'>&nbsp</td>";
                            tempStr += "</tr>";
                        }
                        // A new station key closes the current group and starts a new one with
                        // this row. On the first row the initial empty list is pushed; the group
                        // checks skip it because its count is zero.
                        if (prevField != rss)
                        {
                            nChlList.Add(nTmpArray);
                            nTmpArray = new ArrayList();
                            nTmpArray.Add(nt);
                            tempStr += "<tr>";
                            tempStr += "<td class='sum'>&nbsp</td>";
                            tempStr += "<td class='sum'>&nbsp</td>";
                            tempStr += "<td class='sum'>" + rs + "</td>";
                            if (struc != "")
                            {
                                tempStr += "<td class='sum'>" + struc + "</td>";
                            }
                            else
                            {
                                tempStr += "<td class='sum'>&nbsp</td>";
                            }
                            tempStr += "<td class='sum'>" + rsLob + "</td>";
                            tempStr += "<td class='sum'>" + rsChl + "</td>";
                            tempStr += "<td class='sum'>" + rsRob + "</td>";
                            tempStr += "<td class='sum'>" + rsCc + "</td>";
                            tempStr += "<td class='sum'>" + rsCe + "</td>";
                            tempStr += "</tr>";
                        }
                        else
                        {
                            // Further rows of the same station leave the river, reach, rs and
                            // structure cells blank and join the current group.
                            tempStr += "<tr>";
                            tempStr += "<td class='sum'>&nbsp</td>";
                            tempStr += "<td class='sum'>&nbsp</td>";
                            tempStr += "<td class='sum'>&nbsp</td>";
                            tempStr += "<td class='sum'>&nbsp</td>";
                            tempStr += "<td class='sum'>" + rsLob + "</td>";
                            tempStr += "<td class='sum'>" + rsChl + "</td>";
                            tempStr += "<td class='sum'>" + rsRob + "</td>";
                            tempStr += "<td class='sum'>" + rsCc + "</td>";
                            tempStr += "<td class='sum'>" + rsCe + "</td>";
                            tempStr += "</tr>";
                            nTmpArray.Add(nt);
                        }
                        prevRiver = river;
                        prevReach = reach;
                        prevField = rss;
                        ntRec.MoveNext();
                    }
                    // Pushes the last group, which no key change would otherwise close.
                    nChlList.Add(nTmpArray);
                }
                ntRec.Close();

                tempStr += "</table>";
                // Stores the whole station table as one report row with an empty message id.
                updateReportRecord(reportRec, oMissing, "", "", "", "", checkType, "", tempStr);

                // struc is reused here only as the quoted n label in the row captions.
                struc = "\"n\"";
                tempStr = "<table class='sum'>";
                tempStr += "<tr>";
                tempStr += "<th class='sum'>&nbsp</th>";
                tempStr += "<th class='sum'>Minimum</th>";
                tempStr += "<th class='sum'>Maximum</th>";
                tempStr += "</tr>";
                tempStr += "<tr>";
                tempStr += "<td class='sum'>Left Overbank " + struc + " Value</td>";
                tempStr += "<td class='sum'>" + minnlob + "</td>";
                tempStr += "<td class='sum'>" + maxnlob + "</td>";
                tempStr += "</tr>";
                tempStr += "<tr>";
                tempStr += "<td class='sum'>Right Overbank " + struc + " Value</td>";
                tempStr += "<td class='sum'>" + minnrob + "</td>";
                tempStr += "<td class='sum'>" + maxnrob + "</td>";
                tempStr += "</tr>";
                tempStr += "<tr>";
                tempStr += "<td class='sum'>Channel " + struc + " Value</td>";
                tempStr += "<td class='sum'>" + minnCh + "</td>";
                tempStr += "<td class='sum'>" + maxnCh + "</td>";
                tempStr += "</tr>";
                tempStr += "<tr>";
                tempStr += "<td class='sum'>Contraction Coefficient</td>";
                tempStr += "<td class='sum'>" + minnCc + "</td>";
                tempStr += "<td class='sum'>" + maxnCc + "</td>";
                tempStr += "</tr>";
                tempStr += "<tr>";
                tempStr += "<td class='sum'>Expansion Coefficient</td>";
                tempStr += "<td class='sum'>" + minnCe + "</td>";
                tempStr += "<td class='sum'>" + maxnCe + "</td>";
                tempStr += "</tr>";
                tempStr += "</table>";
                // Second report row, holding the minimum and maximum of each column over all nt
                // rows.
                updateReportRecord(reportRec, oMissing, "", "", "", "", checkType, "", tempStr);



                float rsValue;
                if (nChlList.Count > 0)
                {
                    foreach (ArrayList arrlist in nChlList)
                    {
                        // Skips the empty first group pushed before any row was read.
                        if (arrlist.Count > 0)
                        {
                            // Flags, counters and the channel minimum are reset per group so
                            // results never carry over between stations.
                            tLob = false;
                            tLob2 = false;
                            tRob = false;
                            tRob2 = false;
                            tCh1 = false;
                            tCh2 = false;
                            lobCnt = 0;
                            chlCnt = 0;
                            robCnt = 0;
                            minChlNVal = 9999;

                            // After this loop river, reach, rs, struc, cc, ce and secnum hold the
                            // values of the last row in the group. The coefficient checks and the
                            // report rows use those values.
                            foreach (ntClass nts in arrlist)
                            {
                                river = nts.river;
                                reach = nts.reach;
                                rs = nts.RiverStation;
                                struc = nts.struc;
                                lob = nts.LeftOverbank;
                                rob = nts.RightOverbank;
                                chl = nts.Channel;
                                cc = nts.ContractionCoef;
                                ce = nts.ExpansionCoef;
                                secnum = nts.secnum;

                                // Math.Round to two places yields a double that compares cleanly
                                // with the decimal literal; 0.0299 rounds to 0.03 and does not set
                                // tLob. The -9999 guard keeps a missing value from counting as
                                // low.
                                if ((lob != -9999) && (Math.Round(lob, 2) < 0.03))
                                {
                                    tLob = true;
                                }
                                if ((rob != -9999) && (Math.Round(rob, 2) < 0.03))
                                {
                                    tRob = true;
                                }
                                // Any channel value of at least 0.025, unrounded, sets tCh1, so NT
                                // RC 03C fires only when every channel value in the group is below
                                // 0.025.
                                if ((chl != -9999) && (chl >= 0.025))
                                {
                                    tCh1 = true;
                                }
                                // The upper checks need no missing-value guard, because -9999
                                // rounds to -9999, which never exceeds 0.2 or 0.1.
                                if (Math.Round(lob, 2) > 0.2)
                                {
                                    tLob2 = true;
                                }
                                if (Math.Round(rob, 2) > 0.2)
                                {
                                    tRob2 = true;
                                }
                                if (Math.Round(chl, 2) > 0.1)
                                {
                                    tCh2 = true;
                                }
                                // lobCnt only records that a value exists. lobNVal ends as the
                                // last non-missing left overbank value in the group, and robNVal
                                // below likewise for the right overbank.
                                if (lob != -9999)
                                {
                                    lobCnt = 1;
                                    if (lobCnt == 1)
                                    {
                                        lobNVal = lob;
                                    }
                                }
                                // Keeps the smallest channel value; for 0.05, 0.04 and 0.045,
                                // minChlNVal ends at 0.04.
                                if (chl != -9999)
                                {
                                    chlCnt = 1;
                                    if (chl <= minChlNVal)
                                    {
                                        minChlNVal = chl;
                                    }
                                }
                                if (rob != -9999)
                                {
                                    robCnt = 1;
                                    if (robCnt == 1)
                                    {
                                        robNVal = rob;
                                    }
                                }
                            }

                            // Sections 2, 3 and 4 expect contraction 0.3 and expansion 0.5. Either
                            // one differing after rounding to two places reports the section's own
                            // message, with the actual values filled into $cc$ and $ce$; a missing
                            // coefficient reads as -9999 and is reported too.
                            if ((secnum == 2) && (Math.Round(cc, 2) != 0.3 || Math.Round(ce, 2) != 0.5))
                            {
                                messageId = "NT TL 01S2";
                                messageStr = getMessage(messageArray, messageId);
                                messageStr = messageStr.Replace("$cc$", cc.ToString());
                                messageStr = messageStr.Replace("$ce$", ce.ToString());
                                tempStr = messageStr;
                                updateReportRecord(reportRec, oMissing, river, reach, rs, struc, checkType, messageId, tempStr);
                            }
                            if ((secnum == 3) && (Math.Round(cc, 2) != 0.3 || Math.Round(ce, 2) != 0.5))
                            {
                                messageId = "NT TL 01S3";
                                messageStr = getMessage(messageArray, messageId);
                                messageStr = messageStr.Replace("$cc$", cc.ToString());
                                messageStr = messageStr.Replace("$ce$", ce.ToString());
                                tempStr = messageStr;
                                updateReportRecord(reportRec, oMissing, river, reach, rs, struc, checkType, messageId, tempStr);
                            }
                            if ((secnum == 4) && (Math.Round(cc, 2) != 0.3 || Math.Round(ce, 2) != 0.5))
                            {
                                messageId = "NT TL 01S4";
                                messageStr = getMessage(messageArray, messageId);
                                messageStr = messageStr.Replace("$cc$", cc.ToString());
                                messageStr = messageStr.Replace("$ce$", ce.ToString());
                                tempStr = messageStr;
                                updateReportRecord(reportRec, oMissing, river, reach, rs, struc, checkType, messageId, tempStr);
                            }
                            // Plain cross sections expect contraction 0.1 and expansion 0.3;
                            // bridges (99) and other structures (-88) get no coefficient check
                            // here.
                            if ((secnum == -99) && (Math.Round(cc, 2) != 0.1 || Math.Round(ce, 2) != 0.3))
                            {
                                messageId = "NT TL 02";
                                messageStr = getMessage(messageArray, messageId);
                                messageStr = messageStr.Replace("$cc$", cc.ToString());
                                messageStr = messageStr.Replace("$ce$", ce.ToString());
                                tempStr = messageStr;
                                updateReportRecord(reportRec, oMissing, river, reach, rs, struc, checkType, messageId, tempStr);
                            }
                            // Each flag yields at most one report row per group, even when several
                            // rows in the group crossed the threshold.
                            if (tLob)
                            {
                                messageId = "NT RC 01L";
                                messageStr = getMessage(messageArray, messageId);
                                tempStr = messageStr;
                                updateReportRecord(reportRec, oMissing, river, reach, rs, struc, checkType, messageId, tempStr);
                            }
                            if (tRob)
                            {
                                messageId = "NT RC 01R";
                                messageStr = getMessage(messageArray, messageId);
                                tempStr = messageStr;
                                updateReportRecord(reportRec, oMissing, river, reach, rs, struc, checkType, messageId, tempStr);
                            }
                            if (tLob2)
                            {
                                messageId = "NT RC 02L";
                                messageStr = getMessage(messageArray, messageId);
                                tempStr = messageStr;
                                updateReportRecord(reportRec, oMissing, river, reach, rs, struc, checkType, messageId, tempStr);
                            }
                            if (tRob2)
                            {
                                messageId = "NT RC 02R";
                                messageStr = getMessage(messageArray, messageId);
                                tempStr = messageStr;
                                updateReportRecord(reportRec, oMissing, river, reach, rs, struc, checkType, messageId, tempStr);
                            }
                            // chlCnt > 0 keeps a group with no channel value at all from being
                            // reported.
                            if ((!tCh1) && (chlCnt > 0))
                            {
                                messageId = "NT RC 03C";
                                messageStr = getMessage(messageArray, messageId);
                                tempStr = messageStr;
                                updateReportRecord(reportRec, oMissing, river, reach, rs, struc, checkType, messageId, tempStr);
                            }
                            if (tCh2)
                            {
                                messageId = "NT RC 04C";
                                messageStr = getMessage(messageArray, messageId);
                                tempStr = messageStr;
                                updateReportRecord(reportRec, oMissing, river, reach, rs, struc, checkType, messageId, tempStr);
                            }
                            // Reports when both overbank values are at or below the smallest
                            // channel n. For example, lob 0.035, rob 0.04 and a channel minimum of
                            // 0.04 report, while rob 0.05 would not.
                            if ((lobCnt == 1) && (robCnt == 1) && (chlCnt > 0))
                            {
                                if ((lobNVal <= minChlNVal) && (robNVal <= minChlNVal))
                                {
                                    messageId = "NT RC 05";
                                    messageStr = getMessage(messageArray, messageId);
                                    messageStr = messageStr.Replace("$nlob$", lobNVal.ToString());
                                    messageStr = messageStr.Replace("$nrob$", robNVal.ToString());
                                    messageStr = messageStr.Replace("$nch$", minChlNVal.ToString());
                                    tempStr = messageStr;
                                    updateReportRecord(reportRec, oMissing, river, reach, rs, struc, checkType, messageId, tempStr);
                                }
                            }
                        }
                    }
                }

                // One row per structure from tmp, ordered by oddeven; the parity of oddeven
                // decides which section and struc-reference columns the nt lookup below uses.
                sqlm = "Select distinct river,reach,rs,struc,oddeven From tmp Where struc is not Null Order By oddeven";
                verticalNValueRec.Open(sqlm, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);



                if ((!verticalNValueRec.EOF) && (!verticalNValueRec.BOF))
                {
                    verticalNValueRec.MoveFirst();
                    while (!verticalNValueRec.EOF)
                    {
                        river = (string)verticalNValueRec.Fields["river"].Value;
                        reach = (string)verticalNValueRec.Fields["reach"].Value;
                        rs = Convert.ToString(verticalNValueRec.Fields["rs"].Value);
                        struc = (string)verticalNValueRec.Fields["struc"].Value;
                        oddEven = Convert.ToInt32(verticalNValueRec.Fields["oddeven"].Value) % 2;
                        // MultiOpen structures get no section comparison.
                        if (struc != "MultiOpen")
                        {
                            if (oddEven == 0)
                            {
                                // Finds nt rows with a channel value at the structure's own
                                // station or whose secnostruc2 refers to it, sorted by ascending
                                // nchl. Quotes in river and reach are doubled to stay inside the
                                // literals, but rs goes in unquoted, so it must be numeric text.
                                sqlm = "Select * From nt Where river='" + river.Replace("'", "''") + "' And reach='" + reach.Replace("'", "''") + "' And (rs = " + rs + " Or secnostruc2=" + rs + ") And nchl is not Null Order By [nchl]";
                            }
                            else
                            {
                                // Odd parity matches on secnostruc1 instead.
                                sqlm = "Select * From nt Where river='" + river.Replace("'", "''") + "' And reach='" + reach.Replace("'", "''") + "' And (rs = " + rs + " Or secnostruc1=" + rs + ") And nchl is not Null Order By [nchl]";
                            }
                            // Reset for every structure so values from the previous structure are
                            // never compared.
                            sec1Rs = -9999;
                            sec2Rs = -9999;
                            sec3Rs = -9999;
                            sec4Rs = -9999;
                            sec1Cm = -9999;
                            sec2Cm = -9999;
                            sec3Cm = -9999;
                            sec4Cm = -9999;
                            secChlUp = -9999;
                            secChlDn = -9999;
                            crossSecStr = "";


                            ntRec.Open(sqlm, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                            if ((!ntRec.EOF) && (!verticalNValueRec.BOF))
                            {
                                ntRec.MoveFirst();
                                while (!ntRec.EOF)
                                {
                                    secRs = (float)ntRec.Fields["rs"].Value;
                                    if (ntRec.Fields["struc"].Value != DBNull.Value)
                                    {
                                        crossSecStr = (string)ntRec.Fields["struc"].Value;
                                    }
                                    else
                                    {
                                        crossSecStr = "";
                                    }
                                    if (ntRec.Fields["nchl"].Value != DBNull.Value)
                                    {
                                        chl = (float)ntRec.Fields["nchl"].Value;
                                    }
                                    else
                                    {
                                        chl = -9999;
                                    }
                                    // Rows without a struc are cross sections classified by
                                    // section number; rows with a struc are classified by -UP or
                                    // -DN in their name.
                                    if (crossSecStr == "")
                                    {
                                        if (oddEven == 0)
                                        {
                                            // Even parity reads secno_2 and odd parity reads
                                            // secno_1, matching the struc-reference column used in
                                            // the query.
                                            secnum = Convert.ToInt32(ntRec.Fields["secno_2"].Value);
                                        }
                                        else
                                        {
                                            secnum = Convert.ToInt32(ntRec.Fields["secno_1"].Value);
                                        }
                                        // Each case keeps the smallest channel value for its
                                        // section and the station of the last row with that
                                        // section number. Rows arrive sorted by nchl, so the first
                                        // value seen is already the minimum; section numbers
                                        // outside 1 to 4 are ignored.
                                        switch (secnum)
                                        {
                                            case 4:
                                                if (sec4Cm != -9999)
                                                {
                                                    if (sec4Cm > chl)
                                                    {
                                                        sec4Cm = chl;
                                                    }
                                                }
                                                else
                                                {
                                                    sec4Cm = chl;
                                                }
                                                sec4Rs = secRs;
                                                break;
                                            case 3:
                                                if (sec3Cm != -9999)
                                                {
                                                    if (sec3Cm > chl)
                                                    {
                                                        sec3Cm = chl;
                                                    }
                                                }
                                                else
                                                {
                                                    sec3Cm = chl;
                                                }
                                                sec3Rs = secRs;
                                                break;
                                            case 2:
                                                if (sec2Cm != -9999)
                                                {
                                                    if (sec2Cm > chl)
                                                    {
                                                        sec2Cm = chl;
                                                    }
                                                }
                                                else
                                                {
                                                    sec2Cm = chl;
                                                }
                                                sec2Rs = secRs;
                                                break;
                                            case 1:
                                                if (sec1Cm != -9999)
                                                {
                                                    if (sec1Cm > chl)
                                                    {
                                                        sec1Cm = chl;
                                                    }
                                                }
                                                else
                                                {
                                                    sec1Cm = chl;
                                                }
                                                sec1Rs = secRs;
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        secnum = -9999;
                                        if (chl != -9999)
                                        {
                                            // A struc containing both -UP and -DN feeds both
                                            // minima.
                                            if (crossSecStr.IndexOf("-UP") != -1)
                                            {
                                                if (secChlUp != -9999)
                                                {
                                                    if (secChlUp >= chl)
                                                    {
                                                        secChlUp = chl;
                                                    }
                                                }
                                                else
                                                {
                                                    secChlUp = chl;
                                                }

                                            }
                                            if (crossSecStr.IndexOf("-DN") != -1)
                                            {
                                                if (secChlDn != -9999)
                                                {
                                                    if (secChlDn >= chl)
                                                    {
                                                        secChlDn = chl;
                                                    }
                                                }
                                                else
                                                {
                                                    secChlDn = chl;
                                                }

                                            }
                                        }
                                    }
                                    ntRec.MoveNext();
                                }
                            }
                            ntRec.Close();

                            // Reports when section 1's smallest channel n exceeds section 2's by
                            // more than 0.005, at section 2's station. For example, 0.04 against
                            // 0.03 differs by 0.01 and is reported, while 0.034 against 0.03 is
                            // not.
                            if ((sec1Rs != -9999) && (sec2Rs != -9999) && (sec1Cm != -9999) && (sec2Cm != -9999) && (sec1Cm > sec2Cm))
                            {
                                if (sec1Cm - sec2Cm > 0.005)
                                {

                                    messageId = "NT RS 01S2C";
                                    messageStr = getMessage(messageArray, messageId);
                                    messageStr = messageStr.Replace("$chl2$", sec2Cm.ToString());
                                    messageStr = messageStr.Replace("$chl1$", sec1Cm.ToString());
                                    tempStr = messageStr;
                                    updateReportRecord(reportRec, oMissing, river, reach, sec2Rs.ToString(), "", checkType, messageId, tempStr);


                                }
                            }
                            // Same comparison of section 4 against section 3, reported at section
                            // 3's station.
                            if ((sec4Rs != -9999) && (sec3Rs != -9999) && (sec4Cm != -9999) && (sec3Cm != -9999) && (sec4Cm > sec3Cm))
                            {
                                if (sec4Cm - sec3Cm > 0.005)
                                {

                                    messageId = "NT RS 01S3C";
                                    messageStr = getMessage(messageArray, messageId);
                                    messageStr = messageStr.Replace("$chl3$", sec3Cm.ToString());
                                    messageStr = messageStr.Replace("$chl4$", sec4Cm.ToString());
                                    tempStr = messageStr;
                                    updateReportRecord(reportRec, oMissing, river, reach, sec3Rs.ToString(), "", checkType, messageId, tempStr);
                                }
                            }
                            // Exact match on Bridge, unlike the substring test used for secnum, so
                            // other names containing Bridge skip these two checks.
                            if (struc == "Bridge")
                            {
                                if ((sec3Rs != -9999) && (sec3Cm != -9999) && (secChlUp != -9999))
                                {
                                    // Reports when the smallest upstream bridge channel n is at
                                    // least section 3's smallest. Equal values also report, and no
                                    // 0.005 tolerance applies.
                                    if (secChlUp >= sec3Cm)
                                    {
                                        messageId = "NT RS 02BUC";
                                        messageStr = getMessage(messageArray, messageId);
                                        messageStr = messageStr.Replace("$chlup$", secChlUp.ToString());
                                        messageStr = messageStr.Replace("$chl3$", sec3Cm.ToString());
                                        tempStr = messageStr;
                                        // Reported at the structure's own station, with struc set
                                        // to Bridge-UP so upstream and downstream findings stay
                                        // apart.
                                        updateReportRecord(reportRec, oMissing, river, reach, rs, "Bridge-UP", checkType, messageId, tempStr);
                                    }
                                }

                                if ((sec2Rs != -9999) && (sec2Cm != -9999) && (secChlDn != -9999))
                                {
                                    if (secChlDn >= sec2Cm)
                                    {
                                        messageId = "NT RS 02BDC";
                                        messageStr = getMessage(messageArray, messageId);
                                        messageStr = messageStr.Replace("$chldn$", secChlDn.ToString());
                                        messageStr = messageStr.Replace("$chl2$", sec2Cm.ToString());
                                        tempStr = messageStr;
                                        updateReportRecord(reportRec, oMissing, river, reach, rs, "Bridge-DN", checkType, messageId, tempStr);
                                    }
                                }
                            }
                        }
                        verticalNValueRec.MoveNext();

                    }
                }
                verticalNValueRec.Close();

                //Check for vertical changes in n values
                rsValue = -9999;
                // The whole verticalNValue table is opened first only to test whether it has any
                // rows; when it is empty, the per-station lookups are skipped.
                sqlm = "Select * From verticalNValue";
                verticalNValueRec.Open(sqlm, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                if ((!verticalNValueRec.EOF) && (!verticalNValueRec.BOF))
                {
                    // Closed before reuse so the same recordset object can be reopened for each
                    // station query.
                    verticalNValueRec.Close();
                    // One lookup per distinct station and structure in nt.
                    sqlm = "Select distinct river,reach,rs,struc From nt";
                    ntRec.Open(sqlm, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);

                    if ((!ntRec.EOF) && (!ntRec.BOF))
                    {
                        ntRec.MoveFirst();
                        while (!ntRec.EOF)
                        {
                            struc = "";
                            river = (string)ntRec.Fields["river"].Value;
                            reach = (string)ntRec.Fields["reach"].Value;
                            rsValue = (float)ntRec.Fields["rs"].Value;
                            if (ntRec.Fields["struc"].Value != DBNull.Value)
                            {
                                struc = (string)ntRec.Fields["struc"].Value;
                            }
                            // Plain cross sections match on river, reach and station only, so any
                            // verticalNValue row at that station matches whatever its struc;
                            // structures must also match on struc.
                            if (struc == "")
                            {
                                sqlm = "Select * From verticalNValue Where river='" + river.Replace("'", "''") + "' And reach='" + reach.Replace("'", "''") + "' And rs=" + rsValue;
                            }
                            else
                            {
                                sqlm = "Select * From verticalNValue Where river='" + river.Replace("'", "''") + "' And reach='" + reach.Replace("'", "''") + "' And rs=" + rsValue + " And struc='" + struc.Replace("'", "''") + "'";
                            }

                            verticalNValueRec.Open(sqlm, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                            // Any matching row yields one NT VR 01 report row for the station.
                            if ((!verticalNValueRec.EOF) && (!verticalNValueRec.BOF))
                            {
                                messageId = "NT VR 01";
                                messageStr = getMessage(messageArray, messageId);
                                tempStr = messageStr;
                                updateReportRecord(reportRec, oMissing, river, reach, rsValue.ToString(), struc, checkType, messageId, tempStr);
                            }
                            verticalNValueRec.Close();
                            ntRec.MoveNext();
                        }
                    }
                    ntRec.Close();
                }
                else
                {
                    verticalNValueRec.Close();
                }

                reportRec.Close();
                oMissing = null;
                tmpRec = null;
                verticalNValueRec = null;
                ntRec = null;
                reportRec = null;
                crossSecRec = null;
                msg = null;
                messageArray = null;
                nChlList = null;
                nTmpArray = null;

                return true;

            }
            catch (Exception e)
            {
                oMissing = null;
                tmpRec = null;
                verticalNValueRec = null;
                ntRec = null;
                reportRec = null;
                crossSecRec = null;
                msg = null;
                messageArray = null;
                nChlList = null;
                nTmpArray = null;

                // A failure in any stage is logged under the ntCheck() title and the check returns
                // false. Report rows already sent with UpdateBatch remain in the table.
                writeToErrorLog(e.Message, e.StackTrace, "ntCheck()");
                return false;
            }

        }



        /// <summary>
        /// Linear search of the loaded messages that returns the text of the first entry whose id
        /// matches exactly. When no entry matches it returns an empty string, and the Replace calls
        /// in ntCheck leave that empty.
        /// </summary>
        public static String getMessage(ArrayList mArrayList, String messageId)
        {
            String message = "";
            foreach (messageClass m in mArrayList)
            {
                if (messageId == m.messageid)
                {
                    message = m.message;
                    return message;
                }
            }
            return message;
        }

        /// <summary>
        /// Appends one row to the open report recordset and writes it at once, returning false
        /// after logging if a field assignment or the write fails. rs may be empty, a single
        /// number, or two numbers joined by a | character.
        /// </summary>
        private static bool updateReportRecord(ADODB.Recordset reportRec, Object oMissing, String river, String reach, String rs, String struc, String checkType, String messageId, String messageStr)
        {

            // Each id is recorded once, and only when the text has no leftover $ placeholder. The
            // summary tables pass an empty id, so an empty string can enter the list too.
            if ((!Program.messageStatusList.Contains(messageId)) && (messageStr.ToUpper().IndexOf("$") < 0))
            {
                Program.messageStatusList.Add(messageId);
            }

            try
            {
                reportRec.AddNew(oMissing, oMissing);
                reportRec.Fields["river"].Value = river;
                reportRec.Fields["reach"].Value = reach;

                // With an empty rs, neither rs nor rsStruc is set on the new row.
                rs = rs.Trim();
                if (rs != "")
                {
                    // A plain number fills both rs and rsStruc; 105.5|2 gives rs 105.5 and rsStruc
                    // 2. Text that does not parse as a number throws here and is caught below.
                    if (!rs.Contains("|"))
                    {
                        reportRec.Fields["rs"].Value = Convert.ToSingle(rs);
                        reportRec.Fields["rsStruc"].Value = System.Convert.ToSingle(rs);
                    }
                    else
                    {
                        String[] strArr = rs.Split('|');
                        reportRec.Fields["rs"].Value = System.Convert.ToSingle(strArr[0]);
                        reportRec.Fields["rsStruc"].Value = System.Convert.ToSingle(strArr[1]);
                    }
                }

                reportRec.Fields["struc"].Value = struc;
                reportRec.Fields["checkType"].Value = checkType;
                reportRec.Fields["messageId"].Value = messageId;
                reportRec.Fields["message"].Value = messageStr;
                reportRec.Fields["timestamp"].Value = DateTime.Now;
                // adAffectCurrent writes only the row just added.
                reportRec.UpdateBatch(AffectEnum.adAffectCurrent);
                return true;
            }
            catch (Exception ex)
            {
                writeToErrorLog(ex.Message, ex.StackTrace, "updateReportRecord()");
                return false;
            }
        }


        public static void writeToErrorLog(String msg, String stkTrace, String title)
        {
            try
            {
                // Nothing is logged when userDataPath is empty.
                if (userDataPath != "")
                {
                    String logPath = userDataPath + System.IO.Path.DirectorySeparatorChar + "logs";
                    if (!System.IO.Directory.Exists(logPath))
                    {
                        System.IO.Directory.CreateDirectory(logPath);
                    }

                    // Opening with OpenOrCreate and closing straight away makes errlog.txt exist
                    // before it is reopened for appending.
                    System.IO.FileStream fs = new System.IO.FileStream(logPath + System.IO.Path.DirectorySeparatorChar + "errlog.txt", System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite);
                    System.IO.StreamWriter m_streamWriter = new System.IO.StreamWriter(fs);
                    m_streamWriter.Close();
                    fs.Close();

                    // Each entry is appended after a blank line, between two rule lines, with
                    // title, message, stack trace and local time.
                    System.IO.FileStream fs2 = new System.IO.FileStream(logPath + System.IO.Path.DirectorySeparatorChar + "errlog.txt", System.IO.FileMode.Append, System.IO.FileAccess.Write);
                    System.IO.StreamWriter m_streamWriter2 = new System.IO.StreamWriter(fs2);
                    m_streamWriter2.WriteLine("");
                    m_streamWriter2.WriteLine("=====================================================================");
                    m_streamWriter2.WriteLine("Title: " + title);
                    m_streamWriter2.WriteLine("Message: " + msg);
                    m_streamWriter2.WriteLine("StackTrace: " + stkTrace);
                    m_streamWriter2.WriteLine("Date/Time: " + DateTime.Now.ToString());
                    m_streamWriter2.WriteLine("=====================================================================");
                    m_streamWriter2.Close();
                    fs2.Close();

                }
            }
            catch
            {
                // Do nothing if you get an error in this procedure!
            }

        }


        /// <summary>
        /// Check to determine whether a process is running, and if it the proper version
        /// </summary>
        /// <param name="name">
        /// The process name.
        /// </param>
        /// <returns>
        /// Return true or false.
        /// </returns>
        public static bool IsProcessOpen(string name)
        {
            // Any exception is logged under the IsProcessOpen() title and returns false without
            // checking the remaining processes.
            try
            {
                foreach (Process clsProcess in Process.GetProcesses())
                {
                    // Needs both the exact process name and a file version string of exactly 4.01.
                    // Reading MainModule of a process this program cannot access throws, which
                    // ends the scan through the catch below.
                    if (clsProcess.ProcessName == name && clsProcess.MainModule.FileVersionInfo.FileVersion == "4.01")
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                writeToErrorLog(ex.Message, ex.StackTrace, "IsProcessOpen()");
                return false;
            }
        }


    }
}
