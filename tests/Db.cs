using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JalvoVia.Tests
{
    // Test data through the SQL Server stand-in, with values as parameters @p0, @p1, ...
    static class Db
    {
        public static DataTable Query(string sql, params object[] values)
        {
            using (SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ToString()))
            using (SqlCommand command = new SqlCommand(sql, con))
            {
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
                con.Open();
                DataTable table = new DataTable();
                new SqlDataAdapter(command).Fill(table);
                return table;
            }
        }

        public static object Scalar(string sql, params object[] values)
        {
            DataTable table = Query(sql, values);
            return table.Rows.Count == 0 ? null : table.Rows[0][0];
        }

        public static void Clear(params string[] tables)
        {
            foreach (string table in tables)
                Query("DELETE FROM " + table);
        }

        // Shows a form on its own UI thread and runs it until it closes itself.
        public static void RunUntilClosed(Func<Form> create, int seconds = 60)
        {
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                try { Application.Run(create()); }
                catch (Exception e) { error = e; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(seconds * 1000), "the form did not close itself");
            Assert.Null(error);
        }
    }
}
