/*
 * Drives the SendReport form against a test database and checks the mail it sends. Reset empties
 * the report tables and stores one company mail account, Schedule adds a report row and returns
 * its id, Send runs the form until it closes and returns the mails Db.MailsSentWhile gives for
 * that run, and PdfText turns a mail's PDF attachment into text. Each test calls Reset first, so
 * the tests share one database but none of each other's rows.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using MimeKit;
using Xunit;

namespace JalvoVia.Tests
{
    public class SendReportTests
    {
        static void Reset()
        {
            // Every table the run reads or writes is emptied, so the counts asserted below come
            // only from this test's own inserts.
            Db.Clear("Company_Setup", "Scheduled_Report", "Scheduled_Report_Email_Status", "Scheduled_Report_Parameters", "CDR", "AMS_Log");
            Db.Query("INSERT INTO Company_Setup(Company_Name,Company_EMailId,EMail_Password,EMail_Server) VALUES('CRM','reports@crm.example','secret','127.0.0.1')");
        }

        static int Schedule(string name, string type, string query, string condition)
        {
            // Every report gets the same Daily schedule and recipients and uses its name as the
            // subject, which is how the tests tell mails apart; SCOPE_IDENTITY returns the new
            // Scheduled_Report_Id.
            return Convert.ToInt32(Db.Scalar("INSERT INTO Scheduled_Report(Scheduled_Report_Name,Report_Type,Report_Schedule,Report_Schedule_On,Report_Schedule_At,Report_Email_To,Report_Email_Cc,Report_Email_Subject,Report_EMail_Content,Report_SQL_Query,Report_SQL_Condition,Report_SQL_Condition2) VALUES(@p0,@p1,'Daily','--Select--','00:00','boss@crm.example','lead@crm.example',@p0,'Attached',@p2,@p3,''); SELECT SCOPE_IDENTITY()", name, type, query, condition));
        }

        static List<MimeMessage> Send()
        {
            return Db.MailsSentWhile(() => Db.RunUntilClosed(() => new SendReport()));
        }

        static string PdfText(MimeMessage mail)
        {
            // Single throws unless the mail carries exactly one MimePart attachment.
            MimePart pdf = mail.Attachments.OfType<MimePart>().Single();
            string path = Path.GetTempFileName();
            using (FileStream file = File.Create(path))
                pdf.Content.DecodeTo(file);
            // The "-" argument makes pdftotext write the text to standard output, which can only
            // be redirected with UseShellExecute off.
            Process process = Process.Start(new ProcessStartInfo("pdftotext", path + " -") { UseShellExecute = false, RedirectStandardOutput = true });
            // Output is read before WaitForExit so that a full pipe cannot leave the child process
            // blocked.
            string text = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return text;
        }

        [Fact]
        public void DueReportsAreMailedAsPdfOnceADay()
        {
            Reset();
            DateTime today = DateTime.Today.AddHours(9);
            Db.Query("INSERT INTO CDR(Call_Date,out_in,Queue_Name,Call_Status,Wait_Time,Duration) VALUES(@p0,'ACD','Sales','ANSWERED',10,60),(@p0,'ACD','Sales','ANSWERED',20,120),(@p0,'ACD','Sales','ABANDONED',30,0)", today);
            Db.Query("INSERT INTO AMS_Log(Log_Date,Extention_No,Agent_Name,Campaign_Name,State,BREAK_NAME,Duration) VALUES(@p0,'201','Asha','Sales','BREAK','Tea',300)", today);
            // Group Abandon is scheduled with a null query, so only the Log report supplies its
            // own SQL.
            int abandon = Schedule("Abandon today", "Group Abandon", null, "");
            int log = Schedule("Agent log", "Log", "SELECT Log_Date,Extention_No,Agent_Name,Campaign_Name,State,BREAK_NAME,Duration FROM AMS_Log WHERE 1 = 1", "");

            List<MimeMessage> mails = Send();

            Assert.Equal(2, mails.Count);
            MimeMessage abandonMail = mails.Single(m => m.Subject == "Abandon today"), logMail = mails.Single(m => m.Subject == "Agent log");
            Assert.Equal("boss@crm.example", abandonMail.To.ToString());
            Assert.Equal("lead@crm.example", abandonMail.Cc.ToString());
            // The three Sales calls give 3 calls, 2 answered, 1 abandoned, 60 + 120 = 180 seconds,
            // 180 / 2 = 90, and (10 + 20) / 2 = 15.
            Assert.Contains("Sales | " + today.ToString("dd/MM/yyyy") + " | 3 | 2 | 1 | 180 | 90 | 15", PdfText(abandonMail));
            Assert.Contains("| 201 | Asha | Sales | BREAK | Tea | 300", PdfText(logMail));
            foreach (int report in new[] { abandon, log })
                Assert.Equal("SEND", Db.Scalar("SELECT Email_Status FROM Scheduled_Report_Email_Status WHERE Scheduled_Report_Id = @p0 AND Email_Time >= @p1", report, DateTime.Today));

            // A second run the same day finds both reports already SEND and mails nothing.
            Assert.Empty(Send());
        }

        [Fact]
        public void ParametersFilterEachReportAndNoReportShowsAnothersRows()
        {
            Reset();
            DateTime today = DateTime.Today.AddHours(9);
            Db.Query("INSERT INTO CDR(Call_Date,out_in,Queue_Name,Call_Status,Wait_Time,Duration) VALUES(@p0,'ACD','Sales','ANSWERED',10,60),(@p0,'ACD','Support','ANSWERED',20,120)", today);
            Db.Query("INSERT INTO AMS_Log(Log_Date,Extention_No,Agent_Name,Campaign_Name,State,BREAK_NAME,Duration) VALUES(@p0,'201','Asha','Sales','TALK','',300),(@p0,'202','Ben','Sales','TALK','',200)", today);
            int support = Schedule("Support calls", "Group Abandon", null, "");
            int sales = Schedule("Sales calls", "Group Answered", null, "");
            int asha = Schedule("Asha by day", "AgentDateWiseSummary", null, "");
            Db.Query("UPDATE Scheduled_Report SET Report_Schedule_At = '00:01' WHERE Scheduled_Report_Id <> @p0", support);
            // Each parameter row belongs to one report id, so a filter must not leak into the
            // other reports.
            Db.Query("INSERT INTO Scheduled_Report_Parameters(Scheduled_Report_Id,Parameter,Operator,Value) VALUES(@p0,'Queue_Name','=','Support'),(@p1,'Queue_Name','=','Sales'),(@p2,'Agent_Name','=','Asha')", support, sales, asha);

            List<MimeMessage> mails = Send();

            Assert.Equal(3, mails.Count);
            string salesPdf = PdfText(mails.Single(m => m.Subject == "Sales calls")), ashaPdf = PdfText(mails.Single(m => m.Subject == "Asha by day"));
            Assert.Contains("Sales | ", salesPdf);
            Assert.DoesNotContain("Support | ", salesPdf);
            Assert.Contains("Asha", ashaPdf);
            Assert.DoesNotContain("Ben", ashaPdf);
        }

        [Fact]
        public void AFailedReportEndsErrorAndIsPickedAgain()
        {
            Reset();
            // The appended condition names a column that does not exist, so the report's query
            // fails.
            int report = Schedule("Broken", "Group Abandon", null, " AND No_Such_Column = 1");

            Assert.Empty(Send());
            Assert.Equal("ERROR", Db.Scalar("SELECT Email_Status FROM Scheduled_Report_Email_Status WHERE Scheduled_Report_Id = @p0", report));

            Db.Query("UPDATE Scheduled_Report SET Report_SQL_Condition = '' WHERE Scheduled_Report_Id = @p0", report);
            // A report whose status is ERROR is not treated as done for the day and is sent once
            // its condition is cleared.
            Assert.Single(Send());
            Assert.Equal("SEND", Db.Scalar("SELECT Email_Status FROM Scheduled_Report_Email_Status WHERE Scheduled_Report_Id = @p0", report));
        }
    }
}
