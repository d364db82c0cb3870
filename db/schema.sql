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
