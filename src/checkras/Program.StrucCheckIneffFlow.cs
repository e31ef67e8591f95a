/*
 * Checks the ineffective flow areas around one hydraulic structure for one profile and writes any
 * findings as coded messages into the report recordset. It first reads one output row for each of
 * the first three cross sections in secnoList, keeping water surface and minimum channel
 * elevations for the second and third. Two passes over strucList follow. The first pass finds the
 * non-Floodway frequencies with the highest non-weir flow, the lowest weir flow and the highest
 * gate flow. The second pass tests each structure item's ineffective areas on sections 1 to 4
 * against center stations, abutments, elevations and permanent-area entries. Final checks use the
 * values left by the last item. Missing values are marked by the sentinel -9999 throughout, and
 * each message text comes from getMessage with its placeholders replaced before updateReportRecord
 * stores it.
 */
using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.Runtime.InteropServices;
using ADODB;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace checkras
{
	internal static partial class Program
	{
		/// <summary>
		/// Returns true when every check runs to the end and false when an exception is caught and
		/// logged; all findings leave through updateReportRecord as side effects on reportRec.
		/// secnoList needs at least three entries, because indexes 0 to 2 are queried. strucList
		/// items are cast to strucClass, the four ineff lists to ineffClass, and permanetList
		/// entries are read as text of the form river=reach=rs, so any other item type throws and
		/// yields false.
		/// </summary>
		public static bool strucCheck_ineffFlow(Connection mCon, ArrayList messageArrayList, Recordset reportRec, object oMissing, string profileNA, string river, string reach, float rs, string struc, string struc2, float[] secnoList, ArrayList strucList, ArrayList ineff3, ArrayList ineff2, ArrayList ineff1, ArrayList ineff4, ArrayList permanetList)
		{
			// Integer counters in this block (index, strucIndex, the left and right totals) throw
			// OverflowException on overflow instead of wrapping; the catch below turns that into a
			// false result. Float comparisons are unaffected by checked.
			checked
			{
				int index;
				// Every float starts at -9999, which the later tests treat as "not found"; they
				// compare against -9999f exactly, so a real value equal to -9999 would also look
				// missing.
				float wsel2 = -9999f;
				float wsel3 = -9999f;
				float minChEl2 = -9999f;
				float minChEl3 = -9999f;
				float abutStaLU = -9999f;
				float abutStaRU = -9999f;
				float mntPrDU = -9999f;
				float abutStaLD = -9999f;
				float abutStaRD = -9999f;
				float mxLocDD = -9999f;
				float lMntPrDU = -9999f;
				float rMntPrDU = -9999f;
				float ineffStaLU = -9999f;
				float ineffStaRU = -9999f;
				float ineffStaLD = -9999f;
				float ineffStaRD = -9999f;
				float lIfStaCompU = -9999f;
				float rIfStaCompU = -9999f;
				string groupName = "";
				string frequency = "";
				float secno1 = -9999f;
				float secno2 = -9999f;
				float secno3 = -9999f;
				float secno4 = -9999f;
				float qTotal = -9999f;
				float centerSta2 = -9999f;
				float centerSta3 = -9999f;
				float centerSta1 = -9999f;
				float centerSta4 = -9999f;
				float secno1_1 = -9999f;
				float secno4_1 = -9999f;
				float secno1_2 = -9999f;
				float secno4_2 = -9999f;
				float upDist = -9999f;
				float dnDist = -9999f;
				float openHeight = -9999f;
				string gateName = "";
				// Built fresh for each of the three output queries.
				string sql;
				string messageId = "";
				string message = "";
				string permRiver;
				string permReach;
				float permRs;
				bool result;
				// A single recordset object is reused for all three queries, which is why it must
				// be closed at the end of each loop pass before it is opened again.
				Recordset outputRec = new RecordsetClass();
				try
				{
					// Index runs 1 to 3 and selects secnoList[index - 1], so sections
					// secnoList[0], [1] and [2] are queried in that order.
					index = 1;
					while (index < 4)
					{
						// Single quotes in river, reach and profile are doubled so names such as
						// O'Brien Creek stay valid SQL literals; rs is inserted as a bare number
						// text from the float in secnoList.
						sql = "Select * from hecrasoutput Where river='" + Strings.Replace(river, "'", "''") + "' AND reach='" + Strings.Replace(reach, "'", "''") + "' AND rs=" + Conversions.ToString(secnoList[index - 1]) + " AND Profile='" + Strings.Replace(profileNA, "'", "''") + "'";
						// Opened with a dynamic cursor and batch optimistic locking on the
						// caller's connection; if the query fails, the exception goes to the catch
						// and the method returns false.
						outputRec.Open(sql, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
						// EOF and BOF both false means at least one row came back; an empty result
						// skips the reads, leaving the variables at -9999, and still falls through
						// to Close.
						if (Operators.ConditionalCompareObjectEqual(outputRec.EOF, (object)false, false) && Operators.ConditionalCompareObjectEqual(outputRec.BOF, (object)false, false))
						{
							// Only the first matching row is read even if several rows share
							// river, reach, rs and profile.
							outputRec.MoveFirst();
							switch (index)
							{
							case 1:
								if (!Information.IsDBNull(outputRec.Fields["ws_elev"].Value))
								{
									_ = Conversions.ToSingle(outputRec.Fields["ws_elev"].Value);
								}
								if (!Information.IsDBNull(outputRec.Fields["vel_head"].Value))
								{
									_ = Conversions.ToSingle(outputRec.Fields["vel_head"].Value);
								}
								if (!Information.IsDBNull(outputRec.Fields["eg_elev"].Value))
								{
									_ = Conversions.ToSingle(outputRec.Fields["eg_elev"].Value);
								}
								if (!Information.IsDBNull(outputRec.Fields["Top_Wdth_Act"].Value))
								{
									_ = Conversions.ToSingle(outputRec.Fields["Top_Wdth_Act"].Value);
								}
								if (!Information.IsDBNull(outputRec.Fields["Min_Ch_El"].Value))
								{
									_ = Conversions.ToSingle(outputRec.Fields["Min_Ch_El"].Value);
								}
								break;
							// Second queried section: its water surface elevation goes to wsel2
							// and its minimum channel elevation to minChEl2. Each field is read
							// only when it is not DBNull, so a null column keeps the -9999
							// sentinel.
							case 2:
								if (!Information.IsDBNull(outputRec.Fields["ws_elev"].Value))
								{
									wsel2 = Conversions.ToSingle(outputRec.Fields["ws_elev"].Value);
								}
								if (!Information.IsDBNull(outputRec.Fields["vel_head"].Value))
								{
									_ = Conversions.ToSingle(outputRec.Fields["vel_head"].Value);
								}
								if (!Information.IsDBNull(outputRec.Fields["eg_elev"].Value))
								{
									_ = Conversions.ToSingle(outputRec.Fields["eg_elev"].Value);
								}
								if (!Information.IsDBNull(outputRec.Fields["Top_Wdth_Act"].Value))
								{
									_ = Conversions.ToSingle(outputRec.Fields["Top_Wdth_Act"].Value);
								}
								if (!Information.IsDBNull(outputRec.Fields["Min_Ch_El"].Value))
								{
									minChEl2 = Conversions.ToSingle(outputRec.Fields["Min_Ch_El"].Value);
								}
								break;
							// Third queried section fills wsel3 and minChEl3 the same way.
							case 3:
								if (!Information.IsDBNull(outputRec.Fields["ws_elev"].Value))
								{
									wsel3 = Conversions.ToSingle(outputRec.Fields["ws_elev"].Value);
								}
								if (!Information.IsDBNull(outputRec.Fields["vel_head"].Value))
								{
									_ = Conversions.ToSingle(outputRec.Fields["vel_head"].Value);
								}
								if (!Information.IsDBNull(outputRec.Fields["eg_elev"].Value))
								{
									_ = Conversions.ToSingle(outputRec.Fields["eg_elev"].Value);
								}
								if (!Information.IsDBNull(outputRec.Fields["Top_Wdth_Act"].Value))
								{
									_ = Conversions.ToSingle(outputRec.Fields["Top_Wdth_Act"].Value);
								}
								if (!Information.IsDBNull(outputRec.Fields["Min_Ch_El"].Value))
								{
									minChEl3 = Conversions.ToSingle(outputRec.Fields["Min_Ch_El"].Value);
								}
								break;
							case 4:
								if (!Information.IsDBNull(outputRec.Fields["ws_elev"].Value))
								{
									_ = Conversions.ToSingle(outputRec.Fields["ws_elev"].Value);
								}
								if (!Information.IsDBNull(outputRec.Fields["vel_head"].Value))
								{
									_ = Conversions.ToSingle(outputRec.Fields["vel_head"].Value);
								}
								if (!Information.IsDBNull(outputRec.Fields["eg_elev"].Value))
								{
									_ = Conversions.ToSingle(outputRec.Fields["eg_elev"].Value);
								}
								if (!Information.IsDBNull(outputRec.Fields["Top_Wdth_Act"].Value))
								{
									_ = Conversions.ToSingle(outputRec.Fields["Top_Wdth_Act"].Value);
								}
								if (!Information.IsDBNull(outputRec.Fields["Min_Ch_El"].Value))
								{
									_ = Conversions.ToSingle(outputRec.Fields["Min_Ch_El"].Value);
								}
								break;
							}
						}
						// Closing here lets the same recordset open the next section's query;
						// skipping it would make the next Open fail on an already open object.
						outputRec.Close();
						index++;
					}
					// An empty strucList skips every check and the method still returns true with
					// nothing reported.
					if (strucList.Count > 0)
					{
						string highestFrequency_sf = "";
						string lowestFrequency_weir = "";
						string highestFrequency_gate = "";
						int strucIndex = 0;
						// Start values far outside normal flows, so the first qualifying item
						// always replaces them. Lowest starts high and highest starts low.
						float lowestWeirQ = 100000000f;
						float highestSfQ = -100000000f;
						float highestGateQ = -100000000f;
						qTotal = -999999f;
						IEnumerator enumerator = default(IEnumerator);
						try
						{
							enumerator = strucList.GetEnumerator();
							while (enumerator.MoveNext())
							{
								strucClass strucItem = (strucClass)enumerator.Current;
								// strucIndex counts every item, Floodway ones included, so
								// "strucIndex == 1" below means the first list item whatever its
								// frequency.
								strucIndex++;
								qTotal = strucItem.qtotal;
								// Floodway profiles take part in neither the flow search nor the
								// frequency names it produces.
								if (!Operators.CompareString(strucItem.frequency, "Floodway", false).Equals(0))
								{
									// Items whose flow type lacks "Weir" compete for the highest
									// flow. ">=" lets a later item with an equal flow take over.
									// Example: flows 500 (A), 800 (B), 800 (C) leave highestSfQ =
									// 800 and highestFrequency_sf = "C".
									if (strucItem.typeFlow.Contains("Weir").Equals(false))
									{
										// Seeds the name from the first item; the comparison right
										// after would normally overwrite it with the same value,
										// because any qtotal above -1e8 passes.
										if (strucIndex == 1)
										{
											highestFrequency_sf = strucItem.frequency;
										}
										if (qTotal >= highestSfQ)
										{
											highestSfQ = qTotal;
											highestFrequency_sf = strucItem.frequency;
										}
									}
									// Weir flow items compete for the lowest flow, and "<=" again
									// hands ties to the later item. Example: flows 300 (A), 200
									// (B), 200 (C) give lowestFrequency_weir = "C".
									if (strucItem.typeFlow.Contains("Weir").Equals(true))
									{
										if (strucIndex == 1)
										{
											lowestFrequency_weir = strucItem.frequency;
										}
										if (qTotal <= lowestWeirQ)
										{
											lowestWeirQ = qTotal;
											lowestFrequency_weir = strucItem.frequency;
										}
									}
									// Tested on its own, so a type containing both "Gate" and
									// "Weir" counts in the weir and gate searches, and a gate
									// without "Weir" counts in both the non-weir and gate
									// searches.
									if (strucItem.typeFlow.Contains("Gate").Equals(true))
									{
										if (strucIndex == 1)
										{
											highestFrequency_gate = strucItem.frequency;
										}
										if (qTotal >= highestGateQ)
										{
											highestGateQ = qTotal;
											highestFrequency_gate = strucItem.frequency;
										}
									}
								}
							}
						}
						finally
						{
							// Standard enumerator disposal; ArrayList enumerators need none, so
							// this only matters if the list's enumerator type changes.
							if (enumerator is IDisposable)
							{
								((IDisposable)enumerator).Dispose();
							}
						}
						// Restarts the count so strucIndex == 1 again marks the first item in the
						// second pass.
						strucIndex = 0;
						enumerator = strucList.GetEnumerator();
						while (enumerator.MoveNext())
						{
							strucClass strucItem2 = (strucClass)enumerator.Current;
							strucIndex++;
							// These copies go into variables declared outside the loop, so after
							// the loop ends they hold the last item's values. The final
							// missing-area checks rely on that, even when the last item was
							// skipped by the multi-structure test.
							abutStaLU = strucItem2.abutstlu;
							abutStaRU = strucItem2.abutstru;
							abutStaLD = strucItem2.abutstld;
							abutStaRD = strucItem2.abutstrd;
							mntPrDU = strucItem2.mntprdu;
							lMntPrDU = strucItem2.lmntprdu;
							rMntPrDU = strucItem2.rmntprdu;
							float mxLocDU = strucItem2.mxlocdu;
							mxLocDD = strucItem2.mxlocdd;
							ineffStaLU = strucItem2.ineffstalu;
							ineffStaRU = strucItem2.ineffstaru;
							ineffStaLD = strucItem2.ineffstald;
							ineffStaRD = strucItem2.ineffstard;
							// groupName is always the caller's struc2 and does not change per
							// item; the "-UP", "-DN" and "InlineWeir" tests below all depend on
							// it.
							groupName = struc2;
							gateName = strucItem2.gatename;
							secno1 = strucItem2.secno1;
							secno2 = strucItem2.secno2;
							secno3 = strucItem2.secno3;
							secno4 = strucItem2.secno4;
							secno1_1 = strucItem2.secno1_1;
							secno4_1 = strucItem2.secno4_1;
							secno1_2 = strucItem2.secno1_2;
							secno4_2 = strucItem2.secno4_2;
							qTotal = strucItem2.qtotal;
							frequency = strucItem2.frequency;
							centerSta2 = strucItem2.centersta2;
							centerSta3 = strucItem2.centersta3;
							centerSta1 = strucItem2.centersta1;
							centerSta4 = strucItem2.centersta4;
							lIfStaCompU = strucItem2.lifstacompu;
							rIfStaCompU = strucItem2.rifstacompu;
							bool multiStruc = strucItem2.multiStruc;
							upDist = strucItem2.upDist;
							dnDist = strucItem2.dnDist;
							openHeight = strucItem2.openHeight;
							// Replaces the elevations read from the output table with the item's
							// own values, so the comparisons below use the strucClass figures.
							wsel2 = strucItem2.wsel2;
							wsel3 = strucItem2.wsel3;
							// Items flagged as part of a multi-structure group are skipped unless
							// the group name contains "InlineWeir"; their fields have already been
							// copied, so they still feed the checks after the loop.
							if (multiStruc && !groupName.Contains("InlineWeir"))
							{
								continue;
							}
							// Reset for every item so a found area from one item cannot trigger
							// the section 1 and section 4 messages for the next.
							float leftIneff1 = -9999f;
							float rightIneff1 = -9999f;
							float leftIneff4 = -9999f;
							float rightIneff4 = -9999f;
							// Section 1 areas are examined only for "-DN" groups. leftIneff1 ends
							// as the right station of the last area ending at or left of
							// centerSta1. rightIneff1 is the left station of the first area
							// starting at or right of it. Example: center 100 with areas (0,40),
							// (60,90), (120,200), (210,300) gives left 90 and right 120; an area
							// spanning the center, such as (80,130), counts on neither side.
							if (ineff1.Count > 0 && groupName.Contains("-DN"))
							{
								float ineffStal = -9999f;
								float ineffStar = -9999f;
								int rightCount = 0;
								IEnumerator enumerator2 = default(IEnumerator);
								try
								{
									enumerator2 = ineff1.GetEnumerator();
									while (enumerator2.MoveNext())
									{
										ineffClass ineffItem = (ineffClass)enumerator2.Current;
										ineffStal = ineffItem.stal;
										ineffStar = ineffItem.star;
										if (ineffStar <= centerSta1)
										{
											leftIneff1 = ineffStar;
										}
										// Areas starting left of the center cannot be right-side
										// areas, so the right-side bookkeeping is skipped for
										// them.
										if (!(ineffStal >= centerSta1))
										{
											continue;
										}
										rightCount++;
										if (rightCount == 1)
										{
											rightIneff1 = ineffStal;
										}
									}
								}
								finally
								{
									if (enumerator2 is IDisposable)
									{
										((IDisposable)enumerator2).Dispose();
									}
								}
							}
							// Same left and right search for section 4 areas against centerSta4,
							// done only for "-UP" groups.
							if (ineff4.Count > 0 && groupName.Contains("-UP"))
							{
								float ineffStal = -9999f;
								float ineffStar = -9999f;
								int rightCount = 0;
								IEnumerator enumerator2 = default(IEnumerator);
								try
								{
									enumerator2 = ineff4.GetEnumerator();
									while (enumerator2.MoveNext())
									{
										ineffClass ineffItem2 = (ineffClass)enumerator2.Current;
										ineffStal = ineffItem2.stal;
										ineffStar = ineffItem2.star;
										if (ineffStar <= centerSta4)
										{
											leftIneff4 = ineffStar;
										}
										if (!(ineffStal >= centerSta4))
										{
											continue;
										}
										rightCount++;
										if (rightCount == 1)
										{
											rightIneff4 = ineffStal;
										}
									}
								}
								finally
								{
									if (enumerator2 is IDisposable)
									{
										((IDisposable)enumerator2).Dispose();
									}
								}
							}
							// Section 3 areas for "-UP" groups are counted by side of centerSta3.
							// The method keeps the last left area's right station and elevation
							// and the first right area's left station and elevation. An area
							// exactly at the center with both stations equal to it counts on both
							// sides.
							if (ineff3.Count > 0 && groupName.Contains("-UP"))
							{
								float ineffStal = -9999f;
								float ineffStar = -9999f;
								float ineffElev = -9999f;
								float leftStar = -9999f;
								float leftElev = -9999f;
								float rightStal = -9999f;
								float rightElev = -9999f;
								int rightCount = 0;
								int rightTotal = 0;
								int leftTotal = 0;
								IEnumerator enumerator2 = default(IEnumerator);
								try
								{
									enumerator2 = ineff3.GetEnumerator();
									while (enumerator2.MoveNext())
									{
										ineffClass ineffItem3 = (ineffClass)enumerator2.Current;
										ineffStal = ineffItem3.stal;
										ineffStar = ineffItem3.star;
										ineffElev = ineffItem3.elev;
										if (ineffStar <= centerSta3)
										{
											leftTotal++;
											leftElev = ineffElev;
											leftStar = ineffStar;
										}
										if (!(ineffStal >= centerSta3))
										{
											continue;
										}
										// rightTotal and rightCount rise together here; rightCount
										// only picks out the first right-side area, and rightTotal
										// feeds the multiple-area tests below.
										rightTotal++;
										rightCount++;
										if (rightCount == 1)
										{
											rightElev = ineffElev;
											rightStal = ineffStal;
										}
									}
								}
								finally
								{
									if (enumerator2 is IDisposable)
									{
										((IDisposable)enumerator2).Dispose();
									}
								}
								// Reports more than one area on a side, but only for a
								// single-structure item (numStruc 1) whose frequency matches
								// highestFrequency, a Program member rather than a local. The
								// report key joins the section and structure stations as
								// "secno3|rs".
								if (rightTotal > 1 && strucItem2.numStruc == 1 && Operators.CompareString(frequency, highestFrequency, false).Equals(0) && groupName.Contains("-UP"))
								{
									messageId = "ST IF 10S3L";
									message = getMessage(messageArrayList, messageId).Replace("$profilename$", frequency).Replace("$Structure$", groupName);
									updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(secno3) + "|" + Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
								}
								// Counterpart test on the left-side count, under the same
								// single-structure and frequency conditions.
								if (leftTotal > 1 && strucItem2.numStruc == 1 && Operators.CompareString(frequency, highestFrequency, false).Equals(0) && groupName.Contains("-UP"))
								{
									messageId = "ST IF 10S3R";
									message = getMessage(messageArrayList, messageId).Replace("$profilename$", frequency).Replace("$Structure$", groupName);
									updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(secno3) + "|" + Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
								}
								// The next group runs only when a right-side area was found on
								// section 3. Each message depends on how the left area's elevation
								// compares with wsel3 and on the profile that applies.
								if (rightStal != -9999f)
								{
									// Left area elevation at or above wsel3 while lMntPrDU equals
									// mntPrDU, reported only for the lowest weir-flow frequency.
									if (leftElev >= wsel3 && lMntPrDU == mntPrDU && Operators.CompareString(lowestFrequency_weir, frequency, false).Equals(0))
									{
										messageId = "ST IF 03S3L";
										message = getMessage(messageArrayList, messageId).Replace("$profilename$", frequency).Replace("$strucname$", groupName).Replace("$wsel3$", Conversions.ToString(wsel3)).Replace("$ineffelr$", Conversions.ToString(leftElev)).Replace("$ineffstal$", Conversions.ToString(leftStar)).Replace("$ineffstar$", Conversions.ToString(rightStal))
											.Replace("$lmntprdu$", Conversions.ToString(lMntPrDU));
										updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(secno3) + "|" + Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
									}
									// Left area elevation below wsel3 with the same lMntPrDU
									// match, reported only for the highest non-weir frequency.
									if (leftElev < wsel3 && lMntPrDU == mntPrDU && Operators.CompareString(highestFrequency_sf, frequency, false).Equals(0))
									{
										messageId = "ST IF 09S3L";
										message = getMessage(messageArrayList, messageId).Replace("$profilename$", frequency).Replace("$strucname$", groupName).Replace("$wsel3$", Conversions.ToString(wsel3)).Replace("$ineffell$", Conversions.ToString(leftElev)).Replace("$ineffstal$", Conversions.ToString(leftStar)).Replace("$ineffstar$", Conversions.ToString(rightStal))
											.Replace("$lmntprdu$", Conversions.ToString(lMntPrDU));
										updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(secno3) + "|" + Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
									}
									// Same elevation test as 03S3L, but for lMntPrDU greater than
									// mntPrDU.
									if (leftElev >= wsel3 && lMntPrDU > mntPrDU && Operators.CompareString(lowestFrequency_weir, frequency, false).Equals(0))
									{
										messageId = "ST IF 04S3L";
										message = getMessage(messageArrayList, messageId).Replace("$profilename$", frequency).Replace("$strucname$", groupName).Replace("$wsel3$", Conversions.ToString(wsel3)).Replace("$ineffelr$", Conversions.ToString(leftElev)).Replace("$ineffstal$", Conversions.ToString(leftStar)).Replace("$ineffstar$", Conversions.ToString(rightStal));
										updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(secno3) + "|" + Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
									}
									// Only the first item checks the right area against the
									// upstream right abutment, so the message appears at most once
									// per call. Example: rightStal 140 with abutStaRU 150 fires
									// it.
									if (rightStal < abutStaRU && strucIndex == 1)
									{
										messageId = "ST IF 05S3R";
										message = getMessage(messageArrayList, messageId).Replace("$profilename$", frequency).Replace("$strucname$", groupName).Replace("$ineffstar$", Conversions.ToString(rightStal)).Replace("$abutstar$", Conversions.ToString(abutStaRU));
										updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(secno3) + "|" + Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
									}
									// Right area starting left of the comparison station
									// rIfStaCompU, checked for the highest non-weir frequency when
									// upDist is less than openHeight. Example: upDist 3,
									// openHeight 5, rightStal 120, rIfStaCompU 135 fires it.
									if (rightStal < rIfStaCompU && Operators.CompareString(frequency, highestFrequency_sf, false).Equals(0) && upDist < openHeight)
									{
										messageId = "ST IF 06S3R";
										message = getMessage(messageArrayList, messageId).Replace("$profilename$", frequency).Replace("$strucname$", groupName).Replace("$ineffstar$", Conversions.ToString(rightStal)).Replace("$compineffstar$", Conversions.ToString(rIfStaCompU)).Replace("$updist$", Conversions.ToString(upDist))
											.Replace("$openheight$", Conversions.ToString(openHeight));
										updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(secno3) + "|" + Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
									}
								}
								// Mirror group for the left side, run only when a left-side area
								// was found on section 3; it uses the right area's elevation and
								// rMntPrDU.
								if (leftStar != -9999f)
								{
									if (rightElev >= wsel3 && rMntPrDU == mntPrDU && Operators.CompareString(lowestFrequency_weir, frequency, false).Equals(0))
									{
										messageId = "ST IF 03S3R";
										message = getMessage(messageArrayList, messageId).Replace("$profilename$", frequency).Replace("$strucname$", groupName).Replace("$wsel3$", Conversions.ToString(wsel3)).Replace("$ineffell$", Conversions.ToString(rightElev)).Replace("$ineffstal$", Conversions.ToString(leftStar)).Replace("$ineffstar$", Conversions.ToString(rightStal))
											.Replace("$rmntprdu$", Conversions.ToString(rMntPrDU));
										updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(secno3) + "|" + Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
									}
									if (rightElev < wsel3 && rMntPrDU == mntPrDU && Operators.CompareString(highestFrequency_sf, frequency, false).Equals(0))
									{
										messageId = "ST IF 09S3R";
										message = getMessage(messageArrayList, messageId).Replace("$profilename$", frequency).Replace("$strucname$", groupName).Replace("$wsel3$", Conversions.ToString(wsel3)).Replace("$ineffelr$", Conversions.ToString(rightElev)).Replace("$ineffstal$", Conversions.ToString(leftStar)).Replace("$ineffstar$", Conversions.ToString(rightStal))
											.Replace("$rmntprdu$", Conversions.ToString(rMntPrDU));
										updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(secno3) + "|" + Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
									}
									if (rightElev >= wsel3 && rMntPrDU > mntPrDU && Operators.CompareString(lowestFrequency_weir, frequency, false).Equals(0))
									{
										messageId = "ST IF 04S3R";
										message = getMessage(messageArrayList, messageId).Replace("$profilename$", frequency).Replace("$strucname$", groupName).Replace("$wsel3$", Conversions.ToString(wsel3)).Replace("$ineffell$", Conversions.ToString(rightElev)).Replace("$ineffstal$", Conversions.ToString(leftStar)).Replace("$ineffstar$", Conversions.ToString(rightStal))
											.Replace("$rmntprdu$", Conversions.ToString(rMntPrDU));
										updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(secno3) + "|" + Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
									}
									// First item only: left area ending right of the upstream left
									// abutment station is reported.
									if (leftStar > abutStaLU && strucIndex == 1)
									{
										messageId = "ST IF 05S3L";
										message = getMessage(messageArrayList, messageId).Replace("$profilename$", frequency).Replace("$strucname$", groupName).Replace("$ineffstal$", Conversions.ToString(leftStar)).Replace("$abutstal$", Conversions.ToString(abutStaLU));
										updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(secno3) + "|" + Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
									}
									// Left area ending right of lIfStaCompU, for the highest
									// non-weir frequency when upDist is less than openHeight.
									if (leftStar > lIfStaCompU && Operators.CompareString(frequency, highestFrequency_sf, false).Equals(0) && upDist < openHeight)
									{
										messageId = "ST IF 06S3L";
										message = getMessage(messageArrayList, messageId).Replace("$profilename$", frequency).Replace("$strucname$", groupName).Replace("$ineffstal$", Conversions.ToString(leftStar)).Replace("$compineffstal$", Conversions.ToString(lIfStaCompU)).Replace("$updist$", Conversions.ToString(upDist))
											.Replace("$openheight$", Conversions.ToString(openHeight));
										updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(secno3) + "|" + Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
									}
								}
							}
							// Same scan and checks on section 2 areas against centerSta2 and wsel2
							// for "-DN" groups. Abutment tests use the downstream stations and
							// distance tests use dnDist, and the report key is "secno2|rs".
							if (ineff2.Count > 0 && groupName.Contains("-DN"))
							{
								float ineffStal = -9999f;
								float ineffStar = -9999f;
								float ineffElev = -9999f;
								float leftStar = -9999f;
								float leftElev = -9999f;
								float rightStal = -9999f;
								float rightElev = -9999f;
								int rightCount = 0;
								int rightTotal = 0;
								int leftTotal = 0;
								IEnumerator enumerator2 = default(IEnumerator);
								try
								{
									enumerator2 = ineff2.GetEnumerator();
									while (enumerator2.MoveNext())
									{
										ineffClass ineffItem4 = (ineffClass)enumerator2.Current;
										ineffStal = ineffItem4.stal;
										ineffStar = ineffItem4.star;
										ineffElev = ineffItem4.elev;
										if (ineffStar <= centerSta2)
										{
											leftTotal++;
											leftElev = ineffElev;
											leftStar = ineffStar;
										}
										if (!(ineffStal >= centerSta2))
										{
											continue;
										}
										rightCount++;
										rightTotal++;
										if (rightCount == 1)
										{
											rightElev = ineffElev;
											rightStal = ineffStal;
										}
									}
								}
								finally
								{
									if (enumerator2 is IDisposable)
									{
										((IDisposable)enumerator2).Dispose();
									}
								}
								// Multiple right-side areas on section 2 for a single-structure
								// item at highestFrequency.
								if (rightTotal > 1 && strucItem2.numStruc == 1 && Operators.CompareString(frequency, highestFrequency, false).Equals(0) && groupName.Contains("-DN"))
								{
									messageId = "ST IF 10S2L";
									message = getMessage(messageArrayList, messageId).Replace("$profilename$", frequency).Replace("$Structure$", groupName);
									updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(secno2) + "|" + Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
								}
								if (leftTotal > 1 && strucItem2.numStruc == 1 && Operators.CompareString(frequency, highestFrequency, false).Equals(0) && groupName.Contains("-DN"))
								{
									messageId = "ST IF 10S2R";
									message = getMessage(messageArrayList, messageId).Replace("$profilename$", frequency).Replace("$Structure$", groupName);
									updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(secno2) + "|" + Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
								}
								// Right area found on section 2; the left area's elevation is
								// compared with wsel2.
								if (rightStal != -9999f)
								{
									if (leftElev >= wsel2 && lMntPrDU == mntPrDU && Operators.CompareString(lowestFrequency_weir, frequency, false).Equals(0))
									{
										messageId = "ST IF 03S2L";
										message = getMessage(messageArrayList, messageId).Replace("$profilename$", frequency).Replace("$strucname$", groupName).Replace("$wsel2$", Conversions.ToString(wsel2)).Replace("$ineffelr$", Conversions.ToString(leftElev)).Replace("$ineffstal$", Conversions.ToString(leftStar)).Replace("$ineffstar$", Conversions.ToString(rightStal))
											.Replace("$lmntprdu$", Conversions.ToString(lMntPrDU));
										updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(secno2) + "|" + Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
									}
									if (leftElev < wsel2 && lMntPrDU == mntPrDU && Operators.CompareString(highestFrequency_sf, frequency, false).Equals(0))
									{
										messageId = "ST IF 09S2L";
										message = getMessage(messageArrayList, messageId).Replace("$profilename$", frequency).Replace("$strucname$", groupName).Replace("$wsel2$", Conversions.ToString(wsel2)).Replace("$ineffell$", Conversions.ToString(leftElev)).Replace("$ineffstal$", Conversions.ToString(leftStar)).Replace("$ineffstar$", Conversions.ToString(rightStal))
											.Replace("$lmntprdu$", Conversions.ToString(lMntPrDU));
										updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(secno2) + "|" + Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
									}
									if (leftElev >= wsel2 && lMntPrDU > mntPrDU && Operators.CompareString(lowestFrequency_weir, frequency, false).Equals(0))
									{
										messageId = "ST IF 04S2L";
										message = getMessage(messageArrayList, messageId).Replace("$profilename$", frequency).Replace("$strucname$", groupName).Replace("$wsel2$", Conversions.ToString(wsel2)).Replace("$ineffelr$", Conversions.ToString(leftElev)).Replace("$ineffstal$", Conversions.ToString(leftStar)).Replace("$ineffstar$", Conversions.ToString(rightStal))
											.Replace("$lmntprdu$", Conversions.ToString(lMntPrDU));
										updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(secno2) + "|" + Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
									}
									// This message and the next fill $profilename$ from profileNA
									// rather than the item's frequency.
									if (rightStal < abutStaRD && strucIndex == 1)
									{
										messageId = "ST IF 05S2R";
										message = getMessage(messageArrayList, messageId).Replace("$profilename$", profileNA).Replace("$strucname$", groupName).Replace("$ineffstar$", Conversions.ToString(rightStal)).Replace("$abutstar$", Conversions.ToString(abutStaRD));
										updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(secno2) + "|" + Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
									}
									if (rightStal < rIfStaCompU && Operators.CompareString(frequency, highestFrequency_sf, false).Equals(0) && dnDist < openHeight)
									{
										messageId = "ST IF 06S2R";
										message = getMessage(messageArrayList, messageId).Replace("$profilename$", profileNA).Replace("$strucname$", groupName).Replace("$ineffstar$", Conversions.ToString(rightStal)).Replace("$compineffstar$", Conversions.ToString(rIfStaCompU)).Replace("$dndist$", Conversions.ToString(dnDist))
											.Replace("$openheight$", Conversions.ToString(openHeight));
										updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(secno2) + "|" + Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
									}
								}
								// Left area found on section 2; the right area's elevation is
								// compared with wsel2 and rMntPrDU.
								if (leftStar != -9999f)
								{
									if (rightElev >= wsel2 && rMntPrDU == mntPrDU && Operators.CompareString(lowestFrequency_weir, frequency, false).Equals(0))
									{
										messageId = "ST IF 03S2R";
										message = getMessage(messageArrayList, messageId).Replace("$profilename$", frequency).Replace("$strucname$", groupName).Replace("$wsel2$", Conversions.ToString(wsel2)).Replace("$ineffell$", Conversions.ToString(rightElev)).Replace("$ineffstal$", Conversions.ToString(leftStar)).Replace("$ineffstar$", Conversions.ToString(rightStal))
											.Replace("$rmntprdu$", Conversions.ToString(rMntPrDU));
										updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(secno2) + "|" + Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
									}
									if (rightElev < wsel2 && rMntPrDU == mntPrDU && Operators.CompareString(highestFrequency_sf, frequency, false).Equals(0))
									{
										messageId = "ST IF 09S2R";
										message = getMessage(messageArrayList, messageId).Replace("$profilename$", frequency).Replace("$strucname$", groupName).Replace("$wsel2$", Conversions.ToString(wsel2)).Replace("$ineffelr$", Conversions.ToString(rightElev)).Replace("$ineffstal$", Conversions.ToString(leftStar)).Replace("$ineffstar$", Conversions.ToString(rightStal))
											.Replace("$rmntprdu$", Conversions.ToString(rMntPrDU));
										updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(secno2) + "|" + Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
									}
									if (rightElev >= wsel2 && rMntPrDU > mntPrDU && Operators.CompareString(lowestFrequency_weir, frequency, false).Equals(0))
									{
										messageId = "ST IF 04S2R";
										// Also takes $profilename$ from profileNA.
										message = getMessage(messageArrayList, messageId).Replace("$profilename$", profileNA).Replace("$strucname$", groupName).Replace("$wsel2$", Conversions.ToString(wsel2)).Replace("$ineffell$", Conversions.ToString(rightElev)).Replace("$ineffstal$", Conversions.ToString(leftStar)).Replace("$ineffstar$", Conversions.ToString(rightStal))
											.Replace("$rmntprdu$", Conversions.ToString(rMntPrDU));
										updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(secno2) + "|" + Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
									}
									if (leftStar > abutStaLD && strucIndex == 1)
									{
										messageId = "ST IF 05S2L";
										message = getMessage(messageArrayList, messageId).Replace("$profilename$", frequency).Replace("$strucname$", groupName).Replace("$ineffstal$", Conversions.ToString(leftStar)).Replace("$abutstal$", Conversions.ToString(abutStaLD));
										updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(secno2) + "|" + Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
									}
									if (leftStar > lIfStaCompU && Operators.CompareString(frequency, highestFrequency_sf, false).Equals(0) && dnDist < openHeight)
									{
										messageId = "ST IF 06S2L";
										message = getMessage(messageArrayList, messageId).Replace("$profilename$", frequency).Replace("$strucname$", groupName).Replace("$ineffstal$", Conversions.ToString(leftStar)).Replace("$compineffstal$", Conversions.ToString(lIfStaCompU)).Replace("$dndist$", Conversions.ToString(dnDist))
											.Replace("$openheight$", Conversions.ToString(openHeight));
										updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(secno2) + "|" + Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
									}
								}
							}
							// Section 1 messages come only from the first item, and only when
							// secno1_1 is 1 and secno1_2 is not 3; any area found left of
							// centerSta1 triggers the left message.
							if (leftIneff1 != -9999f && strucIndex == 1 && secno1_1 == 1f && secno1_2 != 3f)
							{
								messageId = "ST IF 07S1L";
								message = getMessage(messageArrayList, messageId).Replace("$profilename$", frequency).Replace("$strucname$", groupName);
								updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(secno1) + "|" + Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
							}
							// "&" on two bools evaluates both sides; neither has side effects, so
							// the result matches "&&".
							if (!(rightIneff1 == -9999f) & strucIndex == 1 && secno1_1 == 1f && secno1_2 != 3f)
							{
								messageId = "ST IF 07S1R";
								message = getMessage(messageArrayList, messageId).Replace("$profilename$", frequency).Replace("$strucname$", groupName);
								updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(secno1) + "|" + Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
							}
							// Section 4 counterpart: first item, secno4_1 equal to 4, secno4_2 not
							// 2.
							if (!(leftIneff4 == -9999f) & strucIndex == 1 && secno4_1 == 4f && secno4_2 != 2f)
							{
								messageId = "ST IF 07S4L";
								message = getMessage(messageArrayList, messageId).Replace("$profilename$", frequency).Replace("$strucname$", groupName);
								updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(secno4) + "|" + Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
							}
							if (!(rightIneff4 == -9999f) & strucIndex == 1 && secno4_1 == 4f && secno4_2 != 2f)
							{
								messageId = "ST IF 07S4R";
								message = getMessage(messageArrayList, messageId).Replace("$profilename$", frequency).Replace("$strucname$", groupName);
								updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(secno4) + "|" + Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
							}
							permRiver = "";
							permReach = "";
							permRs = -9999f;
							// With no permanent-area entries the item is finished and the loop
							// moves to the next one.
							if (permanetList.Count <= 0)
							{
								continue;
							}
							IEnumerator enumerator3 = permanetList.GetEnumerator();
							while (enumerator3.MoveNext())
							{
								// Each entry is split on "="; fewer than three parts or a
								// non-numeric third part throws, which ends the whole check with
								// false. Example: "Main=Upper=1250.5" gives river Main, reach
								// Upper, rs 1250.5.
								string[] parts = Strings.Split(Conversions.ToString(enumerator3.Current), "=");
								permRiver = parts[0];
								permReach = parts[1];
								permRs = Conversions.ToSingle(parts[2]);
								// A permanent area at the section 3 station of an "-UP" group is
								// reported for the first item. The match uses exact float
								// equality, so 1250.5 parsed from text must equal secno3 bit for
								// bit.
								if (Operators.CompareString(river, permRiver, false) == 0 && Operators.CompareString(reach, permReach, false) == 0 && permRs == secno3 && strucIndex == 1 && groupName.Contains("-UP"))
								{
									messageId = "ST IF 08S3";
									message = getMessage(messageArrayList, messageId).Replace("$profilename$", frequency).Replace("$strucname$", groupName);
									updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(secno3) + "|" + Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
								}
								// Same test against secno2 for "-DN" groups.
								if (Operators.CompareString(river, permRiver, false) == 0 && Operators.CompareString(reach, permReach, false) == 0 && permRs == secno2 && strucIndex == 1 && groupName.Contains("-DN"))
								{
									messageId = "ST IF 08S2";
									message = getMessage(messageArrayList, messageId).Replace("$profilename$", frequency).Replace("$strucname$", groupName);
									updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(secno2) + "|" + Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
								}
							}
						}
						// From here the checks use values the loop left from the last item. This
						// group runs when a non-weir frequency exists and no weir frequency was
						// found. A -9999 ineffective station means the structure has no area on
						// that side.
						if (Operators.CompareString(highestFrequency_sf, "", false) != 0 && Operators.CompareString(lowestFrequency_weir, "", false).Equals(0))
						{
							// Missing upstream left area for "-UP" groups. The key is rs alone
							// rather than "secno|rs", and the message uses struc as the structure
							// name with groupName as the group.
							if (ineffStaLU == -9999f && struc2.Contains("-UP"))
							{
								messageId = "ST IF 01S3L";
								message = getMessage(messageArrayList, messageId).Replace("$profilename$", highestFrequency_sf).Replace("$strucname$", struc)
									.Replace("$groupname$", groupName)
									.Replace("$lmntprdu$", Conversions.ToString(lMntPrDU));
								updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
							}
							if (ineffStaRU == -9999f && struc2.Contains("-UP"))
							{
								messageId = "ST IF 01S3R";
								message = getMessage(messageArrayList, messageId).Replace("$profilename$", highestFrequency_sf).Replace("$strucname$", struc)
									.Replace("$groupname$", groupName)
									.Replace("$rmntprdu$", Conversions.ToString(rMntPrDU));
								updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
							}
							// Downstream missing-area messages report wsel2, which by now holds
							// the last item's value.
							if (ineffStaLD == -9999f && struc2.Contains("-DN"))
							{
								messageId = "ST IF 01S2L";
								message = getMessage(messageArrayList, messageId).Replace("$profilename$", lowestFrequency_weir).Replace("$strucname$", struc)
									.Replace("$groupname$", groupName)
									.Replace("$wsel$", Conversions.ToString(wsel2));
								updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
							}
							if (ineffStaRD == -9999f && struc2.Contains("-DN"))
							{
								messageId = "ST IF 01S2R";
								message = getMessage(messageArrayList, messageId).Replace("$profilename$", lowestFrequency_weir).Replace("$strucname$", struc)
									.Replace("$groupname$", groupName)
									.Replace("$wsel$", Conversions.ToString(wsel2));
								updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
							}
						}
						// Runs whenever a weir frequency was found, whether or not a non-weir
						// frequency exists, so with both present the 01 and 02 groups can report
						// the same missing side.
						if (Operators.CompareString(lowestFrequency_weir, "", false) != 0)
						{
							if (ineffStaLU == -9999f && struc2.Contains("-UP"))
							{
								messageId = "ST IF 02S3L";
								message = getMessage(messageArrayList, messageId).Replace("$profilename$", lowestFrequency_weir).Replace("$strucname$", groupName)
									.Replace("$groupname$", groupName)
									.Replace("$lmntprdu$", Conversions.ToString(lMntPrDU));
								updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
							}
							if (ineffStaRU == -9999f && struc2.Contains("-UP"))
							{
								messageId = "ST IF 02S3R";
								message = getMessage(messageArrayList, messageId).Replace("$profilename$", lowestFrequency_weir).Replace("$strucname$", struc)
									.Replace("$groupname$", groupName)
									.Replace("$rmntprdu$", Conversions.ToString(rMntPrDU));
								updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
							}
							if (ineffStaLD == -9999f && struc2.Contains("-DN"))
							{
								messageId = "ST IF 02S2L";
								// Since this branch needs ineffStaLD to be -9999, the station
								// placed in the message is always -9999.
								message = getMessage(messageArrayList, messageId).Replace("$profilename$", lowestFrequency_weir).Replace("$strucname$", struc)
									.Replace("$groupname$", groupName)
									.Replace("$wsel$", Conversions.ToString(wsel2))
									.Replace("$LeftIneffSta$", Conversions.ToString(ineffStaLD));
								updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
							}
							if (ineffStaRD == -9999f && struc2.Contains("-DN"))
							{
								messageId = "ST IF 02S2R";
								message = getMessage(messageArrayList, messageId).Replace("$profilename$", lowestFrequency_weir).Replace("$strucname$", struc)
									.Replace("$groupname$", groupName)
									.Replace("$wsel$", Conversions.ToString(wsel2))
									.Replace("$RightIneffSta$", Conversions.ToString(ineffStaRD));
								updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
							}
						}
						// Gate messages fire only when the last item's frequency is the highest
						// gate-flow frequency. gateName also comes from that last item.
						if (Operators.CompareString(highestFrequency_gate, "", false) != 0 && Operators.CompareString(highestFrequency_gate, frequency, false) == 0)
						{
							if (ineffStaLD == -9999f && struc2.Contains("-DN"))
							{
								messageId = "ST IF 01S2Lg";
								message = getMessage(messageArrayList, messageId).Replace("$profilename$", highestFrequency_gate).Replace("$strucname$", struc)
									.Replace("$groupname$", groupName)
									.Replace("$gateid$", gateName)
									.Replace("$wsel$", Conversions.ToString(wsel2));
								updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
							}
							if (ineffStaRD == -9999f && struc2.Contains("-DN"))
							{
								messageId = "ST IF 01S2Rg";
								message = getMessage(messageArrayList, messageId).Replace("$profilename$", highestFrequency_gate).Replace("$strucname$", struc)
									.Replace("$gateid$", gateName)
									.Replace("$groupname$", groupName)
									.Replace("$wsel$", Conversions.ToString(wsel2));
								updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
							}
							// 01S3Lg here and 02S3Lg below test the same condition, so a missing
							// upstream left area yields both messages; the right side pairs the
							// same way.
							if (ineffStaLU == -9999f && struc2.Contains("-UP"))
							{
								messageId = "ST IF 01S3Lg";
								message = getMessage(messageArrayList, messageId).Replace("$profilename$", highestFrequency_gate).Replace("$strucname$", struc)
									.Replace("$groupname$", groupName)
									.Replace("$gateid$", gateName)
									.Replace("$lmntprdu$", Conversions.ToString(lMntPrDU));
								updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
							}
							if (ineffStaRU == -9999f && struc2.Contains("-UP"))
							{
								messageId = "ST IF 01S3Rg";
								message = getMessage(messageArrayList, messageId).Replace("$profilename$", highestFrequency_gate).Replace("$strucname$", struc)
									.Replace("$gateid$", gateName)
									.Replace("$groupname$", groupName)
									.Replace("$rmntprdu$", Conversions.ToString(rMntPrDU));
								updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
							}
							if (ineffStaLU == -9999f && struc2.Contains("-UP"))
							{
								messageId = "ST IF 02S3Lg";
								message = getMessage(messageArrayList, messageId).Replace("$profilename$", highestFrequency_gate).Replace("$strucname$", groupName).Replace("$gateid$", gateName)
									.Replace("$groupname$", groupName)
									.Replace("$lmntprdu$", Conversions.ToString(lMntPrDU));
								updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
							}
							if (ineffStaRU == -9999f && struc2.Contains("-UP"))
							{
								messageId = "ST IF 02S3Rg";
								message = getMessage(messageArrayList, messageId).Replace("$profilename$", highestFrequency_gate).Replace("$strucname$", struc)
									.Replace("$gateid$", gateName)
									.Replace("$groupname$", groupName)
									.Replace("$rmntprdu$", Conversions.ToString(rMntPrDU));
								updateReportRecord(reportRec, oMissing, river, reach, Conversions.ToString(rs), struc, "STRUCTURE CHECK", messageId, message);
							}
						}
					}
					// Drops the reference to the recordset; it was closed at the end of each query
					// pass.
					outputRec = null;
					result = true;
				}
				catch (Exception ex)
				{
					// Records the exception in the Visual Basic error state used by the
					// Microsoft.VisualBasic runtime and clears it after logging. The log entry
					// carries the message, the stack trace and the label "strucCheck_ineff()".
					ProjectData.SetProjectError(ex);
					outputRec = null;
					writeToErrorLog(ex.Message, ex.StackTrace, "strucCheck_ineff()");
					ProjectData.ClearProjectError();
					// Any failure, including a bad query, a cast error or a counter overflow,
					// reports false; messages already written to reportRec before the failure stay
					// there.
					result = false;
				}
				return result;
			}
		}
	}
}
