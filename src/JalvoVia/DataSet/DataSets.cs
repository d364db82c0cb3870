/*
 * Builds typed DataSets for the reports, each with its tables and columns defined in its
 * constructor. Each constructor sets DataSetName, then calls ReportTables.Add once per table and
 * keeps the returned DataTable in a readonly field, so callers reach a table without a string
 * lookup. The helper reads one "Name" or "Name:Type" spec per column and makes the column a string
 * when no type is given. XLiteLog and FileReports only set a name and start with no tables.
 */
using System;
using System.Data;

namespace JalvoVia.DataSet
{
    /// <summary>
    /// Typed DataSets the reports are filled from. Each table holds the columns that its report
    /// procedures and queries return, so SendReport's Merge keeps them.
    /// </summary>
    public class DateWise : System.Data.DataSet
    {
        /// <summary>
        /// Set once in the constructor; the same object is also in Tables under "AMS_Log".
        /// </summary>
        public readonly DataTable AMS_Log;

        public DateWise()
        {
            DataSetName = "DateWise";
            // Log_Date becomes a DateTime column and Duration an Int32 column; the other five
            // columns are strings.
            AMS_Log = ReportTables.Add(this, "AMS_Log", "Log_Date:DateTime", "Extention_No", "Agent_Name", "Campaign_Name", "State", "BREAK_NAME", "Duration:Int32");
        }
    }

    public class CDRReport : System.Data.DataSet
    {
        /// <summary>
        /// All six are added to this DataSet in the constructor below, each under its own name.
        /// </summary>
        public readonly DataTable CDR_Performance, CDR_Performance1, CDR, CDRSummary, CallEndAt, ACDPerFormance;

        public CDRReport()
        {
            DataSetName = "CDRReport";
            CDR_Performance = ReportTables.Add(this, "CDR_Performance", "Queue_Name", "Call_Period", "Call_Offered:Int32", "Call_Ansd:Int32", "Call_Abnd:Int32", "Total_Talk_Time:Int32", "Avg_Talk_Time:Int32", "Avg_Answer_Speed:Int32");
            CDR_Performance1 = ReportTables.Add(this, "CDR_Performance1", "Call_Date", "Call_Offered:Int32", "Call_Ansd:Int32", "Call_Abnd:Int32", "Total_Talk_Time:Int32", "Avg_Talk_Time:Int32");
            CDR = ReportTables.Add(this, "CDR", "Call_Date:DateTime", "Phone_no", "Called_No", "did_no", "out_in", "Agent_Name", "Duration:Int32", "Count_No:Int32");
            CDRSummary = ReportTables.Add(this, "CDRSummary", "Name", "Total_Calls:Int32", "Incoming_Calls:Int32", "Outgoing_Calls:Int32", "Total_Duration:Int32");
            CallEndAt = ReportTables.Add(this, "CallEndAt", "Call_End_At", "Count_No:Int32");
            ACDPerFormance = ReportTables.Add(this, "ACDPerFormance", "Call_Date", "Queue_Name", "Call_Offered:Int32", "Call_Ansd:Int32", "Call_Abnd:Int32");
        }
    }

    public class AgentSummary : System.Data.DataSet
    {
        public readonly DataTable AMSReport;

        public AgentSummary()
        {
            DataSetName = "AgentSummary";
            // Thirty columns: Agent_Name, Campaign_Name and Log_Period are strings and the other
            // twenty-seven are Int32.
            AMSReport = ReportTables.Add(this, "AMSReport", "Agent_Name", "Campaign_Name", "Log_Period",
                "Call_Offered:Int32", "Call_Ansd:Int32", "Call_Abnd:Int32", "Outgoing_Call:Int32", "CallConnected_Outgoing:Int32",
                "Total_Ring:Int32", "Total_Hold:Int32", "Total_Break:Int32", "Total_EMail:Int32", "Incoming_Talk_Time:Int32",
                "Outgoing_Talk_Time:Int32", "Email_Time:Int32", "Total_Talk_Time:Int32", "Total_Ring_Time:Int32", "Abandon_Time:Int32",
                "Idle_Time:Int32", "Break_Time:Int32", "Busy:Int32", "Hold_Time:Int32", "Total_Time:Int32", "Login_Hrs:Int32",
                "Total_Break1:Int32", "Total_Break2:Int32", "Break_Time1:Int32", "Break_Time2:Int32", "Login_Count:Int32", "Logout_Count:Int32");
        }
    }

    public class XLiteLog : System.Data.DataSet
    {
        /// <summary>
        /// Only the name is set, so this DataSet starts with no tables and no columns.
        /// </summary>
        public XLiteLog()
        {
            DataSetName = "XLiteLog";
        }
    }

    public class FileReports : System.Data.DataSet
    {
        /// <summary>
        /// Like XLiteLog, only the name is set and no table is defined here.
        /// </summary>
        public FileReports()
        {
            DataSetName = "FileReports";
        }
    }

    static class ReportTables
    {
        // Adds a table whose columns are given as "Name" (a string) or "Name:Type" (a System type).
        public static DataTable Add(System.Data.DataSet dataSet, string tableName, params string[] columns)
        {
            // Creates the table and registers it in one step. A second table with the same name in
            // one DataSet throws DuplicateNameException.
            DataTable table = dataSet.Tables.Add(tableName);
            foreach (string column in columns)
            {
                // For example, "Duration:Int32" splits into "Duration" and "Int32", while a bare
                // "State" stays one part. Any text after a second colon is ignored.
                string[] parts = column.Split(':');
                // The type is looked up as "System." plus the suffix, so "Int32" gives
                // System.Int32. Only type names in the System namespace can be used here.
                table.Columns.Add(parts[0], parts.Length > 1 ? Type.GetType("System." + parts[1]) : typeof(string));
            }
            return table;
        }
    }
}
