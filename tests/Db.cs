/*
 * Shared helpers for the tests: they read and write the database, find the run folder where the
 * hosts keep their data, capture what the hosts receive while an action runs, and run code under
 * controlled conditions. Query opens a new connection on each call and binds values by position to
 * @p0, @p1 and so on; Scalar and Clear are built on it. LinesAddedTo and MailsSentWhile take a
 * snapshot, run the action synchronously, and then compare against the snapshot. Test
 * parallelization is turned off because every test shares the same tables and run folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MimeKit;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Xml.Linq;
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
            // Each call uses its own connection, which is disposed on return, so no connection or
            // transaction state carries over between calls.
            using (SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ToString()))
            using (SqlCommand command = new SqlCommand(sql, con))
            {
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
                con.Open();
                DataTable table = new DataTable();
                // Fill runs the whole batch. For "INSERT ...; SELECT SCOPE_IDENTITY()" the table
                // holds the SELECT's single row, which is how Scalar returns the new identity.
                // That value is a decimal, which is why callers use Convert.ToInt32.
                new SqlDataAdapter(command).Fill(table);
                return table;
            }
        }

        public static object Scalar(string sql, params object[] values)
        {
            DataTable table = Query(sql, values);
            // Returns null when the batch yields no rows, for example a bare INSERT or DELETE.
            return table.Rows.Count == 0 ? null : table.Rows[0][0];
        }

        // run/ of the checkout, where the hosts keep their data and what they got.
        public static string RunFolder
        {
            get
            {
                DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                // Walks up from the test binaries until some ancestor holds run/. If none does,
                // Parent eventually becomes null, so a run folder must exist above the build
                // output.
                while (!Directory.Exists(Path.Combine(dir.FullName, "run")))
                    dir = dir.Parent;
                return Path.Combine(dir.FullName, "run");
            }
        }

        // The lines added to a host's file while action ran.
        public static string[] LinesAddedTo(string file, Action action)
        {
            string path = Path.Combine(RunFolder, file);
            string before = File.Exists(path) ? File.ReadAllText(path) : "";
            action();
            // The result is only the text past the old length, so the file must only grow while
            // action runs. For example, with 120 characters before and 180 after, the last 60 are
            // split into lines and blank lines are dropped.
            return File.ReadAllText(path).Substring(before.Length).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        // The mails the SMTP server got while action ran.
        public static List<MimeMessage> MailsSentWhile(Action action)
        {
            string folder = Path.Combine(RunFolder, "smtp", "new");
            HashSet<string> before = new HashSet<string>(Directory.GetFiles(folder));
            action();
            // Files are compared by full path, so only names that did not exist before the action
            // count as new mail.
            return Directory.GetFiles(folder).Where(f => !before.Contains(f)).Select(f => MimeMessage.Load(f)).ToList();
        }

        // Runs action in a new application domain whose App.config lacks the appSettings key.
        public static void RunWithoutSetting(string key, CrossAppDomainDelegate action)
        {
            string config = Path.GetTempFileName();
            XDocument xml = XDocument.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            // Single throws if the key is absent or appears more than once.
            xml.Descendants("add").Single(e => (string)e.Attribute("key") == key).Remove();
            xml.Save(config);
            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ConfigurationFile = config;
            AppDomain domain = AppDomain.CreateDomain("without " + key, null, setup);
            try
            {
                // The callback runs inside the new domain, so ConfigurationManager there reads the
                // reduced file.
                domain.DoCallBack(action);
            }
            finally
            {
                // The finally block unloads the domain and deletes the temporary config even when
                // the action throws.
                AppDomain.Unload(domain);
                File.Delete(config);
            }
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
                // An exception on this thread would never reach the test thread, so it is stored
                // and asserted after the join.
                try { Application.Run(create()); }
                catch (Exception e) { error = e; }
            });
            // WinForms forms and their message loop need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // The timeout is given in milliseconds, so the default of 60 becomes 60000. If the
            // timeout passes, the assertion fails while the thread keeps running.
            Assert.True(thread.Join(seconds * 1000), "the form did not close itself");
            Assert.Null(error);
        }
    }
}
