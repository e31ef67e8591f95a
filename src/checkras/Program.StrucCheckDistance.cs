/*
 * Runs distance and length checks on a single hydraulic structure, in three variants suffixed _br,
 * _cu and _in that share one pattern. Each variant copies the needed measurements from a
 * strucClass instance into locals, computes derived distances and heights rounded to two decimals,
 * and compares them. For each check that trips, it looks up a message template by id with
 * getMessage, fills its $placeholders$ and appends a row through updateReportRecord. The value
 * -9999 marks an unset measurement and is excluded by explicit equality guards. Any exception is
 * logged through writeToErrorLog and turns into a false return.
 */
using System;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Collections;
using Microsoft.Win32;
using ADODB;

using System.Security.AccessControl;
using System.Security.Principal;
using System.Security.Permissions;

namespace checkras
{
    static partial class Program
    {
        #region checkStructures
        /// <summary>
        /// Checks the _br variant: an upstream/downstream length comparison plus opening-height
        /// tests against the upstream distance (ST DT 01B) and the derived downstream distance (ST
        /// DT 02B); returns true unless an exception occurs.
        /// </summary>
        public static bool strucCheck_distance_br(ADODB.Connection mCon, ArrayList messageArrayList, ADODB.Recordset reportRec, object oMissing, string profileNA, string river, string reach, float rs, strucClass strucData)
        {
            try
            {
                //check structure distances
                float distdnt = -9999;
                // Every measurement starts at -9999 so the later guards, which test for exactly
                // -9999, can recognise values that strucData left unset.
                float openHeight = -9999;
                float deckWidth = -9999;
                string structname = "";
                float minChElv3 = -9999;
                float minChElv = -9999;
                float chl2 = -9999;
                float chl3 = -9999;
                float chl4 = -9999;
                float mxlocdu = -9999;
                float mxlocdd = -9999;
                float upDist = -9999;
                //temp vars, for message replacing
                string messageid = "";
                string message = "";

                string section = "STRUCTURE CHECK";

                //from startup
                chl2 = strucData.chnl2;
                chl3 = strucData.chnl3;
                chl4 = strucData.chnl4;
                mxlocdu = strucData.mxlocdu;
                mxlocdd = strucData.mxlocdd;
                deckWidth = strucData.deckWidth;
                upDist = strucData.upDist;
                minChElv3 = strucData.minChElv3;
                minChElv = strucData.minChElv;
                structname = strucData.struc2;

                //check structure lengths, upstream should not be longer than downstream
                if (chl4 > chl2 && structname.Contains("-UP"))
                {
                    // ST DT 03 is raised only when chl4 is strictly greater than chl2 and the name
                    // contains "-UP"; equal lengths pass.
                    messageid = "ST DT 03";
                    // string.Replace returns a new string, so each substitution is reassigned;
                    // placeholders missing from the template are left untouched.
                    message = getMessage(messageArrayList, messageid);
                    message = message.Replace("$Structure$", structname);
                    message = message.Replace("$Length_Chnl4$", chl4.ToString());
                    message = message.Replace("$Length_Chnl2$", chl2.ToString());
                    // rs is passed as text; each tripped check adds its own report row, so one
                    // structure can produce several rows in one call.
                    updateReportRecord(reportRec, oMissing, river, reach, Convert.ToString(rs), structname, section, messageid, message);
                }

                //get minimum points for distance checks
                float maxLoChord = -9999;

                // Both height checks are skipped if any of these three values is still the -9999
                // marker.
                if (minChElv3 != -9999 && deckWidth != -9999 && upDist != -9999)
                {
                    // Takes the larger of the two values; on a tie mxlocdu is used.
                    if (mxlocdu >= mxlocdd)
                    {
                        maxLoChord = mxlocdu;
                    }
                    else
                    {
                        maxLoChord = mxlocdd;
                    }
                    //get minimum values, based on distance
                    distdnt = (float)(Math.Round((double)(chl3 - (deckWidth + upDist)), 2));
                    // Example: maxLoChord = 112.5 and minChElv = 100 gives openHeight = 12.5;
                    // Math.Round uses banker's rounding at the midpoint.
                    openHeight = (float)(Math.Round((double)(maxLoChord - minChElv), 2));
                    //check each of the up/down distances separately,
                    //since either could be approximate
                    if (openHeight > upDist && structname.IndexOf("-UP") != -1)
                    {
                        // Fires when openHeight is strictly greater than upDist on a "-UP"
                        // structure; with the numbers above, an upDist of 12 would trip it.
                        messageid = "ST DT 01B";
                        message = getMessage(messageArrayList, messageid);
                        message = message.Replace("$strucname$", structname);
                        message = message.Replace("$distup$", upDist.ToString());
                        message = message.Replace("$height$", openHeight.ToString());
                        updateReportRecord(reportRec, oMissing, river, reach, Convert.ToString(rs), structname, section, messageid, message);
                    }
                    // Independent of the upstream test, so a name containing both "-UP" and "-DN"
                    // can produce both messages.
                    if (openHeight > distdnt && structname.IndexOf("-DN") != -1)
                    {
                        messageid = "ST DT 02B";
                        message = getMessage(messageArrayList, messageid);
                        message = message.Replace("$strucname$", structname);
                        message = message.Replace("$distdn$", distdnt.ToString());
                        message = message.Replace("$height$", openHeight.ToString());
                        updateReportRecord(reportRec, oMissing, river, reach, Convert.ToString(rs), structname, section, messageid, message);
                    }
                }
                // True means the checks ran to the end, not that no problems were found; findings
                // go only into reportRec.
                return true;
            }
            catch (Exception ex)
            {
                // The method name is passed so the log entry identifies which variant failed.
                writeToErrorLog(ex.Message, ex.StackTrace, "strucCheck_distance_br()");
                return false;
            }
        }
        /// <summary>
        /// Checks the _cu variant: the same length comparison, then tests rise against the upstream
        /// distance (ST DT 01C) and against a downstream distance derived from culvlength (ST DT
        /// 02C).
        /// </summary>
        public static bool strucCheck_distance_cu(ADODB.Connection mCon, ArrayList messageArrayList, ADODB.Recordset reportRec, object oMissing, string profileNA, string river, string reach, float rs, strucClass strucData)
        {
            try
            {
                //check structure distances
                float distdc = -9999;
                float distup = -9999;
                string structname = "";
                float minChElv3 = -9999;
                float chl2 = -9999;
                float chl3 = -9999;
                float chl4 = -9999;
                float rise = -9999;
                float culvlength = -9999;
                //temp vars, for message replacing
                string messageid = "";
                string message = "";

                string section = "STRUCTURE CHECK";

                //from startup
                chl2 = strucData.chnl2;
                chl3 = strucData.chnl3;
                chl4 = strucData.chnl4;
                minChElv3 = strucData.minChElv3;
                structname = strucData.struc2;
                distup = strucData.upDist;
                rise = strucData.rise;
                culvlength = strucData.culvlength;

                //check structure lengths, upstream should not be longer than downstream
                if (chl4 > chl2 && structname.Contains("-UP"))
                {
                    messageid = "ST DT 03";
                    message = getMessage(messageArrayList, messageid);
                    message = message.Replace("$Structure$", structname);
                    message = message.Replace("$Length_Chnl4$", chl4.ToString());
                    message = message.Replace("$Length_Chnl2$", chl2.ToString());
                    updateReportRecord(reportRec, oMissing, river, reach, Convert.ToString(rs), structname, section, messageid, message);
                }
                // Guarded on minChElv3, rise and distup; chl3 and culvlength enter distdc as they
                // are.
                if (minChElv3 != -9999 && rise != -9999 && distup != -9999)
                {
                    //get minimum values, based on distance
                    distdc = (float)(Math.Round((double)(chl3 - (culvlength + distup)), 2));
                    // Example: chl3 = 80, culvlength = 40, distup = 10 gives distdc = 30; a rise
                    // of 35 trips this upstream test (10 < 35) and, on a "-DN" name, the
                    // downstream test (35 > 30).
                    if (distup < rise && structname.IndexOf("-UP") != -1)
                    {
                        messageid = "ST DT 01C";
                        message = getMessage(messageArrayList, messageid);
                        message = message.Replace("$strucname$", structname);
                        message = message.Replace("$distup$", distup.ToString());
                        message = message.Replace("$height$", rise.ToString());
                        updateReportRecord(reportRec, oMissing, river, reach, Convert.ToString(rs), structname, section, messageid, message);
                    }
                    // Strict comparison, so rise equal to distdc passes.
                    if (rise > distdc && structname.IndexOf("-DN") != -1)
                    {
                        // This template also receives distup, culvlength and chl3 so the report
                        // can show how distdc was derived.
                        messageid = "ST DT 02C";
                        message = getMessage(messageArrayList, messageid);
                        message = message.Replace("$strucname$", structname);
                        message = message.Replace("$distdn$", distdc.ToString());
                        message = message.Replace("$distup$", distup.ToString());
                        message = message.Replace("$culvlength$", culvlength.ToString());
                        message = message.Replace("$chl$", chl3.ToString());
                        message = message.Replace("$height$", rise.ToString());
                        updateReportRecord(reportRec, oMissing, river, reach, Convert.ToString(rs), structname, section, messageid, message);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                writeToErrorLog(ex.Message, ex.StackTrace, "strucCheck_distance_cu()");
                return false;
            }
        }
        /// <summary>
        /// Checks the _in variant: the same length comparison, then weir height above minChElv3
        /// against the upstream distance (ST DT 01I) and, recomputed from mntprdd, against the
        /// derived downstream distance (ST DT 02I).
        /// </summary>
        public static bool strucCheck_distance_in(ADODB.Connection mCon, ArrayList messageArrayList, ADODB.Recordset reportRec, object oMissing, string profileNA, string river, string reach, float rs, strucClass strucData)
        {
            try
            {
                //check structure distances
                float distdnt = -9999;
                float upDist = -9999;
                float weirHeight = -9999;
                float deckWidth = -9999;
                string structname = "";
                float minChElv3 = -9999;
                float chl2 = -9999;
                float chl3 = -9999;
                float chl4 = -9999;
                float mntprdu = -9999;
                float mntprdd = -9999;
                //temp vars, for message replacing
                string messageid = "";
                string message = "";

                string section = "STRUCTURE CHECK";

                structname = strucData.struc2;
                minChElv3 = strucData.minChElv3;
                chl2 = strucData.chnl2;
                chl3 = strucData.chnl3;
                chl4 = strucData.chnl4;
                upDist = strucData.upDist;
                mntprdu = strucData.mntprdu;
                mntprdd = strucData.mntprdd;
                deckWidth = strucData.deckWidth;

                // Computed before any guard; the value is only read inside the upstream block,
                // whose guard excludes -9999 for mntprdu and minChElv3.
                weirHeight = (float)(Math.Round((double)(mntprdu - minChElv3), 2));
                // Same derivation as in the _br variant: chl3 minus deckWidth and upDist.
                distdnt = (float)(Math.Round((double)(chl3 - (deckWidth + upDist)), 2));

                //check structure lengths, upstream should not be longer than downstream
                if (chl4 > chl2 && structname.Contains("-UP"))
                {
                    messageid = "ST DT 03";
                    message = getMessage(messageArrayList, messageid);
                    message = message.Replace("$Structure$", structname);
                    message = message.Replace("$Length_Chnl4$", chl4.ToString());
                    message = message.Replace("$Length_Chnl2$", chl2.ToString());
                    updateReportRecord(reportRec, oMissing, river, reach, Convert.ToString(rs), structname, section, messageid, message);
                }
                //check along weir profile
                if (minChElv3 != -9999 && mntprdu != -9999 && upDist != -9999 && structname.IndexOf("-UP") != -1)
                {
                    // The "-UP" name test sits in the outer guard here rather than beside the
                    // height comparison.
                    if (weirHeight > upDist)
                    {
                        messageid = "ST DT 01I";
                        message = getMessage(messageArrayList, messageid);
                        message = message.Replace("$strucname$", structname);
                        message = message.Replace("$distup$", upDist.ToString());
                        message = message.Replace("$height$", weirHeight.ToString());
                        updateReportRecord(reportRec, oMissing, river, reach, Convert.ToString(rs), structname, section, messageid, message);
                    }
                }
                // The downstream block has its own guard on mntprdd and minChElv3, so it can run
                // even when the upstream block was skipped.
                if (minChElv3 != -9999 && mntprdd != -9999 && structname.IndexOf("-DN") != -1)
                {
                    // Overwrites the upstream height with the downstream one before comparing.
                    // Example: mntprdd = 105.3 and minChElv3 = 100 gives 5.3; with chl3 = 60,
                    // deckWidth = 40 and upDist = 18, distdnt is 2, so the message is raised.
                    weirHeight = (float)(Math.Round((double)(mntprdd - minChElv3), 2));
                    if (weirHeight > distdnt)
                    {
                        messageid = "ST DT 02I";
                        message = getMessage(messageArrayList, messageid);
                        message = message.Replace("$strucname$", structname);
                        message = message.Replace("$distdn$", distdnt.ToString());
                        message = message.Replace("$height$", weirHeight.ToString());
                        // chl3 and upDist are included so the report shows the parts of distdnt.
                        message = message.Replace("$chl$", chl3.ToString());
                        message = message.Replace("$distup$", upDist.ToString());
                        updateReportRecord(reportRec, oMissing, river, reach, Convert.ToString(rs), structname, section, messageid, message);
                    }
                }
                // As in the other variants, true only means no exception occurred.
                return true;
            }
            catch (Exception ex)
            {
                // Catches any failure from the reads, getMessage or updateReportRecord, so a
                // partial set of rows may already have been written.
                writeToErrorLog(ex.Message, ex.StackTrace, "strucCheck_distance_in()");
                return false;
            }

        }
        #endregion
    }
}
