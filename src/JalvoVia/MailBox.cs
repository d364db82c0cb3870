/*
 * Shows a read-only monitor of pending messaging work in four tabbed grids: unassigned inbox
 * tickets, e-mail and SMS conversations still waiting to send, and scheduled reports due today.
 * MailBox_Load fills every grid once when the form opens. After that, timer1_Tick fires every 6000
 * ms, because the timer is enabled in InitializeComponent, and reruns the same four queries
 * through FunctionClassObj.GetData, rebinding each grid to a fresh DataTable. The SQL text is
 * repeated in both handlers, so a query changed in only one place would make its grid show
 * different columns after the first tick.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace JalvoVia 
{
    /// <summary>
    /// Summary description for MailBox.
    /// </summary>
    public class MailBox : System.Windows.Forms.Form
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.DataGridView gvOutbox;
        private System.Windows.Forms.DataGridView gvInbox;
        /// <summary>
        /// Owns timer1, which is created with this container, so disposing the container in Dispose
        /// also stops and releases the timer.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Timer timer1;
		private System.Windows.Forms.TabPage tabPage3;
		private System.Windows.Forms.DataGridView gvReports;
        private TabPage tabPage4;
        private DataGridView gvOutboxSMS;

        /// <summary>
        /// Each DataTable starts empty and is replaced, not refilled, on every refresh; its grid is
        /// pointed at the new table each time.
        /// </summary>
        private DataTable dtMailOutbox = new DataTable();
        private DataTable dtSMSOutbox = new DataTable();

        private DataTable dtMailInbox = new DataTable();

		private DataTable dtReportInbox = new DataTable();

        /// <summary>
        /// Query helper shared by both handlers; every grid gets its rows from its GetData calls.
        /// </summary>
        private FunctionClass FunctionClassObj = new FunctionClass();

        public MailBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.gvInbox = new System.Windows.Forms.DataGridView();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.gvOutbox = new System.Windows.Forms.DataGridView();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.gvReports = new System.Windows.Forms.DataGridView();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.gvOutboxSMS = new System.Windows.Forms.DataGridView();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gvInbox)).BeginInit();
			this.tabPage2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gvOutbox)).BeginInit();
			this.tabPage3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gvReports)).BeginInit();
            this.tabPage4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gvOutboxSMS)).BeginInit();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Controls.Add(this.tabPage4);
			this.tabControl1.Controls.Add(this.tabPage3);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Location = new System.Drawing.Point(0, 0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(673, 382);
			this.tabControl1.TabIndex = 2;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.gvInbox);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(665, 356);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "Inbox";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// gvInbox
			// 
			this.gvInbox.AllowUserToAddRows = false;
			this.gvInbox.AllowUserToDeleteRows = false;
			this.gvInbox.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.gvInbox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gvInbox.Location = new System.Drawing.Point(3, 3);
			this.gvInbox.Name = "gvInbox";
			this.gvInbox.ReadOnly = true;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.gvInbox.RowHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.gvInbox.RowHeadersVisible = false;
			this.gvInbox.Size = new System.Drawing.Size(659, 350);
			this.gvInbox.TabIndex = 1;
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.gvOutbox);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(665, 356);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Outbox";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// gvOutbox
			// 
			this.gvOutbox.AllowUserToAddRows = false;
			this.gvOutbox.AllowUserToDeleteRows = false;
			this.gvOutbox.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.gvOutbox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gvOutbox.Location = new System.Drawing.Point(3, 3);
			this.gvOutbox.Name = "gvOutbox";
			this.gvOutbox.ReadOnly = true;
			this.gvOutbox.RowHeadersVisible = false;
			this.gvOutbox.Size = new System.Drawing.Size(659, 350);
			this.gvOutbox.TabIndex = 0;
			// 
			// tabPage3
			// 
			this.tabPage3.Controls.Add(this.gvReports);
			this.tabPage3.Location = new System.Drawing.Point(4, 22);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage3.Size = new System.Drawing.Size(665, 356);
			this.tabPage3.TabIndex = 2;
			this.tabPage3.Text = "Scheduled Reports";
			this.tabPage3.UseVisualStyleBackColor = true;
			// 
			// gvReports
			// 
			this.gvReports.AllowUserToAddRows = false;
			this.gvReports.AllowUserToDeleteRows = false;
			this.gvReports.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.gvReports.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gvReports.Location = new System.Drawing.Point(3, 3);
			this.gvReports.Name = "gvReports";
			this.gvReports.ReadOnly = true;
			this.gvReports.RowHeadersVisible = false;
			this.gvReports.Size = new System.Drawing.Size(659, 350);
			this.gvReports.TabIndex = 1;
			// 
			// timer1
			// 
			this.timer1.Enabled = true;
			this.timer1.Interval = 6000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.gvOutboxSMS);
            this.tabPage4.Location = new System.Drawing.Point(4, 22);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage4.Size = new System.Drawing.Size(665, 356);
            this.tabPage4.TabIndex = 3;
            this.tabPage4.Text = "SMS Outbox";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // gvOutboxSMS
            // 
            this.gvOutboxSMS.AllowUserToAddRows = false;
            this.gvOutboxSMS.AllowUserToDeleteRows = false;
            this.gvOutboxSMS.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gvOutboxSMS.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gvOutboxSMS.Location = new System.Drawing.Point(3, 3);
            this.gvOutboxSMS.Name = "gvOutboxSMS";
            this.gvOutboxSMS.ReadOnly = true;
            this.gvOutboxSMS.RowHeadersVisible = false;
            this.gvOutboxSMS.Size = new System.Drawing.Size(659, 350);
            this.gvOutboxSMS.TabIndex = 1;
            // 
			// MailBox
			// 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(673, 382);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "MailBox";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Email Inbox/Outbox";
            this.Load += new System.EventHandler(this.MailBox_Load);
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gvInbox)).EndInit();
			this.tabPage2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gvOutbox)).EndInit();
			this.tabPage3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gvReports)).EndInit();
            this.tabPage4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gvOutboxSMS)).EndInit();
			this.ResumeLayout(false);
        }
        #endregion

        private void MailBox_Load(object sender, System.EventArgs e)
        {
            // Lists e-mail rows with status NEW, or ERROR with at most 10 tries, so a row reaching
            // No_Of_Try 11 drops out of the list. Waiting(Minute) counts minutes since
            // Conversation_Date, and SrNo numbers rows by queue name, then date.
            dtMailOutbox = FunctionClassObj.GetData("SELECT ROW_NUMBER() OVER (ORDER BY Queue_Name,Conversation_Date) SrNo,Queue_Name Outbox,Conversation_Date [Date],Conversation_Type [Type],[From],[To],[Subject],[Email_Status],No_Of_Try,DATEDIFF(MI,Conversation_Date,GETDATE()) [Waiting(Minute)] FROM TMS_Conversation_Master JOIN TMS_Queue_Master ON TMS_Conversation_Master.Queue_Id = TMS_Queue_Master.Queue_Id WHERE Email_Status = 'NEW' OR (Email_Status = 'ERROR' AND No_Of_Try <= 10)");
            gvOutbox.DataSource = dtMailOutbox;

            // Lists only tickets with no Assigned_On; style 103 turns Start_Date into dd/mm/yyyy
            // text, so the grid holds this column as a string rather than a date.
            dtMailInbox = FunctionClassObj.GetData("SELECT ROW_NUMBER() OVER (ORDER BY Start_Date) SrNo,CONVERT(Varchar,Start_Date,103) [Date],TMS_Queue_Master.Queue_Name Inbox_Name,[From],[Subject],DATEDIFF(MI,Start_Date,GETDATE()) Waiting FROM TMS_Ticket_Master JOIN TMS_Queue_Master ON TMS_Queue_Master.Queue_Id = TMS_Ticket_Master.Queue_Id WHERE Assigned_On IS NULL");
            gvInbox.DataSource = dtMailInbox;

            // Uses the same filter as the e-mail outbox but on SMS_Status, so one conversation can
            // appear in both outbox tabs until each channel is done.
            dtSMSOutbox = FunctionClassObj.GetData("SELECT ROW_NUMBER() OVER (ORDER BY Queue_Name,Conversation_Date) SrNo,Queue_Name Outbox,Conversation_Date [Date],Conversation_Type [Type],[From],[To],[Subject],[SMS_Status],No_Of_Try,DATEDIFF(MI,Conversation_Date,GETDATE()) [Waiting(Minute)] FROM TMS_Conversation_Master JOIN TMS_Queue_Master ON TMS_Conversation_Master.Queue_Id = TMS_Queue_Master.Queue_Id WHERE SMS_Status = 'NEW' OR (SMS_Status = 'ERROR' AND No_Of_Try <= 10)");
            gvOutboxSMS.DataSource = dtSMSOutbox;

			// Lists reports due today: every Daily one, Weekly ones whose Report_Schedule_On
			// equals today's weekday name, and Monthly ones whose value equals the day number as
			// text, so the 5th must be stored as '5'. The LEFT JOIN matches only status rows
			// e-mailed today, leaving Email_Status and Email_Time empty for unsent reports.
			// Weekly, Monday, '09:30' reads 'Weekly On Monday At 09:30', and a Daily row set to
			// '--Select--' reads 'Daily  At 09:30'. Rows sort by 9*60+30 = 570, built from the
			// first and last two characters of Report_Schedule_At.
			dtReportInbox = FunctionClassObj.GetData("SELECT Report_Schedule +  Replace(' On ' + Report_Schedule_On,'On --Select--','') + ' At ' + Report_Schedule_At ReportSchedule,Report_Type ReportType, Scheduled_Report_Name ReportName,Report_EMail_To EMailTo,Scheduled_Report_Email_Status.Email_Status,Email_Time FROM Scheduled_Report  LEFT JOIN Scheduled_Report_Email_Status ON Scheduled_Report_Email_Status.Scheduled_Report_Id = Scheduled_Report.Scheduled_Report_Id  AND CONVERT(Date,Scheduled_Report_Email_Status.Email_Time) = CONVERT(Date,GETDATE())  WHERE (Report_Schedule = 'Daily'  OR (Report_Schedule = 'Weekly' AND Report_Schedule_On = DATENAME(WEEKDAY,GETDATE())) OR (Report_Schedule = 'Monthly' AND Report_Schedule_On = Convert(Varchar,Datepart(d,GETDATE())))) ORDER BY ((CONVERT(int,LEFT(Report_Schedule_At,2)) * 60) + CONVERT(int,RIGHT(Report_Schedule_At,2)))");
			gvReports.DataSource = dtReportInbox;
        }

        /// <summary>
        /// Runs on the UI thread every 6 seconds, and the four queries complete one after another
        /// before the form handles further input.
        /// </summary>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            // Runs the same query and binding as MailBox_Load; keep the two copies identical.
            dtMailOutbox = FunctionClassObj.GetData("SELECT ROW_NUMBER() OVER (ORDER BY Queue_Name,Conversation_Date) SrNo,Queue_Name Outbox,Conversation_Date [Date],Conversation_Type [Type],[From],[To],[Subject],[Email_Status],No_Of_Try,DATEDIFF(MI,Conversation_Date,GETDATE()) [Waiting(Minute)] FROM TMS_Conversation_Master JOIN TMS_Queue_Master ON TMS_Conversation_Master.Queue_Id = TMS_Queue_Master.Queue_Id WHERE Email_Status = 'NEW' OR (Email_Status = 'ERROR' AND No_Of_Try <= 10)");
            gvOutbox.DataSource = dtMailOutbox;

            dtMailInbox = FunctionClassObj.GetData("SELECT ROW_NUMBER() OVER (ORDER BY Start_Date) SrNo,CONVERT(Varchar,Start_Date,103) [Date],TMS_Queue_Master.Queue_Name Inbox_Name,[From],[Subject],DATEDIFF(MI,Start_Date,GETDATE()) Waiting FROM TMS_Ticket_Master JOIN TMS_Queue_Master ON TMS_Queue_Master.Queue_Id = TMS_Ticket_Master.Queue_Id WHERE Assigned_On IS NULL");
            gvInbox.DataSource = dtMailInbox;

            dtSMSOutbox = FunctionClassObj.GetData("SELECT ROW_NUMBER() OVER (ORDER BY Queue_Name,Conversation_Date) SrNo,Queue_Name Outbox,Conversation_Date [Date],Conversation_Type [Type],[From],[To],[Subject],[SMS_Status],No_Of_Try,DATEDIFF(MI,Conversation_Date,GETDATE()) [Waiting(Minute)] FROM TMS_Conversation_Master JOIN TMS_Queue_Master ON TMS_Conversation_Master.Queue_Id = TMS_Queue_Master.Queue_Id WHERE SMS_Status = 'NEW' OR (SMS_Status = 'ERROR' AND No_Of_Try <= 10)");
            gvOutboxSMS.DataSource = dtSMSOutbox;

            dtReportInbox = FunctionClassObj.GetData("SELECT Report_Schedule +  Replace(' On ' + Report_Schedule_On,'On --Select--','') + ' At ' + Report_Schedule_At ReportSchedule,Report_Type ReportType, Scheduled_Report_Name ReportName,Report_EMail_To EMailTo,Scheduled_Report_Email_Status.Email_Status,Email_Time FROM Scheduled_Report  LEFT JOIN Scheduled_Report_Email_Status ON Scheduled_Report_Email_Status.Scheduled_Report_Id = Scheduled_Report.Scheduled_Report_Id  AND CONVERT(Date,Scheduled_Report_Email_Status.Email_Time) = CONVERT(Date,GETDATE())  WHERE (Report_Schedule = 'Daily'  OR (Report_Schedule = 'Weekly' AND Report_Schedule_On = DATENAME(WEEKDAY,GETDATE())) OR (Report_Schedule = 'Monthly' AND Report_Schedule_On = Convert(Varchar,Datepart(d,GETDATE())))) ORDER BY ((CONVERT(int,LEFT(Report_Schedule_At,2)) * 60) + CONVERT(int,RIGHT(Report_Schedule_At,2)))");
            gvReports.DataSource = dtReportInbox;
        }
    }
}
