-- The tables and procedures the back end's jobs use.

-- Tickets, their conversations and the queue mailboxes (ReceiveEmail, SendSMS, MailBox, TicketAutoEscalation)
CREATE TABLE TMS_Email_Accounts (
    Account_Id INT IDENTITY(1,1) PRIMARY KEY,
    Display_Name NVARCHAR(100),
    Email_Id NVARCHAR(200),
    User_Name NVARCHAR(200),
    Email_Password NVARCHAR(200),
    POP3_Server NVARCHAR(200),
    POP3_Port INT,
    POP3_isSSl BIT DEFAULT 0,
    SMTP_Server NVARCHAR(200),
    SMTP_Port INT,
    SMTP_isSSL BIT DEFAULT 0,
    isActive BIT DEFAULT 1
)
GO
CREATE TABLE TMS_Template_Master (
    Template_Id INT IDENTITY(1,1) PRIMARY KEY,
    Template_Name NVARCHAR(100),
    Email_Subject NVARCHAR(500),
    Template_Body NVARCHAR(MAX)
)
GO
CREATE TABLE TMS_Queue_Master (
    Queue_Id INT IDENTITY(1,1) PRIMARY KEY,
    Queue_Name NVARCHAR(100),
    Default_Account_Id INT,
    Auto_Reply_Email INT,
    Auto_Email_To NVARCHAR(500),
    isActive BIT DEFAULT 1
)
GO
CREATE TABLE TMS_Queue_EmailAccount (
    Queue_Id INT,
    Account_Id INT
)
GO
CREATE TABLE TMS_Status_Master (
    Status_Id INT IDENTITY(1,1) PRIMARY KEY,
    Status_Name NVARCHAR(100),
    Status_Type NVARCHAR(50),
    Order_No INT,
    isActive BIT DEFAULT 1
)
GO
CREATE TABLE TMS_Ticket_Master (
    Ticket_Id INT IDENTITY(1,1) PRIMARY KEY,
    Ticket_Prefix NVARCHAR(20),
    Ticket_Suffix NVARCHAR(20),
    Customer_Id INT,
    Process_Id INT,
    Subject NVARCHAR(MAX),
    Body_Text NVARCHAR(MAX),
    Start_Date DATETIME,
    [From] NVARCHAR(MAX),
    [To] NVARCHAR(MAX),
    Start_Mode NVARCHAR(50),
    Status_Id INT,
    Queue_Id INT,
    Priority_Id INT,
    Login_Id INT,
    Last_Updated_By INT,
    Last_Updated_On DATETIME,
    isChecked BIT DEFAULT 0,
    Checked_By INT,
    Checked_On DATETIME,
    isAssigned BIT DEFAULT 0,
    Assigned_To INT,
    Assigned_By INT,
    Assigned_On DATETIME,
    Email_Size INT,
    isClosed BIT DEFAULT 0
)
GO
CREATE TABLE TMS_Ticket_Log (
    Log_Id INT IDENTITY(1,1) PRIMARY KEY,
    Log_Date DATETIME,
    Ticket_Id INT,
    Login_Id INT,
    Log_Action NVARCHAR(100),
    Action_Detail NVARCHAR(MAX)
)
GO
CREATE TABLE TMS_Conversation_Master (
    Conversation_Id INT IDENTITY(1,1) PRIMARY KEY,
    Conversation_Date DATETIME,
    Conversation_Type NVARCHAR(50),
    Ticket_Id INT,
    Account_Id INT,
    Email_UId NVARCHAR(200),
    Email_Message_Id NVARCHAR(500),
    [From] NVARCHAR(MAX),
    [To] NVARCHAR(MAX),
    Bcc NVARCHAR(MAX),
    Cc NVARCHAR(MAX),
    Subject NVARCHAR(MAX),
    Conversation NVARCHAR(MAX),
    Email_RawContent NVARCHAR(MAX),
    Status_Id INT,
    Queue_Id INT,
    Priority_Id INT,
    Login_Id INT,
    Email_Status NVARCHAR(20),
    SMS_Status NVARCHAR(20),
    No_Of_Try INT DEFAULT 0,
    Email_Size INT
)
GO
CREATE TABLE TMS_Conversation_Attachements (
    Attachement_Id INT IDENTITY(1,1) PRIMARY KEY,
    Conversation_Id INT,
    Attachement_Name NVARCHAR(500),
    Content_Type NVARCHAR(200),
    Attachement_FilePath NVARCHAR(MAX)
)
GO
CREATE TABLE TMS_Queue_Escalation_Matrix (
    Escalation_Matrix_Id INT IDENTITY(1,1) PRIMARY KEY,
    Queue_Id INT,
    Escalation_Days INT DEFAULT 0,
    Escalation_Hrs INT DEFAULT 0,
    Escalation_Mins INT DEFAULT 0,
    EMail_Ids NVARCHAR(500)
)
GO
CREATE TABLE TMS_Ticket_Escalation_Matrix (
    Ticket_Escalation_Id INT IDENTITY(1,1) PRIMARY KEY,
    Ticket_Id INT,
    Escalation_Matrix_Id INT,
    Escalation_Date DATETIME
)
GO

-- Scheduled reports (SendReport, MailBox)
CREATE TABLE Company_Setup (
    Company_Name NVARCHAR(200),
    Company_EMailId NVARCHAR(200),
    EMail_Password NVARCHAR(200),
    EMail_Server NVARCHAR(200),
    SMTP_Port INT,
    Enable_Ssl BIT DEFAULT 0
)
GO
CREATE TABLE Scheduled_Report (
    Scheduled_Report_Id INT IDENTITY(1,1) PRIMARY KEY,
    Scheduled_Report_Name NVARCHAR(200),
    Report_Type NVARCHAR(100),
    Report_Schedule NVARCHAR(20),
    Report_Schedule_On NVARCHAR(20),
    Report_Schedule_At NVARCHAR(5),
    Report_Email_To NVARCHAR(500),
    Report_Email_Cc NVARCHAR(500),
    Report_Email_Subject NVARCHAR(500),
    Report_EMail_Content NVARCHAR(MAX),
    Report_SQL_Query NVARCHAR(MAX),
    Report_SQL_Condition NVARCHAR(MAX),
    Report_SQL_Query2 NVARCHAR(MAX),
    Report_SQL_Condition2 NVARCHAR(MAX),
    Last_Email_Time DATETIME
)
GO
CREATE TABLE Scheduled_Report_Email_Status (
    Email_Status_Id INT IDENTITY(1,1) PRIMARY KEY,
    Scheduled_Report_Id INT,
    Email_Time DATETIME,
    Email_Status NVARCHAR(20)
)
GO
CREATE TABLE Scheduled_Report_Parameters (
    Parameter_Id INT IDENTITY(1,1) PRIMARY KEY,
    Scheduled_Report_Id INT,
    Parameter NVARCHAR(100),
    Operator NVARCHAR(20),
    Value NVARCHAR(100),
    Report_Days INT
)
GO

-- Processes, agents and their email tickets (EmailClient2)
CREATE TABLE Process (
    Pid INT IDENTITY(1,1) PRIMARY KEY,
    Process_Name NVARCHAR(100),
    Process_Status BIT DEFAULT 1,
    Auto_Assign_Email BIT DEFAULT 0
)
GO
CREATE TABLE Email_Template (
    Email_Template_Id INT IDENTITY(1,1) PRIMARY KEY,
    Email_Content NVARCHAR(MAX)
)
GO
CREATE TABLE Email_Accounts (
    Account_Id INT IDENTITY(1,1) PRIMARY KEY,
    Display_Name NVARCHAR(100),
    Process_Id INT,
    Email_Id NVARCHAR(200),
    User_Name NVARCHAR(200),
    Password NVARCHAR(200),
    POP3_Server NVARCHAR(200),
    POP3_Port INT,
    POP3_isSSl BIT DEFAULT 0,
    SMTP_Server NVARCHAR(200),
    SMTP_Port INT,
    SMTP_isSSL BIT DEFAULT 0,
    Auto_Response_Email INT,
    isAutoResponse BIT DEFAULT 0
)
GO
CREATE TABLE Campaign_Master (
    Campaign_Id INT IDENTITY(1,1) PRIMARY KEY,
    Campaign_Name NVARCHAR(100),
    Process_Id INT,
    Type NVARCHAR(20),
    Dial_Mode NVARCHAR(20)
)
GO
CREATE TABLE Admin_Agent_Master (
    Agent_Id INT IDENTITY(1,1) PRIMARY KEY,
    Agent_Name NVARCHAR(100),
    Answer_Email BIT DEFAULT 0
)
GO
CREATE TABLE Admin_Extention_Master (
    Extention_No NVARCHAR(20) PRIMARY KEY,
    Agent_Name NVARCHAR(100),
    Campaign_Id INT,
    CRM_State NVARCHAR(50),
    State_Time DATETIME,
    Last_Time DATETIME,
    Ticket_Id INT
)
GO
CREATE TABLE Ticket_Master (
    Ticket_Id INT IDENTITY(1,1) PRIMARY KEY,
    Process_Id INT,
    Subject NVARCHAR(MAX),
    Body_Text NVARCHAR(MAX),
    Reply_To NVARCHAR(500),
    Start_Date DATETIME,
    Start_By NVARCHAR(100),
    Status NVARCHAR(50),
    Priority NVARCHAR(50),
    Department NVARCHAR(50),
    Agent_Name NVARCHAR(100),
    Last_Updated_On DATETIME,
    isChecked BIT DEFAULT 0,
    Checked_By NVARCHAR(100),
    Checked_On DATETIME,
    isAssigned BIT DEFAULT 0,
    Assigned_To NVARCHAR(100),
    Assigned_By NVARCHAR(100),
    Assigned_On DATETIME
)
GO
CREATE TABLE Message_Master (
    Message_Id INT IDENTITY(1,1) PRIMARY KEY,
    Message_Date DATETIME,
    Ticket_Id INT,
    Account_Id INT,
    Account_Name NVARCHAR(100),
    Email_UId NVARCHAR(200),
    Email_Message_Id NVARCHAR(500),
    [From] NVARCHAR(MAX),
    [To] NVARCHAR(MAX),
    Bcc NVARCHAR(MAX),
    Cc NVARCHAR(MAX),
    Subject NVARCHAR(MAX),
    Content NVARCHAR(MAX),
    RawContent NVARCHAR(MAX),
    Status NVARCHAR(50),
    Priority NVARCHAR(50),
    Department NVARCHAR(50),
    Agent_Name NVARCHAR(100),
    Type NVARCHAR(50),
    Email_Status NVARCHAR(20),
    No_Of_Try INT DEFAULT 0
)
GO

-- Records the agent's new CRM state for the extension, so that the agent is no longer idle (EmailClient2).
CREATE PROCEDURE UpdateCRMState @CRM_State NVARCHAR(50), @Extention_No NVARCHAR(20), @Phone_No NVARCHAR(50), @Call_Id NVARCHAR(50), @Agent_Name NVARCHAR(100), @Process_Id NVARCHAR(20), @Campaign_Name NVARCHAR(100), @Remarks NVARCHAR(500), @Call_Type INT
AS
BEGIN
    UPDATE Admin_Extention_Master SET CRM_State = @CRM_State, State_Time = GETDATE() WHERE Extention_No = @Extention_No
END
GO

-- Call records and the agents' state log the scheduled reports are computed from (SendReport).
-- CDR: out_in is 'ACD' for a queue call, 'IN' or 'OUT' for a direct one; Phone_no is the agent's
-- extension, Called_No the other party; Call_Status 'ANSWERED' or 'ABANDONED'; times in seconds.
CREATE TABLE CDR (
    CDR_Id INT IDENTITY(1,1) PRIMARY KEY,
    Call_Date DATETIME,
    Phone_no NVARCHAR(20),
    Called_No NVARCHAR(50),
    did_no NVARCHAR(20),
    out_in NVARCHAR(10),
    Queue_Name NVARCHAR(100),
    Agent_Name NVARCHAR(100),
    Call_Status NVARCHAR(20),
    Wait_Time INT DEFAULT 0,
    Duration INT DEFAULT 0,
    Call_End_By NVARCHAR(20)
)
GO
CREATE TABLE DID_Master (
    DID_No NVARCHAR(20) PRIMARY KEY,
    DID_Name NVARCHAR(100)
)
GO
-- AMS_Log: one row a state an agent was in, for Duration seconds. States: LOGIN, LOGOUT, IDLE,
-- RING, TALK, ABANDON, OUTGOING, OUTTALK (a connected outgoing call), HOLD, BREAK (with
-- BREAK_NAME, Tea or Lunch), EMAIL, BUSY.
CREATE TABLE AMS_Log (
    Log_Id INT IDENTITY(1,1) PRIMARY KEY,
    Log_Date DATETIME,
    Extention_No NVARCHAR(20),
    Agent_Name NVARCHAR(100),
    Campaign_Name NVARCHAR(100),
    State NVARCHAR(20),
    BREAK_NAME NVARCHAR(50),
    Duration INT DEFAULT 0
)
GO

-- Queue calls by queue and date (CDR_Performance).
CREATE PROCEDURE getACDReport @SqlCondition NVARCHAR(MAX)
AS
BEGIN
    EXEC('SELECT Queue_Name, CONVERT(VARCHAR, Call_Date, 103) Call_Period, COUNT(*) Call_Offered, SUM(CASE WHEN Call_Status = ''ANSWERED'' THEN 1 ELSE 0 END) Call_Ansd, SUM(CASE WHEN Call_Status = ''ABANDONED'' THEN 1 ELSE 0 END) Call_Abnd, SUM(Duration) Total_Talk_Time, ISNULL(SUM(Duration) / NULLIF(SUM(CASE WHEN Call_Status = ''ANSWERED'' THEN 1 ELSE 0 END), 0), 0) Avg_Talk_Time, ISNULL(SUM(CASE WHEN Call_Status = ''ANSWERED'' THEN Wait_Time ELSE 0 END) / NULLIF(SUM(CASE WHEN Call_Status = ''ANSWERED'' THEN 1 ELSE 0 END), 0), 0) Avg_Answer_Speed FROM CDR WHERE out_in = ''ACD'' ' + @SqlCondition + ' GROUP BY Queue_Name, CONVERT(VARCHAR, Call_Date, 103) ORDER BY Queue_Name')
END
GO
-- Queue calls by queue and hour (CDR_Performance).
CREATE PROCEDURE getACDReportHourly @SqlCondition NVARCHAR(MAX), @sDuration NVARCHAR(50)
AS
BEGIN
    EXEC('SELECT Queue_Name, RIGHT(''0'' + CONVERT(VARCHAR, DATEPART(hh, Call_Date)), 2) + '':00'' Call_Period, COUNT(*) Call_Offered, SUM(CASE WHEN Call_Status = ''ANSWERED'' THEN 1 ELSE 0 END) Call_Ansd, SUM(CASE WHEN Call_Status = ''ABANDONED'' THEN 1 ELSE 0 END) Call_Abnd, SUM(Duration) Total_Talk_Time, ISNULL(SUM(Duration) / NULLIF(SUM(CASE WHEN Call_Status = ''ANSWERED'' THEN 1 ELSE 0 END), 0), 0) Avg_Talk_Time, ISNULL(SUM(CASE WHEN Call_Status = ''ANSWERED'' THEN Wait_Time ELSE 0 END) / NULLIF(SUM(CASE WHEN Call_Status = ''ANSWERED'' THEN 1 ELSE 0 END), 0), 0) Avg_Answer_Speed FROM CDR WHERE out_in = ''ACD'' ' + @SqlCondition + ' GROUP BY Queue_Name, DATEPART(hh, Call_Date) ORDER BY Queue_Name, DATEPART(hh, Call_Date)')
END
GO
-- Queue calls by date (CDR_Performance1).
CREATE PROCEDURE getDatewisePerformanceReport @sSQlCondition NVARCHAR(MAX)
AS
BEGIN
    EXEC('SELECT CONVERT(VARCHAR, Call_Date, 103) Call_Date, COUNT(*) Call_Offered, SUM(CASE WHEN Call_Status = ''ANSWERED'' THEN 1 ELSE 0 END) Call_Ansd, SUM(CASE WHEN Call_Status = ''ABANDONED'' THEN 1 ELSE 0 END) Call_Abnd, SUM(Duration) Total_Talk_Time, ISNULL(SUM(Duration) / NULLIF(SUM(CASE WHEN Call_Status = ''ANSWERED'' THEN 1 ELSE 0 END), 0), 0) Avg_Talk_Time FROM CDR WHERE out_in = ''ACD'' ' + @sSQlCondition + ' GROUP BY CONVERT(VARCHAR, Call_Date, 103) ORDER BY CONVERT(VARCHAR, Call_Date, 103)')
END
GO
-- Queue calls by date and queue (ACDPerFormance).
CREATE PROCEDURE getACDPerformanceReportDateWise @SqlCondition1 NVARCHAR(MAX), @SqlCondition2 NVARCHAR(MAX)
AS
BEGIN
    EXEC('SELECT CONVERT(VARCHAR, Call_Date, 103) Call_Date, Queue_Name, COUNT(*) Call_Offered, SUM(CASE WHEN Call_Status = ''ANSWERED'' THEN 1 ELSE 0 END) Call_Ansd, SUM(CASE WHEN Call_Status = ''ABANDONED'' THEN 1 ELSE 0 END) Call_Abnd FROM CDR WHERE out_in = ''ACD'' ' + @SqlCondition1 + ' ' + @SqlCondition2 + ' GROUP BY CONVERT(VARCHAR, Call_Date, 103), Queue_Name ORDER BY CONVERT(VARCHAR, Call_Date, 103), Queue_Name')
END
GO
-- Every call record (CDR).
CREATE PROCEDURE getDateWiseCDR @sSQlCondition NVARCHAR(MAX)
AS
BEGIN
    EXEC('SELECT Call_Date, Phone_no, Called_No, did_no, out_in, Agent_Name, Duration FROM CDR WHERE 1 = 1 ' + @sSQlCondition + ' ORDER BY Call_Date')
END
GO
-- Calls by agent (CDRSummary).
CREATE PROCEDURE getAgentCDRSummary @sSQlCondition NVARCHAR(MAX)
AS
BEGIN
    EXEC('SELECT Agent_Name Name, COUNT(*) Total_Calls, SUM(CASE WHEN out_in = ''OUT'' THEN 0 ELSE 1 END) Incoming_Calls, SUM(CASE WHEN out_in = ''OUT'' THEN 1 ELSE 0 END) Outgoing_Calls, SUM(Duration) Total_Duration FROM CDR WHERE 1 = 1 ' + @sSQlCondition + ' GROUP BY Agent_Name ORDER BY Agent_Name')
END
GO
-- Calls by extension (CDRSummary).
CREATE PROCEDURE getExtensionCDRSummary @sSQlCondition NVARCHAR(MAX)
AS
BEGIN
    EXEC('SELECT Phone_no Name, COUNT(*) Total_Calls, SUM(CASE WHEN out_in = ''OUT'' THEN 0 ELSE 1 END) Incoming_Calls, SUM(CASE WHEN out_in = ''OUT'' THEN 1 ELSE 0 END) Outgoing_Calls, SUM(Duration) Total_Duration FROM CDR WHERE 1 = 1 ' + @sSQlCondition + ' GROUP BY Phone_no ORDER BY Phone_no')
END
GO
-- Calls by who ended them (CallEndAt).
CREATE PROCEDURE getCalledEndSummary @sSQlCondition NVARCHAR(MAX)
AS
BEGIN
    EXEC('SELECT Call_End_By Call_End_At, COUNT(*) Count_No FROM CDR WHERE 1 = 1 ' + @sSQlCondition + ' GROUP BY Call_End_By ORDER BY Call_End_By')
END
GO
-- The agent state figures of AMS_Log grouped by @GroupBy, shown as @Columns (AMSReport); the
-- AMS procedures below call it.
CREATE PROCEDURE getAMSSummary @Columns NVARCHAR(500), @GroupBy NVARCHAR(500), @SqlCondition NVARCHAR(MAX)
AS
BEGIN
    EXEC('SELECT ' + @Columns + ', SUM(CASE WHEN State = ''RING'' THEN 1 ELSE 0 END) Call_Offered, SUM(CASE WHEN State = ''TALK'' THEN 1 ELSE 0 END) Call_Ansd, SUM(CASE WHEN State = ''ABANDON'' THEN 1 ELSE 0 END) Call_Abnd, SUM(CASE WHEN State = ''OUTGOING'' THEN 1 ELSE 0 END) Outgoing_Call, SUM(CASE WHEN State = ''OUTTALK'' THEN 1 ELSE 0 END) CallConnected_Outgoing, '
        + 'SUM(CASE WHEN State = ''RING'' THEN 1 ELSE 0 END) Total_Ring, SUM(CASE WHEN State = ''HOLD'' THEN 1 ELSE 0 END) Total_Hold, SUM(CASE WHEN State = ''BREAK'' THEN 1 ELSE 0 END) Total_Break, SUM(CASE WHEN State = ''EMAIL'' THEN 1 ELSE 0 END) Total_EMail, '
        + 'SUM(CASE WHEN State = ''TALK'' THEN Duration ELSE 0 END) Incoming_Talk_Time, SUM(CASE WHEN State = ''OUTTALK'' THEN Duration ELSE 0 END) Outgoing_Talk_Time, SUM(CASE WHEN State = ''EMAIL'' THEN Duration ELSE 0 END) Email_Time, SUM(CASE WHEN State IN (''TALK'', ''OUTTALK'') THEN Duration ELSE 0 END) Total_Talk_Time, '
        + 'SUM(CASE WHEN State = ''RING'' THEN Duration ELSE 0 END) Total_Ring_Time, SUM(CASE WHEN State = ''ABANDON'' THEN Duration ELSE 0 END) Abandon_Time, SUM(CASE WHEN State = ''IDLE'' THEN Duration ELSE 0 END) Idle_Time, SUM(CASE WHEN State = ''BREAK'' THEN Duration ELSE 0 END) Break_Time, SUM(CASE WHEN State = ''BUSY'' THEN Duration ELSE 0 END) Busy, SUM(CASE WHEN State = ''HOLD'' THEN Duration ELSE 0 END) Hold_Time, '
        + 'SUM(Duration) Total_Time, SUM(CASE WHEN State <> ''LOGOUT'' THEN Duration ELSE 0 END) / 3600 Login_Hrs, SUM(CASE WHEN BREAK_NAME = ''Tea'' THEN 1 ELSE 0 END) Total_Break1, SUM(CASE WHEN BREAK_NAME = ''Lunch'' THEN 1 ELSE 0 END) Total_Break2, SUM(CASE WHEN BREAK_NAME = ''Tea'' THEN Duration ELSE 0 END) Break_Time1, SUM(CASE WHEN BREAK_NAME = ''Lunch'' THEN Duration ELSE 0 END) Break_Time2, '
        + 'SUM(CASE WHEN State = ''LOGIN'' THEN 1 ELSE 0 END) Login_Count, SUM(CASE WHEN State = ''LOGOUT'' THEN 1 ELSE 0 END) Logout_Count FROM AMS_Log WHERE 1 = 1 ' + @SqlCondition + ' GROUP BY ' + @GroupBy + ' ORDER BY ' + @GroupBy)
END
GO
CREATE PROCEDURE getAMSAgentSummary @sSQlCondition NVARCHAR(MAX)
AS
BEGIN
    EXEC getAMSSummary 'Agent_Name', 'Agent_Name', @sSQlCondition
END
GO
CREATE PROCEDURE getAMSDateWiseSummary @sSQlCondition NVARCHAR(MAX)
AS
BEGIN
    EXEC getAMSSummary 'CONVERT(VARCHAR, Log_Date, 103) Log_Period', 'CONVERT(VARCHAR, Log_Date, 103)', @sSQlCondition
END
GO
CREATE PROCEDURE getAMSAgentSummaryDateWise @sSQlCondition NVARCHAR(MAX)
AS
BEGIN
    EXEC getAMSSummary 'Agent_Name, CONVERT(VARCHAR, Log_Date, 103) Log_Period', 'Agent_Name, CONVERT(VARCHAR, Log_Date, 103)', @sSQlCondition
END
GO
CREATE PROCEDURE getAMSAgentSummaryTimeWise @sSQlCondition NVARCHAR(MAX)
AS
BEGIN
    EXEC getAMSSummary 'Agent_Name, CONVERT(VARCHAR, DATEPART(hh, Log_Date)) Log_Period', 'Agent_Name, CONVERT(VARCHAR, DATEPART(hh, Log_Date))', @sSQlCondition
END
GO
CREATE PROCEDURE getAMSCampaignSummary @sSQlCondition NVARCHAR(MAX)
AS
BEGIN
    EXEC getAMSSummary 'Campaign_Name', 'Campaign_Name', @sSQlCondition
END
GO
CREATE PROCEDURE getAMSCampaignSummaryDateWise @sSQlCondition NVARCHAR(MAX)
AS
BEGIN
    EXEC getAMSSummary 'Campaign_Name, CONVERT(VARCHAR, Log_Date, 103) Log_Period', 'Campaign_Name, CONVERT(VARCHAR, Log_Date, 103)', @sSQlCondition
END
GO
-- The agent figures of AMS_Log (@sSQlCondition1) for the agents with calls in CDR (@sSQlCondition2).
CREATE PROCEDURE getAMSAgentSummaryWithCDR @sSQlCondition1 NVARCHAR(MAX), @sSQlCondition2 NVARCHAR(MAX)
AS
BEGIN
    EXEC('EXEC getAMSSummary ''Agent_Name'', ''Agent_Name'', ''' + REPLACE(@sSQlCondition1 + ' AND Agent_Name IN (SELECT Agent_Name FROM CDR WHERE 1 = 1 ' + @sSQlCondition2 + ')', '''', '''''') + '''')
END
GO
