// Stand-in for Aspose.Cells (a paid library that is not served): opens .xls and .xlsx workbooks
// through ExcelDataReader and gives the members that the personnel import calls.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using ExcelDataReader;

namespace Aspose.Cells
{
    public class Workbook
    {
        public List<Worksheet> Worksheets { get; } = new List<Worksheet>();

        public void Open(string fileName)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);//.xls 的旧编码
            Worksheets.Clear();
            using (FileStream stream = File.OpenRead(fileName))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    Worksheet sheet = new Worksheet { Name = reader.Name };
                    while (reader.Read())
                    {
                        // Each cell becomes Convert.ToString text under the current culture, so a
                        // date or number reads as its .NET default text; Aspose.Cells keeps typed
                        // values, and its string export follows each cell's number format.
                        string[] values = new string[reader.FieldCount];
                        for (int i = 0; i < values.Length; i++)
                            values[i] = Convert.ToString(reader.GetValue(i));
                        sheet.Cells.Rows.Add(values);
                    }
                    Worksheets.Add(sheet);
                } while (reader.NextResult());
            }
        }
    }

    public class Worksheet
    {
        public string Name { get; set; }
        public Cells Cells { get; } = new Cells();
    }

    public class Cells
    {
        internal readonly List<string[]> Rows = new List<string[]>();

        /// <summary>0-based index of the last row holding data, -1 when none</summary>
        public int MaxDataRow
        {
            get { return Rows.FindLastIndex(r => Array.Exists(r, v => !string.IsNullOrEmpty(v))); }
        }

        /// <summary>0-based index of the last column holding data, -1 when none</summary>
        public int MaxDataColumn
        {
            get
            {
                int max = -1;
                foreach (string[] r in Rows)
                    max = Math.Max(max, Array.FindLastIndex(r, v => !string.IsNullOrEmpty(v)));
                return max;
            }
        }

        public DataTable ExportDataTableAsString(int firstRow, int firstColumn, int totalRows, int totalColumns, bool exportColumnName)
        {
            DataTable table = new DataTable();
            for (int c = 0; c < totalColumns; c++)
                table.Columns.Add(exportColumnName ? Text(firstRow, firstColumn + c) : null, typeof(string));
            for (int r = exportColumnName ? 1 : 0; r < totalRows; r++)
            {
                DataRow row = table.NewRow();
                for (int c = 0; c < totalColumns; c++)
                    row[c] = (object)Text(firstRow + r, firstColumn + c) ?? DBNull.Value;
                table.Rows.Add(row);
            }
            return table;
        }

        private string Text(int row, int column)
        {
            string value = row < Rows.Count && column < Rows[row].Length ? Rows[row][column] : null;
            return string.IsNullOrEmpty(value) ? null : value;
        }
    }
}
