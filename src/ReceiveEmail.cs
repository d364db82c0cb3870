/*
 * Pulls messages from every active queue mailbox over POP3 and turns them into conversation and
 * ticket rows in SQL Server, showing progress in a small window. The constructor reads the app
 * settings. Load queries the active queue–account pairs into dtMailbox and starts readEmail on a
 * worker thread. That thread walks each mailbox message by message through a duplicate check,
 * saving, attachment storage, ticket matching or creation, and optional automatic replies. Status
 * text goes through traceWithTime, which updates the window by Invoke and appends to a daily trace
 * file. The worker and the UI thread share isReadingEmail and stopReadingEmail: closing while
 * reading only raises the stop flag, and the worker closes the form itself once it has cleared
 * isReadingEmail.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Pop3;
using System.Configuration;
using System.IO;
using System.Data.SqlClient;
using Internet;
using System.Threading;
using System.Net.Mime;
using System.Net.Mail;

public class ReceiveEmail : Form
{
    /// <summary>
    /// Steps run in a fixed order. InitializeComponent comes first because traceWithTime writes to
    /// lblStatus. sTracingFolder starts as the current directory so that traces written before
    /// TracingFolder is read still have a folder. Each boolean setting is overwritten only when its
    /// key is present and non-empty, so missing keys keep the field defaults. An exception, such as
    /// a missing noOfMaxTry or AttachementFolder key, is traced and leaves every setting after it
    /// at its default.
    /// </summary>
    public ReceiveEmail()
    {
        try
        {
            InitializeComponent();

            sTracingFolder = Directory.GetCurrentDirectory();

            if (!string.IsNullOrEmpty(System.Convert.ToString(ConfigurationManager.AppSettings["enableTracingToFile"])))
                enableTracingToFile = Convert.ToBoolean(ConfigurationManager.AppSettings["enableTracingToFile"].ToString());

            if (!string.IsNullOrEmpty(System.Convert.ToString(ConfigurationManager.AppSettings["enableAutoReply"])))
                enableAutoReply = Convert.ToBoolean(ConfigurationManager.AppSettings["enableAutoReply"].ToString());

            if (!string.IsNullOrEmpty(System.Convert.ToString(ConfigurationManager.AppSettings["enableAutoDeleteEmail"])))
                enableAutoDeleteEmail = Convert.ToBoolean(ConfigurationManager.AppSettings["enableAutoDeleteEmail"].ToString());

            if (!string.IsNullOrEmpty(System.Convert.ToString(ConfigurationManager.AppSettings["StopIncoming"])))
                StopIncoming = Convert.ToBoolean(ConfigurationManager.AppSettings["StopIncoming"].ToString());

            noOfMaxTry = FunctionClassObj.StringToInt(ConfigurationManager.AppSettings["noOfMaxTry"].ToString());

            if (!string.IsNullOrEmpty(System.Convert.ToString(ConfigurationManager.AppSettings["TracingFolder"])))
                sTracingFolder = ConfigurationManager.AppSettings["TracingFolder"].ToString();

            sAttachementFolder = ConfigurationManager.AppSettings["AttachementFolder"].ToString();

            // This attachement subfolder is the root that saveEmailAttachements checks every
            // resolved file path against.
            if (!Directory.Exists(sAttachementFolder + "\\attachement"))
                Directory.CreateDirectory(sAttachementFolder + "\\attachement");

        }
        catch (Exception ex)
        {
            traceWithTime("Erorr Initialisation Incoming Email : " + ex.Message);
        }
    }


    private FunctionClass FunctionClassObj = new FunctionClass();
    /// <summary>
    /// Holds one row per active queue and active account pair, ordered by Account_Id. An account
    /// linked to two queues appears twice and is read once for each row.
    /// </summary>
    private DataTable dtMailbox = new DataTable();
    /// <summary>
    /// Row count of dtMailbox. It sizes the POP3 client array in readEmail and sets the progress
    /// share in Load.
    /// </summary>
    private int iTotalMailBox = 0;
    private string sAttachementFolder;
    private string sTracingFolder;
    /// <summary>
    /// Last trace line with its time prefix, exactly as written to the trace file.
    /// </summary>
    private string traceMessageText = null;

    private bool enableTracingToFile = true;
    private bool enableAutoReply = false;
    private bool enableAutoDeleteEmail = false;
    /// <summary>
    /// With no StopIncoming setting the form closes without reading mail, so incoming mail runs
    /// only when the setting is false.
    /// </summary>
    private bool StopIncoming = true;
    /// <summary>
    /// Set on the UI thread before the worker starts and cleared by the worker just before it
    /// closes the form. FormClosing uses it to tell a user close from the worker's own close.
    /// </summary>
    private bool isReadingEmail = false;
    /// <summary>
    /// Set by FormClosing and read by the worker between mailboxes and between messages, so a stop
    /// takes effect after the current message finishes.
    /// </summary>
    private bool stopReadingEmail = false;

    private int noOfMaxTry = 10;

    /// <summary>
    /// Whole-number share of the 100-step progress bar given to each mailbox row. For example, 3
    /// rows get floor(100/3) = 33 each, so the bar ends at 99 and never passes its maximum.
    /// </summary>
    private decimal mainstepValue;

    /// <summary>
    /// Releases the designer components only on Dispose(true), then lets the base Form release its
    /// handle.
    /// </summary>
    protected override void Dispose(Boolean disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void ReceiveEmail_Load(object sender, EventArgs e)
    {
        // Set before the StopIncoming check, so the flag is raised even when the form closes at
        // once; FormClosing clears it again.
        JalvoVia.Program.isReceivingEmail = true;

        if (!StopIncoming)
        {
            traceWithTime("Start Receiving Email");
            // The inner joins drop queues that have no active linked account. The LEFT JOIN keeps
            // queues without an auto-reply template, leaving Email_Subject and Template_Body null
            // for them.
            dtMailbox = FunctionClassObj.GetData("SELECT TMS_Queue_Master.Queue_Id,TMS_Email_Accounts.Account_Id,Display_Name Account_Name ,Email_Id,User_Name,Email_Password,POP3_Server,POP3_Port,POP3_isSSl,SMTP_Server,SMTP_Port,SMTP_isSSL,TMS_Queue_Master.Default_Account_Id,TMS_Template_Master.Email_Subject,TMS_Template_Master.Template_Body,TMS_Queue_Master.Auto_Reply_Email,Auto_Email_To FROM TMS_Queue_Master JOIN TMS_Queue_EmailAccount ON TMS_Queue_Master.Queue_Id = TMS_Queue_EmailAccount.Queue_Id JOIN TMS_Email_Accounts ON TMS_Queue_EmailAccount.Account_Id = TMS_Email_Accounts.Account_Id LEFT JOIN TMS_Template_Master ON TMS_Template_Master.Template_Id = TMS_Queue_Master.Auto_Reply_Email WHERE TMS_Queue_Master.isActive = 1 AND TMS_Email_Accounts.isActive = 1 ORDER BY TMS_Email_Accounts.Account_Id");
            iTotalMailBox = dtMailbox.Rows.Count;

            traceWithTime("Total " + iTotalMailBox + " Active MailBox found(s)");
            lblStatus.Text = "Total " + iTotalMailBox + " Active MailBox found(s)";
            
            // Guards the division. For example, 7 rows give floor(100/7) = 14 per mailbox; with no
            // rows the value is unused because readEmail's loop does not run.
            if (iTotalMailBox > 0)
                mainstepValue = Math.Floor(new decimal(100) / Convert.ToDecimal(iTotalMailBox));
            else
                mainstepValue = new decimal(1);

            try
            {
                // Without a connection the worker never starts and isReadingEmail stays false. The
                // form stays open showing the message until Cancel closes it directly.
                if (CheckConnection.IsConnectedToInternet())
                {
                isReadingEmail = true;
                // The worker is a foreground thread by default, so the process does not exit while
                // it is still reading.
                Thread t = new Thread(new ThreadStart(readEmail));
                t.Start();
                }
                else
                    traceWithTime("No internet connection found!!");
            }
            catch (Exception ex)
            {
                traceWithTime("Error : " + ex.Message);
            }
        }
        else
        {
            traceWithTime("Incoming email has been stoped.");
            // BeginInvoke queues the close to run after Load returns instead of closing from
            // inside the Load handler.
            MethodInvoker mi = new MethodInvoker(() => this.Close());
            this.BeginInvoke(mi);            
        }
    }

    /// <summary>
    /// Read Emails one by one from available mail boxes in the queue
    /// </summary>
    public void readEmail()
    {
        // Create POP3 clients 
        Pop3.Pop3MimeClient[] emailBox = new Pop3.Pop3MimeClient[iTotalMailBox];

        int iNoOfEmails, iNoOfEmailsLeft;

        string emailunique = "";

        string sTicketId = "";

        string sInitialStatus = "";

        string sFinalStatus = "";

        string sQueue_Id = "";

        int iSrNo;

        // Both status queries share the same filter and ORDER BY, so the status name placed in
        // auto replies belongs to the same row as the id given to new tickets.
        sInitialStatus = FunctionClassObj.ExecuteScalarString("SELECT Status_Id FROM TMS_Status_Master WHERE Status_Type = 'Initial Status' AND isActive = 1 ORDER BY Order_No");
        string sInitialStatusName = FunctionClassObj.ExecuteScalarString("SELECT Status_Name FROM TMS_Status_Master WHERE Status_Type = 'Initial Status' AND isActive = 1 ORDER BY Order_No");

        sFinalStatus = FunctionClassObj.ExecuteScalarString("SELECT Status_Id FROM TMS_Status_Master WHERE Status_Type = 'Final Status' AND isActive = 1 ORDER BY Order_No DESC");

        decimal newstepValue,leftstepValue;

        // Each row is one mailbox pass. A raised stopReadingEmail ends the loop before the next
        // row starts.
        for (int x = 0; x < iTotalMailBox && !stopReadingEmail; x++)
        {
            sQueue_Id = dtMailbox.Rows[x]["Queue_Id"].ToString();

            // connectToMailBox returns the client even when Connect throws, so the state check
            // below decides whether to try once more.
            if (emailBox[x] == null)
                emailBox[x] = connectToMailBox(FunctionClassObj.StringToInt(dtMailbox.Rows[x]["Account_Id"].ToString()), dtMailbox.Rows[x]["Account_Name"].ToString(), dtMailbox.Rows[x]["POP3_Server"].ToString(), FunctionClassObj.StringToInt(dtMailbox.Rows[x]["POP3_Port"].ToString()), Convert.ToBoolean(dtMailbox.Rows[x]["POP3_isSSl"].ToString()), dtMailbox.Rows[x]["User_Name"].ToString(), dtMailbox.Rows[x]["Email_Password"].ToString());

            if (emailBox[x].Pop3ConnectionState != Pop3ConnectionStateEnum.Connected)
                reConnectToMailBox(ref emailBox[x]);

            // When both attempts fail, the row is skipped without adding its progress share, and
            // the client is still disconnected below.
            if (emailBox[x].Pop3ConnectionState == Pop3ConnectionStateEnum.Connected)
            {
                // A failed stats call yields 0, which takes the no-mail branch and adds the whole
                // share at once.
                iNoOfEmailsLeft = iNoOfEmails = getNoOfEmailsinMailBox(emailBox[x]);

                // Splits the mailbox share across its messages. With a share of 33 and 4 messages,
                // each message adds floor(33/4) = 8 and the remainder 33 - 32 = 1 is added after
                // the loop. With 40 messages each adds 0 and the full 33 comes at the end.
                if (iNoOfEmails > 0)
                {
                    newstepValue = Math.Floor(mainstepValue / iNoOfEmails);
                    leftstepValue = (mainstepValue - (newstepValue * iNoOfEmails));
                }
                else
                {
                    newstepValue = 0;
                    leftstepValue = mainstepValue;                
                }

                // Messages are addressed by 1-based number: iNoOfEmails - iNoOfEmailsLeft + 1 runs
                // from 1 to n. For example, with 5 messages, 5 left gives 1 and 1 left gives 5.
                // Every server call for one message uses this same expression, so they all address
                // the same message.
                while (iNoOfEmailsLeft > 0 && !stopReadingEmail)
                {
                    // Comes back empty when the server call fails, and the duplicate check then
                    // uses the empty value.
                    emailunique = getEmailUniqueId(emailBox[x], iNoOfEmails - iNoOfEmailsLeft + 1);

                    // A read failure can still return an empty message object rather than null, so
                    // this message goes through the same checks as one read successfully.
                    RxMailMessage email = readEmail(emailBox[x], iNoOfEmails - iNoOfEmailsLeft + 1);

                    if (email != null)
                    {
                        string emailmessageId = string.IsNullOrEmpty(email.MessageId) ? "" : email.MessageId;
                        // A message counts as stored only when both its UID and its Message-Id
                        // match a row. A database error here returns false, so the message is
                        // treated as new.
                        bool isEmailSaved = isEmailExist(emailunique, emailmessageId);
                        if (!isEmailSaved)
                        {

                            // read raw content of email for debugging purpose (and maybe custom parsing)
                            string rawContent = getRawEmail(emailBox[x], iNoOfEmails - iNoOfEmailsLeft + 1);

                            // For subject mail with mail deleivery failed mail wihich is content of any mail 
                            if (email.Subject.ToLower() == "mail delivery failed: returning message to sender")
                            {
                                // Bounce notices with this exact subject are skipped. The counter
                                // is decremented here because continue bypasses the decrement at
                                // the bottom, and with it both the auto-delete and the per-message
                                // progress step.
                                iNoOfEmailsLeft--;
                                continue;
                            }

                            // isEmailSaved now reflects whether the insert succeeded. iSrNo holds
                            // the new Conversation_Id, or 0 when the insert failed.
                            isEmailSaved = saveEmail(emailBox[x].ClientId, emailBox[x].ClientName, emailunique, email, rawContent, sInitialStatus, sQueue_Id, out iSrNo);

                            // Every later step needs the conversation id, so a failed insert skips
                            // attachments and ticket work. The message also stays on the server,
                            // because isEmailSaved is false.
                            if (iSrNo > 0)
                            {
                                int iTotalEmailAttachements;

                                // On error the collection is null and the count is 0, so the loop
                                // below never indexes it.
                                AttachmentCollection emailAttachements = getEmailAttachements(emailBox[x], email, iNoOfEmails - iNoOfEmailsLeft + 1, out iTotalEmailAttachements);

                                if (iTotalEmailAttachements > 0)
                                {
                                    // Files land in
                                    // AttachementFolder\attachement\<uid>\<index>\<name>. The
                                    // per-index folder keeps attachments with the same name apart:
                                    // uid X7 with two image.png parts gives X7\0\image.png and
                                    // X7\1\image.png.
                                    string strAttachementPath = "\\attachement\\" + emailunique;

                                    if (!Directory.Exists(sAttachementFolder + strAttachementPath))
                                        Directory.CreateDirectory(sAttachementFolder + strAttachementPath);

                                    for (int iAtt = 0; iAtt < iTotalEmailAttachements; iAtt++)
                                    {
                                        if (!Directory.Exists(sAttachementFolder + strAttachementPath + "\\" + iAtt))
                                            Directory.CreateDirectory(sAttachementFolder + strAttachementPath + "\\" + iAtt);
                                        saveEmailAttachements(strAttachementPath + "\\" + iAtt, emailAttachements[iAtt], iSrNo);
                                    }
                                }
                                
                                // Retriving Ticket Id
                                string replysubject;
                                // Only sTicketId is read afterwards. It stays empty when the
                                // subject has no "Ticket Id:-" marker followed directly by digits.
                                retriveTicketId(email.Subject, out sTicketId, out replysubject);

                                // A reply to an existing ticket only links the conversation to
                                // that ticket. The new ticket, size update, log entry and
                                // automatic messages below run only for messages that start a
                                // ticket.
                                if (isTicketIdExists(sTicketId))
                                {
                                    // Update Ticket Id to Message Master that email
                                    updateTicketId(sTicketId, iSrNo);
                                }
                                else
                                {
                                    // generate new Ticket Id
                                    sTicketId = generateNewTicketId(sQueue_Id, email.From.ToString(), email.To.ToString(), email.Subject, getEmailBody(email, string.Empty), email.From.ToString(), sInitialStatus);

                                    // update email size
                                    updateEmailSize(iSrNo, sTicketId, emailBox[x], iNoOfEmails - iNoOfEmailsLeft + 1);

                                    // Update Ticte Id to Message Master that email
                                    updateMessageMaster(iSrNo, sTicketId, "New", "None");

                                    // Entry into Log Table 
                                    FunctionClassObj.TicketActionLog(FunctionClassObj.StringToInt(sTicketId), 0, "New Ticket", "New ticket generated from incoming email");

                                    //send a auto reply
                                    if (enableAutoReply && FunctionClassObj.StringToInt(dtMailbox.Rows[x]["Auto_Reply_Email"].ToString()) > 0)
                                    {
                                        // Runs only when auto reply is enabled and the queue row
                                        // names a template id above 0. The placeholders
                                        // ##Ticket_Id##, ##Email_Subject##, ##Ticket_Status## and
                                        // ##Email_Message## are filled in. Every inserted text has
                                        // its quotes doubled because saveReplyEmail puts its
                                        // values into the SQL as given. The body template is
                                        // HTML-decoded before substitution.
                                        saveReplyEmail(sTicketId, "Auto Reply Email", dtMailbox.Rows[x]["Default_Account_Id"].ToString(), dtMailbox.Rows[x]["Email_Id"].ToString(), email.From.ToString().Replace("'", "''"), dtMailbox.Rows[x]["Email_Subject"].ToString().Replace("'", "''").Replace("##Ticket_Id##", sTicketId).Replace("##Email_Subject##", email.Subject.Replace("'","''")).Replace("##Ticket_Status##", sInitialStatusName.Replace("'", "''")), WebUtility.HtmlDecode(dtMailbox.Rows[x]["Template_Body"].ToString()).Replace("'", "''").Replace("##Ticket_Id##", sTicketId).Replace("##Ticket_Status##", sInitialStatusName.Replace("'", "''")).Replace("##Email_Subject##", email.Subject.Replace("'", "''")).Replace("##Email_Message##", getEmailBody(email, string.Empty).Replace("'", "''")), "NEW", sInitialStatus, "0", sQueue_Id, "0");
                                     
                                        // Entry into Log Table 
                                        FunctionClassObj.TicketActionLog(FunctionClassObj.StringToInt(sTicketId), 0, "Auto Reply", "Auto email send for new ticket with ticket id to email sender.");
                                    }

                                    //send a auto email
                                    if (!string.IsNullOrEmpty(System.Convert.ToString(dtMailbox.Rows[x]["Auto_Email_To"])))
                                    {
                                        // Auto_Email_To is a comma-separated list. Split keeps
                                        // surrounding spaces and empty entries, so each piece,
                                        // exactly as written, becomes its own queued message and
                                        // log entry.
                                        string sEmailsTo = dtMailbox.Rows[x]["Auto_Email_To"].ToString();

                                        string[] sEmails = sEmailsTo.Split(',');

                                        foreach (string sTo in sEmails)
                                        {
                                            // The copy's subject starts with "Ticket Id:-<id> ",
                                            // the same marker retriveTicketId scans for, so a
                                            // reply to this copy links back to the ticket.
                                            saveReplyEmail(sTicketId, "Auto Email", dtMailbox.Rows[x]["Default_Account_Id"].ToString(), dtMailbox.Rows[x]["Email_Id"].ToString(), sTo, "Ticket Id:-" + sTicketId + " " + email.Subject.Replace("'", "''"), getEmailBody(email, string.Empty).Replace("'", "''"), "NEW", sInitialStatus, "0", sQueue_Id, "0");
                                         
                                            // Entry into Log Table 
                                            FunctionClassObj.TicketActionLog(FunctionClassObj.StringToInt(sTicketId), 0, "Auto Email", "Auto email send to "+ sTo + " for new ticket with ticket id.");
                                        }
                                    }
                                }
                            }

                        }

                        // Deletion covers both messages found already stored and messages saved in
                        // this pass. A message whose insert failed stays on the server for a later
                        // run.
                        if (enableAutoDeleteEmail && isEmailSaved)
                            deleteEmailFromMailBox(emailBox[x], iNoOfEmails - iNoOfEmailsLeft + 1);
                    }

                    iNoOfEmailsLeft--;

                    // newstepValue comes from Math.Floor, so the conversion never rounds.
                    updateProgressBar(Convert.ToInt32(newstepValue));
                }

                // Adds the remainder, so each connected mailbox contributes its full
                // mainstepValue, minus the steps of any skipped bounce notices.
                updateProgressBar(Convert.ToInt32(leftstepValue));
            }
            // A client exists for every processed row, even one that never connected;
            // disconnectMailBox skips the call when the client is already disconnected.
            if (emailBox[x] != null)
                disconnectMailBox(ref emailBox[x]);
    
          }

        // isReadingEmail must be cleared before closeThisForm. Otherwise FormClosing would treat
        // the close as a user request, cancel it and leave the form open.
        System.Threading.Thread.Sleep(1000);

        isReadingEmail = false;
        closeThisForm();
    }

    /// <summary>
    /// Passed to Invoke so that closing, tracing and progress updates run on the UI thread that
    /// owns the controls.
    /// </summary>
    public delegate void closeFormdelegate();

    public delegate void traceMessagedelegate(string strMessage);

    public delegate void updateProgressBardelegate(int value);

    /// <summary>
    /// Builds a client for one mailbox row and attempts a first connection. Connection errors are
    /// only traced, so the caller always receives a client and must check Pop3ConnectionState
    /// itself.
    /// </summary>
    public Pop3.Pop3MimeClient connectToMailBox(int iMailBoxId, string sMailBoxName, string sIncomingMailServer, int iPortNo, Boolean bUseSsl, string sMailBoxUserName, string sMailBoxPassword)
    {
        traceWithTime(sIncomingMailServer + " : Connecting to  MailBox(" + iMailBoxId + ") at : " + sIncomingMailServer);

        Pop3.Pop3MimeClient EMailBox = new Pop3.Pop3MimeClient(iMailBoxId, sMailBoxName, sIncomingMailServer, iPortNo, bUseSsl, sMailBoxUserName, sMailBoxPassword);
        // The handler is empty, so the library's own trace text is dropped and only traceWithTime
        // messages reach the log.
        EMailBox.Trace += new TraceHandler(EMailBox_Trace);
        EMailBox.ReadTimeout = 60000;
        EMailBox.IsAutoReconnect = true;

        try
        {
            EMailBox.Connect();
            traceWithTime(sIncomingMailServer + " : Connected to Mail box(" + iMailBoxId + ") at : " + sIncomingMailServer);
        }
        catch (Exception ex)
        {
            traceWithTime(sIncomingMailServer + " : Error connecting Mail box(" + iMailBoxId + ") at :" + sIncomingMailServer + Environment.NewLine + "Error :" + ex.Message);
        }

        return EMailBox;
    }

    /// <summary>
    /// Makes a single further Connect attempt when the client is not connected. Failure is only
    /// traced; the caller re-reads the state to decide whether to read the mailbox.
    /// </summary>
    public void reConnectToMailBox(ref Pop3.Pop3MimeClient paraEMailBox)
    {
        traceWithTime(paraEMailBox.ClientName + " : Connecting to  MailBox(" + paraEMailBox.ClientId + ") at : " + paraEMailBox.PopServer);

        if (paraEMailBox.Pop3ConnectionState != Pop3ConnectionStateEnum.Connected)
        {
            try
            {
                paraEMailBox.Connect();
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
    /// Disconnects unless the state is already Disconnected. Errors are traced and not rethrown, so
    /// the mailbox loop always moves on to the next row.
    /// </summary>
    public void disconnectMailBox(ref Pop3.Pop3MimeClient paraEMailBox)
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
    /// Returns the message count reported by the server. The byte size is only logged, and 0 is
    /// returned when the call fails.
    /// </summary>
    public int getNoOfEmailsinMailBox(Pop3.Pop3MimeClient paraMailBox)
    {
        int iEmailNoCount = 0;

        int iMailBoxSizeCount = 0;

        try
        {
            traceWithTime(paraMailBox.ClientName + " : Getting Total Emails and MailBox Size");
            paraMailBox.GetMailboxStats(out iEmailNoCount, out iMailBoxSizeCount);
            traceWithTime(paraMailBox.ClientName + " : MailBox of Size " + iMailBoxSizeCount + " Byte(s) with total " + iEmailNoCount + " email(s) found(s).");
        }
        catch (Exception ex)
        {
            traceWithTime(paraMailBox.ClientName + " : Error getting total emails " + Environment.NewLine + "Error : " + ex.Message);
        }

        return iEmailNoCount;
    }

    /// <summary>
    /// Returns the server's unique id for a message number, with null turned into an empty string
    /// and an empty string returned on error.
    /// </summary>
    public string getEmailUniqueId(Pop3.Pop3MimeClient paraMailBox, int paraEmailNo)
    {
        string sEmailUniqueId = "";

        try
        {
            traceWithTime(paraMailBox.ClientName + " : Getting Email Unique Id for email no. :" + paraEmailNo);
            paraMailBox.GetEmailUniqueId(paraEmailNo, out sEmailUniqueId);
            
            if (string.IsNullOrEmpty(sEmailUniqueId))
                sEmailUniqueId = "";
            
            traceWithTime(paraMailBox.ClientName + " : Unique Id " + sEmailUniqueId + " for email no.  " + paraEmailNo + " found.");
        }
        catch (Exception ex)
        {
            traceWithTime(paraMailBox.ClientName + " : Error getting Unique Id for email no. " + paraEmailNo + Environment.NewLine + "Error : " + ex.Message);
        }

        return sEmailUniqueId;
    }

    /// <summary>
    /// check for email Unique Id in the database to see if it already exists.
    /// </summary>
    /// <param name="sEmailUniqueId"></param>
    public bool isEmailExist(string sEmailUniqueId, string sEmailId)
    {
        bool bReturnVal = false;

        try
        {
            traceWithTime("Checking email unique id exists in database unique id:" + sEmailUniqueId + " and Message id :" + sEmailId);

            // Both ids have their quotes doubled before they are joined into the SQL text, and
            // null ids are compared as empty strings.
            int iNo = FunctionClassObj.ExecuteScalar("SELECT Count(1) FROM TMS_Conversation_Master WHERE Email_UId LIKE '" + (sEmailUniqueId ?? "").Replace("'", "''") + "' AND Email_Message_Id LIKE '" + (sEmailId ?? "").Replace("'", "''") + "'");

            if (iNo > 0)
            {
                bReturnVal = true;
                traceWithTime("Email with Unique Id " + sEmailUniqueId + " and Message Id " + sEmailId + " already exist");
            }
            else
                traceWithTime("Email with Unique Id " + sEmailUniqueId + " and Message Id " + sEmailId + " not found in database");
        }
        catch (Exception ex)
        {
            traceWithTime("checking email Unique Id " + sEmailUniqueId + " Message Id :" + sEmailId + " error" + Environment.NewLine + "Error :" + ex.Message);
        }

        return bReturnVal;
    }

    /// <summary>
    /// Starts from an empty RxMailMessage, so a failure before GetEmail assigns its out value
    /// leaves an empty message instead of null.
    /// </summary>
    public RxMailMessage readEmail(Pop3.Pop3MimeClient paraMailBox, int paraEmailNo)
    {
        RxMailMessage email = new RxMailMessage();

        try
        {
            traceWithTime(paraMailBox.ClientName + " : Getting Email email no. :" + paraEmailNo);
            paraMailBox.GetEmail(paraEmailNo, out email);
            traceWithTime(paraMailBox.ClientName + " : Email no. " + paraEmailNo + " found.");
        }
        catch (Exception ex)
        {
            traceWithTime(paraMailBox.ClientName + " : Error reading email no. " + paraEmailNo + Environment.NewLine + "Error : " + ex.Message);
        }

        return email;
    }


    /// <summary>
    /// Returns the full message source for storage in Email_RawContent, or an empty string when the
    /// server call fails.
    /// </summary>
    public string getRawEmail(Pop3.Pop3MimeClient paraMailBox, int paraEmailNo)
    {
        string sEmailRawContent = "";

        try
        {
            traceWithTime(paraMailBox.ClientName + " : Getting raw email content for email no. :" + paraEmailNo);
            paraMailBox.GetRawEmail(paraEmailNo, out sEmailRawContent);
            traceWithTime(paraMailBox.ClientName + " : raw content for email no. " + paraEmailNo + " found.");
        }
        catch (Exception ex)
        {
            traceWithTime(paraMailBox.ClientName + " : Error reading raw content for email no. " + paraEmailNo + Environment.NewLine + "Error : " + ex.Message);
        }

        return sEmailRawContent;
    }


    /// <summary>
    /// Walks the MIME tree recursively and returns the text of the last body part found. emailBody
    /// carries the best result so far through the recursion; callers pass string.Empty, and that is
    /// returned when no part qualifies.
    /// </summary>
    public string getEmailBody(RxMailMessage mailMessage, string emailBody)
    {
        string attachementType= "null";

        if (mailMessage.Entities.Count == 0)
        {
            // ContentDisposition.ToString gives the whole header value, so only a bare "inline" or
            // no header counts as body. "attachment" or "inline; filename=..." mark the part as an
            // attachment.
            attachementType = mailMessage.ContentDisposition == null ? "null" : mailMessage.ContentDisposition.ToString() == "inline" ? "null" : mailMessage.ContentDisposition.ToString();

            // A part also needs both media types set and a non-empty Body to replace the text
            // found so far.
            if (attachementType == "null" && mailMessage.MediaMainType != null && mailMessage.MediaSubType != null)
            {
                string strLookFor = mailMessage.Body == null ? string.Empty : mailMessage.Body;

                if (strLookFor != string.Empty)
                    emailBody = mailMessage.Body;
            }
        }
        else
        {
            // Each child receives the body found so far, so a later non-empty part overwrites an
            // earlier one. In a text/plain then text/html alternative, the HTML text is returned.
            for (int i = 0; i < mailMessage.Entities.Count; i++)
            {
                emailBody = getEmailBody(mailMessage.Entities[i], emailBody);
            }
        }
        return emailBody;
    }

    /// <summary>
    /// Save email body and content in table
    /// </summary>
    /// <param name="sEmailUniqueId"></param>
    /// <param name="mailMessage"></param>
    public bool saveEmail(int iMailBoxId, string sMailBoxName, string sEmailUniqueId, RxMailMessage mailMessage, string sRawEmailContent,string sStatus, string sQueue, out int SrNo)
    {
        bool bReturnVal = false;

        // Set to 0 first so the caller sees a defined id even when the insert throws.
        SrNo = 0;

        try
        {
            traceWithTime("saving email with unique id : " + sEmailUniqueId);

            // One batch inserts the row and selects SCOPE_IDENTITY, which returns the
            // Conversation_Id created by this insert. Text values have quotes doubled. Priority
            // and login are 0, the type is 'Incoming Email', Email_Status is 'None' and No_Of_Try
            // is 0. The body comes from getEmailBody, and the raw source is stored alongside it.
            SrNo = FunctionClassObj.ExecuteScalar("INSERT INTO TMS_Conversation_Master(Conversation_Date,Account_Id,Email_UId,Email_Message_Id,[From],[To],Bcc,Cc,Subject,Conversation,Email_RawContent,Status_Id,Queue_Id,Priority_Id,Login_Id,Conversation_Type,Email_Status,No_Of_Try)" +
            "Values(GETDATE(),'" + iMailBoxId + "','" + sEmailUniqueId.Replace("'", "''")
                + "','" + (mailMessage.MessageId == null ? "" : Convert.ToString(mailMessage.MessageId).Replace("'", "''")) + "','" + mailMessage.From.ToString().Replace("'", "''")
                + "','" + mailMessage.To.ToString().Replace("'", "''") + "','" + mailMessage.Bcc.ToString().Replace("'", "''") + "','" + mailMessage.CC.ToString().Replace("'", "''")
                + "','" + mailMessage.Subject.Replace("'", "''") + "','" + getEmailBody(mailMessage, string.Empty).Replace("'", "''") + "','" + sRawEmailContent.Replace("'", "''") + "'," + FunctionClassObj.StringToInt(sStatus) + "," + FunctionClassObj.StringToInt(sQueue)
              + ",0,0,'Incoming Email','None',0);SELECT SCOPE_IDENTITY()");

            traceWithTime("email with unique id : " + sEmailUniqueId + " saved successfully");

            bReturnVal = true;
        }
        catch (Exception ex)
        {
            traceWithTime("Error email saving unique id : " + sEmailUniqueId + Environment.NewLine + "Error :" + ex.Message);
        }

        return bReturnVal;
    }

    /// <summary>
    /// Hands back the message's own Attachments collection together with its count, or null and 0
    /// when reading it throws.
    /// </summary>
    public AttachmentCollection getEmailAttachements(Pop3.Pop3MimeClient paraMailBox, RxMailMessage paraMailMessage, int paraEmailNo, out int iTotalEmailAttachements)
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
    /// Copies in 256-byte chunks until Read returns 0. The finally block closes and disposes both
    /// streams even when copying throws, so the caller's own Close afterwards acts on a stream that
    /// is already closed.
    /// </summary>
    private void ReadWriteStream(Stream readStream, Stream writeStream)
    {
        int Length = 256;
        Byte[] buffer = new Byte[Length];
        try
        {
            int bytesRead = readStream.Read(buffer, 0, Length);

            // write the required bytes   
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
    /// Save email attachements in directory.
    /// </summary>
    /// <param name="paraEmailAttachement"></param>
    /// <param name="iSrNo"></param>
    public void saveEmailAttachements(string sAttachementSaveDir, System.Net.Mail.Attachment paraEmailAttachement, int iSrNo)
    {
        try
        {
            traceWithTime("Saving email attachement for Message Id.:" + iSrNo);

            // Path.GetFileName drops any directory part of the attachment name; for example
            // "..\..\x.exe" becomes "x.exe".
            string sAttachementSavePath = sAttachementSaveDir + "\\" + Path.GetFileName(paraEmailAttachement.Name ?? "");

            // The base ends in exactly one backslash, so a sibling such as ...\attachement2\ fails
            // the prefix test. Any resolved path outside the attachement root raises IOException,
            // which the catch below logs, and then neither the file nor its row is written.
            string sAttachementBasePath = Path.GetFullPath(sAttachementFolder + "\\attachement").TrimEnd('\\') + "\\";
            string sAttachementFullPath = Path.GetFullPath(sAttachementFolder + sAttachementSavePath);

            if (!sAttachementFullPath.StartsWith(sAttachementBasePath, StringComparison.OrdinalIgnoreCase))
                throw new IOException("Invalid attachement file name : " + paraEmailAttachement.Name);

            // construct the file name to put it to hard disk
            FileStream writeStream = new FileStream(sAttachementFullPath, FileMode.Create, FileAccess.Write);

            // save the data to the stream
            ReadWriteStream(paraEmailAttachement.ContentStream, writeStream);

            writeStream.Close();
            writeStream.Dispose();

            // The row is inserted only after the file copy succeeds. It stores a relative path,
            // "~\" plus the path under AttachementFolder, for example
            // ~\attachement\X7\0\image.png.
            FunctionClassObj.ExecuteCommand("INSERT INTO TMS_Conversation_Attachements(Conversation_Id,Attachement_Name,Content_Type,Attachement_FilePath) Values('" + iSrNo + "','" + (paraEmailAttachement.Name ?? "").Replace("'", "''") + "','" + paraEmailAttachement.ContentType.MediaType + "','~\\" + sAttachementSavePath.Replace("'", "''") + "')");

            traceWithTime("Email attachement saved at " + sAttachementSavePath + " for Message Id :" + iSrNo);
        }
        catch (Exception ex)
        {
            traceWithTime("Error saving Email attachement " + sAttachementSaveDir + " for Message Id :" + iSrNo + Environment.NewLine + "Error : " + ex.Message);
        }
    }

    /// <summary>
    /// Asks the server to delete the message by number; errors are traced and not rethrown.
    /// </summary>
    public void deleteEmailFromMailBox(Pop3.Pop3MimeClient paraMailBox, int paraEmailNo)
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
    /// retriving Ticket Id from Email Subject
    /// </summary>
    /// <param name="sValue"></param>
    /// <returns></returns>
    public bool retriveTicketId(string sValue, out string sTicketId, out string sReplySubject)
    {
        bool bReturnVal = false;

        sTicketId = "";

        sReplySubject = sValue;

        try
        {
            traceWithTime("Retriving Ticket Id from  \"" + sValue + "\" ");

            // Contains is ordinal and case-sensitive, so "ticket id:-" in lower case is not
            // recognised.
            if (sValue.Contains("Ticket Id:-"))
            {
                // 11 is the length of "Ticket Id:-", so digits are read directly after the marker
                // until the first non-digit. "RE: Ticket Id:-1042 printer" yields "1042", while
                // "Ticket Id:- 1042" yields nothing because the space stops the scan.
                sValue = sValue.Substring(sValue.IndexOf("Ticket Id:-") + 11);

                foreach (Char c in sValue)
                {
                    if (c >= '0' && c <= '9')
                        sTicketId = sTicketId + c;
                    else
                        break;
                }

            }

            // Returns true only when at least one digit was collected. From here sValue holds the
            // text after the marker, which is what the trace lines show.
            if (!string.IsNullOrEmpty(sTicketId))
            {
                traceWithTime(sTicketId + " Ticket Id found in  \"" + sValue + "\" ");

                bReturnVal = true;

                if (!sReplySubject.Contains("Ticket Id:-"))
                    sReplySubject = "Re:Ticket Id:-" + sTicketId + sValue;
            }
            else
            {
                traceWithTime("No Ticket Id found in  \"" + sValue + "\" ");
            }
        }
        catch (Exception ex)
        {
            traceWithTime("Error reterving Ticket Id in " + sValue + Environment.NewLine + "Error :" + ex.Message);
        }

        return bReturnVal;
    }

    /// <summary>
    /// Check for Ticket Id Exist or not
    /// </summary>
    /// <param name="sTicketId"></param>
    /// <returns></returns>
    public bool isTicketIdExists(string sTicketId)
    {
        bool isTicketIdExists = false;
        try
        {
            traceWithTime("Checking Ticket Id :- " + sTicketId + " in database.");

            // Counts rows in TMS_Ticket_Master with this id and returns false on any database
            // error.
            int iTotalRows = FunctionClassObj.ExecuteScalar("SELECT Count(Ticket_Id) FROM TMS_Ticket_Master WHERE Ticket_Id = " + FunctionClassObj.StringToInt(sTicketId) + "");

            if (iTotalRows > 0)
            {
                traceWithTime(sTicketId + " Ticket Id found in  database");
                isTicketIdExists = true;
            }
            else
            {
                traceWithTime("Ticket Id not found");
            }
        }
        catch (Exception ex)
        {
            traceWithTime("Error checking Ticket Id " + Environment.NewLine + "Error :" + ex.Message);
        }

        return isTicketIdExists;
    }

    /// <summary>
    /// returns True if ticket Id exists and id Ticket is not closed.
    /// </summary>
    /// <param name="sTicketId"></param>
    /// <returns></returns>
    public bool isTicketIdExists(string sTicketId, string sFinalStatus)
    {
        bool isTicketIdExists = false;
        try
        {
            traceWithTime("Checking Ticket Id :- " + sTicketId + " in database.");

            // Queries Ticket_Master instead, and counts only tickets whose Status does not match
            // sFinalStatus as a LIKE pattern.
            int iTotalRows = FunctionClassObj.ExecuteScalar("SELECT Count(Ticket_Id) FROM Ticket_Master WHERE Ticket_Id = " + FunctionClassObj.StringToInt(sTicketId) + " AND Status NOT LIKE '" + sFinalStatus + "'");

            if (iTotalRows > 0)
            {
                traceWithTime(sTicketId + " Ticket Id found in  database");
                isTicketIdExists = true;
            }
            else
            {
                traceWithTime("Ticket Id not found");
            }
        }
        catch (Exception ex)
        {
            traceWithTime("Error checking Ticket Id " + Environment.NewLine + "Error :" + ex.Message);
        }

        return isTicketIdExists;
    }

    /// <summary>
    /// Generate new ticket od and return it.
    /// </summary>
    /// <returns></returns>
    public string generateNewTicketId(string sQueue, string sFrom, string sTo, string sSubject, string sBodyText, string sReplyTo,string sInitialStatus)
    {
        string sTicketId = "";
        try
        {
            traceWithTime("generating new Ticket Id ");

            // Subject, From and To have their quotes removed rather than doubled, so "Don't" is
            // stored as "Dont", while the body doubles them. New tickets get priority 1, start
            // mode 'Incoming Mail' and the given initial status and queue.
            string sInsertSQL = "INSERT INTO TMS_Ticket_Master ([Ticket_Prefix],[Ticket_Suffix],[Customer_Id],Process_Id,[Subject],[Body_Text],[Start_Date],[From],[To],[Start_Mode],Status_Id,Queue_id,Priority_Id,Login_Id,[Last_Updated_By],[Last_Updated_On],[isChecked],[Checked_By],[Checked_On],[isAssigned],[Assigned_To],[Assigned_By],[Assigned_On]) VALUES('','',0,0,'" + sSubject.Replace("'", "").Trim() + "','" + sBodyText.Replace("'", "''").Trim() + "',GETDATE()" + ",'" + sFrom.Replace("'", "").Trim() + "','" + sTo.Replace("'", "").Trim() + "','Incoming Mail'," + FunctionClassObj.StringToInt(sInitialStatus) + "," + FunctionClassObj.StringToInt(sQueue) + ",1,0,0,GETDATE(),0,0,NULL,0,0,0,NULL);SELECT SCOPE_IDENTITY()";

            // SCOPE_IDENTITY yields the new Ticket_Id as text. The string stays empty when the
            // insert throws, and later numeric uses of it go through StringToInt.
            sTicketId = FunctionClassObj.ExecuteScalarString(sInsertSQL);

            if (FunctionClassObj.StringToInt(sTicketId) > 0)
                traceWithTime("Ticket Id " + sTicketId + " generated successfully.");
            else
                traceWithTime("Error generating Ticket Id");
        }
        catch (Exception ex)
        {
            traceWithTime("Error generating new Ticket Id " + Environment.NewLine + "Error :" + ex.Message);
        }

        return sTicketId;
    }

    /// <summary>
    /// Update Ticket Id and returns it
    /// </summary>
    /// <param name="sTicketId"></param>
    /// <returns></returns>
    public string updateTicketId(string sTicketId, int iConversationId)
    {
        try
        {
            traceWithTime("Updating Ticket Id ");

            // UPDATE ... FROM copies the ticket's id, status, priority, queue and login onto the
            // conversation row. It affects no rows when either id is missing. sTicketId is placed
            // unquoted, so it must be numeric, as readEmail's digit-only id is.
            int iNo = FunctionClassObj.ExecuteCommand("UPDATE TMS_Conversation_Master SET Ticket_Id = TMS_Ticket_Master.Ticket_Id,Status_Id = TMS_Ticket_Master.Status_Id,Priority_Id = TMS_Ticket_Master.Priority_Id,Queue_Id = TMS_Ticket_Master.Queue_Id,Login_Id = TMS_Ticket_Master.Login_Id FROM TMS_Ticket_Master WHERE TMS_Ticket_Master.Ticket_Id = " + sTicketId + " AND Conversation_Id = " + iConversationId + "");

            if (iNo > 0)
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
    /// Update Ticket Id and returns it
    /// </summary>
    /// <param name="sTicketId"></param>
    /// <returns></returns>
    public string updateTicketId(string sTicketId, string sInitialStatus, out string sLatestStatus, out string sAgentName)
    {
        sLatestStatus = "";
        sAgentName = "";
        try
        {
            traceWithTime("Updating Ticket Id ");

            // Reads the ticket's current Status and Agent_Name into the out values before
            // resetting it to sInitialStatus with isChecked cleared.
            DataTable dtTicketMaster = FunctionClassObj.GetData("SELECT Status,Agent_Name FROM Ticket_Master WHERE Ticket_Id = " + sTicketId);

            if (dtTicketMaster.Rows.Count > 0)
            {
                sLatestStatus = dtTicketMaster.Rows[0]["Status"].ToString();
                sAgentName = dtTicketMaster.Rows[0]["Agent_Name"].ToString();
            }


            FunctionClassObj.ExecuteCommand("UPDATE Ticket_Master SET Status = '" + sInitialStatus + "',isChecked = 0,Last_Updated_On = GETDATE() WHERE Ticket_Id =" + sTicketId);

            // The success trace depends only on the id being positive, not on how many rows the
            // update touched.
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
    /// Update Ticket Id of the conversation
    /// </summary>
    /// <param name="sTicketId"></param>
    public void updateMessageMaster(int iSrNo, string sTicketId,string sStatus,string sAgentName)
    {
        try
        {
            traceWithTime("updateing Ticket Id ");

            // Sets only Ticket_Id on the conversation row; status and priority keep the values
            // saveEmail wrote.
            int iNo = FunctionClassObj.ExecuteCommand("UPDATE TMS_Conversation_Master SET Ticket_Id = " + sTicketId + " WHERE Conversation_Id = " + iSrNo + "");

            if (iNo > 0)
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
    /// Update Email Size of the conversation and the ticket
    /// </summary>
    /// <param name="sTicketId"></param>
    public void updateEmailSize(int iSrNo, string sTicketId, Pop3.Pop3MimeClient paraMailBox, int paraEmailNo)
    {
        try
        {
            traceWithTime("updateing Email Size");


            // Fetches the size from the server for the same message number used when the message
            // was read.
            int iEmailSize = paraMailBox.GetEmailSize(paraEmailNo);

            int iNo = FunctionClassObj.ExecuteCommand("UPDATE TMS_Conversation_Master SET Email_Size = '" + iEmailSize + "' WHERE Conversation_Id = " + iSrNo + "");

            if (iNo > 0)
            {
                traceWithTime("Email Size in master updated  successfully.");

                // The ticket's size is updated only after the conversation row accepted the same
                // value.
                iNo = FunctionClassObj.ExecuteCommand("UPDATE TMS_Ticket_Master SET Email_Size = '" + iEmailSize + "' WHERE Ticket_Id = " + sTicketId + "");

                if (iNo > 0)
                    traceWithTime("Email Size updated  successfully.");
                else
                    traceWithTime("Error updating Email Size");
            }
            else
                traceWithTime("Error updating Email Size in master");                
        }
        catch (Exception ex)
        {
            traceWithTime("Error updating Email Size Ticket Id " + sTicketId + Environment.NewLine + "Error :" + ex.Message);
        }
    }

    /// <summary>
    /// Generate Ticket Log For Auto Response
    /// </summary>
    /// <param name="sTicketId"></param>
    /// <param name="sEmailFrom"></param>
    /// <param name="sEmailTo"></param>
    /// <param name="sEmailCC"></param>
    /// <param name="sEmailBcc"></param>
    /// <param name="sEmailSubject"></param>
    /// <param name="sEmailContent"></param>
    /// <param name="sStatus"></param>
    /// <param name="sAgentName"></param>
    /// <param name="sEMailSentStatus"></param>
    public void generateTicketLogForAutoResponse(string sProcessId, string sProcessName, string sTicketId, string sEmailFrom, string sEmailTo, string sEmailCC, string sEmailBcc, string sEmailSubject, string sEmailContent, string sStatus, string sAgentName, string sEMailSentStatus)
    {
        try
        {
            traceWithTime("Generating Ticket Log For Auto Response Ticket Id :" + sTicketId);


            // Positional INSERT with no column list, so the value order must match the column
            // order of Message_Master. Values go in as given, so callers must double any quotes.
            int iNo = FunctionClassObj.ExecuteCommand("INSERT INTO Message_Master Values(NULL,NULL,GETDATE()," + sTicketId + "," + sProcessId + ",'" + sProcessName + "','" + sEmailFrom + "','" + sEmailTo + "',NULL,NULL,'" + sEmailSubject + "','" + sEmailContent + "',NULL,'" + sStatus + "','None','None','" + sAgentName + "','Auto Response','" + sEMailSentStatus + "',1)");

            if (iNo > 0)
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
    /// save auto email
    /// </summary>
    public bool saveReplyEmail(string sTicketId, string sEmailType, string sMailBoxId, string sEmailFrom, string sEmailTo, string sSubject, string sConversation, string sStatus, string sStatus_Id, string sPriority_Id, string sQueue_Id, string sLogin_Id)
    {
        bool bReturnVal = false;

        try
        {
            traceWithTime("saving " + sEmailType + " for ticket id : " + sTicketId);

            // Queues an outgoing message row with NULL Email_UId and Email_Message_Id.
            // Email_Status comes from sStatus, which readEmail passes as "NEW", and No_Of_Try
            // starts at 0. Values are inserted as given, which is why readEmail doubles quotes
            // before calling.
            FunctionClassObj.ExecuteCommand("INSERT INTO TMS_Conversation_Master(Conversation_Date,Conversation_Type,Ticket_Id,Account_Id,Email_UId,Email_Message_Id,[From],[To],Bcc,Cc,Subject,Conversation,Email_RawContent,Status_Id,Priority_Id,Queue_Id,Login_Id,Email_Status,No_Of_Try)" +
                "Values(GETDATE(),'" + sEmailType + "'," + sTicketId + ",'" + sMailBoxId + "',NULL,NULL,'"
                    + sEmailFrom + "','" + sEmailTo + "',NULL,NULL,'" + sSubject + "','" + sConversation + "',NULL,'" + sStatus_Id
                    + "','" + sPriority_Id + "','" + sQueue_Id
                  + "','" + sLogin_Id + "','" + sStatus + "',0);");

            traceWithTime(sEmailType + " for ticket id : " + sTicketId + " saved successfully.");

            bReturnVal = true;
        }
        catch (Exception ex)
        {
            traceWithTime("Error saving " + sEmailType + " for ticket id : " + sTicketId + Environment.NewLine + "Error :" + ex.Message);
        }

        return bReturnVal;
    }

    /// <summary>
    /// Left empty, so POP3 library trace output is discarded.
    /// </summary>
    public void EMailBox_Trace(string TraceText)
    {
    }

    public void traceWithTime(string message)
    {
        try
        {
            // The hh:mm:ss prefix uses a 12-hour clock without AM/PM and goes only to the file;
            // the status box gets the message without a time.
            traceMessageText = DateTime.Now.ToString("hh:mm:ss ") + message;

            traceMessage(message);

            if (enableTracingToFile)
                File.AppendAllText(sTracingFolder + "\\Inbox" + DateTime.Now.ToString("ddMMyyyy") + ".txt", traceMessageText + Environment.NewLine);
        }
        catch (Exception ex)
        {
            // Any tracing failure, such as an unwritable folder, shows a message box and exits the
            // whole application.
            MessageBox.Show("Application Error:" + ex.Message);
            Application.Exit();
        }
    }

    private void traceMessage(string strMessage)
    {
        // Invoke is synchronous, so the worker waits until the UI thread has shown the text.
        if (lblStatus.InvokeRequired)
        {
            traceMessagedelegate d = new traceMessagedelegate(traceMessage);
            lblStatus.Invoke(d, new object[] { strMessage });
        }
        else
            lblStatus.Text = strMessage;
    }

    private void updateProgressBar(int value)
    {
        if (progressBar1.InvokeRequired)
        {
            updateProgressBardelegate d = new updateProgressBardelegate(updateProgressBar);
            progressBar1.Invoke(d, new object[] { value });
        }
        else
            progressBar1.Value = progressBar1.Value + value;
    }

    private void closeThisForm()
    {
        // The worker thread calls this, so the close is marshalled onto the UI thread that owns
        // the form.
        if (this.InvokeRequired)
            this.Invoke(new closeFormdelegate(closeThisForm));
        else
            this.Close();
    }


    private void ReceiveEmail_FormClosing(object sender, FormClosingEventArgs e)
    {
        // While mail is being read, reading stops after the current email and then closes this form.
        if (isReadingEmail)
        {
            stopReadingEmail = true;
            e.Cancel = true;
            return;
        }

        // Reached only when reading has ended or never started, so the program-wide flag is
        // cleared exactly when the form really closes.
        JalvoVia.Program.isReceivingEmail = false;
        traceWithTime("Receiving Email Closed");
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
        // Goes through FormClosing, so while mail is being read this only requests a stop after
        // the current message.
        this.Close();
    }

    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Designer layout code. lblStatus is a borderless multiline TextBox that serves as the status
    /// line, placed under a progress bar with the default maximum of 100.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReceiveEmail));
        this.progressBar1 = new System.Windows.Forms.ProgressBar();
        this.btnCancel = new System.Windows.Forms.Button();
        this.lblStatus = new System.Windows.Forms.TextBox();
        this.SuspendLayout();
        // 
        // progressBar1
        // 
        this.progressBar1.BackColor = System.Drawing.Color.White;
        this.progressBar1.ForeColor = System.Drawing.Color.ForestGreen;
        this.progressBar1.Location = new System.Drawing.Point(12, 8);
        this.progressBar1.Name = "progressBar1";
        this.progressBar1.Size = new System.Drawing.Size(320, 13);
        this.progressBar1.TabIndex = 0;
        // 
        // btnCancel
        // 
        this.btnCancel.Location = new System.Drawing.Point(275, 61);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new System.Drawing.Size(57, 23);
        this.btnCancel.TabIndex = 2;
        this.btnCancel.Text = "&Cancel";
        this.btnCancel.UseVisualStyleBackColor = true;
        this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
        // 
        // lblStatus
        // 
        this.lblStatus.BackColor = System.Drawing.SystemColors.ButtonFace;
        this.lblStatus.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this.lblStatus.ForeColor = System.Drawing.Color.Black;
        this.lblStatus.Location = new System.Drawing.Point(12, 24);
        this.lblStatus.Multiline = true;
        this.lblStatus.Name = "lblStatus";
        this.lblStatus.Size = new System.Drawing.Size(320, 34);
        this.lblStatus.TabIndex = 3;
        this.lblStatus.Text = "Checking Mailbox";
        // 
        // ReceiveEmail
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(344, 86);
        this.Controls.Add(this.lblStatus);
        this.Controls.Add(this.btnCancel);
        this.Controls.Add(this.progressBar1);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.MaximizeBox = false;
        this.Name = "ReceiveEmail";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = " Receiving Email";
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ReceiveEmail_FormClosing);
        this.Load += new System.EventHandler(this.ReceiveEmail_Load);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    private System.Windows.Forms.ProgressBar progressBar1;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.TextBox lblStatus;
}
