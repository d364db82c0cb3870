/*
 * Seeds one inbox ticket, one outgoing email, one outgoing SMS and one scheduled report. It then
 * shows MailBox and reads the DataTables that the form keeps in private fields, using reflection.
 * The checks cover which rows each grid holds and how the form derives display columns, such as
 * the formatted date, the minutes waiting and the schedule text.
 */
using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace JalvoVia.Tests
{
    public class MailBoxTests
    {
        [Fact]
        public void GridsShowTheRowsPutIn()
        {
            // Every table the grids read is emptied, so Rows[0] in each table is the seeded row.
            Db.Clear("TMS_Ticket_Master", "TMS_Conversation_Master", "TMS_Queue_Master", "Scheduled_Report", "Scheduled_Report_Email_Status");
            int queue = Convert.ToInt32(Db.Scalar("INSERT INTO TMS_Queue_Master(Queue_Name,isActive) VALUES(@p0,1); SELECT SCOPE_IDENTITY()", "Support"));
            // The ticket starts five minutes ago, so the derived Waiting value should be about 5.
            // The range of 4 to 6 allows for rounding and for time passing.
            Db.Query("INSERT INTO TMS_Ticket_Master(Subject,[From],Start_Date,Queue_Id) VALUES(@p0,@p1,@p2,@p3)", "Printer broken", "ann@example.com", DateTime.Now.AddMinutes(-5), queue);
            Db.Query("INSERT INTO TMS_Conversation_Master(Conversation_Date,Conversation_Type,[To],Subject,Queue_Id,Email_Status,No_Of_Try) VALUES(@p0,'Auto Reply Email',@p1,@p2,@p3,'NEW',0)", DateTime.Now, "bob@example.com", "Re: help", queue);
            // Both this SMS row and the email row above share the queue, so Assert.Single on the
            // SMS table shows that the email row is not listed there.
            Db.Query("INSERT INTO TMS_Conversation_Master(Conversation_Date,Conversation_Type,[To],Conversation,Queue_Id,SMS_Status,No_Of_Try) VALUES(@p0,'SMS',@p1,@p2,@p3,'NEW',0)", DateTime.Now, "9876543210", "Your ticket", queue);
            Db.Query("INSERT INTO Scheduled_Report(Scheduled_Report_Name,Report_Type,Report_Schedule,Report_Schedule_On,Report_Schedule_At,Report_Email_To) VALUES(@p0,'Log','Daily','--Select--','09:30',@p1)", "Daily log", "boss@example.com");

            using (MailBox form = new MailBox())
            {
                form.Show();
                DataTable inbox = Grid(form, "dtMailInbox"), outbox = Grid(form, "dtMailOutbox"), sms = Grid(form, "dtSMSOutbox"), reports = Grid(form, "dtReportInbox");

                Assert.Equal("Printer broken", inbox.Rows[0]["Subject"]);
                Assert.Equal("Support", inbox.Rows[0]["Inbox_Name"]);
                // The date is compared as text in day/month/year order, not as a DateTime.
                Assert.Equal(DateTime.Now.ToString("dd/MM/yyyy"), inbox.Rows[0]["Date"]);
                Assert.InRange(Convert.ToInt32(inbox.Rows[0]["Waiting"]), 4, 6);
                Assert.Equal("bob@example.com", outbox.Rows[0]["To"]);
                Assert.Equal("NEW", outbox.Rows[0]["Email_Status"]);
                Assert.Single(sms.Rows);
                Assert.Equal("9876543210", sms.Rows[0]["To"]);
                // With Report_Schedule_On stored as '--Select--', the expected text has two spaces
                // between the schedule and 'At'.
                Assert.Equal("Daily  At 09:30", reports.Rows[0]["ReportSchedule"]);
                Assert.Equal("Daily log", reports.Rows[0]["ReportName"]);
            }
        }

        // The table the form bound to its grid.
        static DataTable Grid(Form form, string field)
        {
            // The field is looked up on MailBox rather than on form's runtime type, so form must
            // be a MailBox. If the name is wrong, GetField returns null and the call throws.
            return (DataTable)typeof(MailBox).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }
    }
}
