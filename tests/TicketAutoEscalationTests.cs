/*
 * Runs TicketAutoEscalation against a test database and checks which escalation mails go out and
 * what gets recorded. NewQueue clears the ticket tables and builds one mail account, one queue and
 * a one-hour escalation level, and NewTicket adds an open ticket started a given number of minutes
 * ago. Escalate shows the form, calls AutoEscalationTicket once and returns the mails sent
 * meanwhile, so a test can call it again to check that nothing repeats.
 */
using System;
using System.Collections.Generic;
using MimeKit;
using Xunit;

namespace JalvoVia.Tests
{
    public class TicketAutoEscalationTests
    {
        // A queue whose tickets escalate after one hour, mailed from its account through port (null: the default).
        static int NewQueue(object smtpPort)
        {
            Db.Clear("TMS_Email_Accounts", "TMS_Queue_Master", "TMS_Queue_Escalation_Matrix", "TMS_Ticket_Master", "TMS_Ticket_Escalation_Matrix", "TMS_Conversation_Master");
            // A null port is stored as NULL, which the theory below uses for the default port.
            int account = Convert.ToInt32(Db.Scalar("INSERT INTO TMS_Email_Accounts(Display_Name,Email_Id,User_Name,Email_Password,SMTP_Server,SMTP_Port,SMTP_isSSL,isActive) VALUES('Support','support@crm.example','support','support','127.0.0.1',@p0,0,1); SELECT SCOPE_IDENTITY()", smtpPort));
            int queue = Convert.ToInt32(Db.Scalar("INSERT INTO TMS_Queue_Master(Queue_Name,Default_Account_Id,isActive) VALUES('Support',@p0,1); SELECT SCOPE_IDENTITY()", account));
            Db.Query("INSERT INTO TMS_Queue_Escalation_Matrix(Queue_Id,Escalation_Days,Escalation_Hrs,Escalation_Mins,EMail_Ids) VALUES(@p0,0,1,0,'lead@crm.example')", queue);
            return queue;
        }

        static int NewTicket(int queue, string subject, int minutesAgo)
        {
            // Start_Date is set relative to now, so a ticket's age is what decides whether a level
            // has been reached.
            return Convert.ToInt32(Db.Scalar("INSERT INTO TMS_Ticket_Master(Subject,Body_Text,Start_Date,Queue_Id,Status_Id,Priority_Id,Login_Id,isClosed) VALUES(@p0,'Nothing works',@p1,@p2,1,1,0,0); SELECT SCOPE_IDENTITY()", subject, DateTime.Now.AddMinutes(-minutesAgo), queue));
        }

        static List<MimeMessage> Escalate()
        {
            return Db.MailsSentWhile(() =>
            {
                using (TicketAutoEscalation form = new TicketAutoEscalation())
                {
                    // The form is shown before AutoEscalationTicket is called, and the using block
                    // disposes it after every run.
                    form.Show();
                    form.AutoEscalationTicket();
                }
            });
        }

        [Fact]
        public void OldTicketIsMailedAndRecordedOnce()
        {
            int queue = NewQueue(25);
            int old = NewTicket(queue, "Server down", 90);
            // A 30-minute-old ticket is still inside the one-hour level and gets no mail.
            NewTicket(queue, "Slow screen", 30);

            List<MimeMessage> mails = Escalate();

            MimeMessage mail = Assert.Single(mails);
            Assert.Equal("lead@crm.example", mail.To.ToString());
            Assert.Equal("Auto Escalation Email From ELVARO CRM :: Server down", mail.Subject);
            Assert.Equal("SEND", Db.Scalar("SELECT Email_Status FROM TMS_Conversation_Master WHERE Conversation_Type = 'Auto Escalation Email' AND Ticket_Id = @p0", old));
            // The escalation row records the ticket, and that record is what makes the next run
            // send nothing.
            Assert.Equal(old, Db.Scalar("SELECT Ticket_Id FROM TMS_Ticket_Escalation_Matrix"));
            Assert.Empty(Escalate());
        }

        [Fact]
        public void EachLevelIsMailedOnceItIsReached()
        {
            int queue = NewQueue(25);
            // A second level at two hours goes to a different address, and its id is kept to check
            // its own record.
            int second = Convert.ToInt32(Db.Scalar("INSERT INTO TMS_Queue_Escalation_Matrix(Queue_Id,Escalation_Days,Escalation_Hrs,Escalation_Mins,EMail_Ids) VALUES(@p0,0,2,0,'head@crm.example'); SELECT SCOPE_IDENTITY()", queue));
            int old = NewTicket(queue, "Server down", 90);

            Assert.Equal("lead@crm.example", Assert.Single(Escalate()).To.ToString());
            // Moving the start to 130 minutes ago passes the two-hour level; the first level is
            // already recorded, so only head is mailed.
            Db.Query("UPDATE TMS_Ticket_Master SET Start_Date = @p0 WHERE Ticket_Id = @p1", DateTime.Now.AddMinutes(-130), old);

            Assert.Equal("head@crm.example", Assert.Single(Escalate()).To.ToString());
            Assert.Equal(old, Db.Scalar("SELECT Ticket_Id FROM TMS_Ticket_Escalation_Matrix WHERE Escalation_Matrix_Id = @p0", second));
            Assert.Empty(Escalate());
        }

        // No SMTP server listens on the default port 587 nor on 2526.
        [Theory]
        [InlineData(null)]
        [InlineData(2526)]
        public void WithNoMailServerTheEscalationIsStillRecorded(object smtpPort)
        {
            int old = NewTicket(NewQueue(smtpPort), "Server down", 90);

            // The send fails, so no mail is collected.
            Assert.Empty(Escalate());

            // The failed conversation is stored as ERROR, yet the escalation is still recorded.
            Assert.Equal("ERROR", Db.Scalar("SELECT Email_Status FROM TMS_Conversation_Master WHERE Ticket_Id = @p0", old));
            Assert.Equal(old, Db.Scalar("SELECT Ticket_Id FROM TMS_Ticket_Escalation_Matrix"));
        }
    }
}
