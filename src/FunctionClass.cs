/*
 * Collects helpers for SQL Server access, schema changes, text, date and number conversion, e-mail
 * and SMS sending, logging, and a machine fingerprint. Most database methods call OpenConnection,
 * which puts a new SqlConnection built from the "ConnectionString" configuration entry into the
 * shared con field. They then run one SQL string assembled by concatenation and call
 * CloseConnection in a finally block, so two operations must not run at the same time on one
 * instance. ExecuteCommand, ExecuteScalar and ExecuteScalarString rerun a statement after SQL
 * error 1205 and wrap other failures in a new Exception that keeps the original as InnerException.
 * The existence checks, schema, log and lookup helpers build their SQL and pass it to those
 * methods or to GetData, while ExecuteReader hands its connection to the reader it returns.
 */
using System;
using System.Linq;
using System.Configuration;
using System.Data.SqlClient;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Data.Odbc;
using System.Management;
using System.Security.Cryptography;

/// <summary>
/// Instance fields con, odbcCon and command hold the database objects of the current call, while
/// the static members, including the fingerprint cache and the lock object, are shared by every
/// instance in the process.
/// </summary>
public class FunctionClass
{
    /// <summary>
    /// Static flags shared by all instances; the local variables named flag inside the executor
    /// methods and IsDate hide this field rather than set it.
    /// </summary>
    public static bool flag = false;
    public static bool mflag = false;
    /// <summary>
    /// Replaced on every OpenConnection call, so it refers to the connection of the most recent
    /// operation, and CloseConnection acts on whatever it points to at that moment.
    /// </summary>
    public SqlConnection con;
    public OdbcConnection odbcCon;
    /// <summary>
    /// Holds the command of the latest executor call; the retry loops dispose it in their finally
    /// blocks, and ExecuteReader leaves it for the returned reader to use.
    /// </summary>
    SqlCommand command;
    private static Exception _LastException; // Last error thrown
    public static string userName = "";
    // Held while a trace line is appended, so that two threads never append to one trace file at once
    public static readonly object traceFileLock = new object();

    /// <summary>
    /// The last exception that was thrown
    /// </summary>
    public static Exception LastException
    {
        get
        {
            return _LastException;
        }
        set
        {
            // Reference comparison: assigning the same exception object again leaves the field
            // untouched.
            if (value != _LastException)
            {
                _LastException = value;
            }
        }
    }
    public FunctionClass()
    {
        
    }

    #region "Connection Handler"
    /// <summary>
    /// A new connection is built on each call instead of reusing con, so every call must be paired
    /// with CloseConnection. A missing "ConnectionString" entry fails before opening and surfaces
    /// as "Application Error:", while login or network failures arrive as SqlException and become
    /// "Database Error:". Both keep the original exception as InnerException.
    /// </summary>
    public void OpenConnection()
    {
        try
        {
            con = new SqlConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ToString());
            con.Open();
        }
        catch (SqlException e)
        {
            throw new Exception("Database Error: " + e.Message, e);
        }
        catch (Exception e)
        {
            throw new Exception("Application Error: " + e.Message, e);
        }
    }

    //Close the open database connection
    public void CloseConnection()
    {
        // Closes and disposes only a connection that is not already closed; con keeps its
        // reference afterwards until the next OpenConnection replaces it.
        if (con != null)
            if (con.State != ConnectionState.Closed)
            {
                //Close the connection
                con.Close();
                con.Dispose();
            }
    }

    #endregion

    #region "Sql Execution Handler"
    //Execute DataTable method - accepts a SQL string

    public DataTable GetData(string sqlString)
    {
        // Opens first so the adapter below is bound to the new con; the finally block closes it
        // whether Fill succeeds or throws, and the filled table is returned detached from any
        // connection.
        OpenConnection();

        SqlDataAdapter adapter;
        adapter = new SqlDataAdapter(sqlString, con);
        DataTable empTable = new DataTable();
        try
        {
            adapter.Fill(empTable);
        }
        catch (SqlException e)
        {
            throw new Exception("Database Error: " + e.Number + e.Message, e);
        }
        catch (Exception e)
        {
            throw new Exception("Application Error: " + e.Message, e);
            
        }
        finally
        {
            //Close the connection
            adapter.Dispose();
            CloseConnection();
        }
        return empTable;
    }
    public DataTable GetData(string dbfPath, string sqlString)
    {
        // dbfPath becomes the SourceDB value of this ODBC connection string; the query runs
        // through ODBC rather than SqlClient, and its errors propagate unwrapped, unlike the SQL
        // Server overload.
        odbcCon = new OdbcConnection("Driver={Microsoft Visual FoxPro Driver};SourceType=DBF;SourceDB=" + dbfPath + ";Exclusive=No; Collate=Machine;NULL=NO;DELETED=NO;BACKGROUNDFETCH=NO;");

        OdbcCommand cmd = new OdbcCommand(sqlString, odbcCon);
        DataTable empTable = new DataTable();

        try
        {
            odbcCon.Open();
            // Load copies every row from the reader into the table; the using block closes the
            // reader before the finally block closes the connection.
            using (OdbcDataReader reader = cmd.ExecuteReader())
                empTable.Load(reader);
        }
        finally
        {
            odbcCon.Close();
        }

        return empTable;
    }
    public DataTable GetSchema(string tableName)
    {
        OpenConnection();

        SqlDataAdapter adapter;
        // WHERE 1 = 2 matches no rows, so Fill returns only the column structure of tableName:
        // names and types with zero rows.
        adapter = new SqlDataAdapter("SELECT * FROM " + tableName + " WHERE 1 = 2 ", con);
        DataTable empTable = new DataTable();
        try
        {
            adapter.Fill(empTable);
        }
        catch (SqlException e)
        {
            throw new Exception("Database Error: " + e.Number + e.Message, e);
        }
        catch (Exception e)
        {
            throw new Exception("Application Error: " + e.Message, e);
        }
        finally
        {
            //Close the connection
            adapter.Dispose();
            CloseConnection();
        }
        return empTable;
    }
    //Execute Query - accepts a sql Query string
    public int ExecuteCommand(string sqlString)
    {
        // Becomes true only after ExecuteNonQuery completes, which ends the loop; an exception
        // thrown from a catch block also leaves the loop.
        bool flag = false;
        int result = -1;

        Random rnd = new Random();
        while (!flag)
        {
            try
            {
                OpenConnection();
                command = new SqlCommand(sqlString, con);
                result = command.ExecuteNonQuery();
                flag = true;
            }
            catch (SqlException e)
            {
                // Only SQL error 1205 is retried: the thread sleeps a random 1000 to 4999 ms (the
                // upper bound of Next is exclusive), then the loop opens a fresh connection and
                // runs the statement again. Any other SqlException is rethrown with the failing
                // SQL text appended.
                if (e.Number == 1205)
                    System.Threading.Thread.Sleep(rnd.Next(1000, 5000));
                else
                    throw new Exception("Database Error : " + e.Message + " in " + sqlString, e);
                
            }
            catch (Exception e)
            {
                throw new Exception("Application Error : " + e.Message + " in " + sqlString, e);
            }
            finally
            {
                //Close the connection
                if (command != null)
                    command.Dispose();
                // Runs after every attempt, successful or not, so each retry starts from a newly
                // opened connection.
                CloseConnection();
            }
        }
        return result;
    }

    /// <summary>
    /// Execute a command that returns records as an integer value 
    /// </summary>
    /// <param name="sqlString">Query string</param>
    public int ExecuteScalar(string sqlString)
    {
        bool flag = false;
        int result = -1;

        Random rnd = new Random();
        while (!flag)
        {
            try
            {
                OpenConnection();
                command = new SqlCommand(sqlString, con);
                // Convert.ToInt32 turns a null result, when no row comes back, into 0, so the
                // count queries of the existence checks compare against 0 directly. A non-numeric
                // scalar throws and becomes an "Application Error:" exception.
                result = Convert.ToInt32(command.ExecuteScalar());
                flag = true;
                
            }
            catch (SqlException e)
            {
                // Same retry rule as ExecuteCommand: error 1205 sleeps and loops, and every other
                // SqlException ends the call.
                if (e.Number == 1205)
                    System.Threading.Thread.Sleep(rnd.Next(1000, 5000));
                else
                    throw new Exception("Database Error: " + e.Message + " " + sqlString, e);
            }
            catch (Exception e)
            {
                throw new Exception("Application Error: " + e.Message, e);
            }
            finally
            {
                //Close the connection
                if (command != null)
                    command.Dispose();
                CloseConnection();
            }
        }
        return result;
    }

    /*
     * Execute a command that returns records as string value 
     */
    public string ExecuteScalarString(string sqlString)
    {
        bool flag = false;
        string result = null;

        Random rnd = new Random();
        while (!flag)
        {
            try
            {
                OpenConnection();
                command = new SqlCommand(sqlString, con);
                // Convert.ToString gives an empty string both when no row comes back and when the
                // value is DBNull, so callers such as GetMasterId test for an empty or zero value
                // rather than for null.
                result = Convert.ToString(command.ExecuteScalar());
                flag = true;
            }
            catch (SqlException e)
            {
                if (e.Number == 1205)
                    System.Threading.Thread.Sleep(rnd.Next(1000, 5000));
                else
                    throw new Exception("Database Error: " + e.Message, e);
            }
            catch (Exception e)
            {
                throw new Exception("Application Error: " + e.Message, e);
            }
            finally
            {
                //Close the connection
                if (command != null)
                    command.Dispose();
                CloseConnection();
            }
        }

        return result;
    }

    //Execute a command that returns records
    public SqlDataReader ExecuteReader(string sqlString)
    {
        OpenConnection();
        
        command = new SqlCommand(sqlString, con);

        // CommandBehavior.CloseConnection ties the connection to the reader, so the caller closes
        // the connection by closing or disposing the reader. The next call on this instance
        // reassigns con and command, but the reader keeps its own connection.
        return command.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
    }

    //Escape single quotes of a value placed inside a SQL string literal
    private static string EscapeSql(string value)
    {
        // Doubles each single quote so the value stays inside its quoted literal: it's becomes
        // it''s. Null is returned unchanged and adds nothing when concatenated.
        if (value == null)
            return value;

        return value.Replace("'", "''");
    }

    //Delimit an object name so it is read as a single identifier
    private static string QuoteIdentifier(string name)
    {
        // Wraps the name in square brackets and doubles any closing bracket inside it: a]b becomes
        // [a]]b], read by the server as one name.
        return "[" + name.Replace("]", "]]") + "]";
    }
    #endregion

    #region "Utilities"
    //Convert a d/m/y date into m/d/y format
    public string DateToMDY(string dt)
    {
        // Swaps the first two slash-separated parts, reading day/month/year: "25/12/2020" becomes
        // "12/25/2020".
        string strDummy = dt;
        string[] datearr;
        string strDummy2;
        datearr = strDummy.Split('/');
        strDummy2 = dt.Replace('/', ' ');
        // A string made only of slashes and spaces, such as "" or " / / ", returns "" before the
        // parts are indexed.
        if (strDummy2.Trim() == "")
        {
            return "";
        }
        else
        {
            return datearr[1] + '/' + datearr[0] + '/' + datearr[2];
        }
    }

    public string ConvertMdy(string dmy)
    {
        // Only the exact empty string returns early; unlike DateToMDY, a string of spaces goes on
        // to be split.
        if (dmy == "")
            return dmy;

        string strDummy = dmy;
        string[] datearr;
        string MDY;
        datearr = strDummy.Split('/');
        MDY = datearr[1] + '/' + datearr[0] + '/' + datearr[2];
        return MDY;
    }

    public string DateToMDYDate(string dt)
    {
        string[] datearr;
        string strDummy;

        // Text shorter than 8 characters returns "", so "1/2/2020" (8 characters) is converted
        // while "1/2/20" is not.
        if (dt.Length < 8)
            return "";
        // A time part after the first space is dropped: "25/12/2020 10:30" is cut to "25/12/2020"
        // before the swap, giving "12/25/2020".
        if (dt.IndexOf(' ') > 0)
            dt = dt.Substring(0, dt.IndexOf(' '));

        strDummy = dt;
        datearr = strDummy.Split('/');
        strDummy = dt.Replace('/', ' ');
        return (datearr[1] + '/' + datearr[0] + '/' + datearr[2]);
    }
    public bool IsDate(string sDate)
    {
        string[] datearr;
        DateTime dateValue;
        bool flag;
        if (sDate.Trim() == "")
            return false;

        if (sDate.IndexOf(' ') > 0)
            sDate = sDate.Substring(0, sDate.IndexOf(' '));

        datearr = sDate.Split('/');
        // Exactly three slash-separated parts are required, so "12/2020" is rejected without
        // parsing.
        if (datearr.GetLength(0) != 3)
            return false;

        flag = true;
        try
        {
            // Parts are read as day, month and year and passed to DateTime, whose constructor
            // throws on impossible values: "31/02/2020" and "1/13/2020" both return false, and
            // "29/02/2024" returns true. A non-numeric part becomes 0 through StringToInt, which
            // DateTime also rejects.
            dateValue = new DateTime(StringToInt(datearr[2]), StringToInt(datearr[1]), StringToInt(datearr[0]));
        }
        catch
        {
            flag = false;
        }
        return flag;
    }
    /// <summary>
    /// The third argument is a length, not an end index: ("abcdef", 2, 3) returns "cde". A start
    /// past the last character gives "", and a length running past the end is cut to the rest:
    /// ("abcdef", 4, 5) returns "ef".
    /// </summary>
    public string SubString (string str, int nStartPos , int nEndPos )
    {
	    // Start position beyond the end of the string
	    if (nStartPos > str.Length - 1)
		    return "";
			
	    // Total length exceeds the length of the string. Returns the rest
	    if(nStartPos + nEndPos> str.Length)
		    return str.Substring(nStartPos);
	
	    return str.Substring(nStartPos, nEndPos);

    }
    #endregion

    public bool CheckTimeStamp(string tableName, int  rowId)
    {
        DataTable dt = new DataTable();
        int cnt;
        // Counts rows whose time_stamp converted to int equals rowId; Count(*) without grouping
        // yields one row, so Rows[0] below exists even when nothing matches.
        string sql = "Select Count(*) as cnt from " + tableName + " where Convert(int, time_stamp) = " + rowId.ToString() ;

        dt = GetData(sql);

        cnt = Convert.ToInt32(dt.Rows[0][0].ToString());

        if (cnt == 0)
        {
            return false;
        }
        return true;
    }
    //To check whether records exists in database 
    public bool CheckExisting(string tableName, string condition, string addFlag, int rowId)
    {
	    // condition is a raw SQL predicate such as "Code = 'A01'". In "Edit" mode the row being
	    // edited is excluded by its time_stamp, so a record does not clash with itself: rowId 42
	    // appends " and convert(int,time_stamp) <> 42". Any other addFlag value checks every row.
	    string sql;    
	    sql = "Select Count(*) as cnt from "  + tableName + " where " + condition;

	    if(addFlag == "Edit")
		    sql = sql + " and convert(int,time_stamp) <> " + rowId.ToString();

        if (ExecuteScalar(sql) > 0)
        {
		    return true;
	    }
	    return false;

    }
    //Wrapper function for SQL connection provided
    public bool CheckExisting(SqlConnection sqlCon, string tableName, string condition, string addFlag, int rowId)
    {
        // Builds the same count query as the overload above and sends it through ExecuteScalar, so
        // it follows the same Edit rule and returns true for any count above zero.
        string sql;
        sql = "Select Count(*) as cnt from " + tableName + " where " + condition;

        if (addFlag == "Edit")
            sql = sql + " and convert(int,time_stamp) <> " + rowId.ToString();

        if (ExecuteScalar(sql) > 0)
        {
            return true;
        }
        return false;
    }

    //To Check whether a string can be converted to decimal
    public bool IsDecimal(string Value)
    {
        decimal result;

        // decimal.TryParse uses the current culture, so the accepted decimal and group separators
        // follow the machine's regional settings; null or "" returns false.
        if (decimal.TryParse(Value, out result))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    //To check whether a string format is valid phone no format
    public bool IsPhoneNo(string Value)
    {
        // Trims first, so surrounding spaces are allowed; what remains must be 1 to 16 characters
        // of digits and '+' only. "+1234" passes, while "12-34" and "12 34" fail. '+' is accepted
        // in any position.
        string userdata = Value.Trim();

        if (!string.IsNullOrEmpty(userdata))
        {
            if (userdata.Length > 16)
                return false;

            foreach (char number in userdata)
            {
                if ((number >= '0' && number <= '9') || (number=='+'))
                {
                }
                else
                    return false;
            }

            return true;
        }
        else
            return false;
    }
    //For checking whether the column name in table or not
    public bool IsColumnInTable(DataTable dtPara, string columnName)
    {
        int i;
        for (i = 0; i < dtPara.Columns.Count; i++)
        {
            // Compared after ToLower on both sides, so "Name" matches a column named "NAME";
            // returns at the first match, and a table with no columns gives false.
            if (dtPara.Columns[i].ColumnName.ToLower() == columnName.ToLower())
            {
                return true;
            }
        }
        return false;
    }

    #region "Type Conversion"

    //Convert a string value to decimal
    public decimal StringToDecimal(string Value)
    {
        // Every character must be a digit, '.' or '-'; anything else, including a comma, a space
        // or a letter, gives 0 without parsing. "1,000" gives 0 and "-12.5" gives -12.5, while ""
        // also gives 0.
        if (Value != "")
        {
            char[] arrValue;
            arrValue = Value.ToCharArray();
            for (int i = 0; i < arrValue.Length; ++i)
            {
                char c = arrValue[i];
                if ((c < '0' || c > '9') && c != '.' && c != '-')
                    return new decimal(0);
            }
            return Convert.ToDecimal(Value);
        }
        else
            return new decimal(0);
    }
    //Convert a string value to integer
    public int StringToInt(string Value)
    {
        // Trims, then returns 0 for "" or for any character other than a digit, '.' or '-': " 42 "
        // gives 42 and "4a" gives 0. IsDate relies on this to turn non-numeric date parts into 0.
        Value = Value.Trim();

        if (Value == "")
            return 0;

        char[] arrValue;
        arrValue = Value.ToCharArray();

        for (int i = 0; i < arrValue.Length; ++i)
        {
            char c = arrValue[i];
            if ((c < '0' || c > '9') && c != '.' && c != '-')
                return 0;
        }

        return Convert.ToInt32(Value);
        
    }
    // Convert a string value to Phone No
    public string StringToPhoneNo(string Value)
    {
        // Dashes are removed before checking, so "012-345" becomes "012345", and any other
        // non-digit returns "". Passing the digits through Convert.ToDecimal and back drops
        // leading zeros, so that example returns "12345".
        Value = Value.Trim().Replace("-", "");

        if (Value != "")
        {
            char[] arrValue;
            arrValue = Value.ToCharArray();
            for (int i = 0; i < arrValue.Length; ++i)
            {
                char c = arrValue[i];
                if ((c < '0' || c > '9'))
                    return string.Empty;
            }
            return Convert.ToDecimal(Value).ToString().Replace("-","");
        }
        else
            return string.Empty;
    }

    /// <summary>
    /// Produces a "1" or "0" string: "1" and "0" pass through, "true" and "false" in any letter
    /// case map to "1" and "0", and anything else, including "" and "yes", gives "0".
    /// </summary>
    public string StringToBool(string Value)
    {
        Value = Value.Trim();

        if (Value != "")
        {
            if(Value == "0" || Value == "1")
                return Value;

            if(Value.ToLower() == "true")
                return "1";

            if(Value.ToLower() == "false")
                return "0";
        }
        return "0";
    }

    public Color HexToColor(string hexString)
    {
        Color resultColor;
        int r = 0;
        int g = 0;
        int b = 0;
        // Only a string that begins with # and has 6 hex digits is converted
        if (hexString.StartsWith("#") && (hexString.Length == 7))
        {
            // Each pair of hex digits is one channel: "#FF8000" gives r 255, g 128, b 0. A string
            // without the leading # or not exactly 7 characters long gives White.
            r = HexToInt(hexString.Substring(1, 2));
            g = HexToInt(hexString.Substring(3, 2));
            b = HexToInt(hexString.Substring(5, 2));
            resultColor = Color.FromArgb(r, g, b);
        }
        else
        {
            resultColor = Color.White;
        }
        return resultColor;
    }

    public int HexToInt(string intValue)
    {
        // AllowHexSpecifier reads the digits as hexadecimal with no "0x" prefix: "1A" gives 26.
        return int.Parse(intValue, System.Globalization.NumberStyles.AllowHexSpecifier);
    }
    #endregion

    #region "DataTable Handler"

    /// <summary>
    /// Left-pads value with zeros up to length characters: (7, 2) gives "07" and (5, 3) gives
    /// "005", while a value already that long or longer, such as (123, 2), is returned unchanged.
    /// SecToHour uses it for each clock field.
    /// </summary>
    public string CharSlNo(int value, int length)
    {
        string strValue = value.ToString();

        for (int i = strValue.Length; i < length; ++i)
        {
            strValue = "0" + strValue;
        }

        return strValue;
    }
    /// <summary>
    /// field is a DataView sort expression such as "Name DESC" or "A, B"; ToTable returns a new
    /// table and leaves dt unchanged.
    /// </summary>
    public DataTable SortDataTable(DataTable dt, string field)
    {
        //Convert DataTable to DataView
        DataView dv = new DataView(dt);

        // Sort dataview based on the field
        dv.Sort = field;

        //Return the sorted DataView as DataTable
        return dv.ToTable();
    }
    public int GenerateNewRecId(string tableName, string fieldName)
    {
        DataTable dtRecordId = new DataTable();

        try
        {
            // Returns one more than the current maximum of fieldName, so a maximum of 41 gives 42.
            // On an empty table Max returns NULL, which prints as "", so the first id is 1.
            dtRecordId = GetData("Select Max(" + fieldName + ") as MaxNo from " + tableName);
            if (dtRecordId.Rows[0][0].ToString() == "")
                return 1;
            else
                return Convert.ToInt32(dtRecordId.Rows[0][0].ToString()) + 1;
        }
        catch (Exception e)
        {
            // Wraps any failure, including a Database Error already wrapped by GetData, in one
            // more layer with an "Error:" prefix.
            throw new Exception("Error: " + e.Message, e);
        }
    }

    //Filter records on the given condition and reurn the results in DataTable
    public DataTable FilterRecords(DataTable dtRecords, string filterCondition)
    {
        //Create an empty table with similar schema as the source table
        DataTable dtFiltered = dtRecords.Clone();
        // filterCondition uses DataTable.Select expression syntax and is evaluated in memory, not
        // sent to the server. Matching rows are copied with ImportRow into the cloned schema, so
        // the source table is left unchanged, and an empty filter selects every row.
        DataRow[] arrDr = dtRecords.Select(filterCondition);

        foreach (DataRow dr in arrDr)
            dtFiltered.ImportRow(dr);

        return dtFiltered;
    }

    //Filter and sort the records
    public DataTable FilterRecords(DataTable dtRecords, string filterCondition, string sortExpression)
    {
        //Create an empty table with similar schema as the source table
        DataTable dtFiltered = dtRecords.Clone();
        // The sort expression orders the matches, for example "Amount DESC", and they are imported
        // in that order.
        DataRow[] arrDr = dtRecords.Select(filterCondition, sortExpression);

        foreach (DataRow dr in arrDr)
            dtFiltered.ImportRow(dr);

        return dtFiltered;
    }

    //To add an identity coulumn to the table
    public DataTable addIdentityColumn(DataTable dtPara, string columnName,
                                                 int seed, int increment)
    {
        // Columns.Add with only a name creates a string column, and SetOrdinal(0) moves it to the
        // front so the loop can address it as index 0. Row i - 1 gets number i, for i from seed up
        // by increment: with 3 rows and (1, 1) the rows get 1, 2 and 3. With 5 rows and (2, 2),
        // only rows 1 and 3 (0-based) get 2 and 4, and the others stay null. The table passed in
        // is modified and also returned.
        dtPara.Columns.Add(columnName).SetOrdinal(0);

        for (int i = seed; i <= dtPara.Rows.Count; i = i + increment)
            dtPara.Rows[i - 1][0] = i;
        return dtPara;
    }

    public DataTable addIdentityColumn(DataTable dtPara)
    {
            // Defaults to a column named "SrNo" numbered 1, 2, 3 and so on.
            return addIdentityColumn(dtPara, "SrNo", 1, 1);
    }
    public DataTable addIdentityColumn(DataTable dtPara, string columnName)
    {
        return addIdentityColumn(dtPara, columnName, 1, 1);
    }
    /// <summary>
    /// Inserts each row of dtSubRecords that passes condition into dbTableName, with one INSERT
    /// statement and one ExecuteCommand call per row, optionally putting a parent key column and
    /// value first. Column names come from the DataTable and must match the database table; each
    /// row commits on its own, so a failing row throws and leaves the earlier rows inserted.
    /// </summary>
    public void InsertSubRecords(string dbTableName, DataTable dtSubRecords,
                                  string condition, string primaryFieldName,
                                  string primaryValue)
    {
        string strColumnName = "";
        string strColumnValue = "";
        string strFieldValue = "";
        string strValue;
        string strInsertString = "";
        // condition is a DataTable.Select filter; an empty string keeps every row.
        dtSubRecords = FilterRecords(dtSubRecords, condition);

        // When primaryFieldName is given it becomes the first column, and primaryValue must be
        // given with it so values line up. primaryValue is placed in the SQL as written, so it
        // must already be a literal such as 15 or 'A'.
        if (primaryFieldName != "")
        {
            strColumnName = QuoteIdentifier(primaryFieldName);
        }

        for (int i = 0; i < dtSubRecords.Columns.Count; ++i)
        {
            if (strColumnName == "")
                strColumnName = QuoteIdentifier(dtSubRecords.Columns[i].ColumnName.ToString());
            else
                strColumnName = strColumnName + ", " + QuoteIdentifier(dtSubRecords.Columns[i].ColumnName.ToString());
        }

        for (int i = 0; i < dtSubRecords.Rows.Count; ++i)
        {
            strColumnValue = "";

            if (primaryValue != "")
                strColumnValue = primaryValue;

            for (int j = 0; j < dtSubRecords.Columns.Count; ++j)
            {
                strValue = dtSubRecords.Rows[i][j].ToString();
                // Values are formatted by the column's .NET type: numbers and bytes unquoted with
                // "" written as 0, strings quoted and escaped with "" written as '', booleans as 1
                // or 0, and dates as quoted month-first text.
                switch (dtSubRecords.Columns[j].DataType.ToString())
                {
                    case "System.Int16":
                    case "System.Int32":
                    case "System.Int64":
                    case "System.Decimal":
                    case "System.Double":
                    case "System.Byte":
                        if (strValue == "")
                        { strFieldValue = "0"; }
                        else { strFieldValue = strValue; }
                        break;
                    case "System.String":
                        if (strValue == "")
                        { strFieldValue = "''"; }
                        else { strFieldValue = "'" + EscapeSql(strValue) + "'"; }
                        break;
                    case "System.Boolean":
                        if (strValue == "")
                        { strFieldValue = "0"; }
                        else { strFieldValue = Convert.ToBoolean(strValue) ? "1" : "0"; }
                        break;
                    case "System.DateTime":
                        if (strValue == "")
                        {
                            // An empty date is written from the text of SqlDateTime.Null,
                            // unquoted.
                            System.Data.SqlTypes.SqlDateTime dt = System.Data.SqlTypes.SqlDateTime.Null;
                            strFieldValue = dt.ToString();
                        }
                        else { strFieldValue = "'" + DateTime.Parse(strValue).ToString("MM/dd/yyyy") + "'"; }
                        break;
                }
                // The first value starts the list and later ones follow a comma, in the same order
                // as strColumnName, so values and columns line up.
                if (strColumnValue == "")
                    strColumnValue = strFieldValue;
                else
                    strColumnValue = strColumnValue + "," + strFieldValue;

            }
            // The table name is bracket-quoted like the columns, so a dotted name such as dbo.X is
            // read as a single identifier.
            strInsertString = "insert into " + QuoteIdentifier(dbTableName) + " (" + strColumnName + ") Values (" + strColumnValue + ")";
            ExecuteCommand(strInsertString);
        }
    }

    #endregion

    #region "Security Handler"

    ///Reverse String + ASCII Substractor Algorithm
    ///Step 1 Reverse the String then substract its ASCII character
    ///        from 155 and resulting string is encrypted text and stored in
    ///        database
    /// <summary>
    /// To encrypt a string
    /// </summary>
    /// <param name="strString">Plain string</param>
    /// <returns>Encrypted string</returns>
    public string EncryptString(string strString)
    {
        // Reverses the text, then maps each character c to the character with code 155 - c. "ab"
        // reverses to "ba"; 'b' (98) becomes 57 ('9') and 'a' (97) becomes 58 (':'), giving "9:".
        // For characters up to code 155, running the result through this method again restores the
        // input, since the reversal and 155 - c each undo themselves.
        string temp =  ReverseString(strString);
        string result = "";
        char szChr;
        foreach (char chr in temp)
        {
            szChr = chr;
            result += ((char)(155 - szChr)).ToString();
        }
        return(result);
    }
    /// <summary>
    /// To reverse a string
    /// </summary>
    /// <param name="strString">Plain string</param>
    /// <returns>Reverse string</returns>
    public string ReverseString(string strString)
    {
        int len = strString.Length;
        char[] arr = new char[len];
        for (int i = 0; i < len; i++)
        {
            // Index i takes the character at the mirrored position len - 1 - i, so "abc" fills
            // 'c', 'b', 'a'; an empty string gives an empty array and "".
            arr[i] = strString[len - 1 - i];
        }
        return new string(arr);
    }

    #endregion
    #region All Schema Functions
    /// <summary>
    /// To check whether a table is existed in database or not
    /// </summary>
    /// <param name="tableName">Table Name</param>
    /// <returns>true - If table exists</returns>
    /// <returns>false - If table doesn't exist</returns>
    public bool IsTableExist(string tableName)
    {
        // Matches sys.tables by name alone, so a table with that name in any schema counts; the
        // name is compared as an escaped string literal.
        int result = ExecuteScalar("select count(name) from sys.Tables where name='" + EscapeSql(tableName) + "'");

        if (result>0)
            return true;
        else
            return false;
    }

    #region Computer ID on Windows
    /// <summary>
    /// Cache for FingerPrint, shared by all instances: filled on the first call that gets a
    /// non-empty id and reused after that, while an empty result is looked up again on the next
    /// call.
    /// </summary>
    private static string fingerPrint = string.Empty;
    private static int UniqueQueryId = 0;
    public static string FingerPrint()
    {
        if (string.IsNullOrEmpty(fingerPrint))
        {
            fingerPrint = getId();
        }

        return fingerPrint;
    }

    /// <summary>
    /// Returns the wmiProperty value of the first instance of wmiClass whose wmiMustBeTrue property
    /// prints as "True", or "" if none qualifies. A property read that throws inside the try is
    /// skipped, and the loop moves on to the next instance.
    /// </summary>
    private static string identifier(string wmiClass, string wmiProperty, string wmiMustBeTrue)
    {
        string result = "";
        System.Management.ManagementClass mc = new System.Management.ManagementClass(wmiClass);
        System.Management.ManagementObjectCollection moc = mc.GetInstances();
        foreach (System.Management.ManagementObject mo in moc)
        {
            if (mo[wmiMustBeTrue].ToString() == "True")
            {
                //Only get the first one
                if (result == "")
                {
                    try
                    {
                        result = mo[wmiProperty].ToString();
                        break;
                    }
                    catch
                    {
                    }
                }
            }
        }
        return result;
    }
    //Return a hardware identifier
    private static string identifier(string wmiClass, string wmiProperty)
    {
        // Same as the overload above without the filter: the value from the first instance whose
        // property can be read, or "" when the class has no instances or every read throws.
        string result = "";
        System.Management.ManagementClass mc = new System.Management.ManagementClass(wmiClass);
        System.Management.ManagementObjectCollection moc = mc.GetInstances();
        foreach (System.Management.ManagementObject mo in moc)
        {
            //Only get the first one
            if (result == "")
            {
                try
                {
                    result = mo[wmiProperty].ToString();
                    break;
                }
                catch
                {
                }
            }
        }
        return result;
    }
    private static string getId()
    {
        // Sources are tried in order, and the first one that yields any text wins: processor
        // UniqueId, then ProcessorId, then BIOS serial number plus version, then baseboard model,
        // name and serial, then the disk signature. A joined group counts as found if any one part
        // is non-empty. "" results only when every source is empty.
        string result = identifier("Win32_Processor", "UniqueId");
        if (result == "")
        {
            result = identifier("Win32_Processor", "ProcessorId");
            if (result == "")
            {
                result = identifier("Win32_BIOS", "SerialNumber") +
                         identifier("Win32_BIOS", "Version");
                if (result == "")
                {
                    result = identifier("Win32_BaseBoard", "Model") +
                             identifier("Win32_BaseBoard", "Name") +
                             identifier("Win32_BaseBoard", "SerialNumber");
                    if (result == "")
                    {
                        result = identifier("Win32_DiskDrive", "Signature");
                    }
                }
            }
        }
        return result;
    }

    public string GetHash(string s)
    {
        MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider();

        //convert the input text to an array of bytes
        System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
        // Hashes the ASCII bytes of s with MD5; characters outside ASCII are encoded as '?', so
        // strings differing only there hash alike. convertString then turns the 16-byte digest
        // into 8 hex digits.
        byte[] hashData = provider.ComputeHash(encoding.GetBytes(s));
        return convertString(hashData);
    }
    //Convert a byte array to a base 16 hex formatted string that is easily
    //readable by humans
    private static string convertString(byte[] bytes)
    {
        //Collect the characters in a string
        string result = string.Empty;

        //Loop through each pair of bytes of the hashed data 
        //and format each one as a hexadecimal digit
        for (int i = 0; i < bytes.Length; i += 2)
        {
            //Add a dash each 4 bytes
            byte bit1 = bytes[i];
            byte bit2 = bytes[i + 1];

            // Each pair of bytes yields one hex digit, the low 4 bits of their sum: 0x12 and 0x3A
            // sum to 0x4C, giving 'C', while 0x05 and 0x03 give 8. Sixteen bytes give eight
            // digits, grouped in twos with dashes between the groups, as in "1A-2B-3C-4D".
            int combined = bit1 + bit2;
            combined = combined & 0xF;

            // Values 10 to 15 become 'A' to 'F'; values 0 to 9 are appended as their decimal digit
            // text.
            if (combined > 9)
                result += (char)(combined - 10 + (int)'A');
            else
                result += combined;

            if (i + 2 != bytes.Length && (i + 2) % 4 == 0)
                result += "-";
        }
        return result;
    }
    #endregion Hardware ID on Windows
    public void CreateTable(string tableName, string columns)
    {
        // columns is the raw column definition list, such as "Id int, Name varchar(50)"; nothing
        // runs when a table of that name already exists, so repeated calls leave it unchanged.
        if (!IsTableExist(tableName))
            ExecuteCommand("Create Table " + tableName + "(" + columns + ")");
    }

    public void DropTable(string tableName)
    {
        // Checked first, so dropping a table that does not exist does nothing instead of raising
        // an SQL error.
        if (IsTableExist(tableName))
            ExecuteCommand("DROP TABLE " + tableName);
    }

    public void RenameTable(string tableName, string newTableName)
    {
        // sp_rename with 'OBJECT' renames the table itself, taking the current and new names as
        // string arguments.
        if (IsTableExist(tableName))
            ExecuteCommand("SP_RENAME '" + tableName  + "','" + newTableName + "','OBJECT'");
    }
    public bool IsColumnExist(string tableName, string columnName)
    {
        // OBJECT_ID resolves tableName as the server would, so a schema-qualified name like
        // "dbo.Orders" works, while a missing table gives a NULL object id and a count of 0.
        if (ExecuteScalar("SELECT Count(NAME) FROM Sys.Columns WHERE NAME = '" + EscapeSql(columnName) + "' AND Object_Id = OBJECT_ID(N'" + EscapeSql(tableName) + "')") > 0)
            return true;
        else
            return false;
    }

    public void AddColumn(string tableName, string columnName, string datatype)
    {
        if (!IsColumnExist(tableName, columnName))
            ExecuteCommand("ALTER TABLE " + tableName + " ADD " + columnName + " " + datatype);
    }
    
    /// <summary>
    /// After adding, every existing row is filled with value as a quoted literal: ("T", "Qty",
    /// "int", "0") runs UPDATE T SET Qty = '0'. The update is skipped only for a datetime column
    /// with value "NULL", leaving those rows null. The second IsColumnExist confirms the ALTER took
    /// effect before updating, and nothing runs when the column already exists.
    /// </summary>
    public void AddColumn(string tableName, string columnName, string dataType, string value)
    {
        if (!IsColumnExist(tableName, columnName))
        {
            ExecuteCommand("ALTER TABLE " + tableName + " ADD " + columnName + " " + dataType);

            if ((dataType != "datetime" || value != "NULL") && IsColumnExist(tableName, columnName))
                ExecuteCommand("UPDATE " + tableName + " SET " + columnName + " = '" + EscapeSql(value) + "'");
        }
    }
    public void AlterColumn(string tableName, string columnName, string datatype)
    {
        // Runs only when the column exists; datatype is the full new definition, for example
        // "varchar(100) NULL".
        if (IsColumnExist(tableName, columnName))
            ExecuteCommand("ALTER TABLE " + tableName + " ALTER COLUMN " + columnName + " " + datatype);
    }
    public void DropColumn(string tableName, string columnName)
    {
        if(IsColumnExist(tableName, columnName))
            ExecuteCommand("ALTER TABLE " + tableName + " DROP COLUMN " + columnName);

    }

    public void RenameColumn(string tableName, string oldColumnName, string newColumnName)
    {
        if (IsColumnExist(tableName, oldColumnName))
            ExecuteCommand("SP_RENAME '" + tableName + "." + oldColumnName + "','" + newColumnName + "','COLUMN'");
    }

    public bool IsIndexExist(string tableName, string indexName)
    {
        if (ExecuteScalar("SELECT Count(NAME) FROM Sys.Indexes WHERE NAME = '" + EscapeSql(indexName) + "' AND Object_Id = OBJECT_ID(N'" + EscapeSql(tableName) + "')") > 0)
            return true;
        else
            return false;
    }
    public void CreateIndex(string indexName, string tableName, string columns)
    {
        // An index of the same name is dropped first, so calling again with a different column
        // list rebuilds it instead of hitting a duplicate-name error.
        if (IsIndexExist(tableName, indexName))
            DropIndex(indexName, tableName);

        ExecuteCommand("CREATE INDEX " + indexName + " ON " + tableName + " (" + columns + ")");
    }

    public void DropIndex(string indexName, string tableName)
    {
        if(IsIndexExist(tableName, indexName))
            ExecuteCommand("DROP INDEX " + tableName + "." + indexName);
    }

    public void ReIndex(string indexName, string tableName)
    {
        // A null or empty indexName rebuilds every index on the table with ALTER INDEX ALL; the
        // one-argument overload below takes that path.
        if(string.IsNullOrEmpty(indexName))
            ExecuteCommand("ALTER INDEX ALL ON " + tableName + " REBUILD ");
        else
            ExecuteCommand("ALTER INDEX " + indexName  + " ON " + tableName + " REBUILD ");
    }

    public void ReIndex( string tableName)
    {
        ReIndex(null, tableName);
    }
    
    public bool IsProcedureExist(string procedureName)
    {
        // Matches sys.procedures by name alone, without regard to schema.
        if (ExecuteScalar("SELECT Count(NAME) FROM Sys.Procedures WHERE NAME = '" + EscapeSql(procedureName) + "'") > 0)
            return true;
        else
            return false;
    }
    public void CreateProcedure(string procedureName, string arguments, string procedureString)
    {
        if (!IsProcedureExist(procedureName))
            ExecuteCommand("CREATE PROCEDURE " + procedureName + " " + arguments + " AS BEGIN " + procedureString + " END");
    }

    public void AlterProcedure(string procedureName, string arguments, string procedureString)
    {
        if (IsProcedureExist(procedureName))
            ExecuteCommand("ALTER PROCEDURE " + procedureName + " " + arguments + " AS BEGIN " + procedureString + " END");
    }

    public void DropProcedure(string procedureName)
    {
        if (IsProcedureExist(procedureName))
            ExecuteCommand("DROP PROCEDURE " + procedureName);
    }

	#endregion

    #region E-Mail API

    public string SendMail(string emailTo, string emailFrom, string subject, string content, string emailServer, bool isPasswordRequired, string userName, string password)
    {
        // Port and SSL settings come from the first Company_Setup row. This read sits outside the
        // try, so a database failure throws to the caller instead of returning a message, while an
        // empty Company_Setup table makes the Rows[0] lookups below throw inside the try and
        // return that message.
        DataTable dt = GetData("Select Top 1 SMTP_Port,Enable_Ssl FROM Company_Setup");

        try
        {
            if (!string.IsNullOrEmpty(emailServer))
            {
                // ServicePointManager settings are process-wide, so this selects TLS 1.2 for every
                // later connection in the process, not only this client.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                System.Net.Mail.MailMessage msg = new System.Net.Mail.MailMessage();
                // To.Add accepts a comma-separated list of recipients; a malformed address throws
                // here and the method returns the exception's message.
                msg.To.Add(emailTo);

                msg.From = new System.Net.Mail.MailAddress(emailFrom);
                msg.Subject = subject;
                msg.Body = content;

                msg.IsBodyHtml = true;

                System.Net.Mail.SmtpClient client = new System.Net.Mail.SmtpClient();
                client.Host = emailServer;
                client.Credentials = new System.Net.NetworkCredential(userName, password);

                // SSL is turned on only when Enable_Ssl is non-null and true; otherwise the client
                // default stays.
                if (dt.Rows[0]["Enable_Ssl"] != DBNull.Value && Convert.ToBoolean(dt.Rows[0]["Enable_Ssl"]))
                    client.EnableSsl = true;

                // A null or empty SMTP_Port leaves the client's default port; DBNull prints as "",
                // so it fails the first test.
                if (dt.Rows[0]["SMTP_Port"].ToString() != "" && dt.Rows[0]["SMTP_Port"] != null)
                    client.Port = Convert.ToInt32(dt.Rows[0]["SMTP_Port"]);

                client.Send(msg);
            }
            else
                return "E-Mail server is not set.";
        }
        catch (Exception e)
        {
            // Every failure, from address parsing to the SMTP send, comes back as the exception's
            // message text rather than as a throw, so callers tell success by comparing with the
            // success string.
            return e.Message;
        }

        return "E-Mail has been sent successfully.";
    }

    public string SendMail(string emailTo, string emailFrom, string subject,
                            string content, string emailServer, string userName,
                            string password, string smtpPort, bool enableSsl)
    {
        try
        {
            if (!string.IsNullOrEmpty(emailServer))
            {
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                System.Net.Mail.MailMessage msg = new System.Net.Mail.MailMessage();
                msg.To.Add(emailTo);

                msg.From = new System.Net.Mail.MailAddress(emailFrom);
                msg.Subject = subject;
                msg.Body = content;

                msg.IsBodyHtml = true;

                System.Net.Mail.SmtpClient client = new System.Net.Mail.SmtpClient();
                client.Host = emailServer;
                client.Credentials = new System.Net.NetworkCredential(userName, password);

                if (enableSsl)
                    client.EnableSsl = true;

                // A blank smtpPort selects 587; any other text must parse as an integer, or the
                // exception's message is returned.
                if (smtpPort.Trim() == "") client.Port = 587;
                else client.Port = Convert.ToInt32(smtpPort);

                client.Send(msg);
            }
            else
                return "E-Mail server is not set.";
        }
        catch (Exception e)
        {
            return e.Message;
        }

        return "E-Mail has been sent successfully.";
    }

    //Email for transfer process - sending email with attachement
    public string SendMail(string emailTo, string emailCc, string emailFrom, string subject,
                            string content, string[] emailAttachement, string emailServer, string userName,
                            string password, string smtpPort, bool enableSsl)
    {
        try
        {
            if (!string.IsNullOrEmpty(emailServer))
            {
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                System.Net.Mail.MailMessage msg = new System.Net.Mail.MailMessage();
                msg.To.Add(emailTo);

                // Cc is added only when given and, like To, may hold a comma-separated list.
                if (!string.IsNullOrEmpty(emailCc))
                    msg.CC.Add(emailCc);

                msg.From = new System.Net.Mail.MailAddress(emailFrom);
                msg.Subject = subject;
                msg.Body = content;

                if (emailAttachement != null)
                {
                    foreach (string attachementPath in emailAttachement)
                    {
                        // Each path is opened as a file attachment when it is added, so a missing
                        // file throws here and its message is returned before anything is sent.
                        msg.Attachments.Add(new System.Net.Mail.Attachment(attachementPath));
                    }
                }

                msg.IsBodyHtml = true;

                System.Net.Mail.SmtpClient client = new System.Net.Mail.SmtpClient();
                client.Host = emailServer;
                client.Credentials = new System.Net.NetworkCredential(userName, password);

                if (enableSsl)
                    client.EnableSsl = true;

                if (smtpPort.Trim() == "") client.Port = 587;

                // Disposing the attachments, not only the message, releases the attached files under Mono too
                using (msg.Attachments)
                    client.Send(msg);
            }
            else
                return "E-Mail server is not set.";
        }
        catch (Exception e)
        {
            return e.Message;
        }

        return "E-Mail has been sent successfully.";
    }

    //For manual send Email log will store
    public void generateEMailLog(string fromEMail, string toEmail, string emailSubject,
                        string emailMessage, string Status)
    {
        // Writes one Ticket_Response_Log row per recipient: toEmail is split on commas and empty
        // entries are skipped, so "a,,b" gives two INSERTs. All INSERTs go to the server as one
        // batch in a single ExecuteCommand call, and nothing runs when no recipient remains.
        string[] toEmailAddresses = toEmail.Split(',');
        string query = string.Empty;

        for (int i = 0; i < toEmailAddresses.Length; ++i)
        {
            if (!string.IsNullOrEmpty(toEmailAddresses[i]))
                query = query + "INSERT INTO Ticket_Response_Log" +
                            "(Log_Date,From_Email,To_EMail,Subject,EMail_Message,Status)"
                            + "Values(GetDate(),'" + EscapeSql(fromEMail) + "','" + EscapeSql(toEmailAddresses[i]) + "','" + EscapeSql(emailSubject) +
                            "','" + EscapeSql(emailMessage) + "','" + EscapeSql(Status) + "');";
        }

        if (query != string.Empty)
            ExecuteCommand(query);
    }

    #endregion

    #region SMS API


    public string SendSMS(string APIString, string phoneNo, string SMS)
    {
        string result = string.Empty;
        StreamReader streamReader = null;
        try
        {
            if (!string.IsNullOrEmpty(APIString) && !string.IsNullOrEmpty(phoneNo))
            {
                // APIString is a format string: {0} receives the phone number and {1} the
                // URI-escaped message, as in "...?to={0}&text={1}". The phone number is inserted
                // as given.
                string uri = string.Format(APIString, phoneNo, Uri.EscapeDataString(SMS));

                System.Net.HttpWebRequest httpWebRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(uri);

                // GetResponse throws for a non-success HTTP status, and that exception's message
                // becomes the result.
                System.Net.HttpWebResponse httpWebResponse = (System.Net.HttpWebResponse)httpWebRequest.GetResponse();
                streamReader = new StreamReader(httpWebResponse.GetResponseStream());

                result = streamReader.ReadToEnd();

                // A response body containing "sent" in any letter case is replaced by the success
                // text, and any other body is returned as received, so callers see the service's
                // own reply.
                if (result.ToLower().Contains("sent"))
                    result = "SMS has been sent successfully.";
            }
            else
                result = "Invalid API String or Phone No";
        }
        catch (Exception ex)
        {
            result = ex.Message;
        }
        finally
        {
            // Closing the reader also closes the response stream; this runs after both success and
            // failure.
            if (streamReader != null)
                streamReader.Close();
        }
        return result;
    }

    public void generateSMSLog(string phoneNo, string smsMessage, string DeliveryStatus, string userId, string pid)
    {
        // Same batching as generateEMailLog: one SMS_Log INSERT per non-empty comma-separated
        // number, all run in one ExecuteCommand call, and nothing runs when the list is empty.
        string[] phoneNos = phoneNo.Split(',');
        string query = string.Empty;

        for (int i = 0; i < phoneNos.Length; ++i)
        {
            if (!string.IsNullOrEmpty(phoneNos[i]))
                query = query + "INSERT INTO SMS_Log(Log_Date,Phone_No,SMS_Message,Delivery_Status,User_Name,Pid) Values(GetDate(),'" + EscapeSql(phoneNos[i]) + "','" + EscapeSql(smsMessage) +
                            "','" + EscapeSql(DeliveryStatus) + "','" + EscapeSql(userId) +
                             "','" + EscapeSql(pid) + "');";
        }

        if (query != string.Empty)
            ExecuteCommand(query);
    }
    #endregion


    //Make First letter upper case of all the string
    public string FirstLetterToUpper(string input)
    {
        string result = string.Empty;

        // Splits on single spaces and skips empty words, so runs of spaces collapse to one: "hELLO
        // wORLD" gives "Hello World". Only the first letter of each word stays upper case, so
        // "ABC" becomes "Abc".
        string[] words = input.Split(' ');

        foreach (string word in words)
        {
            if (!string.IsNullOrEmpty(word.Trim()))
            {
                if (!string.IsNullOrEmpty(result)) result += " ";

                if (word.Length >= 1)
                    result = result + word.Trim().Substring(0, 1).ToUpper() + word.Trim().Substring(1).ToLower();
                else
                    result += word.ToUpper();

            }
        }

        return result;
    }

    public DataTable getTableSchema(string tableName)
    {
        // Same zero-row schema query as GetSchema, run through GetData.
        return GetData("SELECT * FROM " + tableName + " WHERE 1 = 2");
    }

    public string getColumns(string tableName)
    {
        string columns = string.Empty;

        DataTable dt = getTableSchema(tableName);

        // Joins the column names in table order with commas and no spaces, as in "Id,Name,Qty";
        // the names are not bracket-quoted.
        for (int i = 0; i < dt.Columns.Count; ++i)
            columns += (columns == string.Empty) ? dt.Columns[i].ColumnName : "," + dt.Columns[i].ColumnName;

        return columns;
    }


    public string StripTags(string HTML)
    {
        // Removes tags from passed HTML  
        System.Text.RegularExpressions.Regex objRegEx =
            new System.Text.RegularExpressions.Regex("<[^>]*>");
        // Removes every run from '<' to the next '>': "<b>Hi</b> there" gives "Hi there". A '<'
        // with no closing '>' is kept.
        return objRegEx.Replace(HTML, "");
    }

    public bool isPing(string ipToPing)
    {
        System.Net.NetworkInformation.Ping ping;
        System.Net.NetworkInformation.PingReply reply;

        bool result = false;
        // An empty host returns false without sending; otherwise one echo request is sent with the
        // default timeout, and only a Success status gives true.
        if (!string.IsNullOrEmpty(ipToPing))
        {
            ping = new System.Net.NetworkInformation.Ping();
            reply = ping.Send(ipToPing);

            if (reply.Status == System.Net.NetworkInformation.IPStatus.Success)
                result = true;
        }

        return result;
    }

    public string GetMasterId(string ProcessId, string PhoneNo)
    { 
      // We will first check if the phone number already present in database - For secondary Number as well
        string Condition = ""; string result = "";
        string strsql = "";
        DataTable phoneDt; int j=0;
        PhoneNo = EscapeSql(PhoneNo);
        // The per-process table name is built from ProcessId, so ProcessId "7" uses
        // [Process_7_Master].
        string masterTable = QuoteIdentifier("Process_" + ProcessId + "_Master");
        strsql = "SELECT Master_Id FROM " + masterTable + " WHERE Phone_No ='" + PhoneNo +"'";
        result = ExecuteScalarString(strsql);
        // An empty or zero result, which is what ExecuteScalarString returns when no row has this
        // Phone_No, leads to the wider search below.
        if (StringToInt(result) == 0)
        {
            // Process_Master lists the extra columns of type 'Phone No' for this process; each
            // adds an OR clause, so a field X gives " OR X = '<number>'" and secondary numbers
            // also match.
            phoneDt = GetData("SELECT Field_Name FROM Process_Master WHERE Pid = '" + EscapeSql(ProcessId) + "' AND Field_Type = 'Phone No'");
            for (j = 0; j < phoneDt.Rows.Count; j++)
            {
                Condition = Condition + " OR " + phoneDt.Rows[j][0].ToString() + " = '" + PhoneNo + "'";
            }
            // One batch either returns the first matching Master_Id or inserts a new row marked
            // 'Incoming Call' and returns SCOPE_IDENTITY(), the id it just created.
            // ExecuteScalarString returns that value as text.
            strsql = " if((SELECT COUNT(Master_Id) FROM " + masterTable + " WHERE Phone_No = '" +
                PhoneNo + "' " + Condition + " )>0)     SELECT TOP 1 Master_Id FROM " + masterTable + " WHERE Phone_No = '" +
                PhoneNo + "' " + Condition + " else      begin         INSERT INTO " + masterTable + "(Phone_No,SAN_InsertDate,SAN_FileName) VALUES('" + PhoneNo +
                "',GETDATE(),'Incoming Call')         SELECT SCOPE_IDENTITY()\t     end    ";
            result = ExecuteScalarString(strsql);
        }
       
        return result;
    }


    /// <summary>
    /// Formats seconds as hh:mm:ss: 3725 gives 1 hour with 125 seconds left, which is 2 minutes and
    /// then 5 seconds, so "01:02:05". Negative input is formatted from its absolute value with a
    /// leading '-', so -90 gives "-00:01:30". Hours are not capped: 90000 gives "25:00:00".
    /// </summary>
    public  string SecToHour(int ilpSeconds)
    {
        bool blIsLessThanNull = false;
        int ilIntHours, ilIntMinutes, ilIntSeconds;
        string slReturn;

        if (ilpSeconds == 0)
            return ("00:00:00");

        if (ilpSeconds < 0)
        {
            blIsLessThanNull = true;
            ilpSeconds *= -1;
        }

        ilIntHours = ilpSeconds / 3600;
        ilIntMinutes = ilpSeconds - (ilIntHours * 3600);

        if (ilIntMinutes >= 0)
            ilIntMinutes /= 60;
        else
            ilIntMinutes = 0;

        ilIntSeconds = ilpSeconds - (ilIntHours * 3600) - (ilIntMinutes * 60);

        slReturn = (blIsLessThanNull == true ? "-" : "") + CharSlNo(ilIntHours, 2) + ":" +
                    CharSlNo(ilIntMinutes, 2) + ":" + CharSlNo(ilIntSeconds, 2);

        return (slReturn);
    }


    public bool IsMobileNo(string Value)
    {
        // The value first goes through StringToDecimal, so text with characters other than digits,
        // '.' and '-' becomes "0" and fails, and leading zeros are dropped before the checks. What
        // remains must be at most 10 characters and start with 9, 8 or 7: "9876543210" passes and
        // "6123" fails.
        string userdata = StringToDecimal(Value.Trim()).ToString();

        if (!string.IsNullOrEmpty(userdata))
        {
            if (userdata.Length > 10)
                return false;

            if ((userdata.Substring(0, 1) == "9") || (userdata.Substring(0, 1) == "8") || (userdata.Substring(0, 1) == "7"))
                return true;
            else
                return false;
        }
        else
            return false;
    }


    public int HourToSec(string strTime)
    {
        int result = 0;

        // Reads three "h:m:s" fields as hours, minutes and seconds: "01:02:05" gives 3600 + 120 +
        // 5 = 3725, the reverse of SecToHour. Fields equal to "00" are skipped, and "" or
        // "00:00:00" return 0 at once.
        if (strTime == "00:00:00" || strTime == "")
            return result;
        else
        {
            string[] arrTime = strTime.Split(':');
            if (arrTime[0] != "00")
                result = result + Convert.ToInt32(arrTime[0]) * 3600;

            if (arrTime[1] != "00")
                result = result + Convert.ToInt32(arrTime[1]) * 60;

            if (arrTime[2] != "00")
                result = result + Convert.ToInt32(arrTime[2]);

            return result;
        }
    }


    public void TicketActionLog(int iTicket_Id, int iLogin_Id, string sLog_Action, string sAction_Detail)
    {
        // Appends one TMS_Ticket_Log row stamped with the server's GETDATE(); the integer ids go
        // in unquoted and the text fields are escaped.
        ExecuteCommand("INSERT INTO TMS_Ticket_Log(Log_Date,Ticket_Id,Login_Id,Log_Action,Action_Detail) Values(GETDATE()," + iTicket_Id + "," +
                iLogin_Id + ",'" + EscapeSql(sLog_Action) + "','" + EscapeSql(sAction_Detail) + "')");
    }
}
