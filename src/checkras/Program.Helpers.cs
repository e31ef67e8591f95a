using System;
using System.IO;
using System.Windows.Forms;

namespace checkras
{
    internal static partial class Program
    {
        /// <summary>
        /// Returns the full path of the BRAROTRA\cHECk-RAS folder under the user's Application Data
        /// folder, creating both levels when they are missing. Returns an empty string, never null,
        /// in three cases: Application Data cannot be found, the folder still does not exist
        /// afterwards, or any step throws. Callers must treat "" as no usable folder.
        /// </summary>
        public static String getUserFolder()
        {
            //Locates the user's Application Data folder and checks to see if the cHECK_RAS directory exists,
            //returning an empty string if the Application Data folder or cHECK_RAS directory
            //does not exist.

            try
            {
                String userFolder = "";
                String appdataFolder = "";
             
                //Application data directory if found on this machine.
                appdataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                //Application Data folder exists.
                if (appdataFolder != "")
                {
                    // The returned path is composed before any directory is created, so the
                    // existence check below tests exactly the string that will be handed back.
                    userFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                        + Path.DirectorySeparatorChar + "BRAROTRA" + Path.DirectorySeparatorChar + "cHECk-RAS";
                    // The parent is created before the child. Each level is created only when
                    // missing, so repeated calls leave existing folders and their contents
                    // untouched.
                    appdataFolder = appdataFolder + Path.DirectorySeparatorChar + "BRAROTRA";
                    if (!Directory.Exists(appdataFolder))
                    {
                        Directory.CreateDirectory(appdataFolder);
                    }
                    appdataFolder = appdataFolder + Path.DirectorySeparatorChar + "cHECk-RAS";
                    if (!Directory.Exists(appdataFolder))
                    {
                        Directory.CreateDirectory(appdataFolder);
                    }

                    // Confirms the folder really exists after creation before the path is
                    // returned; otherwise the caller gets an empty string.
                    if (!Directory.Exists(userFolder))
                    {
                        userFolder = "";
                    }
                }

                // Prints an empty line when no folder is available.
                Console.WriteLine(userFolder);
                return userFolder;
            }
            catch (Exception e)
            {
                // Any failure, such as denied access while creating a directory, is logged under
                // this method's name. The caller then gets an empty string rather than an
                // exception.
                writeToErrorLog(e.Message, e.StackTrace, "getUserFolder()");
                return "";
            }

        }

        /// <summary>
        /// This class houses everything related to the blockage option within
        /// the sum file.  Each blockage option consists of two pressure stations
        /// or a pressure station and an area as well as an elevation.
        /// </summary>
        /// 
        public struct blockOptClass
        {
            //Store the name of the river.
            public string river;

            //Store the name of the reach.
            public string reach;

            //Store the river station of the stored blockage option.
            public float rs;

            //Store the pressure station on the left-hand side of this
            //blockage option
            public float stal;

            //Store the pressure station on the right-hand side of this
            //blockage option.
            public float star;

            //Store the elevation of this blockage option.
            public float elev;

            //Store the ground elevation of this blockage option.  This comes
            //from the XS file.
            public float grelev;
        }

        /// <summary>
        /// Like the other structs here, this is a value type. Assigning it, or reading it out of a
        /// list, yields a copy, so a changed copy must be written back to take effect. Every field
        /// is kept as text, so stations and slopes must be parsed before any arithmetic.
        /// </summary>
        public struct fwSumClass
        {
            //Store the river for this free-weir option.
            public string river;

            //Store the reach for this free-weir option.
            public string reach;

            //Store the river station for this free-weir option.
            public string rs;

            //Store the method for this free-weir option.
            public string method;

            //Store the surcharge amount for this free-weir option.
            public string surcharge;

            //Store the upstream and downstream stations
            //as well as their corresponding insertion values.
            public string encstal;
            public string encstar;
            public string effstal;
            public string effstar;
            public string leftslope;
            public string rightslope;

            //Store the structure associated with this free-weiroption.
            public string struc;
            public string lateralWeirstation;
        }

        /// <summary>
        /// Value type, so its fields default to zero when not assigned, and copies do not share
        /// changes.
        /// </summary>
        public struct ineffClass
        {
            public float stal;
            public float star;
            public float elev;
        }

        /// <summary>
        /// This structure houses the rating curve table and it's bounds.
        /// </summary>
        public struct ratingCurveClass
        {
            //Store the river for this structure.
            public string river;

            //Store the reach for this structure.
            public string reach;

            //Store the structure name for this structure.
            public string struc;

            //Store the cross-section for this structure.
            public float rs;

            //Store the rating curve value associated with this structure.
            public float value;
        }

        /// <summary>
        /// This structure is the structure portion of the SUM FILE.
        /// </summary>
        public struct strucClass
        {
            //Upstream abutment station, left and right abutment
            //station.
            public float abutstlu;
            public float abutstru;

            //Manning's n for the upstream bridge and the
            //max distance in the approaches.
            public float mntprdu;
            public float mxlocdu;

            //Downstream left and right abutment station.
            public float abutstld;
            public float abutstrd;

            //Left and Right managing n's for the upstream and downstream.
            public float lmntprdu;
            public float rmntprdu;
            public float lmntprdd;
            public float rmntprdd;

            //Manning's n for the downstream bridge and the max
            //distance away from the approaches?
            public float mntprdd;
            public float mxlocdd;

            //Profile effective stations.
            public float ineffstalu;
            public float ineffstaru;
            public float ineffstald;
            public float ineffstard;
            public float staglu;
            public float stagru;
            public float stagld;
            public float stagrd;

            //Chanel top widths for the upstream and downstream.
            public float lifstacompu;
            public float rifstacompu;
            public float lifstacompd;
            public float rifstacompd;

            //Type of flow...
            public string typeFlow;

            //Store the river.
            public string river;

            //Store the reach.
            public string reach;

            //Store the cross-section.
            public float rs;

            //Section number...
            public float secno1;
            public float secno2;
            public float secno3;
            public float secno4;
            public float secno1_1;
            public float secno2_1;
            public float secno3_1;
            public float secno4_1;
            public float secno1_2;
            public float secno2_2;
            public float secno3_2;
            public float secno4_2;

            //Area of opening and velocity??
            public float bropenarea;
            public float bropenvel;
            public float convtotal;
            public float minelweirflow;
            public float criteria;
            public float wselv;
            public float critws;
            public float inletcd;
            public float outletcd;

            //Store the structure name.,
            public string struc;

            //Store the structure from the second, ineffective table.
            public string struc2;

            //Store the data.
            public string strucName;
            public string strucType;
            public string typematerial;
            public string profile;
            public string frequency;
            public float upDist;
            public float dnDist;
            public float deckWidth;
            public float minChElv3;
            public float minChElv;
            public float rise;
            public float culvlength;

            //Energy grade lines.
            public float egel4;
            public float egel3;
            public float egel2;
            public float egel1;

            //Manning's n.
            public float mntprd;

            //Water surface elevations.
            public float wsel1;
            public float wsel2;
            public float wsel3;
            public float wsel4;

            public float culvinvertup;
            public float culvinvertdn;
            public float culvwsin;
            public float culvwsout;
            public float culvarea;
            public float culvq;
            public float qtotal;
            public float qweir;

            //Loss coefficient.
            public float entlosscoeff, extlosscoeff, entloss;

            //n value values.
            public float nval;
            public float nvaldef1;
            public float nvaldef2;
            public float scale;
            public float chart;
            public float centersta, centersta2, centersta3, centersta1, centersta4;

            //High flow method and the low flow method.
            public int highflowmethod, lowflowmethod, frequencyOrder;

            //Friction component, weight component and the pressure flow component which is either true or false.
            public bool frictioncomponent, weightcomponent, pressureflowcomponent, multiStruc;

            //Name of the gate...
            public string gatename;

            public float qgate;
            public float gateheight;
            public float gateopen;

            //Gate opening and it's height.
            public float gateopenht;
            public float velhead1;
            public float velhead2;
            public float velhead3;
            public float velhead4;

            //Number of structures, number of bridges and the number of culverts.
            public int numStruc;
            public int numBridge;
            public int numCulvert;
            public float chnl4, chnl3, chnl2, chnl1;
            public float openHeight;

            //skew...
            public bool abutmendSkew;

            //Track the stations and elevations for the guard rail, ground and road.
            public float grrdStalst, grrdElvlst, grrdStaLast, grrdElvLast, grStalst, grElvlst, grStaLast, grElvLast, rdStalst, rdElvlst, rdStaLast, rdElvLast;

            //Width of the upstream and downstream sides of the structure.
            public float topwidact1, topwidact2, topwidact3, topwidact4;
            public float egel, topwidact;
            public float chnlUp, chnlDn;
        }

        /* STRUCTURE CLASS ENDS HERE */
    }

    // define a class to hold user messages
    public class messageClass
    {
        public string messageid { get; set; }
        public string message { get; set; }
    }

    // define a class to hold boundary conditions read from the bo file
    // one set of boundary conditions per profile
    public class boundaryClass
    {
        public string river { get; set; }
        public string reach { get; set; }
        public string profile { get; set; }
        public String frequency { get; set; }
        public float upType { get; set; }
        public float dnType { get; set; }
        public float upSlope { get; set; }
        public float dnSlope { get; set; }
        public float upKnownWs { get; set; }
        public float dnKnownWs { get; set; }
        /// <summary>
        /// These status flags default to false until they are set.
        /// </summary>
        public bool upDischargeStatus { get; set; }
        public bool upWsElevStatus { get; set; }
        public bool dnDischargeStatus { get; set; }
        public bool dnWsElevStatus { get; set; }
        public float critWs { get; set; }
        public float wsElev { get; set; }
    }

    /// <summary>
    /// Replaces every character outside a fixed allowed set with a space. The result never changes
    /// length.
    /// </summary>
    public class StringCleaner
    {
        /// <summary>
        /// Null input returns null, and an empty string returns an empty string. Example:
        /// "C:\Data\run?1.txt" becomes "C:\Data\run 1.txt".
        /// </summary>
        public static string CleanString(string pathString)
        {
            if (pathString == null)
            {
                return null;
            }

            // Exactly one character is appended per input character, so output index i always
            // lines up with input index i.
            string returnString = "";
            for (int i = 0; i < pathString.Length; i++)
            {
                returnString += CleanChar(pathString[i]).ToString();
            }
            return returnString;
        }

        /// <summary>
        /// Maps one character to itself if it is allowed, otherwise to a space.
        /// </summary>
        private static char CleanChar(char aChar)
        {
            // Range 48 to 57 is the digits 0 to 9.
            for (int i = 48; i < 58; i++)
            {
                if (aChar == i)
                {
                    return (char)i;
                }
            }

            // Range 65 to 90 is uppercase A to Z.
            for (int i = 65; i < 91; i++)
            {
                if (aChar == i)
                {
                    return (char)i;
                }
            }

            // Range 97 to 122 is lowercase a to z. Accented and other non-ASCII letters fall
            // through to the space.
            for (int i = 97; i < 123; i++)
            {
                if (aChar == i)
                {
                    return (char)i;
                }
            }

            // Colon and backslash are kept so Windows drive paths survive. Forward slash, dot,
            // hyphen, underscore, space and the listed symbols also pass through unchanged.
            switch (aChar)
            {
                case '/':
                    return '/';
                case '.':
                    return '.';
                case '-':
                    return '-';
                case '_':
                    return '_';
                case ' ':
                    return ' ';
                case '!':
                    return '!';
                case '@':
                    return '@';
                case '#':
                    return '#';
                case '$':
                    return '$';
                case '^':
                    return '^';
                case '(':
                    return '(';
                case ')':
                    return ')';
                case '%':
                    return '%';
                case '&':
                    return '&';
                case '*':
                    return '*';
                case '+':
                    return '+';
                case '=':
                    return '=';
                case ':':
                    return ':';
                case '\\':
                    return '\\';
                // Everything not matched above becomes a space, so the output keeps the input's
                // length. This includes quotes, apostrophes, commas, tildes, brackets, braces,
                // '?', '<', '>' and '|'.
                default:
                    return ' ';
            }
        }
    }
}
