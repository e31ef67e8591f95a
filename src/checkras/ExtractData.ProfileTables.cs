/*
 * Fills the multipleprofile and fw tables through an ADODB connection from the HecrasOutput rows
 * and related tables, and reads the encroachment records of a HEC-RAS plan file into
 * profileStatus. createMultipleProfileTable copies output rows for the profiles in
 * multipleProfileList and tags each profile label with its frequency text and a sort order.
 * createFWtable runs only when profileFW is set; it joins output, encroachment, cross-section and
 * tmp rows, then adds bank elevations from gr, derived widths and abutment stations from struc.
 * The geometry helpers pass results through shared static fields, so each call overwrites the
 * previous result. Failures are written to Program.writeToErrorLog and reported as a false return.
 */
using System;
using System.Collections;
using System.IO;
using System.Diagnostics;
using ADODB;

namespace checkras
{
  static partial class ExtractData
  {
    //the profiles of the checked plan: the same list as Program.profileList
    public static ArrayList profileList
    {
      get { return Program.profileList; }
    }
    //"profile;frequency" for each profile given a frequency
    public static ArrayList multipleProfileList = new ArrayList();
    //name of the floodway profile, "" when there is none
    public static string profileFW = "";
    //profile number -> true when the plan file encroaches that profile
    public static System.Collections.Generic.Dictionary<int, bool> profileStatus = new System.Collections.Generic.Dictionary<int, bool>();
    //"English Units" or "SI Units"
    public static string unitName = "English Units";
    //set by intersectionPointCalc and generalFormLineCalc
    private static float intersectX, intersectY;
    /// <summary>
    /// generalFormLineCalc overwrites LineA, LineB and LineC on every call, so coefficients for a
    /// first line must be copied elsewhere before the second line is computed.
    /// </summary>
    private static double LineA, LineB, LineC, FirstLineA, FirstLineB, FirstLineC, SecondLineA, SecondLineB, SecondLineC;

    //ground elevation of a section (list of Point3: x station, High elevation) at a station, -9999 outside it
    private static float groundAt(ArrayList points, float station)
    {
      // Walks consecutive point pairs and assumes stations ascend; the first segment that brackets
      // the station wins. Example: points (0,100) and (10,90) at station 5 give
      // interpolate(0,10,100,90,5) = 95.
      for (int i = 1; i < points.Count; i++)
      {
        Point3 p1 = (Point3)points[i - 1];
        Point3 p2 = (Point3)points[i];
        if (station >= p1.x && station <= p2.x)
        {
          return interpolate(p1.x, p2.x, p1.High, p2.High, station);
        }
      }
      // Reached when the station lies before the first point, after the last point, or the section
      // has fewer than two points.
      return -9999;
    }

    //lowest ground elevation under a blocked obstruction from staL to staR, -9999 when the section has none there
    private static float getGrElev(ArrayList points, float staL, float staR)
    {
      // -9999 marks an edge station outside the section. The lower of the two edge elevations is
      // kept, a -9999 side is skipped, and the result stays -9999 only if both sides miss.
      // Example: left 95 and right 92 give 92.
      float grElevL = groundAt(points, staL), grElevR = groundAt(points, staR);
      float grElev = grElevL == -9999 || (grElevR != -9999 && grElevR < grElevL) ? grElevR : grElevL;
      // Any section point strictly inside or on the span that lies lower replaces the edge value.
      // Example: a point at x=7 with elevation 88 turns 92 into 88; with a -9999 start, the first
      // point in range is taken.
      foreach (Point3 p in points)
      {
        if (p.x >= staL && p.x <= staR && (grElev == -9999 || p.High < grElev))
        {
          grElev = p.High;
        }
      }
      return grElev;
    }

    //"elevL|elevR": ground elevations at the left and right ineffective flow stations
    private static string getGrElevForIneff(ArrayList points, float staL, float staR)
    {
      // Either half can be -9999 when its station falls outside the section; the floats are
      // formatted with the current culture.
      return groundAt(points, staL) + "|" + groundAt(points, staR);
    }

    /// <summary>
    /// calculate the intersection point of two lines given in general form (a*x + b*y = c);
    /// the result is stored in intersectX/intersectY, -9999 when the lines are parallel
    /// </summary>
    /// <param name="a1">coefficient a of line-1</param>
    /// <param name="b1">coefficient b of line-1</param>
    /// <param name="c1">coefficient c of line-1</param>
    /// <param name="a2">coefficient a of line-2</param>
    /// <param name="b2">coefficient b of line-2</param>
    /// <param name="c2">coefficient c of line-2</param>
    private static void intersectionPointCalc(double a1, double b1, double c1, double a2, double b2, double c2)
    {
      // Preset so that parallel lines, where the determinant is zero, leave both coordinates at
      // -9999.
      intersectX = -9999;
      intersectY = -9999;
      double determinant;
      // Cramer's rule for a*x + b*y + c = 0, the form that generalFormLineCalc produces. Example:
      // y=x gives (1,-1,0) and y=-x+2 gives (-1,-1,2); determinant -2, x = (-2-0)/-2 = 1, y =
      // (0-2)/-2 = 1.
      determinant = a1 * b2 - b1 * a2;

      if (determinant != 0)
      {
        intersectX = Convert.ToSingle((b1 * c2 - b2 * c1) / determinant);
        intersectY = Convert.ToSingle((a2 * c1 - a1 * c2) / determinant);
      }
    }
    /// <summary>
    /// Writes LineA, LineB, LineC for the line through two points as a*x + b*y + c = 0. Example:
    /// (0,1) and (2,5) give slope 2, -1 and intercept (1*2-0*5)/2 = 1, i.e. 2x - y + 1 = 0.
    /// </summary>
    private static void generalFormLineCalc(Point2 pnt1, Point2 pnt2)
    {
      // A vertical line, including two identical points, becomes -x + x1 = 0; the average of the
      // two equal x values is simply x1.
      if ((pnt1.x - pnt2.x) == 0)
      {
        LineA = -1;
        LineB = 0;
        LineC = 0.5 * (pnt1.x + pnt2.x);
      }
      else
      {
        LineA = (pnt2.y - pnt1.y) / (pnt2.x - pnt1.x);
        LineB = -1;
        LineC = (pnt1.y * pnt2.x - pnt1.x * pnt2.y) / (pnt2.x - pnt1.x);
      }
    }
    /// <summary>
    /// Linear interpolation that also extrapolates outside X1..X2 without clamping. Example: X1=0,
    /// X2=10, Y1=100, Y2=90, x=5 gives slope -1 and 100-5 = 95.
    /// </summary>
    private static float interpolate(float X1, float X2, float Y1, float Y2, float x)
    {
      float dX, dY, m, y;
      dX = X2 - X1;
      dY = (Y2 - Y1);
      m = 0F;
      y = 0F;
      // A zero dX would divide by zero, so both a flat and a vertical segment return Y1 unchanged.
      if ((dY != 0) & (dX != 0))
      {
        m = dY / dX;
        y = ((x - X1) * m);
      }
      else
      {
        y = 0;
      }
      return Y1 + y;

    }
    /// <summary>
    /// Each entry of multipleProfileList must hold "label;frequency"; an entry without ';' throws
    /// on v_arr[1] and makes the method return false.
    /// </summary>
    private static bool createMultipleProfileTable(Connection mCon)
    {
      try
      {
        object intRecordsAffected = Type.Missing;
        string TmpSQLstt = "";
        string strWhere = "";
        string strLabel = "";
        string strProfile = "";
        int multipleProfile = 0;

        // The table is emptied on every call, so it ends up empty whenever the conditions below
        // fail.
        mCon.Execute("delete * from multipleprofile", out intRecordsAffected, 0);
        // Rows are built only when there are at least two non-Floodway entries. Example:
        // "P1;1%-annual-chance" and "FW;Floodway" give a count of 1, so nothing is inserted.
        if (multipleProfileList.Count > 1)
        {
          foreach (string profile in multipleProfileList)
          {
            string[] v_arr = profile.Split(';');
            strLabel = v_arr[0];
            strProfile = v_arr[1];
            if (strProfile != "Floodway")
            {
              multipleProfile++;
            }
          }
          if (multipleProfile > 1)
          {
            foreach (string profile in multipleProfileList)
            {
              string[] v_arr = profile.Split(';');
              strLabel = v_arr[0];
              strProfile = v_arr[1];
              // Every label in the list, Floodway included, becomes one OR term of the filter on
              // HecrasOutput.profile.
              if (strWhere == "")
              {
                strWhere = " Where HecrasOutput.profile = '" + sqlQuote(strLabel) + "'";
              }
              else
              {
                strWhere = strWhere + " Or HecrasOutput.profile = '" + sqlQuote(strLabel) + "'";
              }
            }
            // The LEFT JOIN keeps output rows that have no tmp match; their secno columns are left
            // null.
            TmpSQLstt = "INSERT INTO [MULTIPLEPROFILE]([id],[river],[reach],[Rs],[Struc],[profile],[wsel],[qtotal],[velHead],"
                        + "[topwdthact],[secno_1],[secno_2]) "
                        + "SELECT HecrasOutput.id,HecrasOutput.river,HecrasOutput.reach,HecrasOutput.Rs,HecrasOutput.struc,HecrasOutput.profile,"
                        + "HecrasOutput.ws_elev,HecrasOutput.q_total,HecrasOutput.vel_head,HecrasOutput.Top_Wdth_Act,tmp.secno_1,tmp.secno_2 "
                        + "FROM HecrasOutput LEFT JOIN tmp ON (HecrasOutput.RS=tmp.RS) AND (HecrasOutput.REACH=tmp.REACH) AND (HecrasOutput.RIVER=tmp.RIVER) " + strWhere;
            mCon.Execute(TmpSQLstt, out intRecordsAffected, 0);
            //update multipleprofile;[frequency] set value
            int v_frequencyOrder = 0;
            foreach (string profile in multipleProfileList)
            {
              string[] v_arr = profile.Split(';');
              strLabel = v_arr[0];
              strProfile = v_arr[1];
              // Rarer events get lower orders: 0.2% maps to 0 and 50% to 5; Floodway and other
              // text fall to the default branch, which leaves the order unchanged.
              switch (strProfile)
              {
                case "50%-annual-chance":
                  v_frequencyOrder = 5;
                  break;
                case "10%-annual-chance":
                  v_frequencyOrder = 4;
                  break;
                case "4%-annual-chance":
                  v_frequencyOrder = 3;
                  break;
                case "2%-annual-chance":
                  v_frequencyOrder = 2;
                  break;
                case "1%-annual-chance":
                  v_frequencyOrder = 1;
                  break;
                case "0.2%-annual-chance":
                  v_frequencyOrder = 0;
                  break;
                default:
                  break;
              }
              // Each UPDATE touches every inserted row carrying that profile label, across all
              // river stations.
              TmpSQLstt = "UPDATE multipleprofile SET [frequency]='" + sqlQuote(strProfile) +
                "',frequencyOrder=" + v_frequencyOrder +
                " Where [profile]='" + sqlQuote(strLabel) + "'";
              mCon.Execute(TmpSQLstt, out intRecordsAffected, 0);
            }
          }
        }
        return true;
      }
      catch (Exception ex)
      {
        Program.writeToErrorLog(ex.Message, ex.StackTrace, "createMultipleProfileTable()");
        return false;
      }
    }
    private static bool createFWtable(Connection mCon)
    {
      try
      {
        object intRecordsAffected;
        // Cleared on every call, so fw is empty when profileFW is "".
        mCon.Execute("delete * from fw", out intRecordsAffected, 0);
        if (profileFW != "")
        {
          Recordset rsFW = new Recordset();
          Recordset rsStruc = new Recordset();
          Recordset rsTmp = new Recordset();
          string strSQLFW = "";
          string strSQLArea = "";


          string strRiver = "";
          string strReach = "";
          string strStruc = "";
          float dblRs = 0;
          float dblSTALOB = 0;
          float dblSTAROB = -9999;

          // No WHERE clause, so every HecrasOutput row, of every profile, is copied. ENCR matches
          // on profile and location, CS on structure and location, and tmp on location only.
          strSQLFW = "INSERT INTO FW (id, river, reach, rs, struc,profile, Surcharge, Topwidth, wsel,QTotal, convTotal,effStaL, effStaR, encrstal, encrstar, centerSta,[chl length],method, value1, value2, stalob, starob, slopeL, slopeR,rlenchl,Secno_1, Secno_2) "
                   + "SELECT HecrasOutput.id, HecrasOutput.river, HecrasOutput.reach, HecrasOutput.rs, HecrasOutput.struc,HecrasOutput.profile, HecrasOutput.Prof_Delta_WS, "
                   + "HecrasOutput.Top_Width, HecrasOutput.WS_Elev,HecrasOutput.q_total, HecrasOutput.conv_total, HecrasOutput.Left_Sta_Eff, HecrasOutput.Rght_Sta_Eff,HecrasOutput.enc_sta_l,HecrasOutput.enc_sta_r,HecRasOutput.Center_Station,HecrasOutput.length_chnl,"
                   + "ENCR.method, ENCR.value1, ENCR.value2, CS.bankstal, CS.bankstar, CS.slopeL, CS.slopeR,CS.[rlen chl],"
                   + "tmp.secno_1, tmp.secno_2 "
                   + "FROM ((HecrasOutput LEFT JOIN ENCR ON (HecrasOutput.PROFILE=ENCR.PROFILE) AND (HecrasOutput.RS=ENCR.RS) AND (HecrasOutput.REACH=ENCR.REACH) AND (HecrasOutput.RIVER=ENCR.RIVER)) LEFT JOIN CS ON (HecrasOutput.STRUC=CS.STRUC) AND (HecrasOutput.RS=CS.RS) AND (HecrasOutput.REACH=CS.REACH) AND (HecrasOutput.RIVER=CS.RIVER)) LEFT JOIN tmp ON (HecrasOutput.RS=tmp.RS) AND (HecrasOutput.REACH=tmp.REACH) AND (HecrasOutput.RIVER=tmp.RIVER)";
          mCon.Execute(strSQLFW, out intRecordsAffected, 0);

          //fill staLob_elv, staRob_elv   

          strSQLFW = "Select * From fw";
          // With batch-optimistic locking, UpdateBatch on the current row right after each
          // assignment writes the bank elevation at once.
          rsFW.Open(strSQLFW, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
          if (!rsFW.EOF && !rsFW.BOF)
          {
            rsFW.MoveFirst();
            while (!rsFW.EOF)
            {
              strRiver = Convert.ToString(rsFW.Fields["river"].Value);
              strReach = Convert.ToString(rsFW.Fields["reach"].Value);
              dblRs = Convert.ToSingle(rsFW.Fields["rs"].Value);
              // A null structure becomes "", so the gr lookup matches rows whose struc is the
              // empty string.
              if (rsFW.Fields["struc"].Value != System.DBNull.Value)
              {
                strStruc = Convert.ToString(rsFW.Fields["struc"].Value);
              }
              else
              {
                strStruc = "";
              }
              // A null bank station becomes -9999 and the gr lookup then searches for station
              // -9999.
              if (rsFW.Fields["staLob"].Value != System.DBNull.Value)
              {
                dblSTALOB = Convert.ToSingle(rsFW.Fields["staLob"].Value);
              }
              else
              {
                dblSTALOB = -9999;
              }
              if (rsFW.Fields["staRob"].Value != System.DBNull.Value)
              {
                dblSTAROB = Convert.ToSingle(rsFW.Fields["staRob"].Value);
              }
              else
              {
                dblSTAROB = -9999;
              }
              // Station must equal the bank station exactly as formatted into the SQL text; the
              // first matching gr row supplies the elevation.
              strSQLArea = "Select * From gr Where [river]='" + sqlQuote(strRiver) + "' AND [reach]='" + sqlQuote(strReach) + "' AND [rs]=" + dblRs + " AND [struc]='" + sqlQuote(strStruc) + "' AND [station]=" + dblSTALOB;
              rsTmp.Open(strSQLArea, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
              if (!rsTmp.EOF && !rsTmp.BOF)
              {
                rsTmp.MoveFirst();
                rsFW.Fields["staLob_elv"].Value = rsTmp.Fields["elevation"].Value;
                rsFW.UpdateBatch(AffectEnum.adAffectCurrent);
              }

              // rsTmp is reused for the right-bank lookup, so it must be closed before it is
              // opened again.
              rsTmp.Close();

              //staLob end
              //staRob start
              strSQLArea = "Select * From gr Where [river]='" + sqlQuote(strRiver) + "' AND [reach]='" + sqlQuote(strReach) + "' AND [rs]=" + dblRs + " AND [struc]='" + sqlQuote(strStruc) + "' AND [station]=" + dblSTAROB;
              rsTmp.Open(strSQLArea, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
              if (!rsTmp.EOF && !rsTmp.BOF)
              {
                rsTmp.MoveFirst();
                rsFW.Fields["staRob_elv"].Value = rsTmp.Fields["elevation"].Value;
                rsFW.UpdateBatch(AffectEnum.adAffectCurrent);
              }
              rsTmp.Close();
              rsFW.MoveNext();
            }
          }
          rsFW.Close();
          //staRob end
          strSQLFW = "UPDATE fw SET [diff_eff]=[effStaR]-[effStaL],[fwidth] = [value2]-[value1],[chwid] =[staRob]-[staLob] " +
                   "WHERE ([struc] <> 'InlineWeir-UP' And [struc] <> 'InlineWeir-DN')";
          mCon.Execute(strSQLFW, out intRecordsAffected, 0);
          // Inline weir rows take the channel width from the channel length instead of the bank
          // stations.
          strSQLFW = "UPDATE fw SET [diff_eff]=[effStaR]-[effStaL],[fwidth] = [value2]-[value1],[chwid] =[chl length] " +
                   "WHERE ([struc] = 'InlineWeir-UP' Or [struc] = 'InlineWeir-DN')";
          mCon.Execute(strSQLFW, out intRecordsAffected, 0);

          strSQLFW = "Select * From struc";
          rsStruc.Open(strSQLFW, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
          if (!rsStruc.EOF && !rsStruc.BOF)
          {
            rsStruc.MoveFirst();
            while (!rsStruc.EOF)
            {
              // The unboxing casts need string and single-precision fields; a null or double-typed
              // value throws and the method returns false.
              strRiver = (string)rsStruc.Fields["river"].Value;
              strReach = (string)rsStruc.Fields["reach"].Value;
              dblRs = (float)rsStruc.Fields["rs"].Value;
              // Abutment values are placed into the SQL unquoted, and each statement updates every
              // fw row at that river, reach and station, for all profiles.
              strSQLFW = "Update fw Set LAbutStU=" + rsStruc.Fields["LAbutStU"].Value + ",RAbutStU=" + rsStruc.Fields["RAbutStU"].Value + ",LAbutStD=" + rsStruc.Fields["LAbutStD"].Value + ",RAbutStD=" + rsStruc.Fields["RAbutStD"].Value + " Where river='" + sqlQuote(strRiver) + "' And reach='" + sqlQuote(strReach) + "' And rs=" + dblRs;
              mCon.Execute(strSQLFW, out intRecordsAffected, 0);
              rsStruc.MoveNext();
            }
          }
          rsStruc.Close();
        }
        return true;
      }
      catch (Exception ex)
      {
        Program.writeToErrorLog(ex.Message, ex.StackTrace, "createFWTable()");
        return false;
      }
    }

    /// <summary>
    /// read the encroachment data of HEC_RAS's plan file (.p*) and mark the profiles in profileStatus
    /// </summary>
    /// <param name="planFile"></param>
    /// <returns></returns>
    public static bool readPlanFileForProfiles(string planFile)
    {
      StreamReader objFile = null;
      try
      {
        string strIn;
        string strNprofile;

        Single snglEETotalInTmp = 0;
        Single snglEEProfile = 0;

        int EEline = -1;
        int EEstart = -1;
        int EEnum = -1;
        Single EEswap;

        objFile = new StreamReader(planFile);
        while ((strIn = objFile.ReadLine()) != null)
        {
          // The IndexOf test guarantees the line is long enough for Substring(0, 15). Field 3 of
          // the comma list is the entry count n.
          if ((strIn.IndexOf("Encroach Param=") != -1) && (strIn.Substring(0, 15) == "Encroach Param="))
          {
            string[] sPMNameList;
            strNprofile = strIn.Substring(15, strIn.Length - 15).Trim();
            sPMNameList = strNprofile.Split(',');
            int EETmp = Convert.ToInt32(sPMNameList[0]);
            snglEETotalInTmp = Convert.ToSingle(sPMNameList[3]);
            EEnum = Convert.ToInt32(sPMNameList[3]);
            // After the decrement, node records are read only when n was at least 2; otherwise
            // EEline keeps its previous value.
            if (snglEETotalInTmp > 0)
            {
              snglEETotalInTmp--;
              // EEline is the number of data lines to read. Convert.ToInt32 rounds to nearest, so
              // a remainder is checked. Example: n=8 gives 7/3 = 2.33, rounded to 2 with a
              // positive remainder, so 3 lines; n=9 gives 2.67, rounded to 3, so 3 lines.
              EEswap = snglEETotalInTmp / 3;
              int v_scale = Convert.ToInt32(EEswap);
              EEline = 0;
              if (v_scale < 1)
              {
                EEline = 1;
              }
              else if ((EEswap - v_scale) > 0)
              {
                EEline = v_scale + 1;
              }
              else
              {
                EEline = v_scale;
              }
            }
          }
          if ((strIn.IndexOf("Encroach River=") != -1) && (strIn.Substring(0, 15) == "Encroach River="))
          {
            strNprofile = strIn.Substring(15, strIn.Length - 15).Trim();
          }
          if ((strIn.IndexOf("Encroach Reach=") != -1) && (strIn.Substring(0, 15) == "Encroach Reach="))
          {
            strNprofile = strIn.Substring(15, strIn.Length - 15).Trim();
          }

          if (strIn.IndexOf("Encroach Node=") != -1
              && snglEETotalInTmp > 0
              && (strIn.Substring(0, 14) == "Encroach Node=")
              )
          {
            strNprofile = strIn.Substring(14, strIn.Length - 14).Trim();
            strNprofile = strNprofile.Replace("*", "");
            snglEEProfile = Convert.ToSingle(strNprofile);
            EEswap = 0;
            EEstart = 0;
            // EEstart numbers entries across all lines from 1, and each line holds up to three
            // 24-character entries. Example: n=2 reads one line, entries 1 and 2, then the third
            // slot gives EEstart 3 > 2 and stops.
            for (int EEi = 1; EEi <= EEline; EEi++)
            {
              strIn = objFile.ReadLine();
              EEswap = 0;
              for (int EEj = 0; EEj < 72; EEj = EEj + 24)
              {
                EEstart++;
                EEswap++;
                //ignored attached Encontrachment Data
                if (EEstart > EEnum)
                {
                  break;
                }
                // A line shorter than its next 24-character slot throws in the Substring calls
                // below, and a missing line, null at end of file, throws here; both end in a false
                // return.
                strNprofile = strIn.Substring(EEj, strIn.Length - EEj);
                if (strNprofile == "") { break; }  //empty line
                int EEmethod = -9999;
                // A blank method field leaves EEmethod at -9999, so the entry is not marked.
                if ((strNprofile.Substring(0, 8)).Trim() != "")
                {
                  EEmethod = Convert.ToInt32(strNprofile.Substring(0, 8).Trim());
                }
                if ((strNprofile.Substring(8, 8)).Trim() != "")
                {
                  Single EEvalue1 = Convert.ToSingle(strNprofile.Substring(8, 8).Trim());
                }
                if ((strNprofile.Substring(16, 8)).Trim() != "")
                {
                  Single EEvalue2 = Convert.ToSingle(strNprofile.Substring(16, 8).Trim());
                }

                //Encroach=0 (none) is not marked.
                if (EEmethod >= 1)
                {
                  // Entry k marks profile k. Entries are only ever set to true, and profileStatus
                  // is not cleared here, so marks from earlier blocks or calls remain.
                  profileStatus[EEstart] = true;
                }
              }
            }
          }
        }
        objFile.Close();
        objFile = null;
        return true;
      }
      catch (Exception ex)
      {
        Program.writeToErrorLog(ex.Message, ex.StackTrace, "readPlanFileForProfiles()");
        // The reader is closed on failure too; the success path closes it before returning.
        if (objFile != null) objFile.Close();
        return false;
      }
    }

    /// <summary>
    /// Doubles single quotes so values can sit inside SQL string literals: a'b becomes a''b. Null
    /// becomes an empty string.
    /// </summary>
    private static string sqlQuote(string value)
    {
      if (value == null)
      {
        return "";
      }
      return value.Replace("'", "''");
    }

  }//class

} //namespace
