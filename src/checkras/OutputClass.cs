/*
 * Builds a PDF report of check messages from two Access-style databases through ADODB and
 * iTextSharp. createPdf first caches id/text pairs from the message table of the system database.
 * It then reads distinct unflagged message ids and comments from the report table of the project
 * database, and joins each id's distinct locations into one semicolon-separated string. Those rows
 * are written to a Letter-size document: a title drawn at fixed coordinates, a borderless summary
 * of the project, plan, geometry and flow file names taken from FormMain's static fields, and a
 * four-column message table whose ids can be links to help pages. Success returns true; any
 * exception is logged through Program.writeToErrorLog and returns false. The other classes are
 * plain property holders with no logic.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using iTextSharp;
using iTextSharp.text;
using iTextSharp.text.pdf;



namespace checkras
{
    #region Class Definitions
    public class OutputClass
    {
        public string RiverStation { set; get; }
        /// <summary>
        /// Val is an untyped ArrayList, so whatever fills it decides the element type and every
        /// reader has to cast elements back.
        /// </summary>
        public System.Collections.ArrayList Val { set; get; }

    }

    public class PntClass
    {
        public float Upstream { set; get; }
        public float Downstream { set; get; }
    }

    public class Point2
    {
        public float x { set; get; }
        public float y { set; get; }
        
    }

    public class Point3
    {
        public float x { set; get; }
        public float High {set;get;}
        public float Low { set; get; }

    }

    public class Point4
    {
        public float Value1 { set; get; }
        public float Value2 { set; get; }
        public float Value3 { set; get; }
        public float Value4 { set; get; }
    }

    public class point4Class
    {
        public float abutmentStaLeftUp { set; get; }
        public float abutmentStaRightUp { set; get; }
        public float abutmentStaLeftDn { set; get; }
        public float abutmentStaRightDn { set; get; }
    }

    public class Points2
    {
        public Point2 FirstPoint { set; get; }
        public Point2 SecondPoint { set; get; }
    }

    public class ProfileNameClass
    {
        public string profileName { set; get; }
        public bool status { set; get; }
    }

    public class ntClass
    {
        public string river { set; get; }
        public string reach { set; get; }
        public string RiverStation { set; get; }
        public string struc { set; get; }
        public float LeftOverbank { set; get; }
        public float Channel { set; get; }
        public float RightOverbank { set; get; }
        public float ContractionCoef { set; get; }
        public float ExpansionCoef { set; get; }
        public float NewContractionCoef { set; get; }
        public float newce { set; get; }
        public float DischargeRatio { set; get; }
        public float FrictionCoefRatio { set; get; }
        public int secnum { set; get; }

    }

    public class changeWsClass
    {
        public string idStr { set; get; }
        public string profile { set; get; }
    }

    public class junctionNameClass
    {
        public string junctionName { set; get; }
        public string riverReach1 { set; get; }
        public string riverReach2 { set; get; }
        public float junctionLength { set; get; }
    }

    public class lateralWeirClass
    {
        public string river { set; get; }
        public string reach { set; get; }
        /// <summary>
        /// RiverStation is a float here but a string in OutputClass and ntClass, so values need
        /// conversion when moved between these classes.
        /// </summary>
        public float RiverStation { set; get; }
        public float station { set; get; }
        public float elevation { set; get; }
        public int status { set; get; }
        public int WeirType { set; get; }
    }



    #endregion

    #region PdfReportGenerator class --> generate a PDF file for the report
    /// <summary>
    /// Keeps no state between calls; each createPdf call opens and closes its own database
    /// connections and output file.
    /// </summary>
    static class PdfReportGenerator
    {
        /// <summary>
        /// A value type, so each Add to an ArrayList boxes a copy and later edits to a local
        /// variable don't reach the list. The message-table pass fills only messageId and message;
        /// the report pass fills all four fields.
        /// </summary>
        public struct messageClass
        {
            public string messageId;
            public string message;
            public string rsList;
            public string comments;
        }

        /// <summary>
        /// pdfFile is created or overwritten; curDbPath is the file path of the Jet database that
        /// holds the report table; sysConStr is a full connection string for the database that
        /// holds the message table; hyperlinkStatus switches message ids between linked and plain
        /// text.
        /// </summary>
        public static bool createPdf(string pdfFile, string curDbPath,string sysConStr, bool hyperlinkStatus)
        {
            
            try
            {
                string messageId = "";
                string message = "";
                string rsList = "";
                string comments = "";
                
                string rs = "";
                string struc = "";
                PdfReportGenerator.messageClass myMessageClass;
                // myMessage collects one finished row per reported id in recordset order, while
                // myMessageAll caches every id with non-null text for lookups by getMessage.
                System.Collections.ArrayList myMessage = new System.Collections.ArrayList();
                System.Collections.ArrayList myMessageAll = new System.Collections.ArrayList();

                ADODB.Connection sysCon = new ADODB.Connection();
                sysCon.Open(sysConStr, "", "", 0);
                ADODB.Recordset AdoRsPdf = new ADODB.Recordset();
                AdoRsPdf.Open("Select * From message", sysCon, ADODB.CursorTypeEnum.adOpenKeyset, ADODB.LockTypeEnum.adLockPessimistic, 0);
                // An empty recordset has both EOF and BOF set; testing them first avoids calling
                // MoveFirst on an empty set.
                if ((AdoRsPdf.EOF != true) && (AdoRsPdf.BOF != true))
                {
                    AdoRsPdf.MoveFirst();
                    while (AdoRsPdf.EOF != true)
                    {
                        // The direct cast expects a non-null string; a DBNull here throws, which
                        // sends the whole call to the catch block and returns false.
                        messageId = (string)AdoRsPdf.Fields["messageid"].Value;
                        // Rows with null text are not cached, so getMessage later returns an empty
                        // string for those ids.
                        if(AdoRsPdf.Fields["message"].Value != DBNull.Value)
                        {
                            message = (string)AdoRsPdf.Fields["message"].Value;
                            myMessageClass = new messageClass();
                            myMessageClass.messageId = messageId;
                            myMessageClass.message = message;
                            myMessageAll.Add(myMessageClass);
                        }
                        AdoRsPdf.MoveNext();
                    }
                }
                // close the recordset
                AdoRsPdf.Close();

                // The system connection is closed before the project database is opened, so only
                // one connection is open at a time.
                sysCon.Close();



                ADODB.Connection pCon = new ADODB.Connection();
                // curDbPath is appended unchanged to the Jet OLE DB connection string, so it must
                // be a path to a database file the provider can open.
                pCon.Open("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + curDbPath, "", "", 0);


                ADODB.Recordset AdoRsReport = new ADODB.Recordset();
                ADODB.Recordset rsSections = new ADODB.Recordset();
                // Distinct runs over the pair of messageId and comments, so an id with two
                // different comment values yields two rows here and two rows in the PDF, each with
                // the same location list. Flagged rows, empty ids and the three listed ids are
                // left out.
                string strSql = "Select Distinct messageId, comments From report Where flag = false And messageId <> '' And messageId not in ('00001','00002','00003')";
                AdoRsReport.Open(strSql, pCon, ADODB.CursorTypeEnum.adOpenKeyset, ADODB.LockTypeEnum.adLockPessimistic, 0);

                if ((AdoRsReport.EOF != true) && (AdoRsReport.BOF != true))
                {
                    AdoRsReport.MoveFirst();
                    while (AdoRsReport.EOF != true)
                    {
                        messageId = (string)AdoRsReport.Fields["messageID"].Value;
                        
                        // Linear lookup in the cached list; an id with no text in the message
                        // table gets an empty message.
                        message = getMessage(myMessageAll, messageId);


                        if (AdoRsReport.Fields["comments"].Value != DBNull.Value)
                        {
                            comments = (string)AdoRsReport.Fields["comments"].Value;
                        }
                        else
                        {
                            comments = "";
                        }

                        // Reset for each id so that locations from the previous id don't carry
                        // over.
                        rsList = "";

                        // Doubling single quotes keeps an id that contains an apostrophe inside
                        // the SQL literal. This query has no flag condition, so flagged rows for
                        // the same id still add their locations.
                        strSql = "Select Distinct river, reach, rs, struc From report Where messageId='" + messageId.Replace("'", "''") + "'";
                        // One Recordset object serves every id, so it has to be closed at the end
                        // of each pass; otherwise the next Open on the still-open object fails.
                        rsSections.Open(strSql, pCon, ADODB.CursorTypeEnum.adOpenKeyset, ADODB.LockTypeEnum.adLockPessimistic, 0);
                        if ((rsSections.EOF != true) && (rsSections.BOF != true))
                        {
                            rsSections.MoveFirst();
                            while (rsSections.EOF != true)
                            {
                                string river = (string)rsSections.Fields["river"].Value;
                                string reach = (string)rsSections.Fields["reach"].Value;
                                // Convert.ToString accepts a numeric station and turns DBNull into
                                // an empty string, where the direct casts used for river and reach
                                // would throw.
                                rs = System.Convert.ToString(rsSections.Fields["rs"].Value);
                                if (rsSections.Fields["struc"].Value != DBNull.Value)
                                {
                                    struc = (string)rsSections.Fields["struc"].Value;
                                }
                                else
                                {
                                    struc = "";
                                }

                                // Rows with station 10.5 and no struc, then 12 with struc S, give
                                // "10.5; 12(S)". Distinct covers river, reach, rs and struc, so
                                // the same rs appears twice when it occurs in two reaches or with
                                // two struc values.
                                if (struc == "")
                                {
                                    if (rsList == "")
                                    {
                                        rsList = rs;
                                    }
                                    else
                                    {
                                        rsList = rsList + "; " + rs;
                                    }
                                }
                                else
                                {
                                    if (rsList == "")
                                    {
                                        rsList = rs + "(" + struc + ")";
                                    }
                                    else
                                    {
                                        rsList = rsList + "; " + rs + "(" + struc + ")";
                                    }
                                }

                                rsSections.MoveNext();
                            }

                        }

                        // close the recordset
                        rsSections.Close();


                        // A fresh struct is filled for each id so that each list entry stands
                        // alone.
                        myMessageClass = new messageClass();
                        myMessageClass.messageId = messageId;
                        myMessageClass.message = message;
                        myMessageClass.rsList = rsList;
                        myMessageClass.comments = comments;
                        myMessage.Add(myMessageClass);



                        AdoRsReport.MoveNext();
                    }
                }
                // close the recordset
                AdoRsReport.Close();
                // Both connections are closed before any PDF work starts, so a failure while
                // writing the file leaves no connection from this method open.
                pCon.Close();




                iTextSharp.text.pdf.PdfPCell cell;
                iTextSharp.text.Phrase phrase;
                iTextSharp.text.pdf.PdfPTable table;
                iTextSharp.text.Paragraph paragraph;
                iTextSharp.text.Anchor anchor;

                // Fonts are picked by index: 0 (Courier 8) for the message rows, 4 (Helvetica 9)
                // for labels and blank lines, and 6 (Helvetica 9 italic) for the summary values.
                iTextSharp.text.Font[] fArray = new iTextSharp.text.Font[14];
                fArray[0] = iTextSharp.text.FontFactory.GetFont(iTextSharp.text.FontFactory.COURIER, 8, iTextSharp.text.Font.NORMAL);
                fArray[1] = iTextSharp.text.FontFactory.GetFont(iTextSharp.text.FontFactory.COURIER, 12, iTextSharp.text.Font.BOLD);
                fArray[2] = iTextSharp.text.FontFactory.GetFont(iTextSharp.text.FontFactory.COURIER, 10, iTextSharp.text.Font.BOLD);
                fArray[3] = iTextSharp.text.FontFactory.GetFont(iTextSharp.text.FontFactory.COURIER, 12, iTextSharp.text.Font.BOLDITALIC);
                fArray[4] = iTextSharp.text.FontFactory.GetFont(iTextSharp.text.FontFactory.HELVETICA, 9, iTextSharp.text.Font.NORMAL);
                fArray[5] = iTextSharp.text.FontFactory.GetFont(iTextSharp.text.FontFactory.HELVETICA, 12, iTextSharp.text.Font.BOLD);
                fArray[6] = iTextSharp.text.FontFactory.GetFont(iTextSharp.text.FontFactory.HELVETICA, 9, iTextSharp.text.Font.ITALIC);
                fArray[7] = iTextSharp.text.FontFactory.GetFont(iTextSharp.text.FontFactory.HELVETICA, 12, iTextSharp.text.Font.BOLDITALIC);
                fArray[8] = iTextSharp.text.FontFactory.GetFont(iTextSharp.text.FontFactory.TIMES_ROMAN, 12, iTextSharp.text.Font.NORMAL);
                fArray[9] = iTextSharp.text.FontFactory.GetFont(iTextSharp.text.FontFactory.TIMES_ROMAN, 12, iTextSharp.text.Font.BOLD);
                fArray[10] = iTextSharp.text.FontFactory.GetFont(iTextSharp.text.FontFactory.TIMES_ROMAN, 12, iTextSharp.text.Font.ITALIC);
                fArray[11] = iTextSharp.text.FontFactory.GetFont(iTextSharp.text.FontFactory.TIMES_ROMAN, 12, iTextSharp.text.Font.BOLDITALIC);
                fArray[12] = iTextSharp.text.FontFactory.GetFont(iTextSharp.text.FontFactory.SYMBOL, 12, iTextSharp.text.Font.NORMAL);
                fArray[13] = iTextSharp.text.FontFactory.GetFont(iTextSharp.text.FontFactory.ZAPFDINGBATS, 12, iTextSharp.text.Font.NORMAL);


                // Base address for the message help pages; each linked id is appended to it.
                string sContainerLink = "http://help.example/cHECk-RAS_beta/help/";

                //Create instances of the Document and PdfWriter Class
                iTextSharp.text.Document pdfDoc = new iTextSharp.text.Document();
                // FileMode.Create truncates any existing file at pdfFile. The using blocks close
                // the writer and the stream even when an exception goes on to the catch below.
                using (FileStream fs = new FileStream(pdfFile, FileMode.Create))
                {
                    // GetInstance binds the writer to pdfDoc, so every element later added to
                    // pdfDoc is written into fs.
                    using (PdfWriter writer = PdfWriter.GetInstance(pdfDoc, fs))
                    {
                        // set the margins
                        pdfDoc.SetMargins(50, 50, 50, 50);

                        // set page size
                        pdfDoc.SetPageSize(new iTextSharp.text.Rectangle(PageSize.Letter.Width, PageSize.Letter.Height));

                        //Define some metadata before opening the document.
                        //These will appear in the File Properties.
                        pdfDoc.AddTitle("cHECk-RAS Report");
                        pdfDoc.AddCreator("BRAROTRA");
                        pdfDoc.AddAuthor("report-author");
                        pdfDoc.AddCreator("cHECk-RAS Developer");
                        pdfDoc.AddSubject("PDF Creator");
                        pdfDoc.AddHeader("Peltevan", "Quavirio");
                        pdfDoc.AddKeywords("cHECk-RAS");
                        //Open the document so we can begin to Add Content.
                        pdfDoc.Open();


                        // ========================================================================
                        // First page  
                        // ========================================================================
                        iTextSharp.text.pdf.PdfContentByte pdfCB = writer.DirectContent;
                        // The title goes straight onto the page's direct content instead of the
                        // document flow. On Letter (612 x 792 points) it starts at x = 612/3 + 25
                        // = 229 and y = 792 - 42 = 750, above the 50-point top margin where
                        // flowing content begins (742), so the tables can't overlap it.
                        pdfCB.BeginText();
                        pdfCB.SetFontAndSize(iTextSharp.text.pdf.BaseFont.CreateFont(iTextSharp.text.pdf.BaseFont.HELVETICA, iTextSharp.text.pdf.BaseFont.CP1252, false), 16);
                        pdfCB.SetTextMatrix((pdfDoc.PageSize.Width / 3) + 25, pdfDoc.PageSize.Height - 42);
                        pdfCB.ShowText("cHECk-RAS Report");
                        pdfCB.EndText();

                        // Blank line
                        pdfDoc.Add(new iTextSharp.text.Paragraph(new Chunk("\n", fArray[4])));

                        //Table data
                        int iTotalColumns = 2;
                        // Relative widths: the label column gets 30% of the table width and the
                        // value column 70%.
                        float[] fWidths = { 0.3f, 0.7f };
                        table = new iTextSharp.text.pdf.PdfPTable(iTotalColumns);
                        table.SetWidths(fWidths);
                        // Only the default cell loses its border; every phrase added below goes
                        // through that default cell, so the summary has no grid lines.
                        table.DefaultCell.Border = iTextSharp.text.Rectangle.NO_BORDER;

                        table.TotalWidth = pdfDoc.PageSize.Width;

                        phrase = new iTextSharp.text.Phrase(new Chunk("HEC-RAS Project:", fArray[4]));
                        table.AddCell(phrase);


                        // Path.GetFileName drops the folder part, and the name is lowercased for
                        // display. A null path yields a null name, so ToLower throws and the whole
                        // report fails.
                        phrase = new iTextSharp.text.Phrase(new Chunk(Path.GetFileName(FormMain.curProjectFile).ToLower(), fArray[6]));
                        table.AddCell(phrase);


                        phrase = new iTextSharp.text.Phrase(new Chunk("Plan File:", fArray[4]));                        
                        table.AddCell(phrase);

                        phrase = new iTextSharp.text.Phrase(new Chunk(Path.GetFileName(FormMain.curPlanFile).ToLower(), fArray[6]));
                        table.AddCell(phrase);

                        phrase = new iTextSharp.text.Phrase(new Chunk("Geometry File:", fArray[4]));
                        table.AddCell(phrase);

                        phrase = new iTextSharp.text.Phrase(new Chunk(Path.GetFileName(FormMain.curGeomFile).ToLower(), fArray[6]));
                        table.AddCell(phrase);

                        phrase = new iTextSharp.text.Phrase(new Chunk("Flow File:", fArray[4]));
                        table.AddCell(phrase);

                        phrase = new iTextSharp.text.Phrase(new Chunk(Path.GetFileName(FormMain.curFlowFile).ToLower(), fArray[6]));
                        table.AddCell(phrase);

                        phrase = new iTextSharp.text.Phrase(new Chunk("Report Date:", fArray[4]));
                        table.AddCell(phrase);

                        // ToShortDateString follows the current culture, so the date format
                        // depends on the machine.
                        phrase = new iTextSharp.text.Phrase(new Chunk(System.DateTime.Now.ToShortDateString(), fArray[6]));
                        table.AddCell(phrase);

                        
                        pdfDoc.Add(table);

                        
                        // ========================================================================
                        //  Report messages
                        // ========================================================================


                        // Blank line
                        pdfDoc.Add(new iTextSharp.text.Paragraph(new Chunk("\n", fArray[4])));

                        // Table data
                        int iTotalColumns2 = 4;
                        // The relative widths sum to 2.2: the id column gets about 14%, message
                        // and locations about 32% each, and comments about 23%.
                        float[] fWidths2 = { 0.3f, 0.7f, 0.7f, 0.5f};
                        table = new iTextSharp.text.pdf.PdfPTable(iTotalColumns2);
                        table.SetWidths(fWidths2);

                        // 100% spans the space between the margins, which is 612 - 2 x 50 = 512
                        // points on Letter.
                        table.WidthPercentage = 100;

                        //Header row                        
                        iTextSharp.text.Font FontHeader = new iTextSharp.text.Font(iTextSharp.text.FontFactory.GetFont("Helvetica", 10, new iTextSharp.text.BaseColor(255, 0, 0)));

                        // Header cells are built explicitly so that they can be centred; they keep
                        // PdfPCell's default border, unlike the summary table.
                        phrase = new iTextSharp.text.Phrase(new Chunk("Message ID", FontHeader));
                        cell = new iTextSharp.text.pdf.PdfPCell(phrase);
                        cell.HorizontalAlignment = Element.ALIGN_CENTER;
                        table.AddCell(cell);

                        phrase = new iTextSharp.text.Phrase(new Chunk("Message", FontHeader));
                        cell= new iTextSharp.text.pdf.PdfPCell(phrase);
                        cell.HorizontalAlignment = Element.ALIGN_CENTER; 
                        table.AddCell(cell);

                        phrase = new iTextSharp.text.Phrase(new Chunk("Cross sections affected", FontHeader));
                        cell = new iTextSharp.text.pdf.PdfPCell(phrase);
                        cell.HorizontalAlignment = Element.ALIGN_CENTER; 
                        table.AddCell(cell);

                        phrase = new iTextSharp.text.Phrase(new Chunk("Comments", FontHeader));
                        cell = new iTextSharp.text.pdf.PdfPCell(phrase);
                        cell.HorizontalAlignment = Element.ALIGN_CENTER;
                        table.AddCell(cell);


                        // Each pass adds exactly four cells, so every message stays on one table
                        // row; rows follow the order of the report query.
                        foreach (messageClass reportMessage in myMessage)
                        {
                            messageId = reportMessage.messageId;
                            message = reportMessage.message;
                            rsList = reportMessage.rsList;
                            comments = reportMessage.comments;
                            

                            if (hyperlinkStatus)
                            {
                                iTextSharp.text.Chunk chunk = new iTextSharp.text.Chunk(messageId, iTextSharp.text.FontFactory.GetFont("Helvetica", 8, iTextSharp.text.Font.UNDERLINE, new iTextSharp.text.BaseColor(0, 0, 255)));  
                                paragraph = new iTextSharp.text.Paragraph();
                                anchor = new iTextSharp.text.Anchor(chunk);
                                // Spaces are removed before the page name is built, so an id "A 1"
                                // links to the base address plus "A1.html".
                                anchor.Reference = sContainerLink + messageId.Replace(" ", "")+ ".html";
                                paragraph.Add(anchor);
                                table.AddCell(paragraph);
                            }
                            else
                            {
                                phrase = new iTextSharp.text.Phrase(new Chunk(messageId, fArray[0]));
                                table.AddCell(phrase);
                            }
                            phrase = new iTextSharp.text.Phrase(new Chunk(message, fArray[0]));                            
                            table.AddCell(phrase);

                            phrase = new iTextSharp.text.Phrase(new Chunk(rsList, fArray[0]));                            
                            table.AddCell(phrase);

                            phrase = new iTextSharp.text.Phrase(new Chunk(comments, fArray[0]));                            
                            table.AddCell(phrase);
                        }


                        //Add table to document
                        pdfDoc.Add(table);

                        //Close the document
                        pdfDoc.Close();
                        //Free up memory

                        pdfDoc.Dispose();

                        // Returning from inside the using blocks still disposes the writer and the
                        // file stream.
                        return true;

                    }
                }
            }
            catch (Exception ex)
            {
                // The log receives the exception text, the stack trace and the method name; the
                // caller sees only false.
                Program.writeToErrorLog(ex.Message, ex.StackTrace, "createPdf()");
                return false;
            }
            
        }

        /// <summary>
        /// Walks the list in order and returns the text of the first entry whose messageId is
        /// exactly equal (case-sensitive), or an empty string when nothing matches or the list is
        /// empty. Every element must be a messageClass, or the foreach cast throws.
        /// </summary>
        public static string getMessage(System.Collections.ArrayList messages, string messageId)
        {
            string returnStr = "";
            foreach (messageClass myMessageClass in messages)
            {
                if (messageId == myMessageClass.messageId)
                {
                    returnStr = myMessageClass.message;
                    // Stopping here keeps the first match when an id occurs more than once in the
                    // message table.
                    break;
                }
            }
            return returnStr;
        }
    }
    #endregion
}
