/*
 * Runs SendSMS against the conversation table and checks the lines written to sms.txt and each
 * row's status and try count. AddSms inserts an SMS row with a given status and try count, and
 * State reads it back as "status/tries". The tests cover placeholder filling, a missing response
 * setting, an empty number, and the cut-off on tries.
 */
using System;
using Xunit;

namespace JalvoVia.Tests
{
    public class SendSMSTests
    {
        static int AddSms(string to, string text, object ticketId, string status, int tries)
        {
            return Convert.ToInt32(Db.Scalar("INSERT INTO TMS_Conversation_Master(Conversation_Date,Conversation_Type,Ticket_Id,[To],Conversation,SMS_Status,No_Of_Try) VALUES(@p0,'SMS',@p1,@p2,@p3,@p4,@p5); SELECT SCOPE_IDENTITY()", DateTime.Now, ticketId, to, text, status, tries));
        }

        static string State(int id)
        {
            // Rows[0] throws if no conversation has this id.
            System.Data.DataRow row = Db.Query("SELECT SMS_Status,No_Of_Try FROM TMS_Conversation_Master WHERE Conversation_Id = @p0", id).Rows[0];
            return row["SMS_Status"] + "/" + row["No_Of_Try"];
        }

        [Fact]
        public void NewSmsReachTheGatewayAndTurnSend()
        {
            Db.Clear("TMS_Conversation_Master");
            int first = AddSms("9876500001", "Ticket ##Ticket_Id## is open", 42, "NEW", 0);
            int second = AddSms("9876500002", "Thank you & see #5 at 50%", 7, "NEW", 0);

            string[] sent = Db.LinesAddedTo("sms.txt", () => Db.RunUntilClosed(() => new SendSMS()));

            // The ##Ticket_Id## marker is replaced by the row's ticket id (42), while &, # and %
            // in the second text are passed through unchanged; each line is number, tab, text.
            Assert.Equal(new[] { "9876500001\tTicket 42 is open", "9876500002\tThank you & see #5 at 50%" }, sent);
            // A successful send sets SEND and raises the try count from 0 to 1.
            Assert.Equal("SEND/1", State(first));
            Assert.Equal("SEND/1", State(second));
        }

        [Fact]
        public void WithNoResponseSettingTheGatewaysSentAnswerCounts()
        {
            Db.Clear("TMS_Conversation_Master");
            int sms = AddSms("9876500005", "Hello", 6, "NEW", 0);

            // Even with SMSAPIResponse absent, the gateway's answer still marks the row sent.
            Db.RunWithoutSetting("SMSAPIResponse", () => Db.RunUntilClosed(() => new SendSMS()));

            Assert.Equal("SEND/1", State(sms));
        }

        [Fact]
        public void EmptyNumberEndsErrorAndRowsPastMaxTriesAreLeft()
        {
            Db.Clear("TMS_Conversation_Master");
            int noNumber = AddSms("", "Hello", 3, "NEW", 0);
            int retried = AddSms("9876500003", "Again", 4, "ERROR", 3);
            int exhausted = AddSms("9876500004", "Never", 5, "ERROR", 4);

            string[] sent = Db.LinesAddedTo("sms.txt", () => Db.RunUntilClosed(() => new SendSMS()));

            // Only the row with 3 earlier tries is sent; the empty number is not, and the row at 4
            // tries is skipped.
            Assert.Equal(new[] { "9876500003\tAgain" }, sent);
            // The empty number still counts as a try: 0 becomes 1 and the status turns ERROR.
            Assert.Equal("ERROR/1", State(noNumber));
            Assert.Equal("SEND/4", State(retried));
            // The row at 4 tries keeps both its status and its count, so it is never picked up
            // again.
            Assert.Equal("ERROR/4", State(exhausted));
        }
    }
}
