/*
 * Post-processes the extracted tables over an open ADODB connection through a fixed series of SQL
 * updates and recordset walks. finalUpdate computes abutment-based station values for bridge,
 * culvert and inline weir rows. It then tags profiles with a frequency and order, copies
 * HecrasOutput water surfaces into boundaryCondition, and fills xs secno slots from tmp. It also
 * takes bank elevations from gr ground points into hecrasOutput and writes ineffective-area
 * counts, stations and ground elevations into xs. updateBankStation copies bank stations into
 * structure rows of CS from the neighbouring row. Both methods report failure by logging the
 * exception and returning false rather than throwing.
 */
using System;
using System.Collections;
using ADODB;
using System.Reflection;
using System.Windows.Forms;


namespace checkras
{
	internal static partial class ExtractData
	{
		/// <summary>
		/// Runs each pass in sequence and returns true only if all of them finish. The first
		/// exception in any pass skips all later passes, is logged, and gives false. It reads the
		/// shared multipleProfileList and relies on getGrElevForIneff and Point3 for the last pass.
		/// </summary>
		private static bool finalUpdate(Connection mCon)
		{
			try
			{
				object recAffected;

				Recordset rs = new ADODB.Recordset();
				Recordset rs1 = new ADODB.Recordset();
				Recordset rs2 = new ADODB.Recordset();
				Recordset rs3 = new ADODB.Recordset();
				Recordset rsgr = new ADODB.Recordset();
				Recordset rsineff = new ADODB.Recordset();
				Recordset rsCenterSta = new ADODB.Recordset();

				string strSQL="";
				string currentProfile="";

				string currentProfileTitle="";
				System.Int16 currentProfileOrderNum=0;

				string riv="";
				string reach="";
				string struc="";

				// -9999 serves throughout as the marker for "no value found". Where a lookup
				// misses, it is written into the tables unchanged.
				float rs1Val = -9999;
				float rs2Val = -9999;
				float rs3Val = -9999;
				float rs4Val = -9999;
				float rsVal = -9999;
				System.Int16 oddeven=0;

				float robElev = -9999;

				float tempEleval = -9999;

				float ls=-9999;
				float rsSta=-9999;
				
				float leftStaInEff =-9999;
				float rightStaInEff = -9999;
				float leftElevInEff =-9999;
				float rightElevInEff = -9999;
				
				System.Int16 leftStaInEffNum=0;
				System.Int16 rightStaInEffNum=0;
				//bank edit left bank

				strSQL = "Update struc Set LIfStaCompU=(LAbutStU - mxLoCdU + MinChElv3) Where struc='Bridge' And LAbutStU >= 0 And mxLoCdU >= 0 And MinChElv3 >= 0";
				// Bridge upstream left: abutment station minus mxLoCdU plus MinChElv3, e.g. 100 -
				// 12 + 5 = 93. Rows where any input is negative, including -9999, are left
				// untouched by the >= 0 filter.
				mCon.Execute(strSQL,out recAffected,0) ;

				//bank edit right bank
				strSQL = "Update struc Set RIfStaCompU=(RAbutStU + mxLoCdU - MinChElv3) Where struc='Bridge' And RAbutStU >= 0 And mxLoCdU >= 0 And MinChElv3 >= 0";
				// Mirror of the left side: the right abutment plus mxLoCdU minus MinChElv3, e.g.
				// 250 + 12 - 5 = 257.
				mCon.Execute(strSQL,out recAffected,0) ;
					
				//bank edit left bank
				strSQL = "Update struc Set LIfStaCompD=(LAbutStD - mxLoCdD + MinChElv2) Where struc='Bridge' And LAbutStD >= 0 And mxLoCdD >= 0 And MinChElv2 >= 0";
				// Downstream values use the D columns paired with MinChElv2 instead of MinChElv3.
				mCon.Execute(strSQL,out recAffected,0) ;

				//bank edit right bank
				strSQL = "Update struc Set RIfStaCompD=(RAbutStD + mxLoCdD - MinChElv2) Where struc='Bridge' And RAbutStD >= 0 And mxLoCdD >= 0 And MinChElv2 >= 0";
				mCon.Execute(strSQL,out recAffected,0) ;

				//for culvert juse use Rise to calculate IfStaComp
				//bank edit left bank

				strSQL = "Update struc Set LIfStaCompU=(LAbutStU - rise) Where struc='Culvert' And LAbutStU >= 0 And rise >= 0";
				// Culverts offset the abutment by rise alone, e.g. LAbutStU 100 with rise 6 gives
				// 94 on the left and RAbutStU 250 gives 256 on the right.
				mCon.Execute(strSQL,out recAffected,0) ;

				//bank edit right bank
				strSQL = "Update struc Set RIfStaCompU=(RAbutStU + rise) Where struc='Culvert' And RAbutStU >= 0 And rise >= 0";
				mCon.Execute(strSQL,out recAffected,0) ;
					
				//bank edit left bank
				strSQL = "Update struc Set LIfStaCompD=(LAbutStD - rise) Where struc='Culvert' And LAbutStD >= 0 And rise >= 0";
				mCon.Execute(strSQL,out recAffected,0) ;

				//bank edit right bank
				strSQL = "Update struc Set RIfStaCompD=(RAbutStD + rise) Where struc='Culvert' And RAbutStD >= 0 And rise >= 0";
				mCon.Execute(strSQL,out recAffected,0) ;

				//for inline weir 
				//bank edit left bank
				strSQL = "Update struc Set LIfStaCompU=(LAbutStU - openHeightMin) Where struc='InlineWeir' And LAbutStU >= 0 And openHeightMin >= 0";
				// Inline weirs subtract openHeightMin on the left but add openHeightMax on the
				// right.
				mCon.Execute(strSQL,out recAffected,0) ;

				//bank edit right bank
				strSQL = "Update struc Set RIfStaCompU=(RAbutStU + openHeightMax) Where struc='InlineWeir' And RAbutStU >= 0 And openHeightMax >= 0";

				mCon.Execute(strSQL,out recAffected,0) ;

				//bank edit left bank

				strSQL = "Update struc Set LIfStaCompD=(LAbutStD - openHeightMin) Where struc='InlineWeir' And LAbutStD >= 0 And openHeightMin >= 0";
				mCon.Execute(strSQL,out recAffected,0) ;

				//bank edit right bank

				strSQL = "Update struc Set RIfStaCompD=(RAbutStD + openHeightMax) Where struc='InlineWeir' And RAbutStD >= 0 And openHeightMax >= 0";
				mCon.Execute(strSQL,out recAffected,0) ;


				//update frequency

				if (multipleProfileList.Count > 0)
				{
					// Each item's text must be "profile;title". An item without a ';' makes
					// split[1] throw, which ends the whole method with false.
					foreach(object item in multipleProfileList)
					{
                        string[] split = item.ToString().Split(';');
						currentProfile= split[0].Replace("'", "''");
						currentProfileTitle = split[1].Replace("'", "''");

						// Maps the title to an order number from 0 to 6. An unknown title hits the
						// default and keeps the order number from the previous item, or 0 for the
						// first item.
						switch (currentProfileTitle)
						{
							case "Floodway": 
								currentProfileOrderNum =6;
								
								break;
							case "50%-annual-chance": 
								currentProfileOrderNum =5;
								break;
							case "10%-annual-chance": 
								currentProfileOrderNum =4;
								break;
							case "4%-annual-chance": 
								currentProfileOrderNum =3;
								break;
							case "2%-annual-chance": 
								currentProfileOrderNum =2;
								break;
							case "1%-annual-chance": 
								currentProfileOrderNum =1;
								break;
							case "0.2%-annual-chance": 
								currentProfileOrderNum =0;
								break;

							default : break;
						}

						// Quotes are doubled in both parts so they survive inside the SQL
						// literals. The same frequency tag is written to boundaryCondition, struc
						// and xs for that profile.
						strSQL = "Update boundaryCondition Set frequency='" + currentProfileTitle + "',frequencyOrder=" + currentProfileOrderNum + " Where profile='" + currentProfile + "'";
						mCon.Execute(strSQL,out recAffected,0) ;

						strSQL="Update struc Set frequency='" + currentProfileTitle + "',frequencyOrder=" + currentProfileOrderNum + " Where profile='" + currentProfile + "'";
						mCon.Execute(strSQL,out recAffected,0) ;

						strSQL="Update xs Set frequency='" + currentProfileTitle + "',frequencyOrder=" + currentProfileOrderNum + " Where profile='" + currentProfile + "'";
						mCon.Execute(strSQL,out recAffected,0) ;

					}
				}

				//
				// update critical water surface elevation and water surface elevation
				//

				strSQL = "Select * From boundaryCondition";
				// Keyset cursor with batch-optimistic locking, so field edits reach the table only
				// through UpdateBatch.
				rs.Open(strSQL, mCon, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockBatchOptimistic,0);

				if (! rs.EOF && ! rs.BOF)
				{
					rs.MoveFirst();

					while(! rs.EOF)
					{
						// Matches HecrasOutput on river, reach, station and profile. rs is
						// inserted unquoted as a number.
						strSQL = "Select * From HecrasOutput where river ='" + System.Convert.ToString(rs.Fields["river"].Value).Replace("'", "''") + 
							"' And reach='" + System.Convert.ToString(rs.Fields["reach"].Value).Replace("'", "''") + 
							"' And rs=" + rs.Fields["rs"].Value +
							" And Profile='" + System.Convert.ToString(rs.Fields["profile"].Value).Replace("'", "''") +"'";

						rs1.Open(strSQL, mCon, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockBatchOptimistic,0);

						if (! rs1.EOF && !rs1.BOF)
						{   
							rs1.MoveFirst();
							// Only the first matching output row is used. Rows with no match keep
							// their existing critWs and wsElev.
							rs.Fields["critWs"].Value = rs1.Fields["Crit_WS"].Value;
							rs.Fields["wsElev"].Value = rs1.Fields["WS_Elev"].Value;
							rs.UpdateBatch(AffectEnum.adAffectCurrent);
						}
						rs1.Close();
						rs.MoveNext();
					}
				}
				rs.Close();

				// 
				//update for XS secno
				//
				strSQL = "Select * From tmp Where [struc] Is not Null Order By oddeven";
				// Walks only the structure rows of tmp. Each one drives a lookup of its
				// surrounding numbered sections.
				rs2.Open(strSQL,  mCon, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockBatchOptimistic,0);
			

				if(! rs2.BOF && ! rs2.EOF)
				{
					rs2.MoveFirst();
					while(! rs2.EOF)
					{

						riv=System.Convert.ToString(rs2.Fields["river"].Value).Replace("'", "''");
						reach = System.Convert.ToString(rs2.Fields["reach"].Value).Replace("'", "''");
						rsVal = System.Convert.ToSingle(rs2.Fields["rs"].Value);
						struc = System.Convert.ToString(rs2.Fields["struc"].Value);
						// Only the parity of oddeven is kept, e.g. 7 becomes 1. Even rows use the
						// secnostruc2/secno_2 columns and odd rows use secnostruc1/secno_1.
						oddeven =(System.Int16) (System.Convert.ToInt32(rs2.Fields["oddeven"].Value) % 2);
						// Reset per structure so that any slot not found below is written as -9999
						// instead of carrying over from the previous structure.
						rs3Val = -9999;
						rs2Val = -9999;
						rs1Val = -9999;
						rs4Val = -9999;

						if(oddeven==0)
						{
							// Non-structure rows of the same river and reach linked to this
							// structure's station, limited to slots 1 to 4.
							strSQL="Select * from tmp Where [river]='" + riv + "' AND [reach]='" + reach + "' AND [secnostruc2]=" + rsVal + " AND ([secno_2] = 3 OR [secno_2] = 2 OR [secno_2] = 4 OR [secno_2] = 1) AND [STRUC] Is Null";
						}
						else
						{
							strSQL ="Select * from tmp Where [river]='" + riv + "' AND [reach]='" + reach + "' AND [secnostruc1]=" + rsVal + " AND ([secno_1] = 3 OR [secno_1] = 2 OR [secno_1] = 1 OR [secno_1] = 4) AND [STRUC] Is Null";
						}

						rs.Open(strSQL, mCon, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockBatchOptimistic,0);
						if(! rs.BOF && ! rs.EOF)
						{
							rs.MoveFirst();
							while(! rs.EOF)
							{
								if(oddeven==0)
								{
									// Each row's slot number picks which variable receives its
									// station. If two rows share a slot, the later one read wins.
									if  (System.Convert.ToInt32(rs.Fields["secno_2"].Value) == 4)
									{
										rs4Val = System.Convert.ToSingle(rs.Fields["rs"].Value);
									}
									else if (System.Convert.ToInt32(rs.Fields["secno_2"].Value) == 3)
									{
										rs3Val = System.Convert.ToSingle(rs.Fields["rs"].Value);
									}
									else if (System.Convert.ToInt32(rs.Fields["secno_2"].Value) == 2)
									{
										rs2Val = System.Convert.ToSingle(rs.Fields["rs"].Value);
									}
									else if (System.Convert.ToInt32(rs.Fields["secno_2"].Value) == 1)
									{
										rs1Val = System.Convert.ToSingle(rs.Fields["rs"].Value);
									}
								}
								else
								{
									if	(System.Convert.ToInt32(rs.Fields["secno_1"].Value) == 4)
									{
										rs4Val = System.Convert.ToSingle(rs.Fields["rs"].Value);
									}
									else	if	(System.Convert.ToInt32(rs.Fields["secno_1"].Value) == 3)
									{
										rs3Val = System.Convert.ToSingle(rs.Fields["rs"].Value);
									}
									else	if	(System.Convert.ToInt32(rs.Fields["secno_1"].Value) == 2)
									{
										rs2Val = System.Convert.ToSingle(rs.Fields["rs"].Value);
									}
									else	if	(System.Convert.ToInt32(rs.Fields["secno_1"].Value) == 1)
									{
										rs1Val = System.Convert.ToSingle(rs.Fields["rs"].Value);
									}
								}
								rs.MoveNext();
							}
						}
						rs.Close();
						// Writes all four slots to the xs row at the structure's own station.
						strSQL="Update xs set secno2=" + rs2Val + ",secno3=" + rs3Val + ",secno4=" + rs4Val + ",secno1=" + rs1Val + " Where river='" + riv + "' AND reach='" + reach+ "' AND rs=" + rsVal;
						mCon.Execute(strSQL,out recAffected,0) ;

						rs2.MoveNext();
					}
				}	

				rs2.Close();


				//update Low Bank Elevation and High Bank Elevation in HecrasOutputTable

				strSQL="Select * From cs";
				// Second pass: for each CS section, look up ground elevations at its left and
				// right bank stations.
				rs3.Open(strSQL, mCon, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockBatchOptimistic,0);
	
				if( ! rs3.BOF && ! rs3.EOF)
				{
					rs3.MoveFirst();
					while(! rs3.EOF)
					{
						// These direct casts require string and single-precision column types. Any
						// other type throws, and the method returns false.
						riv =((string) rs3.Fields["river"].Value).Replace("'", "''");
						reach = ((string) rs3.Fields["reach"].Value).Replace("'", "''");
						rsVal = (float) rs3.Fields["rs"].Value;
						ls =(float) rs3.Fields["bankStal"].Value;
						rsSta = (float) rs3.Fields["bankStaR"].Value;
						// A null struc becomes "", which selects the query variants that have no
						// struc filter.
						if(rs3.Fields["struc"].Value != System.DBNull.Value)
						{
							struc =((string) rs3.Fields["struc"].Value).Replace("'", "''");
						}
						else
						{
							struc ="";
						}

						// Reset so a missed lookup writes -9999 rather than the previous section's
						// elevation.
						tempEleval =-9999;
						robElev=-9999;

						if(struc =="")
						{
							// Requires a gr point at exactly the bank station. Any other station
							// leaves the elevation at -9999.
							strSQL="Select * From gr Where river='" + riv + "' And reach='" + reach + "' And rs=" + rsVal + " And Station=" + ls;
						}
						else
						{
							strSQL="Select * From gr Where river='" + riv + "' And reach='" + reach + "' And rs=" + rsVal + " And struc='" + struc + "' And Station=" + ls;
						}

						rsgr.Open(strSQL, mCon, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockBatchOptimistic,0);
						if(! rsgr.BOF && ! rsgr.EOF)
						{
							rsgr.MoveFirst();
							tempEleval = (float) rsgr.Fields["elevation"].Value;
			
						}
						rsgr.Close();


						if(struc =="")
						{
							strSQL="Select * From gr Where river='" + riv + "' And reach='" + reach + "' And rs=" + rsVal + " And Station=" + rsSta;
						}
						else
						{
							strSQL="Select * From gr Where river='" + riv + "' And reach='" + reach + "' And rs=" + rsVal + " And struc='" + struc + "' And Station=" + rsSta;
						}

						rsgr.Open(strSQL, mCon, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockBatchOptimistic,0);
						if(! rsgr.BOF && ! rsgr.EOF)
						{
							rsgr.MoveFirst();
							robElev = (float) rsgr.Fields["elevation"].Value;
			
						}
						rsgr.Close();



						if(struc =="")
						{
							// Without a struc filter, every hecrasOutput row at this river, reach
							// and station receives the values.
							strSQL="Update hecrasOutput Set lob_elev=" + tempEleval + ",rob_elev=" + robElev + " Where river='" + riv + "' And reach='" + reach + "' And rs=" + rsVal;
						}
						else
						{
							strSQL="Update hecrasOutput Set lob_elev=" + tempEleval + ",rob_elev=" + robElev + " Where river='"+ riv +  "' And reach='" + reach + "' And rs=" + rsVal + " And struc='" + struc + "'";
						}
						mCon.Execute(strSQL,out recAffected,0) ;

						rs3.MoveNext();
					}
				}
				rs3.Close();

				//
				//update ineff number for Left and Right,ineff sta for Right and Left
				//

				leftStaInEff=-9999f;
				rightStaInEff=-9999f;
				leftElevInEff=-9999f;
				rightElevInEff = -9999f;

				leftStaInEffNum=0;
				rightStaInEffNum=0;

				ls=-9999f;
				rsSta=-9999f;
				

				// Third pass: one iteration per distinct section that has ineffective-area rows.
				strSQL = "Select distinct river,reach,rs,struc From ineff";
				rs3.Open(strSQL,  mCon, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockBatchOptimistic,0);
			

				if(! rs3.BOF && ! rs3.EOF)
				{
					rs3.MoveFirst();
					while(! rs3.EOF)
					{
						riv=((string) rs3.Fields["river"].Value).Replace("'", "''");
						reach = ((string) rs3.Fields["reach"].Value).Replace("'", "''");
						rsVal = (float) rs3.Fields["rs"].Value;
						if(rs3.Fields["struc"].Value != System.DBNull.Value)
						{
							struc =((string) rs3.Fields["struc"].Value).Replace("'", "''");
						}
						else
						{
							struc ="";
						}

						tempEleval = -9999;

						rs1Val = -9999;
						rs2Val = -9999;

						// All per-section results are reset here so nothing leaks from the
						// previous section.
						leftStaInEff=-9999;
						rightStaInEff=-9999;
						leftElevInEff=-9999;
						rightElevInEff = -9999;
				
						leftStaInEffNum=0;
						rightStaInEffNum=0;

						if(struc =="")
						{
							strSQL="Select * From hecrasoutput Where river='" + riv + "' And reach='" + reach + "' And rs=" + rsVal;
						}
						else
						{
							strSQL="Select * From hecrasoutput Where river='" + riv + "' And reach='" + reach + "' And struc='" + struc + "' And rs=" + rsVal;
						}

						rs.Open(strSQL, mCon, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockBatchOptimistic,0);
						if(! rs.BOF && ! rs.EOF)
						{
							rs.MoveFirst();
							// The output center station divides the ineffective areas into left
							// and right sides. It stays -9999 if no output row exists.
							tempEleval = (float) rs.Fields["Center_Station"].Value;
							
						}
						rs.Close(); 

						//
						//left bank checking station
						//
				
						if(struc =="")
						{
							// Left side: right-edge stations at or below the center, in ascending
							// order. For a center of 500 and staR values 100, 300 and 600, the
							// count is 2 and the nearest station is 300.
							strSQL = "Select elevation, staR as station From ineff Where river='" + riv + "' And reach='" + reach + "' And rs=" + rsVal + " And staR <> -9999 And staR <=" + tempEleval + " Order By StaR";
						}
						else
						{
							strSQL = "Select elevation, staR as station From ineff Where river='" + riv + "' And reach='" + reach + "' And struc='" + struc + "' And rs=" + rsVal + " And staR <> -9999 And staR <=" + tempEleval + " Order By StaR";
						}
						rsCenterSta.Open(strSQL, mCon, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockBatchOptimistic,0);

						if(!rsCenterSta.BOF && ! rsCenterSta.EOF)
						{
							rsCenterSta.MoveFirst();
							while(! rsCenterSta.EOF)
							{
								leftStaInEffNum = (System.Int16) (leftStaInEffNum + 1);
								rsCenterSta.MoveNext();
							}
							// The last row in ascending order is the left area closest to the
							// center, so its station and elevation are kept.
							rsCenterSta.MoveLast();
							if(rsCenterSta.Fields["station"].Value != System.DBNull.Value)
							{
								leftStaInEff = (float) rsCenterSta.Fields["station"].Value;
							}
							if(rsCenterSta.Fields["elevation"].Value != System.DBNull.Value)
							{
								leftElevInEff = (float) rsCenterSta.Fields["elevation"].Value;
							}
						}

						rsCenterSta.Close();

						//
						//right bank checking station
						//

						if(struc =="")
						{
							strSQL = "Select  elevation, staL as station From ineff Where river='" + riv + "' And reach='" + reach + "' And rs=" + rsVal + " And staL <> -9999 And staL >=" + tempEleval + " Order By staL" ;
						}
						else
						{
							strSQL = "Select  elevation, staL as station From ineff Where river='" + riv + "' And reach='" + reach + "' And struc='" + struc + "' And rs=" + rsVal + " And staL <> -9999 And staL >=" + tempEleval + " Order By staL" ;
						}

						rsCenterSta.Open(strSQL, mCon, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockBatchOptimistic,0);

						if(!rsCenterSta.BOF && ! rsCenterSta.EOF)
						{
							// In ascending staL order the first row is the right area closest to
							// the center. The loop after it only counts the rows.
							rsCenterSta.MoveFirst();
							if(rsCenterSta.Fields["station"].Value != System.DBNull.Value)
							{
								rightStaInEff = System.Convert.ToSingle(rsCenterSta.Fields["station"].Value);
							}
							if(rsCenterSta.Fields["elevation"].Value != System.DBNull.Value)
							{
								rightElevInEff = System.Convert.ToSingle(rsCenterSta.Fields["elevation"].Value);
							}
							while(! rsCenterSta.EOF)
							{
								rightStaInEffNum = (System.Int16) (rightStaInEffNum + 1);
								rsCenterSta.MoveNext();
							}
							
						}

						rsCenterSta.Close();

						// Collects the section's ground profile as points, with x as station, High
						// as elevation and Low set to -9999.
						ArrayList grPoints = new ArrayList();

						if(struc =="")
						{
							strSQL="Select * From gr Where river='"+ riv + "' And reach='" + reach + "' And rs=" + rsVal;
						}
						else
						{
							strSQL="Select * From gr Where river='"+ riv + "' And reach='" + reach + "' And rs=" + rsVal + " And struc='" + struc + "'";
						}


						rsgr.Open(strSQL, mCon, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockBatchOptimistic,0);
						if(! rsgr.BOF && ! rsgr.EOF)
						{
							rsgr.MoveFirst();
							while(! rsgr.EOF)
							{
								ls = (float) rsgr.Fields["station"].Value;
								rsSta = (float) rsgr.Fields["elevation"].Value;
								Point3 point =new Point3();
								point.x = ls;
								point.High = rsSta;
								point.Low = -9999;
								grPoints.Add(point);
								rsgr.MoveNext();
							}
						}
						rsgr.Close();

						if(grPoints.Count > 0)
						{
							// The result is split on '|'. The first two parts are read as the left
							// and right ground elevations at the chosen ineffective stations.
							string[] s1=getGrElevForIneff(grPoints, leftStaInEff, rightStaInEff).Split(new char[]{'|'});

							rs1Val = System.Convert.ToSingle(s1[0]);
							rs2Val = System.Convert.ToSingle(s1[1]);

							if(struc =="")
							{
								// xs is updated only when ground points exist, so sections without
								// gr rows keep their earlier ineffective values.
								strSQL="Update xs Set ineffNumLeft=" + leftStaInEffNum + ",ineffNumRight=" + rightStaInEffNum + ",ineffstal=" + leftStaInEff + ",inEffElvL=" + leftElevInEff + ",ineffstar=" + rightStaInEff + ",ineffElvR=" + rightElevInEff + ",ineffgrelevL=" + rs1Val + ",ineffgrelevR=" + rs2Val + " Where river='" + riv + "' And reach='" + reach + "' And rs=" + rsVal;
							}
							else
							{
								strSQL="Update xs Set ineffNumLeft=" + leftStaInEffNum + ",ineffNumRight=" + rightStaInEffNum + ",ineffstal=" + leftStaInEff + ",inEffElvL=" + leftElevInEff + ",ineffstar=" + rightStaInEff + ",ineffElvR=" + rightElevInEff + ",ineffgrelevL=" + rs1Val + ",ineffgrelevR=" + rs2Val + " Where river='"+ riv +  "' And reach='" + reach + "' And rs=" + rsVal + " And struc='" + struc + "'";			
							}
						
							mCon.Execute(strSQL,out recAffected,0) ;

						}

						rs3.MoveNext();
					}
				}
				rs3.Close();


				// Drops the recordset references once all passes have closed them.
				rs3=null;
				rsgr=null;
				rs1=null;
				rs2=null;
				rs=null;
				rs3=null;
				rsCenterSta=null;

				return true;
			}
			catch(Exception ex)
			{
				// Logs the message and stack trace under this method's name, and the caller sees
				// only false.
				Program.writeToErrorLog(ex.Message,ex.StackTrace, "finalUpdate()");
				return false;
			}
		}


		/// <summary>
		/// Walks CS in table order and fills bank stations of structure rows marked UP or DN from
		/// the row before or after. It returns false after logging on any exception.
		/// </summary>
		private static bool updateBankStation(Connection mCon)
		{
			try
			{

				Recordset rs = new ADODB.Recordset();
			
				float bankStaL=-9999f;
				float bankStaR=-9999f;
		
			
				// Keyset cursor, so MovePrevious and MoveNext step across neighbouring rows. If CS
				// is empty, MoveFirst raises an error and the method returns false.
				rs.Open("Select * From CS", mCon, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockBatchOptimistic,0);

				rs.MoveFirst();
				while(!rs.EOF)
				{
					if(rs.Fields["struc"].Value!=System.DBNull.Value)
					{
						string myStruc=System.Convert.ToString(rs.Fields["struc"].Value);
					
						// The match is case-sensitive. A struc containing both "UP" and "DN" runs
						// both blocks in turn.
						if (myStruc.IndexOf("UP") != -1)
						{
						
							bankStaL = -9999;
							bankStaR =-9999;

							if(!rs.BOF)
							{
								// Reads the preceding row. Null bank stations there stay -9999 and
								// are still written below.
								rs.MovePrevious();
						
								if(rs.Fields["bankstaL"].Value != System.DBNull.Value)
								{
									bankStaL=System.Convert.ToSingle(rs.Fields["bankstaL"].Value);
								}

								if(rs.Fields["bankstaR"].Value != System.DBNull.Value)
								{
									bankStaR = System.Convert.ToSingle(rs.Fields["bankstaR"].Value);
								}

								//move record to the current record
								rs.MoveNext();

								// Returning to the structure row before assigning ensures the
								// values land on it. UpdateBatch then writes only that row.
								rs.Fields["bankStaL"].Value = bankStaL;
								rs.Fields["bankStaR"].Value = bankStaR;

								rs.UpdateBatch(AffectEnum.adAffectCurrent);
				
							}
						
						}

						// DN rows take their bank stations from the following row instead.
						if (myStruc.IndexOf("DN") != -1)
						{
							bankStaL = -9999;
							bankStaR =-9999;

							if(!rs.EOF)
							{
								// Steps to the next row, reads it, then steps back, so the cursor
								// is on the structure row again before the write.
								rs.MoveNext();

								if(rs.Fields["bankstaL"].Value != System.DBNull.Value)
								{
									bankStaL=System.Convert.ToSingle(rs.Fields["bankstaL"].Value);
								}
								if(rs.Fields["bankstaR"].Value != System.DBNull.Value)
								{
									bankStaR = System.Convert.ToSingle(rs.Fields["bankstaR"].Value);
								}

								//move record to the current record
								rs.MovePrevious();

								rs.Fields["bankStaL"].Value = bankStaL;
								rs.Fields["bankStaR"].Value = bankStaR;
								rs.UpdateBatch(AffectEnum.adAffectCurrent);
				
							}
						}
					}

					// After either branch the cursor is back on the current row, so this advances
					// exactly one row.
					rs.MoveNext();
				}

				rs.Close();

				return true;
			}
			catch(Exception ex)
			{
				Program.writeToErrorLog(ex.Message,ex.StackTrace, "updateBankStation()");
				return false;
			}
		}

	}
}
