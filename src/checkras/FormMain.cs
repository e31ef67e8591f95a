/*
 * Builds the main window in code and drives one check of a HEC-RAS plan. openProject reads the
 * .prj file into the plan lists and units, openPlan reads a plan's geometry and flow file names
 * and the flow file's profile names, and the user gives profiles frequencies in the grid. run
 * checks the input, re-reads the plan, turns the frequencies into the profile settings through
 * setFrequencies, and calls runPlan to load the plan into its own database and fill its report
 * table. The static cur* fields, plan lists and Program and ExtractData fields carry state between
 * these steps, so openPlan must come before setFrequencies and runPlan. showReport shows that
 * report table, and edits to comments and flags go straight back through saveComment.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace checkras
{
    //the program's main window: the user opens a HEC-RAS project, chooses its plan and profiles, runs the
    //checks, reviews the report with comments and flags, and prints it to PDF
    public class FormMain : Form
    {
        //files of the checked HEC-RAS project, named in the pdf report
        public static string curProjectFile = "";
        /// <summary>
        /// Set by openProject and openPlan and read by runPlan; openPlan sets curPlanFile before it
        /// checks the geometry and flow files, so it names the last plan tried even when that
        /// fails.
        /// </summary>
        public static string curPlanFile = "";
        public static string curGeomFile = "";
        public static string curFlowFile = "";
        //unit number that strucCheck takes: 1 English Units, 2 SI Units
        public static int curUnit = 1;
        //plan files the project lists, their titles, and the project's current plan
        public static ArrayList planFiles = new ArrayList();
        /// <summary>
        /// planFiles and planTitles are filled together, so index i of either, and of the plan
        /// box's items, is the same plan; currentPlan is such an index.
        /// </summary>
        public static ArrayList planTitles = new ArrayList();
        public static int currentPlan = 0;
        //frequency of the natural profile that the checks take (the profiles are ExtractData.profileNA and ExtractData.profileFW)
        public static string frequencyNA = "1%-annual-chance";

        //the frequencies a profile may be given, most frequent first
        public static readonly string[] frequencies = { "50%-annual-chance", "10%-annual-chance", "4%-annual-chance",
            "2%-annual-chance", "1%-annual-chance", "0.2%-annual-chance" };

        private TextBox txtProject = new TextBox();
        private ComboBox cboPlan = new ComboBox();
        private Label lblUnits = new Label();
        private DataGridView gridProfiles = new DataGridView();
        private TextBox txtSurcharge = new TextBox();
        private DataGridView gridReport = new DataGridView();
        private CheckBox chkHelpLinks = new CheckBox();
        /// <summary>
        /// True while showReport fills gridReport, so that the rows it adds are not written back to
        /// the database by the CellValueChanged handler.
        /// </summary>
        private bool showingReport = false;
        private StatusStrip statusStrip = new StatusStrip();
        private ToolStripProgressBar toolStripProgressBar1 = new ToolStripProgressBar();
        private ToolStripStatusLabel lblStatus = new ToolStripStatusLabel();

        public FormMain()
        {
            // userDataPath is set first because sysDbFile is built from it, and
            // createSystemDatabase needs sysDbFile.
            Program.userDataPath = Program.getUserFolder();
            Program.messageStatusList = new System.Collections.Generic.List<string>();
            Program.createSystemDatabase();

            Text = "cHECk-RAS";
            Width = 900;
            Height = 640;

            Label lblProject = new Label { Text = "HEC-RAS project:", Location = new Point(10, 14), AutoSize = true };
            txtProject.SetBounds(120, 10, 560, 24);
            Button btnBrowse = new Button { Text = "Browse...", Location = new Point(690, 9), Width = 80 };
            Button btnOpen = new Button { Text = "Open", Location = new Point(780, 9), Width = 80 };
            Label lblPlan = new Label { Text = "Plan:", Location = new Point(10, 48), AutoSize = true };
            cboPlan.SetBounds(120, 44, 400, 24);
            cboPlan.DropDownStyle = ComboBoxStyle.DropDownList;
            lblUnits.SetBounds(540, 48, 200, 24);
            Label lblSurcharge = new Label { Text = "Allowed floodway surcharge:", Location = new Point(10, 82), AutoSize = true };
            txtSurcharge.SetBounds(190, 78, 60, 24);
            txtSurcharge.Text = "1.0";

            gridProfiles.SetBounds(10, 112, 500, 160);
            gridProfiles.AllowUserToAddRows = false;
            gridProfiles.RowHeadersVisible = false;
            gridProfiles.Columns.Add(new DataGridViewTextBoxColumn { Name = "profile", HeaderText = "Profile", ReadOnly = true, Width = 200 });
            DataGridViewComboBoxColumn colFrequency = new DataGridViewComboBoxColumn { Name = "frequency", HeaderText = "Frequency", Width = 260 };
            // The empty item means the profile gets no frequency; these item texts are the strings
            // setFrequencies compares with.
            colFrequency.Items.Add("");
            colFrequency.Items.Add("Floodway");
            colFrequency.Items.AddRange(frequencies);
            gridProfiles.Columns.Add(colFrequency);

            Button btnRun = new Button { Text = "Run", Location = new Point(530, 112), Width = 100 };
            Button btnPdf = new Button { Text = "PDF report", Location = new Point(530, 146), Width = 100 };
            chkHelpLinks.SetBounds(530, 180, 200, 24);
            chkHelpLinks.Text = "Help links in the PDF";

            gridReport.SetBounds(10, 282, 860, 280);
            gridReport.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            gridReport.AllowUserToAddRows = false;
            gridReport.AllowUserToDeleteRows = false;
            gridReport.RowHeadersVisible = false;
            // Each grid column is named like a field of the report table, because showReport fills
            // a row by looking every column name up in the recordset; only comments and flag can
            // be edited, and the hidden id is the key saveComment updates by.
            foreach (string column in new string[] { "id", "river", "reach", "rs", "struc", "checkType", "messageId", "message", "comments" })
            {
                gridReport.Columns.Add(new DataGridViewTextBoxColumn { Name = column, HeaderText = column, ReadOnly = column != "comments" });
            }
            gridReport.Columns.Add(new DataGridViewCheckBoxColumn { Name = "flag", HeaderText = "flag" });
            gridReport.Columns["id"].Visible = false;
            gridReport.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            gridReport.Columns["message"].FillWeight = 400;
            gridReport.Columns["comments"].FillWeight = 200;
            // Writes every edit of a comment or flag to the plan's project database at once; a
            // comment cell left null gives "" through Convert.ToString.
            gridReport.CellValueChanged += delegate (object sender, DataGridViewCellEventArgs e)
            {
                if (!showingReport && e.RowIndex >= 0 && (gridReport.Columns[e.ColumnIndex].Name == "comments" || gridReport.Columns[e.ColumnIndex].Name == "flag"))
                {
                    DataGridViewRow row = gridReport.Rows[e.RowIndex];
                    saveComment(projectDbFile(curPlanFile), Convert.ToInt32(row.Cells["id"].Value), Convert.ToString(row.Cells["comments"].Value), Convert.ToBoolean(row.Cells["flag"].Value));
                }
            };
            // A checkbox cell keeps its new value in edit mode until the cell is left, so EndEdit
            // commits it here and CellValueChanged saves the flag on the click itself.
            gridReport.CellContentClick += delegate (object sender, DataGridViewCellEventArgs e)
            {
                if (e.RowIndex >= 0 && gridReport.Columns[e.ColumnIndex].Name == "flag")
                {
                    gridReport.EndEdit();
                }
            };

            statusStrip.Items.Add(toolStripProgressBar1);
            statusStrip.Items.Add(lblStatus);

            Controls.AddRange(new Control[] { lblProject, txtProject, btnBrowse, btnOpen, lblPlan, cboPlan, lblUnits,
                lblSurcharge, txtSurcharge, gridProfiles, btnRun, btnPdf, chkHelpLinks, gridReport, statusStrip });

            // A file chosen here is opened at once; the Open button reads whatever path is typed
            // in the box.
            btnBrowse.Click += delegate
            {
                OpenFileDialog dlg = new OpenFileDialog { Filter = "HEC-RAS project (*.prj)|*.prj" };
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    txtProject.Text = dlg.FileName;
                    openProjectFile();
                }
            };
            btnOpen.Click += delegate { openProjectFile(); };
            // openProjectFile also sets SelectedIndex, which raises this event, so opening a
            // project shows its current plan.
            cboPlan.SelectedIndexChanged += delegate { showPlan(); };
            btnRun.Click += delegate { run(); };
            btnPdf.Click += delegate { printPdf(); };
        }

        /// <summary>
        /// Checks in this order: a plan is chosen, the surcharge parses as a number, no ras process
        /// is open, the plan and frequencies, then the computed results file; the first that fails
        /// shows its message (openPlan and setFrequencies show their own) and stops.
        /// </summary>
        private void run()
        {
            float surcharge;
            if (cboPlan.SelectedIndex < 0)
            {
                MessageBox.Show("Open a HEC-RAS project and choose a plan first.", "cHECk-RAS");
                return;
            }
            if (!float.TryParse(txtSurcharge.Text, out surcharge))
            {
                MessageBox.Show("The allowed floodway surcharge must be a number.", "cHECk-RAS");
                return;
            }
            if (Program.IsProcessOpen("ras"))
            {
                MessageBox.Show("HEC-RAS is running: save the project and close HEC-RAS before checking it.", "cHECk-RAS");
                return;
            }
            // The plan is read again, so a file changed since it was shown is taken as it is now;
            // setFrequencies runs only when openPlan succeeds, because it walks the profile list
            // that openPlan rebuilds.
            if (!openPlan(curPlanFile) || !setFrequencies(chosenFrequencies()))
            {
                return;
            }
            if (!File.Exists(ExtractData.outputTable(curPlanFile)))
            {
                MessageBox.Show("The computed results " + ExtractData.outputTable(curPlanFile) + " are not there: run the plan in HEC-RAS first.", "cHECk-RAS");
                return;
            }
            Cursor = Cursors.WaitCursor;
            lblStatus.Text = "Checking " + Path.GetFileName(curPlanFile) + "...";
            bool done = runPlan(projectDbFile(curPlanFile), surcharge, toolStripProgressBar1);
            Cursor = Cursors.Default;
            lblStatus.Text = done ? "Checked " + Path.GetFileName(curPlanFile) : "";
            if (!done)
            {
                MessageBox.Show("The check did not finish; the error log in " + Program.userDataPath + " says why.", "cHECk-RAS");
            }
            // The report is shown even when the check failed, with whatever the report table holds
            // then.
            showReport();
        }

        //shows the report of the chosen plan's project database, when it has been run before
        private void showReport()
        {
            // The grid is emptied first, so a plan that has no project database yet shows an empty
            // report.
            gridReport.Rows.Clear();
            string dbFile = projectDbFile(curPlanFile);
            if (!File.Exists(dbFile))
            {
                return;
            }
            ADODB.Connection mCon = new ADODB.ConnectionClass();
            ADODB.Recordset rs = new ADODB.RecordsetClass();
            mCon.Open(Program.connectionString(dbFile), "", "", 0);
            rs.Open("Select * From report Order By id", mCon, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockReadOnly, 0);
            showingReport = true;
            while (!rs.EOF)
            {
                // One value per grid column, taken from the field of the same name, so the report
                // table needs a field for each of the ten columns, flag included; rows come in id
                // order.
                object[] values = new object[gridReport.Columns.Count];
                for (int i = 0; i < values.Length; i++)
                {
                    values[i] = rs.Fields[gridReport.Columns[i].Name].Value;
                }
                gridReport.Rows.Add(values);
                rs.MoveNext();
            }
            showingReport = false;
            rs.Close();
            mCon.Close();
        }

        //saves a comment and flag of a report row; report_old gets them too, so that the next run carries them over
        public static void saveComment(string curDbPath, int id, string comments, bool flag)
        {
            try
            {
                object ra;
                ADODB.Connection mCon = new ADODB.ConnectionClass();
                mCon.Open(Program.connectionString(curDbPath), "", "", 0);
                // Single quotes in the comment are doubled for the SQL text, e.g. don't becomes
                // 'don''t'; the flag is written as True or False, the text of the bool.
                mCon.Execute("Update report Set comments='" + comments.Replace("'", "''") + "',flag=" + flag + " Where id=" + id, out ra, 0);
                // report_old takes the comment and flag on every row with the same river, reach,
                // rs and messageId as report row id, so struc and checkType do not narrow the
                // match.
                mCon.Execute("Update report_old Set comments='" + comments.Replace("'", "''") + "',flag=" + flag
                    + " Where Exists (Select * From report Where report.id=" + id + " And report.river=report_old.river And report.reach=report_old.reach"
                    + " And report.rs=report_old.rs And report.messageId=report_old.messageId)", out ra, 0);
                mCon.Close();
            }
            catch (Exception ex)
            {
                // Failures are only logged; the user sees no message and the grid keeps the edit.
                Program.writeToErrorLog(ex.Message, ex.StackTrace, "saveComment()");
            }
        }

        private void printPdf()
        {
            if (!File.Exists(projectDbFile(curPlanFile)))
            {
                MessageBox.Show("Run the check of this plan first.", "cHECk-RAS");
                return;
            }
            // The suggested name is the plan file's name without its extension, e.g. Sample.p01
            // gives Sample.pdf.
            SaveFileDialog dlg = new SaveFileDialog { Filter = "PDF (*.pdf)|*.pdf", FileName = Path.GetFileNameWithoutExtension(curPlanFile) + ".pdf" };
            if (dlg.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            if (PdfReportGenerator.createPdf(dlg.FileName, projectDbFile(curPlanFile), Program.connectionString(Program.sysDbFile), chkHelpLinks.Checked))
            {
                lblStatus.Text = "PDF report written: " + dlg.FileName;
            }
            else
            {
                MessageBox.Show("The PDF report could not be written; the error log in " + Program.userDataPath + " says why.", "cHECk-RAS");
            }
        }

        private void openProjectFile()
        {
            // Plans and profiles are cleared first, so a project that cannot be opened leaves both
            // lists empty.
            cboPlan.Items.Clear();
            gridProfiles.Rows.Clear();
            if (!openProject(txtProject.Text.Trim()))
            {
                return;
            }
            lblUnits.Text = ExtractData.unitName;
            cboPlan.Items.AddRange(planTitles.ToArray());
            if (cboPlan.Items.Count > 0)
            {
                cboPlan.SelectedIndex = currentPlan;
            }
        }

        private void showPlan()
        {
            gridProfiles.Rows.Clear();
            // The plan box's index is also the index into planFiles, since its items were added
            // from planTitles in the same order.
            if (cboPlan.SelectedIndex < 0 || !openPlan((string)planFiles[cboPlan.SelectedIndex]))
            {
                return;
            }
            foreach (string profile in Program.profileList)
            {
                // Every profile starts with the empty frequency, so frequencies have to be given
                // again each time a plan is shown.
                gridProfiles.Rows.Add(profile, "");
            }
            showReport();
        }

        //frequencies the user gave the profiles, in profile order
        private string[] chosenFrequencies()
        {
            // One entry per grid row, in the row order showPlan took from Program.profileList,
            // which is the order setFrequencies indexes by.
            string[] chosen = new string[gridProfiles.Rows.Count];
            for (int i = 0; i < chosen.Length; i++)
            {
                chosen[i] = Convert.ToString(gridProfiles.Rows[i].Cells["frequency"].Value);
            }
            return chosen;
        }

        //reads the project file: units, plans and current plan
        public static bool openProject(string prjFile)
        {
            if (prjFile == "" || !File.Exists(prjFile))
            {
                MessageBox.Show("The HEC-RAS project file " + (prjFile == "" ? "is not given." : prjFile + " is not there."), "cHECk-RAS");
                return false;
            }
            try
            {
                // The plan lists and currentPlan are reset before reading; the units are not, and
                // change only when a units line is read.
                curProjectFile = prjFile;
                planFiles = new ArrayList();
                planTitles = new ArrayList();
                currentPlan = 0;
                string current = "";
                foreach (string line in File.ReadAllLines(prjFile))
                {
                    if (line.Trim() == "English Units" || line.Trim() == "SI Units")
                    {
                        ExtractData.unitName = line.Trim();
                        curUnit = line.Trim() == "English Units" ? 1 : 2;
                    }
                    else if (line.StartsWith("Current Plan="))
                    {
                        // What follows the 13 characters of "Current Plan=" is compared below with
                        // plan file extensions, e.g. p02.
                        current = line.Substring(13).Trim();
                    }
                    else if (line.StartsWith("Plan File="))
                    {
                        // The entry is an extension put on the project's path, e.g. Plan File=p01
                        // with Sample.prj gives Sample.p01.
                        string planFile = Path.ChangeExtension(prjFile, line.Substring(10).Trim());
                        string title = Path.GetFileName(planFile);
                        // A plan file that is missing or has no Plan Title line is listed under
                        // its file name, and with several title lines the last wins; a missing
                        // file is still listed, and openPlan reports it when chosen.
                        if (File.Exists(planFile))
                        {
                            foreach (string planLine in File.ReadAllLines(planFile))
                            {
                                if (planLine.StartsWith("Plan Title="))
                                {
                                    title = planLine.Substring(11).Trim();
                                }
                            }
                        }
                        planFiles.Add(planFile);
                        planTitles.Add(title);
                    }
                }
                for (int i = 0; i < planFiles.Count; i++)
                {
                    // Current Plan=p02 matches Sample.p02, so with plans p01 and p02 currentPlan
                    // becomes 1; with no match it stays 0, the first plan.
                    if (Path.GetExtension((string)planFiles[i]).TrimStart('.') == current)
                    {
                        currentPlan = i;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Program.writeToErrorLog(ex.Message, ex.StackTrace, "openProject()");
                MessageBox.Show("The HEC-RAS project file " + prjFile + " cannot be read.", "cHECk-RAS");
                return false;
            }
        }

        //reads the plan file's geometry and flow files, and the flow file's profiles
        public static bool openPlan(string planFile)
        {
            try
            {
                if (!File.Exists(planFile))
                {
                    MessageBox.Show("The plan file " + planFile + " is not there.", "cHECk-RAS");
                    return false;
                }
                curPlanFile = planFile;
                curGeomFile = "";
                curFlowFile = "";
                foreach (string line in File.ReadAllLines(planFile))
                {
                    if (line.StartsWith("Geom File="))
                    {
                        // Like the plan entries these are extensions on the plan's path; the last
                        // line of each kind wins, and an empty value means the plan names none.
                        curGeomFile = Path.ChangeExtension(planFile, line.Substring(10).Trim());
                    }
                    else if (line.StartsWith("Flow File="))
                    {
                        curFlowFile = Path.ChangeExtension(planFile, line.Substring(10).Trim());
                    }
                }
                foreach (string file in new string[] { curGeomFile, curFlowFile })
                {
                    // Both must be named and present; an unnamed file shows an empty name in the
                    // message.
                    if (file == "" || !File.Exists(file))
                    {
                        MessageBox.Show("The geometry or flow file " + file + " that the plan names is not there.", "cHECk-RAS");
                        return false;
                    }
                }
                Program.profileList = new ArrayList();
                foreach (string line in File.ReadAllLines(curFlowFile))
                {
                    if (line.StartsWith("Profile Names="))
                    {
                        // Names are split on commas and kept untrimmed, e.g. Profile Names=PF 1,PF
                        // 2 gives "PF 1" and "PF 2"; several such lines add up.
                        Program.profileList.AddRange(line.Substring(14).Split(','));
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Program.writeToErrorLog(ex.Message, ex.StackTrace, "openPlan()");
                MessageBox.Show("The plan file " + planFile + " cannot be read.", "cHECk-RAS");
                return false;
            }
        }

        //the project database of a plan: Sample.p01 -> Sample.p01.mdb
        public static string projectDbFile(string planFile)
        {
            return planFile + ".mdb";
        }

        //Run: loads the chosen plan into its project database, runs the checks into the report,
        //and carries the user's comments and flags over from the previous run
        public static bool runPlan(string curDbPath, float aSurcharge, ToolStripProgressBar toolStripProgressBar1)
        {
            ADODB.Connection sysCon = new ADODB.ConnectionClass();
            sysCon.Open(Program.connectionString(Program.sysDbFile), "", "", 0);
            bool done = ExtractData.loadPlan(curGeomFile, curPlanFile, curFlowFile, curDbPath, sysCon, toolStripProgressBar1);
            // If loadPlan fails, the report table is not touched and the previous report stays.
            if (done)
            {
                object ra;
                ADODB.Connection mCon = new ADODB.ConnectionClass();
                mCon.Open(Program.connectionString(curDbPath), "", "", 0);
                // The report is emptied before the checks so that it holds only this run's rows.
                mCon.Execute("Delete * From report", out ra, 0);
                Program.messageStatusList.Clear();
                // The && chain stops at the first check that returns false, so later checks and
                // updateReportTable do not run; the floodway check is skipped, counting as passed,
                // without a Floodway profile, and the profile comparison needs at least two
                // profiles with a frequency, Floodway included, e.g. one at 1% and one as Floodway
                // give 2.
                done = Program.xsCheck(sysCon, mCon, ExtractData.profileNA, frequencyNA)
                    && Program.ntCheck(sysCon, mCon)
                    && Program.strucCheck(sysCon, mCon, ExtractData.profileNA, ExtractData.profileFW, curUnit)
                    && (ExtractData.profileFW == "" || Program.fwCheck(sysCon, mCon, ExtractData.profileFW, ExtractData.profileNA, aSurcharge))
                    && (ExtractData.multipleProfileList.Count <= 1 || Program.multipleProfileCheck(sysCon, mCon, ExtractData.multipleProfileList))
                    && Program.updateReportTable(mCon);
                mCon.Close();
            }
            sysCon.Close();
            return done;
        }

        //gives each profile of Program.profileList its frequency ("" for none) and sets what the checks read
        public static bool setFrequencies(string[] chosen)
        {
            // All outputs are reset first, so profiles left empty clear what a previous run set.
            ExtractData.multipleProfileList = new ArrayList();
            ExtractData.profileFW = "";
            ExtractData.profileNA = "";
            Program.lowestFrequency = "";
            Program.highestFrequency = "";
            int lowest = -1, highest = frequencies.Length;
            for (int i = 0; i < Program.profileList.Count; i++)
            {
                string profile = (string)Program.profileList[i];
                // A null cell counts as no frequency, and such a profile takes no part in any of
                // the outputs.
                string frequency = chosen[i] ?? "";
                if (frequency == "")
                {
                    continue;
                }
                // Each given profile adds "name;frequency", e.g. "PF 1;1%-annual-chance", the
                // Floodway one as well.
                ExtractData.multipleProfileList.Add(profile + ";" + frequency);
                if (frequency == "Floodway")
                {
                    // With several Floodway profiles the last one wins; Floodway is not ranked
                    // with the frequencies.
                    ExtractData.profileFW = profile;
                    continue;
                }
                // order is the index in frequencies, 0 for 50% up to 5 for 0.2%: lowest keeps the
                // largest index and highest the smallest, starting from -1 and 6 so the first
                // frequency sets both; e.g. 10% and 1% give lowestFrequency 1%-annual-chance and
                // highestFrequency 10%-annual-chance.
                int order = Array.IndexOf(frequencies, frequency);
                if (order > lowest)
                {
                    lowest = order;
                    Program.lowestFrequency = frequency;
                }
                if (order < highest)
                {
                    highest = order;
                    Program.highestFrequency = frequency;
                }
                if (frequency == frequencyNA)
                {
                    // If several profiles carry frequencyNA, the last one is taken.
                    ExtractData.profileNA = profile;
                }
            }
            Program.onlyOneFrequency = frequencyNA;
            // Without a profile of frequencyNA, false makes run stop before anything is checked;
            // the outputs set above stay as they are.
            if (ExtractData.profileNA == "")
            {
                MessageBox.Show("Give one profile the 1%-annual-chance frequency.", "cHECk-RAS");
                return false;
            }
            return true;
        }
    }
}
