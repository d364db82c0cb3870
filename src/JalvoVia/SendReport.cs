/*
 * Emails scheduled reports from a worker thread while a small window shows progress.
 * SendReport_Load queries the reports that are due now and not yet sent today, then starts
 * sendEmail. For each row, sendEmail builds a SQL condition, fills a typed dataset, exports a
 * Crystal Reports PDF to C:\santemp, mails it and records SEND or ERROR for today. The worker
 * touches controls only through traceMessage, updateProgressBar and closeThisForm, which re-run
 * themselves on the UI thread via Invoke. FormClosing cancels while isSending is true and sets
 * stopSending; the loop checks that flag before each report, then clears isSending and closes the
 * form again.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using System.IO;
using CrystalDecisions.CrystalReports.Engine;
using System.Reflection;
using JalvoVia.DataSet;
using JalvoVia.Reports;
using CrystalDecisions.Shared;


namespace JalvoVia
{
    public partial class SendReport : Form
    {
        /// <summary>
        /// Holds the full SELECT text built for the log report types and is overwritten for each
        /// such report; being public, its last value stays readable after sending.
        /// </summary>
        public string search = string.Empty;
        /// <summary>
        /// Typed dataset whose AMS_Log table receives rows for the log report types; it lives as
        /// long as the form and is cleared before each report because Merge adds to rows already
        /// present.
        /// </summary>
        DateWise dsDateWise = new DateWise();
        /// <summary>
        /// Typed dataset shared by the call-record report types: depending on the type, the
        /// CDR_Performance, CDR, CDRSummary, CallEndAt, CDR_Performance1 or ACDPerFormance table is
        /// filled here, and the whole dataset is cleared before each report.
        /// </summary>
        CDRReport dsCDRReport = new CDRReport();
        XLiteLog dsXLiteReport = new XLiteLog();
        /// <summary>
        /// Typed dataset whose AMSReport table is filled by the agent and campaign summary types;
        /// cleared before each report like the other two working datasets.
        /// </summary>
        AgentSummary dsAgentSummary = new AgentSummary();
        FileReports dsFileReports = new FileReports();
        /// <summary>
        /// Helper used here for every database read (GetData), every write (ExecuteCommand), the
        /// mail send and integer parsing of a setting.
        /// </summary>
        FunctionClass FunctionClassObj = new FunctionClass();
        /// <summary>
        /// Due reports selected in SendReport_Load; it is filled before the worker thread starts
        /// and after that only the worker reads it, so the two threads never use it at the same
        /// time.
        /// </summary>
        DataTable dtMailOutbox = new DataTable();
        /// <summary>
        /// Row count of dtMailOutbox, used for the log line and to split the progress bar into
        /// per-report steps.
        /// </summary>
        int iTotalReports = 0;
        /// <summary>
        /// Last traced message with its clock prefix, as written to the trace file; the status box
        /// gets the message without the prefix.
        /// </summary>
        string traceMessageText = null;
        /// <summary>
        /// Root folder from the AttachementFolder setting; the constructor makes sure its
        /// attachement subfolder exists.
        /// </summary>
        string sAttachementFolder;
        /// <summary>
        /// Folder for the daily trace files: the current directory unless the TracingFolder setting
        /// overrides it.
        /// </summary>
        string sTracingFolder; 
        bool enableTracingToFile=true;
        /// <summary>
        /// Starts true, so reports go out only when the StopSendingReport setting exists and parses
        /// to false; otherwise Load logs that sending is stopped and closes the form.
        /// </summary>
        bool StopOutGoing = true;
        /// <summary>
        /// Default of 10, replaced by the noOfMaxTry setting when that key is present and
        /// non-empty.
        /// </summary>
        int noOfMaxTry = 10;
        /// <summary>
        /// True from just before the worker thread starts until the worker has finished its loop
        /// and cleanup; while it is true, FormClosing refuses to close the form.
        /// </summary>
        bool isSending = false;
        /// <summary>
        /// Set on the UI thread by FormClosing and read by the worker before each report, so a
        /// close request ends sending between reports, never in the middle of one.
        /// </summary>
        bool stopSending = false;
        /// <summary>
        /// Progress added after each processed report: 100 split evenly over the report count,
        /// rounded down.
        /// </summary>
        decimal mainstepValue;
        /// <summary>
        /// What the rounded-down split leaves of 100, added once after the loop so that the bar
        /// ends exactly at 100 when every report was processed.
        /// </summary>
        decimal mainstepDifference;
        /// <summary>
        /// Builds the controls, then reads the settings in order; each optional value replaces its
        /// default only when the key is present and non-empty. All reads sit in one try block, so a
        /// setting that fails to parse, such as an enableTracingToFile value Convert.ToBoolean
        /// rejects, skips every later setting, including the attachment folder.
        /// </summary>
        public SendReport()
        {
            try
            {
                InitializeComponent();
                sTracingFolder = System.IO.Directory.GetCurrentDirectory();
                // Convert.ToString turns a missing key (null) into an empty string, so this one
                // emptiness test covers both absent and blank settings before the value is parsed.
                if (!string.IsNullOrEmpty(System.Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["enableTracingToFile"])))
                    enableTracingToFile = Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings["enableTracingToFile"].ToString());
                if (!string.IsNullOrEmpty(System.Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["noOfMaxTry"])))
                    noOfMaxTry = FunctionClassObj.StringToInt(System.Configuration.ConfigurationManager.AppSettings["noOfMaxTry"].ToString());
                if (!string.IsNullOrEmpty(System.Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["TracingFolder"])))
                    sTracingFolder = System.Configuration.ConfigurationManager.AppSettings["TracingFolder"].ToString();
                if (!string.IsNullOrEmpty(System.Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["StopSendingReport"])))
                    StopOutGoing = Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings["StopSendingReport"].ToString());
                // AttachementFolder has no emptiness check: when the key is missing, ToString on
                // null throws, the catch below logs the error and sAttachementFolder stays null.
                sAttachementFolder = System.Configuration.ConfigurationManager.AppSettings["AttachementFolder"].ToString();
                // Creates the attachement subfolder under that root; Directory.CreateDirectory
                // also creates the root itself if it does not exist yet.
                if (!System.IO.Directory.Exists(sAttachementFolder + @"\attachement"))
                    System.IO.Directory.CreateDirectory(sAttachementFolder + @"\attachement");

            }
            catch (Exception er)
            {
                // Errors here are only logged; the form still opens and Load runs with whatever
                // settings were read before the failure.
                traceWithTime("Erorr Initialisation Sending Email Report : " + er.Message);
            }
        }
        /// <summary>
        /// Runs on the UI thread when the form loads. It selects the due reports, waits five
        /// seconds, then either starts the worker thread or arranges for the form to close.
        /// Program.isSendingReport is set here and cleared in FormClosing once the form really
        /// closes.
        /// </summary>
        private void SendReport_Load(object sender, EventArgs e)
        {
            Program.isSendingReport = true;
            traceWithTime("Start Sending Email");
            // Selects each scheduled report that is due now and has no finished status today. The
            // LEFT JOIN matches only today's status row, so a NULL, 'None' or 'Error' status
            // qualifies and any other status, such as SEND, excludes the report. Weekly reports
            // need Report_Schedule_On to equal today's weekday name, and Monthly ones need today's
            // day number as text, such as '15'. Report_Schedule_At gives hours from its first two
            // characters and minutes from its last two: '09:30' gives 9*60+30 = 570, which
            // qualifies once the current minute of the day reaches 570. The earliest reports come
            // first.
            dtMailOutbox = FunctionClassObj.GetData("SELECT Scheduled_Report.Scheduled_Report_Id,Scheduled_Report_Name,Report_Email_To,Report_Email_Cc,Report_SQL_Query,Report_SQL_Condition,"+
                                                           "Report_Email_Subject,Report_EMail_Content,Report_SQL_Query2,Report_SQL_Condition2,Report_Type "+
                                                            "FROM Scheduled_Report  "+
                                                            "LEFT JOIN Scheduled_Report_Email_Status ON Scheduled_Report_Email_Status.Scheduled_Report_Id = Scheduled_Report.Scheduled_Report_Id "+
							                                " AND CONVERT(Date,Scheduled_Report_Email_Status.Email_Time) = CONVERT(Date,GETDATE()) "+
                                                            "WHERE  "+
                                                            "(Scheduled_Report_Email_Status.Email_Status IS NULL OR Scheduled_Report_Email_Status.Email_Status = 'None' OR Scheduled_Report_Email_Status.Email_Status = 'Error') "+
                                                            "AND (Report_Schedule = 'Daily' "+
                                                            "   OR (Report_Schedule = 'Weekly' AND Report_Schedule_On = DATENAME(WEEKDAY,GETDATE())) "+
                                                            "   OR (Report_Schedule = 'Monthly' AND Report_Schedule_On = Convert(Varchar,Datepart(d,GETDATE())))) "+
                                                            "AND ((CONVERT(int,LEFT(Report_Schedule_At,2)) * 60) + CONVERT(int,RIGHT(Report_Schedule_At,2))) <= (CONVERT(int,Datepart(hh,GETDATE())) * 60) + CONVERT(int,Datepart(MI,GETDATE())) "+
                                                            "ORDER BY ((CONVERT(int,LEFT(Report_Schedule_At,2)) * 60) + CONVERT(int,RIGHT(Report_Schedule_At,2)))");

            // Counted once here; the worker processes only this snapshot, so reports that become
            // due while sending wait for a later run.
            iTotalReports = dtMailOutbox.Rows.Count;


            traceWithTime("Total : " + iTotalReports + " Report(s) found for emailing.");
           

            // Blocks the UI thread for five seconds after the count is traced and before any
            // sending decision is made.
            System.Threading.Thread.Sleep(5000);
            if (!StopOutGoing)
            {
                if (iTotalReports > 0)
                {
                    // Example: 3 reports give Floor(100/3) = 33 per report and a remainder of 100
                    // - 99 = 1; 7 reports give 14 and 2. With more than 100 reports the step is 0
                    // and the whole 100 is added as the remainder at the end.
                    mainstepValue = Math.Floor(100 / Convert.ToDecimal(iTotalReports));
                    mainstepDifference = 100 - (mainstepValue * iTotalReports);
                    try
                    {                       
                        // The connection is checked once, before the thread starts; if the
                        // connection is lost later, the mail step for a report fails and ends up
                        // recorded as ERROR for that report.
                        if (Internet.CheckConnection.IsConnectedToInternet())
                        {
                            System.Threading.Thread thrd;                            
                                isSending = true;
                                // sendEmail runs on this new foreground thread; isSending is set
                                // first, so a close request that arrives right after the start is
                                // already held back.
                                thrd = new System.Threading.Thread(new System.Threading.ThreadStart(sendEmail));
                                thrd.Start();
                           
                        }

                        else
                        {
                            traceWithTime("No internet connection found!!");
                            // Closes without starting the worker; isSending is still false, so
                            // FormClosing lets this close go through.
                            this.Close();
                        }
                    }
                    catch (Exception er)
                    {
                        traceWithTime("Error : " + er.Message);
                    }

                }
                else
                {
                    // No due reports: BeginInvoke queues the close so that it runs from the
                    // message loop after Load has returned, not from inside Load.
                    this.BeginInvoke((MethodInvoker)(() => this.Close()));
                }
            }
            else
            {
                traceWithTime("Sending email reports has been stoped.");
                // The same deferred close as for an empty outbox; nothing is sent and no status
                // rows are written in this case.
                this.BeginInvoke((MethodInvoker)(() => this.Close()));

            }
        }

        /// <summary>
        /// Worker-thread body. It clears leftover PDFs, loads the first Company_Setup row as sender
        /// and mail-server settings, then processes dtMailOutbox rows in query order. Every
        /// processed row, whether it succeeds, fails or has an unknown type, gets a status row for
        /// today and moves the progress bar one step. Afterwards the temp files are deleted again,
        /// the bar is topped up and the form is closed through the UI thread.
        /// </summary>
        public void sendEmail()
        {
            try
            {
                // Removes PDFs left in the temp folder from an earlier run before any new export,
                // so no stale files are left behind.
                if (Directory.Exists("C:\\santemp"))
                {
                    DirectoryInfo dir = new DirectoryInfo("C:\\santemp");
                    // Each file is deleted through DeleteTempFile, which catches its own errors,
                    // so one file that cannot be removed does not stop the rest.
                    foreach (FileInfo file in dir.GetFiles())
                    {
                        DeleteTempFile(file);
                    }
                }
            }
            catch (Exception er)
            {
                traceWithTime("Error deleting temp report files Error : " + er.Message);
            }
            
            try
            {
                
                // Created once and reused. Each branch assigns its report as ReportSource, but the
                // viewer is never placed on a form; the PDF comes from rpt.ExportToDisk.
                CrystalDecisions.Windows.Forms.CrystalReportViewer CrystalReportViewer = new CrystalDecisions.Windows.Forms.CrystalReportViewer();
                // Only the first row of Company_Setup is used. With no rows, the sender address,
                // password and host stay empty strings and are passed to SendMail as they are.
                DataTable dtCompany = FunctionClassObj.GetData("SELECT Company_Name,Company_EMailId,EMail_Password,EMail_Server FROM Company_Setup");
                string CompanyName = "";
                string CompanyEMailId = "";
                string CompanyPassword = "";
                string CompanyHost = "";
                if (dtCompany.Rows.Count > 0)
                {
                    CompanyName = dtCompany.Rows[0]["Company_Name"].ToString();
                    CompanyEMailId = dtCompany.Rows[0]["Company_EMailId"].ToString();
                    CompanyPassword = dtCompany.Rows[0]["EMail_Password"].ToString();
                    CompanyHost = dtCompany.Rows[0]["EMail_Server"].ToString();

                }
                
                // Sequential loop over the snapshot from Load; failures inside one report are
                // caught for that row, so the next report still runs.
                foreach (DataRow mailToSend in dtMailOutbox.Rows)
                {
                    // Checked only between reports, so a report already in progress is finished
                    // and recorded before the loop ends.
                    if (stopSending) break;

                    // Starts as ERROR and becomes SEND only after SendMail reports success, so an
                    // unmatched report type, a failed export and an exception all record ERROR.
                    string status = "ERROR";
                    // Stays empty when no branch matches Report_Type; File.Exists then returns
                    // false and no mail is sent for that row.
                    string reportFileName = "";
                    try
                    {                                                
                        string reportType = mailToSend["Report_Type"].ToString();
                        string Report_SQL_Condition = mailToSend["Report_SQL_Condition"].ToString();
                        string Report_SQL_Condition2 = mailToSend["Report_SQL_Condition2"].ToString();
                        // Extra filter rows for this report, appended to Report_SQL_Condition in
                        // the order the query returns them; Report_SQL_Condition2 receives none of
                        // them.
                        DataTable dtReportParameter = FunctionClassObj.GetData("SELECT Parameter,Operator,Value,Report_Days FROM Scheduled_Report_Parameters WHERE Scheduled_Report_Id = " + mailToSend["Scheduled_Report_Id"].ToString());
                        foreach (DataRow rprtPara in dtReportParameter.Rows)
                        {
                            // Each parameter appends " AND <Parameter> <Operator> ''<Value>''"
                            // with doubled quotes, because the stored-procedure branches embed the
                            // condition inside a quoted argument, where '' stands for one quote.
                            // Tokens in Value become parts of the current time: MM month, dd day,
                            // yyyy year, HH hour, mm minute. The matching is case-sensitive, so MM
                            // and mm do not collide. Example: Parameter Start_Time, Operator >=,
                            // Value HH:mm at 14:30 appends AND Start_Time >= ''14:30''.
                            Report_SQL_Condition = Report_SQL_Condition + " AND " + rprtPara["Parameter"].ToString() + " " + rprtPara["Operator"].ToString() + " ''"
                                                   + rprtPara["Value"].ToString()
                                                              .Replace("MM", DateTime.Now.ToString("MM"))
                                                              .Replace("dd", DateTime.Now.ToString("dd"))
                                                              .Replace("yyyy", DateTime.Now.ToString("yyyy"))
                                                              .Replace("HH", DateTime.Now.ToString("HH"))
                                                              .Replace("mm", DateTime.Now.ToString("mm")) + "''";
                        }

                        traceWithTime("Generating report for " + mailToSend["Scheduled_Report_Name"].ToString());
                        // All three working datasets are cleared because Merge appends to existing
                        // rows; without this, a report would also show the rows of the previous
                        // report.
                        dsDateWise.Clear();
                        dsCDRReport.Clear();
                        dsAgentSummary.Clear();
                        // From here each Report_Type selects one branch. These first branches are
                        // separate if statements, but each compares against a different literal,
                        // so at most one runs. Each merges a query result into a typed table,
                        // binds the dataset to a new report object, exports it as a PDF and
                        // disposes it.
                        if (reportType == "Group Abandon")
                        {
                            JalvoVia.Reports.GroupAbandonReport rpt = new JalvoVia.Reports.GroupAbandonReport();

                            // getACDReport gets the whole condition as one quoted argument, which
                            // is why the parameter values carry doubled quotes.
                            // MissingSchemaAction.Ignore keeps only the columns CDR_Performance
                            // defines and drops the rest.
                            dsCDRReport.CDR_Performance.Merge(FunctionClassObj.GetData("getACDReport @SqlCondition = '" + Report_SQL_Condition + "'")
                                                      , true, MissingSchemaAction.Ignore);
                            // The dataset is bound after the merge, so the report sees the rows
                            // just loaded.
                            rpt.SetDataSource(dsCDRReport);
                            CrystalReportViewer.ReportSource = rpt;
                            // Both report parameters are given fixed text values before the
                            // export.
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "EndTime");
                            // Created on demand: the cleanup steps delete only the files in this
                            // folder, but on a first run the folder may not exist at all.
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            // The file name is the report type; for example, 'Group Abandon'
                            // becomes C:\santemp\Group Abandon.pdf. Two due reports of the same
                            // type write to the same path, and the second overwrites the first
                            // after it has been mailed.
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            // Disposed right after the export; the PDF on disk remains for the
                            // mail step below.
                            rpt.Dispose();
                        }
                        // Hourly variant: getACDReportHourly takes the same condition plus
                        // @sDuration from Report_SQL_Condition2, which is passed as stored.
                        if (reportType == "Group Abandon(Hourly)")
                        {
                            JalvoVia.Reports.GroupAbandonHourlyReport rpt = new JalvoVia.Reports.GroupAbandonHourlyReport();
                            dsCDRReport.CDR_Performance.Merge(FunctionClassObj.GetData("getACDReportHourly  @SqlCondition = '" + Report_SQL_Condition + "',@sDuration = '" + Report_SQL_Condition2 + "'")
                                                      , true, MissingSchemaAction.Ignore);
                            rpt.SetDataSource(dsCDRReport);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }
                        // Same data path as Group Abandon, getACDReport into CDR_Performance, with
                        // the GroupAnsweredReport layout.
                        if (reportType == "Group Answered")
                        {
                            JalvoVia.Reports.GroupAnsweredReport rpt = new JalvoVia.Reports.GroupAnsweredReport();
                            dsCDRReport.CDR_Performance.Merge(FunctionClassObj.GetData("getACDReport @SqlCondition = '" + Report_SQL_Condition + "'")
                                                      , true, MissingSchemaAction.Ignore);
                            rpt.SetDataSource(dsCDRReport);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }

                        // Hourly answered layout over getACDReportHourly, with @sDuration taken
                        // from Report_SQL_Condition2.
                        if (reportType == "Group Answered(Hourly)")
                        {
                            JalvoVia.Reports.GroupAnsweredReportHourly rpt = new JalvoVia.Reports.GroupAnsweredReportHourly();
                            dsCDRReport.CDR_Performance.Merge(FunctionClassObj.GetData("getACDReportHourly @SqlCondition = '" + Report_SQL_Condition + "',@sDuration = '" + Report_SQL_Condition2 + "'")
                                                    , true, MissingSchemaAction.Ignore);
                            rpt.SetDataSource(dsCDRReport);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }

                        // Group performance layout fed by getACDReport into CDR_Performance.
                        if (reportType == "Group Performance")
                        {
                          JalvoVia.Reports.GroupPerformanceReport rpt = new JalvoVia.Reports.GroupPerformanceReport();

                            dsCDRReport.CDR_Performance.Merge(FunctionClassObj.GetData("getACDReport @SqlCondition = '" + Report_SQL_Condition + "'")
                                                      , true, MissingSchemaAction.Ignore);
                            rpt.SetDataSource(dsCDRReport);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }
                        // Hourly performance layout; data comes from getACDReportHourly with the
                        // condition and @sDuration.
                        if (reportType == "Group Performance(Hourly)")
                        {
                            JalvoVia.Reports.GroupPerformanceReportHourly rpt = new JalvoVia.Reports.GroupPerformanceReportHourly();
                            dsCDRReport.CDR_Performance.Merge(FunctionClassObj.GetData("getACDReportHourly @SqlCondition = '" + Report_SQL_Condition + "',@sDuration = '" + Report_SQL_Condition2 + "'")
                                                   , true, MissingSchemaAction.Ignore);
                            rpt.SetDataSource(dsCDRReport);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }
                        // Combined performance layout over the same getACDReport rows as the other
                        // daily group types.
                        if (reportType == "Group Performance Combined")
                        {
                             JalvoVia.Reports.GroupPerformanceCombinedReport rpt = new JalvoVia.Reports.GroupPerformanceCombinedReport();

                            dsCDRReport.CDR_Performance.Merge(FunctionClassObj.GetData("getACDReport @SqlCondition = '" + Report_SQL_Condition + "'")
                                                      , true, MissingSchemaAction.Ignore);
                            rpt.SetDataSource(dsCDRReport);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }
                        // Hourly combined layout over getACDReportHourly rows.
                        if (reportType == "Group Performance Combined(Hourly)")
                        {
                            JalvoVia.Reports.GroupPerformanceCombinedReportHourly rpt = new JalvoVia.Reports.GroupPerformanceCombinedReportHourly();
                            dsCDRReport.CDR_Performance.Merge(FunctionClassObj.GetData("getACDReportHourly @SqlCondition = '" + Report_SQL_Condition + "',@sDuration = '" + Report_SQL_Condition2 + "'")
                                                      , true, MissingSchemaAction.Ignore);
                            rpt.SetDataSource(dsCDRReport);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }
                        // Service response layout over getACDReport rows in CDR_Performance.
                        if (reportType == "Service Response Performance")
                        {
                            JalvoVia.Reports.ServiceResponsePerformance rpt = new JalvoVia.Reports.ServiceResponsePerformance();

                            dsCDRReport.CDR_Performance.Merge(FunctionClassObj.GetData("getACDReport @SqlCondition = '" + Report_SQL_Condition + "'")
                                                      , true, MissingSchemaAction.Ignore);
                            rpt.SetDataSource(dsCDRReport);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }
                        // Hourly service response layout over getACDReportHourly rows.
                        if (reportType == "Service Response Performance(Hourly)")
                        {
                            JalvoVia.Reports.ServiceResponsePerformanceHourly rpt = new JalvoVia.Reports.ServiceResponsePerformanceHourly();
                            dsCDRReport.CDR_Performance.Merge(FunctionClassObj.GetData("getACDReportHourly @SqlCondition = '" + Report_SQL_Condition + "',@sDuration = '" + Report_SQL_Condition2 + "'")
                                                      , true, MissingSchemaAction.Ignore);
                            rpt.SetDataSource(dsCDRReport);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }

                        // Average response speed layout over getACDReport rows.
                        if (reportType == "Average Response Speed")
                        {
                            JalvoVia.Reports.AverageResponseSpeed rpt = new JalvoVia.Reports.AverageResponseSpeed();

                            dsCDRReport.CDR_Performance.Merge(FunctionClassObj.GetData("getACDReport @SqlCondition = '" + Report_SQL_Condition + "'")
                                                      , true, MissingSchemaAction.Ignore);
                            rpt.SetDataSource(dsCDRReport);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }

                        // Here the data is merged before the report object is created; the order
                        // does not matter, because SetDataSource comes after both.
                        if (reportType == "Average Response Speed(Hourly)")
                        {
                            dsCDRReport.CDR_Performance.Merge(FunctionClassObj.GetData("getACDReportHourly @SqlCondition = '" + Report_SQL_Condition + "',@sDuration = '" + Report_SQL_Condition2 + "'")
                                                      , true, MissingSchemaAction.Ignore);
                            JalvoVia.Reports.AverageResponseSpeedHourly rpt = new JalvoVia.Reports.AverageResponseSpeedHourly();
                            rpt.SetDataSource(dsCDRReport);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }
                        // Group queue layout over getACDReport rows, again merged before the
                        // report object is created.
                        if (reportType == "Group Queue")
                        {
                            dsCDRReport.CDR_Performance.Merge(FunctionClassObj.GetData("getACDReport @SqlCondition = '" + Report_SQL_Condition + "'")
                                                    , true, MissingSchemaAction.Ignore);
                            JalvoVia.Reports.GroupQueueReport rpt = new JalvoVia.Reports.GroupQueueReport();
                            rpt.SetDataSource(dsCDRReport);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }
                        // Hourly queue layout over getACDReportHourly rows with @sDuration.
                        if (reportType == "Group Queue(Hourly)")
                        {
                            dsCDRReport.CDR_Performance.Merge(FunctionClassObj.GetData("getACDReportHourly @SqlCondition = '" + Report_SQL_Condition + "',@sDuration = '" + Report_SQL_Condition2 + "'")
                                                       , true, MissingSchemaAction.Ignore);
                            JalvoVia.Reports.GroupQueueReportHourly rpt = new JalvoVia.Reports.GroupQueueReportHourly();
                            rpt.SetDataSource(dsCDRReport);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }
                        // Call-record list: getDateWiseCDR fills the CDR table, and its argument
                        // is named @sSQlCondition rather than @SqlCondition.
                        if (reportType == "Date Wise CDR")
                        {
                            dsCDRReport.CDR.Merge(FunctionClassObj.GetData("getDateWiseCDR @sSQlCondition='" + Report_SQL_Condition + "'")
                                                              , true, MissingSchemaAction.Ignore);
                            JalvoVia.Reports.DateWiseCDR rpt = new JalvoVia.Reports.DateWiseCDR();
                            rpt.SetDataSource(dsCDRReport);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }
                        // Same getDateWiseCDR data as Date Wise CDR; only the report layout,
                        // ExtentionWiseCDR, differs.
                        if (reportType == "Extension Wise CDR")
                        {
                            dsCDRReport.CDR.Merge(FunctionClassObj.GetData("getDateWiseCDR @sSQlCondition='" + Report_SQL_Condition + "'")
                                                               , true, MissingSchemaAction.Ignore);
                            JalvoVia.Reports.ExtentionWiseCDR rpt = new JalvoVia.Reports.ExtentionWiseCDR();
                            rpt.SetDataSource(dsCDRReport);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }
                        // Per-agent call summary: getAgentCDRSummary fills the CDRSummary table.
                        if (reportType == "Agent CDR Summary")
                        {
                            dsCDRReport.CDRSummary.Merge(FunctionClassObj.GetData("getAgentCDRSummary @sSQlCondition='" + Report_SQL_Condition + "'")
                                                                , true, MissingSchemaAction.Ignore);
                            JalvoVia.Reports.AgentCDRSummary rpt = new JalvoVia.Reports.AgentCDRSummary();
                            rpt.SetDataSource(dsCDRReport);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }
                        // Per-extension call summary: getExtensionCDRSummary also fills
                        // CDRSummary, laid out by ExtentionCDRSummary.
                        if (reportType == "Extension CDR Summary")
                        {
                            dsCDRReport.CDRSummary.Merge(FunctionClassObj.GetData("getExtensionCDRSummary @sSQlCondition='" + Report_SQL_Condition + "'")
                                                              , true, MissingSchemaAction.Ignore);
                            JalvoVia.Reports.ExtentionCDRSummary rpt = new JalvoVia.Reports.ExtentionCDRSummary();
                            rpt.SetDataSource(dsCDRReport);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }
                        // Builds the SELECT here instead of calling a procedure, so the condition
                        // is spliced into the query text directly and Replace turns the doubled
                        // quotes back into single ones. For example, AND Start_Time >= ''14:30''
                        // becomes AND Start_Time >= '14:30'. Rows with out_in 'ACD' are left out,
                        // and the rest are counted per Called_No into the CDR table.
                        if (reportType == "Called No. Wise Summary")
                        {
                            dsCDRReport.CDR.Merge(FunctionClassObj.GetData("SELECT CDR.Called_No,Count(CDR.Called_No) Count_No " +
                                                                         "FROM CDR LEFT OUTER JOIN Admin_Extention_Master ON CDR.Phone_no = Admin_Extention_Master.Extention_No " +
                                                                         "LEFT OUTER JOIN DID_Master ON CDR.did_no = DID_Master.DID_No WHERE out_in !='ACD' " + Report_SQL_Condition.Replace("''","'") +
                                                                         " GROUP BY CDR.Called_No ")
                                                                , true, MissingSchemaAction.Ignore);
                            JalvoVia.Reports.CalledNoWiseSummary rpt = new JalvoVia.Reports.CalledNoWiseSummary();
                            rpt.SetDataSource(dsCDRReport);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }
                        // Call end summary: getCalledEndSummary fills the CallEndAt table.
                        if (reportType == "Called End Summary")
                        {
                            dsCDRReport.CallEndAt.Merge(FunctionClassObj.GetData("getCalledEndSummary @sSQlCondition='" + Report_SQL_Condition + "'")
                                                               , true, MissingSchemaAction.Ignore);
                            JalvoVia.Reports.CalEndAt rpt = new JalvoVia.Reports.CalEndAt();
                            rpt.SetDataSource(dsCDRReport);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }
                        // Date-wise performance: getDatewisePerformanceReport fills
                        // CDR_Performance1.
                        if (reportType == "Datewise Performance Report")
                        {

                            dsCDRReport.CDR_Performance1.Merge(FunctionClassObj.GetData("getDatewisePerformanceReport @sSQlCondition='" + Report_SQL_Condition + "'")
                                                             , true, MissingSchemaAction.Ignore);
                            JalvoVia.Reports.DatewisePerformanceReport rpt = new JalvoVia.Reports.DatewisePerformanceReport();
                            rpt.SetDataSource(dsCDRReport);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }
                        // Passes two conditions: the parameter-extended Report_SQL_Condition as
                        // @SqlCondition1 and the stored Report_SQL_Condition2 column as
                        // @SqlCondition2. The result goes into ACDPerFormance.
                        if (reportType == "Datewise Performance Report Type 2")
                        {
                            string sSql = " getACDPerformanceReportDateWise @SqlCondition1 = '" + Report_SQL_Condition +
                                          "',@SqlCondition2 = '" + mailToSend["Report_SQL_Condition2"].ToString() + "'";
                            dsCDRReport.ACDPerFormance.Merge(FunctionClassObj.GetData(sSql), true, MissingSchemaAction.Ignore);
                            JalvoVia.Reports.DatewisePerformanceReportType2 rpt = new JalvoVia.Reports.DatewisePerformanceReportType2();
                            rpt.SetDataSource(dsCDRReport);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }

                        // From Log onward the branches form one if/else-if chain. The log types
                        // run the report's own Report_SQL_Query with the condition appended and a
                        // fixed ORDER BY, filling dsDateWise.AMS_Log.
                        if (reportType == "Log")
                        {                            
                            JalvoVia.Reports.Log rpt = new JalvoVia.Reports.Log();
                            // Report_SQL_Query has to end where an AND clause or ORDER BY can
                            // follow, since the parameters add ' AND ...' and this line adds '
                            // ORDER BY Log_Date'.
                            search = mailToSend["Report_SQL_Query"].ToString() + Report_SQL_Condition + " ORDER BY Log_Date";
                            dsDateWise.AMS_Log.Merge(FunctionClassObj.GetData(search), true,
                                                                MissingSchemaAction.Ignore);
                            rpt.SetDataSource(dsDateWise);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }
                        else if (reportType == "DateWiseLog")
                        {
                            // Same query and ordering as Log; only the DateWiseLog layout differs.
                            JalvoVia.Reports.DateWiseLog rpt = new JalvoVia.Reports.DateWiseLog();
                            search = mailToSend["Report_SQL_Query"].ToString() + Report_SQL_Condition + " ORDER BY Log_Date";
                            dsDateWise.AMS_Log.Merge(FunctionClassObj.GetData(search), true,
                                                                MissingSchemaAction.Ignore);
                            rpt.SetDataSource(dsDateWise);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }
                        else if (reportType == "ExtentionNoWise")
                        {
                            JalvoVia.Reports.ExtentionWise rpt = new JalvoVia.Reports.ExtentionWise();
                            // Same log query, sorted by date and then by extension number.
                            search = mailToSend["Report_SQL_Query"].ToString() + Report_SQL_Condition + " ORDER BY Log_Date,Extention_No";
                            dsDateWise.AMS_Log.Merge(FunctionClassObj.GetData(search), true,
                                                                MissingSchemaAction.Ignore);
                            rpt.SetDataSource(dsDateWise);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }
                        else if (reportType == "StatusWise")
                        {
                            JalvoVia.Reports.StatusWise rpt = new JalvoVia.Reports.StatusWise();
                            // Same log query, sorted by date and then by State.
                            search = mailToSend["Report_SQL_Query"].ToString() + Report_SQL_Condition + " ORDER BY Log_Date,State";
                            dsDateWise.AMS_Log.Merge(FunctionClassObj.GetData(search), true,
                                                                MissingSchemaAction.Ignore);
                            rpt.SetDataSource(dsDateWise);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }
                        else if (reportType == "AgentWise")
                        {
                            JalvoVia.Reports.AgentWise rpt = new JalvoVia.Reports.AgentWise();
                            // Same log query, sorted by date and then by Agent_Name.
                            search = mailToSend["Report_SQL_Query"].ToString() + Report_SQL_Condition + " ORDER BY Log_Date,Agent_Name";
                            dsDateWise.AMS_Log.Merge(FunctionClassObj.GetData(search), true,
                                                                MissingSchemaAction.Ignore);
                            rpt.SetDataSource(dsDateWise);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }
                        else if (reportType == "AgentStatusWise")
                        {
                            JalvoVia.Reports.AgentStatusWise rpt = new JalvoVia.Reports.AgentStatusWise();
                            // Same query and ordering as AgentWise, laid out by AgentStatusWise.
                            search = mailToSend["Report_SQL_Query"].ToString() + Report_SQL_Condition + "  ORDER BY Log_Date,Agent_Name";
                            dsDateWise.AMS_Log.Merge(FunctionClassObj.GetData(search), true,
                                                                MissingSchemaAction.Ignore);
                            rpt.SetDataSource(dsDateWise);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }
                        else if (reportType == "BreakWise")
                        {
                            JalvoVia.Reports.BreakWise rpt = new JalvoVia.Reports.BreakWise();
                            // The break reports add AND BREAK_NAME IS NOT NULL, which keeps only
                            // rows with a break name, before ordering by date and agent.
                            search = mailToSend["Report_SQL_Query"].ToString() + Report_SQL_Condition + "  AND BREAK_NAME IS NOT NULL ORDER BY Log_Date,Agent_Name";
                            dsDateWise.AMS_Log.Merge(FunctionClassObj.GetData(search), true,
                                                                MissingSchemaAction.Ignore);
                            rpt.SetDataSource(dsDateWise);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }
                        else if (reportType == "AgentBreakWise")
                        {
                            JalvoVia.Reports.AgentBreakWise rpt = new JalvoVia.Reports.AgentBreakWise();
                            // Same break filter and ordering as BreakWise, with the per-agent
                            // layout.
                            search = mailToSend["Report_SQL_Query"].ToString() + Report_SQL_Condition + "  AND BREAK_NAME IS NOT NULL ORDER BY Log_Date,Agent_Name";
                            dsDateWise.AMS_Log.Merge(FunctionClassObj.GetData(search), true,
                                                                MissingSchemaAction.Ignore);
                            rpt.SetDataSource(dsDateWise);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }
                        else if (reportType == "DateWiseSummary")
                        {
                            // The AMS summary procedures take the condition as one positional
                            // quoted argument and fill dsAgentSummary.AMSReport.
                            JalvoVia.Reports.DateWiseReport rpt = new JalvoVia.Reports.DateWiseReport();
                            dsAgentSummary.AMSReport.Merge(FunctionClassObj.GetData("getAMSDateWiseSummary '" + Report_SQL_Condition + "'"), true, MissingSchemaAction.Ignore);
                            rpt.SetDataSource(dsAgentSummary);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }
                        else if (reportType == "AgentSummary")
                        {
                            // The totals row is computed on the raw procedure result before
                            // merging, so the report receives it as an ordinary last row named
                            // Total.
                            DataTable dtQueryResult = FunctionClassObj.GetData("getAMSAgentSummary '" + Report_SQL_Condition + "'");
                            // Add Total Record Here
                            DataRow total = dtQueryResult.NewRow();
                            // Each Sum covers only the procedure's rows, because the total row is
                            // added after all Compute calls. Example: Call_Offered values 10 and 5
                            // give 15. On an empty result Sum yields DBNull, so the total row then
                            // holds only the name Total.
                            total["Agent_Name"] = "Total";
                            total["Call_Offered"] = dtQueryResult.Compute("Sum(Call_Offered)", "");
                            total["Call_Ansd"] = dtQueryResult.Compute("Sum(Call_Ansd)", "");
                            total["Call_Abnd"] = dtQueryResult.Compute("Sum(Call_Abnd)", "");
                            total["Outgoing_Call"] = dtQueryResult.Compute("Sum(Outgoing_Call)", "");
                            total["CallConnected_Outgoing"] = dtQueryResult.Compute("Sum(CallConnected_Outgoing)", "");
                            total["Total_Ring"] = dtQueryResult.Compute("Sum(Total_Ring)", "");
                            total["Total_Hold"] = dtQueryResult.Compute("Sum(Total_Hold)", "");
                            total["Total_Break"] = dtQueryResult.Compute("Sum(Total_Break)", "");
                            total["Total_EMail"] = dtQueryResult.Compute("Sum(Total_EMail)", "");
                            total["Incoming_Talk_Time"] = dtQueryResult.Compute("Sum(Incoming_Talk_Time)", "");
                            total["Outgoing_Talk_Time"] = dtQueryResult.Compute("Sum(Outgoing_Talk_Time)", "");
                            total["Email_Time"] = dtQueryResult.Compute("Sum(Email_Time)", "");
                            total["Total_Talk_Time"] = dtQueryResult.Compute("Sum(Total_Talk_Time)", "");
                            total["Total_Ring_Time"] = dtQueryResult.Compute("Sum(Total_Ring_Time)", "");
                            total["Abandon_Time"] = dtQueryResult.Compute("Sum(Abandon_Time)", "");
                            total["Idle_Time"] = dtQueryResult.Compute("Sum(Idle_Time)", "");
                            total["Break_Time"] = dtQueryResult.Compute("Sum(Break_Time)", "");
                            total["Busy"] = dtQueryResult.Compute("Sum(Busy)", "");
                            total["Hold_Time"] = dtQueryResult.Compute("Sum(Hold_Time)", "");
                            total["Total_Time"] = dtQueryResult.Compute("Sum(Total_Time)", "");
                            total["Login_Hrs"] = dtQueryResult.Compute("Sum(Login_Hrs)", "");
                            total["Total_Break1"] = dtQueryResult.Compute("Sum(Total_Break1)", "");
                            total["Total_Break2"] = dtQueryResult.Compute("Sum(Total_Break2)", "");
                            total["Break_Time1"] = dtQueryResult.Compute("Sum(Break_Time1)", "");
                            total["Break_Time2"] = dtQueryResult.Compute("Sum(Break_Time2)", "");
                            total["Login_Count"] = dtQueryResult.Compute("Sum(Login_Count)", "");
                            total["Logout_Count"] = dtQueryResult.Compute("Sum(Logout_Count)", "");
                            // Once added, the totals row passes through Merge like any agent row;
                            // if any column named in the Compute calls above is missing, Compute
                            // throws and the report is recorded as ERROR.
                            dtQueryResult.Rows.Add(total);

                            JalvoVia.Reports.AgentSummaryReport rpt = new JalvoVia.Reports.AgentSummaryReport();
                            dsAgentSummary.AMSReport.Merge(dtQueryResult, true, MissingSchemaAction.Ignore);
                            rpt.SetDataSource(dsAgentSummary);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }
                        else if (reportType == "AgentSummaryCDR")
                        {

                            // Works like AgentSummary but uses getAMSAgentSummaryWithCDR with two
                            // named conditions, the second taken as stored from
                            // Report_SQL_Condition2. The totals row is built the same way, and the
                            // same AgentSummaryReport layout is used.
                            DataTable dtQueryResult = FunctionClassObj.GetData("getAMSAgentSummaryWithCDR @sSQlCondition1='" + Report_SQL_Condition + "',@sSQlCondition2='" + mailToSend["Report_SQL_Condition2"].ToString() + "'");
                            // Add Total Record Here
                            DataRow total = dtQueryResult.NewRow();
                            total["Agent_Name"] = "Total";
                            total["Call_Offered"] = dtQueryResult.Compute("Sum(Call_Offered)", "");
                            total["Call_Ansd"] = dtQueryResult.Compute("Sum(Call_Ansd)", "");
                            total["Call_Abnd"] = dtQueryResult.Compute("Sum(Call_Abnd)", "");
                            total["Outgoing_Call"] = dtQueryResult.Compute("Sum(Outgoing_Call)", "");
                            total["CallConnected_Outgoing"] = dtQueryResult.Compute("Sum(CallConnected_Outgoing)", "");
                            total["Total_Ring"] = dtQueryResult.Compute("Sum(Total_Ring)", "");
                            total["Total_Hold"] = dtQueryResult.Compute("Sum(Total_Hold)", "");
                            total["Total_Break"] = dtQueryResult.Compute("Sum(Total_Break)", "");
                            total["Total_EMail"] = dtQueryResult.Compute("Sum(Total_EMail)", "");
                            total["Incoming_Talk_Time"] = dtQueryResult.Compute("Sum(Incoming_Talk_Time)", "");
                            total["Outgoing_Talk_Time"] = dtQueryResult.Compute("Sum(Outgoing_Talk_Time)", "");
                            total["Email_Time"] = dtQueryResult.Compute("Sum(Email_Time)", "");
                            total["Total_Talk_Time"] = dtQueryResult.Compute("Sum(Total_Talk_Time)", "");
                            total["Total_Ring_Time"] = dtQueryResult.Compute("Sum(Total_Ring_Time)", "");
                            total["Abandon_Time"] = dtQueryResult.Compute("Sum(Abandon_Time)", "");
                            total["Idle_Time"] = dtQueryResult.Compute("Sum(Idle_Time)", "");
                            total["Break_Time"] = dtQueryResult.Compute("Sum(Break_Time)", "");
                            total["Busy"] = dtQueryResult.Compute("Sum(Busy)", "");
                            total["Hold_Time"] = dtQueryResult.Compute("Sum(Hold_Time)", "");
                            total["Total_Time"] = dtQueryResult.Compute("Sum(Total_Time)", "");
                            total["Login_Hrs"] = dtQueryResult.Compute("Sum(Login_Hrs)", "");
                            total["Total_Break1"] = dtQueryResult.Compute("Sum(Total_Break1)", "");
                            total["Total_Break2"] = dtQueryResult.Compute("Sum(Total_Break2)", "");
                            total["Break_Time1"] = dtQueryResult.Compute("Sum(Break_Time1)", "");
                            total["Break_Time2"] = dtQueryResult.Compute("Sum(Break_Time2)", "");
                            total["Login_Count"] = dtQueryResult.Compute("Sum(Login_Count)", "");
                            total["Logout_Count"] = dtQueryResult.Compute("Sum(Logout_Count)", "");
                            dtQueryResult.Rows.Add(total);

                            JalvoVia.Reports.AgentSummaryReport rpt = new JalvoVia.Reports.AgentSummaryReport();
                            dsAgentSummary.AMSReport.Merge(dtQueryResult, true, MissingSchemaAction.Ignore);
                            rpt.SetDataSource(dsAgentSummary);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }
                        else if (reportType == "AgentDateWiseSummary")
                        {
                            // Per-agent, per-date summary from getAMSAgentSummaryDateWise into
                            // AMSReport.
                            JalvoVia.Reports.AgentDateWiseReport rpt = new JalvoVia.Reports.AgentDateWiseReport();
                            dsAgentSummary.AMSReport.Merge(FunctionClassObj.GetData("getAMSAgentSummaryDateWise '" + Report_SQL_Condition + "'"), true, MissingSchemaAction.Ignore);
                            rpt.SetDataSource(dsAgentSummary);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }
                        else if (reportType == "AgentTimeWiseSummary")
                        {
                            // Per-agent, time-wise summary from getAMSAgentSummaryTimeWise into
                            // AMSReport.
                            JalvoVia.Reports.AgentTimeWiseReport rpt = new JalvoVia.Reports.AgentTimeWiseReport();
                            dsAgentSummary.AMSReport.Merge(FunctionClassObj.GetData("getAMSAgentSummaryTimeWise '" + Report_SQL_Condition + "'"), true, MissingSchemaAction.Ignore);
                            rpt.SetDataSource(dsAgentSummary);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }
                        else if (reportType == "CampaignSummary")
                        {
                            // Campaign summary from getAMSCampaignSummary into AMSReport.
                            JalvoVia.Reports.CampaignWiseReport rpt = new JalvoVia.Reports.CampaignWiseReport();
                            dsAgentSummary.AMSReport.Merge(FunctionClassObj.GetData("getAMSCampaignSummary '" + Report_SQL_Condition + "'"), true, MissingSchemaAction.Ignore);
                            rpt.SetDataSource(dsAgentSummary);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }
                        else if (reportType == "CampaignDateWiseSummary")
                        {
                            // Campaign date-wise summary from getAMSCampaignSummaryDateWise into
                            // AMSReport.
                            JalvoVia.Reports.CampaignDateWiseReport rpt = new JalvoVia.Reports.CampaignDateWiseReport();
                            dsAgentSummary.AMSReport.Merge(FunctionClassObj.GetData("getAMSCampaignSummaryDateWise '" + Report_SQL_Condition + "'"), true, MissingSchemaAction.Ignore);
                            rpt.SetDataSource(dsAgentSummary);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }
                        else if (reportType == "AgentLoginLogoutSummary")
                        {
                            // Runs Report_SQL_Query plus the condition without an ORDER BY, unlike
                            // the other AMS_Log types, so the row order comes from the stored
                            // query.
                            JalvoVia.Reports.LoginLogout rpt = new JalvoVia.Reports.LoginLogout();
                            dsDateWise.AMS_Log.Merge(FunctionClassObj.GetData(mailToSend["Report_SQL_Query"].ToString() + Report_SQL_Condition), true,
                                                                MissingSchemaAction.Ignore);
                            rpt.SetDataSource(dsDateWise);
                            CrystalReportViewer.ReportSource = rpt;
                            rpt.SetParameterValue("StartTime", "StartTime");
                            rpt.SetParameterValue("EndTime", "StartTime");
                            if (!Directory.Exists("C:\\santemp"))
                                System.IO.Directory.CreateDirectory("C:\\santemp");
                            reportFileName = "C:\\santemp\\" + reportType + ".pdf";
                            rpt.ExportToDisk(ExportFormatType.PortableDocFormat, reportFileName);
                            rpt.Dispose();
                        }

                        // Mail is sent only when a branch has produced a file; without a file the
                        // status stays ERROR.
                        if (File.Exists(reportFileName))
                        {
                            traceWithTime("Report generated successfully for " + mailToSend["Scheduled_Report_Name"].ToString());

                            traceWithTime("Sending email to" + mailToSend["Report_Email_To"].ToString());

                            // Sends to the To and Cc lists, with the company address as both
                            // sender and login, the body prefixed with 'Email : ' and the PDF as
                            // the only attachment. The return value is a status text, not a flag.
                            status = FunctionClassObj.SendMail(mailToSend["Report_Email_To"].ToString(),
                                                   mailToSend["Report_Email_Cc"].ToString(),
                                                   CompanyEMailId,
                                                   mailToSend["Report_Email_Subject"].ToString(),
                                                   "Email : " + mailToSend["Report_EMail_Content"].ToString(),
                                                   new string[] { reportFileName },
                                                   CompanyHost,
                                                   CompanyEMailId,
                                                   CompanyPassword, "110",false);


                            // Success is recognised only by this exact text; any other returned
                            // text, including an empty one, is logged and recorded as ERROR.
                            if (status == "E-Mail has been sent successfully.")
                            {
                                status = "SEND";
                                traceWithTime("Report email send successfully to " + mailToSend["Report_Email_To"].ToString());
                            }
                            else
                            {
                                traceWithTime("Error sending report email.Error : " + status);
                                status = "ERROR";
                            }

                        }
                     }
                    catch (Exception er)
                    {
                        // Any exception from the query, export or mail step of this report ends up
                        // here; after finally records ERROR, the loop continues with the next row.
                        status = "ERROR";
                        traceWithTime("Error sending email.Error : " + er.Message);

                    }
                    finally
                    {
                        // Writes today's status: if a status row for this report dated today
                        // exists, it is updated with the current time and status; otherwise a new
                        // row is inserted. Reusing today's row means repeated runs do not add rows
                        // for the same day. Load's LEFT JOIN then reads that status, so SEND keeps
                        // the report out of later runs that day while ERROR keeps it eligible.
                        string sSQLStr = "  if (SELECT Scheduled_Report_Id FROM Scheduled_Report_Email_Status WHERE Scheduled_Report_Id = " + mailToSend["Scheduled_Report_Id"].ToString() +
                                       " AND CONVERT(Date,Scheduled_Report_Email_Status.Email_Time) = CONVERT(Date,GETDATE())) > 0 " +
                                       "       UPDATE Scheduled_Report_Email_Status SET Email_Time = GETDATE(),Email_Status = '" + status + "' "+
                                       "WHERE CONVERT(Date,Scheduled_Report_Email_Status.Email_Time) = CONVERT(Date,GETDATE()) AND Scheduled_Report_Id = " + 
                                       mailToSend["Scheduled_Report_Id"].ToString() + 
                                       "  else " +
                                       "       INSERT INTO Scheduled_Report_Email_Status(Scheduled_Report_Id,Email_Time,Email_Status) " +
                                       "VALUES(" + mailToSend["Scheduled_Report_Id"].ToString() +",GETDATE(),'" + status + "') ";
                    
                            // Runs inside finally, so it happens after success, failure and
                            // unmatched types alike; an exception thrown here is not caught per
                            // row and ends the loop through the outer catch.
                            FunctionClassObj.ExecuteCommand(sSQLStr);

                            // Last_Email_Time is stamped for every attempt, failed ones included.
                            FunctionClassObj.ExecuteCommand("UPDATE Scheduled_Report SET Last_Email_Time = GETDATE() WHERE Scheduled_Report_Id = " + mailToSend["Scheduled_Report_Id"].ToString());
                    }
                    // One step per processed report, failed ones included; called from the worker,
                    // so it marshals itself onto the UI thread.
                    updateProgressBar((int)mainstepValue);
                }
            }
            catch (Exception er)
            {
                // Catches failures outside the per-row handling, such as the company query or a
                // status write; the cleanup and closing below still run.
                traceWithTime("Error in Sending Email Reports : " + er.Message);
            }
            // Deletes the exported PDFs after the loop, whether it completed, stopped on request
            // or left through the outer catch.
            if (Directory.Exists("C:\\santemp"))
            {
                DirectoryInfo dir = new DirectoryInfo("C:\\santemp");
                foreach (FileInfo file in dir.GetFiles())
                {
                    DeleteTempFile(file);
                }
            }
            // Adds the remainder from Load, for example 1 after three steps of 33, so a complete
            // run ends at 100; after a stop request the bar ends below 100.
            updateProgressBar((int)mainstepDifference);
            // Leaves the final bar visible for one second before the form closes.
            System.Threading.Thread.Sleep(1000);
            // Cleared before closing, so FormClosing lets this close through instead of cancelling
            // it again.
            isSending = false;
            // The form closes from here both after a normal run and after a stop request, where
            // the user's first close attempt was held back.
            closeThisForm();
        }

        /// <summary>
        /// Deletes one temp file and logs any failure instead of throwing, so a file that cannot be
        /// removed does not stop the loop over the folder.
        /// </summary>
        public void DeleteTempFile(FileInfo reportTempFile)
        {
            try
            {
                reportTempFile.Delete();
            }
            catch (Exception er)
            {
                traceWithTime("Error deleting temp report files Error : " + er.Message);
            }
        }
        #region trace message
        public void EMailBox_Trace(string TraceText)
        {
        }

        /// <summary>
        /// Shows a message in the status box and, when enableTracingToFile is true, appends it with
        /// an hh:mm:ss prefix (12-hour clock) to one file per day named ReportEmail plus ddMMyyyy.
        /// It is called from both the UI thread and the worker thread. Any failure here, such as an
        /// unwritable trace folder, shows a message box and exits the application.
        /// </summary>
        public void traceWithTime(string message)
        {
            try
            {
                traceMessageText = DateTime.Now.ToString("hh:mm:ss ") + message;
                // Passes the message without the time prefix; traceMessage itself switches to the
                // UI thread when needed.
                traceMessage(message);
                if (enableTracingToFile)
                    File.AppendAllText(sTracingFolder + "\\ReportEmail" + DateTime.Now.ToString("ddMMyyyy") + ".txt", traceMessageText + Environment.NewLine);
            }
            catch (Exception er)
            {
                MessageBox.Show("Application Error:" + er.Message);
                Application.Exit();
            }
        }

        /// <summary>
        /// Shows text in lblStatus. Called from the worker thread, it re-invokes itself on the UI
        /// thread through Invoke, which blocks the worker until the text is set.
        /// </summary>
        private void traceMessage(string strMessage)
        {
            // set form controls 
            if (lblStatus.InvokeRequired)
            {
                traceMessagedelegate del = new traceMessagedelegate(traceMessage);
                this.lblStatus.Invoke(del, new object[] { strMessage });
            }
            else
                this.lblStatus.Text = strMessage;
        }
        #endregion

        #region update progress Bar
        /// <summary>
        /// Adds value to the bar instead of setting it, so the steps from sendEmail accumulate.
        /// Like traceMessage, it re-invokes itself on the UI thread when called from the worker.
        /// </summary>
        private void updateProgressBar(int value)
        {

            // set form controls 
            if (progressBar1.InvokeRequired)
            {
                updateProgressBardelegate del = new updateProgressBardelegate(updateProgressBar);
                this.progressBar1.Invoke(del, new object[] { value });
            }
            else
                this.progressBar1.Value = this.progressBar1.Value + value;

        }

        #endregion

        /// <summary>
        /// Closes the form from any thread; called from the worker, it blocks in Invoke until the
        /// UI thread has run Close and FormClosing.
        /// </summary>
        private void closeThisForm()
        {
            if (this.InvokeRequired)
                this.Invoke(new closeFormdelegate(closeThisForm));
            else
                this.Close();
        }

        /// <summary>
        /// Runs for every close attempt, whether it comes from the Cancel button, the window frame
        /// or closeThisForm.
        /// </summary>
        private void SendReport_FormClosing(object sender, FormClosingEventArgs e)
        {
            // While reports are being sent, sending stops after the current one and then closes this form.
            if (isSending)
            {
                // The worker sees this flag before its next report, then clears isSending and
                // calls closeThisForm, which arrives here again and passes.
                stopSending = true;
                // Cancelling keeps the form and its controls alive while the worker still calls
                // Invoke on them.
                e.Cancel = true;
                return;
            }

            // Reached only when no sending is active; clears the program-wide flag that Load set.
            Program.isSendingReport = false;
            traceWithTime("Receiving Email Closed");
        }

        /// <summary>
        /// Cancel goes through the same FormClosing handshake as any other close.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #region delegates
        /// <summary>
        /// Delegate types matching traceMessage, updateProgressBar and closeThisForm, used to
        /// re-invoke those methods on the UI thread.
        /// </summary>
        public delegate void traceMessagedelegate(string strMessage);
        public delegate void updateProgressBardelegate(int value);
        public delegate void closeFormdelegate();
        #endregion
    }
}
