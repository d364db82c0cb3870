/*
 * Runs a small Windows Forms window that, every 30 seconds, emails escalation notices for open
 * tickets whose age has passed a threshold in their queue's escalation matrix. It records each
 * attempt so the same ticket and level is not picked up again. The timer tick starts
 * AutoEscalationTicket on a worker thread, guarded by a shared running flag that the worker clears
 * when it finishes. All database work goes through the single FunctionClassObj instance. The class
 * also holds POP3 mailbox helpers for reading, storing, attaching and ticketing incoming mail;
 * each one traces and swallows its own errors and returns a default value. Every message flows
 * through traceWithTime, which writes to the on-screen text box and, if enabled, to a daily file.
 */
using System;
using System.IO;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Forms;
using System.Configuration;
using Pop3;
using Internet;

/// <summary>
/// The constructor must finish reading configuration before the Load event reads the mailbox list
/// and the timer's first tick, 30 seconds after start, launches an escalation run.
/// </summary>
public class TicketAutoEscalation : System.Windows.Forms.Form
{
	bool isAdministrator = false;
	string sAttachementFolder;
	string sTracingFolder;
	private System.Data.DataTable dtQueue;
	System.Windows.Forms.TextBox textBox1;
	System.Windows.Forms.Timer timerAutoEscalation;
	FunctionClass FunctionClassObj = new FunctionClass();
	System.Data.DataTable dtMailbox = new System.Data.DataTable();
	private int iTotalMailBox = 0;
	/// <summary>
	/// Shared between the UI-thread timer tick, which sets it, and the worker thread, which clears
	/// it in its finally block; while it is true, further ticks start nothing.
	/// </summary>
	private bool isTicketAutoEscalationRunning = false;
    private string traceMessageText = null;
    /// <summary>
    /// Starts as true, so if reading configuration throws before its key is read, tracing still
    /// goes to the daily file.
    /// </summary>
    private bool enableTracingToFile = true;
    private bool enableAgentTransferTracing = false;
    private bool enableGenerateTicketId = false;
    /// <summary>
    /// Read from the noOfMaxTry setting through StringToInt; nothing else in this class reads it.
    /// </summary>
    private int noOfMaxTry = 10;

	System.ComponentModel.IContainer components = null;
	/// <summary>
	/// Reads settings in a fixed order. A missing key makes ToString throw, and the catch then
	/// skips every later setting, so those fields keep their defaults.
	/// </summary>
	public TicketAutoEscalation()
	{
		try
		{
			InitializeComponent();

			// The working directory is the default trace folder, and it is set first so that any
			// trace raised during initialisation already has a folder to write to.
			sTracingFolder = System.IO.Directory.GetCurrentDirectory();
			enableTracingToFile = Convert.ToBoolean(ConfigurationManager.AppSettings["enableTracingToFile"].ToString());
            enableAgentTransferTracing = Convert.ToBoolean(ConfigurationManager.AppSettings["enableAgentTransferTracing"].ToString());
            enableGenerateTicketId = Convert.ToBoolean(ConfigurationManager.AppSettings["enableGenerateTicketId"].ToString());
            noOfMaxTry = FunctionClassObj.StringToInt(ConfigurationManager.AppSettings["noOfMaxTry"].ToString());
			// Convert.ToString turns a missing key into an empty string instead of throwing, so
			// only a non-empty TracingFolder overrides the default.
			if (!string.IsNullOrEmpty(Convert.ToString(ConfigurationManager.AppSettings["TracingFolder"])))
				sTracingFolder = ConfigurationManager.AppSettings["TracingFolder"].ToString();
			
			// The "attachement" subfolder is created under the configured folder. The attachment
			// save paths used later are appended directly to this folder string.
			sAttachementFolder = ConfigurationManager.AppSettings["AttachementFolder"].ToString();
			if (!System.IO.Directory.Exists(sAttachementFolder + @"\attachement"))
				System.IO.Directory.CreateDirectory(sAttachementFolder + @"\attachement");

			traceWithTime("ELVARO Email Server");
			dtQueue = new System.Data.DataTable();
		}
		catch (Exception ex)
		{
			traceWithTime("Erorr Initialisation Server : " + ex.Message);
		}
	}

	/// <summary>
	/// Raised on the UI thread every 30000 ms by timerAutoEscalation, which is enabled as soon as
	/// the form is built.
	/// </summary>
	private void timerAutoEscalation_Tick(object sender, EventArgs e)
	{
        try
        {
            // When the connectivity check fails, the tick only traces; the next tick tries again.
            if (CheckConnection.IsConnectedToInternet())
            {
                // The check and the set both happen on the UI thread, so two ticks cannot both
                // pass this test. A tick that arrives during a long run is skipped rather than
                // queued.
                if (!isTicketAutoEscalationRunning)
                {
                    isTicketAutoEscalationRunning = true;
                    // Work runs off the UI thread so the form stays responsive. Tracing from that
                    // thread goes through appendTraceMessage, which marshals the call back to the text box.
                    System.Threading.Thread ticketAutoEscalationThread = new System.Threading.Thread(AutoEscalationTicket);
                    // A new Thread is a foreground thread by default, so a run in progress keeps
                    // the process alive until it completes.
                    ticketAutoEscalationThread.Start();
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
	/// Runs on the worker thread. It sends one email per selected ticket-and-matrix row, then
	/// always records that row. The finally block clears the running flag so the next tick can
	/// start a new run.
	/// </summary>
	public void AutoEscalationTicket()
    {
        try
        {
            // Selects open tickets whose age in minutes has reached the threshold of a matrix entry
            // of their queue that has no row yet in TMS_Ticket_Escalation_Matrix for that ticket.
            // The threshold is days*1440 + hrs*60 + mins,
            // so 1 day, 2 hrs, 30 mins gives 1440 + 120 + 30 = 1590 minutes. A queue with several
            // matrix rows yields one row per matrix entry, ordered by ticket and then by
            // threshold.
            System.Data.DataTable dt = FunctionClassObj.GetData("SELECT TMS_Ticket_Master.Ticket_Id,TMS_Queue_Escalation_Matrix.Escalation_Matrix_Id,Default_Account_Id Account_Id,Display_Name Account_Name,Email_Id [From],[User_Name],Email_Password ,SMTP_Server,SMTP_Port,SMTP_isSSL,EMail_Ids [To],'Auto Escalation Email From ELVARO CRM :: ' + [Subject] [Subject],Body_Text [Conversation],Datediff(MI,Start_Date,GETDATE()) Ticket_Age,(Escalation_Days * 1440) + (Escalation_Hrs * 60) + Escalation_Mins EscalationMins,TMS_Ticket_Master.Status_Id,TMS_Ticket_Master.Priority_Id,TMS_Ticket_Master.Queue_Id,TMS_Ticket_Master.Login_Id FROM TMS_Ticket_Master JOIN TMS_Queue_Master ON TMS_Ticket_Master.Queue_Id = TMS_Queue_Master.Queue_Id JOIN TMS_Queue_Escalation_Matrix ON TMS_Ticket_Master.Queue_Id = TMS_Queue_Escalation_Matrix.Queue_Id LEFT JOIN TMS_Ticket_Escalation_Matrix ON TMS_Ticket_Master.Ticket_Id = TMS_Ticket_Escalation_Matrix.Ticket_Id AND TMS_Queue_Escalation_Matrix.Escalation_Matrix_Id = TMS_Ticket_Escalation_Matrix.Escalation_Matrix_Id JOIN TMS_Email_Accounts ON TMS_Queue_Master.Default_Account_Id = TMS_Email_Accounts.Account_Id WHERE isClosed = 0 AND TMS_Ticket_Escalation_Matrix.Ticket_Id IS NULL AND Datediff(MI,Start_Date,GETDATE()) >= ((Escalation_Days * 1440) + (Escalation_Hrs * 60) + Escalation_Mins) ORDER BY Ticket_Id,EscalationMins ");
            // When the query throws, the outer catch traces the error and no rows are processed,
            // but the running flag is still reset.
            traceWithTime("Total : " + dt.Rows.Count + " Ticket(s) found for Auto Escalation.");
            // A ticket overdue for two matrix levels appears twice. It gets two emails in the same
            // run, the lower threshold first, because of the ORDER BY.
            foreach (System.Data.DataRow dr in dt.Rows)
            {
                // Defaults to ERROR, so a send that returns any text other than the exact success
                // message is recorded as ERROR.
                string sStatus = "ERROR";
                try
                {
                    // Convert.ToBoolean accepts only "True" or "False" text here, so an SMTP_isSSL
                    // value like "1" throws. The row-level catch then marks that row ERROR and the
                    // loop moves on.
                    traceWithTime(dr["Account_Name"].ToString() + " : Sending Auto Escalation email to" + dr["To"].ToString());
                    // Success is detected by comparing SendMail's returned text with this exact
                    // message, so any change to that wording makes every send count as ERROR.
                    if (FunctionClassObj.SendMail(dr["To"].ToString(), dr["From"].ToString(), dr["Subject"].ToString(), dr["Conversation"].ToString(), dr["SMTP_Server"].ToString(), dr["User_Name"].ToString(), dr["Email_Password"].ToString(), dr["SMTP_Port"].ToString(), Convert.ToBoolean(dr["SMTP_isSSL"].ToString())) == "E-Mail has been sent successfully.")
                    {
                        sStatus = "SEND";
                        traceWithTime(dr["Account_Name"].ToString() + " : Email send successfully to " + dr["To"].ToString());
                    }
                }
                catch (Exception ex)
                {
                    // The catch is per row, so one failed send does not stop the remaining
                    // tickets.
                    sStatus = "ERROR";
                    traceWithTime(dr["Account_Name"].ToString() + " : Error sending email.Error : " + ex.Message);
                }
                finally
                {
                    //Save Escalation Email
                    saveEscalationEmail(dr["Ticket_Id"].ToString(), dr["Escalation_Matrix_Id"].ToString(), dr["Account_Id"].ToString(), dr["From"].ToString(), dr["To"].ToString(), dr["Subject"].ToString(), dr["Conversation"].ToString(), sStatus,dr["Status_Id"].ToString(), dr["Priority_Id"].ToString(), dr["Queue_Id"].ToString(), dr["Login_Id"].ToString());
                }
            }
        }
        catch (Exception e)
        {
            traceWithTime("Error in Ticket Auto Escalation : " + e.Message);
        }
        finally
        {
            // Cleared in finally so that an exception anywhere in the run cannot leave the flag
            // set and block every later tick.
            isTicketAutoEscalationRunning = false;
        }
    }

	/// <summary>
	/// Always returns the client, even when Connect throws. The caller gets an unconnected client
	/// whose state shows the failure, plus the trace entry.
	/// </summary>
	public Pop3MimeClient connectToMailBox(int iMailBoxId, string sMailBoxName, string sIncomingMailServer, int iPortNo, bool bUseSsl, string sMailBoxUserName, string sMailBoxPassword)
	{
		Pop3.Pop3MimeClient mailBox;
		traceWithTime(sIncomingMailServer + " : Connecting to  MailBox(" + iMailBoxId + ") at : " + sIncomingMailServer);
		mailBox = new Pop3.Pop3MimeClient(iMailBoxId, sMailBoxName, sIncomingMailServer, iPortNo, bUseSsl, sMailBoxUserName, sMailBoxPassword);
		// EMailBox_Trace has an empty body, so the library's own trace text is discarded.
		mailBox.Trace += EMailBox_Trace;
		mailBox.ReadTimeout = 60000;
		// Auto-reconnect is switched on before the first Connect, so it already applies to that
		// first connection attempt.
		mailBox.IsAutoReconnect = true;
		try
		{
			mailBox.Connect();
			traceWithTime(sIncomingMailServer + " : Connected to Mail box(" + iMailBoxId + ") at : " + sIncomingMailServer);
		}
		catch (Exception ex)
		{
			traceWithTime(sIncomingMailServer + " : Error connecting Mail box(" + iMailBoxId + ") at :" + sIncomingMailServer + Environment.NewLine + "Error :" + ex.Message);

		}
		return mailBox;
	}

	/// <summary>
	/// Connect is called unless the client is already in the Authentication state, which is treated
	/// as already connected. The ref parameter is never reassigned.
	/// </summary>
	public void reConnectToMailBox(ref Pop3MimeClient paraEMailBox)
	{
		traceWithTime(paraEMailBox.ClientName + " : Connecting to  MailBox(" + paraEMailBox.ClientId + ") at : " + paraEMailBox.PopServer);
		if (paraEMailBox.Pop3ConnectionState != Pop3ConnectionStateEnum.Authentication)
		{
			try
			{
				paraEMailBox.Connect();
				traceWithTime(paraEMailBox.ClientName + " : Connected to  MailBox(" + paraEMailBox.ClientId + ") at : " + paraEMailBox.PopServer);
			}
			catch (Exception e)
			{
				traceWithTime(paraEMailBox.ClientName + " : Error Connecting to  MailBox(" + paraEMailBox.ClientId + ") at : " + paraEMailBox.PopServer + Environment.NewLine + "Error :" + e.Message);
			}
		}
		else
		{
			traceWithTime(paraEMailBox.ClientName + " : Already Connected to  MailBox(" + paraEMailBox.ClientId + ") at : " + paraEMailBox.PopServer);
		}
	}

	/// <summary>
	/// Disconnect is skipped when the state is already Disconnected. Errors are traced and not
	/// rethrown.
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
			catch (Exception e)
			{
				traceWithTime(paraEMailBox.ClientName + " : Error Disconnecting MailBox(" + paraEMailBox.ClientId + ") at : " + paraEMailBox.PopServer + Environment.NewLine + "Error :" + e.Message);
			}
		}
		else
		{
			traceWithTime(paraEMailBox.ClientName + " : MailBox(" + paraEMailBox.ClientId + ") at : " + paraEMailBox.PopServer + " : Already Disconnected ");
		}
	}

	/// <summary>
	/// The mailbox size comes from the same stats call but is only traced; only the message count
	/// is returned.
	/// </summary>
	public int getNoOfEmailsinMailBox(Pop3MimeClient paraMailBox)
	{
		int iPendingEmailCount = 0;
		int iMailBoxSize = 0;

		try
		{

			traceWithTime(paraMailBox.ClientName + " : Getting Total Emails and MailBox Size");
			// Returns 0 when the stats call throws.
			paraMailBox.GetMailboxStats(out iPendingEmailCount, out iMailBoxSize);
			traceWithTime(paraMailBox.ClientName + " : MailBox of Size " + iMailBoxSize + " Byte(s) with total " + iPendingEmailCount + " email(s) found(s).");
		}
		catch (Exception e)
		{
			traceWithTime(paraMailBox.ClientName + " : Error getting total emails " + Environment.NewLine + "Error : " + e.Message);
		}
		return iPendingEmailCount;
	}

	public string getEmailUniqueId(Pop3MimeClient paraMailBox, int paraEmailNo)
	{
		string sUniqueID = "";
		try
		{
			traceWithTime(paraMailBox.ClientName + " : Getting Email Unique Id for email no. :" + paraEmailNo);
			paraMailBox.GetEmailUniqueId(paraEmailNo, out sUniqueID);
			// A null id is normalised to an empty string, so callers can concatenate the result
			// into SQL or traces without a null check.
			if (string.IsNullOrEmpty(sUniqueID))
				sUniqueID = "";
			traceWithTime(paraMailBox.ClientName + " : Unique Id " + sUniqueID + " for email no.  " + paraEmailNo + " found.");
		}
		catch (Exception e)
		{
			traceWithTime(paraMailBox.ClientName + " : Error getting Unique Id for email no. " + paraEmailNo + Environment.NewLine + "Error : " + e.Message);
		}
		return sUniqueID;
	}

	/// <summary>
	/// Both values are escaped and compared with LIKE rather than "=", so any % or _ inside an id
	/// acts as a wildcard. Returns false when the query throws.
	/// </summary>
	public bool isEmailExist(string sEmailUniqueId, string sEmailId)
	{
		bool bExist = false;
		try
		{
			traceWithTime("Checking email unique id exists in database unique id:" + sEmailUniqueId + " and Message id :" + sEmailId);
			int iEmailCount = FunctionClassObj.ExecuteScalar("SELECT Count(Message_Id) FROM Message_Master WHERE Email_UId Like '" + escapeSql(sEmailUniqueId) + "' and Email_Message_Id Like '" + escapeSql(sEmailId) + "'");
			if (iEmailCount > 0)
			{
				bExist = true;
				traceWithTime("Email with Unique Id " + sEmailUniqueId + " and Message Id " + sEmailId + " already exist");
			}
			else
				traceWithTime("Email with Unique Id " + sEmailUniqueId + " and Message Id " + sEmailId + " not found in database");
		}
		catch (Exception ex)
		{
			traceWithTime("checking email Unique Id " + sEmailUniqueId + " Message Id :" + sEmailId + " error" + Environment.NewLine + "Error :" + ex.Message);
		}
		return bExist;
	}

	public Pop3.RxMailMessage readEmail(Pop3MimeClient paraMailBox, int paraEmailNo)
	{
		// Pre-set to a new empty message, which is what comes back if GetEmail throws before
		// assigning its out parameter.
		Pop3.RxMailMessage mailMessage = new Pop3.RxMailMessage();
		try
		{
			traceWithTime(paraMailBox.ClientName + " : Getting Email email no. :" + paraEmailNo);
			paraMailBox.GetEmail(paraEmailNo, out mailMessage);
			traceWithTime(paraMailBox.ClientName + " : Email no. " + paraEmailNo + " found.");

		}
		catch (Exception e)
		{
			traceWithTime(paraMailBox.ClientName + " : Error reading email no. " + paraEmailNo + Environment.NewLine + "Error : " + e.Message);
		}
		return mailMessage;
	}

	public string getRawEmail(Pop3MimeClient paraMailBox, int paraEmailNo)
	{
		string rawEmailcontent = "";
		try
		{
			traceWithTime(paraMailBox.ClientName + " : Getting raw email content for email no. :" + paraEmailNo);
			// Returns an empty string when the raw fetch throws.
			paraMailBox.GetRawEmail(paraEmailNo, out rawEmailcontent);
			traceWithTime(paraMailBox.ClientName + " : raw content for email no. " + paraEmailNo + " found.");

		}
		catch (Exception e)
		{
			traceWithTime(paraMailBox.ClientName + " : Error reading raw content for email no. " + paraEmailNo + Environment.NewLine + "Error : " + e.Message);
		}
		return rawEmailcontent;
	}

	/// <summary>
	/// Walks the MIME tree depth-first and passes the running body through each recursive call. A
	/// leaf with no attachment disposition, known media types and non-empty text replaces the body,
	/// so the last such part wins. For example, with a text/plain part followed by a text/html
	/// part, the HTML text is returned.
	/// </summary>
	public string getEmailBody(Pop3.RxMailMessage mailMessage, string emailBody)
	{

		string sContentDisposition = "null";

		//Start of Text body
		if (mailMessage.Entities.Count == 0)
		{
			// An "inline" disposition is mapped to "null" so inline parts are treated like plain
			// body parts; any other disposition, such as attachment, stops this leaf from
			// supplying the body.
			sContentDisposition = (mailMessage.ContentDisposition == null) ? "null" : (mailMessage.ContentDisposition.ToString() == "inline") ? "null" : mailMessage.ContentDisposition.ToString();
			if (sContentDisposition == "null" && mailMessage.MediaMainType != null && mailMessage.MediaSubType != null)
			{
				string sTextBody = mailMessage.Body == null ? String.Empty : mailMessage.Body;
				if (sTextBody != String.Empty)
					emailBody = mailMessage.Body;
			}
		}
		else
		{
			// A multipart node contributes nothing of its own; only its leaves can set the body.
			for (int i = 0; i < mailMessage.Entities.Count; i++)
			{
				emailBody = getEmailBody(mailMessage.Entities[i], emailBody);
			}
		}
		return emailBody;
	}

	/// <summary>
	/// SrNo receives the new Message_Id from SCOPE_IDENTITY and is the key the attachment and
	/// ticket-update helpers use. On failure it stays 0 and false is returned.
	/// </summary>
	public bool saveEmail(int iMailBoxId, string sMailBoxName, string sEmailUniqueId, Pop3.RxMailMessage mailMessage, string sRawEmailContent, string sStatus, out int SrNo)
	{
		bool bSaveEmail = false;
		SrNo = 0;
		try
		{
			traceWithTime("saving email with unique id : " + sEmailUniqueId);
			// A null From, To, Bcc, CC or Subject throws here and is caught, so the email is not
			// stored. Priority, department and email status are fixed to 'None', and No_Of_Try
			// starts at 0.
			SrNo = FunctionClassObj.ExecuteScalar("INSERT INTO Message_Master(Message_Date,Account_Id,Account_Name,Email_UId,Email_Message_Id,[From],[To],Bcc,Cc,Subject,Content,RawContent,Status,Priority,Department,Agent_Name,Type,Email_Status,No_Of_Try)Values(GETDATE(),'" + iMailBoxId + "','" + sMailBoxName.Replace("'", "''") + "','" + sEmailUniqueId.Replace("'", "''") + "','" + Convert.ToString(mailMessage.MessageId).Replace("'", "''") + "','" + mailMessage.From.ToString().Replace("'", "''") + "','" + mailMessage.To.ToString().Replace("'", "''") + "','" + mailMessage.Bcc.ToString().Replace("'", "''") + "','" + mailMessage.CC.ToString().Replace("'", "''") + "','" + mailMessage.Subject.Replace("'", "''") + "','" + getEmailBody(mailMessage, string.Empty).Replace("'", "''") + "','" + sRawEmailContent.Replace("'", "''") + "','" + escapeSql(sStatus) + "','None','None',NULL,'Incoming Email','None',0);SELECT SCOPE_IDENTITY()");
			traceWithTime("email with unique id : " + sEmailUniqueId + " saved successfully");
			bSaveEmail = true;
		}
		catch (Exception e)
		{
			traceWithTime("Error email saving unique id : " + sEmailUniqueId + Environment.NewLine + "Error :" + e.Message);
		}

		return bSaveEmail;
	}
	/// <summary>
	/// Returns the message's own Attachments collection rather than a copy. It returns null, with a
	/// count of 0, if reading the collection throws.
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
		catch (Exception e)
		{
			traceWithTime(paraMailBox.ClientName + " : Error counting attachements for email no. " + paraEmailNo + Environment.NewLine + "Error : " + e.Message);
		}
		return emailAttachements;
	}

	/// <summary>
	/// Copies in 256-byte chunks until Read returns 0, then closes both streams, also when the
	/// copy throws. Callers must not reuse either stream afterwards.
	/// </summary>
	private void ReadWriteStream(Stream readStream, Stream writeStream)
	{
		int length = 256;
		Byte[] buffer = new Byte[length];
		try
		{
			// For example, a 600-byte stream is read as 256, 256 and 88 bytes, and the fourth Read
			// returns 0, which ends the loop.
			int bytesRead = readStream.Read(buffer, 0, length);
			// write the required bytes 
			while (bytesRead > 0)
			{
				writeStream.Write(buffer, 0, bytesRead);
				bytesRead = readStream.Read(buffer, 0, length);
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
	/// sAttachementSaveDir is appended straight to the configured folder with no separator added,
	/// so it needs its own leading separator. The stored database path is that same relative path
	/// prefixed with "~\\".
	/// </summary>
	public void saveEmailAttachements(string sAttachementSaveDir, Attachment paraEmailAttachement, int iSrNo)
	{
		try
		{
			traceWithTime("Saving email attachement for Message Id.:" + iSrNo);
			// GetFileName keeps only the last path segment, so a name like "sub\\a.txt" is saved
			// as "a.txt".
			string sFileName = Path.GetFileName(paraEmailAttachement.Name);
			string sFilePath = sAttachementSaveDir + "\\" + sFileName;
			string sFullSaveDir = Path.GetFullPath(sAttachementFolder + sAttachementSaveDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
			string sFullFilePath = Path.GetFullPath(sAttachementFolder + sFilePath);
			string sFullFileDir = Path.GetDirectoryName(sFullFilePath);
			// The resolved parent directory of the file must equal the resolved save directory,
			// compared case-insensitively with trailing separators trimmed. An empty name, or any
			// name that resolves outside that directory, throws and is only traced, so nothing is
			// written or recorded.
			if (string.IsNullOrEmpty(sFileName) || sFullFileDir == null || !string.Equals(sFullFileDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar), sFullSaveDir, StringComparison.OrdinalIgnoreCase))
				throw new IOException("Attachement name \"" + paraEmailAttachement.Name + "\" does not denote a file in " + sAttachementSaveDir);
			// FileMode.Create overwrites an existing file of the same name in that directory.
			FileStream fs = new FileStream(sAttachementFolder + sFilePath, FileMode.Create, FileAccess.Write);
			ReadWriteStream(paraEmailAttachement.ContentStream, fs);
			fs.Close();
			fs.Dispose();
			// The database row is inserted only after the file copy completes, so a failed copy
			// leaves no attachment record.
			FunctionClassObj.ExecuteCommand("INSERT INTO Message_Attachements(Message_Id,Attachement_Name,Content_Type,Attachement_FilePath) Values('" + iSrNo + "','" + escapeSql(paraEmailAttachement.Name) + "','" + escapeSql(paraEmailAttachement.ContentType.MediaType) + "','~\\" + escapeSql(sFilePath) + "')");
			traceWithTime("Email attachement saved at " + sFilePath + " for Message Id :" + iSrNo);
		}
		catch (Exception e)
		{
			traceWithTime("Error saving Email attachement " + sAttachementSaveDir + " for Message Id :" + iSrNo + Environment.NewLine + "Error : " + e.Message);
		}
	}
	public void deleteEmailFromMailBox(Pop3MimeClient paraMailBox, int paraEmailNo)
	{
		try
		{
			traceWithTime(paraMailBox.ClientName + " : deleteing Email No. " + paraEmailNo);
			// Errors are traced and swallowed, so the caller cannot tell whether the deletion
			// happened.
			paraMailBox.DeleteEmail(paraEmailNo);
			traceWithTime(paraMailBox.ClientName + " : Email No. " + paraEmailNo + " deleted from Mail Box");
		}
		catch (Exception e)
		{
			traceWithTime(paraMailBox.ClientName + " : deleteing Email No. " + paraEmailNo + Environment.NewLine + "Error : " + e.Message);
		}
	}
	/// <summary>
	/// Reads the digits that immediately follow the first "Ticket Id:-" marker. For example, "Re:
	/// Ticket Id:-482 printer" skips 11 characters past the marker, which is the marker's length,
	/// leaves "482 printer", and collects "482" up to the space. A marker followed by a non-digit
	/// gives no id, and the method returns false.
	/// </summary>
	public bool retriveTicketId(string sValue, out string sTicketId, out string sReplySubject)
	{
		bool retTicketId = false;
		sTicketId = "";
		sReplySubject = sValue;
		try
		{
			traceWithTime("Retriving Ticket Id from  \"" + sValue + "\" ");
			if (sValue.Contains("Ticket Id:-"))
			{
				// sValue is reassigned to the text after the marker, so the later traces show this
				// remainder rather than the whole subject.
				sValue = sValue.Substring(sValue.IndexOf("Ticket Id:-") + 11);
				foreach (char chrTicketId in sValue)
				{
					if ((chrTicketId >= '0') && (chrTicketId <= '9'))
						sTicketId = sTicketId + chrTicketId;
					else
						break;
				}
			}
			if (!string.IsNullOrEmpty(sTicketId))
			{
				traceWithTime(sTicketId + " Ticket Id found in  \"" + sValue + "\" ");
				retTicketId = true;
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
		return retTicketId;
	}
	public bool isTicketIdExists(string sTicketId)
	{
		bool isTicketIdExists = false;
		try
		{
			traceWithTime("Checking Ticket Id :- " + sTicketId + " in database.");
			// StringToInt is applied before the id is concatenated, so only a number reaches the
			// SQL text.
			int iTotalRows = FunctionClassObj.ExecuteScalar("SELECT Count(Ticket_Id) FROM Ticket_Master WHERE Ticket_Id = " + FunctionClassObj.StringToInt(sTicketId));
			if (iTotalRows > 0)
			{
				traceWithTime(sTicketId + " Ticket Id found in  database");
				isTicketIdExists = true;
			}
			else
				traceWithTime("Ticket Id not found");
		}
		catch (Exception ex)
		{
			traceWithTime("Error checking Ticket Id " + Environment.NewLine + "Error :" + ex.Message);
		}
		return isTicketIdExists;
	}
	public bool isTicketIdExists(string sTicketId, string sFinalStatus)
	{
		bool isTicketIdExists = false;
		try
		{
			traceWithTime("Checking Ticket Id :- " + sTicketId + " in database.");
			// Same count as the overload above, but tickets whose Status matches sFinalStatus
			// under LIKE are excluded. A ticket in the final status therefore counts as not
			// existing.
			int iTotalRows = FunctionClassObj.ExecuteScalar("SELECT Count(Ticket_Id) FROM Ticket_Master WHERE Ticket_Id = " + FunctionClassObj.StringToInt(sTicketId) + " AND Status NOT LIKE '" + escapeSql(sFinalStatus) + "'");
			if (iTotalRows > 0)
			{
				traceWithTime(sTicketId + " Ticket Id found in  database");
				isTicketIdExists = true;
			}
			else
				traceWithTime("Ticket Id not found");
		}
		catch (Exception ex)
		{
			traceWithTime("Error checking Ticket Id " + Environment.NewLine + "Error :" + ex.Message);
		}
		return isTicketIdExists;
	}
	/// <summary>
	/// Returns the new Ticket_Id as text from SCOPE_IDENTITY, or an empty string if the insert
	/// throws.
	/// </summary>
	public string generateNewTicketId(string sProcessId, string sSubject, string sBodyText, string sReplyTo, string sInitialStatus)
	{
		string sNewTicketId = "";
		try
		{
			traceWithTime("generating new Ticket Id ");
			// Apostrophes are removed from the subject but doubled in the body, so a subject like
			// "it's down" is stored as "its down".
			sNewTicketId = FunctionClassObj.ExecuteScalarString("INSERT INTO Ticket_Master(Process_Id,Subject,Body_Text,Reply_To,Start_Date,Start_By,Status,Priority,Department,Agent_Name,Last_Updated_On,isChecked,Checked_by,Checked_on,isAssigned,Assigned_To,Assigned_By,Assigned_On) Values('" + escapeSql(sProcessId) + "','" + sSubject.Replace("'", "").Trim() + "','" + sBodyText.Replace("'", "''").Trim() + "','" + escapeSql(sReplyTo) + "',GETDATE(),'Incoming Email','" + escapeSql(sInitialStatus) + "','None','None','',GETDATE(),0,NULL,NULL,0,NULL,NULL,NULL);SELECT SCOPE_IDENTITY()");
			if (FunctionClassObj.StringToInt(sNewTicketId) > 0)
				traceWithTime("Ticket Id " + sNewTicketId + " generated successfully.");
			else
				traceWithTime("Error generating Ticket Id");
		}
		catch (Exception ex)
		{
			traceWithTime("Error generating new Ticket Id " + Environment.NewLine + "Error :" + ex.Message);
		}
		return sNewTicketId;
	}
	/// <summary>
	/// Captures the current Status and Agent_Name before overwriting Status and clearing isChecked,
	/// so callers receive the values from before the update. The input id is returned unchanged.
	/// </summary>
	public string updateTicketId(string sTicketId, string sInitialStatus, out string sLatestStatus, out string sAgentName)
	{
		sLatestStatus = "";
		sAgentName = "";
		try
		{
			traceWithTime("Updating Ticket Id ");

			System.Data.DataTable dt = FunctionClassObj.GetData("SELECT Status,Agent_Name FROM Ticket_Master WHERE Ticket_Id = " + FunctionClassObj.StringToInt(sTicketId));
			if (dt.Rows.Count > 0)
			{
				sLatestStatus = dt.Rows[0]["Status"].ToString();
				sAgentName = dt.Rows[0]["Agent_Name"].ToString();
			}
			FunctionClassObj.ExecuteCommand("UPDATE Ticket_Master SET Status = '" + escapeSql(sInitialStatus) + "',isChecked = 0,Last_Updated_On = GETDATE() WHERE Ticket_Id =" + FunctionClassObj.StringToInt(sTicketId));
			// The success trace depends only on the id parsing to a positive number, not on
			// whether any row was updated.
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
	public void updateMessageMaster(int iSrNo, string sTicketId, string sStatus, string sAgentName)
	{
		try
		{
			traceWithTime("updateing Ticket Id ");
			// iRet is the affected-row count, so 0 means no Message_Master row had this
			// Message_Id.
			int iRet = FunctionClassObj.ExecuteCommand("UPDATE Message_Master SET Ticket_Id = " + FunctionClassObj.StringToInt(sTicketId) + ",Status = '" + escapeSql(sStatus) + "',Agent_Name = '" + escapeSql(sAgentName) + "' WHERE Message_Id = " + iSrNo);
			if (iRet > 0)
				traceWithTime("Ticket Id updated successfully.");
			else
				traceWithTime("Error updating Ticket Id");
		}
		catch (Exception ex)
		{
			traceWithTime("Error updating Ticket Id " + Environment.NewLine + "Error :" + ex.Message);
		}
	}
	public void generateTicketLogForAutoResponse(string sProcessId, string sProcessName, string sTicketId, string sEmailFrom, string sEmailTo, string sEmailCC, string sEmailBcc, string sEmailSubject, string sEmailContent, string sStatus, string sAgentName, string sEMailSentStatus)
	{

		try
		{
			traceWithTime("Generating Ticket Log For Auto Response Ticket Id :" + sTicketId);

			// The INSERT has no column list, so the values must match Message_Master's column
			// order and count exactly; any column change there makes this insert fail.
			int iRet = FunctionClassObj.ExecuteCommand("INSERT INTO Message_Master Values(NULL,NULL,GETDATE()," + FunctionClassObj.StringToInt(sTicketId) + "," + FunctionClassObj.StringToInt(sProcessId) + ",'" + escapeSql(sProcessName) + "','" + escapeSql(sEmailFrom) + "','" + escapeSql(sEmailTo) + "',NULL,NULL,'" + escapeSql(sEmailSubject) + "','" + escapeSql(sEmailContent) + "',NULL,'" + escapeSql(sStatus) + "','None','None','" + escapeSql(sAgentName) + "','Auto Response','" + escapeSql(sEMailSentStatus) + "',1)");
			if (iRet > 0)
				traceWithTime("Ticket Log generated successfully For Auto Response Ticket Id :" + sTicketId);
			else
				traceWithTime("Error generating Ticket Log For Auto Response  Ticket Id :" + sTicketId);


		}
		catch (Exception e)
		{
			traceWithTime("Error generating Ticket Log For Auto Response  Ticket Id :" + sTicketId + Environment.NewLine + "Error :" + e.Message);
		}
	}
	/// <summary>
	/// Doubles every single quote so the value can sit inside a quoted SQL literal, for example
	/// "it's" becomes "it''s". A null input returns null.
	/// </summary>
	private string escapeSql(string sValue)
	{
		return sValue == null ? null : sValue.Replace("'", "''");
	}
	/// <summary>
	/// Subscribed to each POP3 client's Trace event by connectToMailBox; its empty body drops the
	/// library's trace text.
	/// </summary>
	public void EMailBox_Trace(string TraceText)
	{
	}
	/// <summary>
	/// Safe to call from the worker thread: the text box update is marshalled, and file appends
	/// from all threads are serialised by the shared lock. The "hh" format is a 12-hour clock
	/// without AM or PM, so 13:05 is logged as 01:05. A new file is started each day because the
	/// file name uses ddMMyyyy.
	/// </summary>
	public void traceWithTime(string message)
	{
		try
		{
            string traceMessageText = DateTime.Now.ToString("hh:mm:ss ") + message;
			appendTraceMessage(traceMessageText);
            if (enableTracingToFile)
                lock (FunctionClass.traceFileLock)
                    System.IO.File.AppendAllText(sTracingFolder + @"\CRMClient" + DateTime.Now.ToString("ddMMyyyy") + ".txt", traceMessageText + System.Environment.NewLine);
		}
		catch (Exception ex)
		{
			// Any failure while tracing, such as an unwritable trace folder, shows a message box
			// and then exits the application.
			System.Windows.Forms.MessageBox.Show(ex.Message);
			System.Windows.Forms.Application.Exit();
		}
	}
	public void traceMessage(string message)
	{
		try
		{
			textBox1.AppendText(message + Environment.NewLine);
			textBox1.SelectionStart = textBox1.Text.Length;
			// Applies the same 5000/1000 trim as appendTraceMessage. This method must be called on the UI
			// thread because it does not marshal.
			if (textBox1.Text.Length > 5000)
				textBox1.Text = textBox1.Text.Substring(1000);
		}
		catch (Exception e)
		{
			MessageBox.Show(e.Message);
		}
	}

	public delegate void appendTraceMessagedelegate(string strMessage);

	/// <summary>
	/// Invoke is synchronous, so a worker thread waits until the UI thread has appended the line.
	/// The call re-enters this same method on the UI thread, where the else branch runs.
	/// </summary>
	private void appendTraceMessage(string strMessage)
	{
		try
		{
			//if this textbox was created on the same/main thread, just update it directly, 
			//otherwise, invoke the appendTraceMessagedelegate delegation we created.
			if (textBox1.InvokeRequired)
			{
				textBox1.Invoke(new appendTraceMessagedelegate(appendTraceMessage), new object[] { strMessage });
			}
			else
			{
				textBox1.AppendText(strMessage + Environment.NewLine);
				textBox1.SelectionStart = textBox1.Text.Length;
				// Once the text exceeds 5000 characters, the first 1000 are dropped, so 5040
				// characters become 4040. The cut can fall in the middle of a line.
				if (textBox1.Text.Length > 5000)
					textBox1.Text = textBox1.Text.Substring(1000);
			}
		}
		catch (Exception ex)
		{
			MessageBox.Show(ex.Message);
		}
	}
	/// <summary>
	/// This handler and the two below only forward to ControlSizeChange, whose body is empty.
	/// </summary>
	private void TicketAutoEscalation_MaximizedBoundsChanged(object sender, System.EventArgs e)
	{
		ControlSizeChange();
	}

	private void TicketAutoEscalation_MaximumSizeChanged(object sender, System.EventArgs e)
	{
		ControlSizeChange();
	}

	private void TicketAutoEscalation_LocationChanged(object sender, System.EventArgs e)
	{
		ControlSizeChange();
	}

	public void ControlSizeChange()
	{
	}
	private void TicketAutoEscalation_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
	{

	}
	#region Generate Ticket Id

	/// <summary>
	/// Runs only when enableGenerateTicketId is set. It calls the generateNewTicketId stored
	/// procedure once for each Process_38_Master row with an empty or null Ticket_Id. A failure
	/// stops the remaining rows for that tick.
	/// </summary>
	private void timerGenerateTicketId_Tick(object sender, EventArgs e)
	{
		try
		{
			if (enableGenerateTicketId)
			{
				System.Data.DataTable dt = FunctionClassObj.GetData("SELECT Master_Id FROM Process_38_Master WHERE Ticket_Id = '' OR Ticket_Id IS NULL");
				for (int i = 0; i < dt.Rows.Count; i++)
				{
					// Master_Id is concatenated as text from the query result, not parsed first.
					FunctionClassObj.ExecuteCommand("generateNewTicketId @Master_Id = " + dt.Rows[i]["Master_Id"].ToString());
				}
			}
		}
		catch (Exception ex)
		{
			traceWithTime("Error generating Ticket Id : " + ex.Message);
		}
	}

	#endregion

	#region Auto Escalation
	/// <summary>
	/// Writes the conversation record and then the escalation-matrix row. The second insert is what
	/// excludes the ticket from later escalation queries at that level. If the first insert throws, the second is
	/// skipped and the ticket remains eligible.
	/// </summary>
	public bool saveEscalationEmail(string sTicketId, string sEscalation_Matrix_Id, string sMailBoxId, string sEmailFrom, string sEmailTo, string sSubject, string sConversation, string sStatus, string sStatus_Id, string sPriority_Id, string sQueue_Id, string sLogin_Id)
	{
		// The returned bool reports only whether both inserts completed; iSrNo, the new
		// conversation id, is not used afterwards.
		bool bSave = false;
        int iSrNo = 0;
		try
		{
			traceWithTime("saving escalation email with ticket id : " + sTicketId);
            // sStatus, either SEND or ERROR, is stored as Email_Status. No_Of_Try is set to 1
            // because the send has already been attempted.
            iSrNo = FunctionClassObj.ExecuteScalar("INSERT INTO TMS_Conversation_Master(Conversation_Date,Conversation_Type,Ticket_Id,Account_Id,Email_UId,Email_Message_Id,[From],[To],Bcc,Cc,Subject,Conversation,Email_RawContent,Status_Id,Priority_Id,Queue_Id,Login_Id,Email_Status,No_Of_Try)Values(GETDATE(),'Auto Escalation Email'," + FunctionClassObj.StringToInt(sTicketId) + ",'" + escapeSql(sMailBoxId) + "',NULL,NULL,'" + escapeSql(sEmailFrom) + "','" + escapeSql(sEmailTo) + "',NULL,NULL,'" + escapeSql(sSubject) + "','" + escapeSql(sConversation) + "',NULL,'" + escapeSql(sStatus_Id) + "','" + escapeSql(sPriority_Id) + "','" + escapeSql(sQueue_Id) + "','" + escapeSql(sLogin_Id) + "','" + escapeSql(sStatus) + "',1);SELECT SCOPE_IDENTITY()");
			// This row is written for failed sends as well, so an ERROR attempt also removes that
			// ticket and level from later escalation queries.
			FunctionClassObj.ExecuteCommand("INSERT INTO TMS_Ticket_Escalation_Matrix(Ticket_Id,Escalation_Matrix_Id,Escalation_Date) Values(" + FunctionClassObj.StringToInt(sTicketId) + "," + FunctionClassObj.StringToInt(sEscalation_Matrix_Id) + ",GETDATE())");
			traceWithTime("Sscalation email with ticket id : " + sTicketId + " saved successfully.");
			bSave = true;
		}
		catch (Exception e)
		{
			traceWithTime("Error escalation email with ticket id : " + sTicketId + Environment.NewLine + "Error :" + e.Message);
		}
        return bSave;
	}

	#endregion

	/// <summary>
	/// Loads the active-process mailboxes that have a POP3 server and port, ordered by Pid, into
	/// dtMailbox. Here it only counts and traces them. If this query throws, the Load handler has
	/// no catch.
	/// </summary>
	private void TicketAutoEscalation_Load(object sender, System.EventArgs e)
	{
		traceWithTime("ELVARO Email Server Started");
		dtMailbox = FunctionClassObj.GetData("SELECT Account_Id,Display_Name Account_Name,Pid,Process_Name,Auto_Assign_Email,Email_Id,User_Name,Password,POP3_Server,POP3_Port,POP3_isSSl,Email_Content Template_Text,isAutoResponse,SMTP_Server,SMTP_Port,SMTP_isSSL FROM Email_Accounts JOIN Process ON Process.Pid = Email_Accounts.Process_Id LEFT JOIN Email_Template ON Email_Accounts.Auto_Response_Email = Email_Template.Email_Template_Id WHERE Process_Status = 1 AND POP3_Server IS NOT NULL AND POP3_Port IS NOT NULL ORDER BY Pid");
		iTotalMailBox = dtMailbox.Rows.Count;
		traceWithTime("Total " + iTotalMailBox + " MailBox found(s)");
	}
	/// <summary>
	/// Disposes the components container, which owns timerAutoEscalation, so the timer stops
	/// ticking once the form is disposed.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	#region Windows Form Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JalvoVia.EmailClient2));
		this.textBox1 = new System.Windows.Forms.TextBox();
		this.timerAutoEscalation = new System.Windows.Forms.Timer(this.components);
		this.SuspendLayout();
		// 
		// textBox1
		// 
		this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.textBox1.Location = new System.Drawing.Point(2, 2);
		this.textBox1.Multiline = true;
		this.textBox1.Name = "textBox1";
		this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
		this.textBox1.Size = new System.Drawing.Size(547, 134);
		this.textBox1.TabIndex = 0;
		// 
		// timerAutoEscalation
		// 
		this.timerAutoEscalation.Enabled = true;
		this.timerAutoEscalation.Interval = 30000;
		this.timerAutoEscalation.Tick += new System.EventHandler(this.timerAutoEscalation_Tick);
		// 
		// TicketAutoEscalation
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.ClientSize = new System.Drawing.Size(551, 140);
		this.Controls.Add(this.textBox1);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.MaximizeBox = false;
		this.Name = "EmailClient2";
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.Text = "Ticket Auto Escalation";
		this.Load += new System.EventHandler(this.TicketAutoEscalation_Load);
		this.MaximizedBoundsChanged += new System.EventHandler(this.TicketAutoEscalation_MaximizedBoundsChanged);
		this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TicketAutoEscalation_FormClosing);
		this.LocationChanged += new System.EventHandler(this.TicketAutoEscalation_LocationChanged);
		this.MaximumSizeChanged += new System.EventHandler(this.TicketAutoEscalation_MaximumSizeChanged);
		this.ResumeLayout(false);
		this.PerformLayout();

	}
	#endregion

}
