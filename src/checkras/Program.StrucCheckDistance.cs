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
        public static bool strucCheck_distance_br(ADODB.Connection mCon, ArrayList messageArrayList, ADODB.Recordset reportRec, object oMissing, string profileNA, string river, string reach, float rs, strucClass strucData)
        {
            try
            {
                //check structure distances
                float distdnt = -9999;
                float distup = -9999;
                float deckht = -9999;
                string structname = "";
                float topx = -9999;
                float topy = -9999;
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
                deckht = strucData.deckWidth;
                upDist = strucData.upDist;
                topx = strucData.minChElv3;
                topy = strucData.minChElv;
                structname = strucData.struc2;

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

                //get minimum points for distance checks
                float upmin = -9999;

                if (topx != -9999 && deckht != -9999 && upDist != -9999)
                {
                    if (mxlocdu >= mxlocdd)
                    {
                        upmin = mxlocdu;
                    }
                    else
                    {
                        upmin = mxlocdd;
                    }
                    //get minimum values, based on distance
                    distdnt = (float)(Math.Round((double)(chl3 - (deckht + upDist)), 2));
                    distup = (float)(Math.Round((double)(upmin - topy), 2));
                    //check each of the up/down distances separately,
                    //since either could be approximate
                    if (distup > upDist && structname.IndexOf("-UP") != -1)
                    {
                        messageid = "ST DT 01B";
                        message = getMessage(messageArrayList, messageid);
                        message = message.Replace("$strucname$", structname);
                        message = message.Replace("$distup$", upDist.ToString());
                        message = message.Replace("$height$", distup.ToString());
                        updateReportRecord(reportRec, oMissing, river, reach, Convert.ToString(rs), structname, section, messageid, message);
                    }
                    if (distup > distdnt && structname.IndexOf("-DN") != -1)
                    {
                        messageid = "ST DT 02B";
                        message = getMessage(messageArrayList, messageid);
                        message = message.Replace("$strucname$", structname);
                        message = message.Replace("$distdn$", distdnt.ToString());
                        message = message.Replace("$height$", distup.ToString());
                        updateReportRecord(reportRec, oMissing, river, reach, Convert.ToString(rs), structname, section, messageid, message);
                    }
                }
                return true;
            }
            catch (Exception eRror)
            {
                writeToErrorLog(eRror.Message, eRror.StackTrace, "strucCheck_distance_br()");
                return false;
            }
        }
        public static bool strucCheck_distance_cu(ADODB.Connection mCon, ArrayList messageArrayList, ADODB.Recordset reportRec, object oMissing, string profileNA, string river, string reach, float rs, strucClass strucData)
        {
            try
            {
                //check structure distances
                float distdc = -9999;
                float distup = -9999;
                string structname = "";
                float top = -9999;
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
                top = strucData.minChElv3;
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
                if (top != -9999 && rise != -9999 && distup != -9999)
                {
                    //get minimum values, based on distance
                    distdc = (float)(Math.Round((double)(chl3 - (culvlength + distup)), 2));
                    if (distup < rise && structname.IndexOf("-UP") != -1)
                    {
                        messageid = "ST DT 01C";
                        message = getMessage(messageArrayList, messageid);
                        message = message.Replace("$strucname$", structname);
                        message = message.Replace("$distup$", distup.ToString());
                        message = message.Replace("$height$", rise.ToString());
                        updateReportRecord(reportRec, oMissing, river, reach, Convert.ToString(rs), structname, section, messageid, message);
                    }
                    if (rise > distdc && structname.IndexOf("-DN") != -1)
                    {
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
            catch (Exception eRror)
            {
                writeToErrorLog(eRror.Message, eRror.StackTrace, "strucCheck_distance_cu()");
                return false;
            }
        }
        public static bool strucCheck_distance_in(ADODB.Connection mCon, ArrayList messageArrayList, ADODB.Recordset reportRec, object oMissing, string profileNA, string river, string reach, float rs, strucClass strucData)
        {
            try
            {
                //check structure distances
                float distdnt = -9999;
                float upDist = -9999;
                float distup = -9999;
                float deckht = -9999;
                string structname = "";
                float topx = -9999;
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
                topx = strucData.minChElv3;
                chl2 = strucData.chnl2;
                chl3 = strucData.chnl3;
                chl4 = strucData.chnl4;
                upDist = strucData.upDist;
                mntprdu = strucData.mntprdu;
                mntprdd = strucData.mntprdd;
                deckht = strucData.deckWidth;

                distup = (float)(Math.Round((double)(mntprdu - topx), 2));
                distdnt = (float)(Math.Round((double)(chl3 - (deckht + upDist)), 2));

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
                if (topx != -9999 && mntprdu != -9999 && upDist != -9999 && structname.IndexOf("-UP") != -1)
                {
                    if (distup > upDist)
                    {
                        messageid = "ST DT 01I";
                        message = getMessage(messageArrayList, messageid);
                        message = message.Replace("$strucname$", structname);
                        message = message.Replace("$distup$", upDist.ToString());
                        message = message.Replace("$height$", distup.ToString());
                        updateReportRecord(reportRec, oMissing, river, reach, Convert.ToString(rs), structname, section, messageid, message);
                    }
                }
                if (topx != -9999 && mntprdd != -9999 && structname.IndexOf("-DN") != -1)
                {
                    distup = (float)(Math.Round((double)(mntprdd - topx), 2));
                    if (distup > distdnt)
                    {
                        messageid = "ST DT 02I";
                        message = getMessage(messageArrayList, messageid);
                        message = message.Replace("$strucname$", structname);
                        message = message.Replace("$distdn$", distdnt.ToString());
                        message = message.Replace("$height$", distup.ToString());
                        message = message.Replace("$chl$", chl3.ToString());
                        message = message.Replace("$distup$", upDist.ToString());
                        updateReportRecord(reportRec, oMissing, river, reach, Convert.ToString(rs), structname, section, messageid, message);
                    }
                }
                return true;
            }
            catch (Exception eRror)
            {
                writeToErrorLog(eRror.Message, eRror.StackTrace, "strucCheck_distance_in()");
                return false;
            }

        }
        #endregion
    }
}
