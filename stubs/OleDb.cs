// Stand-in for System.Data.OleDb and its Jet provider (Microsoft.Jet.OLEDB.4.0), which Mono does
// not implement. Only the members the program calls. A database runs on SQLite through
// Mono.Data.Sqlite; a connection whose Extended Properties name Excel opens an .xls workbook
// through NPOI (ExcelWorkbook.cs).
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        private string m_ConnectionString;
        private SqliteConnection m_Sqlite;
        private ExcelWorkbook m_Workbook;

        public OleDbConnection() : this("")
        {
        }

        public OleDbConnection(string connectionString)
        {
            m_ConnectionString = connectionString;
            State = ConnectionState.Closed;
        }

        public ConnectionState State { get; private set; }

        public void Open()
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = m_ConnectionString;
            object source, properties;
            if (builder.TryGetValue("Data Source", out source) == false)
            {
                throw new InvalidOperationException("The ConnectionString property has not been initialized.");
            }
            // |DataDirectory| is the AppDomain's DataDirectory, else the program's folder.
            string directory = AppDomain.CurrentDomain.GetData("DataDirectory") as string ?? AppDomain.CurrentDomain.BaseDirectory;
            string path = ((string)source).Replace("|DataDirectory|", directory).Replace('\\', Path.DirectorySeparatorChar);
            builder.TryGetValue("Extended Properties", out properties);
            if (((properties as string) ?? "").StartsWith("Excel", StringComparison.OrdinalIgnoreCase))
            {
                m_Workbook = new ExcelWorkbook(path);
            }
            else
            {
                // Any connection without Excel in its Extended Properties opens the Data Source as
                // a SQLite file, whatever Provider it names. The library loads the named OLE DB
                // provider instead.
                m_Sqlite = new SqliteConnection("Data Source=" + path);
                m_Sqlite.Open();
            }
            State = ConnectionState.Open;
        }

        public void Close()
        {
            if (m_Workbook != null) m_Workbook.Save();
            if (m_Sqlite != null) m_Sqlite.Close();
            m_Workbook = null;
            m_Sqlite = null;
            State = ConnectionState.Closed;
        }

        internal int ExecuteNonQuery(string sql, List<object> values)
        {
            CheckOpen();
            if (m_Workbook != null) return m_Workbook.Execute(sql);
            using (SqliteCommand cmd = SqliteCommand(sql, values))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Adds the rows of a SELECT to the table, and the columns it lacks, as Jet types them.
        /// </summary>
        internal void Fill(string sql, List<object> values, DataTable table)
        {
            CheckOpen();
            if (m_Workbook != null)
            {
                m_Workbook.Fill(sql, table);
                return;
            }
            using (SqliteCommand cmd = SqliteCommand(sql, values))
            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
                string[] names = new string[reader.FieldCount];
                for (int i = 0; i < names.Length; i++)
                {
                    // Jet's integers are 32-bit.
                    Type type = reader.GetFieldType(i);
                    names[i] = AddColumn(table, reader.GetName(i), type == typeof(long) ? typeof(int) : type);
                }
                while (reader.Read())
                {
                    object[] row = new object[names.Length];
                    reader.GetValues(row);
                    AddRow(table, names, row);
                }
            }
        }

        internal static string AddColumn(DataTable table, string name, Type type)
        {
            if (table.Columns.Contains(name) == false) table.Columns.Add(name, type);
            return name;
        }

        /// <summary>
        /// A value that the column's type cannot hold stays null.
        /// </summary>
        internal static void AddRow(DataTable table, string[] names, object[] values)
        {
            DataRow row = table.NewRow();
            for (int i = 0; i < names.Length; i++)
            {
                try
                {
                    if (values[i] != null) row[names[i]] = values[i];
                }
                catch (ArgumentException)
                {
                }
            }
            table.Rows.Add(row);
            row.AcceptChanges();
        }

        private void CheckOpen()
        {
            if (State != ConnectionState.Open)
            {
                throw new InvalidOperationException("The command requires an open connection.");
            }
        }

        /// <summary>
        /// Jet's dialect on SQLite: AUTOINCREMENT is an auto-numbered key, @@IDENTITY the last id
        /// inserted on this connection, and each ? takes the next value in order. Jet has no
        /// REPLACE statement.
        /// </summary>
        private SqliteCommand SqliteCommand(string sql, List<object> values)
        {
            if (Regex.IsMatch(sql, @"^\s*REPLACE\b", RegexOptions.IgnoreCase))
            {
                throw new InvalidOperationException("Invalid SQL statement; expected 'DELETE', 'INSERT', 'PROCEDURE', 'SELECT', or 'UPDATE'.");
            }
            sql = Regex.Replace(sql, @"\bAUTOINCREMENT(\s+PRIMARY\s+KEY)?", "INTEGER PRIMARY KEY AUTOINCREMENT", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"@@IDENTITY\b", "last_insert_rowid()", RegexOptions.IgnoreCase);
            SqliteCommand cmd = new SqliteCommand(sql, m_Sqlite);
            foreach (object value in values)
            {
                SqliteParameter parameter = new SqliteParameter();
                parameter.Value = value;
                cmd.Parameters.Add(parameter);
            }
            return cmd;
        }
    }

    /// <summary>
    /// Values bind by position, as with OLE DB: the names are not used.
    /// </summary>
    public class OleDbParameterCollection : List<object>
    {
        /// <summary>
        /// Returns nothing here; the library's AddWithValue returns the OleDbParameter it adds.
        /// </summary>
        public void AddWithValue(string parameterName, object value)
        {
            Add(value);
        }
    }

    public class OleDbCommand
    {
        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            CommandText = cmdText;
            Connection = connection;
            Parameters = new OleDbParameterCollection();
        }

        public string CommandText { get; set; }
        public OleDbParameterCollection Parameters { get; private set; }
        internal OleDbConnection Connection { get; private set; }

        public int ExecuteNonQuery()
        {
            return Connection.ExecuteNonQuery(CommandText, Parameters);
        }

        public OleDbDataReader ExecuteReader()
        {
            // The whole result is read into a table before the first Read, while the library's
            // reader fetches rows from the provider as it goes.
            DataTable table = new DataTable();
            Connection.Fill(CommandText, Parameters, table);
            return new OleDbDataReader(table);
        }
    }

    public class OleDbDataReader
    {
        private DataTable m_Table;
        private int m_Row = -1;

        internal OleDbDataReader(DataTable table)
        {
            m_Table = table;
        }

        public object this[int ordinal]
        {
            get { return m_Table.Rows[m_Row][ordinal]; }
        }

        public bool Read()
        {
            return ++m_Row < m_Table.Rows.Count;
        }

        /// <summary>
        /// Does nothing here; the library's Close releases the reader and frees its connection for
        /// other commands.
        /// </summary>
        public void Close()
        {
        }
    }

    public class OleDbDataAdapter
    {
        public OleDbDataAdapter()
        {
        }

        public OleDbDataAdapter(string selectCommandText, string selectConnectionString)
        {
            SelectCommand = new OleDbCommand(selectCommandText, new OleDbConnection(selectConnectionString));
        }

        public OleDbCommand SelectCommand { get; set; }

        /// <summary>
        /// Fills the set's first table, made when the set has none.
        /// </summary>
        public int Fill(DataSet dataSet)
        {
            if (dataSet.Tables.Count == 0) dataSet.Tables.Add("Table");
            return Fill(dataSet.Tables[0]);
        }

        /// <summary>
        /// A closed connection is opened for the fill and closed after it.
        /// </summary>
        public int Fill(DataTable dataTable)
        {
            OleDbConnection connection = SelectCommand.Connection;
            bool opened = connection.State != ConnectionState.Open;
            if (opened) connection.Open();
            int count = dataTable.Rows.Count;
            try
            {
                connection.Fill(SelectCommand.CommandText, SelectCommand.Parameters, dataTable);
            }
            finally
            {
                if (opened) connection.Close();
            }
            return dataTable.Rows.Count - count;
        }
    }
}
