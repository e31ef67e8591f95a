using System.Collections;
using System;
using ADODB;

namespace checkras
{
	internal static partial class ExtractData
	{


        /// <summary>
        /// Compute the ineffective flow extents for multiple structures from the sections upstream and downstream of each structure
        /// </summary>
        /// <param name="mCon">Open database connection</param>
        /// <returns>True on success, false when an error was logged</returns>
        private static bool computeIneffForMultipleStruc(ADODB.Connection mCon)
        {
            try
            {
                ADODB.Recordset rs = new ADODB.Recordset(), rs1 = new ADODB.Recordset(), rs2 = new ADODB.Recordset(), rs3 = new ADODB.Recordset();
                string sSQL = "", river = "", reach = "";
                float rsValue = (float)-9999;
                int oddeven;
                float _culvert_group = (float)-9999, _bridge_group = (float)-9999;
                float rsUp = (float)-9999, rsDn = (float)-9999, staLLeftBank = (float)-9999, staRRightBank = (float)-9999;
                float stepDistance = (float)-9999;
                ArrayList inEffStraLArray_Up = new ArrayList();
                ArrayList inEffStraLArray_Dn = new ArrayList();
                Point2 p2 = new Point2();

                sSQL = "Select * From tmp Where [struc] Is not Null Order By oddeven";
                rs.Open(sSQL, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                if (!rs.BOF && !rs.EOF)
                {
                    rs.MoveFirst();
                    while (!rs.EOF)
                    {
                        river = Convert.ToString(rs.Fields["river"].Value).Replace("'", "''");
                        reach = Convert.ToString(rs.Fields["reach"].Value).Replace("'", "''");
                        rsValue = Convert.ToSingle(rs.Fields["rs"].Value);
                        string _struc = Convert.ToString(rs.Fields["struc"].Value);
                        oddeven = Convert.ToInt32(rs.Fields["oddeven"].Value) % 2;

                        if (!(rs.Fields["bridge_group"].Value == System.DBNull.Value)) _bridge_group = (short)rs.Fields["bridge_group"].Value;
                        if (!(rs.Fields["culvert_group"].Value == System.DBNull.Value)) _culvert_group = (short)rs.Fields["culvert_group"].Value;

                        rsUp = (float)-9999;
                        rsDn = (float)-9999;
                        if (oddeven == 0)
                        {
                            sSQL = "Select * from tmp Where [river]='" + river + "' AND [reach]='" + reach + "' AND [secnostruc2]=" + rsValue + " AND ([secno_2] = 3 OR [secno_2] = 2) AND [STRUC] Is Null";
                        }
                        else
                        {
                            sSQL = "Select * from tmp Where [river]='" + river + "' AND [reach]='" + reach + "' AND [secnostruc1]=" + rsValue + " AND ([secno_1] = 3 OR [secno_1] = 2) AND [STRUC] Is Null";
                        }
                        rs1.Open(sSQL, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);

                        if (!rs1.BOF && !rs1.EOF)
                        {
                            rs1.MoveFirst();
                            while (!rs1.EOF)
                            {
                                if (oddeven == 0)
                                {
                                    if (Convert.ToInt32(rs1.Fields["secno_2"].Value) == 3)
                                    {
                                        rsUp = Convert.ToSingle(rs1.Fields["rs"].Value);
                                    }
                                    else if (Convert.ToInt32(rs1.Fields["secno_2"].Value) == 2)
                                    {
                                        rsDn = Convert.ToSingle(rs1.Fields["rs"].Value);
                                    }
                                }
                                else
                                {
                                    if (Convert.ToInt32(rs1.Fields["secno_1"].Value) == 3)
                                    {
                                        rsUp = Convert.ToSingle(rs1.Fields["rs"].Value);
                                    }
                                    else if (Convert.ToInt32(rs1.Fields["secno_1"].Value) == 2)
                                    {
                                        rsDn = Convert.ToSingle(rs1.Fields["rs"].Value);
                                    }
                                }

                                rs1.MoveNext();
                            }
                        }
                        rs1.Close();

                        inEffStraLArray_Up = new ArrayList();
                        inEffStraLArray_Dn = new ArrayList();
                        sSQL = "Select * From inEff Where river='" + river + "' And Reach='" + reach + "' And rs=" + rsUp;
                        rs2.Open(sSQL, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                        if (!rs2.BOF && !rs2.EOF)
                        {
                            rs2.MoveFirst();
                            while (!rs2.EOF)
                            {
                                staLLeftBank = Convert.ToSingle(rs2.Fields["staL"].Value);
                                staRRightBank = Convert.ToSingle(rs2.Fields["staR"].Value);
                                p2 = new Point2();
                                p2.x = staLLeftBank;
                                p2.y = staRRightBank;

                                inEffStraLArray_Up.Add(p2);
                                rs2.MoveNext();
                            }
                        }
                        rs2.Close();
            
                        sSQL = "Select * From inEff Where river='" + river + "' And Reach='" + reach + "' And rs=" + rsDn;
                        rs2.Open(sSQL, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                        if (!rs2.BOF && !rs2.EOF)
                        {
                            rs2.MoveFirst();
                            while (!rs2.EOF)
                            {
                                staLLeftBank = Convert.ToSingle(rs2.Fields["staL"].Value);
                                staRRightBank = Convert.ToSingle(rs2.Fields["staR"].Value);
                                p2 = new Point2();
                                p2.x = staLLeftBank;
                                p2.y = staRRightBank;

                                inEffStraLArray_Dn.Add(p2);
                                rs2.MoveNext();
                            }
                        }
                        rs2.Close();

                        if (inEffStraLArray_Up.Count > 0 || inEffStraLArray_Dn.Count > 0)
                        {
                            sSQL = "Select * From multipleStruc Where river='" + river + "' And Reach='" + reach + "' And rs=" + rsValue;
                            rs3.Open(sSQL, mCon, ADODB.CursorTypeEnum.adOpenDynamic, ADODB.LockTypeEnum.adLockBatchOptimistic, 0);
                            if (!rs3.BOF && !rs3.EOF)
                            {
                                rs3.MoveFirst();
                                while (!rs3.EOF)
                                {
                                    float centerStaUp = -9999, centerStaDn = -9999;
                                    float inEffStaL_Up = -9999, inEffStaR_Up = -9999;
                                    float inEffStaL_Dn = -9999, inEffStaR_Dn = -9999;

                                    if (!(rs3.Fields["centerStaUp"].Value == System.DBNull.Value)) centerStaUp = (float)rs3.Fields["centerStaUp"].Value;
                                    if (!(rs3.Fields["centerStaDn"].Value == System.DBNull.Value)) centerStaDn = (float)rs3.Fields["centerStaDn"].Value;

                                    stepDistance = 9999;
                                    foreach (Point2 pt in inEffStraLArray_Up)
                                    {
                                        staLLeftBank = pt.x;
                                        staRRightBank = pt.y;

                                        if (staLLeftBank != -9999 && centerStaUp != -9999 && Math.Abs(staLLeftBank - centerStaUp) <= stepDistance && staLLeftBank >= centerStaUp)
                                        {
                                            stepDistance = Math.Abs(staLLeftBank - centerStaUp);
                                            inEffStaR_Up = staLLeftBank;
                                        }
                                    }
                                    stepDistance = 9999;
                                    foreach (Point2 pt in inEffStraLArray_Up)
                                    {
                                        staLLeftBank = pt.x;
                                        staRRightBank = pt.y;

                                        if (staRRightBank != -9999 && centerStaUp != -9999 && Math.Abs(staRRightBank - centerStaUp) <= stepDistance && staRRightBank <= centerStaUp)
                                        {
                                            stepDistance = Math.Abs(staRRightBank - centerStaUp);
                                            inEffStaL_Up = staRRightBank;
                                        }
                                    }

                                    stepDistance = 9999;
                                    foreach (Point2 pt in inEffStraLArray_Dn)
                                    {
                                        staLLeftBank = pt.x;
                                        staRRightBank = pt.y;

                                        if (staLLeftBank != -9999 && centerStaDn != -9999 && Math.Abs(staLLeftBank - centerStaDn) <= stepDistance && staLLeftBank >= centerStaDn)
                                        {
                                            stepDistance = Math.Abs(staLLeftBank - centerStaDn);
                                            inEffStaR_Dn = staLLeftBank;
                                        }
                                    }
                                    stepDistance = 9999;
                                    foreach (Point2 pt in inEffStraLArray_Dn)
                                    {
                                        staLLeftBank = pt.x;
                                        staRRightBank = pt.y;

                                        if (staRRightBank != -9999 && centerStaDn != -9999 && Math.Abs(staRRightBank - centerStaDn) <= stepDistance && staRRightBank <= centerStaDn)
                                        {
                                            stepDistance = Math.Abs(staRRightBank - centerStaDn);
                                            inEffStaL_Dn = staRRightBank;
                                        }
                                    }

                                    rs3.Fields["inEffStaL_Up"].Value = inEffStaL_Up;
                                    rs3.Fields["inEffStaR_Up"].Value = inEffStaR_Up;
                                    rs3.Fields["inEffStaL_Dn"].Value = inEffStaL_Dn;
                                    rs3.Fields["inEffStaR_Dn"].Value = inEffStaR_Dn;
                                    rs3.UpdateBatch(AffectEnum.adAffectCurrent);
                                    rs3.MoveNext();
                                }
                            }
                            rs3.Close();
                        }

                        rs.MoveNext();
                    }
                }
                rs.Close();
                return true;
            }
            catch (Exception ex)
            {
                Program.writeToErrorLog(ex.Message, ex.StackTrace, "computeIneff()");
                return false;
            }
        }
    }
}
