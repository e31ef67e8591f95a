/*
 * Imports a keyword-driven, fixed-column geometry text file into a Jet database through ADO. It
 * first empties eighteen tables and opens an appendable recordset on each, then reads the file
 * line by line and acts on marker text such as "River Reach=", "Type RM Length L Ch R =",
 * "#Sta/Elev=", "#Mann=", "Culvert=" and the deck header, writing rows tagged with the current
 * river, reach, station and structure label. All parse state lives in locals of one method and is
 * carried from line to line, so the order of lines in the file decides which rows are written and
 * how they are labelled. Structure nodes get paired rows suffixed "-UP" and "-DN", some built by
 * copying profile or Manning data from neighbouring nodes, and a node's leftover rows are written
 * when the next "Type RM" line arrives. The file is read twice, once only to size the progress
 * bar, and the method returns true on success or logs and shows the error and returns false.
 */
using System;
using System.Collections;
using System.Windows.Forms; 
using ADODB;
using System.Reflection;

namespace checkras
{

	internal static partial class ExtractData
	{
        //read geometery file and write out data to access database
        public static bool readGeometryFile(string geomFile, string curDbPath, ToolStripProgressBar toolStripProgressBar1)
        {
            // The whole import sits in one try block, so a parse or ADO error on any line ends it
            // there and control passes to the catch at the bottom. No transaction is begun in this
            // method, so the table clears and any rows saved before the failure are left as they
            // are.
            try
            {
                // The Jet 4.0 OLE DB provider opens the database file named by curDbPath directly;
                // the user name and password passed to Open below are empty strings.
                string connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;" + "Data Source=" + curDbPath;
                string strQuery = "Select * From GR";
                // Execute requires an out parameter for the number of records affected; each
                // delete command writes that count here.
                object ra;
                //Missing arguments
                object missing = System.Reflection.Missing.Value;    
                // One connection carries the delete commands and all eighteen recordsets, so it
                // has to stay open until the recordsets are closed at the end of the method.
                ADODB.Connection con = new ADODB.ConnectionClass();
                // The recordsets pair with tables in the Open calls below: rsCs CS, rsGr GR, rsMn
                // MANN, rsIn INEFF, rsRd ROAD, rsCl CULVERT, rsNv VerticalNValue, rsDk DECK, rsMo
                // MULTIOPEN, rsWr INLINEWEIR, rsWrDetail INLINEWEIR_DETAIL, rsWrGate
                // INLINEWEIR_GATE, rsGm GEOMETRY, rsJn JUNCTION, rsLw LATERALWEIR, rsTi
                // permanetIneff, rsRc ratingCurve and rsBo blockOpt.
                ADODB.Recordset rsCs = new ADODB.RecordsetClass();
                ADODB.Recordset rsGr = new ADODB.RecordsetClass();
                ADODB.Recordset rsMn = new ADODB.RecordsetClass();
                ADODB.Recordset rsIn = new ADODB.RecordsetClass();
                ADODB.Recordset rsRd = new ADODB.RecordsetClass();
                ADODB.Recordset rsCl = new ADODB.RecordsetClass();
                ADODB.Recordset rsNv = new ADODB.RecordsetClass();
                ADODB.Recordset rsDk = new ADODB.RecordsetClass();
                ADODB.Recordset rsMo = new ADODB.RecordsetClass();
                ADODB.Recordset rsWr = new ADODB.RecordsetClass();
                ADODB.Recordset rsWrDetail = new ADODB.RecordsetClass();
                ADODB.Recordset rsWrGate = new ADODB.RecordsetClass();
                ADODB.Recordset rsGm = new ADODB.RecordsetClass();
                ADODB.Recordset rsJn = new ADODB.RecordsetClass();
                ADODB.Recordset rsLw = new ADODB.RecordsetClass();
                ADODB.Recordset rsTi = new ADODB.RecordsetClass();
                ADODB.Recordset rsRc = new ADODB.RecordsetClass();
                ADODB.Recordset rsBo = new ADODB.RecordsetClass();
                // The connection must be open before the delete commands and the recordset Open
                // calls, which all pass this connection object.
                con.Open(connectionString, "", "", 0);
                // Every table the import writes is emptied first, so each run replaces the
                // previous import rather than adding to it. These deletes run before the geometry
                // file is opened, so a file that then fails to open still leaves the tables empty.
                con.Execute("Delete * From GR", out ra, 0);
                con.Execute("Delete * From CS", out ra, 0);
                con.Execute("Delete * From MANN", out ra, 0);
                con.Execute("Delete * From INEFF", out ra, 0);
                con.Execute("Delete * From ROAD", out ra, 0);
                con.Execute("Delete * From CULVERT", out ra, 0);
                con.Execute("Delete * From VerticalNValue", out ra, 0);
                con.Execute("Delete * From DECK", out ra, 0);
                con.Execute("Delete * From MULTIOPEN", out ra, 0);
                con.Execute("Delete * From INLINEWEIR", out ra, 0);
                con.Execute("Delete * From INLINEWEIR_DETAIL", out ra, 0);
                con.Execute("Delete * From INLINEWEIR_GATE", out ra, 0);
                con.Execute("Delete * From GEOMETRY", out ra, 0);
                con.Execute("Delete * From JUNCTION", out ra, 0);
                con.Execute("Delete * From LATERALWEIR", out ra, 0);
                con.Execute("Delete * From PERMANETINEFF", out ra, 0);
                con.Execute("Delete * From RATINGCURVE", out ra, 0);
                con.Execute("Delete * From BLOCKOPT", out ra, 0);
                strQuery = "Select * From CS";
                // A dynamic cursor with optimistic locking gives an updatable recordset. Rows are
                // appended with AddNew and UpdateBatch; only the GEOMETRY and DECK recordsets are
                // moved back to an earlier row, each with MoveLast.
                rsCs.Open(strQuery, con, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                strQuery = "Select * From GR";
                rsGr.Open(strQuery, con, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                strQuery = "Select * From MANN";
                rsMn.Open(strQuery, con, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                strQuery = "Select * From INEFF";
                rsIn.Open(strQuery, con, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                strQuery = "Select * From ROAD";
                rsRd.Open(strQuery, con, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                strQuery = "Select * From CULVERT";
                rsCl.Open(strQuery, con, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                strQuery = "Select * From VerticalNValue";
                rsNv.Open(strQuery, con, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                strQuery = "Select * From DECK";
                // DECK rows are added when the deck header is read; a later "BR Coef=" line moves
                // to the last DECK row with MoveLast and fills in its coefficient fields, so it
                // relies on the deck header having come earlier in the file.
                rsDk.Open(strQuery, con, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                strQuery = "Select * From MULTIOPEN";
                rsMo.Open(strQuery, con, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                strQuery = "Select * From INLINEWEIR";
                rsWr.Open(strQuery, con, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                strQuery = "Select * From INLINEWEIR_DETAIL";
                rsWrDetail.Open(strQuery, con, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                strQuery = "Select * From INLINEWEIR_GATE";
                rsWrGate.Open(strQuery, con, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                strQuery = "Select * From GEOMETRY";
                // GEOMETRY gets one row per node at each Type RM line. The levee, block
                // obstruction and ineffective-area blocks later return to that row with MoveLast,
                // so their lines must follow the node's Type RM line to land on the right node.
                rsGm.Open(strQuery, con, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                strQuery = "Select * From JUNCTION";
                rsJn.Open(strQuery, con, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                strQuery = "Select * From LATERALWEIR";
                rsLw.Open(strQuery, con, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                strQuery = "Select * From permanetIneff";
                rsTi.Open(strQuery, con, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                strQuery = "Select * From ratingCurve";
                rsRc.Open(strQuery, con, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                strQuery = "Select * From blockOpt";
                rsBo.Open(strQuery, con, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockOptimistic, 0);
                // stas and mans hold the station and n values from the latest plain "#Mann="
                // block. They outlive the node that read them, so a later structure node that has
                // no Manning table of its own can write them again as -UP and -DN rows. They start
                // with one element and are replaced with arrays of numMans entries whenever a
                // "#Mann=" block is read.
                float[] stas = new float[1];
                float[] mans = new float[1];
                // numMans is the number of entries in stas and mans. While it is zero, before any
                // Manning table has been read, the three copy blocks write nothing.
                int numMans = 0;
                // Every fixed-column reader below reuses these three counters: j counts
                // continuation lines, i is the column offset within the current line, and k counts
                // items across lines so that reading stops at the count declared on the marker
                // line.
                int i, j, k;
                long totLines=0L;
                string tstr;
                // The reader opened here serves only the counting pass; it is closed and reopened
                // below so the parsing pass starts again from the first line.
                System.IO.StreamReader reader = new System.IO.StreamReader(geomFile);
                string[] sa;
                string tstrb;
                // nodeType is the first field of the Type RM line. After type 6 is folded into 1,
                // type 1 means a plain cross section with an empty structure label, and other
                // values select a structure label in the switch further down.
                int nodeType = 0;
                // ln, nl and hp convert an item count into a number of continuation lines: ln is
                // count divided by items per line, nl is ln rounded to the nearest whole number,
                // and hp is the number of lines to read. For 12 pairs at 5 per line, ln is 2.4, nl
                // is 2, the fraction 0.4 is positive and hp is 3. For 13 pairs, ln is 2.6 and
                // rounds up to nl 3, the fraction is negative and hp stays 3. A count that rounds
                // below 1, zero included, still gives hp 1, so one data line is always consumed.
                float ln = 0.0F;
                int hp = 0;
                int nl = 0;
                // numBridge counts the "BR Coef=" lines read since the last "Bridge Culvert-" line
                // and is stored as numStruc on the DECK row being completed.
                int numBridge = 0;
                // pRiver and pReach come from the latest "River Reach=" line. pStruc is the label
                // of the current node: empty for a plain cross section, otherwise "Culvert",
                // "Bridge", "MultiOpen", "InlineWeir" or the raw type number. Nearly every row
                // written below carries these three values.
                string pRiver = "";
                string pReach = "";
                string pStruc = "";
                // prevStruc and prevXtrs keep the label and river station of the node before the
                // current one. They are captured just before a Type RM line overwrites pStruc and
                // xtrs, and the profile block uses them to attach neighbouring ground to that
                // earlier structure.
                string prevStruc = "";
                // -9999 marks a value missing from the file. Blank fields are stored as -9999, and
                // several blocks compare against -9999 to tell whether a value was given. xtrs is
                // the current river station; while it is still -9999, before the first node, the
                // fallback cross-section row is skipped.
                float xtrs = -9999F, prevXtrs = -9999F, bankStaL = -9999F, bankStaR = -9999F, rlenLob = -9999F;
                // The -Dn lengths are copied from the current reach lengths at each "Exp/Cntr="
                // line and are written on the -DN cross-section rows of later structure nodes.
                float rlenChl = -9999F, rlenRob = -9999F, rlenLobDn = -9999F, rlenChlDn = -9999F, rlenRobDn = -9999F;
                // expn and contrctn come from the latest "Exp/Cntr=" line and are not cleared at a
                // Type RM line, so structure rows that have no such line of their own reuse the
                // last pair read.
                float expn = -9999F, contrctn = -9999F;
                // prex is the suffix chosen from a "BR U" or "BR D" prefix on profile and Manning
                // lines: "-UP", "-DN", or empty for the plain forms.
                string prex = "";
                // description holds the single line that follows "BEGIN DESCRIPTION:". It is
                // cleared at each Type RM line and stored on the next DECK row, cut to 255
                // characters.
                string description = "";
                // These come from the latest profile: the first station, the last station, and the
                // highest elevation. The ineffective-area block uses them to fill in missing
                // stations and elevations, and the inline weir reader also sets lastSta to the
                // last weir station.
                float lastSta = -9999F, firstSta = -9999F, topElev = -9999f;
                // Per-node counters for "BC Mult=" lines; they are reset to zero at each Type RM
                // line, so group numbers restart at 1 for every node.
                int bridgeNum=0, culvGroupNum=0, convNum = 0;
                // hasAbutmentSkew is written to the CS rows of structures. hasBrUpGround and
                // hasBrDnGround record whether a "BR U" or "BR D" profile was read; they are
                // cleared only when a structure node begins, so after the structure they still
                // describe it when the next node's profile is read.
                bool hasAbutmentSkew = false, hasBrDnGround = false, hasBrUpGround = false;
                // transOrder is incremented at every Type RM line and written to the ORDER column,
                // so CS and MANN rows keep the order in which their nodes appear in the file.
                int transOrder = 0;
                // addMannFlag becomes true once the current node has Manning rows, whether read or
                // copied, and is cleared at every Type RM line. Because each copy block checks it
                // and then sets it, the previous table is copied at most once per node.
                bool addMannFlag = false;
                // hasLid and hasBlock are set by any line that contains the marker and cleared at
                // each Type RM line; on CS rows they become lidOption and blockOption values of 1.
                // hasWeir becomes true when gate data is read for the node; if it is still false
                // when the next node starts, a placeholder gate row is written for an inline weir.
                bool hasLid = false;
                bool hasWeir = false;
                bool hasBlock = false;
                // tableCount and tableElv keep the latest "Vertical n Elevations=" table, which
                // each following "Vertical n for Station=" line pairs with its own n values.
                int tableCount = -9999;
                float[] tableElv = null;
                // Point3 is used here as a station point: x holds the station and High the
                // elevation, while Low holds the 1-based item index for profile points or the
                // elevation again for inline weir points.
                Point3 ptr3 = new Point3();
                // pointArray holds the profile being read, and mainPointArray the one read before
                // it. Each profile block assigns pointArray a new list, so once the reference is
                // copied at the end of the block the two refer to separate lists.
                ArrayList mainPointArray = new ArrayList();
                ArrayList pointArray = new ArrayList();
                // csWritten becomes true when a CS row for the current node is written by a Banks,
                // IW Dist or "Exp/Cntr=" line. If it is still false when the next Type RM line
                // arrives, a fallback CS row is written for the node then.
                bool csWritten = false;
                //read past the lines for a total count
                totLines = 0L;
                // The first pass only counts lines, so the progress bar maximum can be set before
                // parsing begins.
                while ((tstr=reader.ReadLine()) != null){
                    totLines++;
                }
                reader.Close();
                reader = new System.IO.StreamReader(geomFile);

                // The count is capped before it sets the progress bar maximum: a file of 5000
                // lines gives a maximum of 5000, while one of 40000 lines gives 10000, and further
                // steps leave the bar at that maximum.
                if (totLines >= 32767L) totLines = 10000;
                // With Minimum, Value and Step all 1, each PerformStep call advances the bar by
                // one consumed line; the main loop steps once per line and most blocks also step
                // for each continuation line they read.
                toolStripProgressBar1.Minimum = 1;
                toolStripProgressBar1.Maximum =  System.Convert.ToUInt16(totLines);
                toolStripProgressBar1.Step = 1;
                toolStripProgressBar1.Value = 1;
                // A non-empty jctName means a junction has been read but not yet written. It is
                // written when the next "Junct Name=" or "River Reach=" line arrives, using the
                // lists below.
                string jctName = "";
                string jctDesc = "";
                string jctRchDn = "";
                //arraylists for junction data
                ArrayList jarray = new ArrayList();
                ArrayList darray = new ArrayList();
                ArrayList larray = new ArrayList();
                int j2 = 0;
                // The lateral weir settings come from their own lines and are held here until a
                // "Lateral Weir SE=" line writes rows that carry them.
                int lwType = -9999, lwWaterSurfaceCriteria = -9999;
                float lwStation = -9999F, lwElev = -9999F;
                int lwCount = -9999;
                // The three component flags are set by a "Bridge Culvert-" line, cleared at each
                // Type RM line, and stored on the next DECK row.
                bool brFlagFriction = false, brFlagWeight = false, brFlagPressure = false;
                // ineffCount keeps the count from the latest "#XS Ineff=" line and is not cleared
                // at a Type RM line; "Permanent Ineff=" uses it to know how many flags follow.
                float ineffCount = -9999F;
                totLines = 0L;
                long numlines = 0L;
                // Each line is tested against every marker below in turn, not as an else-if chain.
                // Blocks that read continuation lines replace tstr, so markers tested later in the
                // same pass see the last continuation line instead of the marker line, while
                // markers tested earlier never see continuation lines at all.
                while ((tstr = reader.ReadLine()) != null)
                {

                    //update progress on toolstrip
                    toolStripProgressBar1.PerformStep();
                    numlines++;
                    // Only the count is kept here; the ineffective-area rows themselves are
                    // written by the second "#XS Ineff=" block further down in this same pass.
                    if ((tstr.IndexOf("#XS Ineff=") != -1) && (tstr.Substring(0, 10) == "#XS Ineff=")){
                        tstrb = tstr.Substring(10, tstr.Length - 10).Trim();
                        sa = tstrb.Split(Convert.ToChar(","));
                        ineffCount = Convert.ToSingle(sa[0]);
                    }
                    // The permanent flags follow as one field per ineffective area, eight per line
                    // in 9-character columns. With ineffCount 3, ln is 0.375, nl rounds to 0 and
                    // one line is read; a line such as "F  T  F" sets tiFlag at the second field.
                    if (tstr.IndexOf("Permanent Ineff=") != -1)
                    {
                        bool tiFlag = false;
                        // With a count of zero, or -9999 when no "#XS Ineff=" line has been read,
                        // no flag lines are consumed and tiFlag stays false.
                        if (ineffCount > 0)
                        {
                            ln = ineffCount / 8.0F;
                            nl = Convert.ToInt32(ln);
                            hp = 0;
                            k = 0;
                            if (nl < 1) hp = 1;
                            else if ((ln - (float)nl) > 0.0F) hp = nl + 1;
                            else hp = nl;
                            for (j = 1; j <= hp; j++)
                            {
                                tstr = reader.ReadLine(); //read the next line with item values
                                toolStripProgressBar1.PerformStep();
                                // The break on a "T" leaves only the scan of the current line; the
                                // outer loop still reads the remaining flag lines, so the reader
                                // stays lined up with the file.
                                for (i = 0; i < 72; i += 9)
                                {
                                    k += 1; //keep track of items read
                                    if (k > ineffCount) break;
                                    //parse data
                                    if ((i + 9) <= tstr.Length) tstrb = tstr.Substring(i, 9);
                                    else tstrb = tstr.Substring(i, tstr.Length - i);
                                    tstrb = tstrb.Trim();
                                    if (tstrb == "T")
                                    {
                                        tiFlag = true;
                                        break;
                                    }
                                }
                            } //next j
                        } //ineffeliner
                        // One row marks the whole cross section as having a permanent ineffective
                        // area; it carries river, reach and station but no stations or elevations.
                        if (tiFlag)
                        {
                            rsTi.AddNew(missing, missing);
                            rsTi.Fields["river"].Value = pRiver;
                            rsTi.Fields["reach"].Value = pReach;
                            rsTi.Fields["rs"].Value = xtrs;
                            rsTi.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                        }
                    }//PermanentIneff

                    // This flag only feeds blockOption on CS rows; the obstruction rows themselves
                    // are written by the "#Block Obstruct=" block further down.
                    if (tstr.IndexOf("#Block Obstruct=") != -1)
                    {
                        hasBlock = true;
                    }

                    if (tstr.IndexOf("#XS Lid=") != -1)
                    {
                        hasLid = true;
                    }

                    if (tstr.IndexOf("Lateral Weir WSCriteria=") != -1)
                    {
                        // The text after the 24-character label is the criteria number; it is held
                        // until the "Lateral Weir SE=" line writes the point rows.
                        lwWaterSurfaceCriteria = Convert.ToInt32(tstr.Substring(24, (tstr.Length - 24)).Trim());
                    }

                    if (tstr.IndexOf("Lateral Weir Type=") != -1)
                    {
                        lwType = Convert.ToInt32(tstr.Substring(18, (tstr.Length - 18)).Trim());
                    }

                    if (tstr.IndexOf("Lateral Weir SE=") != -1)
                    {
                        // Station and elevation pairs follow in 16-character fields, an
                        // 8-character station then an 8-character elevation, four pairs per line;
                        // each line must be long enough to hold every pair it is expected to
                        // carry.
                        lwCount = Convert.ToInt32(tstr.Substring(16, (tstr.Length - 16)).Trim());
                        tstr = reader.ReadLine(); //read the next line with item values
                        k = 0;
                        for (i = 0; i < 64; i += 16)
                        {
                            k += 1;
                            if (k > lwCount) break;
                            else
                            {
                                tstrb = tstr.Substring(i, 16);
                                lwStation = Convert.ToSingle(tstrb.Substring(0, 8));
                                lwElev = Convert.ToSingle(tstrb.Substring(8, 8));

                                // Each pair becomes one LATERALWEIR row carrying the criteria and
                                // type values from the lines read before it.
                                rsLw.AddNew(missing, missing);
                                rsLw.Fields["river"].Value = pRiver;
                                rsLw.Fields["reach"].Value = pReach;
                                rsLw.Fields["rs"].Value = xtrs;
                                rsLw.Fields["status"].Value = lwWaterSurfaceCriteria;
                                rsLw.Fields["type"].Value = lwType;
                                rsLw.Fields["station"].Value = lwStation;
                                rsLw.Fields["elevation"].Value = lwElev;
                                rsLw.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                            }
                            // After the fourth pair (offset 48), if pairs remain, the next line is
                            // read and i is set to -16 so the loop increment brings it back to 0.
                            // With lwCount 6: pairs 1 to 4 come from the first line, the second
                            // line gives pairs 5 and 6 at offsets 0 and 16, and k reaches 7 at
                            // offset 32 and stops. With lwCount 4, k is not below 4 at offset 48,
                            // so no extra line is read.
                            if (i == 48 && k < lwCount) { tstr = reader.ReadLine(); i = -16; } //four points a line
                        }
                    }

                    //junction data, add when read past id in blank line.
                    if (tstr.IndexOf("Junct Name=") != -1)
                    {
                        // Writes the pending junction. If there are as many lengths as upstream
                        // reaches, each upstream reach gets a row to the first downstream reach:
                        // with Up A, Up B, Dn C and two lengths, the rows are A to C with the
                        // first length and B to C with the second. Otherwise, if lengths match the
                        // downstream reaches, each downstream reach gets a row from the first
                        // upstream reach. If neither count matches, nothing is written for that
                        // junction.
                        if (jctName != "")
                        {
                            if (larray.Count == jarray.Count)
                            {
                                j2 = 0;
                                jctRchDn = (string)darray[0];
                                foreach (string sUp in jarray)
                                {
                                    j2++;
                                    rsJn.AddNew(missing, missing);
                                    rsJn.Fields["junctionName"].Value = jctName;
                                    rsJn.Fields["junctionDesc"].Value = jctDesc;
                                    rsJn.Fields["junctionUp"].Value = sUp;
                                    rsJn.Fields["junctionDn"].Value = jctRchDn;
                                    rsJn.Fields["junctionLength"].Value = larray[j2 - 1];
                                    rsJn.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                                }
                            }
                            else if (larray.Count == darray.Count)
                            {
                                j2 = 0;
                                string jUp = (string)jarray[0];
                                foreach (string sDn in darray)
                                {
                                    j2++;
                                    rsJn.AddNew(missing, missing);
                                    rsJn.Fields["junctionName"].Value = jctName;
                                    rsJn.Fields["junctionDesc"].Value = jctDesc;
                                    rsJn.Fields["junctionDn"].Value = sDn;
                                    rsJn.Fields["junctionUp"].Value = jUp;
                                    rsJn.Fields["junctionLength"].Value = larray[j2 - 1];
                                    rsJn.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                                }
                            }
                        }
                        // The IndexOf test above also fires when the text occurs later in the
                        // line; only a line that starts with the label begins a new junction,
                        // replacing the three lists and the name.
                        if (tstr.Substring(0, 11) == "Junct Name=")
                        {
                            jarray = new ArrayList();
                            darray = new ArrayList();
                            larray = new ArrayList();
                            jctName = tstr.Substring(11, (tstr.Length - 11)).Trim();
                        }
                    }

                    // Only the first comma field is kept as the description; the split expects at
                    // least four fields, since the next three are indexed.
                    if ((tstr.IndexOf("Junct Desc=") != -1) && (tstr.Substring(0, 11) == "Junct Desc=")){
                        tstrb = tstr.Substring(11, (tstr.Length - 11)).Trim();
                        sa = tstrb.Split(Convert.ToChar(","));
                        jctDesc = sa[0];
                        string jctUs = sa[1];
                        string jctDs = sa[2];
                        string jctIFF = sa[3];
                    }

                    // The whole text after the label, comma included, is stored as one string and
                    // written as junctionUp or junctionDn.
                    if ((tstr.IndexOf("Up River,Reach=") != -1 && tstr.Substring(0, 15) == "Up River,Reach=")){
                        tstrb = tstr.Substring(15, (tstr.Length - 15)).Trim();
                        jarray.Add(tstrb);   //array as junction rivers                     
                    }

                    if ((tstr.IndexOf("Dn River,Reach=") != -1) && (tstr.Substring(0, 15) == "Dn River,Reach=")) {
                        tstrb = tstr.Substring(15, (tstr.Length - 15)).Trim();
                        darray.Add(tstrb); //array as junction reaches
                    }

                    // Only the first comma field, the length, is kept; its position in larray
                    // pairs it with the reach at the same position in jarray or darray.
                    if ((tstr.IndexOf("Junc L&A=") != -1) && (tstr.Substring(0, 9) == "Junc L&A=")) {
                        tstrb = tstr.Substring(9, (tstr.Length - 9)).Trim();
                        sa = tstrb.Split(Convert.ToChar(","));
                        larray.Add(Convert.ToSingle(sa[0])); //first member, drop the rest, add to array
                    }

                    // A new reach ends any pending junction, which is written first with the same
                    // rules as at "Junct Name=". jctName is then cleared so the same junction is
                    // not written again at the next "Junct Name=" line.
                    if (tstr.IndexOf("River Reach=") != -1) {
                        if (jctName != "")
                        {
                            if (larray.Count == jarray.Count)
                            {
                                j2 = 0;
                                jctRchDn = (string)darray[0];
                                foreach (string sUp in jarray)
                                {
                                    j2++;
                                    rsJn.AddNew(missing, missing);
                                    rsJn.Fields["junctionName"].Value = jctName;
                                    rsJn.Fields["junctionDesc"].Value = jctDesc;
                                    rsJn.Fields["junctionUp"].Value = sUp;
                                    rsJn.Fields["junctionDn"].Value = jctRchDn;
                                    rsJn.Fields["junctionLength"].Value = larray[j2 - 1];
                                    rsJn.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                                }
                            }
                            else if (larray.Count == darray.Count)
                            {
                                j2 = 0;
                                string jUp = (string)jarray[0];
                                foreach (string sDn in darray)
                                {
                                    j2++;
                                    rsJn.AddNew(missing, missing);
                                    rsJn.Fields["junctionName"].Value = jctName;
                                    rsJn.Fields["junctionDesc"].Value = jctDesc;
                                    rsJn.Fields["junctionDn"].Value = sDn;
                                    rsJn.Fields["junctionUp"].Value = jUp;
                                    rsJn.Fields["junctionLength"].Value = larray[j2 - 1];
                                    rsJn.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                                }
                            }
                        }
                        jctName = ""; //reset riverJn, track if there is a match
                        // Only the last comma separates river from reach. For "River Reach=Big
                        // Creek ,Upper" the reach is "Upper" and the river is everything before
                        // that final comma, "Big Creek", so a river name that contains a comma
                        // keeps it. Single quotes are stripped from both names.
                        if (tstr.Substring(0, 12) == "River Reach=") {
                            tstrb = tstr.Substring(12, (tstr.Length - 12)).Trim();
                            sa = tstrb.Split(Convert.ToChar(","));
                            pReach = sa[sa.Length - 1];
                            pRiver = tstrb.Substring(0, (tstrb.Length - pReach.Length - 1)).Trim().Replace("'", "");
                            pReach = pReach.Trim().Replace("'", "");
                        }
                    }

                    if ((tstr.IndexOf("River Reach=") != -1) && (tstr.Substring(0, 6) == "Reach=")) {
                        //Get a Reach
                        pReach = tstr.Substring(7, (tstr.Length - 7)).Trim().Replace("'", "");
                        if (pReach == "") pReach = "1";
                        pRiver = pReach;
                    }

                    //Get the XSec dataname and RS
                    if ((tstr.IndexOf("Type RM Length L Ch R =") != -1) && (tstr.Substring(0, 23) == "Type RM Length L Ch R =")){
                        brFlagFriction = false;
                        brFlagWeight = false;
                        brFlagPressure = false;
                        hasBlock = false;
                        hasLid = false;

                        // The previous node was a structure that never got Manning rows, so the
                        // last table read is written twice at the previous station, once as
                        // pStruc-UP and once as pStruc-DN. With numMans 3 that makes six MANN
                        // rows.
                        if (!addMannFlag && numMans > 0 && pStruc != "")
                        {
                            addMannFlag = true;
                            for (i = 0; i < numMans; i++)
                            {
                                rsMn.AddNew(missing, missing);
                                rsMn.Fields["River"].Value = pRiver;
                                rsMn.Fields["Reach"].Value = pReach;
                                rsMn.Fields["RS"].Value = xtrs;
                                rsMn.Fields["Struc"].Value = pStruc + "-UP";
                                rsMn.Fields["STATION"].Value = stas[i];
                                rsMn.Fields["MANNING"].Value = mans[i];
                                rsMn.Fields["ORDER"].Value = transOrder;
                                rsMn.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                            }
                            for (i = 0; i < numMans; i++)
                            {
                                rsMn.AddNew(missing, missing);
                                rsMn.Fields["River"].Value = pRiver;
                                rsMn.Fields["Reach"].Value = pReach;
                                rsMn.Fields["RS"].Value = xtrs;
                                rsMn.Fields["Struc"].Value = pStruc + "-DN";
                                rsMn.Fields["STATION"].Value = stas[i];
                                rsMn.Fields["MANNING"].Value = mans[i];
                                rsMn.Fields["ORDER"].Value = transOrder;
                                rsMn.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                            }
                        }//if nummans

                        // The previous node never wrote a CS row, so one is written now. A
                        // structure gets an -UP row with its own reach lengths and a -DN row with
                        // the lengths last copied into the -Dn variables; a plain section gets one
                        // row. The xtrs check skips this before the first node has been read.
                        if ((!csWritten) && xtrs != -9999F)
                        {
                            if (pStruc != "")
                            {  //fill in lengths for both sides of struct if there is one
                                rsCs.AddNew(missing, missing);
                                rsCs.Fields["River"].Value = pRiver;
                                rsCs.Fields["Reach"].Value = pReach;
                                rsCs.Fields["RS"].Value = xtrs;
                                rsCs.Fields["Struc"].Value = pStruc + "-UP";
                                rsCs.Fields["RLEN LOB"].Value = rlenLob;
                                rsCs.Fields["RLEN CHL"].Value = rlenChl;
                                rsCs.Fields["RLEN ROB"].Value = rlenRob;
                                rsCs.Fields["BANKSTAL"].Value = bankStaL;
                                rsCs.Fields["BANKSTAR"].Value = bankStaR;
                                rsCs.Fields["EXP"].Value = expn;
                                rsCs.Fields["CONTR"].Value = contrctn;
                                rsCs.Fields["ORDER"].Value = transOrder;
                                if (hasBlock) rsCs.Fields["blockOption"].Value = 1;
                                if (hasLid) rsCs.Fields["lidOption"].Value = 1;
                                rsCs.Fields["abutmentSkew"].Value = hasAbutmentSkew;
                                rsCs.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);

                                rsCs.AddNew(missing, missing);
                                rsCs.Fields["River"].Value = pRiver;
                                rsCs.Fields["Reach"].Value = pReach;
                                rsCs.Fields["RS"].Value = xtrs;
                                rsCs.Fields["Struc"].Value = pStruc + "-DN";
                                rsCs.Fields["RLEN LOB"].Value = rlenLobDn;
                                rsCs.Fields["RLEN CHL"].Value = rlenChlDn;
                                rsCs.Fields["RLEN ROB"].Value = rlenRobDn;
                                rsCs.Fields["BANKSTAL"].Value = bankStaL;
                                rsCs.Fields["BANKSTAR"].Value = bankStaR;
                                rsCs.Fields["EXP"].Value = expn;
                                rsCs.Fields["CONTR"].Value = contrctn;
                                rsCs.Fields["ORDER"].Value = transOrder;
                                if (hasBlock) rsCs.Fields["blockOption"].Value = 1;
                                if (hasLid) rsCs.Fields["lidOption"].Value = 1;
                                rsCs.Fields["abutmentSkew"].Value = hasAbutmentSkew;
                                rsCs.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                            }
                            else
                            {
                                rsCs.AddNew(missing, missing);
                                rsCs.Fields["River"].Value = pRiver;
                                rsCs.Fields["Reach"].Value = pReach;
                                rsCs.Fields["RS"].Value = xtrs;
                                rsCs.Fields["Struc"].Value = pStruc;
                                rsCs.Fields["RLEN LOB"].Value = rlenLob;
                                rsCs.Fields["RLEN CHL"].Value = rlenChl;
                                rsCs.Fields["RLEN ROB"].Value = rlenRob;
                                rsCs.Fields["BANKSTAL"].Value = bankStaL;
                                rsCs.Fields["BANKSTAR"].Value = bankStaR;
                                rsCs.Fields["EXP"].Value = expn;
                                rsCs.Fields["CONTR"].Value = contrctn;
                                rsCs.Fields["ORDER"].Value = transOrder;
                                if (hasBlock) rsCs.Fields["blockOption"].Value = 1;
                                if (hasLid) rsCs.Fields["lidOption"].Value = 1;
                                rsCs.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                            }
                        }//if pStruc

                        //inline weir for s values
                        if ((pStruc == "InlineWeir") && !hasWeir)
                        {
                            rsWrGate.AddNew(missing, missing);
                            rsWrGate.Fields["River"].Value = pRiver;
                            rsWrGate.Fields["Reach"].Value = pReach;
                            rsWrGate.Fields["RS"].Value = xtrs;
                            rsWrGate.Fields["gateName"].Value = "";
                            rsWrGate.Fields["wd"].Value = -9999;
                            rsWrGate.Fields["h"].Value = -9999;
                            rsWrGate.Fields["inv"].Value = -9999;
                            rsWrGate.Fields["gcoef"].Value = -9999;
                            rsWrGate.Fields["expt"].Value = -9999;
                            rsWrGate.Fields["expo"].Value = -9999;
                            rsWrGate.Fields["exph"].Value = -9999;
                            rsWrGate.Fields["type"].Value = -9999;
                            rsWrGate.Fields["wcoef"].Value = -9999;
                            rsWrGate.Fields["isogee"].Value = -9999;
                            rsWrGate.Fields["spillht"].Value = -9999;
                            rsWrGate.Fields["deshd"].Value = -9999;
                            rsWrGate.Fields["opening"].Value = -9999;
                            rsWrGate.Fields["gateStaL"].Value = -9999;
                            rsWrGate.Fields["gateStaR"].Value = -9999;
                            rsWrGate.Fields["LAbutStU"].Value = -9999;
                            rsWrGate.Fields["LAbutStD"].Value = -9999;
                            rsWrGate.Fields["RAbutStU"].Value = -9999;
                            rsWrGate.Fields["RAbutStD"].Value = -9999;
                            rsWrGate.Fields["centerStation"].Value = -9999;
                            rsWrGate.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                        }

                        // The opening counters and the description are per node; clearing them
                        // here makes "Bridge #1" and the other group numbers restart for the new
                        // node.
                        bridgeNum = 0;
                        culvGroupNum = 0;
                        convNum = 0;
                        description = "";

                        // The five comma fields after the 23-character label are type, station and
                        // the three reach lengths. For "Type RM Length L Ch R = 1 ,1520.5*
                        // ,200,210,190" the type is 1, the station is 1520.5 once the asterisk is
                        // removed, and the lengths are 200, 210 and 190. A line with fewer than
                        // five fields cannot be parsed here.
                        tstrb = tstr.Substring(23, (tstr.Length - 23)).Trim();
                        sa = tstrb.Split(Convert.ToChar(","));
                        // The previous station and label are saved before being overwritten; the
                        // profile block uses them to attach ground points to the structure that
                        // came before.
                        prevXtrs = xtrs;
                        prevStruc = pStruc;
                        nodeType = 0;
                        xtrs = -9999f;
                        rlenLob = -9999f;
                        rlenChl = -9999f;
                        rlenRob = -9999f;
                        csWritten = false;
                        hasWeir = false;
                        hasAbutmentSkew = false;
                        if (sa[0] != "") nodeType = Convert.ToInt32(sa[0]);
                        if (sa[1] != "") xtrs = Convert.ToSingle(sa[1].Replace("*", ""));
                        if (sa[2] != "") rlenLob = Convert.ToSingle(sa[2]);
                        if (sa[3] != "") rlenChl = Convert.ToSingle(sa[3]);
                        if (sa[4] != "") rlenRob = Convert.ToSingle(sa[4]);
                        // transOrder goes up once per node, giving the ORDER value that CS and
                        // MANN rows of this node carry.
                        transOrder = transOrder + 1;
                        addMannFlag = false;
                        // Type 6 is handled as a plain cross section; any type outside 1 to 5
                        // keeps its number as text in pStruc, so it still counts as a structure in
                        // the non-empty pStruc checks below.
                        if (nodeType == 6) nodeType = 1;
                        switch (nodeType)
                        {
                            case 1:
                                pStruc = "";
                                break;
                            case 2:
                                pStruc = "Culvert";
                                break;
                            case 3:
                                pStruc = "Bridge";
                                break;
                            case 4:
                                pStruc = "MultiOpen";
                                break;
                            case 5:
                                pStruc = "InlineWeir";
                                break;
                            case 6:
                                break;
                            default:
                                pStruc = Convert.ToString(nodeType);
                                break;
                        }
                        // The ground flags are cleared only when a structure node starts. A plain
                        // node keeps the flags of the structure before it, so its profile can
                        // still be checked against what that structure supplied.
                        if (pStruc != "")
                        {
                            hasBrUpGround = false;
                            hasBrDnGround = false;
                        }

                        //add records to xs
                        rsGm.AddNew(missing, missing);
                        rsGm.Fields["River"].Value = pRiver;
                        rsGm.Fields["Reach"].Value = pReach;
                        rsGm.Fields["RS"].Value = xtrs;
                        rsGm.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);

                        // At this point pointArray still holds the last profile read, which
                        // belongs to the node before the weir; it is written as the weir's
                        // InlineWeir-UP ground at the weir's new station, with each point's index
                        // as id.
                        if (pStruc == "InlineWeir")
                        {
                            //add records to xs
                            foreach (Point3 ptr3a in pointArray)
                            {
                                rsGr.AddNew(missing, missing);
                                rsGr.Fields["River"].Value = pRiver;
                                rsGr.Fields["Reach"].Value = pReach;
                                rsGr.Fields["RS"].Value = xtrs;
                                rsGr.Fields["Struc"].Value = "InlineWeir-UP";
                                rsGr.Fields["Station"].Value = ptr3a.x;
                                rsGr.Fields["Elevation"].Value = ptr3a.High;
                                rsGr.Fields["id"].Value = ptr3a.Low;
                                rsGr.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                            }
                        }
                    }//typerm

                    // The flag lasts until the next Type RM line and goes into the abutmentSkew
                    // field of each structure CS row written for this node.
                    if (tstr.IndexOf("Abutment Skew #Up #Dn=") != -1 && tstr.Substring(0, 22) == "Abutment Skew #Up #Dn=") {
                        hasAbutmentSkew = true;
                    }   

                    //description records
                    if(tstr.IndexOf("BEGIN DESCRIPTION:") != -1) {
                        tstr = reader.ReadLine();
                        toolStripProgressBar1.PerformStep();
                        description = tstr;
                    }
                    
                    //station-elevation
                    if (tstr.IndexOf("#Sta/Elev=") != -1) {
                        int icount = 0;
                        float grCount = -9999.0F;
                        float topCross = -9999.0F;
                        prex = "";
                        if (tstr.Substring(0, 10) == "#Sta/Elev=") {
                            tstrb = tstr.Substring(10, (tstr.Length - 10)).Trim();
                            grCount = Convert.ToSingle(tstrb);
                        } else if (tstr.Substring(0, 15) == "BR U #Sta/Elev=") {
                            prex = "-UP";
                            tstrb = tstr.Substring(15, (tstr.Length - 15)).Trim();
                            grCount = Convert.ToSingle(tstrb);
                            hasBrUpGround = true;
                        } else if (tstr.Substring(0, 15) == "BR D #Sta/Elev=") {
                            prex = "-DN";
                            tstrb = tstr.Substring(15, (tstr.Length - 15)).Trim();
                            grCount = Convert.ToSingle(tstrb);
                            hasBrDnGround = true;
                        }

                        // Pairs come five to a line in 16-character fields at offsets 0, 16, 32,
                        // 48 and 64, so a full line must hold all five fields. With "#Sta/Elev=
                        // 12", three lines are read carrying 5, 5 and 2 pairs.
                        ln = grCount / 5.0F;
                        nl = Convert.ToInt32(ln);
                        hp = 0;
                        k = 0;
                        if (nl < 1) hp = 1;
                        else if ((ln - (float)nl) > 0.0F) hp = nl + 1;
                        else hp = nl;
                        pointArray = new ArrayList();
                        //loop over num of lines of sta/elev
                        for (j = 1; j <= hp; j++) {
                            tstr = reader.ReadLine(); //read the next line with item values
                            toolStripProgressBar1.PerformStep();
                            for (i = 0; i <= 65; i += 16) {
                                k += 1; //keep track of items read
                                if(!(k <= grCount)) break;//no more sta/elev pairs
                                if (i < 65) tstrb = tstr.Substring(i, 16);
                                else tstrb = tstr.Substring(i, (tstr.Length - i));
                                if (tstrb == "") break;
                                // A field whose values are separated by spaces splits into tokens:
                                // "     100   523.4" trims and splits into "100", two empty tokens
                                // and "523.4", and the first and last tokens are used. A field
                                // with no space falls back to fixed character positions.
                                sa = tstrb.Trim().Split(Convert.ToChar(" "));
                                string sTa, sEl;
                                if(sa.Length > 1) {
                                    sTa = sa[0].Trim();
                                    sEl = sa[sa.Length - 1].Trim();
                                } else {
                                    if (tstrb.Length == 16) {
                                        sTa = tstrb.Substring(1, 8).Trim();
                                        sEl = tstrb.Substring(8, 8).Trim();
                                    } else {
                                        sTa = tstrb.Substring(1, 7).Trim();
                                        sEl = tstrb.Substring(8, 7).Trim();
                                    }
                                }
                                float ta = Convert.ToSingle(sTa);
                                float el = Convert.ToSingle(sEl);
                                // topCross keeps the highest elevation of the profile, and
                                // firstSta and lastSta keep its first and last stations, for the
                                // ineffective-area fill rules below.
                                if (el >= topCross) topCross = el;
                                icount++;
                                if (icount == 1) firstSta = ta;
                                lastSta = ta;
                                ptr3 = new Point3();
                                ptr3.x = ta;
                                ptr3.High = el;
                                // Low keeps k, the 1-based position of the point in the profile,
                                // which is written as the id column.
                                ptr3.Low = k;
                                pointArray.Add(ptr3);
                            } //for i
                            // topElev is updated after each data line, so once the profile is
                            // finished it holds the highest elevation of the whole profile.
                            topElev = topCross;
                        } // next hp
                        // When the node before this one was a structure other than an inline weir
                        // and no "BR D" ground was recorded, the profile read before this one is
                        // also written as that structure's -UP ground at the structure's station.
                        if (!hasBrDnGround && prevStruc != "" && prevStruc != "InlineWeir" && mainPointArray.Count > 0)
                        {
                            foreach (Point3 ptr in mainPointArray)
                            {
                                rsGr.AddNew(missing, missing);
                                rsGr.Fields["River"].Value = pRiver;
                                rsGr.Fields["Reach"].Value = pReach;
                                rsGr.Fields["RS"].Value = prevXtrs;
                                rsGr.Fields["Struc"].Value = prevStruc + "-UP";
                                rsGr.Fields["Station"].Value = ptr.x;
                                rsGr.Fields["Elevation"].Value = ptr.High;
                                rsGr.Fields["id"].Value = ptr.Low;
                                rsGr.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                            }
                        }
                        // When the node before this one was a structure and no "BR U" ground was
                        // recorded, the profile just read is also written as that structure's -DN
                        // ground at the structure's station.
                        if (!hasBrUpGround && prevStruc != "" && mainPointArray.Count > 0)
                        {
                            foreach (Point3 ptr in pointArray)
                            {
                                rsGr.AddNew(missing, missing);
                                rsGr.Fields["River"].Value = pRiver;
                                rsGr.Fields["Reach"].Value = pReach;
                                rsGr.Fields["RS"].Value = prevXtrs;
                                rsGr.Fields["Struc"].Value = prevStruc + "-DN";
                                rsGr.Fields["Station"].Value = ptr.x;
                                rsGr.Fields["Elevation"].Value = ptr.High;
                                rsGr.Fields["id"].Value = ptr.Low;
                                rsGr.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                            }
                        }
                        // The current profile is written at the current station. A structure's "BR
                        // U" or "BR D" profile gets a label such as "Bridge-UP"; a plain profile
                        // gets pStruc as it is, which is empty for a plain section.
                        foreach (Point3 ptr in pointArray){
                            rsGr.AddNew(missing, missing);
                            rsGr.Fields["River"].Value = pRiver;
                            rsGr.Fields["Reach"].Value = pReach;
                            rsGr.Fields["RS"].Value = xtrs;
                            if (prex == "")
                            {
                                rsGr.Fields["Struc"].Value = pStruc;
                            }
                            else
                            {
                                rsGr.Fields["Struc"].Value = pStruc + prex;
                            }
                            rsGr.Fields["Station"].Value = ptr.x;
                            rsGr.Fields["Elevation"].Value = ptr.High;
                            rsGr.Fields["id"].Value = ptr.Low;
                            rsGr.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                        }
                        // The profile just read becomes the previous profile for the next profile
                        // block.
                        mainPointArray = pointArray;
                    }//sta-elev
                    //manning n values
                    if (tstr.IndexOf("#Mann=") != -1) {
                        //now read for all the mann n value records to fol                    
                        addMannFlag = true;
                        tstrb = "";
                        if (tstr.Substring(0, 6) == "#Mann=") {
                            // The text after the label and one more character is split on spaces,
                            // and the first token is the number of entries: "#Mann= 3 , 0 , 0"
                            // gives "3".
                            tstrb = tstr.Substring(7, (tstr.Length - 7)).Trim();
                            sa = tstrb.Split(Convert.ToChar(" "));
                            float mnStas = Convert.ToSingle(sa[0]);
                            numMans = Convert.ToInt32(mnStas);
                            stas = new float[numMans];
                            mans = new float[numMans];
                            // Entries come three to a line in 24-character fields of station, n
                            // and a third value, 8 characters each. Seven entries give ln 2.33, nl
                            // 2 and hp 3 lines.
                            ln = mnStas / 3.0F;
                            nl = Convert.ToInt32(ln);
                            hp = 0;
                            k = 0;
                            if (nl < 1) hp = 1;
                            else if ((ln - (float)nl) > 0.0F) hp = nl + 1;
                            else hp = nl;
                            //loop over num of lines of mann n values
                            for (j = 1; j <= hp; j++)
                            {
                                tstr = reader.ReadLine(); //read the next line with item values
                                toolStripProgressBar1.PerformStep();
                                for (i = 0; i < 72; i += 24)
                                {
                                    k += 1; //keep track of items read
                                    if (k > mnStas) break;
                                    //parse data
                                    tstrb = tstr.Substring(i, (tstr.Length - i));
                                    if (tstrb != "")
                                    {
                                        string tstr2 = tstrb.Substring(0, 8).Trim();
                                        string tstr3 = tstrb.Substring(8, 8).Trim();
                                        string tstr4 = tstrb.Substring(16, 8).Trim();
                                        float sta = -9999.0F, man = -9999.0F;
                                        if (tstr2 != "") sta = Convert.ToSingle(tstr2);
                                        if (tstr3 != "") man = Convert.ToSingle(tstr3);
                                        if (tstr4 != "") Convert.ToSingle(tstr4);
                                        // The values are kept in stas and mans for later copying,
                                        // and a MANN row for the current node is written straight
                                        // away as well.
                                        stas[k - 1] = sta;
                                        mans[k - 1] = man;

                                        rsMn.AddNew(missing, missing);
                                        rsMn.Fields["River"].Value = pRiver;
                                        rsMn.Fields["Reach"].Value = pReach;
                                        rsMn.Fields["RS"].Value = xtrs;
                                        rsMn.Fields["Struc"].Value = pStruc;
                                        rsMn.Fields["STATION"].Value = sta;
                                        rsMn.Fields["MANNING"].Value = man;
                                        rsMn.Fields["ORDER"].Value = transOrder;
                                        rsMn.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                                    }
                                } //for each group of 8C chars
                            } //for each line of 8c chars
                        } // if mann
                    }

                    //key off the #Mann for mann n values
                    if (tstr.IndexOf("BR U #Mann=") != -1 || tstr.IndexOf("BR D #Mann=") != -1) {
                        // Structure Manning entries come as station and n pairs in 16-character
                        // fields, five per line. On a plain node the suffix is dropped, so the
                        // rows get the plain label.
                        if (tstr.Substring(0, 11) == "BR U #Mann=") prex = "-UP";
                        if (tstr.Substring(0, 11) == "BR D #Mann=") prex = "-DN";
                        tstrb = tstr.Substring(11, (tstr.Length - 11)).Trim();
                        float mnStas = Convert.ToSingle(tstrb);
                        ln = mnStas / 5.0F;
                        nl = Convert.ToInt32(ln);
                        hp = 0;
                        k = 0;
                        if (nl < 1) hp = 1;
                        else if ((ln - (float)nl) > 0.0F) hp = nl + 1;
                        else hp = nl;
                        for (j = 1; j <= hp; j++){ //number of lines to cycle
                            tstr = reader.ReadLine(); //read the next line with item values
                            toolStripProgressBar1.PerformStep();
                            for (i = 0; i <= 72; i += 16) { //look over all the 8C values
                                k += 1; //keep track of items read
                                if (k > mnStas) break;
                                tstrb = tstr.Substring(i, (tstr.Length - i));
                                string tstr2 = tstrb.Substring(0, 8).Trim();
                                string tstr3 = tstrb.Substring(8, 8).Trim();
                                float sta = Convert.ToSingle(tstr2);
                                float man = Convert.ToSingle(tstr3);
                                rsMn.AddNew(missing, missing);
                                rsMn.Fields["River"].Value = pRiver;
                                rsMn.Fields["Reach"].Value = pReach;
                                rsMn.Fields["RS"].Value = xtrs;
                                if (pStruc == "") rsMn.Fields["Struc"].Value = pStruc;
                                else rsMn.Fields["Struc"].Value = pStruc + prex;
                                rsMn.Fields["STATION"].Value = sta;
                                rsMn.Fields["MANNING"].Value = man;
                                rsMn.Fields["ORDER"].Value = transOrder;
                                rsMn.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                            } //for
                        } //for
                    }

                    //levee for bridge
                    if (tstr.IndexOf("Levee=") != -1 && tstr.Substring(0, 6) == "Levee=") {
                        tstrb = tstr.Substring(6, (tstr.Length - 6)).Trim();
                        sa = tstrb.Split(Convert.ToChar(","));
                        float leveeOptL = -9999F;
                        float leveeStaL = -9999F;
                        float leveeElvL = -9999F;
                        float leveeOptR = -9999F;
                        float leveeStaR = -9999F;
                        float leveeElvR = -9999F;
                        if (sa[0] != "") leveeOptL = Convert.ToSingle(sa[0]);
                        if (sa[1] != "") leveeStaL = Convert.ToSingle(sa[1]);
                        if (sa[2] != "") leveeElvL = Convert.ToSingle(sa[2]);
                        if (sa[3] != "") leveeOptR = Convert.ToSingle(sa[3]);
                        if (sa[4] != "") leveeStaR = Convert.ToSingle(sa[4]);
                        if (sa[5] != "") leveeElvR = Convert.ToSingle(sa[5]);
                        rsGm.MoveLast(); //just added
                        rsGm.Fields["leveeOptL"].Value = leveeOptL;
                        rsGm.Fields["leveeStaL"].Value = leveeStaL;
                        rsGm.Fields["leveeElvL"].Value = leveeElvL;
                        rsGm.Fields["leveeOptR"].Value = leveeOptR;
                        rsGm.Fields["leveeStaR"].Value = leveeStaR;
                        rsGm.Fields["leveeElvR"].Value = leveeElvR;
                        rsGm.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                    }//levee

                    //add block obstruct for bridge and inline weir
                    int blockOpt = 0, blockCount = 0;
                    float blockStaL = -9999F, blockStaR = -9999F, blockElev = -9999F, grElev = -9999F;
                    string tstrblanksStaL = "";
                    string tstrblanksStaR = "";
                    string tstrblanksElv = "";
                    // The count and option come first. Triples of left station, right station and
                    // elevation follow in 24-character fields, three per line, so four
                    // obstructions take two lines.
                    if (tstr.IndexOf("#Block Obstruct=") != -1 && tstr.Substring(0, 16) == "#Block Obstruct=") {
                        tstrb = tstr.Substring(16, (tstr.Length - 16)).Trim();
                        sa = tstrb.Split(Convert.ToChar(","));
                        blockCount = Convert.ToInt32(sa[0]);
                        blockOpt = Convert.ToInt32(sa[1]);

                        ln = blockCount / 3.0F;
                        nl = Convert.ToInt32(ln);
                        hp = 0;
                        k = 0;
                        if (nl < 1) hp = 1;
                        else if ((ln - (float)nl) > 0.0F) hp = nl + 1;
                        else hp = nl;
                        for (j = 1; j <= hp; j++) {
                            tstr = reader.ReadLine(); //read the next line with item values
                            toolStripProgressBar1.PerformStep();
                            for (i = 0; i < 72; i += 24) {
                                k += 1; //keep track of items read
                                if (k > blockCount) break;
                                //parse data
                                tstrb = tstr.Substring(i, (tstr.Length - i));
                                if (tstrb != "") {
                                    blockStaL = -9999F;
                                    blockStaR = -9999F;
                                    blockElev = -9999F;
                                    tstrblanksStaL = tstrb.Substring(0, 8).Trim();
                                    tstrblanksStaR = tstrb.Substring(8, 8).Trim();
                                    tstrblanksElv = tstrb.Substring(16, 8).Trim();
                                    if (tstrblanksStaL != "") blockStaL = Convert.ToSingle(tstrblanksStaL);
                                    if (tstrblanksStaR != "") blockStaR = Convert.ToSingle(tstrblanksStaR);
                                    if (tstrblanksElv != "") blockElev = Convert.ToSingle(tstrblanksElv);
                                    //get grelev
                                    grElev = getGrElev(pointArray, blockStaL, blockStaR);
                                    rsBo.AddNew(missing, missing);
                                    rsBo.Fields["River"].Value = pRiver;
                                    rsBo.Fields["Reach"].Value = pReach;
                                    rsBo.Fields["RS"].Value = xtrs;
                                    rsBo.Fields["Struc"].Value = pStruc;
                                    rsBo.Fields["STATIONL"].Value = blockStaL;
                                    rsBo.Fields["STATIONR"].Value = blockStaR;
                                    rsBo.Fields["ELEVATION"].Value = blockElev;
                                    rsBo.Fields["GRELEV"].Value = grElev;
                                    rsBo.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                                }
                            } //for
                        } //for
                        // The block option is written onto the node's GEOMETRY row after all
                        // obstruction rows, so it needs the Type RM row of this node to be the
                        // last one added.
                        rsGm.MoveLast(); // add the value to the xs
                        rsGm.Fields["blockOpt"].Value = blockOpt;
                        rsGm.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                    }

                    //add ineffectives for bridge and ineffs
                    if (tstr.IndexOf("#XS Ineff=") != -1 && tstr.Substring(0, 10) == "#XS Ineff=") {
                        tstrb = tstr.Substring(10, (tstr.Length - 10)).Trim();
                        sa = tstrb.Split(Convert.ToChar(","));
                        int iCount = 0;
                        float inLen = Convert.ToSingle(sa[0]);
                        int ineffOpt = -9999;
                        if (sa[1] != "") ineffOpt = Convert.ToInt32(sa[1]);
                        rsGm.MoveLast(); //add the value to the xs
                        rsGm.Fields["ineffnum"].Value = Convert.ToInt32(inLen);
                        rsGm.Fields["ineffopt"].Value = ineffOpt;
                        rsGm.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                        ln = inLen / 3.0F;
                        nl = Convert.ToInt32(ln);
                        hp = 0;
                        k = 0;
                        if (nl < 1) hp = 1;
                        else if ((ln - (float)nl) > 0.0F) hp = nl + 1;
                        else hp = nl;
                        for (j = 1; j <= hp; j++) {
                            tstr = reader.ReadLine(); //read the next line with item values
                            toolStripProgressBar1.PerformStep();
                            for (i = 0; i < 72; i += 24) {
                                k += 1; //keep track of items read
                                if (k > inLen) break;
                                //parse data
                                tstrb = tstr.Substring(i, (tstr.Length - i));
                                if (tstrb != "") {
                                    string inL = tstrb.Substring(0, 8).Trim();
                                    string inR = tstrb.Substring(8, 8).Trim();
                                    string inElv = tstrb.Substring(16, 8).Trim();
                                    float inStaL = -9999F;
                                    float inStaR = -9999F;
                                    float inElev = -9999F;
                                    if (inL != "") inStaL = Convert.ToSingle(inL);
                                    if (inR != "") inStaR = Convert.ToSingle(inR);
                                    if (inElv != "") inElev = Convert.ToSingle(inElv);
                                    iCount += 1;
                                    // Blank values are filled in from the latest profile. A
                                    // station with no elevation takes topElev. The first area's
                                    // left station of 0 becomes firstSta, and a right station of 0
                                    // or blank becomes lastSta. With topElev 520 and firstSta -50,
                                    // the first area "0, 150, blank" becomes -50, 150, 520; with
                                    // lastSta 1200, "800, blank, 525" becomes 800, 1200, 525.
                                    if (inStaL != -9999F && inElev == -9999F) inElev = topElev;
                                    if (inStaR != -9999F && inElev == -9999F) inElev = topElev;
                                    if (inStaL == 0.0F && inStaR == -9999F && inElev == -9999F) inStaL = -9999;
                                    if (inStaL == -9999F && inStaR == 0.0F && inElev == -9999F) inStaR = -9999;
                                    if (iCount == 1 && inStaL == 0.0F && inElev != -9999F) inStaL = firstSta;
                                    if (inStaR == 0.0F && inElev != -9999F) inStaR = lastSta;
                                    if (inStaR == -9999F && inElev != -9999F) inStaR = lastSta;
                                    rsIn.AddNew(missing, missing);
                                    rsIn.Fields["River"].Value = pRiver;
                                    rsIn.Fields["Reach"].Value = pReach;
                                    rsIn.Fields["RS"].Value = xtrs;
                                    rsIn.Fields["Struc"].Value = pStruc;
                                    rsIn.Fields["STAl"].Value = inStaL;
                                    rsIn.Fields["STAR"].Value = inStaR;
                                    rsIn.Fields["ELEVATION"].Value = inElev;
                                    rsIn.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                                }
                            } //for
                        } //for
                    }//ineffective

                    // The bank stations are kept for the CS rows written later by "Exp/Cntr=" or
                    // by the fallback at the next Type RM line.
                    if (tstr.IndexOf("Bank Sta=") != -1) {
                        if (tstr.Substring(0, 9) == "Bank Sta=") {
                            tstrb = tstr.Substring(9, (tstr.Length - 9)).Trim();
                            sa = tstrb.Split(Convert.ToChar(","));
                            bankStaL = Convert.ToSingle(sa[0]);
                            bankStaR = Convert.ToSingle(sa[1]);
                        }
                        // If the node has no Manning rows yet, the last table read is written as
                        // -UP and -DN rows at this node's station; addMannFlag then stops any
                        // second copy for this node.
                        if (!addMannFlag && numMans > 0)
                        {
                            addMannFlag = true;
                            for (i = 0; i < numMans; i++)
                            {
                                rsMn.AddNew(missing, missing);
                                rsMn.Fields["River"].Value = pRiver;
                                rsMn.Fields["Reach"].Value = pReach;
                                rsMn.Fields["RS"].Value = xtrs;
                                rsMn.Fields["Struc"].Value = pStruc + "-UP";
                                rsMn.Fields["STATION"].Value = stas[i];
                                rsMn.Fields["MANNING"].Value = mans[i];
                                rsMn.Fields["ORDER"].Value = transOrder;
                                rsMn.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                            }
                            for (i = 0; i < numMans; i++)
                            {
                                rsMn.AddNew(missing, missing);
                                rsMn.Fields["River"].Value = pRiver;
                                rsMn.Fields["Reach"].Value = pReach;
                                rsMn.Fields["RS"].Value = xtrs;
                                rsMn.Fields["Struc"].Value = pStruc + "-DN";
                                rsMn.Fields["STATION"].Value = stas[i];
                                rsMn.Fields["MANNING"].Value = mans[i];
                                rsMn.Fields["ORDER"].Value = transOrder;
                                rsMn.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                            }
                        }//if nummans

                    }//banksta

                    // On a structure node this writes the -UP CS row with the current reach
                    // lengths, which are the deck roadway width if this node's deck header was
                    // read earlier. csWritten then stops the fallback row at the next Type RM
                    // line. The bank stations are stored in the shared variables but are not
                    // written on this row.
                    if (tstr.IndexOf("BR U Banks=") != -1) {
                        tstrb = tstr.Substring(11, (tstr.Length - 11)).Trim();
                        sa = tstrb.Split(Convert.ToChar(","));
                        if (sa.Length >= 1) {
                            if (sa[0] != "") bankStaL = Convert.ToSingle(sa[0]);
                            if (sa[1] != "") bankStaR = Convert.ToSingle(sa[1]);
                        }
                        if (nodeType != 1) {
                            csWritten = true;
                            rsCs.AddNew(missing, missing);
                            rsCs.Fields["River"].Value = pRiver;
                            rsCs.Fields["Reach"].Value = pReach;
                            rsCs.Fields["RS"].Value = xtrs;
                            rsCs.Fields["Struc"].Value = pStruc + "-UP";
                            rsCs.Fields["RLEN LOB"].Value = rlenLob;
                            rsCs.Fields["RLEN CHL"].Value = rlenChl;
                            rsCs.Fields["RLEN ROB"].Value = rlenRob;
                            rsCs.Fields["EXP"].Value = expn;
                            rsCs.Fields["CONTR"].Value = contrctn;
                            rsCs.Fields["ORDER"].Value = transOrder;
                            if (hasBlock) rsCs.Fields["blockOption"].Value = 1;
                            if (hasLid) rsCs.Fields["lidOption"].Value = 1;
                            rsCs.Fields["abutmentSkew"].Value = hasAbutmentSkew;
                            rsCs.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);

                        }
                    }

                    // The -DN row uses the lengths copied at the most recent "Exp/Cntr=" line,
                    // which may belong to an earlier node.
                    if (tstr.IndexOf("BR D Banks=") != -1) {
                        tstrb = tstr.Substring(11, (tstr.Length - 11)).Trim();
                        sa = tstrb.Split(Convert.ToChar(","));
                        if (sa.Length >= 1) {
                            if (sa[0] != "") bankStaL = Convert.ToSingle(sa[0]);
                            if (sa[1] != "") bankStaR = Convert.ToSingle(sa[1]);
                        }
                        if (nodeType != 1) {
                            csWritten = true;
                            rsCs.AddNew(missing, missing);
                            rsCs.Fields["River"].Value = pRiver;
                            rsCs.Fields["Reach"].Value = pReach;
                            rsCs.Fields["RS"].Value = xtrs;
                            rsCs.Fields["Struc"].Value = pStruc + "-DN";
                            rsCs.Fields["RLEN LOB"].Value = rlenLobDn;
                            rsCs.Fields["RLEN CHL"].Value = rlenChlDn;
                            rsCs.Fields["RLEN ROB"].Value = rlenRobDn;
                            rsCs.Fields["EXP"].Value = expn;
                            rsCs.Fields["CONTR"].Value = contrctn;
                            rsCs.Fields["ORDER"].Value = transOrder;
                            if (hasBlock) rsCs.Fields["blockOption"].Value = 1;
                            if (hasLid) rsCs.Fields["lidOption"].Value = 1;
                            rsCs.Fields["abutmentSkew"].Value = hasAbutmentSkew;
                            rsCs.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);

                        }
                    }
                    // Weir points come as station and elevation pairs in 16-character fields, five
                    // per line; each becomes an INLINEWEIR_DETAIL row and is also kept in tarray.
                    if (tstr.IndexOf("#Inline Weir SE=") != -1 && tstr.Substring(0, 16) == "#Inline Weir SE=") {
                        tstrb = tstr.Substring(16, (tstr.Length - 16)).Trim();
                        float inLen = Convert.ToSingle(tstrb);
                        float weirPtr = -9999F;
                        float elev = -9999F;
                        ln = inLen / 5.0F;
                        nl = Convert.ToInt32(ln);
                        hp = 0;
                        k = 0;
                        if (nl < 1) hp = 1;
                        else if ((ln - (float)nl) > 0.0F)  hp = nl + 1;
                        else hp = nl;
                        if (inLen > 0) {
                            ArrayList tarray = new ArrayList();
                            for (j = 1; j <= hp; j++) {
                                tstr = reader.ReadLine(); //read the next line with item values
                                toolStripProgressBar1.PerformStep();
                                for (i = 0; i < 72; i += 16) {
                                    k += 1; //keep track of items read
                                    if (k > inLen) break;
                                    //parse data
                                    tstrb = tstr.Substring(i, (tstr.Length - i));
                                    if (tstrb != "") {
                                        weirPtr = Convert.ToSingle(tstrb.Substring(0, 8));
                                        elev = Convert.ToSingle(tstrb.Substring(8, 8));
                                        rsWrDetail.AddNew(missing, missing);
                                        rsWrDetail.Fields["River"].Value = pRiver;
                                        rsWrDetail.Fields["Reach"].Value = pReach;
                                        rsWrDetail.Fields["RS"].Value = xtrs;
                                        rsWrDetail.Fields["Struc"].Value = pStruc;
                                        rsWrDetail.Fields["STATION"].Value = weirPtr;
                                        rsWrDetail.Fields["ELEVATION"].Value = elev;
                                        rsWrDetail.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                                        ptr3 = new Point3();
                                        ptr3.x = weirPtr;
                                        ptr3.High = elev;
                                        ptr3.Low = elev;
                                        tarray.Add(ptr3);
                                        // lastSta ends as the last weir station, replacing the
                                        // value from the profile for any ineffective-area fill
                                        // that comes later.
                                        lastSta = weirPtr;
                                    }
                                } //for
                            } //for
                              //now run and write index for upstream and downstream
                            i = 0;
                            // The same weir points are written to ROAD twice, as -UP and -DN, with
                            // HI and LO both set to the elevation and ID numbered from 1 in file
                            // order.
                            foreach (Point3 ptr2 in tarray) {
                                i++;
                                rsRd.AddNew(missing, missing);
                                rsRd.Fields["River"].Value = pRiver;
                                rsRd.Fields["Reach"].Value = pReach;
                                rsRd.Fields["RS"].Value = xtrs;
                                rsRd.Fields["Struc"].Value = pStruc + "-UP";
                                rsRd.Fields["STATION"].Value = ptr2.x;
                                rsRd.Fields["HI"].Value = ptr2.High;
                                rsRd.Fields["LO"].Value = ptr2.Low;
                                rsRd.Fields["ID"].Value = i;
                                rsRd.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                            }
                            i = 0;
                            foreach (Point3 ptr2 in tarray) {
                                i++;
                                rsRd.AddNew(missing, missing);
                                rsRd.Fields["River"].Value = pRiver;
                                rsRd.Fields["Reach"].Value = pReach;
                                rsRd.Fields["RS"].Value = xtrs;
                                rsRd.Fields["Struc"].Value = pStruc + "-DN";
                                rsRd.Fields["STATION"].Value = ptr2.x;
                                rsRd.Fields["HI"].Value = ptr2.High;
                                rsRd.Fields["LO"].Value = ptr2.Low;
                                rsRd.Fields["ID"].Value = i;
                                rsRd.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);

                            }
                        }//getwirsdetail
                    }//invline weir SE

                    // The fourteen gate values are on the line after this header; reading any gate
                    // line sets hasWeir, so no placeholder gate row is added at the next Type RM
                    // line.
                    if ((tstr.IndexOf("IW Gate Name Wd,H,Inv,GCoef,Exp_T,Exp_O,Exp_H,Type,WCoef,Is_Ogee,SpillHt,DesHd,#Openings") != -1))  {
                        tstr = reader.ReadLine(); //read the next line with item values
                        toolStripProgressBar1.PerformStep();
                        tstrb = tstr.Trim();
                        sa = tstrb.Split(Convert.ToChar(","));
                        string gateName = "";
                        float gateWd = -9999F;
                        float gateHt = -9999F;
                        float gateInv = -9999F;
                        float gateCoef = -9999F;
                        float gateExpt = -9999F;
                        float gateExpO = -9999F;
                        float gateExpH = -9999F;
                        float gateType = -9999F;
                        float gateWCoef = -9999F;
                        float gateIsOgee = -9999F;
                        float gateSpillht = -9999F;
                        float gateDeshd = -9999F;
                        float gateOpen = -9999F;
                        ArrayList garray = new ArrayList();
                        float gateStaLeftMin = -9999F;
                        float gateStaLeftMax = -9999F;

                        hasWeir = true;
                        if (sa[0].Trim() != "") gateName = Convert.ToString(sa[0]);
                        if (sa[1].Trim() != "") gateWd = Convert.ToSingle(sa[1]);
                        if (sa[2].Trim() != "") gateHt = Convert.ToSingle(sa[2]);
                        if (sa[3].Trim() != "") gateInv = Convert.ToSingle(sa[3]);
                        if (sa[4].Trim() != "") gateCoef = Convert.ToSingle(sa[4]);
                        if (sa[5].Trim() != "") gateExpt = Convert.ToSingle(sa[5]);
                        if (sa[6].Trim() != "") gateExpO = Convert.ToSingle(sa[6]);
                        if (sa[7].Trim() != "") gateExpH = Convert.ToSingle(sa[7]);
                        if (sa[8].Trim() != "") gateType = Convert.ToSingle(sa[8]);
                        if (sa[9].Trim() != "") gateWCoef = Convert.ToSingle(sa[9]);
                        if (sa[10].Trim() != "") gateIsOgee = Convert.ToSingle(sa[10]);
                        if (sa[11].Trim() != "") gateSpillht = Convert.ToSingle(sa[11]);
                        if (sa[12].Trim() != "") gateDeshd = Convert.ToSingle(sa[12]);
                        if (sa[13].Trim() != "") gateOpen = Convert.ToSingle(sa[13]);
                        // If the opening count is positive, the next line holds gate centre
                        // stations in 8-character fields, up to ten, and each field that fits
                        // within the line length is added to garray.
                        if (gateOpen > 0)
                        {
                            tstr = reader.ReadLine();  //{gate locations}
                            if (tstr.Length >= 8)
                            {
                                gateStaLeftMin = Convert.ToSingle(tstr.Substring(0, 8));
                                garray.Add(gateStaLeftMin); //borrowing this vairable as an array value container
                            } //2
                            if (tstr.Length >= 16)
                            {
                                gateStaLeftMin = Convert.ToSingle(tstr.Substring(8, 8));
                                garray.Add(gateStaLeftMin); //borrowing this vairable as an array value container
                            } //3
                            if (tstr.Length >= 24)
                            {
                                gateStaLeftMin = Convert.ToSingle(tstr.Substring(16, 8));
                                garray.Add(gateStaLeftMin); //borrowing this vairable as an array value container
                            }//4
                            if (tstr.Length >= 32)
                            {
                                gateStaLeftMin = Convert.ToSingle(tstr.Substring(24, 8));
                                garray.Add(gateStaLeftMin); //borrowing this vairable as an array value container
                            } //5
                            if (tstr.Length >= 40)
                            {
                                gateStaLeftMin = Convert.ToSingle(tstr.Substring(32, 8));
                                garray.Add(gateStaLeftMin); //borrowing this vairable as an array value container
                            }//6
                            if (tstr.Length >= 48)
                            {
                                gateStaLeftMin = Convert.ToSingle(tstr.Substring(40, 8));
                                garray.Add(gateStaLeftMin); //borrowing this vairable as an array value container
                            } //7
                            if (tstr.Length >= 56)
                            {
                                gateStaLeftMin = Convert.ToSingle(tstr.Substring(48, 8));
                                garray.Add(gateStaLeftMin); //borrowing this vairable as an array value container
                            }//8
                            if (tstr.Length >= 64)
                            {
                                gateStaLeftMin = Convert.ToSingle(tstr.Substring(56, 8));
                                garray.Add(gateStaLeftMin); //borrowing this vairable as an array value container
                            } //9
                            if (tstr.Length >= 72)
                            {
                                gateStaLeftMin = Convert.ToSingle(tstr.Substring(64, 8));
                                garray.Add(gateStaLeftMin); //borrowing this vairable as an array value container
                            } //10
                            if (tstr.Length >= 80)
                            {
                                gateStaLeftMin = Convert.ToSingle(tstr.Substring(72, 8));
                                garray.Add(gateStaLeftMin); //borrowing this vairable as an array value container
                            } //10
                        }//end of gate opening
                        // Only the first and last stations are used: with stations 100 and 140,
                        // min is 100 and max 140. With a single station, max stays -9999, and with
                        // none both stay -9999.
                        if (garray.Count == 0)
                        {
                            gateStaLeftMin = -9999;
                            gateStaLeftMax = -9999;

                        }
                        else if (garray.Count == 1)
                        {
                            gateStaLeftMin = (float)garray[0]; //only one gate station, so fill in the max and mins
                            gateStaLeftMax = -9999;
                        }
                        if (garray.Count > 1)
                        {
                            gateStaLeftMin = (float)garray[0];
                            gateStaLeftMax = (float)garray[garray.Count - 1];
                        }
                        rsWrGate.AddNew(missing, missing);
                        rsWrGate.Fields["River"].Value = pRiver;
                        rsWrGate.Fields["Reach"].Value = pReach;
                        rsWrGate.Fields["RS"].Value = xtrs;
                        rsWrGate.Fields["gateName"].Value = gateName;
                        rsWrGate.Fields["wd"].Value = gateWd;
                        rsWrGate.Fields["h"].Value = gateHt;
                        rsWrGate.Fields["inv"].Value = gateInv;
                        rsWrGate.Fields["gcoef"].Value = gateCoef;
                        rsWrGate.Fields["expt"].Value = gateExpt;
                        rsWrGate.Fields["expo"].Value = gateExpO;
                        rsWrGate.Fields["exph"].Value = gateExpH;
                        rsWrGate.Fields["type"].Value = gateType;
                        rsWrGate.Fields["wcoef"].Value = gateWCoef;
                        rsWrGate.Fields["isogee"].Value = gateIsOgee;
                        rsWrGate.Fields["spillht"].Value = gateSpillht;
                        rsWrGate.Fields["deshd"].Value = gateDeshd;
                        rsWrGate.Fields["opening"].Value = gateOpen;
                        rsWrGate.Fields["gateStaL"].Value = gateStaLeftMin;
                        rsWrGate.Fields["gateStaR"].Value = gateStaLeftMax;
                        // Each abutment pair is centre minus and plus half the gate width. With
                        // width 10 and stations 100 and 140: LAbutStU 95, LAbutStD 105, RAbutStU
                        // 135, RAbutStD 145 and centerStation 120. A missing width or station
                        // leaves the matching fields at -9999.
                        if (gateStaLeftMin != -9999 &&  gateWd != -9999)
                        {
                            rsWrGate.Fields["LAbutStU"].Value = gateStaLeftMin - gateWd / 2.0F;
                            rsWrGate.Fields["LAbutStD"].Value = gateStaLeftMin + gateWd / 2.0F;
                        }
                        else
                        {
                            rsWrGate.Fields["LAbutStU"].Value = -9999;
                            rsWrGate.Fields["LAbutStD"].Value = -9999;
                        }
                        if (gateStaLeftMax != -9999 && gateWd != -9999)
                        {
                            rsWrGate.Fields["RAbutStU"].Value = gateStaLeftMax - gateWd / 2.0F;
                            rsWrGate.Fields["RAbutStD"].Value = gateStaLeftMax + gateWd / 2.0F;
                        }
                        else
                        {
                            rsWrGate.Fields["RAbutStU"].Value = -9999;
                            rsWrGate.Fields["RAbutStD"].Value = -9999;
                        }
                        if (gateStaLeftMin != -9999 && gateStaLeftMax != -9999)
                        {
                            rsWrGate.Fields["centerStation"].Value = ((gateStaLeftMin + gateStaLeftMax) / 2.0f);
                        }
                        else
                        {
                            rsWrGate.Fields["centerStation"].Value = -9999;
                        }
                        rsWrGate.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);

                    }// read weir data extra

                    // The nine comma fields on the next line become one INLINEWEIR row for the
                    // current node.
                    if ((tstr.IndexOf("IW Dist,WD,Coef,Skew,MaxSub,Min_El,Is_Ogee,SpillHt,DesHd") != -1) && (tstr.Substring(0, 56) == "IW Dist,WD,Coef,Skew,MaxSub,Min_El,Is_Ogee,SpillHt,DesHd")){
                        tstr = reader.ReadLine(); //read the next line with item values
                        toolStripProgressBar1.PerformStep();
                        tstrb = tstr.Trim();
                        sa = tstrb.Split(Convert.ToChar(","));
                        //add to inline weir table
                        float iwDist = -9999F;
                        float wd2 = -9999F;
                        float coef = -9999F;
                        float skew = -9999F;
                        float maxsub = -9999F;
                        float minel = -9999F;
                        float isogee = -9999F;
                        float sheight = -9999F;
                        float destd = -9999F;
                        if (sa[0].Trim() != "") iwDist = Convert.ToSingle(sa[0]);
                        if (sa[1].Trim() != "") wd2 = Convert.ToSingle(sa[1]);
                        if (sa[2].Trim() != "") coef = Convert.ToSingle(sa[2]);
                        if (sa[3].Trim() != "") skew = Convert.ToSingle(sa[3]);
                        if (sa[4].Trim() != "") maxsub = Convert.ToSingle(sa[4]);
                        if (sa[5].Trim() != "") minel = Convert.ToSingle(sa[5]);
                        if (sa[6].Trim() != "") isogee = Convert.ToSingle(sa[6]);
                        if (sa[7].Trim() != "") sheight = Convert.ToSingle(sa[7]);
                        if (sa[8].Trim() != "") destd = Convert.ToSingle(sa[8]);

                        rsWr.AddNew(missing, missing);
                        rsWr.Fields["River"].Value = pRiver;
                        rsWr.Fields["Reach"].Value = pReach;
                        rsWr.Fields["RS"].Value = xtrs;
                        rsWr.Fields["Struc"].Value = pStruc;
                        rsWr.Fields["IWDist"].Value = iwDist;
                        rsWr.Fields["WD"].Value = wd2;
                        rsWr.Fields["Coef"].Value = coef;
                        rsWr.Fields["Skew"].Value = skew;
                        rsWr.Fields["MaxSub"].Value = maxsub;
                        rsWr.Fields["Min_El"].Value = minel;
                        rsWr.Fields["Is_Ogee"].Value = isogee;
                        rsWr.Fields["SpillHt"].Value = sheight;
                        rsWr.Fields["DesHd"].Value = destd;
                        rsWr.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);

                        //now write to bridge table... to fill in data
                        if (pStruc != "")
                        {
                            csWritten = true;
                            rsCs.AddNew(missing, missing);
                            rsCs.Fields["River"].Value = pRiver;
                            rsCs.Fields["Reach"].Value = pReach;
                            rsCs.Fields["RS"].Value = xtrs;
                            rsCs.Fields["Struc"].Value = pStruc + "-UP";
                            rsCs.Fields["RLEN LOB"].Value = wd2;
                            rsCs.Fields["RLEN CHL"].Value = wd2;
                            rsCs.Fields["RLEN ROB"].Value = wd2;
                            rsCs.Fields["EXP"].Value = expn;
                            rsCs.Fields["CONTR"].Value = contrctn;
                            rsCs.Fields["ORDER"].Value = transOrder;
                            rsCs.Fields["abutmentSkew"].Value = hasAbutmentSkew;
                            rsCs.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                            csWritten = true;
                            rsCs.AddNew(missing, missing);
                            rsCs.Fields["River"].Value = pRiver;
                            rsCs.Fields["Reach"].Value = pReach;
                            rsCs.Fields["RS"].Value = xtrs;
                            rsCs.Fields["Struc"].Value = pStruc + "-DN";
                            rsCs.Fields["EXP"].Value = expn;
                            rsCs.Fields["CONTR"].Value = contrctn;
                            rsCs.Fields["ORDER"].Value = transOrder;
                            if (hasBlock) rsCs.Fields["blockOption"].Value = 1;
                            if (hasLid) rsCs.Fields["lidOption"].Value = 1;
                            rsCs.Fields["abutmentSkew"].Value = hasAbutmentSkew;
                            rsCs.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                        }
                        //now write out manns for skew
                        if (!addMannFlag && numMans > 0)
                        {
                            addMannFlag = true;
                            for (i = 0; i < numMans; i++)
                            {
                                rsMn.AddNew(missing, missing);
                                rsMn.Fields["River"].Value = pRiver;
                                rsMn.Fields["Reach"].Value = pReach;
                                rsMn.Fields["RS"].Value = xtrs;
                                rsMn.Fields["Struc"].Value = pStruc + "-UP";
                                rsMn.Fields["STATION"].Value = stas[i];
                                rsMn.Fields["MANNING"].Value = mans[i];
                                rsMn.Fields["ORDER"].Value = transOrder;
                                rsMn.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                            }
                            for (i = 0; i < numMans; i++)
                            {
                                rsMn.AddNew(missing, missing);
                                rsMn.Fields["River"].Value = pRiver;
                                rsMn.Fields["Reach"].Value = pReach;
                                rsMn.Fields["RS"].Value =xtrs;
                                rsMn.Fields["Struc"].Value = pStruc + "-DN";
                                rsMn.Fields["STATION"].Value = stas[i];
                                rsMn.Fields["MANNING"].Value = mans[i];
                                rsMn.Fields["ORDER"].Value = transOrder;
                                rsMn.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                            }
                        }//if nummans

                    }//inline weir DIST,WD,COEF,SKEW,MAXSUBMER,MIN_EL,IS_OGEE,SPILLHT,DEHSHD

                    // The first field is a shape code: 1 to 8 map to the names below, and any
                    // other code leaves culvertType empty. Fields 1 to 15 follow in a fixed order,
                    // with blanks left as -9999.
                    if (tstr.IndexOf("Culvert=") != -1 && tstr.Substring(0, 8) == "Culvert=") {
                        tstrb = tstr.Substring(8, (tstr.Length - 8)).Trim();
                        sa = tstrb.Split(Convert.ToChar(","));
                        int ctype = Convert.ToInt32(sa[0]);
                        string culvType = "";
                        switch (ctype)
                        {
                            case 1:
                                culvType = "Circular";
                                break;
                            case 2:
                                culvType = "Box";
                                break;
                            case 3:
                                culvType = "Pipe Arch";
                                break;
                            case 4:
                                culvType = "Ellipse";
                                break;
                            case 5:
                                culvType = "Arch";
                                break;
                            case 6:
                                culvType = "Semi-Circle";
                                break;
                            case 7:
                                culvType = "Low Arch";
                                break;
                            case 8:
                                culvType = "High Arch";
                                break;
                        }
                        float clvRise = -9999F;
                        float clvSpan = -9999F;
                        float clvLength = -9999F;
                        float clvManningtop = -9999F;
                        float clvEntLoss = -9999F;
                        float clvExitLoss = -9999F;
                        float clvChart = -9999F;
                        float clvScale = -9999F;
                        float clvUpStreamInvert = -9999F;
                        float clvUpStreamStation = -9999F;
                        float clvDnStreamInvert = -9999F;
                        float clvDnStreamStation = -9999F;
                        string clvID = "";
                        float clvCriStation = -9999F;
                        float clvDistUp = -9999F; 

                        if (sa[1].Trim() != "") clvRise = Convert.ToSingle(sa[1]);
                        if (sa[2].Trim() != "") clvSpan = Convert.ToSingle(sa[2]);
                        if (sa[3].Trim() != "") clvLength = Convert.ToSingle(sa[3]);
                        if (sa[4].Trim() != "") clvManningtop = Convert.ToSingle(sa[4]);
                        if (sa[5].Trim() != "") clvEntLoss = Convert.ToSingle(sa[5]);
                        if (sa[6].Trim() != "") clvExitLoss = Convert.ToSingle(sa[6]);
                        if (sa[7].Trim() != "") clvChart = Convert.ToSingle(sa[7]);
                        if (sa[8].Trim() != "") clvScale = Convert.ToSingle(sa[8]);
                        if (sa[9].Trim() != "") clvUpStreamInvert = Convert.ToSingle(sa[9]);
                        if (sa[10].Trim() != "") clvUpStreamStation = Convert.ToSingle(sa[10]);
                        if (sa[11].Trim() != "") clvDnStreamInvert = Convert.ToSingle(sa[11]);
                        if (sa[12].Trim() != "") clvDnStreamStation = Convert.ToSingle(sa[12]);
                        if (sa[13].Trim() != "") clvID = sa[13].Trim().Replace("'", "");
                        if (sa[14].Trim() != "") clvCriStation = Convert.ToSingle(sa[14]);
                        if (sa[15].Trim() != "") clvDistUp = Convert.ToSingle(sa[15]);
                        float clvManningBottom = -9999F; 
                        // The next line is always consumed. Only if it is a "Culvert Bottom n="
                        // line is the bottom n taken from it; in either case that line is what the
                        // later markers in this pass are tested against.
                        tstr = reader.ReadLine(); //read the next line with item values  
                        toolStripProgressBar1.PerformStep();
                        if (tstr.IndexOf("Culvert Bottom n=")!=-1)
                        {
                            tstrb = tstr.Substring(17, tstr.Length - 17).Trim();
                            if (tstrb != "") clvManningBottom = Convert.ToSingle(tstrb); 
                        }
                        rsCl.AddNew(missing, missing);
                        rsCl.Fields["River"].Value = pRiver;
                        rsCl.Fields["Reach"].Value = pReach;
                        rsCl.Fields["RS"].Value = xtrs;
                        rsCl.Fields["Struc"].Value = pStruc;
                        rsCl.Fields["culvertType"].Value = culvType;
                        rsCl.Fields["rise"].Value = clvRise;
                        rsCl.Fields["span"].Value = clvSpan;
                        rsCl.Fields["culvertLength"].Value = clvLength;
                        rsCl.Fields["mannNtop"].Value = clvManningtop;
                        rsCl.Fields["mannNbottom"].Value = clvManningBottom;
                        rsCl.Fields["entranceLossCoeff"].Value = clvEntLoss;
                        rsCl.Fields["exitLossCoeff"].Value = clvExitLoss;
                        rsCl.Fields["chart"].Value = clvChart;
                        rsCl.Fields["scale"].Value = clvScale;
                        rsCl.Fields["upstreamInvertElev"].Value = clvUpStreamInvert;
                        rsCl.Fields["upstreamCenterlineStation"].Value = clvUpStreamStation;
                        rsCl.Fields["dnstreamInvertElev"].Value = clvDnStreamInvert;
                        rsCl.Fields["dnstreamCenterlineStation"].Value = clvDnStreamStation;
                        rsCl.Fields["culvertID"].Value = clvID;
                        rsCl.Fields["CRITERIA"].Value = clvCriStation;
                        rsCl.Fields["distToUpstreamXS"].Value = clvDistUp;
                        rsCl.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                    }

                    // The field order differs from "Culvert=": index 11 is the barrel count and 12
                    // to 14 are ID, criteria and distance. There are no single station fields,
                    // because each barrel's stations follow on their own lines.
                    if (tstr.IndexOf("Multiple Barrel Culv=") != -1 && tstr.Substring(0, 21) == "Multiple Barrel Culv=") {
                        tstrb = tstr.Substring(21, (tstr.Length - 21)).Trim();
                        sa = tstrb.Split(Convert.ToChar(","));
                        int mctype = Convert.ToInt32(sa[0]);
                        string culvType = "";
                        switch (mctype)
                        {
                            case 1:
                                culvType = "Circular";
                                break;
                            case 2:
                                culvType = "Box";
                                break;
                            case 3:
                                culvType = "Pipe Arch";
                                break;
                            case 4:
                                culvType = "Ellipse";
                                break;
                            case 5:
                                culvType = "Arch";
                                break;
                            case 6:
                                culvType = "Semi-Circle";
                                break;
                            case 7:
                                culvType = "Low Arch";
                                break;
                            case 8:
                                culvType = "High Arch";
                                break;
                        }
                        float clvRise = -9999F;
                        float clvSpan = -9999F;
                        float clvLength = -9999F;
                        float clvManningtop = -9999F;
                        float clvEntLoss = -9999F;
                        float clvExitLoss = -9999F;
                        float clvChart = -9999F;
                        float clvScale = -9999F;
                        float clvUpStreamInvert = -9999F;
                        float clvDnStreamInvert = -9999F;
                        string clvID = "";
                        float clvCriStation = -9999F;
                        float clvDistUp = -9999F;
                        float multipleBarrel = -999F;
                     
                        if (sa[1].Trim() != "") clvRise = Convert.ToSingle(sa[1]);
                        if (sa[2].Trim() != "") clvSpan = Convert.ToSingle(sa[2]);
                        if (sa[3].Trim() != "") clvLength = Convert.ToSingle(sa[3]);
                        if (sa[4].Trim() != "") clvManningtop = Convert.ToSingle(sa[4]);
                        if (sa[5].Trim() != "") clvEntLoss = Convert.ToSingle(sa[5]);
                        if (sa[6].Trim() != "") clvExitLoss = Convert.ToSingle(sa[6]);
                        if (sa[7].Trim() != "") clvChart = Convert.ToSingle(sa[7]);
                        if (sa[8].Trim() != "") clvScale = Convert.ToSingle(sa[8]);
                        if (sa[9].Trim() != "") clvUpStreamInvert = Convert.ToSingle(sa[9]);
                        if (sa[10].Trim() != "") clvDnStreamInvert = Convert.ToSingle(sa[10]);
                        if (sa[12].Trim() != "") clvID = sa[12].Trim().Replace("'", "");
                        if (sa[13].Trim() != "") clvCriStation = Convert.ToSingle(sa[13]);
                        if (sa[14].Trim() != "") clvDistUp = Convert.ToSingle(sa[14]);
                        if (sa[11].Trim() != "") multipleBarrel = Convert.ToSingle(sa[11]);

                        // Barrel stations come as upstream and downstream pairs in 16-character
                        // fields, five per line; seven barrels give ln 1.4, nl 1 and hp 2 lines.
                        // The line after them is read as a possible "Culvert Bottom n=" line.
                        if (multipleBarrel > 0)
                        {
                            int   numBar = Convert.ToInt32(multipleBarrel);

                        ln = multipleBarrel / 5.0F;
                        nl = Convert.ToInt32(ln);
                        hp = 0;
                        k = 0;
                        float[] clvUpStreamStations = new float[numBar];
                        float[] clvDnStreamStations = new float[numBar];
                        float tstr1station = -9999F;
                        float tstr2station = -9999F;

                        if (nl < 1) hp = 1;
                        else if ((ln - (float)nl) > 0.0F) hp = nl + 1;
                        else hp = nl;

                        if (hp > 0)
                        {
                            for (j = 1; j <= hp; j++)
                            {
                                tstr = reader.ReadLine(); //read the next line with item values
                                toolStripProgressBar1.PerformStep();
                                for (i = 0; i < 72; i += 16)
                                {
                                    k += 1; //keep track of items read
                                    if (k > multipleBarrel) break;
                                    //parse data
                                    tstrb = tstr.Substring(i, (tstr.Length - i));
                                    if (tstrb != "")
                                    {
                                        tstr1station = Convert.ToSingle(tstrb.Substring(0, 8));
                                        tstr2station = Convert.ToSingle(tstrb.Substring(8, 8));
                                        clvUpStreamStations[k - 1] = tstr1station;
                                        clvDnStreamStations[k - 1] = tstr2station;
                                    }
                                }

                            }//j hp
                            float multipleBarrelMannings = -9999F;
                            tstr = reader.ReadLine(); //read the next line with item values  
                            toolStripProgressBar1.PerformStep();
                            if (tstr.IndexOf("Culvert Bottom n=") != -1)
                            {
                                tstrb = tstr.Substring(17, tstr.Length - 17).Trim();
                                if (tstrb != "") multipleBarrelMannings = Convert.ToSingle(tstrb);
                            }
                            // One CULVERT row is written per barrel, each sharing the shape and
                            // coefficients but with its own centerline stations, and numBarrel
                            // holds the count.
                            for (i=0;i< numBar;i++)
                            {
                                rsCl.AddNew(missing, missing);
                                rsCl.Fields["River"].Value = pRiver;
                                rsCl.Fields["Reach"].Value = pReach;
                                rsCl.Fields["RS"].Value = xtrs;
                                rsCl.Fields["Struc"].Value = pStruc;
                                rsCl.Fields["culvertType"].Value = culvType;
                                rsCl.Fields["rise"].Value = clvRise;
                                rsCl.Fields["span"].Value = clvSpan;
                                rsCl.Fields["culvertLength"].Value = clvLength;
                                rsCl.Fields["mannNtop"].Value = clvManningtop;
                                rsCl.Fields["mannNbottom"].Value = multipleBarrelMannings;
                                rsCl.Fields["entranceLossCoeff"].Value = clvEntLoss;
                                rsCl.Fields["exitLossCoeff"].Value = clvExitLoss;
                                rsCl.Fields["chart"].Value = clvChart;
                                rsCl.Fields["scale"].Value = clvScale;
                                rsCl.Fields["upstreamInvertElev"].Value = clvUpStreamInvert;
                                rsCl.Fields["upstreamCenterlineStation"].Value = clvUpStreamStations[i];
                                rsCl.Fields["dnstreamInvertElev"].Value = clvDnStreamInvert;
                                rsCl.Fields["dnstreamCenterlineStation"].Value = clvDnStreamStations[i];
                                rsCl.Fields["culvertID"].Value = clvID;
                                rsCl.Fields["CRITERIA"].Value = clvCriStation;
                                rsCl.Fields["distToUpstreamXS"].Value = clvDistUp;
                                rsCl.Fields["numBarrel"].Value = multipleBarrel;
                                rsCl.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                            }
                        } // hp
                        } //multiplebarrel
                    }//multibarrel
                    //you must read for the rating curve
                    float ratingValue = -9999F;
                    // The count is the first comma field. Values follow on a single line in
                    // 8-character fields, up to ten, and each becomes one ratingCurve row for the
                    // node.
                    if (tstr.IndexOf("XS Rating Curve=") != -1 && tstr.Substring(0, 16) == "XS Rating Curve=") {
                        int count = -9999;
                        tstrb = tstr.Substring(16, (tstr.Length - 16)).Trim();
                        sa = tstrb.Split(Convert.ToChar(","));
                        if (sa.Length >= 1) count = Convert.ToInt32(sa[0]);
                        if (count > 0) {
                            tstr = reader.ReadLine(); //read the next line with item values
                            toolStripProgressBar1.PerformStep();
                            k = 0;
                            for (i = 0; i <= 72; i += 8) {
                                k += 1; //keep track of items read
                                if (k > count) break;
                                if ((i + 8) <= tstr.Length) tstrb = tstr.Substring(i, 8);
                                else tstrb = tstr.Substring(i, (tstr.Length - i));
                                if (tstrb == "") break;
                                ratingValue = Convert.ToSingle(tstrb.Trim());

                                rsRc.AddNew(missing, missing);
                                rsRc.Fields["River"].Value = pRiver;
                                rsRc.Fields["Reach"].Value = pReach;
                                rsRc.Fields["RS"].Value = xtrs;
                                rsRc.Fields["Struc"].Value = pStruc;
                                rsRc.Fields["value"].Value = ratingValue;
                                rsRc.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                            }
                        } //
                    }
                    //write out multiple opening data
                    if (tstr.IndexOf("BC Mult=") != -1 && tstr.Substring(0, 8) == "BC Mult=") {
                        tstrb = tstr.Substring(8, (tstr.Length - 8)).Trim();
                        sa = tstrb.Split(Convert.ToChar(","));
                        int openTypeNum;
                        openTypeNum = Convert.ToUInt16(sa[0]);
                        string openType;
                        float leftStagnUp = Convert.ToSingle(sa[1]);
                        float rightStagnUp = Convert.ToSingle(sa[2]);
                        float leftStagnDn = Convert.ToSingle(sa[3]);
                        float rightStagnDn = Convert.ToSingle(sa[4]);

                        switch (openTypeNum)
                        {
                            case 1:
                                convNum++;
                                if (convNum == 1)
                                {
                                    openType = "Left Conv";
                                }
                                else
                                {
                                    openType = "Right Conv";
                                }
                                break;

                            case 2:
                                culvGroupNum++;
                                openType = "Culv Group#" + Convert.ToString(culvGroupNum).Trim();
                                break;

                            case 3:
                                bridgeNum++;
                                openType = "Bridge #" + Convert.ToString(bridgeNum).Trim();
                                break;
                            default:
                                openType = Convert.ToString(openTypeNum);
                                break;
                        }

                        rsMo.AddNew(missing, missing);
                        rsMo.Fields["River"].Value = pRiver;
                        rsMo.Fields["Reach"].Value = pReach;
                        rsMo.Fields["RS"].Value = xtrs;
                        rsMo.Fields["openType"].Value = openType.Replace("'", "");
                        // Only bridge and culvert-group openings get a group number, which is the
                        // counter value just assigned.
                        if (openType.IndexOf("Bridge #")!=-1)
                        {
                            rsMo.Fields["group"].Value = bridgeNum; 
                        }else if (openType.IndexOf("Culv Group#") != -1)
                        {
                            rsMo.Fields["group"].Value = culvGroupNum; 
                        }
                        rsMo.Fields["leftStagnUp"].Value = leftStagnUp;
                        rsMo.Fields["rightStagnUp"].Value = rightStagnUp;
                        rsMo.Fields["leftStagnDn"].Value = leftStagnDn;
                        rsMo.Fields["rightStagnDn"].Value = rightStagnDn;
                        rsMo.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                    }

                    // The table of elevations is read from one line of 8-character fields, up to
                    // ten, and kept so that each following "Vertical n for Station=" line can pair
                    // its n values with it.
                    if (tstr.IndexOf("Vertical n Elevations=") != -1 && tstr.Substring(0, 22) == "Vertical n Elevations=") {
                        tstrb = tstr.Substring(22, (tstr.Length - 22)).Trim();
                        tableCount = Convert.ToInt32(tstrb);
                        tableElv = new Single[tableCount];
                        tstr = reader.ReadLine(); //read the next line with item values
                        toolStripProgressBar1.PerformStep();
                        k = 0;
                        for (i = 0; i <= 72; i += 8) {
                            k += 1; //keep track of items read
                            if (k > tableCount) break;
                            tstrb = tstr.Substring(i, 8);
                            if (tstrb == "") break;
                            tableElv[k - 1] = Convert.ToSingle(tstrb.Trim());
                        } //for

                    } //tableelev
                    float vertNSta = -9999F;
                    // The n values sit on one line in 9-character fields; the i-th n value is
                    // written with the i-th elevation from the latest elevation table, one row per
                    // table entry.
                    if (tstr.IndexOf("Vertical n for Station=") != -1 && tstr.Substring(0, 23) == "Vertical n for Station=") {
                        float[] tableMan = new Single[tableCount];
                        tstrb = tstr.Substring(23, (tstr.Length - 23)).Trim();
                        vertNSta = Convert.ToSingle(tstrb);
                        //table val
                        tstr = reader.ReadLine(); //read the next line with item values
                        toolStripProgressBar1.PerformStep();
                        k = 0;
                        for (i = 0; i <= 72; i += 9) {
                            k += 1; //keep track of items read
                            if (k > tableCount) break;
                            if ((i + 9) <= tstr.Length) tstrb = tstr.Substring(i, 9);
                            else tstrb = tstr.Substring(i, (tstr.Length - i));
                            if (tstrb == "") break;
                            tableMan[k - 1] = Convert.ToSingle(tstrb.Trim());
                        } //for 
                          //write out table
                        for (i = 0; i < tableCount; i++) {
                            rsNv.AddNew(missing, missing);
                            rsNv.Fields["River"].Value = pRiver;
                            rsNv.Fields["Reach"].Value = pReach;
                            rsNv.Fields["RS"].Value = xtrs;
                            rsNv.Fields["Struc"].Value = pStruc;
                            rsNv.Fields["VerticalElevation"].Value = tableElv[i];
                            rsNv.Fields["VerticalSta"].Value = vertNSta;
                            rsNv.Fields["VerticalNValue"].Value = tableMan[i];
                            rsNv.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                        }
                    }
                        // This line gives the expansion and contraction values and writes the
                        // node's main CS row with its reach lengths and bank stations; csWritten
                        // stops the fallback at the next Type RM line.
                        if (tstr.IndexOf("Exp/Cntr=") != -1 && tstr.Substring(0, 9) == "Exp/Cntr=") {
                        tstrb = tstr.Substring(9, (tstr.Length - 9)).Trim();
                        sa = tstrb.Split(Convert.ToChar(","));
                        expn = Convert.ToSingle(sa[0]);
                        contrctn = Convert.ToSingle(sa[1]);
                        csWritten = true;
                        rsCs.AddNew(missing, missing);
                        rsCs.Fields["River"].Value = pRiver;
                        rsCs.Fields["Reach"].Value = pReach;
                        rsCs.Fields["RS"].Value = xtrs;
                        rsCs.Fields["STRUC"].Value = pStruc;
                        rsCs.Fields["RLEN LOB"].Value = rlenLob;
                        rsCs.Fields["RLEN CHL"].Value = rlenChl;
                        rsCs.Fields["RLEN ROB"].Value = rlenRob;
                        rsCs.Fields["BANKSTAL"].Value = bankStaL;
                        rsCs.Fields["BANKSTAR"].Value = bankStaR;
                        rsCs.Fields["EXP"].Value = expn;
                        rsCs.Fields["CONTR"].Value = contrctn;
                        rsCs.Fields["ORDER"].Value = transOrder;
                        if (hasBlock) rsCs.Fields["blockOption"].Value = 1;
                        if (hasLid) rsCs.Fields["lidOption"].Value = 1;
                        rsCs.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                        // The node's reach lengths become the -Dn lengths, which the -DN CS rows
                        // of a later structure node use.
                        rlenLobDn = rlenLob;
                        rlenChlDn = rlenChl;
                        rlenRobDn = rlenRob;
                    }
                    // The coefficients are written onto the last DECK row rather than a new one,
                    // and numStruc records how many "BR Coef=" lines have been read since the last
                    // "Bridge Culvert-" line.
                    if (tstr.IndexOf("BR Coef=") != -1) { //this is the last record to ad
                        numBridge++;
                        tstrb = tstr.Substring(8, (tstr.Length - 8)).Trim();
                        sa = tstrb.Split(Convert.ToChar(","));
                        float coef2 = -9999F;
                        float kval = -9999F;
                        float brCoefInline = -9999F;
                        float brCoefOutline = -9999F;
                        float highFlowMethod = -9999F;
                        float lowFlowMethod = -9999F;
                        if (sa[3].Trim() != "") coef2 = Convert.ToSingle(sa[3]);
                        if (sa[6].Trim() != "") brCoefInline = Convert.ToSingle(sa[6]);
                        if (sa[7].Trim() != "") brCoefOutline = Convert.ToSingle(sa[7]);
                        if (sa[8].Trim() != "") highFlowMethod = Convert.ToSingle(sa[8]);
                        if (sa[9].Trim() != "") kval = Convert.ToSingle(sa[9]);
                        if (sa[10].Trim() != "") lowFlowMethod = Convert.ToSingle(sa[10]);
                        rsDk.MoveLast();  //just added
                        rsDk.Fields["cd"].Value = coef2;
                        rsDk.Fields["kval"].Value = kval;
                        rsDk.Fields["inletcd"].Value = brCoefInline;
                        rsDk.Fields["outletcd"].Value = brCoefOutline;
                        rsDk.Fields["highFlowMethod"].Value = highFlowMethod;
                        rsDk.Fields["lowFlowMethod"].Value = lowFlowMethod;
                        rsDk.Fields["numStruc"].Value = numBridge;
                        rsDk.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                    }

                    // A value of -1 in each of the first three fields sets the friction, weight or
                    // pressure flag that goes onto the next DECK row; the bridge counter starts
                    // again at zero.
                    if (tstr.IndexOf("Bridge Culvert-") != -1 && tstr.Substring(0, 15) == "Bridge Culvert-") {
                        numBridge = 0;
                        tstrb = tstr.Substring(15, (tstr.Length - 15)).Trim();
                        sa = tstrb.Split(Convert.ToChar(","));
                        if (Convert.ToInt32(sa[0]) == -1) brFlagFriction = true;
                        if (Convert.ToInt32(sa[1]) == -1) brFlagWeight = true;
                        if (Convert.ToInt32(sa[2]) == -1) brFlagPressure = true;
                    }

                    // The comma-separated values sit on the line after the header; fields 4 and 5
                    // give how many upstream and downstream deck points follow.
                    if (tstr.IndexOf("Deck Dist Width WeirC Skew NumUp NumDn MinLoCord MaxHiCord MaxSubmerge Is_Ogee") != -1) {
                        tstr = reader.ReadLine(); //read the next line with item values
                        toolStripProgressBar1.PerformStep();
                        sa = tstr.Split(Convert.ToChar(","));
                        float deckDistFromUpStream = -9999F;
                        float deckRoadwayWidth = -9999F;
                        float deckWeirCoeff = -9999F;                      
                        float deckSkew = -9999F;
                        int deckNumUp = -9999;
                        int deckNumDn = -9999;
                        float deckCountUp = -9999F;
                        float deckCountDn = -9999F;
                        float deckMinLoChord = -9999F;
                        float deckMaxHiChord = -9999F;
                        float deckMaxSub = -9999F;
                        float deckIsOgee = -9999F;
                        float deckSlopeUpEmb = -9999F;
                        float deckSlopeDnEmb = -9999F;
                        float deckSpillHt = -9999F;
                        float deckDeshd = -9999F;

                        if (sa[0].Trim() != "") deckDistFromUpStream = Convert.ToSingle(sa[0]);
                        if (sa[1].Trim() != "") deckRoadwayWidth = Convert.ToSingle(sa[1]);
                        if (sa[2].Trim() != "") deckWeirCoeff = Convert.ToSingle(sa[2]);
                        if (sa[3].Trim() != "") deckSkew = Convert.ToSingle(sa[3]);
                        if (sa[4].Trim() != "") deckNumUp = Convert.ToInt32(sa[4]);
                        deckCountUp = Convert.ToInt32(sa[4]);
                        if (sa[5].Trim() != "") deckNumDn = Convert.ToInt32(sa[5]);
                        deckCountDn = Convert.ToInt32(sa[5]);                        
                        if (sa[6].Trim() != "") deckMinLoChord = Convert.ToSingle(sa[6]);
                        if (sa[7].Trim() != "") deckMaxHiChord = Convert.ToSingle(sa[7]);
                        if (sa[8].Trim() != "") deckMaxSub = Convert.ToSingle(sa[8]);
                        if (sa[9].Trim() != "") deckIsOgee = Convert.ToSingle(sa[9]);
                        if (sa[10].Trim() != "") deckSlopeUpEmb = Convert.ToSingle(sa[10]);
                        if (sa[11].Trim() != "") deckSlopeDnEmb = Convert.ToSingle(sa[11]);
                        if (sa[12].Trim() != "") deckSpillHt = Convert.ToSingle(sa[12]);
                        if (sa[13].Trim() != "") deckDeshd = Convert.ToSingle(sa[13]);

                        // The roadway width replaces all three reach lengths for the rest of the
                        // node, so a later "BR U Banks=" row uses it as the structure's lengths.
                        rlenLob = deckRoadwayWidth;
                        rlenRob = deckRoadwayWidth;
                        rlenChl = deckRoadwayWidth;

                        //this is the bulk of the deck node
                        string weirShape = "";
                        // An Is_Ogee value of -1 becomes "Ogee", 0 "Broadcrested", and anything
                        // else, a blank field included, "-9999".
                        switch (Convert.ToInt32(deckIsOgee))
                        {
                            case (-1):
                                weirShape = "Ogee";
                                break;
                            case (0):
                                weirShape = "Broadcrested";
                                break;
                            default:
                                weirShape = "-9999";
                                break;
                        }

                        rsDk.AddNew(missing, missing);
                        rsDk.Fields["River"].Value = pRiver;
                        rsDk.Fields["Reach"].Value = pReach;
                        rsDk.Fields["RS"].Value = xtrs;
                        rsDk.Fields["Struc"].Value = pStruc;
                        rsDk.Fields["distFromUpStream"].Value = deckDistFromUpStream;
                        rsDk.Fields["deckRoadwayWidth"].Value = deckRoadwayWidth;
                        rsDk.Fields["weirCoeff"].Value = deckWeirCoeff;
                        rsDk.Fields["skew"].Value = deckSkew;
                        rsDk.Fields["numUp"].Value = deckNumUp;
                        rsDk.Fields["numDn"].Value = deckNumDn;
                        rsDk.Fields["minLoChord"].Value = deckMinLoChord;
                        rsDk.Fields["maxHiChord"].Value = deckMaxHiChord;
                        rsDk.Fields["maxSubmerge"].Value = deckMaxSub;
                        rsDk.Fields["isOgee"].Value = deckIsOgee;
                        rsDk.Fields["slopeUpEmb"].Value = deckSlopeUpEmb;
                        rsDk.Fields["slopeDnEmb"].Value = deckSlopeDnEmb;
                        rsDk.Fields["spillht"].Value = deckSpillHt;
                        rsDk.Fields["deshd"].Value = deckDeshd;
                        rsDk.Fields["weirshape"].Value = weirShape;
                        rsDk.Fields["frictionComponent"].Value = brFlagFriction;
                        rsDk.Fields["weightComponent"].Value = brFlagWeight;
                        rsDk.Fields["pressureFlowComponent"].Value = brFlagPressure;
                        if (description.Length > 255) description = description.Substring(0, 255);
                        rsDk.Fields["desc"].Value = description;
                        rsDk.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                        float[] deckStas1 = new float[deckNumUp];
                        float[] deckHis = new float[deckNumUp];
                        float[] deckLos = new float[deckNumUp];
                        float[] deckStas2 = new float[deckNumDn];
                        float[] deckHis2 = new float[deckNumDn];
                        float[] deckLos2 = new float[deckNumDn];
                        string tstrb1;
                        float sta1 = -9999F;
                        string tstrb2;
                        float sta2 = -9999F;
                        string tstrb3;
                        float sta3 = -9999F;
                        //fill deck 1 data
                        ln = deckCountUp / 10.0F;
                        nl = Convert.ToInt32(ln);
                        hp = 0;
                        k = 0;
                        if (nl < 1) hp = 1;
                        else if ((ln - (float)nl) > 0.0F) hp = nl + 1;
                        else hp = nl;
                        tstrb1 = "";
                        sta1 = -9999.0F;
                        for (j = 1; j <= hp; j++)
                        {
                            tstr = reader.ReadLine(); //read the next line with item values
                            toolStripProgressBar1.PerformStep();
                            for (i = 0; i <= 80; i += 8)
                            {
                                k += 1; //keep track of items read
                                if (k > deckNumUp) break;
                                if ((i + 8) <= tstr.Length) tstrb = tstr.Substring(i, 8);
                                else tstrb = tstr.Substring(i, (tstr.Length - i));
                                // On a line exactly 80 characters long, the probe at offset 80
                                // yields an empty string, so k is stepped back and the line ends
                                // after ten values.
                                if (tstrb == "")
                                {
                                    k--;
                                    break;
                                }
                                tstrb1 = tstrb.Substring(0, 8).Trim();
                                // A blank station field keeps the previous station value, because
                                // sta1 is not reset for each field, while a blank high or low
                                // chord field below becomes -9999.
                                if (tstrb1 != "") sta1 = Convert.ToSingle(tstrb1);
                                deckStas1[k - 1] = sta1;
                            }
                        }
                        k = 0;
                        tstrb2 = "";
                        sta2 = -9999F;
                        for (j = 1; j <= hp; j++)
                        {
                            tstr = reader.ReadLine(); //read the next line with item values
                            toolStripProgressBar1.PerformStep();
                            for (i = 0; i <= 80; i += 8)
                            {
                                k += 1; //keep track of items read
                                if (k > deckNumUp) break;
                                if ((i + 8) <= tstr.Length) tstrb = tstr.Substring(i, 8);
                                else tstrb = tstr.Substring(i, (tstr.Length - i));
                                if (tstrb == "")
                                {
                                    k--;
                                    break;
                                }
                                sta2 = -9999F;
                                tstrb2 = tstrb.Substring(0, 8).Trim();
                                if (tstrb2.Trim() != "") sta2 = Convert.ToSingle(tstrb2);
                                deckHis[k - 1] = sta2;
                            }

                        }
                        k = 0;
                        tstrb3 = "";
                        sta3 = -9999F;
                        for (j = 1; j <= hp; j++)
                        {
                            tstr = reader.ReadLine(); //read the next line with item values
                            toolStripProgressBar1.PerformStep();
                            for (i = 0; i <= 80; i += 8)
                            {
                                k += 1; //keep track of items read
                                if (k > deckNumUp) break;
                                if ((i + 8) <= tstr.Length) tstrb = tstr.Substring(i, 8);
                                else tstrb = tstr.Substring(i, (tstr.Length - i));
                                if (tstrb == "")
                                {
                                    k--;
                                    break;
                                }
                                sta3 = -9999F;
                                tstrb3 = tstrb.Substring(0, 8).Trim();
                                if (tstrb3.Trim() != "") sta3 = Convert.ToSingle(tstrb3);
                                deckLos[k - 1] = sta3;
                            }
                        }

                        //fill deck 2 data
                        ln = deckCountDn / 10.0F;
                        nl = Convert.ToInt32(ln);
                        hp = 0;
                        k = 0;
                        tstrb1 = "";
                        sta1 = -9999.0F;
                        if (nl < 1) hp = 1;
                        else if ((ln - (float)nl) > 0.0F) hp = nl + 1;
                        else hp = nl;
                        for (j = 1; j <= hp; j++)
                        {
                            tstr = reader.ReadLine(); //read the next line with item values
                            toolStripProgressBar1.PerformStep();
                            for (i = 0; i <= 80; i += 8)
                            {
                                k += 1; //keep track of items read
                                if (k > deckNumDn) break;
                                if ((i + 8) <= tstr.Length) tstrb = tstr.Substring(i, 8);
                                else tstrb = tstr.Substring(i, (tstr.Length - i));
                                if (tstrb == "")
                                {
                                    k--;
                                    break;
                                }
                                tstrb1 = tstrb.Substring(0, 8).Trim();
                                if (tstrb1 != "") sta1 = Convert.ToSingle(tstrb1);
                                deckStas2[k - 1] = sta1;
                            }
                        }
                        k = 0;
                        tstrb2 = "";
                        sta2 = -9999F;
                        for (j = 1; j <= hp; j++)
                        {
                            tstr = reader.ReadLine(); //read the next line with item values
                            toolStripProgressBar1.PerformStep();
                            for (i = 0; i <= 80; i += 8)
                            {
                                k += 1; //keep track of items read
                                if (k > deckNumDn) break;
                                if ((i + 8) <= tstr.Length) tstrb = tstr.Substring(i, 8);
                                else tstrb = tstr.Substring(i, (tstr.Length - i));
                                if (tstrb == "")
                                {
                                    k--;
                                    break;
                                }
                                sta2 = -9999F;
                                tstrb2 = tstrb.Substring(0, 8).Trim();
                                if (tstrb2.Trim() != "") sta2 = Convert.ToSingle(tstrb2);
                                deckHis2[k - 1] = sta2;
                            }

                        }
                        k = 0;
                        tstrb3 = "";
                        sta3 = -9999F;
                        for (j = 1; j <= hp; j++)
                        {
                            tstr = reader.ReadLine(); //read the next line with item values
                            toolStripProgressBar1.PerformStep();
                            for (i = 0; i <= 80; i += 8)
                            {
                                k += 1; //keep track of items read
                                if (k > deckNumDn) break;
                                if ((i + 8) <= tstr.Length) tstrb = tstr.Substring(i, 8);
                                else tstrb = tstr.Substring(i, (tstr.Length - i));
                                if (tstrb == "")
                                {
                                    k--;
                                    break;
                                }
                                sta3 = -9999F;
                                tstrb3 = tstrb.Substring(0, 8).Trim();
                                if (tstrb3.Trim() != "") sta3 = Convert.ToSingle(tstrb3);
                                deckLos2[k - 1] = sta3;
                            }
                        }
                        // Upstream points are written as -UP ROAD rows and downstream points as
                        // -DN rows, with ID numbered from 1 in file order.
                        for (i = 0; i < deckNumUp; i++)
                        {
                            rsRd.AddNew(missing, missing);
                            rsRd.Fields["River"].Value = pRiver;
                            rsRd.Fields["Reach"].Value = pReach;
                            rsRd.Fields["RS"].Value = xtrs;
                            rsRd.Fields["Struc"].Value = pStruc + "-UP";
                            rsRd.Fields["STATION"].Value = deckStas1[i];
                            rsRd.Fields["HI"].Value = deckHis[i];
                            rsRd.Fields["LO"].Value = deckLos[i];
                            rsRd.Fields["ID"].Value = i + 1;
                            rsRd.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                        }
                        for (i = 0; i < deckNumDn; i++)
                        {
                            rsRd.AddNew(missing, missing);
                            rsRd.Fields["River"].Value = pRiver;
                            rsRd.Fields["Reach"].Value = pReach;
                            rsRd.Fields["RS"].Value = xtrs;
                            rsRd.Fields["Struc"].Value = pStruc + "-DN";
                            rsRd.Fields["STATION"].Value = deckStas2[i];
                            rsRd.Fields["HI"].Value = deckHis2[i];
                            rsRd.Fields["LO"].Value = deckLos2[i];
                            rsRd.Fields["ID"].Value = i + 1;
                            rsRd.UpdateBatch(ADODB.AffectEnum.adAffectCurrent);
                        }
                    }
                } // while not EOF

                // The reader is closed first, then the recordsets listed here, then the connection
                // they use.
                reader.Close();
                reader = null;
                rsCs.Close();
                rsGr.Close();
                rsMn.Close();
                rsIn.Close();
                rsRd.Close();
                rsCl.Close();
                rsNv.Close();
                rsDk.Close();
                rsMo.Close();
                rsWr.Close();
                rsWrDetail.Close();
                rsJn.Close();
                rsLw.Close();
                rsTi.Close();
                con.Close();
                rsCs = null;
                rsGr = null;
                rsMn = null;
                rsIn = null;
                rsRd = null;
                rsCl = null;
                rsNv = null;
                rsDk = null;
                rsMo = null;
                rsWr = null;
                rsWrDetail = null;
                rsJn = null;
                rsLw = null;
                rsTi = null;
                con = null;
                return true;
            }
            catch (Exception ex)
            {
                // The error goes to the program's error log with its message, stack trace and a
                // method tag, and the full exception text is also shown in a message box before
                // false is returned.
                Program.writeToErrorLog(ex.Message, ex.StackTrace, "readgeometryfile()");
                MessageBox.Show("Errors: " + ex.ToString(), "readgeometryfile()");
                return false;
            }
        }
    }
}//namespace checkras
