/*
 * Watches a set of configured POP3 mailboxes and an outbox table, and links both to a ticket and
 * agent-assignment scheme in the database. The form's Load handler reads the active mailbox
 * accounts into dtMailbox, which readEmail and AutoAssignEmail then walk row by row. readEmail
 * stores each new message, saves its attachments to disk and opens a ticket for it. SendEmail
 * sends queued outgoing rows and records the result. The designer's 30-second timer starts
 * AutoAssignEmail on a worker thread, which pairs unassigned tickets with idle agents. Every step
 * reports through traceWithTime, which writes to the on-screen text box and, if enabled, to a
 * daily trace file; each job clears its busy flag when it ends.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Configuration;
using System.Threading;
using System.IO;
using System.Net.Mail;
using Pop3;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace JalvoVia
{
    public partial class EmailClient2 : Form
    {
        private bool isAdministrator;
        /// <summary>
        /// Helper object through which every SQL query, scalar, command and SMTP send in this form
        /// is issued; there is one per form instance, and it is used from both the UI thread and
        /// worker threads.
        /// </summary>
        FunctionClass FunctionClassObj = new FunctionClass();
        /// <summary>
        /// Root folder from the AttachementFolder setting. Files go under root +
        /// "\attachement\&lt;unique id&gt;\&lt;index&gt;\&lt;name&gt;", and the database stores the
        /// same path relative to this root, prefixed with "~".
        /// </summary>
        String sAttachementFolder;
        /// <summary>
        /// One row per active mailbox account, filled by EmailClient2_Load. It is empty until Load
        /// runs, so the loops in readEmail and AutoAssignEmail do nothing before that.
        /// </summary>
        DataTable dtMailbox = new DataTable();
        /// <summary>
        /// Copied from dtMailbox.Rows.Count in Load. readEmail uses it as its loop bound but sizes
        /// its client array from the live row count, so the two must agree.
        /// </summary>
        int iTotalMailBox = 0;
        /// <summary>
        /// Busy flags for the three jobs. readEmail clears its flag at its end, and SendEmail and
        /// AutoAssignEmail clear theirs in finally blocks. The timer sets the assignment flag
        /// before starting the thread, so a tick that arrives during a long pass is skipped.
        /// </summary>
        private bool isReadEmailRunning = false;
        private bool isSendEmailRunning = false;
        private bool isAssigningEmailRunning = false;
        string traceMessageText = null;
        /// <summary>
        /// Trace file folder. It defaults to the working directory and is replaced by the
        /// TracingFolder setting when that setting is non-empty.
        /// </summary>
        string sTracingFolder;
        bool enableTracingToFile = true;
        bool enableAgentTransferTracing = false;
        bool enableGenerateTicketId = false;
        DataTable dtQueue;
        /// <summary>
        /// Retry cap for SendEmail: a row in ERROR is picked up again while No_Of_Try &lt;=
        /// noOfMaxTry. With 10, the first attempt runs at counter 0 and retries run at counters 1
        /// through 10, so there are 11 sends at most.
        /// </summary>
        int noOfMaxTry = 10;

        public EmailClient2()
        {
            // Settings are read one after another, and the first failure ends the block. If the
            // enableAgentTransferTracing key is missing, for example, its ToString throws on null.
            // The ticket flag, the retry cap, the tracing folder override and the attachment
            // folder then all keep their field defaults (false, 10, working directory, null).
            try
            {
                // Must come first so that textBox1 exists before traceWithTime writes to it.
                InitializeComponent();
                // Set before any setting is read, so the trace file has a folder even if reading
                // the configuration fails.
                sTracingFolder = Directory.GetCurrentDirectory();
                // Convert.ToBoolean accepts "True" or "False" in any letter case; any other text
                // throws FormatException, which is caught below.
                enableTracingToFile = Convert.ToBoolean(ConfigurationManager.AppSettings["enableTracingToFile"].ToString());
                enableAgentTransferTracing = Convert.ToBoolean(ConfigurationManager.AppSettings["enableAgentTransferTracing"].ToString());
                enableGenerateTicketId = Convert.ToBoolean(ConfigurationManager.AppSettings["enableGenerateTicketId"].ToString());
                noOfMaxTry = FunctionClassObj.StringToInt(ConfigurationManager.AppSettings["noOfMaxTry"].ToString());
                // Convert.ToString turns a missing key into an empty string, so an absent
                // TracingFolder keeps the default instead of throwing the way the ToString calls
                // above would.
                if (!String.IsNullOrEmpty(Convert.ToString(ConfigurationManager.AppSettings["TracingFolder"])))
                    sTracingFolder = ConfigurationManager.AppSettings["TracingFolder"].ToString();
                sAttachementFolder = ConfigurationManager.AppSettings["AttachementFolder"].ToString();
                // Creates the shared attachement subfolder up front; readEmail later adds one
                // folder per email beneath it.
                if (!Directory.Exists(sAttachementFolder + "\\attachement")) Directory.CreateDirectory(sAttachementFolder + "\\attachement");
                traceWithTime("Ticket Email Server");
                dtQueue = new DataTable();
            }
            catch (Exception ex)
            {
                // The form still opens after this; settings after the failing one keep their
                // defaults.
                traceWithTime("Erorr Initialisation Server : " + ex.Message);
            }
        }

        /// <summary>
        /// Runs on the UI thread every 30000 ms, as set in the designer. The flag is checked and
        /// set on that one thread, so two ticks cannot both start a pass. AutoAssignEmail clears
        /// the flag from its worker thread when it finishes.
        /// </summary>
        private void timerAutoAssignEmail_Tick(object sender, EventArgs e)
        {
            try
            {
                // With no connection reported, nothing is started and the check repeats on the
                // next tick.
                if (Internet.CheckConnection.IsConnectedToInternet())
                {
                    if (!isAssigningEmailRunning)
                    {
                        isAssigningEmailRunning = true;
                        Thread t;
                        // A new Thread is a foreground thread by default, so a running pass keeps
                        // the process alive until it ends, even after the form closes.
                        t = new Thread(AutoAssignEmail);
                        t.Start();
                    }
                }
                else
                    traceWithTime("No internet connection found!!");
            }
            catch (Exception ex)
            {
                traceWithTime("Error : " + ex.Message);
            }

        }


        /// <summary>
        /// Handles each mailbox in turn: connect, walk every message by number from 1 upward, store
        /// each one not seen before, save its attachments, open a ticket and link it, then
        /// disconnect. Nothing is deleted from the server here, so the same messages come back on
        /// every pass, and isEmailExist is what keeps them from being stored twice.
        /// </summary>
        public void readEmail()
        {
            // The array is new on each call, so the null test below always holds and every pass
            // opens fresh connections.
            Pop3MimeClient[] MailBoxArray = new Pop3MimeClient[dtMailbox.Rows.Count];
            int iMsgCount, iMsgLeft, TotalEmailAttachements;
            string sEmailUniqueId, Messageid;
            string sTicketId = "";
            string sAgentName = "";
            RxMailMessage mailMessage;
            System.Net.Mail.AttachmentCollection Attachments;

            for (int i = 0; i < iTotalMailBox; i++)
            {
                if (MailBoxArray[i] == null)
                    MailBoxArray[i] = connectToMailBox(FunctionClassObj.StringToInt(dtMailbox.Rows[i]["Account_Id"].ToString()), dtMailbox.Rows[i]["Account_Name"].ToString(), dtMailbox.Rows[i]["POP3_Server"].ToString(), FunctionClassObj.StringToInt(dtMailbox.Rows[i]["POP3_Port"].ToString()), Convert.ToBoolean(dtMailbox.Rows[i]["POP3_isSSl"].ToString()), dtMailbox.Rows[i]["User_Name"].ToString(), dtMailbox.Rows[i]["Password"].ToString());
                // connectToMailBox catches connection errors and returns an unconnected client, so
                // one more attempt is made here.
                if (MailBoxArray[i].Pop3ConnectionState != Pop3ConnectionStateEnum.Connected)
                    reConnectToMailBox(ref MailBoxArray[i]);
                // A mailbox that still is not connected is skipped, but it still reaches the
                // disconnect call at the bottom of the loop.
                if (MailBoxArray[i].Pop3ConnectionState == Pop3ConnectionStateEnum.Connected)
                {
                    // iMsgLeft counts down while iMsgCount - iMsgLeft + 1 counts up through POP3's
                    // 1-based message numbers. With 3 messages, left 3 gives 1, left 2 gives 2,
                    // and left 1 gives 3.
                    iMsgCount = iMsgLeft = getNoOfEmailsinMailBox(MailBoxArray[i]);
                    while (iMsgLeft > 0)
                    {
                        // The unique id is an empty string if the server call fails; that value
                        // then goes into the duplicate check and the saved row.
                        sEmailUniqueId = getEmailUniqueId(MailBoxArray[i], (iMsgCount - iMsgLeft + 1));
                        mailMessage = readEmail(MailBoxArray[i], (iMsgCount - iMsgLeft + 1));
                        if (mailMessage != null)
                        {
                            // A missing Message-ID becomes "" so that the duplicate check and the
                            // insert have a value to compare and store.
                            Messageid = mailMessage.MessageId == null ? "" : mailMessage.MessageId;
                            string rawEmailContent = getRawEmail(MailBoxArray[i], (iMsgCount - iMsgLeft + 1));
                            // A message counts as known only if both its server unique id and its
                            // Message-ID match a stored row.
                            if (!isEmailExist(sEmailUniqueId, Messageid))
                            {
                                int iSrNo;
                                // iSrNo receives the new Message_Id. It stays 0 if the insert
                                // fails, which skips the attachments and the ticket.
                                saveEmail(MailBoxArray[i].ClientId, MailBoxArray[i].ClientName, sEmailUniqueId, mailMessage, rawEmailContent, "", out iSrNo);
                                //Handling Attachements
                                if (iSrNo > 0)
                                {
                                    #region [Handling Attachements]

                                    // Reads attachments from the already parsed message. On error
                                    // the count stays 0, so the loop below is not entered even
                                    // though the collection is null.
                                    Attachments = getEmailAttachements(MailBoxArray[i], mailMessage, (iMsgCount - iMsgLeft + 1), out TotalEmailAttachements);

                                    if (TotalEmailAttachements > 0)
                                    {
                                        // One folder per email unique id, with a numbered
                                        // subfolder per attachment, so two attachments with the
                                        // same file name do not overwrite each other. For unique
                                        // id "abc", the second attachment goes to
                                        // root\attachement\abc\1\<name>.
                                        string sAttachementFolder_Temp = "\\attachement\\" + sEmailUniqueId;
                                        if (!Directory.Exists(sAttachementFolder + sAttachementFolder_Temp)) Directory.CreateDirectory(sAttachementFolder + sAttachementFolder_Temp);
                                        for (int j = 0; j < TotalEmailAttachements; j++)
                                        {
                                            if (!Directory.Exists(sAttachementFolder + sAttachementFolder_Temp + "\\" + j)) Directory.CreateDirectory(sAttachementFolder + sAttachementFolder_Temp + "\\" + j);
                                            saveEmailAttachements((sAttachementFolder_Temp + "\\" + j), Attachments[j], iSrNo);
                                        }
                                    }
                                    // Every newly stored email gets its own ticket, with the
                                    // subject, the extracted body and the sender address as
                                    // reply-to.
                                    sTicketId = generateNewTicketId(dtMailbox.Rows[i]["Pid"].ToString(),
                                        mailMessage.Subject,
                                        getEmailBody(mailMessage, String.Empty),
                                        mailMessage.From.ToString(),
                                        sAgentName);
                                    // Links the message row to the new ticket, with message status
                                    // "New" and agent "None".
                                    updateMessageMaster(iSrNo, sTicketId, "New", "None");
                                    #endregion
                                }
                            }
                        }
                        // Decremented even when the message could not be read, so the loop always
                        // ends after iMsgCount steps.
                        iMsgLeft--;
                    }
                }
                if (MailBoxArray[i] != null) disconnectMailBox(ref MailBoxArray[i]);
            }
            isReadEmailRunning = false;
        }

        /// <summary>
        /// Sends every outbox row that is new or still within its retries, using the SMTP settings
        /// of the account that owns it, and records the outcome of each row.
        /// </summary>
        public void SendEmail()
        {
            try
            {

                DataTable dtEmails;
                string sEMailSentStatus;
                try
                {
                    // NEW rows and ERROR rows within the retry cap are picked up; incoming rows
                    // are saved with Email_Status 'None', so they are never selected here.
                    dtEmails = FunctionClassObj.GetData("SELECT Message_Id,Message_Master.Account_Id Account_Id,Account_Name,[From],[To],Subject,[Content],Email_Id,[User_Name],Password,SMTP_Server,SMTP_Port,SMTP_isSSL FROM Message_Master JOIN Email_Accounts ON Message_Master.Account_Id = Email_Accounts.Account_Id WHERE Email_Status = 'NEW' OR (Email_Status = 'ERROR' AND No_Of_Try <= " + noOfMaxTry + ")");
                    traceWithTime("Total : " + dtEmails.Rows.Count + " Email(s) found in Outbox");
                    foreach (DataRow dr in dtEmails.Rows)
                    {
                        // Starts as ERROR; only the exact success text from SendMail changes it to
                        // SEND.
                        sEMailSentStatus = "ERROR";
                        try
                        {
                            traceWithTime(dr["Account_Name"].ToString() + " : Sending email to" + dr["To"].ToString());
                            // Success is decided by comparing the returned text with this literal.
                            // Any other return value counts as a failure without raising an
                            // exception.
                            if ("E-Mail has been sent successfully." == FunctionClassObj.SendMail(dr["To"].ToString(), dr["From"].ToString(), dr["Subject"].ToString(), dr["Content"].ToString(), dr["SMTP_Server"].ToString(), dr["User_Name"].ToString(), dr["Password"].ToString(), dr["SMTP_Port"].ToString(), Convert.ToBoolean(dr["SMTP_isSSL"].ToString())))
                            {
                                sEMailSentStatus = "SEND";
                                traceWithTime(dr["Account_Name"].ToString() + " : Email send successfully to " + dr["To"].ToString());
                            }
                        }
                        catch (Exception ex)
                        {
                            sEMailSentStatus = "ERROR";
                            traceWithTime(dr["Account_Name"].ToString() + " : Error sending email.Error : " + ex.Message);
                        }
                        finally
                        {
                            // Runs for every row whether it was sent, failed or threw, so
                            // No_Of_Try goes up on each attempt. A row that fails at counter 10
                            // becomes 11 and drops out of the query when the cap is 10.
                            FunctionClassObj.ExecuteCommand("UPDATE Message_Master SET Email_Status = '" + sEMailSentStatus + "',No_Of_Try = No_Of_Try + 1 WHERE Message_Id = " + dr["Message_Id"].ToString());
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure in the outbox query skips the whole batch until the next call.
                    traceWithTime("Error in Outgoing Email Server : " + ex.Message);
                }
            }
            finally
            {
                // Cleared in finally so that an error cannot leave the send job marked as running.
                isSendEmailRunning = false;
            }
        }

        /// <summary>
        /// For each mailbox with auto-assign on, it releases agents who have stopped reporting,
        /// loads that process's unassigned tickets oldest first and its idle agents, and pairs them
        /// head to head until either list runs out.
        /// </summary>
        public void AutoAssignEmail()
        {
            try
            {


                DataTable dtEmails;
                DataTable dtAgents;
                string sSqlString;
                try
                {
                    for (int i = 0; i < dtMailbox.Rows.Count; i++)
                    {
                        // Convert.ToBoolean of the column text; a value other than True or False
                        // throws and ends the pass for all remaining mailboxes.
                        if (Convert.ToBoolean(dtMailbox.Rows[i]["Auto_Assign_Email"].ToString()))
                        {
                            // Clears Agent_Name on extensions whose Last_Time is more than 20
                            // seconds old. The agents query joins on Agent_Name, and NULL never
                            // matches in a join, so those extensions drop out of the free list.
                            FunctionClassObj.ExecuteCommand("UPDATE Admin_Extention_Master SET Agent_Name = NULL WHERE datediff(ss,Last_Time,Getdate()) > 20");
                            // Tickets with isAssigned other than 1 for this mailbox's process,
                            // oldest Start_Date first; generateNewTicketId creates tickets with
                            // isAssigned 0.
                            dtEmails = FunctionClassObj.GetData("SELECT Ticket_Id,Start_Date FROM Ticket_Master WHERE isAssigned != 1 AND Process_Id = " + dtMailbox.Rows[i]["PId"].ToString() + " ORDER BY Start_Date");
                            // Idle agents who answer email, on an inbound or both-direction
                            // campaign or in predictive dial mode, for the same process, ordered
                            // by State_Time so the agent whose state changed earliest comes first.
                            dtAgents = FunctionClassObj.GetData("SELECT Extention_No,t1.Agent_Name,State_Time FROM Admin_Extention_Master t1 JOIN Admin_Agent_Master t2 ON t1.Agent_Name = t2.Agent_Name JOIN Campaign_Master t3 ON t3.Campaign_Id = T1.Campaign_Id WHERE Answer_Email = 'True' and (Type IN('Both','Inbound') or Dial_Mode = 'Predictive') and CRM_State = 'Idle' and t3.Process_Id = " + dtMailbox.Rows[i]["PId"].ToString() + " ORDER BY State_Time");
                            if (enableAgentTransferTracing)
                                traceWithTime("Mailbox : " + dtMailbox.Rows[i]["Process_Name"].ToString() + " Total : " + dtEmails.Rows.Count + " Un Assigned Email(s) found." +
                                            "Total : " + dtAgents.Rows.Count + " free agent(s) found.");
                            // Always takes the first row of each table. With 5 tickets and 2
                            // agents, the two oldest tickets are assigned and the other 3 wait for
                            // a later pass.
                            while (dtEmails.Rows.Count > 0 && dtAgents.Rows.Count > 0)
                            {
                                // Four statements sent as one command: the extension gets the
                                // ticket, the ticket is marked assigned with its agent, that
                                // ticket's messages get the agent only where none is set, and
                                // UpdateCRMState records the email state.
                                sSqlString = "UPDATE Admin_Extention_Master SET Ticket_Id = '" + dtEmails.Rows[0]["Ticket_Id"].ToString() + "' WHERE Extention_No = '" + dtAgents.Rows[0]["Extention_No"].ToString() + "';" +
                                                                "UPDATE Ticket_Master SET Agent_Name = '" + escapeSql(dtAgents.Rows[0]["Agent_Name"].ToString()) + "',isAssigned = 1," +
                                                                "Assigned_To = '" + escapeSql(dtAgents.Rows[0]["Agent_Name"].ToString()) + "',Assigned_On = GETDATE(),Assigned_By = 'Auto Assigned' WHERE Ticket_Id = " + dtEmails.Rows[0]["Ticket_Id"].ToString() + ";" +
                                                                "UPDATE Message_Master SET Agent_Name = '" + escapeSql(dtAgents.Rows[0]["Agent_Name"].ToString()) + "' WHERE Ticket_Id = " + dtEmails.Rows[0]["Ticket_Id"].ToString() + " AND (Agent_Name IS NULL OR Agent_Name LIKE '');" +
                                                                "exec UpdateCRMState 'EMail','" + dtAgents.Rows[0]["Extention_No"].ToString() + "','','','" + escapeSql(dtAgents.Rows[0]["Agent_Name"].ToString()) + "','" + dtMailbox.Rows[i]["PId"].ToString() + "','','',0";
                                FunctionClassObj.ExecuteCommand(sSqlString);

                                traceWithTime("Mailbox : " + dtMailbox.Rows[i]["Process_Name"].ToString() + " Ticket Id : " + dtEmails.Rows[0]["Ticket_Id"].ToString() + " Assigned to : " + dtAgents.Rows[0]["Agent_Name"].ToString() + " at Extention No. :" + dtAgents.Rows[0]["Extention_No"].ToString());
                                // Delete only marks a row. AcceptChanges removes it from Rows, so
                                // Rows[0] becomes the next entry; without it, the deleted row
                                // would stay first and reading its values would throw.
                                dtEmails.Rows[0].Delete();
                                dtEmails.AcceptChanges();
                                dtAgents.Rows[0].Delete();
                                dtAgents.AcceptChanges();
                            }
                        }
                        else
                        {
                            if (enableAgentTransferTracing)
                                traceWithTime("Mailbox : " + dtMailbox.Rows[i]["Process_Name"].ToString() + " Auto Assigned disabled.");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The catch is outside the mailbox loop, so one error ends the pass for every
                    // remaining mailbox. The error is traced only when agent-transfer tracing is
                    // on.
                    if (enableAgentTransferTracing)
                        traceWithTime("Error time agent email transfer : " + ex.Message);
                }
            }
            finally
            {
                // Cleared on the worker thread; the next timer tick may then start a new pass.
                isAssigningEmailRunning = false;
            }
        }

        /// <summary>
        /// Builds a client for one account, sets a 60-second read timeout and auto-reconnect, then
        /// tries to log in. The client is returned even if the connect failed, and callers check
        /// Pop3ConnectionState.
        /// </summary>
        public Pop3MimeClient connectToMailBox(int iMailBoxId, String sMailBoxName, String sIncomingMailServer, int iPortNo, bool bUseSsl, String sMailBoxUserName, String sMailBoxPassword)
        {
            Pop3MimeClient EMailBox = null;
            traceWithTime(sIncomingMailServer + " : Connecting to  MailBox(" + iMailBoxId + ") at : " + sIncomingMailServer);
            EMailBox = new Pop3MimeClient(iMailBoxId, sMailBoxName, sIncomingMailServer, iPortNo, bUseSsl, sMailBoxUserName, sMailBoxPassword);
            // Library trace output goes to EMailBox_Trace, whose body is empty, so it does not
            // reach the text box or the file.
            EMailBox.Trace += new TraceHandler(EMailBox_Trace);
            EMailBox.ReadTimeout = 60000;//As there may be very large emails we wait up to 60 seconds
            EMailBox.IsAutoReconnect = true;

            try
            {
                EMailBox.Connect();//Connects, Sends USER and PASS commands and gets result
                traceWithTime(sIncomingMailServer + " : Connected to Mail box(" + iMailBoxId + ") at : " + sIncomingMailServer);
            }
            catch (Exception Err)
            {
                traceWithTime(sIncomingMailServer + " : Error connecting Mail box(" + iMailBoxId + ") at :" + sIncomingMailServer + Environment.NewLine + "Error :" + Err.Message);
            }
            return EMailBox;
        }

        /// <summary>
        /// Reconnects the same client object; ref is used but the reference is never replaced.
        /// </summary>
        public void reConnectToMailBox(ref Pop3MimeClient paraEMailBox)
        {
            traceWithTime(paraEMailBox.ClientName + " : Connecting to  MailBox(" + paraEMailBox.ClientId + ") at : " + paraEMailBox.PopServer);
            if (paraEMailBox.Pop3ConnectionState != Pop3ConnectionStateEnum.Connected)
            {
                try
                {
                    paraEMailBox.Connect();//Connects, Sends USER and PASS commands and gets result
                    traceWithTime(paraEMailBox.ClientName + " : Connected to  MailBox(" + paraEMailBox.ClientId + ") at : " + paraEMailBox.PopServer);

                }
                catch (Exception ex)
                {
                    traceWithTime(paraEMailBox.ClientName + " : Error Connecting to  MailBox(" + paraEMailBox.ClientId + ") at : " + paraEMailBox.PopServer + Environment.NewLine + "Error :" + ex.Message);
                }
            }
            else
            {
                traceWithTime(paraEMailBox.ClientName + " : Already Connected to  MailBox(" + paraEMailBox.ClientId + ") at : " + paraEMailBox.PopServer);
            }
        }
        /// <summary>
        /// Skips the Disconnect call when the client already reports Disconnected, for example
        /// after a failed connect.
        /// </summary>
        public void disconnectMailBox(ref Pop3MimeClient paraEMailBox)
        {
            traceWithTime(paraEMailBox.ClientName + " : Disconnecting MailBox(" + paraEMailBox.ClientId + ") at : " + paraEMailBox.PopServer);
            if (paraEMailBox.Pop3ConnectionState != Pop3ConnectionStateEnum.Disconnected)
            {
                try
                {
                    paraEMailBox.Disconnect();
                    traceWithTime(paraEMailBox.ClientName + " : MailBox(" + paraEMailBox.ClientId + ") at : " + paraEMailBox.PopServer + " : Disconnected successfully");
                }
                catch (Exception ex)
                {
                    traceWithTime(paraEMailBox.ClientName + " : Error Disconnecting MailBox(" + paraEMailBox.ClientId + ") at : " + paraEMailBox.PopServer + Environment.NewLine + "Error :" + ex.Message);
                }
            }
            else
            {
                traceWithTime(paraEMailBox.ClientName + " : MailBox(" + paraEMailBox.ClientId + ") at : " + paraEMailBox.PopServer + " : Already Disconnected ");
            }
        }

        /// <summary>
        /// Returns 0 when the stats call fails, so readEmail then handles no messages for that
        /// mailbox.
        /// </summary>
        public int getNoOfEmailsinMailBox(Pop3MimeClient paraMailBox)
        {
            int iTotalEmailsinMailBox = 0;
            int iSizeofMail = 0;
            try
            {
                traceWithTime(paraMailBox.ClientName + " : Getting Total Emails and MailBox Size");
                // One call returns both the message count and the total mailbox size in bytes;
                // only the count is returned.
                paraMailBox.GetMailboxStats(out iTotalEmailsinMailBox, out iSizeofMail);
                traceWithTime(paraMailBox.ClientName + " : MailBox of Size " + iSizeofMail + " Byte(s) with total " + iTotalEmailsinMailBox + " email(s) found(s).");
            }
            catch (Exception ex)
            {
                traceWithTime(paraMailBox.ClientName + " : Error getting total emails " + Environment.NewLine + "Error : " + ex.Message);
            }
            return (iTotalEmailsinMailBox);
        }

        /// <summary>
        /// Returns "" when the call fails or the server gives no id.
        /// </summary>
        public string getEmailUniqueId(Pop3MimeClient paraMailBox, int paraEmailNo)
        {
            String sEmailUniqueId = "";
            try
            {
                traceWithTime(paraMailBox.ClientName + " : Getting Email Unique Id for email no. :" + paraEmailNo);
                paraMailBox.GetEmailUniqueId(paraEmailNo, out sEmailUniqueId);
                // A null from the library is made "" so that the later string operations on it do
                // not fail.
                if (String.IsNullOrEmpty(sEmailUniqueId)) sEmailUniqueId = "";
                traceWithTime(paraMailBox.ClientName + " : Unique Id " + sEmailUniqueId + " for email no.  " + paraEmailNo + " found.");
            }
            catch (Exception ex)
            {
                traceWithTime(paraMailBox.ClientName + " : Error getting Unique Id for email no. " + paraEmailNo + Environment.NewLine + "Error : " + ex.Message);
            }
            return (sEmailUniqueId);
        }

        public bool isEmailExist(String sEmailUniqueId, string sEmailId)
        {
            bool bResult = false;
            int emailExistsCount;
            try
            {
                traceWithTime("Checking email unique id exists in database unique id:" + sEmailUniqueId + " and Message id :" + sEmailId);
                emailExistsCount = FunctionClassObj.ExecuteScalar("SELECT Count(Message_Id) FROM Message_Master WHERE Email_UId Like '" + escapeSql(sEmailUniqueId) + "' and Email_Message_Id Like '" + escapeSql(sEmailId) + "'");
                if (emailExistsCount > 0)
                {
                    bResult = true;
                    traceWithTime("Email with Unique Id " + sEmailUniqueId + " and Message Id " + sEmailId + " already exist");
                }
                else
                    traceWithTime("Email with Unique Id " + sEmailUniqueId + " and Message Id " + sEmailId + " not found in database");

            }
            catch (Exception ex)
            {
                // Taken as found, so that the email is not saved and given a ticket a second time
                bResult = true;
                traceWithTime("checking email Unique Id " + sEmailUniqueId + " Message Id :" + sEmailId + " error" + Environment.NewLine + "Error :" + ex.Message);
            }
            return (bResult);
        }

        /// <summary>
        /// Fetches and parses one message by number; errors are traced and the message object
        /// created at the start is returned.
        /// </summary>
        public RxMailMessage readEmail(Pop3MimeClient paraMailBox, int paraEmailNo)
        {
            RxMailMessage mailMessage = new RxMailMessage();
            try
            {
                traceWithTime(paraMailBox.ClientName + " : Getting Email email no. :" + paraEmailNo);
                paraMailBox.GetEmail(paraEmailNo, out mailMessage);
                traceWithTime(paraMailBox.ClientName + " : Email no. " + paraEmailNo + " found.");
            }
            catch (Exception ex)
            {
                traceWithTime(paraMailBox.ClientName + " : Error reading email no. " + paraEmailNo + Environment.NewLine + "Error : " + ex.Message);
            }
            return (mailMessage);
        }
        /// <summary>
        /// Returns "" when the raw content cannot be fetched; saveEmail stores that empty text.
        /// </summary>
        public String getRawEmail(Pop3MimeClient paraMailBox, int paraEmailNo)
        {
            string rawEmail = "";
            try
            {
                traceWithTime(paraMailBox.ClientName + " : Getting raw email content for email no. :" + paraEmailNo);
                paraMailBox.GetRawEmail(paraEmailNo, out rawEmail);
                traceWithTime(paraMailBox.ClientName + " : raw content for email no. " + paraEmailNo + " found.");
            }
            catch (Exception ex)
            {
                traceWithTime(paraMailBox.ClientName + " : Error reading raw content for email no. " + paraEmailNo + Environment.NewLine + "Error : " + ex.Message);
            }
            return (rawEmail);
        }

        /// <summary>
        /// Walks the MIME tree depth first. A leaf with no disposition, or an inline one, a main
        /// and sub media type and a non-empty body replaces the running result, so the last
        /// qualifying part wins. For text/plain followed by text/html, the HTML body is returned.
        /// </summary>
        public String getEmailBody(RxMailMessage mailMessage, String emailBody)
        {
            string disposition = "null";
            String emailText;
            if (mailMessage.Entities.Count == 0)
            {
                // "inline" is folded into the "null" marker, so it is treated like no disposition;
                // any other value, such as "attachment", leaves emailBody unchanged for that part.
                disposition = mailMessage.ContentDisposition == null ? "null" : (mailMessage.ContentDisposition.ToString() == "inline" ? "null" : mailMessage.ContentDisposition.ToString());
                if (disposition == "null" && mailMessage.MediaMainType != null && mailMessage.MediaSubType != null)
                {
                    emailText = mailMessage.Body == null ? String.Empty : mailMessage.Body;
                    if (emailText != String.Empty)
                        emailBody = mailMessage.Body;
                }
            }
            else
            {
                // Threads emailBody through each child so that a later part can overwrite a body
                // found in an earlier one.
                for (int i = 0; i < mailMessage.Entities.Count; i++)
                    emailBody = getEmailBody(mailMessage.Entities[i], emailBody);
            }
            return emailBody;
        }

        /// <summary>
        /// Inserts one incoming message and gets its new Message_Id through SCOPE_IDENTITY in the
        /// same batch. SrNo is 0 and the result false on any failure.
        /// </summary>
        public bool saveEmail(int iMailBoxId, string sMailBoxName, string sEmailUniqueId, RxMailMessage mailMessage, String sRawEmailContent, string sStatus, out int SrNo)
        {
            bool bResult = false;

            SrNo = 0;
            try
            {
                traceWithTime("saving email with unique id : " + sEmailUniqueId);
                // Text values have single quotes doubled. sStatus is inserted as given (readEmail
                // passes ""), and Email_Status 'None' keeps the row out of SendEmail's outbox
                // query.
                SrNo = FunctionClassObj.ExecuteScalar("INSERT INTO Message_Master(Message_Date,Account_Id,Account_Name,Email_UId,Email_Message_Id,[From],[To],Bcc,Cc,Subject,Content,RawContent,Status,Priority,Department,Agent_Name,Type,Email_Status,No_Of_Try)" +
                                                      "Values(GETDATE(),'" + iMailBoxId + "','" + sMailBoxName.Replace("'", "''") + "','" + sEmailUniqueId.Replace("'", "''") + "','" + Convert.ToString(mailMessage.MessageId).Replace("'", "''") + "','" + mailMessage.From.ToString().Replace("'", "''") + "','" +
                                                      mailMessage.To.ToString().Replace("'", "''") + "','" + mailMessage.Bcc.ToString().Replace("'", "''") + "','" + mailMessage.CC.ToString().Replace("'", "''") + "','" +
                                                      mailMessage.Subject.Replace("'", "''") + "','" + getEmailBody(mailMessage, String.Empty).Replace("'", "''") + "','" + sRawEmailContent.Replace("'", "''") + "','" + sStatus + "','None','None',NULL,'Incoming Email','None',0);SELECT SCOPE_IDENTITY()");
                traceWithTime("email with unique id : " + sEmailUniqueId + " saved successfully");
                bResult = true;
            }
            catch (Exception ex)
            {
                traceWithTime("Error email saving unique id : " + sEmailUniqueId + Environment.NewLine + "Error :" + ex.Message);
            }
            return bResult;
        }

        /// <summary>
        /// Takes attachments from the parsed message; the mailbox is used only for trace text.
        /// </summary>
        public AttachmentCollection getEmailAttachements(Pop3MimeClient paraMailBox, RxMailMessage paraMailMessage, int paraEmailNo, out int iTotalEmailAttachements)
        {
            iTotalEmailAttachements = 0;
            AttachmentCollection emailAttachements = null;
            try
            {
                traceWithTime(paraMailBox.ClientName + " : Counting Email attachements for email no. : " + paraEmailNo);
                iTotalEmailAttachements = paraMailMessage.Attachments.Count;
                emailAttachements = paraMailMessage.Attachments;
                traceWithTime(paraMailBox.ClientName + " : For email no. " + paraEmailNo + " " + iTotalEmailAttachements + " attachement(s) found.");

            }
            catch (Exception ex)
            {
                traceWithTime(paraMailBox.ClientName + " : Error counting attachements for email no. " + paraEmailNo + Environment.NewLine + "Error : " + ex.Message);
            }
            return emailAttachements;
        }

        /// <summary>
        /// Copies in 256-byte chunks until Read returns 0, then closes both streams in finally,
        /// including the attachment's content stream. The caller's later Close and Dispose act on
        /// an already closed FileStream, which Stream allows.
        /// </summary>
        private void ReadWriteStream(Stream readStream, Stream writeStream)
        {
            int Length = 256;
            Byte[] buffer = new Byte[Length];
            try
            {
                int bytesRead = readStream.Read(buffer, 0, Length);

                while (bytesRead > 0)
                {
                    writeStream.Write(buffer, 0, bytesRead);
                    bytesRead = readStream.Read(buffer, 0, Length);
                }
            }
            finally
            {
                readStream.Close();
                writeStream.Close();
                readStream.Dispose();
                writeStream.Dispose();
            }
        }

        /// <summary>
        /// Writes one attachment to disk and then records it in Message_Attachements; if the file
        /// write fails, no row is added.
        /// </summary>
        public void saveEmailAttachements(String sAttachementSaveDir, Attachment paraEmailAttachement, int iSrNo)
        {
            String sFileName;
            FileStream outputStream;
            try
            {
                traceWithTime("Saving email attachement for Message Id.:" + iSrNo);
                // Path.GetFileName keeps only the last segment of the attachment name, so
                // "x\a.txt" is written as "a.txt" inside the index folder.
                sFileName = sAttachementSaveDir + "\\" + Path.GetFileName(paraEmailAttachement.Name);
                // FileMode.Create replaces an existing file with the same path.
                outputStream = new FileStream(sAttachementFolder + sFileName, FileMode.Create, FileAccess.Write);
                ReadWriteStream(paraEmailAttachement.ContentStream, outputStream);
                outputStream.Close();
                outputStream.Dispose();
                // The stored path is relative to the attachment root and starts with "~\".
                FunctionClassObj.ExecuteCommand("INSERT INTO Message_Attachements(Message_Id,Attachement_Name,Content_Type,Attachement_FilePath) " +
                                                            "Values('" + iSrNo + "','" + escapeSql(paraEmailAttachement.Name) + "','" + escapeSql(paraEmailAttachement.ContentType.MediaType) + "','~\\" + escapeSql(sFileName) + "')");
                traceWithTime("Email attachement saved at " + sFileName + " for Message Id :" + iSrNo);
            }
            catch (Exception ex)
            {
                traceWithTime("Error saving Email attachement " + sAttachementSaveDir + " for Message Id :" + iSrNo + Environment.NewLine + "Error : " + ex.Message);
            }
        }


        /// <summary>
        /// Asks the server to delete one message by number; errors are only traced.
        /// </summary>
        public void deleteEmailFromMailBox(Pop3MimeClient paraMailBox, int paraEmailNo)
        {
            try
            {
                traceWithTime(paraMailBox.ClientName + " : deleteing Email No. " + paraEmailNo);
                paraMailBox.DeleteEmail(paraEmailNo);
                traceWithTime(paraMailBox.ClientName + " : Email No. " + paraEmailNo + " deleted from Mail Box");
            }
            catch (Exception ex)
            {
                traceWithTime(paraMailBox.ClientName + " : deleteing Email No. " + paraEmailNo + Environment.NewLine + "Error : " + ex.Message);
            }
        }

        /// <summary>
        /// Looks for the marker "Ticket Id:-" and takes the digits right after it. For "Re: Ticket
        /// Id:-123 issue", the rest is "123 issue", so the ticket is "123". "Ticket Id:- 45" yields
        /// nothing because a space follows the marker.
        /// </summary>
        public bool retriveTicketId(String sValue, out string sTicketId, out string sReplySubject)
        {
            bool bResult = false;
            sTicketId = "";
            // The reply subject starts as the input, so it is returned unchanged when no id is
            // found.
            sReplySubject = sValue;
            try
            {
                traceWithTime("Retriving Ticket Id from  \"" + sValue + "\" ");
                if (sValue.Contains("Ticket Id:-"))
                {
                    // 11 is the length of "Ticket Id:-", so the substring starts at the first
                    // character after the marker.
                    sValue = sValue.Substring(sValue.IndexOf("Ticket Id:-") + 11);
                    foreach (char c in sValue)
                    {
                        if (c >= '0' && c <= '9')
                            sTicketId += c;
                        else
                            break;
                    }
                }
                if (!String.IsNullOrEmpty(sTicketId))
                {
                    traceWithTime(sTicketId + " Ticket Id found in  \"" + sValue + "\" ");
                    bResult = true;
                    if (!sReplySubject.Contains("Ticket Id:-"))
                        sReplySubject = "Re:Ticket Id:-" + sTicketId + sValue;
                }
                else
                    traceWithTime("No Ticket Id found in  \"" + sValue + "\" ");
            }
            catch (Exception ex)
            {
                traceWithTime("Error reterving Ticket Id in " + sValue + Environment.NewLine + "Error :" + ex.Message);
            }
            return bResult;
        }

        /// <summary>
        /// Converts the id with StringToInt and counts matching tickets; any count above zero means
        /// found.
        /// </summary>
        public bool isTicketIdExists(String sTicketId)
        {
            bool bResult = false;
            try
            {
                traceWithTime("Checking Ticket Id :- " + sTicketId + " in database.");
                if (FunctionClassObj.ExecuteScalar("SELECT Count(Ticket_Id) FROM Ticket_Master WHERE Ticket_Id = " + FunctionClassObj.StringToInt(sTicketId)) > 0)
                {
                    traceWithTime(sTicketId + " Ticket Id found in  database");
                    bResult = true;
                }
                else
                    traceWithTime("Ticket Id not found");
            }
            catch (Exception ex)
            {
                traceWithTime("Error checking Ticket Id " + Environment.NewLine + "Error :" + ex.Message);
            }
            return bResult;
        }
        /// <summary>
        /// Same lookup, but tickets whose Status matches sFinalStatus through NOT LIKE are not
        /// counted.
        /// </summary>
        public bool isTicketIdExists(String sTicketId, string sFinalStatus)
        {
            bool bResult = false;
            try
            {
                traceWithTime("Checking Ticket Id :- " + sTicketId + " in database.");
                if (FunctionClassObj.ExecuteScalar("SELECT Count(Ticket_Id) FROM Ticket_Master WHERE Ticket_Id = " + FunctionClassObj.StringToInt(sTicketId) + " AND Status NOT LIKE '" + escapeSql(sFinalStatus) + "'") > 0)
                {
                    traceWithTime(sTicketId + " Ticket Id found in  database");
                    bResult = true;
                }
                else
                    traceWithTime("Ticket Id not found");
            }
            catch (Exception ex)
            {
                traceWithTime("Error checking Ticket Id " + Environment.NewLine + "Error :" + ex.Message);
            }
            return bResult;
        }

        /// <summary>
        /// Inserts a ticket and reads its new id as a string through SCOPE_IDENTITY. It returns ""
        /// on failure. isAssigned is 0, so AutoAssignEmail can pick the ticket up.
        /// </summary>
        public string generateNewTicketId(String sProcessId, String sSubject, String sBodyText, String sReplyTo, String sInitialStatus)
        {
            string newTicketId = "";
            try
            {
                traceWithTime("generating new Ticket Id ");
                // Single quotes are removed from the subject but doubled in the body, so "it's" is
                // stored as "its" in the subject and kept as "it's" in the body.
                newTicketId = FunctionClassObj.ExecuteScalarString("INSERT INTO Ticket_Master(Process_Id,Subject,Body_Text,Reply_To,Start_Date,Start_By,Status,Priority,Department,Agent_Name,Last_Updated_On,isChecked,Checked_by,Checked_on,isAssigned,Assigned_To,Assigned_By,Assigned_On) " +
                                                      "Values('" + escapeSql(sProcessId) + "','" + sSubject.Replace("'", "").Trim() + "','" + sBodyText.Replace("'","''").Trim() + "','" + escapeSql(sReplyTo) + "',GETDATE(),'Incoming Email','" + escapeSql(sInitialStatus) + "','None','None','',GETDATE(),0,NULL,NULL,0,NULL,NULL,NULL);SELECT SCOPE_IDENTITY()");
                if (FunctionClassObj.StringToInt(newTicketId) > 0)
                    traceWithTime("Ticket Id " + newTicketId + " generated successfully.");
                else
                    traceWithTime("Error generating Ticket Id");
            }
            catch (Exception ex)
            {
                traceWithTime("Error generating new Ticket Id " + Environment.NewLine + "Error :" + ex.Message);
            }
            return newTicketId;
        }

        /// <summary>
        /// Reads the ticket's current status and agent into the out parameters before overwriting
        /// the status and resetting isChecked; it returns the id it was given.
        /// </summary>
        public string updateTicketId(String sTicketId, String sInitialStatus, out string sLatestStatus, out string sAgentName)
        {
            sLatestStatus = "";
            sAgentName = "";
            try
            {
                traceWithTime("Updating Ticket Id ");
                DataTable dt = FunctionClassObj.GetData("SELECT Status,Agent_Name FROM Ticket_Master WHERE Ticket_Id = " + sTicketId);
                if (dt.Rows.Count > 0)
                {
                    sLatestStatus = dt.Rows[0]["Status"].ToString();
                    sAgentName = dt.Rows[0]["Agent_Name"].ToString();
                }
                FunctionClassObj.ExecuteCommand("UPDATE Ticket_Master SET Status = '" + escapeSql(sInitialStatus) + "',isChecked = 0,Last_Updated_On = GETDATE() WHERE Ticket_Id =" + sTicketId);
                if (FunctionClassObj.StringToInt(sTicketId) > 0)
                    traceWithTime("Ticket Id " + sTicketId + " updated successfully.");
                else
                    traceWithTime("Error updating Ticket Id");
            }
            catch (Exception ex)
            {
                traceWithTime("Error updating new Ticket Id " + Environment.NewLine + "Error :" + ex.Message);
            }
            return sTicketId;
        }

        /// <summary>
        /// Writes the ticket id, status and agent onto one message row; a row count of 0 is traced
        /// as an error.
        /// </summary>
        public void updateMessageMaster(int iSrNo, string sTicketId, string sStatus, string sAgentName)
        {
            try
            {
                traceWithTime("updateing Ticket Id " );
                int iResult = FunctionClassObj.ExecuteCommand("UPDATE Message_Master SET Ticket_Id = " + sTicketId + ",Status = '" + escapeSql(sStatus) + "',Agent_Name = '" + escapeSql(sAgentName) + "' WHERE Message_Id = " + iSrNo);
                if (iResult > 0)
                    traceWithTime("Ticket Id updated successfully.");
                else
                    traceWithTime("Error updating Ticket Id");
            }
            catch (Exception ex)
            {
                traceWithTime("Error updating Ticket Id " + Environment.NewLine + "Error :" + ex.Message);
            }
        }
        /// <summary>
        /// Adds a message row of type 'Auto Response' for a ticket.
        /// </summary>
        public void generateTicketLogForAutoResponse(String sProcessId, String sProcessName, string sTicketId, string sEmailFrom, string sEmailTo, string sEmailCC, string sEmailBcc, string sEmailSubject, string sEmailContent, string sStatus, string sAgentName, string sEMailSentStatus)
        {
            int iResult;
            try
            {
                traceWithTime("Generating Ticket Log For Auto Response Ticket Id :" + sTicketId);
                // The INSERT has no column list, so the values are positional and their order must
                // match the table's column order.
                iResult = FunctionClassObj.ExecuteCommand("INSERT INTO Message_Master Values(" +
                                                    "NULL,NULL,GETDATE()," + sTicketId + "," + sProcessId +
                                                    ",'" + escapeSql(sProcessName) + "','" + escapeSql(sEmailFrom) + "','" + escapeSql(sEmailTo) + "'" +
                                                    ",NULL,NULL,'" + escapeSql(sEmailSubject) + "','" + escapeSql(sEmailContent) + "'" +
                                                    ",NULL,'" + escapeSql(sStatus) + "','None','None','" + escapeSql(sAgentName) +
                                                    "','Auto Response','" + escapeSql(sEMailSentStatus) + "',1)");
                if (iResult > 0)
                    traceWithTime("Ticket Log generated successfully For Auto Response Ticket Id :" + sTicketId);
                else
                    traceWithTime("Error generating Ticket Log For Auto Response  Ticket Id :" + sTicketId);
            }
            catch (Exception ex)
            {
                traceWithTime("Error generating Ticket Log For Auto Response  Ticket Id :" + sTicketId + Environment.NewLine + "Error :" + ex.Message);
            }
        }

        /// <summary>
        /// Doubles single quotes for use inside SQL string literals, so "it's" becomes "it''s";
        /// null becomes "".
        /// </summary>
        private string escapeSql(string sValue)
        {
            return sValue == null ? "" : sValue.Replace("'", "''");
        }

        public void EMailBox_Trace(string TraceText)
        {
        }

        /// <summary>
        /// Adds a timestamp and sends the line to the text box and, when enabled, to a daily file.
        /// "hh" is a 12-hour clock with no AM/PM, so 1:05 pm shows as "01:05:00".
        /// </summary>
        public void traceWithTime(string message)
        {
            try
            {
                string traceMessageText = DateTime.Now.ToString("hh:mm:ss ") + message;
                appendTraceMessage(traceMessageText);
                // The lock is a static object on FunctionClass, so worker threads and the UI
                // thread cannot interleave their writes; the file name changes each day through
                // "ddMMyyyy".
                if (enableTracingToFile)
                    lock (FunctionClass.traceFileLock)
                        File.AppendAllText(sTracingFolder + "\\CRMClient" + DateTime.Now.ToString("ddMMyyyy") + ".txt", traceMessageText + Environment.NewLine);
            }
            catch (Exception Err)
            {
                // Any tracing failure, such as an unwritable folder, closes the application after
                // showing the message.
                MessageBox.Show(Err.Message);
                Application.Exit();
            }
        }

        /// <summary>
        /// Same text-box update as appendTraceMessage but without marshalling to the UI thread, so
        /// it may only be called on the UI thread.
        /// </summary>
        public void traceMessage(string message)
        {
            try
            {
                textBox1.AppendText(message + Environment.NewLine);
                textBox1.SelectionStart = textBox1.Text.Length;
                if (textBox1.Text.Length > 5000)
                    textBox1.Text = textBox1.Text.Substring(1000);
            }
            catch (Exception Err)
            {
                MessageBox.Show(Err.Message);
            }
        }

        public delegate void appendTraceMessagedelegate(string strMessage);
        /// <summary>
        /// AutoAssignEmail calls this from a worker thread. Invoke runs the same method on the UI
        /// thread and waits for it, then the worker call returns.
        /// </summary>
        void appendTraceMessage(string strMessage)
        {
            try
            {
                if (textBox1.InvokeRequired)
                {
                    textBox1.Invoke(new appendTraceMessagedelegate(appendTraceMessage), strMessage);
                    return;
                }
                textBox1.AppendText(strMessage + Environment.NewLine);
                textBox1.SelectionStart = textBox1.Text.Length;
                // Keeps the box short: at 5010 characters, the first 1000 are dropped, leaving
                // 4010.
                if (textBox1.Text.Length > 5000)
                    textBox1.Text = textBox1.Text.Substring(1000);
            }
            catch (Exception Err)
            {
                MessageBox.Show(Err.Message);
            }
        }

        /// <summary>
        /// Wired in the designer; it forwards to ControlSizeChange, as do the two handlers below.
        /// </summary>
        private void EmailClient2_MaximizedBoundsChanged(object sender, EventArgs e)
        {
            ControlSizeChange();
        }

        private void EmailClient2_MaximumSizeChanged(object sender, EventArgs e)
        {
            ControlSizeChange();
        }

        private void EmailClient2_LocationChanged(object sender, EventArgs e)
        {
            ControlSizeChange();
        }

        public void ControlSizeChange()
        {
        }

        private void EmailClient2_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        /// <summary>
        /// When ticket generation is enabled, it finds Process_38_Master rows with an empty or null
        /// Ticket_Id and calls the generateNewTicketId procedure once for each Master_Id.
        /// </summary>
        private void timerGenerateTicketId_Tick(object sender, EventArgs e)
        {
            try
            {
                if (enableGenerateTicketId)
                {
                    DataTable dtMasterIds;
                    dtMasterIds = FunctionClassObj.GetData("SELECT Master_Id FROM Process_38_Master WHERE Ticket_Id = '' OR Ticket_Id IS NULL");
                    for (int i = 0; i < dtMasterIds.Rows.Count; i++)
                    {
                        FunctionClassObj.ExecuteCommand("generateNewTicketId @Master_Id = " + dtMasterIds.Rows[i]["Master_Id"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                traceWithTime("Error generating Ticket Id : " + ex.Message);
            }
        }

        /// <summary>
        /// Loads the mailbox accounts whose process is active and that have a POP3 server and port.
        /// The LEFT JOIN keeps accounts without an auto-response template, whose Template_Text is
        /// then null.
        /// </summary>
        private void EmailClient2_Load(object sender, EventArgs e)
        {

            traceWithTime("Ticket Email Server Started");
            dtMailbox = FunctionClassObj.GetData("SELECT " +
                                                        "Account_Id," +
                                                        "Display_Name Account_Name," +
                                                        "Pid," +
                                                        "Process_Name," +
                                                        "Auto_Assign_Email," +
                                                        "Email_Id," +
                                                        "User_Name," +
                                                        "Password," +
                                                        "POP3_Server," +
                                                        "POP3_Port," +
                                                        "POP3_isSSl," +
                                                        "Email_Content Template_Text," +
                                                        "isAutoResponse," +
                                                        "SMTP_Server," +
                                                        "SMTP_Port," +
                                                        "SMTP_isSSL " +
                                                "FROM Email_Accounts " +
                                                        "JOIN Process ON Process.Pid = Email_Accounts.Process_Id " +
                                                        "LEFT JOIN Email_Template ON Email_Accounts.Auto_Response_Email = Email_Template.Email_Template_Id " +
                                                "WHERE Process_Status = 1 " +
                                                        "AND POP3_Server IS NOT NULL " +
                                                        "AND POP3_Port IS NOT NULL ORDER BY Pid");
            // Must be set together with dtMailbox, because readEmail loops to this count while
            // indexing dtMailbox rows.
            iTotalMailBox = dtMailbox.Rows.Count;
            traceWithTime("Total " + iTotalMailBox + " MailBox found(s)");
        }
    }
}
