/*
 * Sends the SMS messages waiting in TMS_Conversation_Master, writes each result back to that table
 * and shows progress in a small form. The constructor loads optional settings over the field
 * defaults. The Load handler queries the outbox and either closes the form or starts a worker
 * thread on sendSMS. The worker updates the label, progress bar and form only through the Invoke
 * helpers, because those controls belong to the UI thread. The isSending and stopSending flags
 * coordinate closing: a close request during sending is refused and turned into a stop signal, and
 * the worker closes the form itself once its loop ends.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Threading;
using System.Configuration;
using System.IO;
using Microsoft.Win32;


namespace JalvoVia
{
    public partial class SendSMS : Form
    {
        FunctionClass FunctionClassObj = new FunctionClass();
        DataTable dtSMSOutbox = new DataTable();
        int iTotalOutBox = 0;
        string traceMessageText = null;

        bool enableTracingToFile = true;
        /// <summary>
        /// Defaults to true, so messages go out only when the StopOutGoingSMS setting is present
        /// and set to false.
        /// </summary>
        bool StopOutGoing = true;
        int noOfMaxTry = 10;
        /// <summary>
        /// Read by the UI thread in FormClosing and written by the worker; while it is true, the
        /// form cannot close.
        /// </summary>
        bool isSending = false;
        bool stopSending = false;

        string sAttachementFolder;
        string sTracingFolder;
        string sSMSAPI;
        string sSMSAPIResponse = "";

        /// <summary>
        /// Amount the bar advances per message; mainstepDifference is the leftover added at the end
        /// so the total reaches 100.
        /// </summary>
        decimal mainstepValue;
        decimal mainstepDifference;

        public SendSMS()
        {
            try
            {
                InitializeComponent();

                sTracingFolder = Directory.GetCurrentDirectory();

                // Each of these optional settings replaces the default only when the key exists
                // and is non-empty; the SMSAPI value has every #AND# turned into an ampersand.
                if (!string.IsNullOrEmpty(Convert.ToString(ConfigurationManager.AppSettings["enableTracingToFile"]))) enableTracingToFile = Convert.ToBoolean(ConfigurationManager.AppSettings["enableTracingToFile"].ToString());
                if (!string.IsNullOrEmpty(Convert.ToString(ConfigurationManager.AppSettings["noOfMaxTry"]))) noOfMaxTry = FunctionClassObj.StringToInt(ConfigurationManager.AppSettings["noOfMaxTry"].ToString());
                if (!string.IsNullOrEmpty(Convert.ToString(ConfigurationManager.AppSettings["TracingFolder"]))) sTracingFolder = ConfigurationManager.AppSettings["TracingFolder"].ToString();
                if (!string.IsNullOrEmpty(Convert.ToString(ConfigurationManager.AppSettings["StopOutGoingSMS"]))) StopOutGoing = Convert.ToBoolean(ConfigurationManager.AppSettings["StopOutGoingSMS"].ToString());
                if (!string.IsNullOrEmpty(Convert.ToString(ConfigurationManager.AppSettings["SMSAPI"]))) sSMSAPI = ConfigurationManager.AppSettings["SMSAPI"].ToString().Replace("#AND#", "&");
                if (!string.IsNullOrEmpty(Convert.ToString(ConfigurationManager.AppSettings["SMSAPIResponse"]))) sSMSAPIResponse = ConfigurationManager.AppSettings["SMSAPIResponse"].ToString();

                // Unlike the settings above, this key is read without a check. A missing key
                // throws here and lands in the catch below, leaving the settings already read in
                // place.
                sAttachementFolder = ConfigurationManager.AppSettings["AttachementFolder"].ToString();
                if (!Directory.Exists(sAttachementFolder + "\\attachement")) Directory.CreateDirectory(sAttachementFolder + "\\attachement");
            }
            catch (Exception ex)
            {
                traceWithTime("Erorr Initialisation Outgoing SMS : " + ex.Message);
            }
        }

        private void SendSMS_Load(object sender, EventArgs e)
        {
            Program.isSendingSMS = true;
            traceWithTime("Start Sending SMS");

            // Picks new rows plus failed rows whose try count is still at or under noOfMaxTry.
            // With a limit of 10, a row at 10 tries is retried once more and reaches 11, after
            // which it is no longer picked.
            dtSMSOutbox = FunctionClassObj.GetData("SELECT Conversation_Id,TMS_Conversation_Master.Account_Id Account_Id,[To],REPLACE([Conversation],'##Ticket_Id##',Ticket_Id) [Conversation] FROM TMS_Conversation_Master WHERE SMS_Status = 'NEW' OR (SMS_Status = 'ERROR' AND No_Of_Try <= " + noOfMaxTry + ")");
            iTotalOutBox = dtSMSOutbox.Rows.Count;
            traceWithTime("Total : " + iTotalOutBox + " SMS(s) found in Outbox.");
            // Load runs on the UI thread, so this pause blocks the form for five seconds before
            // anything is sent.
            Thread.Sleep(5000);

            if(string.IsNullOrEmpty(sSMSAPI))
            {
                traceWithTime("Invalid SMS API.Outgoing SMS has been stoped.");
                // Close is queued with BeginInvoke, so it runs after the Load handler has
                // returned.
                this.BeginInvoke(new MethodInvoker(() => Close()));
                return;
            }

            if (!StopOutGoing)
            {
                if (iTotalOutBox > 0)
                {
                    // With 3 messages the step is floor(100/3) = 33 and the difference is 100 - 99
                    // = 1. With 150 messages the step is 0 and the whole 100 is added at the end.
                    mainstepValue = Math.Floor(100 / Convert.ToDecimal(iTotalOutBox));
                    mainstepDifference = 100 - (mainstepValue * iTotalOutBox);
                    try
                    {
                        if (Internet.CheckConnection.IsConnectedToInternet())
                        {
                            isSending = true;
                            Thread t = new Thread(new ThreadStart(sendSMS));
                            t.Start();
                        }
                        else
                        {
                            traceWithTime("No internet connection found!!");
                            Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        traceWithTime("Error : " + ex.Message);
                    }
                }
                else
                {
                    this.BeginInvoke(new MethodInvoker(() => Close()));
                }
            }
            else
            {
                traceWithTime("Outgoing SMS has been stoped.");
                this.BeginInvoke(new MethodInvoker(() => Close()));
            }
        }

        public void sendSMS()
        {
            try
            {
                //COL : Conversation_Id , Account_Id , Conversation , To
                foreach (DataRow dr in dtSMSOutbox.Rows)
                {
                    // Set by FormClosing; the loop stops before the next row, so the current send
                    // and its database update always finish.
                    if (stopSending) break;

                    string Status = "ERROR";
                    try
                    {
                        traceWithTime("Sending SMS to " + dr["To"].ToString());
                        Status = FunctionClassObj.SendSMS(sSMSAPI, dr["To"].ToString(), dr["Conversation"].ToString());

                        // A send counts as successful if the response setting is "none", or if the
                        // returned text matches that setting (ignoring case), or if it equals the
                        // fixed success text. Anything else is recorded as ERROR.
                        if(sSMSAPIResponse.ToLower() != "none" && sSMSAPIResponse.ToLower() != Status.ToLower() && Status != "SMS has been sent successfully.")
                        {
                            traceWithTime("Error sending sms to " + dr["To"].ToString() + ".Error : " + Status);
                            Status = "ERROR";
                        }
                        else
                        {
                            traceWithTime("SMS send successfully to " + dr["To"].ToString());
                            Status = "SEND";
                        }
                    }
                    catch(Exception ex)
                    {
                        Status = "ERROR";
                        traceWithTime("Error sending sms to " + dr["To"].ToString() + ".Error : " + ex.Message);
                    }
                    finally
                    {
                        // Runs even when the send threw, so every attempted row gets a status and
                        // one more try counted. This counter is what eventually drops a row out of
                        // the Load query.
                        FunctionClassObj.ExecuteCommand("UPDATE TMS_Conversation_Master SET SMS_Status = '" + Status + "',No_Of_Try = No_Of_Try + 1 WHERE Conversation_Id = " + dr["Conversation_Id"].ToString());
                    }

                    updateProgressBar((int)mainstepValue);
                }
            }
            catch (Exception ex)
            {
                traceWithTime("Error in sending SMS : " + ex.Message);
            }

            // The sum of the steps plus this difference is exactly 100, which is the bar's default
            // maximum.
            updateProgressBar((int)mainstepDifference);
            Thread.Sleep(1000);
            isSending = false;
            // By this point isSending is false, so FormClosing lets this close go through.
            closeThisForm();
        }

        public void EMailBox_Trace(string TraceText)
        {
        }

        /// <summary>
        /// Shows the message on the label and appends it, with a time prefix, to a daily file named
        /// OutboxSMS plus the day-month-year digits. Any failure here shows a message box and exits
        /// the whole application.
        /// </summary>
        public void traceWithTime(string message)
        {
            try
            {
                traceMessageText = DateTime.Now.ToString("hh:mm:ss ") + message;
                traceMessage(message);

                if (enableTracingToFile) File.AppendAllText(sTracingFolder + "\\OutboxSMS" + DateTime.Now.ToString("ddMMyyyy") + ".txt", traceMessageText + Environment.NewLine);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Application Error:" + ex.Message);
                Application.Exit();
            }
        }

        public delegate void traceMessagedelegate(string strMessage);
        private void traceMessage(string strMessage)
        {
            if (lblStatus.InvokeRequired)
            {
                object[] args = { strMessage };
                // Invoke is synchronous: the worker waits while the call runs again on the UI
                // thread, where InvokeRequired is false.
                lblStatus.Invoke(new traceMessagedelegate(traceMessage), args);
            }
            else
            {
                lblStatus.Text = strMessage;
            }
        }

        public delegate void updateProgressBardelegate(int value);
        private void updateProgressBar(int value)
        {
            if (progressBar1.InvokeRequired)
            {
                object[] args = { value };
                progressBar1.Invoke(new updateProgressBardelegate(updateProgressBar), args);
            }
            else
            {
                // Adds to the current value rather than setting it, so each call advances the bar
                // by the amount passed in.
                progressBar1.Value = progressBar1.Value + value;
            }
        }

        public delegate void closeFormdelegate();
        private void closeThisForm()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new closeFormdelegate(closeThisForm));
            }
            else
            {
                this.Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Refusing the close here keeps the form open until the worker calls closeThisForm. The
        /// next close then clears Program.isSendingSMS.
        /// </summary>
        private void SendSMS_FormClosing(object sender, FormClosingEventArgs e)
        {
            // While SMS are being sent, sending stops after the current one and then closes this form.
            if (isSending)
            {
                stopSending = true;
                e.Cancel = true;
                return;
            }

            Program.isSendingSMS = false;
            traceWithTime("Sending SMS Closed");
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Goes through FormClosing, so during sending this only stops the loop.
            this.Close();
        }
    }
}
