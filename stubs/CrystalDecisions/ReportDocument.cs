// Plain stand-in for the Crystal Reports renderer: the types and members the report classes and
// SendReport use. A report keeps its data source and parameter values, and ExportToDisk writes
// them as a plain PDF: the report's name, its parameter values and every row of its tables.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Text;
using CrystalDecisions.Shared;

namespace CrystalDecisions.Shared
{
    public enum ExportFormatType
    {
        NoFormat,
        CrystalReport,
        RichText,
        WordForWindows,
        Excel,
        PortableDocFormat
    }

    public class ExportOptions
    {
    }

    public class RequestContext
    {
    }

    public interface IParameterField
    {
        string Name { get; }
        object CurrentValue { get; }
    }
}

namespace CrystalDecisions.ReportSource
{
    public interface ICachedReport
    {
        bool IsCacheable { get; set; }
        bool ShareDBLogonInfo { get; set; }
        TimeSpan CacheTimeOut { get; set; }
        CrystalDecisions.CrystalReports.Engine.ReportDocument CreateReport();
        string GetCustomizedCacheKey(RequestContext request);
    }

    public class CachedReportConstants
    {
        public static readonly TimeSpan DEFAULT_TIMEOUT = TimeSpan.FromHours(6);
    }
}

namespace CrystalDecisions.Windows.Forms
{
    public class CrystalReportViewer
    {
        public object ReportSource { get; set; }
    }
}

namespace CrystalDecisions.CrystalReports.Engine
{
    public class Section
    {
    }

    public class ReportDefinition
    {
        public List<Section> Sections = new List<Section>();
    }

    public class DataDefinition
    {
        public List<IParameterField> ParameterFields = new List<IParameterField>();
    }

    public class ParameterField : IParameterField
    {
        public string Name { get; set; }
        public object CurrentValue { get; set; }
    }

    public class ReportDocument : Component
    {
        private object dataSource;

        public ReportDefinition ReportDefinition = new ReportDefinition();
        public DataDefinition DataDefinition = new DataDefinition();

        public virtual string ResourceName { get; set; }
        public virtual bool NewGenerator { get; set; }
        public virtual string FullResourceName { get; set; }

        /// <summary>
        /// Any object is kept, but the export reads rows only from a DataSet or a DataTable and
        /// leaves anything else out. Crystal Reports' SetDataSource also takes data readers and
        /// enumerable collections.
        /// </summary>
        public void SetDataSource(object dataSet)
        {
            dataSource = dataSet;
        }

        public void SetParameterValue(string name, object value)
        {
            ParameterField field = (ParameterField)DataDefinition.ParameterFields.Find(p => p.Name == name);
            if (field == null)
                DataDefinition.ParameterFields.Add(field = new ParameterField { Name = name });
            field.CurrentValue = value;
        }

        /// <summary>
        /// formatType is not read, so whatever format is asked for, this writes the same PDF
        /// listing. Crystal Reports writes the requested format in the report's own layout.
        /// </summary>
        public void ExportToDisk(ExportFormatType formatType, string fileName)
        {
            List<string> lines = new List<string>();
            lines.Add("Report : " + ResourceName);
            foreach (IParameterField field in DataDefinition.ParameterFields)
                lines.Add(field.Name + " : " + field.CurrentValue);

            List<DataTable> tables = new List<DataTable>();
            if (dataSource is DataSet)
                foreach (DataTable table in ((DataSet)dataSource).Tables)
                    tables.Add(table);
            else if (dataSource is DataTable)
                tables.Add((DataTable)dataSource);

            foreach (DataTable table in tables)
            {
                if (table.Rows.Count == 0)
                    continue;
                lines.Add("");
                lines.Add(table.TableName);
                List<string> cells = new List<string>();
                foreach (DataColumn column in table.Columns)
                    cells.Add(column.ColumnName);
                lines.Add(string.Join(" | ", cells));
                foreach (DataRow row in table.Rows)
                {
                    cells.Clear();
                    foreach (object value in row.ItemArray)
                        cells.Add(Convert.ToString(value));
                    lines.Add(string.Join(" | ", cells));
                }
            }
            File.WriteAllBytes(fileName, PlainPdf(lines));
        }

        // A PDF of Helvetica text lines, 60 lines a page, long lines wrapped.
        private static byte[] PlainPdf(List<string> text)
        {
            List<string> lines = new List<string>();
            foreach (string line in text)
                for (int i = 0; i == 0 || i < line.Length; i += 110)
                    lines.Add(line.Length > i ? line.Substring(i, Math.Min(110, line.Length - i)) : "");

            List<string> objects = new List<string>();
            objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            objects.Add(null);
            objects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>");
            List<string> kids = new List<string>();
            for (int start = 0; start < lines.Count; start += 60)
            {
                StringBuilder content = new StringBuilder("BT /F1 9 Tf 11 TL 40 800 Td\n");
                for (int i = start; i < Math.Min(start + 60, lines.Count); i++)
                {
                    StringBuilder escaped = new StringBuilder();
                    // Parentheses and backslashes are escaped for the PDF string. Any other
                    // character outside printable ASCII, accented letters and tabs included, is
                    // written as '?', where a Crystal Reports export keeps the text.
                    foreach (char c in lines[i])
                        escaped.Append(c == '(' || c == ')' || c == '\\' ? "\\" + c : c < 32 || c > 126 ? "?" : c.ToString());
                    content.Append("(" + escaped + ") Tj T*\n");
                }
                content.Append("ET");
                objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + objects.Count + " 0 R >>");
                kids.Add(objects.Count + " 0 R");
            }
            objects[1] = "<< /Type /Pages /Kids [" + string.Join(" ", kids) + "] /Count " + kids.Count + " >>";

            StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
            List<int> offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append((i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
            foreach (int offset in offsets)
                pdf.Append(offset.ToString("D10") + " 00000 n \n");
            pdf.Append("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }
    }

    public class ReportClass : ReportDocument
    {
    }
}
