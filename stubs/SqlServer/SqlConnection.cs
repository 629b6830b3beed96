// SQL Server's stand-in where the build is not on Windows: not SQL Server. Each database (Initial Catalog)
// is the SQLite file App_Data/<catalog>.db, and the T-SQL forms that the project writes are rewritten
// into SQLite's before they run. It takes the place of System.Data's SqlConnection (warning CS0436).
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlClient
{
    public class SqlConnection : DbConnection
    {
        private SqliteConnection sqlite;
        private string connectionString;
        private string database;

        public SqlConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString
        {
            get => connectionString;
            set
            {
                connectionString = value;
                // Only Initial Catalog is read: the server, user and password in the string are
                // ignored, whereas SQL Server uses them to connect and sign in.
                var builder = new DbConnectionStringBuilder { ConnectionString = value };
                database = builder.TryGetValue("Initial Catalog", out var catalog) ? (string)catalog : null;
                var folder = AppDomain.CurrentDomain.GetData("DataDirectory") as string
                             ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data");
                // ReadWrite: an unknown database fails to open, as on SQL Server
                sqlite = new SqliteConnection(new SqliteConnectionStringBuilder
                {
                    DataSource = Path.Combine(folder, database + ".db"),
                    Mode = SqliteOpenMode.ReadWrite
                }.ToString());
            }
        }

        public override string Database => database;
        public override string DataSource => sqlite.DataSource;
        public override string ServerVersion => sqlite.ServerVersion;
        public override ConnectionState State => sqlite.State;

        public override void Open()
        {
            sqlite.Open();
            // SQL Server has GETDATE built in and returns a datetime; here it is registered on
            // each open and returns local time as text.
            sqlite.CreateFunction("GETDATE", () => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
        }

        public override void Close() => sqlite.Close();

        /// <summary>
        /// SqlConnection switches the catalog of an open connection; this always throws.
        /// </summary>
        public override void ChangeDatabase(string databaseName) => throw new NotSupportedException();

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => sqlite.BeginTransaction(isolationLevel);

        protected override DbCommand CreateDbCommand() => new TSqlCommand(sqlite.CreateCommand(), this);

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                sqlite.Dispose();
            base.Dispose(disposing);
        }
    }

    // runs the command's T-SQL on SQLite
    internal class TSqlCommand : DbCommand
    {
        private readonly SqliteCommand sqlite;
        private DbConnection connection;

        public TSqlCommand(SqliteCommand sqlite, DbConnection connection)
        {
            this.sqlite = sqlite;
            this.connection = connection;
        }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get => sqlite.CommandTimeout; set => sqlite.CommandTimeout = value; }
        public override CommandType CommandType { get => sqlite.CommandType; set => sqlite.CommandType = value; }
        public override UpdateRowSource UpdatedRowSource { get => sqlite.UpdatedRowSource; set => sqlite.UpdatedRowSource = value; }
        public override bool DesignTimeVisible { get; set; }
        protected override DbConnection DbConnection { get => connection; set => connection = value; }
        protected override DbParameterCollection DbParameterCollection => sqlite.Parameters;
        protected override DbTransaction DbTransaction { get => sqlite.Transaction; set => sqlite.Transaction = (SqliteTransaction)value; }

        public override void Cancel() => sqlite.Cancel();
        /// <summary>
        /// Does nothing, whereas SqlCommand.Prepare asks the server to prepare the statement.
        /// </summary>
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() => sqlite.CreateParameter();

        public override int ExecuteNonQuery()
        {
            sqlite.CommandText = Rewrite(CommandText);
            return sqlite.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            sqlite.CommandText = Rewrite(CommandText);
            return sqlite.ExecuteScalar();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            sqlite.CommandText = Rewrite(CommandText);
            return new TSqlDataReader(sqlite.ExecuteReader(behavior));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                sqlite.Dispose();
            base.Dispose(disposing);
        }

        private const RegexOptions Options = RegexOptions.IgnoreCase;

        // only the T-SQL forms that the project writes
        internal static string Rewrite(string sql)
        {
            sql = Regex.Replace(sql, @"\bdbo\.f_split\(\s*(@\w+)\s*,\s*','\s*\)",
                m => "(WITH RECURSIVE split(val, rest) AS (SELECT '', " + m.Groups[1].Value + " || ',' UNION ALL " +
                     "SELECT trim(substr(rest, 1, instr(rest, ',') - 1)), substr(rest, instr(rest, ',') + 1) FROM split WHERE rest <> '') " +
                     "SELECT val FROM split WHERE val <> '')", Options);
            sql = Regex.Replace(sql, @"\[dbo\]\.|\bdbo\.", "", Options);
            sql = Regex.Replace(sql, @"\bISNULL\(", "IFNULL(", Options);
            sql = Regex.Replace(sql, @"\bSCOPE_IDENTITY\(\)", "last_insert_rowid()", Options);
            sql = Regex.Replace(sql, @"\bDELETE\s+(?!FROM\b)(\w+)\s+WHERE\b", "DELETE FROM $1 WHERE", Options);

            Match top;
            while ((top = Regex.Match(sql, @"\bTOP\s*(\(\s*(\d+)\s*\)|(\d+))", Options)).Success)
            {
                var count = top.Groups[2].Success ? top.Groups[2].Value : top.Groups[3].Value;
                var end = EndOfSelect(sql, top.Index + top.Length);
                sql = sql.Substring(0, end) + " LIMIT " + count + sql.Substring(end);
                sql = sql.Remove(top.Index, top.Length);
            }
            return sql;
        }

        // where the SELECT that starts before from ends: its closing parenthesis, a semicolon or the end
        private static int EndOfSelect(string sql, int from)
        {
            var depth = 0;
            var quoted = false;
            for (var i = from; i < sql.Length; i++)
            {
                var c = sql[i];
                if (c == '\'')
                    quoted = !quoted;
                else if (quoted)
                    continue;
                else if (c == '(')
                    depth++;
                else if (c == ')' && depth-- == 0)
                    return i;
                else if (c == ';' && depth == 0)
                    return i;
            }
            return sql.Length;
        }
    }

    // SQLite types each value, not each column: a DECIMAL column gives decimals in every row, as on SQL Server
    internal class TSqlDataReader : DbDataReader
    {
        private readonly SqliteDataReader sqlite;

        public TSqlDataReader(SqliteDataReader sqlite)
        {
            this.sqlite = sqlite;
        }

        private bool IsDecimal(int ordinal) =>
            Regex.IsMatch(sqlite.GetDataTypeName(ordinal), @"^(DECIMAL|NUMERIC|MONEY)", RegexOptions.IgnoreCase);

        public override Type GetFieldType(int ordinal) => IsDecimal(ordinal) ? typeof(decimal) : sqlite.GetFieldType(ordinal);

        public override object GetValue(int ordinal) =>
            IsDecimal(ordinal) && !sqlite.IsDBNull(ordinal) ? sqlite.GetDecimal(ordinal) : sqlite.GetValue(ordinal);

        public override object this[int ordinal] => GetValue(ordinal);
        public override object this[string name] => GetValue(GetOrdinal(name));
        public override int Depth => sqlite.Depth;
        public override int FieldCount => sqlite.FieldCount;
        public override bool HasRows => sqlite.HasRows;
        public override bool IsClosed => sqlite.IsClosed;
        public override int RecordsAffected => sqlite.RecordsAffected;
        public override bool GetBoolean(int ordinal) => sqlite.GetBoolean(ordinal);
        public override byte GetByte(int ordinal) => sqlite.GetByte(ordinal);
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => sqlite.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        public override char GetChar(int ordinal) => sqlite.GetChar(ordinal);
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => sqlite.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        public override string GetDataTypeName(int ordinal) => sqlite.GetDataTypeName(ordinal);
        public override DateTime GetDateTime(int ordinal) => sqlite.GetDateTime(ordinal);
        public override decimal GetDecimal(int ordinal) => sqlite.GetDecimal(ordinal);
        public override double GetDouble(int ordinal) => sqlite.GetDouble(ordinal);
        public override Collections.IEnumerator GetEnumerator() => new DbEnumerator(this);
        public override float GetFloat(int ordinal) => sqlite.GetFloat(ordinal);
        public override Guid GetGuid(int ordinal) => sqlite.GetGuid(ordinal);
        public override short GetInt16(int ordinal) => sqlite.GetInt16(ordinal);
        public override int GetInt32(int ordinal) => sqlite.GetInt32(ordinal);
        public override long GetInt64(int ordinal) => sqlite.GetInt64(ordinal);
        public override string GetName(int ordinal) => sqlite.GetName(ordinal);
        public override int GetOrdinal(string name) => sqlite.GetOrdinal(name);
        public override string GetString(int ordinal) => sqlite.GetString(ordinal);
        public override int GetValues(object[] values)
        {
            var count = Math.Min(values.Length, FieldCount);
            for (var i = 0; i < count; i++)
                values[i] = GetValue(i);
            return count;
        }
        public override bool IsDBNull(int ordinal) => sqlite.IsDBNull(ordinal);
        public override bool NextResult() => sqlite.NextResult();
        public override bool Read() => sqlite.Read();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                sqlite.Dispose();
            base.Dispose(disposing);
        }
    }
}
