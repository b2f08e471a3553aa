// Part of the OLE DB stand-in (OleDb.cs): the Jet Excel driver's SQL on an .xls workbook (BIFF8),
// read and written with NPOI. Each sheet is a table whose first row holds the column names.
// DROP TABLE, CREATE TABLE and INSERT change the workbook, which Save writes back.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace System.Data.OleDb
{
    class ExcelWorkbook
    {
        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        private string m_Path;
        private HSSFWorkbook m_Book;
        private bool m_Changed;
        private ICellStyle m_DateStyle;
        // Column types declared by CREATE TABLE, so that an INSERT writes a date as a date cell.
        private Dictionary<string, string[]> m_Types = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);

        public ExcelWorkbook(string path)
        {
            m_Path = path;
            if (File.Exists(path) == false)
            {
                m_Book = new HSSFWorkbook();
                return;
            }
            using (FileStream stream = File.OpenRead(path))
            {
                m_Book = new HSSFWorkbook(stream);
            }
        }

        public void Save()
        {
            if (m_Changed == false) return;
            using (FileStream stream = File.Create(m_Path))
            {
                m_Book.Write(stream);
            }
        }

        public int Execute(string sql)
        {
            Match m;
            int count = 0;
            if ((m = Regex.Match(sql, @"^\s*DROP\s+TABLE\s+(\S+)\s*;?\s*$", Options)).Success)
            {
                ISheet sheet = Sheet(m.Groups[1].Value);
                m_Types.Remove(sheet.SheetName);
                m_Book.RemoveSheetAt(m_Book.GetSheetIndex(sheet));
            }
            else if ((m = Regex.Match(sql, @"^\s*CREATE\s+TABLE\s+(\S+)\s*\((.*)\)\s*;?\s*$", Options)).Success)
            {
                string name = SheetName(m.Groups[1].Value);
                if (m_Book.GetSheet(name) != null) throw new InvalidOperationException("Table '" + name + "' already exists.");
                IRow header = m_Book.CreateSheet(name).CreateRow(0);
                string[] columns = m.Groups[2].Value.Split(',');
                string[] types = new string[columns.Length];
                for (int i = 0; i < columns.Length; i++)
                {
                    string[] words = columns[i].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    header.CreateCell(i).SetCellValue(words[0]);
                    types[i] = words.Length > 1 ? words[1] : "";
                }
                m_Types[name] = types;
            }
            else if ((m = Regex.Match(sql, @"^\s*INSERT\s+INTO\s+(\S+)\s*\((.*?)\)\s*VALUES\s*\((.*)\)\s*;?\s*$", Options)).Success)
            {
                ISheet sheet = Sheet(m.Groups[1].Value);
                string[] types;
                m_Types.TryGetValue(sheet.SheetName, out types);
                string[] names = m.Groups[2].Value.Split(',');
                // Each value is a number or a quoted text, where '' stands for one quote.
                MatchCollection values = Regex.Matches(m.Groups[3].Value, @"'(?:[^']|'')*'|[^,'\s][^,]*");
                if (values.Count != names.Length) throw new InvalidOperationException("Number of query values and destination fields are not the same.");
                IRow row = sheet.CreateRow(sheet.LastRowNum + 1);
                for (int i = 0; i < names.Length; i++)
                {
                    int column = Column(sheet, names[i].Trim());
                    SetCell(row.CreateCell(column), values[i].Value.Trim(), types == null ? "" : types[column]);
                }
                count = 1;
            }
            else
            {
                // Any other statement, UPDATE included, is refused here, whereas Jet's Excel
                // driver runs UPDATE on a sheet.
                throw new InvalidOperationException("Syntax error in SQL statement: " + sql);
            }
            m_Changed = true;
            return count;
        }

        /// <summary>
        /// SELECT * FROM a sheet. A column takes the type of its first filled cell: Double for a
        /// number, DateTime for a date, String for a text.
        /// </summary>
        public void Fill(string sql, DataTable table)
        {
            // Only SELECT * with no column list and no WHERE is accepted here, unlike Jet's Excel
            // driver, which takes those forms.
            Match m = Regex.Match(sql, @"^\s*SELECT\s+\*\s+FROM\s+(\S+)\s*;?\s*$", Options);
            if (m.Success == false) throw new InvalidOperationException("Syntax error in SQL statement: " + sql);
            ISheet sheet = Sheet(m.Groups[1].Value);
            IRow header = sheet.GetRow(0);
            if (header == null) return;
            string[] names = new string[header.LastCellNum];
            for (int c = 0; c < names.Length; c++)
            {
                // Jet's Excel driver guesses a column's type from a sample of rows, eight by
                // default. Here the first filled cell alone decides it.
                Type type = typeof(string);
                for (int r = 1; r <= sheet.LastRowNum; r++)
                {
                    object value = Value(sheet.GetRow(r), c);
                    if (value != null)
                    {
                        type = value.GetType();
                        break;
                    }
                }
                ICell cell = header.GetCell(c);
                names[c] = OleDbConnection.AddColumn(table, cell == null ? "F" + (c + 1) : cell.ToString(), type);
            }
            for (int r = 1; r <= sheet.LastRowNum; r++)
            {
                IRow row = sheet.GetRow(r);
                if (row == null) continue;
                object[] values = new object[names.Length];
                for (int c = 0; c < names.Length; c++)
                {
                    values[c] = Value(row, c);
                }
                OleDbConnection.AddRow(table, names, values);
            }
        }

        private static string SheetName(string table)
        {
            return table.Trim('[', ']').TrimEnd('$');
        }

        private ISheet Sheet(string table)
        {
            ISheet sheet = m_Book.GetSheet(SheetName(table));
            if (sheet == null) throw new InvalidOperationException("Could not find the object '" + table + "'.");
            return sheet;
        }

        private static int Column(ISheet sheet, string name)
        {
            foreach (ICell cell in sheet.GetRow(0))
            {
                if (string.Equals(cell.ToString(), name, StringComparison.OrdinalIgnoreCase)) return cell.ColumnIndex;
            }
            throw new InvalidOperationException("Unknown field name: '" + name + "'.");
        }

        private static object Value(IRow row, int column)
        {
            ICell cell = row == null ? null : row.GetCell(column);
            if (cell == null) return null;
            CellType type = cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType;
            switch (type)
            {
                case CellType.Numeric:
                    return DateUtil.IsCellDateFormatted(cell) ? (object)cell.DateCellValue : cell.NumericCellValue;
                case CellType.String:
                    return cell.StringCellValue;
                case CellType.Boolean:
                    return cell.BooleanCellValue;
                default:
                    return null;
            }
        }

        /// <summary>
        /// A quoted text goes into a date column as a date cell (left empty before 1900, which a
        /// workbook cannot hold), elsewhere as text; a number as a numeric cell.
        /// </summary>
        private void SetCell(ICell cell, string literal, string type)
        {
            if (literal.StartsWith("'") == false)
            {
                cell.SetCellValue(double.Parse(literal, CultureInfo.InvariantCulture));
                return;
            }
            string text = literal.Substring(1, literal.Length - 2).Replace("''", "'");
            DateTime date;
            if (type.StartsWith("date", StringComparison.OrdinalIgnoreCase) == false
                || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) == false)
            {
                cell.SetCellValue(text);
                return;
            }
            if (date.Year < 1900) return;
            if (m_DateStyle == null)
            {
                m_DateStyle = m_Book.CreateCellStyle();
                m_DateStyle.DataFormat = m_Book.CreateDataFormat().GetFormat("yyyy-mm-dd");
            }
            cell.SetCellValue(date);
            cell.CellStyle = m_DateStyle;
        }
    }
}
