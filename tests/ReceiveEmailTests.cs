/*
 * Drives ReceiveEmail against a POP3 server that serves a Maildir under the run folder. Tests drop
 * .eml files into Maildir/new, run the form until it closes itself, and then check the
 * conversations, tickets, ticket log, attachments and auto replies written to the database. Reset
 * must come first in each scenario: it empties the tables and the mailbox and seeds the single
 * initial status. NewQueue links an account, an auto-reply template and a queue. The last two
 * tests call retriveTicketId and getEmailBody directly, without any mail.
 */
using System;
using System.Data;
using System.IO;
using Xunit;

namespace JalvoVia.Tests
{
    public class ReceiveEmailTests
    {
        /// <summary>
        /// Computed once when the class is first used. The folder is the mailbox of POP3 user
        /// support.
        /// </summary>
        static readonly string Maildir = Path.Combine(Db.RunFolder, "mail", "support", "Maildir");

        // A queue with its mailbox (user support on the POP3 server) and its auto-reply template.
        static int NewQueue(string password, string name)
        {
            // Every account logs in as support. The password is a parameter so that one test can
            // give a box that fails to log in.
            int account = Convert.ToInt32(Db.Scalar("INSERT INTO TMS_Email_Accounts(Display_Name,Email_Id,User_Name,Email_Password,POP3_Server,POP3_Port,POP3_isSSl,isActive) VALUES(@p0,'support@crm.example','support',@p1,'127.0.0.1',1110,0,1); SELECT SCOPE_IDENTITY()", name, password));
            // The placeholders between double hashes are expected to be filled in the reply. For
            // example, for ticket 7 the body becomes "Ticket 7 is Open, we'll reply soon".
            int template = Convert.ToInt32(Db.Scalar("INSERT INTO TMS_Template_Master(Email_Subject,Template_Body) VALUES(@p0,@p1); SELECT SCOPE_IDENTITY()", "We've got it: Ticket Id:-##Ticket_Id## ##Email_Subject##", "Ticket ##Ticket_Id## is ##Ticket_Status##, we'll reply soon"));
            int queue = Convert.ToInt32(Db.Scalar("INSERT INTO TMS_Queue_Master(Queue_Name,Default_Account_Id,Auto_Reply_Email,isActive) VALUES(@p0,@p1,@p2,1); SELECT SCOPE_IDENTITY()", name, account, template));
            Db.Query("INSERT INTO TMS_Queue_EmailAccount(Queue_Id,Account_Id) VALUES(@p0,@p1)", queue, account);
            return queue;
        }

        static void Reset()
        {
            Db.Clear("TMS_Conversation_Master", "TMS_Conversation_Attachements", "TMS_Ticket_Master", "TMS_Ticket_Log", "TMS_Queue_Master", "TMS_Queue_EmailAccount", "TMS_Email_Accounts", "TMS_Template_Master", "TMS_Status_Master");
            // The reply body expects the word Open, so this row must be the status marked as
            // initial.
            Db.Query("INSERT INTO TMS_Status_Master(Status_Name,Status_Type,Order_No,isActive) VALUES('Open','Initial Status',1,1)");
            // Both new and cur are emptied, so mail left by an earlier test, whether read or
            // unread, is never served again.
            foreach (string folder in new[] { "new", "cur" })
                foreach (string file in Directory.GetFiles(Path.Combine(Maildir, folder)))
                    File.Delete(file);
        }

        static void Drop(string subject, string messageId, string body)
        {
            // A GUID name keeps every dropped file distinct. The body argument begins with its own
            // Content-Type header and blank line, so it completes the header block.
            File.WriteAllText(Path.Combine(Maildir, "new", Guid.NewGuid().ToString("N") + ".eml"),
                "From: Ann <ann@example.com>\r\nTo: support@crm.example\r\nSubject: " + subject + "\r\nMessage-ID: <" + messageId + ">\r\nMIME-Version: 1.0\r\n" + body);
        }

        static DataTable Incoming()
        {
            // Sorting by Message-ID makes the row order follow the IDs the tests chose, for
            // example m1 before m2.
            return Db.Query("SELECT Conversation_Id,Ticket_Id,Email_UId,Email_Message_Id,Subject FROM TMS_Conversation_Master WHERE Conversation_Type = 'Incoming Email' ORDER BY Email_Message_Id");
        }

        [Fact]
        public void EmailsBecomeConversationsAndTickets()
        {
            Reset();
            int queue = NewQueue("support", "Support");
            int existing = Convert.ToInt32(Db.Scalar("INSERT INTO TMS_Ticket_Master(Subject,Start_Date,Queue_Id) VALUES('Old',@p0,@p1); SELECT SCOPE_IDENTITY()", DateTime.Now, queue));
            Drop("Printer broken", "m1@example.com", "Content-Type: multipart/mixed; boundary=\"b1\"\r\n\r\n--b1\r\nContent-Type: text/plain\r\n\r\nThe printer isn't working\r\n--b1\r\nContent-Type: text/plain; name=report.txt\r\nContent-Disposition: attachment; filename=report.txt\r\nContent-Transfer-Encoding: base64\r\n\r\nZXJyb3IgbG9n\r\n--b1--\r\n");
            // The subject carries the existing ticket number after "Ticket Id:-", so this mail
            // must join that ticket instead of opening a new one.
            Drop("Re: Ticket Id:-" + existing + " Old", "m2@example.com", "Content-Type: text/plain\r\n\r\nAny news?\r\n");

            Db.RunUntilClosed(() => new ReceiveEmail());

            DataTable incoming = Incoming();
            Assert.Equal(2, incoming.Rows.Count);
            Assert.NotEqual(incoming.Rows[0]["Email_UId"], incoming.Rows[1]["Email_UId"]);
            Assert.Equal("m1@example.com", incoming.Rows[0]["Email_Message_Id"]);
            Assert.Equal("m2@example.com", incoming.Rows[1]["Email_Message_Id"]);
            Assert.Equal(existing, incoming.Rows[1]["Ticket_Id"]);

            int ticket = Convert.ToInt32(incoming.Rows[0]["Ticket_Id"]);
            // The only ticket other than the pre-made one is the one created from the first mail.
            DataRow newTicket = Db.Query("SELECT Subject,Body_Text,Queue_Id FROM TMS_Ticket_Master WHERE Ticket_Id <> @p0", existing).Rows[0];
            Assert.Equal("Printer broken", newTicket["Subject"]);
            Assert.Equal("The printer isn't working", newTicket["Body_Text"]);
            Assert.Equal(queue, newTicket["Queue_Id"]);
            Assert.Equal(1, Convert.ToInt32(Db.Scalar("SELECT Count(*) FROM TMS_Ticket_Log WHERE Ticket_Id = @p0 AND Log_Action = 'New Ticket'", ticket)));

            DataRow attachement = Db.Query("SELECT Conversation_Id,Attachement_Name,Attachement_FilePath FROM TMS_Conversation_Attachements").Rows[0];
            Assert.Equal(incoming.Rows[0]["Conversation_Id"], attachement["Conversation_Id"]);
            Assert.Equal("report.txt", attachement["Attachement_Name"]);
            // The attachment is expected under files\attachement\<uid>\0\<name> relative to the
            // working directory. The stored path is matched only from the part after files.
            string saved = "files\\attachement\\" + incoming.Rows[0]["Email_UId"] + "\\0\\report.txt";
            Assert.EndsWith(saved.Substring("files".Length), (string)attachement["Attachement_FilePath"]);
            Assert.Equal("error log", File.ReadAllText(saved));

            DataRow reply = Db.Query("SELECT Ticket_Id,[To],Subject,Conversation,Email_Status FROM TMS_Conversation_Master WHERE Conversation_Type = 'Auto Reply Email'").Rows[0];
            Assert.Equal(ticket, reply["Ticket_Id"]);
            Assert.Contains("ann@example.com", (string)reply["To"]);
            // The template subject is filled with the new ticket's number and the original
            // subject.
            Assert.Equal("We've got it: Ticket Id:-" + ticket + " Printer broken", reply["Subject"]);
            Assert.Equal("Ticket " + ticket + " is Open, we'll reply soon", reply["Conversation"]);
            Assert.Equal("NEW", reply["Email_Status"]);

            // A second run adds neither conversations nor tickets, so mail already imported is not
            // imported again.
            Db.RunUntilClosed(() => new ReceiveEmail());
            Assert.Equal(2, Incoming().Rows.Count);
            Assert.Equal(2, Convert.ToInt32(Db.Scalar("SELECT Count(*) FROM TMS_Ticket_Master")));
        }

        [Fact]
        public void DeliveryFailuresAreSkippedAndAWrongPasswordStopsNothingElse()
        {
            Reset();
            // The first queue's box fails to log in. The second queue must still be read
            // afterwards.
            NewQueue("wrong", "Broken box");
            NewQueue("support", "Support");
            // A subject like this delivery failure is expected to be skipped, leaving only the
            // invoice.
            Drop("Mail delivery failed: returning message to sender", "m3@example.com", "Content-Type: text/plain\r\n\r\nbounced\r\n");
            Drop("Invoice", "m4@example.com", "Content-Type: text/plain\r\n\r\nPlease send it\r\n");

            Db.RunUntilClosed(() => new ReceiveEmail());

            DataTable incoming = Incoming();
            Assert.Single(incoming.Rows);
            Assert.Equal("Invoice", incoming.Rows[0]["Subject"]);
            // The trace file is named by day in the working directory, and the failed login must
            // be written to it.
            string trace = File.ReadAllText("trace\\Inbox" + DateTime.Now.ToString("ddMMyyyy") + ".txt");
            Assert.Contains("Error connecting Mail box(", trace);
        }

        [Fact]
        public void CancelStopsReadingAfterTheCurrentEmail()
        {
            Reset();
            NewQueue("support", "Support");
            // Twenty mails leave time to press Cancel before they are all read.
            for (int i = 0; i < 20; i++)
                Drop("Mail " + i, "c" + i + "@example.com", "Content-Type: text/plain\r\n\r\nHello\r\n");

            Db.RunUntilClosed(() =>
            {
                ReceiveEmail form = new ReceiveEmail();
                // This timer ticks on the form's own UI thread, so the click happens there. It
                // polls every 50 ms and stops after the first imported conversation.
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += (sender, e) =>
                {
                    if (Incoming().Rows.Count == 0) return;
                    timer.Stop();
                    ((System.Windows.Forms.Button)form.Controls["btnCancel"]).PerformClick();
                };
                timer.Start();
                return form;
            });

            DataTable incoming = Incoming();
            // The wait confirms that nothing more is written after the form has closed.
            System.Threading.Thread.Sleep(3000);
            Assert.Equal(incoming.Rows.Count, Incoming().Rows.Count);
            // At least one mail was read, but not all 20, so Cancel took effect partway.
            Assert.InRange(incoming.Rows.Count, 1, 19);
            foreach (DataRow row in incoming.Rows)
                Assert.NotEqual(DBNull.Value, row["Ticket_Id"]);
        }

        [Fact]
        public void TicketIdIsReadFromTheSubject()
        {
            string ticketId, replySubject;
            using (ReceiveEmail form = new ReceiveEmail())
            {
                // A ticket number made of digits after "Ticket Id:-" is recognised. At 360, a
                // non-digit after the marker gives false and an empty ID.
                Assert.True(form.retriveTicketId("Re: Ticket Id:-123 Printer", out ticketId, out replySubject));
                Assert.Equal("123", ticketId);
                Assert.False(form.retriveTicketId("Ticket Id:-x12", out ticketId, out replySubject));
                Assert.Equal("", ticketId);
                Assert.False(form.retriveTicketId("Printer broken", out ticketId, out replySubject));
            }
        }

        [Fact]
        public void BodyIsTheTextPartAndNotTheAttachment()
        {
            string raw = "Subject: x\r\nMIME-Version: 1.0\r\nContent-Type: multipart/mixed; boundary=\"b1\"\r\n\r\n--b1\r\nContent-Type: multipart/alternative; boundary=\"b2\"\r\n\r\n--b2\r\nContent-Type: text/plain\r\n\r\nHello\r\n--b2--\r\n--b1\r\nContent-Type: text/plain; name=a.txt\r\nContent-Disposition: attachment; filename=a.txt\r\n\r\nsecret\r\n--b1--\r\n";
            // The text part is nested inside multipart/alternative. The plain-text attachment
            // beside it is also text/plain, so the body has to be chosen by disposition, not by
            // type alone.
            Pop3.RxMailMessage message = Pop3.RxMailMessage.FromMime(MimeKit.MimeMessage.Load(new MemoryStream(System.Text.Encoding.ASCII.GetBytes(raw))));
            using (ReceiveEmail form = new ReceiveEmail())
                Assert.Equal("Hello", form.getEmailBody(message, string.Empty).Trim());
            Assert.Equal("a.txt", Assert.Single(message.Attachments).Name);
        }
    }
}
