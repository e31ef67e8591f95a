/*
 * Runs rule checks on hydraulic structure results for culverts, gated weirs and bridges, and on
 * rows of a multiple-structure table. Each report is written as one row in reportRec. The three
 * typeFlow methods loop over a list of strucClass entries and skip any entry whose struc2 lacks
 * "-UP". They compare that entry's elevations, flows and coefficients against fixed thresholds.
 * For each rule that fires, they fetch the message text by ID through getMessage, fill its $token$
 * placeholders and append it through updateReportRecord. strucCheck_multipleStruc reads the
 * multipleStruc and tmp tables through mCon instead of a list. Every method logs any exception
 * through writeToErrorLog and returns false; otherwise it returns true.
 */
using System;
using System.Collections;
using System.Linq;
using System.Diagnostics;

using System.Windows.Forms;

using System.Security.Principal;
using System.Security.Cryptography;

using ADODB;
using Microsoft.Win32;

using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Security.AccessControl;

namespace checkras
{
	static partial class Program
	{
		/// <summary>
		/// Checks culvert entries on the upstream side that are not bridges. It verifies that the
		/// reported typeFlow agrees with where egel3 sits relative to mntprd and mxlocdu, and flags
		/// egel3 above mntprd when there is no weir flow. It also flags a flow-balance ratio above
		/// 0.01. On the highest-frequency profile it compares loss coefficients, the n value and
		/// the solution criterion. mCon, profileNA, frictionSlopeMethod and curUnit are not read
		/// here.
		/// </summary>
		public static bool strucCheck_typeFlow_cu(ADODB.Connection mCon, 
			ArrayList messageArrayList,
			ADODB.Recordset reportRec,
			object oMissing,
			string profileNA,
			string river,
			string reach,
			float rs,
			ArrayList strucList,
			int frictionSlopeMethod,
			int curUnit) {
			// The try wraps the whole loop, so one exception stops the checks for all remaining
			// entries, while rows already written to reportRec stay there.
			try {
				
				// Regular culvert
				foreach (strucClass o in strucList)
				{
					string messID = "";
					string message = "";
					string title = "STRUCTURE CHECK";

					string strucName = o.struc2;
					string typeFlow = "";

					string strucName0 = "";

					// These -9999 defaults are all overwritten from o below before any test, so
					// every comparison uses the entry's own values.
					float egel3 = -9999.0F;
					float mntprd = -9999.0F;
					float mxlocdu = -9999.0F;
					float mxlocdd = -9999.0F;
					float rise = -9999.0F;
					float culvwsin = -9999.0F;
					float culvwsout = -9999.0F;
					float culvarea = -9999.0F;
					float culvq = -9999.0F;
					float q = -9999.0F;
					float qc = -9999.0F;
					float entlosscoeff = -9999.0F;
					float extlosscoeff = -9999.0F;
					float entloss = -9999.0F;
					float nval = -9999.0F;
					float nvaldef1 = -9999.0F;
					float nvaldef2 = -9999.0F;
					string culv_mat = "";
					float qdif_per = -9999.0F;
					
					// scale, chart and culvshape only feed message text; no test reads them.
					float scale = 1.0F;
					float chart = 1.0F;
					string culvshape = "";
					string culvfreq = "";
					float critfn = -9999.0F;

					
					// strucName0 is the display name put into $strucname$, while strucName
					// (struc2) is the key passed to updateReportRecord.
					strucName0 = o.strucName;
					typeFlow = o.typeFlow;

					egel3 = o.egel3;
					mntprd = o.mntprd;
					mxlocdu = o.mxlocdu;
					mxlocdd = o.mxlocdd;
					rise = o.rise;
					culvwsin = o.culvwsin;
					culvwsout = o.culvwsout;
					culvarea = o.culvarea;
					culvq = o.culvq;
					q = o.qtotal;
					qc = o.qweir;
					entlosscoeff = o.entlosscoeff;
					extlosscoeff = o.extlosscoeff;
					entloss = o.entloss;
					nval = o.nval;
					nvaldef1 = o.nvaldef1;
					nvaldef2 = o.nvaldef2;
					culv_mat = o.typematerial;
					
					scale = o.scale;
					chart = o.chart;
					culvshape = o.strucType;
					culvfreq= o.frequency;
					critfn = o.criteria;
					
					float cq = (float)(culvq/(culvarea * Math.Pow(rise,0.5)));

					// Signed fraction (weir flow + culvert flow - total) / total. Example: qc=10,
					// culvq=95, q=100 gives 0.05, which exceeds the 0.01 limits below. If q is 0,
					// a positive numerator gives +infinity, which reports, and 0/0 gives NaN,
					// which fails every comparison.
					qdif_per = (qc + culvq - q)/q;
					
					// Only upstream-side, non-bridge entries are checked here; entries whose
					// strucName contains "Bridge" are handled by strucCheck_typeFlow_br.
					if (o.struc2.Contains("-UP") && !(o.strucName.Contains("Bridge"))) {

						// The chain matches typeFlow by exact string; any other value skips
						// straight to the common checks that follow the chain.
						if (typeFlow == "UNKNOWN") {
							messID = "CV TF 01";
							message = getMessage(messageArrayList, messID).Replace("$profilename$", culvfreq).Replace("$strucname$", strucName0).Replace("$chart$",chart.ToString()).Replace("$shape$",culvshape);
							
							updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							
						} else if (typeFlow == "Low Flow") {
							// Example: egel3=100.2, mntprd=101.0, mxlocdu=100.5 satisfies both
							// tests and reports CV LF 01; egel3=100.6 fails the second test.
							if (egel3 <= mntprd && egel3 < mxlocdu) {

								messID = "CV LF 01";
								message = getMessage(messageArrayList, messID).Replace("$profilename$", culvfreq).Replace("$strucname$", strucName0).Replace("$egel3$",egel3.ToString()).Replace("$minelweirflow$",mntprd.ToString()).Replace("$mxlocdu$",mxlocdu.ToString());
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							}
	
						} else if (typeFlow == "Pressure Flow") {
							// The template receives several spellings of the same tokens; Replace
							// leaves the text unchanged when a token is absent, so whichever
							// spelling the stored message uses gets filled.
							if (egel3 <= mntprd && egel3 >= mxlocdu) {

								messID = "CV PF 01";
								message = getMessage(messageArrayList, messID).Replace("$profilename$", culvfreq).Replace("$strucname$", strucName0).Replace("$egel3$",egel3.ToString()).Replace("$minelweirflow$",mntprd.ToString()).Replace("$mxlocdu$",mxlocdu.ToString()).Replace("$mxlocdd$",mxlocdd.ToString()).Replace("$culvwsin$",culvwsin.ToString()).Replace("$culvwsout$",culvwsout.ToString()).Replace("$mxLocdu$",mxlocdu.ToString()).Replace("$mxlocdd$",mxlocdd.ToString()).Replace("$Culv_WS_Inlet$",culvwsin.ToString()).Replace("$culvwsoutlet$",culvwsout.ToString());
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							}
							
						} else if (typeFlow == "Low and Weir Flow") {
							// egel3 must lie strictly between mntprd and mxlocdu; if mntprd is at
							// or above mxlocdu, the range is empty and CV LW 01 cannot fire.
							if (egel3 > mntprd && egel3 < mxlocdu) {

								messID = "CV LW 01";
								message = getMessage(messageArrayList, messID).Replace("$profilename$", culvfreq).Replace("$strucname$", strucName0).Replace("$egel3$",egel3.ToString()).Replace("$minelweirflow$",mntprd.ToString()).Replace("$mxlocdu$",mxlocdu.ToString());
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							}
							
						} else if (typeFlow == "Pressure and Weir Flow") {
							// Both the inlet and the outlet values must reach their thresholds
							// (culvwsin ≥ mxlocdu and culvwsout ≥ mxlocdd), and only once egel3
							// exceeds mntprd.
							if (egel3 > mntprd) {
								if (culvwsin >= mxlocdu && culvwsout >= mxlocdd) {

									messID = "CV PW 01";
									message = getMessage(messageArrayList, messID).Replace("$profilename$", culvfreq).Replace("$strucname$", strucName0).Replace("$egel3$",egel3.ToString()).Replace("$Min_El_Weir_Flow$",mntprd.ToString()).Replace("$MxLoCdU$",mxlocdu.ToString()).Replace("$mxlocdd$",mxlocdd.ToString()).Replace("$culvwsin$",culvwsin.ToString()).Replace("$culvwsout$",culvwsout.ToString()).Replace("$mxlocdu$",mxlocdu.ToString()).Replace("$mxlocdd$",mxlocdd.ToString()).Replace("$culvwsinlet$",culvwsin.ToString()).Replace("$culvwsoutlet$",culvwsout.ToString());
									
									updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
								}
							}
						
						}

						// Check the EG against the Min_El_Weir_Flow.
						if (egel3 > mntprd && typeFlow.IndexOf("Weir") == -1) {
							// IndexOf("Weir") is case-sensitive, so this fires for UNKNOWN, Low
							// Flow and Pressure Flow alike whenever egel3 exceeds mntprd.
							messID = "CV LW 02";
							message = getMessage(messageArrayList, messID).Replace("$profilename$", culvfreq).Replace("$strucname$", strucName0).Replace("$egel3$",egel3.ToString()).Replace("$minelweirflow$",mntprd.ToString());
							
							updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
						}

						// Check the EG against the Min_El_Weir_Flow
						
						if (egel3 > mntprd && typeFlow.IndexOf("Weir") == -1) {
							messID = "CV LW 02";
							message = getMessage(messageArrayList, messID).Replace("$profilename$", culvfreq).Replace("$strucname$", strucName0).Replace("$egel3$",egel3.ToString()).Replace("$minelweirflow$",mntprd.ToString());
							
							updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
						}
						
						
						if (egel3 > mntprd && typeFlow.IndexOf("Weir") == -1) {
							// CV PW 02 uses the same condition as CV LW 02, so whenever it fires,
							// both IDs appear in the report for this entry.
							messID = "CV PW 02";
							message = getMessage(messageArrayList, messID).Replace("$profilename$", culvfreq).Replace("$strucname$", strucName0).Replace("$egel3$",egel3.ToString()).Replace("$minelweirflow$",mntprd.ToString());
							
							updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
						}

						// Check tolerance ratio
						if (qdif_per > 0.01) {
							
							// The limit is one-sided: a ratio of -0.05, where the flows sum short
							// of q, does not report.
							messID = "CV PW 03";
							message = getMessage(messageArrayList, messID).Replace("$profilename$", culvfreq).Replace("$strucname$", strucName0).Replace("$toleranceratio$",qdif_per.ToString());
							
							updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
						}
						
						// ---- Do culvert check on the profile with highest flow
						if (culvfreq == highestFrequency) {
							// highestFrequency is a member of Program read here and not set in
							// this file. These checks run only when the entry's frequency string
							// equals it exactly; a ratio above 0.01 then reports CV LW 03 in
							// addition to CV PW 03.
							if (qdif_per > 0.01) {
								messID = "CV LW 03";
								message = getMessage(messageArrayList, messID).Replace("$profilename$", culvfreq).Replace("$strucname$", strucName0).Replace("$toleranceratio$", qdif_per.ToString());
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							}


							// Exact float comparison: any difference between the input coefficient
							// and the one in entloss, however small, reports CV CF 01 with both
							// values.
							if (entlosscoeff != entloss) {
								
								messID = "CV CF 01";
								message = getMessage(messageArrayList, messID).Replace("$profilename$", culvfreq).Replace("$strucname$", strucName0).Replace("$chart$",chart.ToString()).Replace("$scale$",scale.ToString()).Replace("$shape$",culvshape).Replace("$inputentlosscoef$",entlosscoeff.ToString()).Replace("$entlosscoef$",entloss.ToString());
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							}
							

							// Any exit coefficient other than exactly 1.0 reports.
							if (extlosscoeff != 1.0) {
								messID = "CV CF 02";
								message = getMessage(messageArrayList, messID).Replace("$profilename$", culvfreq).Replace("$strucname$", strucName0).Replace("$extlosscoef$",extlosscoeff.ToString());
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							}
							
							// Values equal to nvaldef1 or nvaldef2 pass; only n strictly outside
							// that range reports, with culv_mat naming the material.
							if (nval < nvaldef1 || nval > nvaldef2) {
								messID = "CV CF 03";
								message = getMessage(messageArrayList, messID).Replace("$profilename$", culvfreq).Replace("$strucname$", strucName0).Replace("$material$",culv_mat).Replace("$nculv$",nval.ToString()).Replace("$nculv1$",nvaldef1.ToString()).Replace("$nculv2$",nvaldef2.ToString());
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							}
						
							// Only a nonzero criteria value reports. 1.0 and 2.0 pick the inlet or
							// outlet wording; any other nonzero value leaves decision empty, so
							// $solutionCriterion$ is replaced with "".
							if (critfn != 0.0) {
								string decision = "";
								if (critfn == 0.0) {
									decision = "Highest U.S. EG";
								}
								if (critfn == 1.0) {
									decision = "Inlet control";
								}
								if (critfn == 2.0) {
									decision = "Outlet control";
								}
								
								messID = "CV SC 01";
								message = getMessage(messageArrayList, messID).Replace("$profilename$", culvfreq).Replace("$strucname$", strucName0).Replace("$solutionCriterion$",decision);
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							}
						}
					}//if -UP
				}
				// true means the loop finished for every entry; it says nothing about whether any
				// report was written.
				return true;
				
			} catch (Exception ex) {
				// The method name is passed as the location tag of the log entry.
				writeToErrorLog(ex.Message, ex.StackTrace, "strucCheck_typeFlow_cu()");
				return false;
			}
		}

		/// <summary>
		/// Checks gated and ungated weir entries on the upstream side. With a gate name, it
		/// classifies the signs of qgate and qweir into IW TF 01a–01d. On the profile equal to
		/// profileFW, it also compares gate opening values with gateOpenNA and gateOpenHtNA.
		/// Without a gate name, only 01e and 01f apply, and UNKNOWN reports IW TF 04 either way.
		/// mCon, profileNA and curUnit are not read here.
		/// </summary>
		public static bool strucCheck_typeFlow_in(ADODB.Connection mCon, 
			ArrayList messageArrayList,
			ADODB.Recordset reportRec,
			object oMissing,
			string curProfile,
			string profileNA,
			string profileFW,
			string river,
			string reach,
			float rs,
			ArrayList strucList,
			int curUnit,
	        float gateOpenNA,
	        float gateOpenHtNA)
		{try{
			
				// Gated weir component
				foreach (strucClass w in strucList)
				{
					string messID = "";
					string message = "";
					string title = "STRUCTURE CHECK";

					string strucName = "";
					string typeFlow = "";
					string gatename = "";

					float qgate = -9999.0F;
					float qweir = -9999.0F;
					float gateopen = -9999.0F;
					float gateopenht = -9999.0F;

					string frequency = "";

					strucName = w.struc;
					typeFlow = w.typeFlow;
					// Trimming makes a whitespace-only name count as no gate. A null gatename
					// throws NullReferenceException here, which the catch turns into false.
					gatename = w.gatename.Trim();

					qgate = w.qgate;
					qweir = w.qweir;
					gateopen = w.gateopen;
					gateopenht = w.gateopenht;
					frequency = w.frequency;

					if (w.struc2.Contains("-UP")) {
						if (gatename != "") {
							
							// These tests are independent, not exclusive. Gate Flow with qgate=0
							// and qweir=0 reports both 01a and 01b. qgate>0 with qweir≤0 reports
							// none of 01b–01d.
							if (typeFlow == "Gate Flow" && qweir <= 0.0 ) {
								messID = "IW TF 01a";
								message = getMessage(messageArrayList, messID).Replace("$profilename$", frequency).Replace("$gateid$", gatename).Replace("$qgate$", qgate.ToString()).Replace("$qweir$", qweir.ToString());
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							}
							// Zero and negative flows are treated alike by the <= 0.0 tests.
							if (qgate <= 0.0 && qweir <= 0.0) {
								messID = "IW TF 01b";
								message = getMessage(messageArrayList, messID).Replace("$profilename$", frequency).Replace("$gateid$", gatename).Replace("$qgate$", qgate.ToString()).Replace("$qweir$", qweir.ToString());
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							}
							if (qgate <= 0.0 && qweir > 0.0) {
								messID = "IW TF 01c";
								message = getMessage(messageArrayList, messID).Replace("$profilename$", frequency).Replace("$gateid$", gatename).Replace("$qgate$", qgate.ToString()).Replace("$qweir$", qweir.ToString());
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							}
							if (qgate > 0.0 && qweir > 0.0) {
								messID = "IW TF 01d";
								message = getMessage(messageArrayList, messID).Replace("$profilename$", frequency).Replace("$gateid$", gatename).Replace("$qgate$", qgate.ToString()).Replace("$qweir$", qweir.ToString());
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							}
							// Exact float comparison of the opening value. Example: gateOpenNA=2
							// and gateopen=3 on the profileFW profile reports IW TF 02 listing
							// both numbers.
							if (curProfile == profileFW && gateOpenNA != gateopen) {
								messID = "IW TF 02";
								message = getMessage(messageArrayList, messID).Replace("$profilename$", frequency).Replace("$gateid$", gatename).Replace("$ngateopenna$",gateOpenNA.ToString()).Replace("$ngateopenfw$",gateopen.ToString());
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							}
							// Same pattern as IW TF 02 but for opening height; a difference only
							// in the last float digit still reports.
							if (curProfile == profileFW && gateOpenHtNA != gateopenht) {
								messID = "IW TF 03";
								message = getMessage(messageArrayList, messID).Replace("$profilename$", frequency).Replace("$gateid$", gatename).Replace("$gateopenheightna$",gateOpenHtNA.ToString()).Replace("$gateopenheightfw$",gateopenht.ToString());
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							}
						} else {
							// Without a gate name, $gateid$ is filled with the empty trimmed
							// string.
							if (qgate <= 0.0 && qweir <= 0.0) {
								messID = "IW TF 01e";
								message = getMessage(messageArrayList, messID).Replace("$profilename$", frequency).Replace("$gateid$", gatename).Replace("$qgate$", qgate.ToString()).Replace("$qweir$", qweir.ToString());
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							}
							if (qgate <= 0.0 && qweir > 0.0) {
								messID = "IW TF 01f";
								message = getMessage(messageArrayList, messID).Replace("$profilename$", frequency).Replace("$gateid$", gatename).Replace("$qgate$", qgate.ToString()).Replace("$qweir$", qweir.ToString());
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							}
						}
						// Runs for gated and ungated entries alike, after the gate-name branches.
						if (typeFlow == "UNKNOWN") {
							messID = "IW TF 04";
							message = getMessage(messageArrayList, messID).Replace("$profilename$", frequency).Replace("$gateid$", gatename).Replace("$qgate$", qgate.ToString()).Replace("$qweir$", qweir.ToString());
							
							updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
						}


					}//if -UP
				}
				return true;
				
			} catch (Exception ex) {
				writeToErrorLog(ex.Message, ex.StackTrace, "strucCheck_typeFlow_in()");
				return false;
			}
		}

		/// <summary>
		/// Checks bridge entries on the upstream side, meaning strucName contains "Bridge" or is
		/// empty. Each check below is independent, so one entry can produce many reports.
		/// brpf03Status, brpw03Status and brpw04Status are value parameters: setting them limits BR
		/// PF 03, PW 03 and PW 04 to one report per call, and the caller's variables stay
		/// unchanged. curUnit selects the constant in the submerged coefficient formula. mCon and
		/// frictionSlopeMethod are not read.
		/// </summary>
		public static bool strucCheck_typeFlow_br(ADODB.Connection mCon,
			ArrayList messageArrayList,
			ADODB.Recordset reportRec,
			object oMissing,
			string profileNA,
			string river,
			string reach,
			float rs,
			ArrayList strucList,
			int frictionSlopeMethod,
			int curUnit, bool brpf03Status, bool brpw03Status, bool brpw04Status) {
			try {
				
				// Bridge component
				foreach (strucClass o in strucList)
				{
					string messID = "";
					string message = "";
					string title = "STRUCTURE CHECK";

					string strucName = "";
					string prof = "";
					string typeFlow = "";

					string strucName0 = "";
					
					float egel3 = -9999.0F;
					float egel2 = -9999.0F;
					float wsel2 = -9999.0F;
					float mntprd = -9999.0F;
					float mxlocdu = -9999.0F;
					float mxlocdd = -9999.0F;
					
					int lowflowmethod = -9999;
					int highflowmethod = -9999;
					
					bool pressureflowcomponent = false;
					bool frictioncomponent = false;
					bool weightcomponent = false;

					
					float wselv = -9999.0F;
					float critws = -9999.0F;
					float inletcd = -9999.0F;
					float outletcd = -9999.0F;
					float bropenarea = -9999.0F;
					float bropenvel = -9999.0F;
					float convtotal = -9999.0F;
					float deckWidth = -9999.0F;
					
					// Entries without "-UP", or with a non-empty name lacking "Bridge", are
					// skipped without any report.
					if (o.struc2.Contains("-UP")) {
						//        '-- Check the bridge component
						if (o.strucName.Contains("Bridge") || o.strucName == "") {
							
							// strucName is the report key; the display name strucName0 falls back
							// to struc2 when strucName is empty.
							strucName = o.struc2;
							
							prof = o.frequency;
							strucName0 = o.struc2;
							if (o.strucName != "") {
								strucName0 = o.strucName;
							}
							
							typeFlow = o.typeFlow;

							egel3 = o.egel3;
							egel2 = o.egel2;
							wsel2 = o.wsel2;

							mntprd = o.mntprd;
							mxlocdu = o.mxlocdu;
							mxlocdd = o.mxlocdd;
							
							lowflowmethod = o.lowflowmethod;
							highflowmethod = o.highflowmethod;

							pressureflowcomponent = o.pressureflowcomponent;
							frictioncomponent = o.frictioncomponent;
							weightcomponent = o.weightcomponent;
							
							wselv = o.wselv;
							critws = o.critws;
							inletcd = o.inletcd;
							outletcd = o.outletcd;
							bropenarea = o.bropenarea;
							bropenvel = o.bropenvel;
							convtotal = o.convtotal;
							deckWidth = o.deckWidth;
							
							//        '-- Bridge is UNKNOWN
							if (typeFlow == "UNKNOWN") {
								messID = "BR TF 01";
								message = getMessage(messageArrayList, messID).Replace("$profilename$", prof).Replace("$strucname$",strucName0);
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							} else if (egel3 <= mntprd && egel3 < mxlocdu) {
								messID = "BR LF 01";
								message = getMessage(messageArrayList, messID).Replace("$profilename$", prof).Replace("$strucname$",strucName0).Replace("$egel3$",egel3.ToString()).Replace("$minelweirflow$",mntprd.ToString()).Replace("$mxlocdu$",mxlocdu.ToString());
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							}
							
							//        '-- WS does not complie with friction slope
							if (frictioncomponent == false && weightcomponent == false && typeFlow.Contains("Low")) {
								// Contains("Low") matches both "Low Flow" and "Low and Weir Flow";
								// the report needs both frictioncomponent and weightcomponent to
								// be false.
								messID = "BR LF 02";
								message = getMessage(messageArrayList, messID).Replace("$strucname$",strucName0).Replace("$profilename$",prof);
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							}
							
							// Only on the highest-frequency profile and with a lowflowmethod other
							// than 6, and it needs exact float equality of critws and wselv.
							// profileNA fills $secno3$.
							if (typeFlow.Contains("Low") && lowflowmethod != 6 && critws == wselv && prof == highestFrequency) {
								messID = "BR LF 03";
								message = getMessage(messageArrayList, messID).Replace("$strucname$",strucName0).Replace("$profilename$",prof).Replace("$secno3$",profileNA);
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							}
							
							// PF 01 and PF 02 split on wsel2 versus mxlocdd, and neither tests
							// typeFlow. Example: egel3=102, mntprd=103, mxlocdu=101,
							// mxlocdd=100.5; wsel2=100 gives PF 01, wsel2=101 gives PF 02. PF 01
							// needs egel3 strictly below mntprd, while PF 02 also accepts
							// equality.
							if (egel3 < mntprd && egel3 >= mxlocdu && wsel2 < mxlocdd ) {
								messID = "BR PF 01";
								message = getMessage(messageArrayList, messID).Replace("$strucname$",strucName0).Replace("$profilename$",prof).Replace("$egel3$",egel3.ToString()).Replace("$minelweirflow$",mntprd.ToString()).Replace("$mxlocdu$",mxlocdu.ToString()).Replace("$mxlocdd$",mxlocdd.ToString()).Replace("$wsel2$",wsel2.ToString());
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							}
							
							if (egel3 <= mntprd && egel3 >= mxlocdu && wsel2 >= mxlocdd ) {
								messID = "BR PF 02";
								message = getMessage(messageArrayList, messID).Replace("$strucname$",strucName0).Replace("$profilename$",prof).Replace("$egel3$",egel3.ToString()).Replace("$minelweirflow$",mntprd.ToString()).Replace("$mxlocdu$",mxlocdu.ToString()).Replace("$mxlocdd$",mxlocdd.ToString()).Replace("$wsel2$",wsel2.ToString());
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							}
							
							//   '-- No EGL profile p. 53 HEC-RAS Hyd Ref. Man.
							if (pressureflowcomponent == false && brpf03Status == false) {
								// After this report, the flag stops BR PF 03 for later entries in
								// this same call only.
								messID = "BR PF 03";
								message = getMessage(messageArrayList, messID).Replace("$strucname$",strucName0).Replace("$profilename$",prof).Replace("$egel3$",egel3.ToString()).Replace("$minelweirflow$",mntprd.ToString()).Replace("$mxlocdu$",mxlocdu.ToString()).Replace("$mxlocdd$",mxlocdd.ToString()).Replace("$wsel2$",wsel2.ToString());
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
								
								brpf03Status = true;
								
							}
							
							// The single & on bools evaluates both sides and yields the same
							// result as &&, as no operand has side effects. It fires for
							// Sluicegate Pressure Flow with highflowmethod 0 on the
							// highest-frequency profile when critws is below wselv.
							if (critws < wselv & typeFlow == "Sluicegate Pressure Flow" && highflowmethod == 0 && (prof == highestFrequency)) {
								messID = "BR PF 04";
								message = getMessage(messageArrayList, messID).Replace("$profilename$",prof).Replace("$strucname$",strucName0).Replace("$critws$",critws.ToString()).Replace("$wsel$",wselv.ToString());
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							}
							
							// Unlike BR PF 04, this is not limited to the highest-frequency
							// profile.
							if (critws >= wselv & typeFlow == "Gate Pressure Flow") {
								messID = "BR PF 05";
								message = getMessage(messageArrayList, messID).Replace("$strucname$",strucName0).Replace("$profilename$",prof).Replace("$critws$",critws.ToString()).Replace("$wsel$",wselv.ToString());
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							}
							
							// inletcd is always assigned from o, so this passes unless o.inletcd
							// itself is -9999, and it then reports the coefficient for any
							// Sluicegate Pressure Flow.
							if ((inletcd != -9999.0F) & typeFlow == "Sluicegate Pressure Flow")
							{
								messID = "BR PF 06";
								message = getMessage(messageArrayList, messID).Replace("$profilename$", prof).Replace("$strucname$", strucName0).Replace("$sluicegatecd$", inletcd.ToString());
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							}
							
							// ----- Check HEG2- < 1.0 or > 1.0 m/1 ft.
							if (Math.Abs(egel2 - egel3) > 1.0F & typeFlow == "Submerged Pressure Flow" && highflowmethod == -1) {
								// highflowmethod must be exactly -1, and egel2 and egel3 must
								// differ by more than 1.0 in either direction.
								messID = "BR PF 07";
								message = getMessage(messageArrayList, messID).Replace("$profilename$",prof).Replace("$strucname$",strucName0);
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							}
							
							// ----- Check sub Cd p. 52 HEC-RAS Hyd Ref. Man.
							float compsubmergedcd = -9999.0F;
							// Both values stay at -9999 when convtotal, deckWidth or bropenvel is
							// not positive, because the formulas below are then skipped.
							float submergedqbycalc = -9999.0F;
							
							// curUnit 1 uses 64.4 and every other value uses 19.62 as the constant
							// k in both formulas.
							if (curUnit == 1) {
								if ((convtotal > 0.0F && deckWidth > 0.0F) && bropenvel > 0.0F) {
									// cd = sqrt(1/(1.5 + (bropenarea/convtotal)² · deckWidth ·
									// k)), rounded to two decimals; result = wsel2 + v²/(k·cd²).
									// Example: area 100, conveyance 10000, width 30, k=64.4 gives
									// 1.6932 under the root and cd 0.77. Then v=8 and wsel2=100
									// give 100 + 0.9938/0.5929 ≈ 101.68.
									compsubmergedcd = (float) Math.Round(Math.Pow(1.0 / (1.5 + (Math.Pow(bropenarea / convtotal, 2.0) * deckWidth * 64.4)), 0.5), 2);
									submergedqbycalc = (float) (wsel2 + (1.0 / Math.Pow(compsubmergedcd, 2.0)) * (Math.Pow(bropenvel, 2.0) / 64.4));
								}
							} else {
								if ((convtotal > 0.0F && deckWidth > 0.0F) && bropenvel > 0.0F) {
									compsubmergedcd = (float) Math.Round(Math.Pow((1.0 / (1.5 + (Math.Pow(bropenarea / convtotal, 2.0) * deckWidth * 19.62))), 0.5), 2);
									submergedqbycalc = (float) (wsel2 + (1.0 / Math.Pow(compsubmergedcd, 2.0)) * (Math.Pow(bropenvel, 2.0) / 19.62));
								}
							}
							
							// With the example result 101.68 and egel3=101.0, the difference 0.68
							// exceeds 0.5 and reports BR PF 08 for Submerged Pressure Flow. If the
							// formulas were skipped, submergedqbycalc is still -9999, so for
							// ordinary egel3 values only typeFlow and bropenvel decide.
							if ((Math.Abs(submergedqbycalc - egel3) > 0.5F && typeFlow == "Submerged Pressure Flow" & bropenvel != -9999.0F)) {
								
								messID = "BR PF 08";
								message = getMessage(messageArrayList, messID).Replace("$profilename$",prof).Replace("$strucname$",strucName0).Replace("$compsubmergedcd$",compsubmergedcd.ToString()).Replace("$egel3$",egel3.ToString()).Replace("$bropenarea$",bropenarea.ToString()).Replace("$bropenvel$",bropenvel.ToString()).Replace("$convtotal$",convtotal.ToString()).Replace("$deckwidth$",deckWidth.ToString()).Replace("$wsel2$",wsel2.ToString()).Replace("$submergedcd$",outletcd.ToString());
								
									updateReportRecord(reportRec, oMissing,  river, reach, rs.ToString(), strucName, title, messID, message);						}
							
							// ---------- Low and Weir
							if (egel3 > mntprd && egel3 < mxlocdu && typeFlow == "Low and Weir Flow") {
								// Needs the exact typeFlow string as well as egel3 strictly
								// between mntprd and mxlocdu.
								messID = "BR LW 01";
								message = getMessage(messageArrayList, messID).Replace("$strucname$",strucName0).Replace("$profilename$",prof).Replace("$egel3$",egel3.ToString()).Replace("$minelweirflow$",mntprd.ToString()).Replace("$mxlocdu$",mxlocdu.ToString());
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							}
							
							if (egel3 > mntprd && !typeFlow.Contains("Weir Flow")) {
								// BR LW 02 and BR PW 05 below test the same condition, so they are
								// reported together. Contains("Weir Flow") is case-sensitive.
								messID = "BR LW 02";
								message = getMessage(messageArrayList, messID).Replace("$profilename$", prof).Replace("$strucname$",strucName0).Replace("$egel3$",egel3.ToString()).Replace("$minelweirflow$",mntprd.ToString());
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							}
							
							// ---------- Pressure and Weir
							if (egel3 > mntprd && egel3 >= mxlocdu && wsel2 < mxlocdd) {
								// Same wsel2-versus-mxlocdd split as PF 01 and PF 02, but for
								// egel3 strictly above mntprd; typeFlow is not tested.
								messID = "BR PW 01";
								message = getMessage(messageArrayList, messID).Replace("$profilename$",prof).Replace("$strucname$",strucName0).Replace("$egel3$",egel3.ToString()).Replace("$minelweirflow$",mntprd.ToString()).Replace("$mxlocdu$",mxlocdu.ToString()).Replace("$mxlocdd$",mxlocdd.ToString()).Replace("$wsel2$",wsel2.ToString());
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							}
							
							if (egel3 > mntprd && egel3 >= mxlocdu && wsel2 >= mxlocdd) {
								messID = "BR PW 02";
								message = getMessage(messageArrayList, messID).Replace("$profilename$",prof).Replace("$strucname$",strucName0).Replace("$egel3$",egel3.ToString()).Replace("$minelweirflow$",mntprd.ToString()).Replace("$mxlocdu$",mxlocdu.ToString()).Replace("$mxlocdd$",mxlocdd.ToString()).Replace("$wsel2$",wsel2.ToString());
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							}
							
							if (highflowmethod == -1 && Math.Abs(egel2 - egel3) > 1.0F && typeFlow == "Sluicegate Pressure and Weir Flow" && brpw03Status == false
							   ) {
								// Once reported, brpw03Status blocks BR PW 03 for later entries in
								// this call.
								messID = "BR PW 03";
								message = getMessage(messageArrayList, messID).Replace("$profilename$",prof).Replace("$strucname$",strucName0).Replace("$egel3$",egel3.ToString()).Replace("$egel2$",egel2.ToString());
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
								
								brpw03Status = true;
							}

							if (highflowmethod == -1 && Math.Abs(egel2 - egel3) > 1.0F && typeFlow == "Submerged Pressure and Weir Flow" && brpw04Status == false) {
								// Same once-per-call pattern as BR PW 03, keyed on brpw04Status
								// and the submerged typeFlow string.
								messID = "BR PW 04";
								message = getMessage(messageArrayList, messID).Replace("$strucname$",strucName0).Replace("$profilename$",prof).Replace("$egel3$",egel3.ToString()).Replace("$egel2$",egel2.ToString());
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
								
								brpw04Status = true;
							}
							
							if (egel3 > mntprd & !typeFlow.Contains("Weir Flow")) {
								messID = "BR PW 05";
								message = getMessage(messageArrayList, messID).Replace("$profilename$",prof).Replace("$strucname$",strucName0).Replace("$egel3$",egel3.ToString()).Replace("$minelweirflow$",mntprd.ToString());
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							}
							
							if (egel3 > mntprd && wselv < mntprd) {
								// Fires when egel3 is above mntprd while wselv is still below it.
								messID = "BR PW 06";
								message = getMessage(messageArrayList, messID).Replace("$profilename$",prof).Replace("$strucname$",strucName0).Replace("$egel3$",egel3.ToString()).Replace("$minelweirflow$",mntprd.ToString()).Replace("$wsel$",wselv.ToString());
								
								updateReportRecord(reportRec, oMissing, river, reach, rs.ToString(), strucName, title, messID, message);
							}
							
						}
					}//if -up
				}//
				// true means every entry was examined without an exception.
				return true;
				
			} catch (Exception ex) {
				writeToErrorLog(ex.Message, ex.StackTrace, "strucCheck_typeFlow_br()");
				return false;
			}	
		}

		/// <summary>
		/// Reads every row of multipleStruc. For each, it finds the tmp rows with the same river
		/// and reach where secnoStruc1 or secnoStruc2 equals rs, in id order, to derive the
		/// upstream and downstream rs. It then reports each of the four ineffective-station values
		/// that is still -9999. The report location is "rsUp|rs" or "rsDn|rs".
		/// </summary>
		public static bool strucCheck_multipleStruc(ADODB.Connection mCon,
			ArrayList messageArrayList,
			Recordset reportRec,
			object oMissing) {
			
			// struc_X_rec is reused for every structure row, so it is closed after each lookup
			// before the next Open.
			Recordset struc_0_rec = new Recordset();
			Recordset struc_X_rec = new Recordset();
			
			string sql;
			string river = "";
			string reach = "";
			string strucType = "";
			string strucName = "";
			float rs = -9999.0f;

			float inEffStaL_Up = -9999f;
			float inEffStaL_Dn = -9999f;
			float inEffStaR_Up = -9999f;
			float inEffStaR_Dn = -9999f;
			
			string messID = "";
			string message = "";
			string title = "STRUCTURE CHECK";

			try {
				
				sql = "Select * from multipleStruc";
				struc_0_rec.Open(sql, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
				// An empty table skips the loop; the recordset is still closed below.
				if (!struc_0_rec.EOF && !struc_0_rec.BOF) {
					struc_0_rec.MoveFirst();
					
					while (!(struc_0_rec.EOF)) {
						// Unboxing casts succeed only when the field holds exactly a string or
						// System.Single. DBNull or any other type throws InvalidCastException,
						// which ends the whole method through the catch.
						river = (string) struc_0_rec.Fields["river"].Value;
						reach = (string) struc_0_rec.Fields["reach"].Value;
						strucType = (string) struc_0_rec.Fields["strucType"].Value;
						strucName = (string) struc_0_rec.Fields["struc"].Value;
						rs = (float) struc_0_rec.Fields["rs"].Value;
						
						inEffStaL_Up = (float) struc_0_rec.Fields["inEffStaL_Up"].Value;
						inEffStaL_Dn = (float) struc_0_rec.Fields["inEffStaL_Dn"].Value;
						inEffStaR_Up = (float) struc_0_rec.Fields["inEffStaR_Up"].Value;
						inEffStaR_Dn = (float) struc_0_rec.Fields["inEffStaR_Dn"].Value;
						
						// Single quotes in river and reach are doubled to keep the SQL literals
						// closed; rs is inserted as its float text and must match either column.
						sql = "Select * From tmp Where river='" + (river ?? "").Replace("'", "''") + "' And reach='" + (reach ?? "").Replace("'", "''") + "' And (secnoStruc1=" + rs + " Or secnoStruc2=" + rs + ") Order By [id]";

						// i counts rows. j is fixed from the first row and decides whether secno_1
						// or secno_2 is read for every row of this structure.
						int i = 0;
						int j = 0;
						// rsUp and rsDn stay -9999 when no row supplies them, and then show as
						// "-9999" in the report location.
						float rsUp = -9999f;
						float rsDn = -9999f;
						
						struc_X_rec.Open(sql, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
						if (!struc_X_rec.EOF && !struc_X_rec.BOF) {
							struc_X_rec.MoveFirst();
							
							while (!(struc_X_rec.EOF)) {
								i = i + 1;
								// Example: the first row has secno_1 set, so j=1. Rows with
								// secno_1 equal to 3 then set rsDn and rows with 2 set rsUp. A
								// later matching row overwrites an earlier one, and null or other
								// values leave both unchanged.
								if (i == 1) {
									if ((struc_X_rec.Fields["secno_1"].Value != System.DBNull.Value)) {
										j = 1;
									} else {
										j = 2;
									}
								}
								if (j == 1) {
									if ((struc_X_rec.Fields["secno_1"].Value != System.DBNull.Value)) {
										if (Convert.ToInt32(struc_X_rec.Fields["secno_1"].Value) == 3) {
											rsDn = (float) struc_X_rec.Fields["rs"].Value;
										} else if (Convert.ToInt32(struc_X_rec.Fields["secno_1"].Value) == 2) {
											rsUp = (float) struc_X_rec.Fields["rs"].Value;
										}
									}
								} else {
									if ((struc_X_rec.Fields["secno_2"].Value != System.DBNull.Value)) {
										if (Convert.ToInt32(struc_X_rec.Fields["secno_2"].Value) == 3) {
											rsDn = (float) struc_X_rec.Fields["rs"].Value;
										} else if (Convert.ToInt32(struc_X_rec.Fields["secno_2"].Value) == 2) {
											rsUp = (float) struc_X_rec.Fields["rs"].Value;
										}
									}
								}
								
								struc_X_rec.MoveNext();
								
							}
						}
						struc_X_rec.Close();
						
						// The float sentinel is compared exactly with -9999. The two Dn values
						// report under rsUp|rs and the two Up values under rsDn|rs.
						if (inEffStaL_Dn == -9999) {
							messID = "MS IF 01S2L";
							message = getMessage(messageArrayList, messID);
							updateReportRecord(reportRec, oMissing, river, reach, rsUp.ToString() + "|" + rs.ToString(), strucName, title, messID, message);
						}
						if (inEffStaR_Dn == -9999) {
							messID = "MS IF 01S2R";
							message = getMessage(messageArrayList, messID);
							updateReportRecord(reportRec, oMissing, river, reach, rsUp.ToString() + "|" + rs.ToString(), strucName, title, messID, message);
						}

						if (inEffStaL_Up == -9999) {
							messID = "MS IF 01S3L";
							// The substituted value is the sentinel itself, so $LMnTpRdU$ becomes
							// "-9999".
							message = getMessage(messageArrayList, messID).Replace("$LMnTpRdU$", inEffStaL_Up.ToString());
							updateReportRecord(reportRec, oMissing, river, reach, rsDn.ToString() + "|" + rs.ToString(), strucName, title, messID, message);
						}
						if (inEffStaR_Up == -9999) {
							messID = "MS IF 01S3R";
							message = getMessage(messageArrayList, messID).Replace("$RMnTpRdU$", inEffStaR_Up.ToString());
							updateReportRecord(reportRec, oMissing, river, reach, rsDn.ToString() + "|" + rs.ToString(), strucName, title, messID, message);
						}
						
						struc_0_rec.MoveNext();
						
					}
				}
				// Reached only when the loop completes; the catch path drops the references
				// without calling Close.
				struc_0_rec.Close();
				
				struc_0_rec = null;
				struc_X_rec = null;
				
				return true;

			} catch (Exception ex) {
				struc_0_rec = null;
				struc_X_rec = null;
				// Any failure, including a cast or SQL error on one row, stops all remaining rows
				// and returns false.
				writeToErrorLog(ex.Message, ex.StackTrace, "strucCheck_multipleStruc()");
				return false;
			}
		}
	}
}
