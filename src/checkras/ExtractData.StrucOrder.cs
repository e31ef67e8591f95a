/*
 * Prepares the TMP work table of cross sections through ADO and derives structure groupings from
 * it. createStrucOrder copies sections from cs and marks up to two plain sections on each side of
 * every structure run, using alternating field sets. It then clears marks that spill into a new
 * river or reach, and stores each section's outer gr stations and a running structure count.
 * groupingStructure reads the Bridge, Culvert and MultiOpen rows of TMP, so it depends on TMP
 * already being filled with the -UP suffix removed, and writes group numbers to TMP, struc and
 * culvert. Both methods log failures and return false instead of throwing.
 */
using ADODB;
using System;
using System.Reflection;

namespace checkras
{
    static partial class ExtractData
    {
        /// <summary>
        /// Doubles each single quote so a value can sit inside a '...' SQL literal, e.g. Bear's
        /// Creek becomes Bear''s Creek; a null value becomes the empty string rather than throwing.
        /// </summary>
        static string quoteSql(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Sequences of the structure data
        /// </summary>
        static bool createStrucOrder(ADODB.Connection mCon)
        {
            // Every step runs inside this one try block, so the first failing SQL statement, cast
            // or cursor move ends the method, while changes already sent by Execute or UpdateBatch
            // stay in the tables.
            try
            {
                // Receives the affected-record count from each Execute call; the count is never
                // read afterwards.
                object recordsAffected = Missing.Value;
                ADODB.Recordset rs = new ADODB.Recordset();
                // rs2 is reopened once per TMP row in the third pass to read that section's gr
                // points.
                ADODB.Recordset rs2 = new ADODB.Recordset();
                string stSql = "";
                // i is the 1-based position of the current row in the TMP walk and j counts
                // structure runs found so far; together they decide which neighbours get marked
                // and which field set is written.
                int i, j;
                string tmpStruc;
                int numRec;
                bool isStruc;
                // Stays set after a run starts, so the plain rows after that run are marked in the
                // same field set as the rows before it.
                int lastDigit = 0;
                string prevLetter, letter;
                // rs of the most recent structure row seen; it goes into secnostruc1 or
                // secnostruc2 of every neighbour marked for that structure, and is -9999 only
                // until the first structure row.
                float rsTmp = (float)-9999;

                //複製橋位資料至工作暫存表 Clear data from tmp table
                stSql = "Delete * From tmp";
                mCon.Execute(stSql, out recordsAffected,0);

                // Copies every cs row whose struc does not end in -DN, in cs ID order, filling
                // only river, reach, rs and struc. A row whose struc is Null in cs fails the Not
                // Like test under SQL null rules and is not copied, so plain sections enter TMP
                // only with an empty struc, which the next statement turns into Null.
                stSql = "INSERT INTO [TMP] ([River],[Reach],[RS],[Struc]) " +
                        "Select  cs.[river],cs.[reach],cs.[rs],cs.[struc] From cs " +
                        "Where struc Not Like '%-DN' ORDER BY ID";
                mCon.Execute(stSql, out recordsAffected, 0);
                //將 DN PF# 資料清除  Select Case struc where struc like '%-DN'	=> Null
                stSql = "UPDATE [tmp] Set [STRUC] = Null Where struc = ''";
                // From here on Null, not '', marks a plain cross section, and every later test
                // checks for DBNull.
                mCon.Execute(stSql, out recordsAffected, 0);
                //內建函式CSTR 沒有辦法SET成''  必須用Null
                stSql = "UPDATE [tmp] Set [STRUC] = LEFT([STRUC],LEN([STRUC]) - 3) Where struc like '%-UP'";
                // Strips the three-character -UP suffix, e.g. Bridge-UP becomes Bridge, so the row
                // carries the exact name groupingStructure later selects on.
                mCon.Execute(stSql, out recordsAffected, 0);

                //依據BRIDGE ID 順序排列內容值
                //後續要利用 * 無法處理空值Null 必須使用IIF 來加註空值判斷 不可使用 SET secno_1=3 Where struc=' '
                //========Calculate Sequence total numbers======
                stSql = "Select count(id) as numRec From TMP";
                // Single-row aggregate; numRec lets the after-structure marking know how many rows
                // follow the current one.
                rs.Open(stSql, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                rs.MoveFirst();
                // Convert.ToUInt16 throws OverflowException above 65535 rows, which ends the
                // method through the catch with false.
                numRec = Convert.ToUInt16(rs.Fields["numRec"].Value);
                rs.Close();
                //===================================

                stSql = "Select * From TMP";
                // The marking pass walks this recordset back and forth with MovePrevious and
                // MoveNext and writes single rows with UpdateBatch on the current record, so it
                // needs a scrollable, updatable cursor.
                rs.Open(stSql, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                tmpStruc = "";
                isStruc = false;
                // The sentinel is longer than any one-character letter, so the first row always
                // counts as a change; it also keeps the after-structure branch from firing when
                // the first row is a plain section.
                tmpStruc = "FirstOne";
                i = 0;
                j = 0;
                rs.MoveFirst();
                //inside while loop still has twice bigger loops
                while (!rs.EOF)
                {
                    // i is incremented before the tests, so the first row is handled with i = 1.
                    i = i + 1;
                    // A plain row gets the letter " " and a structure row the first character of
                    // its struc, so runs are told apart only by first letter: consecutive rows
                    // starting with the same letter form one run.
                    if (rs.Fields["struc"].Value == System.DBNull.Value)
                    {
                        letter = " ";
                        isStruc = false;
                    }
                    else
                    {
                        letter = Convert.ToString(rs.Fields["struc"].Value);
                        letter = letter.Substring(0, 1);
                        // Only structure rows update rsTmp, so once a run ends it still holds the
                        // rs of that run's last row for the after-marks.
                        rsTmp = Convert.ToSingle(rs.Fields["rs"].Value);
                        isStruc = true;
                    }
                    // tmpStruc holds the previous row's letter, or FirstOne on the first row, so
                    // prevLetter is the letter of the structure that a plain row follows.
                    prevLetter = tmpStruc.Substring(0, 1);

                    // First row of a new structure run: the letter changed and this row is a
                    // structure. The one or two rows before it are marked if they are plain, the
                    // nearest with secno 3 and the one before it with 4.
                    if (tmpStruc != letter && isStruc == true)
                    {
                        // j grows only at a run start, so runs are numbered 1, 2, 3 in walk order.
                        j = j + 1;
                        string numberStr = j.ToString().Trim();
                        // Takes the last decimal digit of j, e.g. j = 12 gives "12" and then 2, so
                        // the switch splits runs by odd or even j. Odd runs write the _1 fields,
                        // and even runs write the _2 fields from the third row on. Alternating
                        // lets a plain row lying between two consecutive structures keep a mark
                        // for each of them.
                        lastDigit = Convert.ToUInt16(numberStr.Substring(numberStr.Length - 1, 1));

                        switch (lastDigit)
                        {
                            case 1:
                            case 3:
                            case 5:
                            case 7:
                            case 9:
                                // i == 2 means only one row precedes this one, so only that row
                                // can be marked; when i == 1 no branch runs because nothing
                                // precedes the first row.
                                if (i == 2) // Next Data
                                {
                                    // Each marking step moves back, writes that row only if it is
                                    // plain, and the matching MoveNext calls return the cursor to
                                    // the current structure row before the loop's own MoveNext.
                                    rs.MovePrevious();
                                    if (rs.Fields["struc"].Value == System.DBNull.Value)
                                    {
                                        rs.Fields["secno_1"].Value = 3;// Request:to be less than 4
                                        // Appends when the field already holds a letter from an
                                        // earlier mark and starts it otherwise, so a row marked
                                        // twice in the same field set keeps both letters.
                                        if (rs.Fields["struc_1"].Value != System.DBNull.Value)
                                        {
                                            rs.Fields["struc_1"].Value += letter;
                                        }
                                        else
                                        {
                                            rs.Fields["struc_1"].Value = letter;
                                        }
                                        // secnostruc1 records the rs of the structure that caused
                                        // this mark; a later mark in the same set overwrites it.
                                        rs.Fields["secnostruc1"].Value = rsTmp;
                                        rs.UpdateBatch(AffectEnum.adAffectCurrent);
                                    }
                                    rs.MoveNext();
                                }
                                else if (i == 3) // Next2 Data
                                {
                                    // With two earlier rows, the previous one gets secno 3, a
                                    // second MovePrevious reaches the first row for secno 4, and
                                    // the two MoveNext calls return to row 3.
                                    rs.MovePrevious();
                                    if (rs.Fields["struc"].Value == System.DBNull.Value)
                                    {
                                        rs.Fields["secno_1"].Value = 3;
                                        if (rs.Fields["struc_1"].Value != System.DBNull.Value)
                                        {
                                            rs.Fields["struc_1"].Value = rs.Fields["struc_1"].Value + letter;
                                        }
                                        else
                                        {
                                            rs.Fields["struc_1"].Value = letter;
                                        }
                                        rs.Fields["secnostruc1"].Value = rsTmp;
                                        rs.UpdateBatch(AffectEnum.adAffectCurrent);
                                    }
                                    rs.MovePrevious();
                                    if (rs.Fields["struc"].Value == System.DBNull.Value)
                                    {
                                        rs.Fields["secno_1"].Value = 4;
                                        if (rs.Fields["struc_1"].Value != System.DBNull.Value)
                                        {
                                            rs.Fields["struc_1"].Value = rs.Fields["struc_1"].Value + letter;
                                        }
                                        else
                                        {
                                            rs.Fields["struc_1"].Value = letter;
                                        }
                                        rs.Fields["secnostruc1"].Value = rsTmp;
                                        rs.UpdateBatch(AffectEnum.adAffectCurrent);
                                    }
                                    rs.MoveNext();
                                    rs.MoveNext();
                                }
                                else if (i >= 4)
                                {
                                    // Same marking as the i == 3 case, one and two rows back; rows
                                    // further back are never touched.
                                    rs.MovePrevious();
                                    if (rs.Fields["struc"].Value == System.DBNull.Value)
                                    {
                                        rs.Fields["secno_1"].Value = 3;
                                        if (rs.Fields["struc_1"].Value != System.DBNull.Value)
                                        {
                                            rs.Fields["struc_1"].Value = rs.Fields["struc_1"].Value + letter;
                                        }
                                        else
                                        {
                                            rs.Fields["struc_1"].Value = letter;
                                        }
                                        rs.Fields["secnostruc1"].Value = rsTmp;
                                        rs.UpdateBatch(AffectEnum.adAffectCurrent);
                                    }
                                    // Example with rows A, plain, B, C: the plain row gets struc_1
                                    // A with secno_1 2 as the row after A, then struc_2 B with
                                    // secno_2 3 before B. When C starts as run j = 3 at i = 4,
                                    // this second step back reaches it again, giving struc_1 AC,
                                    // secno_1 4 and secnostruc1 set to C's rs.
                                    rs.MovePrevious();
                                    if (rs.Fields["struc"].Value == System.DBNull.Value)
                                    {
                                        rs.Fields["secno_1"].Value = 4;
                                        if (rs.Fields["struc_1"].Value != System.DBNull.Value)
                                        {
                                            rs.Fields["struc_1"].Value = rs.Fields["struc_1"].Value + letter;
                                        }
                                        else
                                        {
                                            rs.Fields["struc_1"].Value = letter;
                                        }
                                        rs.Fields["secnostruc1"].Value = rsTmp;
                                        rs.UpdateBatch(AffectEnum.adAffectCurrent);
                                    }
                                    rs.MoveNext();
                                    rs.MoveNext();
                                }
                                break;
                            default:
                                if (i == 2)
                                {
                                    // Even j: the neighbours are marked with the same 3 and 4
                                    // pattern as the odd case.
                                    rs.MovePrevious();
                                    if (rs.Fields["struc"].Value == System.DBNull.Value)
                                    {
                                        rs.Fields["secno_1"].Value = 3;
                                        if (rs.Fields["struc_1"].Value != System.DBNull.Value)
                                        {
                                            rs.Fields["struc_1"].Value = rs.Fields["struc_1"].Value + letter;
                                        }
                                        else
                                        {
                                            rs.Fields["struc_1"].Value = letter;
                                        }
                                        rs.Fields["secnostruc2"].Value = rsTmp;
                                        rs.UpdateBatch(AffectEnum.adAffectCurrent);
                                    }
                                    rs.MoveNext();
                                }
                                else if (i == 3)
                                {
                                    rs.MovePrevious();
                                    if (rs.Fields["struc"].Value == System.DBNull.Value)
                                    {
                                        rs.Fields["secno_2"].Value = 3;
                                        if (rs.Fields["struc_2"].Value != System.DBNull.Value)
                                        {
                                            rs.Fields["struc_2"].Value = rs.Fields["struc_2"].Value + letter;
                                        }
                                        else
                                        {
                                            rs.Fields["struc_2"].Value = letter;
                                        }
                                        rs.Fields["secnostruc2"].Value = rsTmp;
                                        rs.UpdateBatch(AffectEnum.adAffectCurrent);
                                    }
                                    rs.MovePrevious();
                                    if (rs.Fields["struc"].Value == System.DBNull.Value)
                                    {
                                        rs.Fields["secno_2"].Value = 4;
                                        if (rs.Fields["struc_2"].Value != System.DBNull.Value)
                                        {
                                            rs.Fields["struc_2"].Value = rs.Fields["struc_2"].Value + letter;
                                        }
                                        else
                                        {
                                            rs.Fields["struc_2"].Value = letter;
                                        }
                                        rs.Fields["secnostruc2"].Value = rsTmp;
                                        rs.UpdateBatch(AffectEnum.adAffectCurrent);
                                    }
                                    rs.MoveNext();
                                    rs.MoveNext();
                                }
                                else if (i >= 4)
                                {
                                    rs.MovePrevious();
                                    if (rs.Fields["struc"].Value == System.DBNull.Value)
                                    {
                                        rs.Fields["secno_2"].Value = 3;
                                        if (rs.Fields["struc_2"].Value != System.DBNull.Value)
                                        {
                                            rs.Fields["struc_2"].Value = rs.Fields["struc_2"].Value + letter;
                                        }
                                        else
                                        {
                                            rs.Fields["struc_2"].Value = letter;
                                        }
                                        rs.Fields["secnostruc2"].Value = rsTmp;
                                        rs.UpdateBatch(AffectEnum.adAffectCurrent);
                                    }
                                    rs.MovePrevious();
                                    if (rs.Fields["struc"].Value == System.DBNull.Value)
                                    {
                                        rs.Fields["secno_2"].Value = 4;
                                        if (rs.Fields["struc_2"].Value != System.DBNull.Value)
                                        {
                                            rs.Fields["struc_2"].Value = rs.Fields["struc_2"].Value + letter;
                                        }
                                        else
                                        {
                                            rs.Fields["struc_2"].Value = letter;
                                        }
                                        rs.Fields["secnostruc2"].Value = rsTmp;
                                        rs.UpdateBatch(AffectEnum.adAffectCurrent);
                                    }
                                    rs.MoveNext();
                                    rs.MoveNext();
                                }
                                break;
                        }
                    }
                    else if (tmpStruc != letter && isStruc == false && tmpStruc != "FirstOne")
                    {
                        // First plain row after a structure run, since the letter changed to " "
                        // and this is not the first row. This row gets secno 2 and the row after
                        // it, if plain, gets 1. Both are tagged with prevLetter and the rs of the
                        // run's last structure row.
                        int difRight;

                        // 1:Difference between total numbers & current value
                        difRight = numRec - i;

                        // difRight counts the rows after the current one, e.g. numRec 10 and i 9
                        // give 1, so a next row exists to mark; at 0 this is the last row and only
                        // it is marked.
                        if (difRight >= 1)
                        {
                                // lastDigit still holds the value set when the run just ended
                                // began, so these after-marks land in the same field set as that
                                // run's before-marks.
                                switch (lastDigit)
                                {
                                    case 1:
                                    case 3:
                                    case 5:
                                    case 7:
                                    case 9:
                                        if (rs.Fields["struc"].Value == System.DBNull.Value)
                                        {
                                            rs.Fields["secno_1"].Value = 2;
                                            if (rs.Fields["struc_1"].Value != System.DBNull.Value)
                                            {
                                                rs.Fields["struc_1"].Value = rs.Fields["struc_1"].Value + prevLetter;
                                            }
                                            else
                                            {
                                                rs.Fields["struc_1"].Value = prevLetter;
                                            }
                                            rs.Fields["secnostruc1"].Value = rsTmp;
                                            rs.UpdateBatch(AffectEnum.adAffectCurrent);
                                        }
                                        // Steps onto the next row to give it secno 1. The
                                        // MovePrevious below restores the position, so the loop's
                                        // MoveNext still reaches that row and tests it as its own
                                        // row.
                                        rs.MoveNext();
                                        // The next row is marked only if plain; if it starts
                                        // another structure it is left for that run's own
                                        // before-marks.
                                        if (rs.Fields["struc"].Value == System.DBNull.Value)
                                        {
                                            rs.Fields["secno_1"].Value = 1;
                                            if (rs.Fields["struc_1"].Value != System.DBNull.Value)
                                            {
                                                rs.Fields["struc_1"].Value = rs.Fields["struc_1"].Value + prevLetter;
                                            }
                                            else
                                            {
                                                rs.Fields["struc_1"].Value = prevLetter;
                                            }
                                            rs.Fields["secnostruc1"].Value = rsTmp;
                                            rs.UpdateBatch(AffectEnum.adAffectCurrent);
                                        }
                                        rs.MovePrevious();
                                        break;
                                    default:
                                        if (rs.Fields["struc"].Value == System.DBNull.Value)
                                        {
                                            // Even runs put their after-marks in secno_2, struc_2
                                            // and secnostruc2, so a following odd run can still
                                            // use the _1 fields of the same rows.
                                            rs.Fields["secno_2"].Value = 2;
                                            if (rs.Fields["struc_2"].Value != System.DBNull.Value)
                                            {
                                                rs.Fields["struc_2"].Value = rs.Fields["struc_2"].Value + prevLetter;
                                            }
                                            else
                                            {
                                                rs.Fields["struc_2"].Value = prevLetter;
                                            }
                                            rs.Fields["secnostruc2"].Value = rsTmp;
                                            rs.UpdateBatch(AffectEnum.adAffectCurrent);
                                        }

                                        rs.MoveNext();

                                        if (rs.Fields["struc"].Value == System.DBNull.Value)
                                        {
                                            rs.Fields["secno_2"].Value = 1;
                                            if (rs.Fields["struc_2"].Value != System.DBNull.Value)
                                            {
                                                rs.Fields["struc_2"].Value = rs.Fields["struc_2"].Value + prevLetter;
                                            }
                                            else
                                            {
                                                rs.Fields["struc_2"].Value = prevLetter;
                                            }
                                            rs.Fields["secnostruc2"].Value = rsTmp;
                                            rs.UpdateBatch(AffectEnum.adAffectCurrent);
                                        }
                                        rs.MovePrevious();
                                        break;
                                }
                        }
                        else if (difRight == 0)
                        {
                            // On the last row there is no next row to step onto, so only the
                            // current row receives secno 2.
                            switch (lastDigit)
                            {
                                case 1:
                                case 3:
                                case 5:
                                case 7:
                                case 9:
                                    if (rs.Fields["struc"].Value == System.DBNull.Value)
                                    {
                                        rs.Fields["secno_1"].Value = 2;
                                        if (rs.Fields["struc_1"].Value != System.DBNull.Value)
                                        {
                                            rs.Fields["struc_1"].Value = rs.Fields["struc_1"].Value + prevLetter;
                                        }
                                        else
                                        {
                                            rs.Fields["struc_1"].Value = prevLetter;
                                        }
                                        rs.Fields["secnostruc1"].Value = rsTmp;
                                        rs.UpdateBatch(AffectEnum.adAffectCurrent);
                                    }
                                    break;
                                default:
                                    if (rs.Fields["struc"].Value == System.DBNull.Value)
                                    {
                                        rs.Fields["secno_2"].Value = 2;
                                        if (rs.Fields["struc_2"].Value != System.DBNull.Value)
                                        {
                                            rs.Fields["struc_2"].Value = rs.Fields["struc_2"].Value + prevLetter;
                                        }
                                        else
                                        {
                                            rs.Fields["struc_2"].Value = prevLetter;
                                        }
                                        rs.Fields["secnostruc2"].Value = rsTmp;
                                        rs.UpdateBatch(AffectEnum.adAffectCurrent);
                                    }
                                    break;
                            }
                        }
                    }

                    // Records this row's letter for the next comparison; a stretch of plain rows
                    // keeps " ", so only the first plain row after a structure triggers the
                    // after-marks.
                    tmpStruc = letter;
                    rs.MoveNext();
                }

                // Second pass: on a plain row that starts a new river or reach, secno 1 marks and
                // their secnostruc values are set to null. Such a mark came from a structure two
                // rows back, in the preceding river or reach. Because prevRiv and prevRea start
                // empty, the very first row also counts as the start of a group.
                string tmpRiv = "", tmpRea = "", prevRiv = "", prevRea = "";
                float rsIDNum = (float)-9999;
                rs.MoveFirst();
                while (!rs.EOF)
                {
                    tmpRiv = Convert.ToString(rs.Fields["river"].Value);
                    tmpRea = Convert.ToString(rs.Fields["reach"].Value);
                    // The direct (float) cast unboxes, so it works only when the field comes back
                    // as a Single; any other type throws and ends the method through the catch.
                    rsIDNum = (float)rs.Fields["rs"].Value;

                    if (rs.Fields["struc"].Value == System.DBNull.Value) // L-R 每個ReachID的最後資料
                    {
                        if (tmpRiv != prevRiv || tmpRea != prevRea)
                        {
                            if (rs.Fields["secno_1"].Value != System.DBNull.Value)
                            {
                                // Only a mark of exactly 1 is cleared; a secno 2 on the same row
                                // stays.
                                if (Convert.ToUInt16(rs.Fields["secno_1"].Value) == 1)
                                {
                                    rs.Fields["secno_1"].Value = null;
                                    rs.Fields["secnostruc1"].Value = null;
                                    rs.UpdateBatch(AffectEnum.adAffectCurrent);
                                }
                            }

                            if (rs.Fields["secno_2"].Value != System.DBNull.Value)
                            {
                                if (Convert.ToUInt16(rs.Fields["secno_2"].Value) == 1)
                                {
                                    rs.Fields["secno_2"].Value = null;
                                    rs.Fields["secnostruc2"].Value = null;
                                    rs.UpdateBatch(AffectEnum.adAffectCurrent);
                                }
                            }
                        }
                    }

                    prevRiv = tmpRiv;
                    prevRea = tmpRea;
                    rs.MoveNext();
                }

                //建立衺清單之左岸及右岸的主橋體控制點
                float staTmpL = (float)-9999;
                float staElvTmpL = (float)-9999;
                float staTmpR = (float)-9999;
                float staElvTmpR = (float)-9999;
                // Running count of structure rows in walk order; every structure row, not every
                // run, takes the next number in oddeven, e.g. a run of two Bridge rows gets 1 and
                // 2.
                int oddEven = 0;

                // Third pass over every TMP row: reads the gr points with the same river, reach
                // and rs, ordered by station, and stores the first point as the left end and the
                // last as the right end, each with station and elevation.
                rs.MoveFirst();
                while (!rs.EOF)
                {
                    //儲存於cs表單內
                    tmpRiv = Convert.ToString(rs.Fields["river"].Value);
                    tmpRea = Convert.ToString(rs.Fields["reach"].Value);
                    rsIDNum = (float)rs.Fields["rs"].Value;

                    // 建立【奇數較有順序】
                    if (rs.Fields["struc"].Value != System.DBNull.Value)
                    {
                        tmpStruc = (string)rs.Fields["struc"].Value;
                    }
                    else
                    {
                        tmpStruc = "";
                    }

                    // Reset for each row so a section without gr points gets -9999 in all four
                    // fields instead of the previous row's values.
                    staTmpL = (float)-9999;
                    staElvTmpL = (float)-9999;
                    staTmpR = (float)-9999;
                    staElvTmpR = (float)-9999;
                    // The float rs is matched within 0.0001 rather than with =, so small
                    // differences between the text form of rsIDNum and the stored value still
                    // match; river and reach pass through quoteSql.
                    stSql = "Select * From gr WHERE [river]='"   + quoteSql(tmpRiv) + 
                                                 "' And [reach]='"   + quoteSql(tmpRea) +
                                                 "' AND ABS([Rs]-" + rsIDNum + ") <= 0.0001 ORDER BY [station]";
                    rs2.Open(stSql, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);

                    // An empty recordset has both BOF and EOF set, so the ends are read only when
                    // at least one point exists; a single point gives the same left and right
                    // values.
                    if (!rs2.BOF)
                    {
                        if (!rs2.EOF)
                        {
                            rs2.MoveFirst();
                            staTmpL = (float)rs2.Fields["station"].Value;
                            staElvTmpL = (float)rs2.Fields["elevation"].Value;
                            rs2.MoveLast();
                            staTmpR = (float)rs2.Fields["station"].Value;
                            staElvTmpR = (float)rs2.Fields["elevation"].Value;
                        }
                    }
                    rs2.Close();

                    // All four values are written for every row, including the -9999 defaults.
                    rs.Fields["staL"].Value = staTmpL;
                    rs.Fields["staElvL"].Value = staElvTmpL;
                    rs.Fields["staR"].Value = staTmpR;
                    rs.Fields["staElvR"].Value = staElvTmpR;
                    rs.UpdateBatch(AffectEnum.adAffectCurrent);

                    if (rs.Fields["struc"].Value !=  System.DBNull.Value)
                    {
                        ++oddEven;
                        rs.Fields["oddeven"].Value = oddEven;
                        rs.UpdateBatch(AffectEnum.adAffectCurrent);
                    }
                    rs.MoveNext();
                }

                rs.Close();
                // true is returned only after all three passes have walked the whole table.
                return true;
            }
            catch (Exception ex)
            {
                // Logs the message, stack trace and this method's name, and reports the failure to
                // the caller as false rather than rethrowing.
                Program.writeToErrorLog(ex.Message, ex.StackTrace, System.Reflection.MethodBase.GetCurrentMethod().Name + "()");
                return false;
            }
        }

        /// <summary>
        /// Walks the TMP rows typed Bridge, Culvert or MultiOpen and works out a group count for
        /// each. A bridge takes its deck's numStruc. For culverts, the count is how many zones hold
        /// culverts: left of the left bank station, between the banks, and right of the right bank
        /// station. MultiOpen rows copy group and openType from multiOpen into struc. Each TMP row
        /// then receives bridge_group, culvert_group and their sum in group.
        /// </summary>
        static bool groupingStructure(ADODB.Connection mCon)
        {
            try
            {
                object recordsAffected = Missing.Value;
                ADODB.Recordset rsCs = new ADODB.Recordset();
                ADODB.Recordset rsCvr = new ADODB.Recordset();
                ADODB.Recordset rsDeck = new ADODB.Recordset();
                ADODB.Recordset rsStruc = new ADODB.Recordset();
                ADODB.Recordset rsSt = new ADODB.Recordset();
                string river = "";
                string reach = "";
                string tmpIDStruc = "";
                float rsNum = (float)-9999;
                float staBankL = (float)-9999;
                float staBankR = (float)-9999;
                float staTmp = (float)-9999;
                float cvrTmp = (float)-9999;
                // Names are compared exactly, so only rows whose -UP suffix was already stripped
                // match; plain rows with Null struc and other structure types are skipped.
                string stSql = "Select * From tmp Where struc='Bridge' Or struc='Culvert' Or struc='MultiOpen'";
                int bridgeGroup = -9999;
                int culvertGroup = -9999;
                bool locationLeft = false;
                bool locationRight = false;
                bool locationMiddle = false;

                rsStruc.Open(stSql, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                // On an empty selection BOF and EOF are both true, so the loop never runs and the
                // method still returns true.
                if (!rsStruc.EOF && !rsStruc.BOF)
                {
                    rsStruc.MoveFirst();// In order
                    while (!rsStruc.EOF)
                    {

                        river = (string)rsStruc.Fields["river"].Value;
                        reach = (string)rsStruc.Fields["reach"].Value;
                        rsNum = (float)rsStruc.Fields["rs"].Value;
                        tmpIDStruc = (string)rsStruc.Fields["struc"].Value;

                        // Both counts restart at 0 for each row, so a lookup that finds nothing,
                        // and every MultiOpen row, leaves 0 in both and in group.
                        bridgeGroup = 0;
                        culvertGroup = 0;

                        if (tmpIDStruc== "Bridge")
                        {
                            //計算Decks之分群
                            stSql = "Select * From deck Where river='" + quoteSql(river) + 
                                                          "' And reach='" + quoteSql(reach) + 
                                                          "' And rs=" + rsNum;

                            // rs is compared with = here, unlike the 0.0001 tolerance used against
                            // gr, so the deck row must hold the same value as the text written
                            // into the SQL.
                            rsDeck.Open(stSql, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                            if (!rsDeck.EOF && !rsDeck.BOF)
                            {
                                rsDeck.MoveFirst();
                                //Count how many spans from [numStruc]
                                if (rsDeck.Fields["numStruc"].Value != System.DBNull.Value)
                                {
                                    // Only the first deck row at this location is read; its
                                    // numStruc becomes the bridge group and is also written to the
                                    // struc rows of type Bridge at the same river, reach and rs.
                                    bridgeGroup = Convert.ToInt32(rsDeck.Fields["numStruc"].Value);
                                    stSql = "Update struc Set [bridge_group]=" + bridgeGroup + 
                                                            " Where river='" + quoteSql(river) + "' And reach='"+ quoteSql(reach) + "' And rs=" + rsNum + 
                                                            " And struc='Bridge'";
                                    mCon.Execute(stSql, out recordsAffected,0);
                                }
                            }
                            rsDeck.Close();
                        }


                        if (tmpIDStruc == "Culvert")
                        { 
                            //儲存於cs表單內
                            stSql = "Select * From cs Where river='" + quoteSql(river) + 
                                                         "' And reach='"+ quoteSql(reach) + 
                                                         "' And rs=" + rsNum;
                            rsCs.Open(stSql, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                            if (!rsCs.EOF && !rsCs.BOF)
                            {
                                rsCs.MoveFirst();
                                // Bank stations come from the first cs row at this location, and
                                // the (float) casts need both fields to come back as Singles.
                                staBankL = (float)rsCs.Fields["bankStaL"].Value;
                                staBankR = (float)rsCs.Fields["bankStaR"].Value;
                            }
                            rsCs.Close();

                            //計算Culvert之分群
                            culvertGroup = 0;
                            locationLeft = false;
                            locationRight = false;
                            locationMiddle = false;

                            // Culverts are read in ID order and only set flags for the zones in
                            // use: below the left bank station, between the banks inclusive, and
                            // at or beyond the right bank station.
                            stSql = "Select * From culvert Where river='" + quoteSql(river) + 
                                                             "' And reach='" + quoteSql(reach) +
                                                             "' And rs=" + rsNum + " Order By ID";
                            rsCvr.Open(stSql, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                            if (!rsCvr.EOF && !rsCvr.BOF)
                            {
                                rsCvr.MoveFirst();
                                while (!rsCvr.EOF)
                                {
                                    cvrTmp = (float)rsCvr.Fields["upstreamCenterlineStation"].Value;
                                    if (cvrTmp < staBankL)
                                    {
                                        locationLeft = true;
                                    }

                                    if (cvrTmp >= staBankL && cvrTmp <= staBankR)
                                    {
                                        locationMiddle = true;
                                    }


                                    if (cvrTmp >= staBankR)
                                    {
                                        locationRight = true;
                                    }
                                    rsCvr.MoveNext();
                                }
                            }
                            rsCvr.Close();

                            // Numbers go only to occupied zones and in left, middle, right order,
                            // so they stay consecutive, e.g. culverts only between the banks and
                            // to the right give middle 1 and right 2. culvertGroup ends equal to
                            // numGrp, the count of occupied zones from 0 to 3.
                            int numGrp=0;
                            if (locationLeft)
                            {
                                culvertGroup++;
                                numGrp++;

                                // Each zone is written twice with the same station range:
                                // culvert.group for the culvert rows and struc.culvert_group for
                                // the Culvert rows of struc at this place.
                                stSql = "Update culvert Set [group]=" + numGrp + 
                                        " Where river='" + quoteSql(river) + "' And reach='" + quoteSql(reach) + "' And rs=" + rsNum + 
                                        " And upstreamCenterlineStation < " + staBankL;
                                mCon.Execute(stSql, out recordsAffected, 0);

                                stSql = "Update struc Set [culvert_group]=" + numGrp +
                                        " Where river='" + quoteSql(river) + "' And reach='" + quoteSql(reach) + "' And rs=" + rsNum + " And struc='Culvert'" +
                                        " And upstreamCenterlineStation < " + staBankL ;
                                mCon.Execute(stSql, out recordsAffected, 0);
                            }

                            if (locationMiddle)
                            {
                                culvertGroup++;
                                numGrp++;

                                stSql = "Update culvert Set [group]=" + numGrp + 
                                        " Where river='" + quoteSql(river) + "' And reach='" + quoteSql(reach) + "' And rs=" + rsNum + 
                                        " And (upstreamCenterlineStation >= " + staBankL + " And upstreamCenterlineStation <= " + staBankR + ")";
                                mCon.Execute(stSql, out recordsAffected, 0);

                                stSql = "Update struc Set [culvert_group]=" + numGrp +
                                        " Where river='" + quoteSql(river) + "' And reach='" + quoteSql(reach) + "' And rs=" + rsNum + " And struc='Culvert'" +
                                        " And (upstreamCenterlineStation >= " + staBankL + " And upstreamCenterlineStation <= " + staBankR + ")";
                                mCon.Execute(stSql, out recordsAffected, 0);
                            }

                            if (locationRight)
                            {
                                culvertGroup++;
                                numGrp++;

                                stSql = "Update culvert Set [group]=" + numGrp +
                                        " Where river='" + quoteSql(river) + "' And reach='" + quoteSql(reach) + "' And rs=" + rsNum + 
                                        " And upstreamCenterlineStation > " + staBankR;
                                mCon.Execute(stSql, out recordsAffected, 0);

                                stSql = "Update struc Set [culvert_group]=" + numGrp +
                                        " Where river='" + quoteSql(river) + "' And reach='" + quoteSql(reach) + "' And rs=" + rsNum + " And struc='Culvert'" +
                                        " And upstreamCenterlineStation > " + staBankR ;
                                mCon.Execute(stSql, out recordsAffected, 0);
                            }
                        }

                        if (tmpIDStruc == "MultiOpen")
                        {
                            int moGroup = -9999;
                            float stagL = (float)-9999;
                            float stagR = (float)-9999;
                            string openStr = "";
                            // Each multiOpen row's group and openType go to the struc rows sharing
                            // river, reach, rs and both LEFTSTAGNUP and RIGHTSTAGNUP values,
                            // matched with = against stagL_up and stagR_up.
                            stSql = "Select * From multiOpen Where river='" + quoteSql(river) + 
                                                             "' And reach='" + quoteSql(reach) + 
                                                             "' And rs=" + rsNum + " Order By ID";
                            rsSt.Open(stSql, mCon, CursorTypeEnum.adOpenDynamic, LockTypeEnum.adLockBatchOptimistic, 0);
                            if (!rsSt.EOF && !rsSt.BOF)
                            {
                                rsSt.MoveFirst();
                                while (!rsSt.EOF)
                                {
                                    // (Int16), (float) and (string) unbox directly, so group must
                                    // come back as a 16-bit integer and the stations as Singles,
                                    // otherwise the cast throws and the catch returns false.
                                    moGroup = (Int16)rsSt.Fields["group"].Value;
                                    stagL = (float)rsSt.Fields["LEFTSTAGNUP"].Value;
                                    stagR = (float)rsSt.Fields["RIGHTSTAGNUP"].Value;
                                    openStr = (string)rsSt.Fields["openType"].Value;
                                    stSql = "Update struc Set mo_group=" + moGroup + 
                                                          ",openType='" + quoteSql(openStr) + 
                                                          "' Where river='" + quoteSql(river) + 
                                                          "' And reach='" + quoteSql(reach) + 
                                                          "' And rs=" + rsNum +
                                                          " And stagL_up=" + stagL +
                                                          " And stagR_up=" + stagR;
                                    mCon.Execute(stSql, out recordsAffected, 0);
                                    rsSt.MoveNext();
                                }
                            }
                            rsSt.Close();
                        }
                        // Written on the TMP row for every selected structure; only one of the two
                        // counts is set for a given type, so group equals that one, e.g. culverts
                        // in two zones give 0, 2 and 2.
                        rsStruc.Fields["bridge_group"].Value = bridgeGroup;
                        rsStruc.Fields["culvert_group"].Value = culvertGroup;
                        rsStruc.Fields["group"].Value = bridgeGroup + culvertGroup;
                        rsStruc.UpdateBatch(AffectEnum.adAffectCurrent);
                        rsStruc.MoveNext();
                    }
                }
                rsStruc.Close();
                return true;
            }
            catch (Exception ex)
            {
                // Same handling as in createStrucOrder: the error is logged, false is returned,
                // and updates already executed stay in place.
                Program.writeToErrorLog(ex.Message, ex.StackTrace, System.Reflection.MethodBase.GetCurrentMethod().Name + "()");
                return false;
            }
        }
    }
}
