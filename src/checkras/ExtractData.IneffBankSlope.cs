/*
 * Works out two sets of values by reading and rewriting tables over one open ADODB connection: the
 * inside effective-flow limits of each structure, and the ineffective-area and bank-slope
 * attributes of each cross section. computeIneff first fills centre stations for inline-weir
 * sections. Then, for each structure row in tmp, it finds the linked sections tagged 3 (upstream)
 * and 2 (downstream) and gathers their inEff station pairs. Around each opening's centre station
 * it picks the nearest ineffective limit on each side and writes the results into struc. Finally
 * it copies the first and last ineff rows of every cs section back into that section.
 * computeBankStaSlope compares ground slopes on each side of both bank stations and stores a 0/1/2
 * code in cs; in both methods -9999 marks a value that was not found, and any exception is logged
 * and turns into a false return.
 */
using System;
using System.Collections;
using ADODB;

namespace checkras
{
	internal static partial class ExtractData
	{
		/// <summary>
		/// Returns true when all queries and updates finish. Any exception is written to the error
		/// log with this method's name and false is returned; statements already executed before
		/// the failure are not undone here.
		/// </summary>
		private static bool computeIneff(Connection mCon)
		{
			//INPUT
			//mCon - HEC-RAS database connection
			//PURPOSE: To compute inline structure and bridge inside effective flow areas and culvert inside effective flow areas.
			//The effective area limits are looked up at the cross sections just upstream and downstream of the structure.
			try
			{
				Recordset recPublic = new RecordsetClass();
				Recordset recPublic2 = new RecordsetClass();
				Recordset recStruc = new RecordsetClass();
				Recordset recData = new RecordsetClass();
				Recordset recCulvert = new RecordsetClass();
				Recordset recMulti = new RecordsetClass();
				string strSQL = "";
				string river = "";
				string reach = "";
				// Like the other floats below, -9999 is the "not found" marker; every later guard
				// and default write compares against this exact value.
				float rs = -9999f;
				string funcType = "";
				int oddeven;
				float secnoUP = -9999f;
				float secnoDN = -9999f;
				float staL = -9999f;
				float staR = -9999f;
				float upCenterSta = -9999f;
				float dnCenterSta = -9999f;
				float distance = -9999f;
				float staLup = -9999f;
				float staRup = -9999f;
				float staLdn = -9999f;
				float staRdn = -9999f;
				string culvertID = "";
				string openType = "";
				// One Point2 per inEff row of the upstream section, with x holding that area's
				// left station (staL) and y its right station (staR); dnIndex holds the same for
				// the downstream section.
				ArrayList upIndex = new ArrayList();
				ArrayList dnIndex = new ArrayList();
				Point2 points = new Point2();
				int bridgeGroup;
				int culvertGroup = -9999;
				int groupIndex = 0;
				// The centre of an inline-weir section is the midpoint of its bank stations, so
				// bankstal 100 and bankstar 300 give 200. Bridge sections are not filled here;
				// where their centerSta is null, the search below leaves their limits at -9999.
				strSQL = "UPDATE cs SET [centerSta]=([bankstal]+[bankstar])/2 Where [struc]='InlineWeir-UP' OR [struc]='InlineWeir-DN'";
				mCon.Execute(strSQL, out _, 0);
				// Only rows with a non-null struc are structures; each one is processed on its
				// own, and its neighbours are found through the link columns chosen by oddeven's
				// parity.
				strSQL = "Select * From tmp Where [struc] Is not Null Order By oddeven";
				recPublic.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
				if (recPublic.BOF != true && recPublic.EOF != true)
				{
					recPublic.MoveFirst();
					while (recPublic.EOF != true)
					{
						river = Convert.ToString(recPublic.Fields["river"].Value);
						reach = Convert.ToString(recPublic.Fields["reach"].Value);
						rs = Convert.ToSingle(recPublic.Fields["rs"].Value);
						funcType = Convert.ToString(recPublic.Fields["struc"].Value);
						// Only the parity is kept: even values use the secnostruc2/secno_2 columns
						// to find neighbours, odd values use secnostruc1/secno_1.
						oddeven = Convert.ToInt32(recPublic.Fields["oddeven"].Value) % 2;
						// Reset on every row so that a null culvert_group does not inherit the
						// previous structure's group; -9999 then falls into the per-culvert
						// branch, because it is <= 1.
						culvertGroup = -9999;
						if (recPublic.Fields["bridge_group"].Value != DBNull.Value)
						{
							bridgeGroup = (short)recPublic.Fields["bridge_group"].Value;
						}

						if (recPublic.Fields["culvert_group"].Value != DBNull.Value)
						{
							// The (short) unboxing needs the field to arrive as a 16-bit integer;
							// any other type throws and ends the method through the catch.
							culvertGroup = (short)recPublic.Fields["culvert_group"].Value;
						}

						// If no linked section is found, the marker stays at -9999 and the inEff
						// lookups below then query rs = -9999.
						secnoUP = -9999;
						secnoDN = -9999;
						if (oddeven == 0)
						{
							// Only plain sections (STRUC null) whose link column equals this
							// structure's rs are considered; code 3 marks the upstream neighbour
							// and code 2 the downstream one.
							strSQL = $"Select * from tmp Where [river]='{sqlText(river)}' AND [reach]='{sqlText(reach)}' " +
								$"AND [secnostruc2]={rs} AND ([secno_2] = 3 OR [secno_2] = 2) AND [STRUC] Is Null";
						}
						else
						{
							strSQL = $"Select * from tmp Where [river]='{sqlText(river)}' AND [reach]='{sqlText(reach)}' " +
								$"AND [secnostruc1]={rs} AND ([secno_1] = 3 OR [secno_1] = 2) AND [STRUC] Is Null";
						}

						recPublic2.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
						if (recPublic2.BOF != true && recPublic2.EOF != true)
						{
							recPublic2.MoveFirst();
							// If several rows carry the same code, the last one read wins.
							while (recPublic2.EOF != true)
							{
								if (oddeven == 0)
								{
									if (Convert.ToInt32(recPublic2.Fields["secno_2"].Value) == 3)
									{
										secnoUP = Convert.ToSingle(recPublic2.Fields["rs"].Value);
									}
									else if (Convert.ToInt32(recPublic2.Fields["secno_2"].Value) == 2)
									{
										secnoDN = Convert.ToSingle(recPublic2.Fields["rs"].Value);
									}
								}
								else if (Convert.ToInt32(recPublic2.Fields["secno_1"].Value) == 3)
								{
									secnoUP = Convert.ToSingle(recPublic2.Fields["rs"].Value);
								}
								else if (Convert.ToInt32(recPublic2.Fields["secno_1"].Value) == 2)
								{
									secnoDN = Convert.ToSingle(recPublic2.Fields["rs"].Value);
								}

								recPublic2.MoveNext();
							}
						}

						recPublic2.Close();
						// Fresh lists for each structure, so ineffective areas from the previous
						// structure never enter this one's search.
						upIndex = new ArrayList();
						dnIndex = new ArrayList();
						strSQL = $"Select * From inEff Where river='{sqlText(river)}' And Reach='{sqlText(reach)}' And rs={secnoUP}";
						recStruc.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
						if (recStruc.BOF != true && recStruc.EOF != true)
						{
							recStruc.MoveFirst();
							while (recStruc.EOF != true)
							{
								staL = Convert.ToSingle(recStruc.Fields["staL"].Value);
								staR = Convert.ToSingle(recStruc.Fields["staR"].Value);
								points = new Point2();
								points.x = staL;
								points.y = staR;
								upIndex.Add(points);
								recStruc.MoveNext();
							}
						}

						recStruc.Close();
						strSQL = $"Select * From inEff Where river='{sqlText(river)}' And Reach='{sqlText(reach)}' And rs={secnoDN}";
						recStruc.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
						if (recStruc.BOF != true && recStruc.EOF != true)
						{
							recStruc.MoveFirst();
							while (recStruc.EOF != true)
							{
								staL = Convert.ToSingle(recStruc.Fields["staL"].Value);
								staR = Convert.ToSingle(recStruc.Fields["staR"].Value);
								points = new Point2();
								points.x = staL;
								points.y = staR;
								dnIndex.Add(points);
								recStruc.MoveNext();
							}
						}

						recStruc.Close();

						// Only these four struc values are handled; any other value gets no struc
						// update in this loop.
						switch (funcType)
						{
							case "InlineWeir":
							case "Bridge":
								upCenterSta = -9999;
								dnCenterSta = -9999;
								// When neither section has ineffective areas, the centre lookup is
								// skipped. The UPDATE below still runs for bridges and inline
								// weirs, writing -9999 into all four limits.
								if (upIndex.Count > 0 || dnIndex.Count > 0)
								{
									strSQL = $"Select * From cs Where river='{sqlText(river)}' And Reach='{sqlText(reach)}' And " +
										$"rs={rs} Order By [id]";
									recData.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
									if (recData.BOF != true && recData.EOF != true)
									{
										recData.MoveFirst();
										while (recData.EOF != true)
										{
											// Rows whose struc contains "-UP" give the upstream
											// centre and all other rows give the downstream
											// centre. When several rows have a non-null centerSta,
											// the last one by id wins.
											if (Convert.ToString(recData.Fields["struc"].Value).IndexOf("-UP") != -1)
											{
												if (recData.Fields["centerSta"].Value != DBNull.Value)
												{
													upCenterSta = Convert.ToSingle(recData.Fields["centerSta"].Value);
												}
											}
											else if (recData.Fields["centerSta"].Value != DBNull.Value)
											{
												dnCenterSta = Convert.ToSingle(recData.Fields["centerSta"].Value);
											}

											recData.MoveNext();
										}
									}

									recData.Close();
								}

								staLup = -9999;
								staRup = -9999;

								#region Sta L of upCenteR

								// The right limit of the inside effective area is the
								// ineffective-area left station that is closest to the centre
								// while still at or right of it. With a centre of 100 and areas
								// (0,80) and (120,200), only 120 qualifies, so staRup = 120.
								// Starting distance at 9999 ignores candidates farther away than
								// that, and because ties use <=, the later pair in the list wins.
								distance = 9999;
								foreach (Point2 p in upIndex)
								{
									staL = p.x;
									staR = p.y;
									// The -9999 checks stop a missing centre or a missing limit
									// from being chosen, so the result stays at -9999 instead of
									// being built from the marker.
									if (staL != -9999 && upCenterSta != -9999 &&
										Math.Abs(staL - upCenterSta) <= distance && staL >= upCenterSta)
									{
										distance = Math.Abs(staL - upCenterSta);
										staRup = staL;
									}
								}

								#endregion

								#region Sta R of upCenteR

								// Mirror search: the left limit is the ineffective-area right
								// station closest to the centre at or left of it. In the same
								// example, 80 qualifies and 200 does not, so staLup = 80 and the
								// inside effective area spans 80 to 120.
								distance = 9999;
								foreach (Point2 p in upIndex)
								{
									staL = p.x;
									staR = p.y;
									if (staR != -9999 && upCenterSta != -9999 &&
										Math.Abs(staR - upCenterSta) <= distance && staR <= upCenterSta)
									{
										distance = Math.Abs(staR - upCenterSta);
										staLup = staR;
									}
								}

								#endregion

								// The downstream section repeats the same two searches, this time
								// using dnIndex and dnCenterSta.
								staLdn = -9999;
								staRdn = -9999;

								#region Sta L of dnCenteR

								distance = 9999;
								foreach (Point2 p in dnIndex)
								{
									staL = p.x;
									staR = p.y;
									if (staL != -9999 && dnCenterSta != -9999 &&
										Math.Abs(staL - dnCenterSta) <= distance && staL >= dnCenterSta)
									{
										distance = Math.Abs(staL - dnCenterSta);
										staRdn = staL;
									}
								}

								#endregion

								#region Sta R of dnCenteR

								distance = 9999;
								foreach (Point2 p in dnIndex)
								{
									staL = p.x;
									staR = p.y;
									if (staR != -9999 && dnCenterSta != -9999 &&
										Math.Abs(staR - dnCenterSta) <= distance && staR <= dnCenterSta)
									{
										distance = Math.Abs(staR - dnCenterSta);
										staLdn = staR;
									}
								}

								#endregion

								// There is no strucname filter, so every struc row at this river,
								// reach and rs receives the same four limits.
								strSQL =
									$"UPDATE struc SET [inEffStaL_Up]={staLup}, [inEffStaR_Up]={staRup}," +
									$"[inEffStaL_Dn]={staLdn},[inEffStaR_Dn]={staRdn} " +
									$"WHERE river='{sqlText(river)}' And reach='{sqlText(reach)}' and rs={rs}";
								mCon.Execute(strSQL, out _, 0);
								break;
							// Culverts are written only when at least one of the neighbouring
							// sections has ineffective areas; otherwise nothing is updated for
							// this structure.
							case "Culvert":
								if (upIndex.Count > 0 || dnIndex.Count > 0)
								{
									// No group (-9999), group 0 or group 1 means each culvert
									// barrel is handled on its own, using its own upstream and
									// downstream centreline stations.
									if (culvertGroup <= 1)
									{
										strSQL =
											$"Select * From culvert Where river='{sqlText(river)}' And " +
											$"Reach='{sqlText(reach)}' And rs={rs} Order By [id]";
										recCulvert.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic,
											LockTypeEnum.adLockBatchOptimistic, 0);
										if (recCulvert.BOF != true && recCulvert.EOF != true)
										{
											recCulvert.MoveFirst();
											while (recCulvert.EOF != true)
											{
												culvertID = Convert.ToString(recCulvert.Fields["culvertId"].Value);
												upCenterSta =
													Convert.ToSingle(recCulvert.Fields["upstreamcenterlinestation"].Value);
												dnCenterSta =
													Convert.ToSingle(recCulvert.Fields["dnstreamcenterlinestation"].Value);
												staLup = -9999;
												staRup = -9999;

												#region Sta L of upCenteR

												distance = 9999;
												foreach (Point2 p in upIndex)
												{
													staL = p.x;
													staR = p.y;
													// Unlike the bridge branch, these searches have no
													// -9999 guards, so every stored pair is a candidate.
													if (Math.Abs(staL - upCenterSta) <= distance && staL >= upCenterSta)
													{
														distance = Math.Abs(staL - upCenterSta);
														staRup = staL;
													}
												}

												#endregion

												#region Sta R of upCenteR

												distance = 9999;
												foreach (Point2 p in upIndex)
												{
													staL = p.x;
													staR = p.y;
													if (Math.Abs(staR - upCenterSta) <= distance && staR <= upCenterSta)
													{
														distance = Math.Abs(staR - upCenterSta);
														staLup = staR;
													}
												}

												#endregion

												staLdn = -9999;
												staRdn = -9999;

												#region Sta L of dnCenteR

												distance = 9999;
												foreach (Point2 p in dnIndex)
												{
													staL = p.x;
													staR = p.y;
													if (Math.Abs(staL - dnCenterSta) <= distance && staL >= dnCenterSta)
													{
														distance = Math.Abs(staL - dnCenterSta);
														staRdn = staL;
													}
												}

												#endregion

												#region Sta R of dnCenteR

												distance = 9999;
												foreach (Point2 p in dnIndex)
												{
													staL = p.x;
													staR = p.y;
													if (Math.Abs(staR - dnCenterSta) <= distance && staR <= dnCenterSta)
													{
														distance = Math.Abs(staR - dnCenterSta);
														staLdn = staR;
													}
												}

												#endregion

												// The write is keyed by strucname = culvertId, so
												// each barrel's struc row gets its own limits.
												strSQL =
													$"UPDATE struc SET [inEffStaL_Up]={staLup}, " +
													$"[inEffStaR_Up]={staRup}," +
													$"[inEffStaL_Dn]={staLdn}," +
													$"[inEffStaR_Dn]={staRdn} WHERE river='{sqlText(river)}' " +
													$"And reach='{sqlText(reach)}' and rs={rs} and " +
													$"strucname='{sqlText(culvertID)}'";
												mCon.Execute(strSQL, out _, 0);
												recCulvert.MoveNext();
											}
										}

										recCulvert.Close();
									}
									else
									{
										// Groups are assumed to be numbered 1 to culvertGroup, and
										// each group shares one set of limits.
										for (groupIndex = 1; groupIndex <= culvertGroup; groupIndex++)
										{
											int culvertCount = 0;
											upCenterSta = 0;
											dnCenterSta = 0;
											strSQL =
												$"Select * From culvert Where river='{sqlText(river)}' " +
												$"And Reach='{sqlText(reach)}' And rs={rs} " +
												$"And [group]={groupIndex}";
											recCulvert.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic,
												LockTypeEnum.adLockBatchOptimistic, 0);
											if (recCulvert.BOF != true && recCulvert.EOF != true)
											{
												recCulvert.MoveFirst();
												while (recCulvert.EOF != true)
												{
													culvertCount += 1;
													culvertID = Convert.ToString(recCulvert.Fields["culvertId"].Value);
													upCenterSta += Convert.ToSingle(
														recCulvert.Fields["upstreamcenterlinestation"].Value);
													dnCenterSta += Convert.ToSingle(
														recCulvert.Fields["dnstreamcenterlinestation"].Value);
													recCulvert.MoveNext();
												}
											}

											recCulvert.Close();
											// The group's centre is the average of its barrels'
											// centrelines, so barrels at 40 and 60 give 50. A
											// group with no culverts gives 0/0 = NaN; every
											// comparison below is then false and all four limits
											// stay -9999.
											upCenterSta = upCenterSta / culvertCount;
											dnCenterSta = dnCenterSta / culvertCount;
											staLup = -9999;
											staRup = -9999;

											#region Sta L of upCenteR

											distance = 9999;
											foreach (Point2 p in upIndex)
											{
												staL = p.x;
												staR = p.y;
												if (Math.Abs(staL - upCenterSta) <= distance && staL >= upCenterSta)
												{
													distance = Math.Abs(staL - upCenterSta);
													staRup = staL;
												}
											}

											#endregion

											#region Sta R of upCenteR

											distance = 9999;
											foreach (Point2 p in upIndex)
											{
												staL = p.x;
												staR = p.y;
												if (Math.Abs(staR - upCenterSta) <= distance && staR <= upCenterSta)
												{
													distance = Math.Abs(staR - upCenterSta);
													staLup = staR;
												}
											}

											#endregion

											staLdn = -9999;
											staRdn = -9999;

											#region Sta L of dnCenteR

											distance = 9999;
											foreach (Point2 p in dnIndex)
											{
												staL = p.x;
												staR = p.y;
												if (Math.Abs(staL - dnCenterSta) <= distance && staL >= dnCenterSta)
												{
													distance = Math.Abs(staL - dnCenterSta);
													staRdn = staL;
												}
											}

											#endregion

											#region Sta R of dnCenteR

											distance = 9999;
											foreach (Point2 p in dnIndex)
											{
												staL = p.x;
												staR = p.y;
												if (Math.Abs(staR - dnCenterSta) <= distance && staR <= dnCenterSta)
												{
													distance = Math.Abs(staR - dnCenterSta);
													staLdn = staR;
												}
											}

											#endregion

											// The write is keyed by culvert_group, so every struc
											// row in the group receives the same limits.
											strSQL =
												$"UPDATE struc SET [inEffStaL_Up]={staLup}, " +
												$"[inEffStaR_Up]={staRup}," +
												$"[inEffStaL_Dn]={staLdn}," +
												$"[inEffStaR_Dn]={staRdn} WHERE river='{sqlText(river)}' And " +
												$"reach='{sqlText(reach)}' and rs={rs} and culvert_group=" +
												$"{groupIndex}";
											mCon.Execute(strSQL, out _, 0);
										}
									}
								}

								break;
							// Multiple-opening structures run in two passes: first the non-bridge
							// openings listed in multiopen, then every culvert at this rs, each as
							// its own barrel.
							case "MultiOpen":
								if (upIndex.Count > 0 || dnIndex.Count > 0)
								{
									#region MultiOpen of non-bridge structures

									strSQL =
										$"Select * From multiopen Where river='{sqlText(river)}' And " +
										$"Reach='{sqlText(reach)}' And rs={rs} Order By [id]";
									recMulti.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic,
										LockTypeEnum.adLockBatchOptimistic, 0);
									if (recMulti.BOF != true && recMulti.EOF != true)
									{
										recMulti.MoveFirst();
										while (recMulti.EOF != true)
										{
											openType = Convert.ToString(recMulti.Fields["opentype"].Value);
											upCenterSta = Convert.ToSingle(recMulti.Fields["centersta-up"].Value);
											dnCenterSta = Convert.ToSingle(recMulti.Fields["centersta-dn"].Value);
											// Openings whose type contains "Bridge #" are skipped
											// here and get no struc update in this method.
											if (openType.IndexOf("Bridge #") == -1)
											{
												staLup = -9999;
												staRup = -9999;

												#region Sta L of upCenteR

												distance = 9999;
												foreach (Point2 p in upIndex)
												{
													staL = p.x;
													staR = p.y;
													if (Math.Abs(staL - upCenterSta) <= distance && staL >= upCenterSta)
													{
														distance = Math.Abs(staL - upCenterSta);
														staRup = staL;
													}
												}

												#endregion

												#region Sta R of upCenteR

												distance = 9999;
												foreach (Point2 p in upIndex)
												{
													staL = p.x;
													staR = p.y;
													if (Math.Abs(staR - upCenterSta) <= distance && staR <= upCenterSta)
													{
														distance = Math.Abs(staR - upCenterSta);
														staLup = staR;
													}
												}

												#endregion

												staLdn = -9999;
												staRdn = -9999;

												#region Sta L of dnCenteR

												distance = 9999;
												foreach (Point2 p in dnIndex)
												{
													staL = p.x;
													staR = p.y;
													if (Math.Abs(staL - dnCenterSta) <= distance && staL >= dnCenterSta)
													{
														distance = Math.Abs(staL - dnCenterSta);
														staRdn = staL;
													}
												}

												#endregion

												#region Sta R of dnCenteR

												distance = 9999;
												foreach (Point2 p in dnIndex)
												{
													staL = p.x;
													staR = p.y;
													if (Math.Abs(staR - dnCenterSta) <= distance && staR <= dnCenterSta)
													{
														distance = Math.Abs(staR - dnCenterSta);
														staLdn = staR;
													}
												}

												#endregion

												// The write is keyed by strucname = opening type, so
												// each non-bridge opening's struc row is updated
												// separately.
												strSQL =
													$"UPDATE struc SET [inEffStaL_Up]={staLup}, " +
													$"[inEffStaR_Up]={staRup},[inEffStaL_Dn]={staLdn}," +
													$"[inEffStaR_Dn]={staRdn} WHERE river='{sqlText(river)}' And " +
													$"reach='{sqlText(reach)}' and rs={rs} and strucname='{sqlText(openType)}'";
												mCon.Execute(strSQL, out _, 0);
											}

											recMulti.MoveNext();
										}
									}

									recMulti.Close();

									#endregion

									#region MultiOpen of culvert structures

									// Every culvert at this rs is treated as an individual barrel
									// with its own centrelines, whatever its group.
									strSQL =
										$"Select * From culvert Where river='{sqlText(river)}' And " +
										$"Reach='{sqlText(reach)}' And rs={rs} Order By [id]";
									recCulvert.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic,
										LockTypeEnum.adLockBatchOptimistic, 0);
									if (recCulvert.BOF != true && recCulvert.EOF != true)
									{
										recCulvert.MoveFirst();
										while (recCulvert.EOF != true)
										{
											culvertID = Convert.ToString(recCulvert.Fields["culvertId"].Value);
											upCenterSta =
												Convert.ToSingle(recCulvert.Fields["upstreamcenterlinestation"].Value);
											dnCenterSta =
												Convert.ToSingle(recCulvert.Fields["dnstreamcenterlinestation"].Value);
											staLup = -9999;
											staRup = -9999;

											#region Sta L of upCenteR

											distance = 9999;
											foreach (Point2 p in upIndex)
											{
												staL = p.x;
												staR = p.y;
												if (Math.Abs(staL - upCenterSta) <= distance && staL >= upCenterSta)
												{
													distance = Math.Abs(staL - upCenterSta);
													staRup = staL;
												}
											}

											#endregion

											#region Sta R of upCenteR

											distance = 9999;
											foreach (Point2 p in upIndex)
											{
												staL = p.x;
												staR = p.y;
												if (Math.Abs(staR - upCenterSta) <= distance && staR <= upCenterSta)
												{
													distance = Math.Abs(staR - upCenterSta);
													staLup = staR;
												}
											}

											#endregion

											staLdn = -9999;
											staRdn = -9999;

											#region Sta L of dnCenteR

											distance = 9999;
											foreach (Point2 p in dnIndex)
											{
												staL = p.x;
												staR = p.y;
												if (Math.Abs(staL - dnCenterSta) <= distance && staL >= dnCenterSta)
												{
													distance = Math.Abs(staL - dnCenterSta);
													staRdn = staL;
												}
											}

											#endregion

											#region Sta R of dnCenteR

											distance = 9999;
											foreach (Point2 p in dnIndex)
											{
												staL = p.x;
												staR = p.y;
												if (Math.Abs(staR - dnCenterSta) <= distance && staR <= dnCenterSta)
												{
													distance = Math.Abs(staR - dnCenterSta);
													staLdn = staR;
												}
											}

											#endregion

											strSQL =
												$"UPDATE struc SET [inEffStaL_Up]={staLup}, " +
												$"[inEffStaR_Up]={staRup}," +
												$"[inEffStaL_Dn]={staLdn}," +
												$"[inEffStaR_Dn]={staRdn} WHERE river='{sqlText(river)}' And " +
												$"reach='{sqlText(reach)}' and rs={rs} and strucname='{sqlText(culvertID)}'";
											mCon.Execute(strSQL, out _, 0);
											recCulvert.MoveNext();
										}
									}

									recCulvert.Close();

									#endregion
								}

								break;
						}

						recPublic.MoveNext();
					}
				}

				recPublic.Close();

				// Second phase: for each cs section, the ineffective areas are reduced to one left
				// pair and one right pair of station and elevation, and stored on that section's
				// row.
				float ineffStaL = -9999;
				float ineffElvL = -9999;
				float ineffStaR = -9999;
				float ineffElvR = -9999;
				int i = 0;
				strSQL = "Select * From cs";
				recData.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
				if (recData.BOF != true && recData.EOF != true)
				{
					recData.MoveFirst();
					while (recData.EOF != true)
					{
						river = Convert.ToString(recData.Fields["river"].Value);
						reach = Convert.ToString(recData.Fields["reach"].Value);
						rs = Convert.ToSingle(recData.Fields["rs"].Value);
						// A section tied to a structure only reads ineff rows with the same struc
						// value; other sections read every ineff row at their rs.
						if (recData.Fields["struc"].Value != DBNull.Value)
						{
							funcType = Convert.ToString(recData.Fields["struc"].Value);
							strSQL =
								$"Select * From ineff Where river='{sqlText(river)}' And reach='{sqlText(reach)}' And rs={rs} " +
								$"And struc='{sqlText(funcType)}' Order By [id]";
						}
						else
						{
							funcType = "";
							strSQL =
								$"Select * From ineff Where river='{sqlText(river)}' And reach='{sqlText(reach)}' And rs={rs} " +
								$"Order By [id]";
						}

						ineffStaL = -9999;
						ineffElvL = -9999;
						ineffStaR = -9999;
						ineffElvR = -9999;
						recStruc.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
						if (recStruc.BOF != true && recStruc.EOF != true)
						{
							// The first row by id supplies the left station and elevation, and
							// each later row overwrites the right ones, so with three rows the
							// third row's star is kept. With a single row, the right pair stays
							// -9999.
							i = 0;
							recStruc.MoveFirst();
							while (recStruc.EOF != true)
							{
								i++;
								if (i == 1)
								{
									// The direct (float) unboxing needs these fields to arrive as
									// single-precision values; any other type throws into the
									// catch.
									ineffStaL = (float)recStruc.Fields["stal"].Value;
									ineffElvL = (float)recStruc.Fields["elevation"].Value;
								}
								else
								{
									ineffStaR = (float)recStruc.Fields["star"].Value;
									ineffElvR = (float)recStruc.Fields["elevation"].Value;
								}

								recStruc.MoveNext();
							}
						}

						recStruc.Close();
						// Written through the open cs recordset; UpdateBatch with adAffectCurrent
						// sends only this row's pending change before the cursor moves on.
						recData.Fields["ineffstal"].Value = ineffStaL;
						recData.Fields["ineffelvl"].Value = ineffElvL;
						recData.Fields["ineffstar"].Value = ineffStaR;
						recData.Fields["ineffelvr"].Value = ineffElvR;
						recData.UpdateBatch(AffectEnum.adAffectCurrent);
						recData.MoveNext();
					}
				}

				recData.Close();
				return true;
			}
			catch (Exception ex)
			{
				Program.writeToErrorLog(ex.Message, ex.StackTrace, "computeIneff()");
				return false;
			}
		}

		/// <summary>
		/// Codes each section's bank slopes as 1 or 2, or 0 when the ground points needed are
		/// missing. Returns true on completion, and logs and returns false on any exception.
		/// </summary>
		private static bool computeBankStaSlope(Connection mCon)
		{
			//INPUT
			//mCon - HEC-RAS database connection
			//Purpose: to classify left and right bank slopes from the ground points next to the
			//left bank station and right bank station at a cross section
			try
			{
				Recordset recGR = new RecordsetClass();
				Recordset recXS = new RecordsetClass();
				string strSQL = "";
				string river = "";
				string reach = "";
				float rs = -9999f;
				float bankStaL = -9999f;
				float bankStaR = -9999f;
				float stationL = -9999f;
				float stationLL = -9999f;
				float elevationL = -9999f;
				float elevationLL = -9999f;
				float stationRR = -9999f;
				float stationR = -9999f;
				float elevationRR = -9999f;
				float elevationR = -9999f;
				float slopeL1 = -9999f;
				float slopeR1 = -9999f;
				float slopeR2 = -9999f;
				float elevationSta = -9999f;
				float elevationStaR = -9999f;
				int intCount = 0;
				float currentStation = -9999f;
				float currentElevation = -9999f;
				// Only cs rows whose struc field matches this text filter are classified.
				strSQL = "Select * From cs Where [struc] = ''";
				recXS.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
				if (recXS.BOF != true && recXS.EOF != true)
				{
					recXS.MoveFirst();
					while (recXS.EOF != true)
					{
						river = Convert.ToString(recXS.Fields["river"].Value);
						reach = Convert.ToString(recXS.Fields["reach"].Value);
						rs = Convert.ToSingle(recXS.Fields["rs"].Value);
						bankStaL = Convert.ToSingle(recXS.Fields["bankstal"].Value);
						bankStaR = Convert.ToSingle(recXS.Fields["bankstar"].Value);
						strSQL =
							$"Select station,elevation From GR Where [river]='{sqlText(river)}' AND [reach]='{sqlText(reach)}' " +
							$"AND [rs]={rs} ORDER BY [station]";
						recGR.Open(strSQL, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
						// The per-section markers are reset only when the section has ground
						// points.
						if (recGR.BOF != true && recGR.EOF != true)
						{
							stationL = -9999;
							stationLL = -9999;
							stationRR = -9999;
							stationR = -9999;
							slopeL1 = -9999;
							slopeR1 = -9999;
							slopeR2 = -9999;
							elevationSta = -9999;
							elevationStaR = -9999;
							intCount = 0;
							recGR.MoveFirst();
							while (recGR.EOF != true)
							{
								currentStation = Convert.ToSingle(recGR.Fields["station"].Value);
								currentElevation = Convert.ToSingle(recGR.Fields["elevation"].Value);
								// GR points arrive in station order, so this keeps the last point
								// left of the left bank (stationL), the elevation exactly at the
								// bank (elevationSta) and, through intCount, the first point right
								// of the bank (stationLL).
								if (currentStation < bankStaL)
								{
									stationL = currentStation;
									elevationL = currentElevation;
								}
								else if (currentStation == bankStaL)
								{
									elevationSta = currentElevation;
								}
								else if (currentStation > bankStaL)
								{
									intCount += 1;
									if (intCount == 1)
									{
										stationLL = currentStation;
										elevationLL = currentElevation;
									}
								}

								// The same scan for the right bank keeps the last point left of it
								// (stationRR), the elevation exactly at it (elevationStaR) and,
								// through the -9999 test, only the first point right of it
								// (stationR).
								if (currentStation < bankStaR)
								{
									stationRR = currentStation;
									elevationRR = currentElevation;
								}
								else if (currentStation == bankStaR)
								{
									elevationStaR = currentElevation;
								}
								else if (currentStation > bankStaR && stationR == -9999)
								{
									stationR = currentStation;
									elevationR = currentElevation;
								}

								recGR.MoveNext();
							}
						}

						recGR.Close();
						// Slopes are computed only if a ground point lies exactly at each bank
						// station, compared as floats for equality, and there are points on both
						// sides of each bank.
						if (stationL != -9999 && stationLL != -9999 && stationRR != -9999 && stationR != -9999 &&
							elevationSta != -9999 && elevationStaR != -9999)
						{
							// Each slope is an absolute rise over a positive run, because the
							// neighbours are strictly left or right of the bank. With the left
							// bank at 50 and points (40,105), (50,100) and (60,90), slopeL1 = 5/10
							// = 0.5 and slopeL2 = 10/10 = 1.0.
							slopeL1 = Math.Abs(elevationL - elevationSta) / (bankStaL - stationL);
							float slopeL2 = Math.Abs(elevationLL - elevationSta) / (stationLL - bankStaL);
							slopeR1 = Math.Abs(elevationRR - elevationStaR) / (bankStaR - stationRR);
							slopeR2 = Math.Abs(elevationR - elevationStaR) / (stationR - bankStaR);
							// Left bank: 1 when the slope on the right of the bank (slopeL2) is at
							// least the slope on its left (slopeL1), otherwise 2. The example
							// above gives 1.
							if (slopeL2 >= slopeL1)
							{
								recXS.Fields["slopeL"].Value = 1;
								recXS.UpdateBatch(AffectEnum.adAffectCurrent);
							}
							else
							{
								recXS.Fields["slopeL"].Value = 2;
								recXS.UpdateBatch(AffectEnum.adAffectCurrent);
							}

							// Right bank: 1 when the slope right of the bank (slopeR2) is at least
							// the slope left of it (slopeR1), otherwise 2.
							if (slopeR2 >= slopeR1)
							{
								recXS.Fields["slopeR"].Value = 1;
								recXS.UpdateBatch(AffectEnum.adAffectCurrent);
							}
							else
							{
								recXS.Fields["slopeR"].Value = 2;
								recXS.UpdateBatch(AffectEnum.adAffectCurrent);
							}
						}
						else
						{
							// A 0 in both fields marks a section whose bank neighbourhood could
							// not be measured.
							recXS.Fields["slopeL"].Value = 0;
							recXS.Fields["slopeR"].Value = 0;
							recXS.UpdateBatch(AffectEnum.adAffectCurrent);
						}

						recXS.MoveNext();
					}
				}

				recXS.Close();
				return true;
			}
			catch (Exception ex)
			{
				Program.writeToErrorLog(ex.Message, ex.StackTrace, "computeBankStaSlope()");
				return false;
			}
		}
	}
}
