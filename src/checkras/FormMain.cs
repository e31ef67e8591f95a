using System;
using System.Windows.Forms;

namespace checkras
{
    //the program's main window
    public class FormMain : Form
    {
        //files of the checked HEC-RAS project, named in the pdf report
        public static string curProjectFile = "";
        public static string curPlanFile = "";
        public static string curGeomFile = "";
        public static string curFlowFile = "";

        public FormMain()
        {
            Text = "cHECk-RAS";
            Width = 900;
            Height = 600;
        }
    }
}
