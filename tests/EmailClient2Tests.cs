/*
 * Checks auto-assignment of email tickets by building two processes with their mailboxes,
 * campaigns and logged-in agents, and leaving unassigned tickets of different ages.
 * Auto-assignment is switched off for the second process. The test calls AutoAssignEmail on a
 * shown form and then reads the tables back. It expects that only the oldest ticket of the
 * auto-assign process goes to its idle agent, that the ticket, message and extension rows are all
 * updated, and that everything else stays as seeded.
 */
using System;
using System.Data;
using Xunit;

namespace JalvoVia.Tests
{
    public class EmailClient2Tests
    {
        // A process with its mailbox, a campaign answering email, and an agent logged in on it.
        static int NewProcess(string name, bool autoAssign, string agent, string extention)
        {
            // The bool is bound as a bit, so it sets whether this process takes part in
            // auto-assignment.
            int process = Convert.ToInt32(Db.Scalar("INSERT INTO Process(Process_Name,Process_Status,Auto_Assign_Email) VALUES(@p0,1,@p1); SELECT SCOPE_IDENTITY()", name, autoAssign));
            Db.Query("INSERT INTO Email_Accounts(Display_Name,Process_Id,POP3_Server,POP3_Port) VALUES(@p0,@p1,'127.0.0.1',1110)", name, process);
            int campaign = Convert.ToInt32(Db.Scalar("INSERT INTO Campaign_Master(Campaign_Name,Process_Id,Type,Dial_Mode) VALUES(@p0,@p1,'Inbound','Manual'); SELECT SCOPE_IDENTITY()", name, process));
            Db.Query("INSERT INTO Admin_Agent_Master(Agent_Name,Answer_Email) VALUES(@p0,1)", agent);
            // The extension is Idle and tied to the process through the campaign, which is what
            // makes its agent a candidate. State_Time is set thirty minutes back.
            Db.Query("INSERT INTO Admin_Extention_Master(Extention_No,Agent_Name,Campaign_Id,CRM_State,State_Time,Last_Time) VALUES(@p0,@p1,@p2,'Idle',@p3,@p4)", extention, agent, campaign, DateTime.Now.AddMinutes(-30), DateTime.Now);
            return process;
        }

        static int NewTicket(int process, int minutesAgo)
        {
            // Start_Date sits minutesAgo before now and isAssigned starts at 0, so ages can be
            // ordered. For example, 10 is older than 5.
            int ticket = Convert.ToInt32(Db.Scalar("INSERT INTO Ticket_Master(Process_Id,Subject,Start_Date,isAssigned) VALUES(@p0,'Help',@p1,0); SELECT SCOPE_IDENTITY()", process, DateTime.Now.AddMinutes(-minutesAgo)));
            Db.Query("INSERT INTO Message_Master(Ticket_Id,Subject) VALUES(@p0,'Help')", ticket);
            return ticket;
        }

        [Fact]
        public void OlderTicketGoesToTheIdleAgent()
        {
            // The shared tables are emptied first so that rows from other tests cannot be picked.
            Db.Clear("Process", "Email_Accounts", "Campaign_Master", "Admin_Agent_Master", "Admin_Extention_Master", "Ticket_Master", "Message_Master");
            int process = NewProcess("Sales", true, "Asha", "201");
            int older = NewTicket(process, 10), newer = NewTicket(process, 5);
            // This ticket is the oldest at 20 minutes, but its process has auto-assign off. It
            // staying unassigned shows that the flag is honoured over age.
            int other = NewTicket(NewProcess("Billing", false, "Ben", "202"), 20);

            using (EmailClient2 form = new EmailClient2())
            {
                form.Show();
                form.AutoAssignEmail();
            }

            DataRow assigned = Db.Query("SELECT Agent_Name,isAssigned,Assigned_To,Assigned_On,Assigned_By FROM Ticket_Master WHERE Ticket_Id = @p0", older).Rows[0];
            Assert.Equal("Asha", assigned["Agent_Name"]);
            Assert.Equal(true, assigned["isAssigned"]);
            Assert.Equal("Asha", assigned["Assigned_To"]);
            // Assigned_On only has to fall within a minute of now on either side, which allows for
            // clock drift between the test and the database.
            Assert.InRange((DateTime)assigned["Assigned_On"], DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            Assert.Equal("Auto Assigned", assigned["Assigned_By"]);
            DataRow extention = Db.Query("SELECT Ticket_Id,CRM_State FROM Admin_Extention_Master WHERE Extention_No = '201'").Rows[0];
            // The extension row records which ticket its agent is now handling and changes its
            // state to EMail.
            Assert.Equal(older, extention["Ticket_Id"]);
            Assert.Equal("EMail", extention["CRM_State"]);
            Assert.Equal("Asha", Db.Scalar("SELECT Agent_Name FROM Message_Master WHERE Ticket_Id = @p0", older));
            // The newer ticket stays unassigned, so one pass gives the idle agent one ticket only.
            Assert.Equal(false, Db.Scalar("SELECT isAssigned FROM Ticket_Master WHERE Ticket_Id = @p0", newer));
            Assert.Equal(false, Db.Scalar("SELECT isAssigned FROM Ticket_Master WHERE Ticket_Id = @p0", other));
            // The other process's agent stays Idle because nothing was assigned to it.
            Assert.Equal("Idle", Db.Scalar("SELECT CRM_State FROM Admin_Extention_Master WHERE Extention_No = '202'"));
        }
    }
}
