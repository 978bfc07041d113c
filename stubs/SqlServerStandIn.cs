// Stand-in for SQL Server: an ADO.NET provider that LINQ to SQL's SqlProvider can drive, handing
// every call on to SQLite (Mono.Data.Sqlite). It reports a SQL Server 2008 version and rewrites
// only the T-SQL that SQLite cannot run: TOP (n), the identity read after an insert and
// OUTER APPLY.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Stubs.SqlServer
{
    public sealed class SqlServerStandInFactory : DbProviderFactory
    {
        public static readonly SqlServerStandInFactory Instance = new SqlServerStandInFactory();

        public override DbConnection CreateConnection() { return new StandInConnection(); }
        public override DbCommand CreateCommand() { return new StandInCommand(new SqliteCommand(), null); }
        public override DbParameter CreateParameter() { return new SqliteParameter(); }
    }

    public sealed class StandInConnection : DbConnection
    {
        private readonly SqliteConnection _inner = new SqliteConnection();
        private string _connectionString;

        internal SqliteConnection Inner { get { return _inner; } }

        public override string ConnectionString
        {
            get { return _connectionString; }
            set
            {
                _connectionString = value;
                // |DataDirectory| names the application's data folder, as in other ADO.NET providers.
                string dataDirectory = AppDomain.CurrentDomain.GetData("DataDirectory") as string
                    ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data");
                _inner.ConnectionString = (value ?? "").Replace("|DataDirectory|", dataDirectory + Path.DirectorySeparatorChar);
            }
        }

        public override string Database { get { return _inner.Database; } }
        public override string DataSource { get { return _inner.DataSource; } }
        /// <summary>
        /// A fixed SQL Server 2008 version string is reported whatever the data source, where
        /// SqlConnection reports the version of the server it is connected to.
        /// </summary>
        public override string ServerVersion { get { return "10.00.1600"; } }
        public override ConnectionState State { get { return _inner.State; } }
        public override void ChangeDatabase(string databaseName) { _inner.ChangeDatabase(databaseName); }
        public override void Close() { _inner.Close(); }
        public override void Open() { _inner.Open(); }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return new StandInTransaction(this, _inner.BeginTransaction());
        }

        protected override DbCommand CreateDbCommand()
        {
            return new StandInCommand(_inner.CreateCommand(), this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _inner.Dispose();
            base.Dispose(disposing);
        }
    }

    public sealed class StandInTransaction : DbTransaction
    {
        private readonly StandInConnection _connection;
        internal readonly SqliteTransaction Inner;

        internal StandInTransaction(StandInConnection connection, SqliteTransaction inner)
        {
            _connection = connection;
            Inner = inner;
        }

        protected override DbConnection DbConnection { get { return _connection; } }
        public override IsolationLevel IsolationLevel { get { return Inner.IsolationLevel; } }
        public override void Commit() { Inner.Commit(); }
        public override void Rollback() { Inner.Rollback(); }
    }

    public sealed class StandInCommand : DbCommand
    {
        private readonly SqliteCommand _inner;
        private StandInConnection _connection;
        private StandInTransaction _transaction;

        internal StandInCommand(SqliteCommand inner, StandInConnection connection)
        {
            _inner = inner;
            _connection = connection;
        }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get { return _inner.CommandTimeout; } set { _inner.CommandTimeout = value; } }
        public override CommandType CommandType { get { return _inner.CommandType; } set { _inner.CommandType = value; } }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get { return _inner.UpdatedRowSource; } set { _inner.UpdatedRowSource = value; } }
        protected override DbParameterCollection DbParameterCollection { get { return _inner.Parameters; } }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
            set
            {
                _connection = (StandInConnection)value;
                _inner.Connection = _connection == null ? null : _connection.Inner;
            }
        }

        protected override DbTransaction DbTransaction
        {
            get { return _transaction; }
            set
            {
                _transaction = (StandInTransaction)value;
                _inner.Transaction = _transaction == null ? null : _transaction.Inner;
            }
        }

        public override void Cancel() { _inner.Cancel(); }
        /// <summary>
        /// This does nothing, where SqlCommand.Prepare prepares the command on the server.
        /// </summary>
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return _inner.CreateParameter(); }

        public override int ExecuteNonQuery()
        {
            // SQL Server runs the T-SQL as sent. Here the text is translated for SQLite on each
            // execution, and CommandText keeps the untranslated text.
            _inner.CommandText = SqliteDialect.Rewrite(CommandText);
            return _inner.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            _inner.CommandText = SqliteDialect.Rewrite(CommandText);
            return _inner.ExecuteScalar();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            _inner.CommandText = SqliteDialect.Rewrite(CommandText);
            return _inner.ExecuteReader(behavior);
        }
    }

    /// <summary>
    /// Turns the T-SQL that SqlProvider writes into SQL that SQLite runs.
    /// </summary>
    public static class SqliteDialect
    {
        private static readonly Regex ScopeIdentity = new Regex(@"\s*SELECT\s+CONVERT\(Int,\s*SCOPE_IDENTITY\(\)\)", RegexOptions.IgnoreCase);
        private static readonly Regex Top = new Regex(@"SELECT\s+TOP\s*\((\d+)\)\s*", RegexOptions.IgnoreCase);
        private static readonly Regex OuterApply = new Regex(@"OUTER APPLY\s*\(", RegexOptions.IgnoreCase);
        private static readonly Regex ApplyAlias = new Regex(@"^\s*AS\s+(\[\w+\])");
        private static readonly Regex FromSource = new Regex(@"^(\[\w+\])\s+AS\s+(\[\w+\])\s+WHERE\s+(.*)$", RegexOptions.Singleline);

        public static string Rewrite(string sql)
        {
            if (string.IsNullOrEmpty(sql)) return sql;
            sql = ScopeIdentity.Replace(sql, ";\nSELECT last_insert_rowid()");
            sql = RewriteOuterApply(sql);
            return RewriteTop(sql);
        }

        // OUTER APPLY (SELECT TOP (1) <list> FROM [T] AS [tN] WHERE <cond>) AS [tM] becomes a LEFT
        // JOIN on the rowid of the first row that the condition finds.
        private static string RewriteOuterApply(string sql)
        {
            Match m;
            while ((m = OuterApply.Match(sql)).Success)
            {
                int open = m.Index + m.Length;
                int close = ClosingParenthesis(sql, open);
                if (close < 0) throw new NotSupportedException("Unbalanced parentheses: " + sql);
                string inner = sql.Substring(open, close - open);
                Match alias = ApplyAlias.Match(sql.Substring(close + 1));
                Match top = Top.Match(inner);
                int from = IndexAtDepthZero(inner, " FROM ", top.Index + top.Length);
                Match source = from < 0 ? Match.Empty : FromSource.Match(inner.Substring(from + 6).Trim());
                if (!alias.Success || !top.Success || top.Index != inner.IndexOf("SELECT", StringComparison.OrdinalIgnoreCase) || !source.Success || top.Groups[1].Value != "1")
                {
                    // Any other OUTER APPLY throws here, where SQL Server would run it: only a TOP
                    // (1) subquery over one "[T] AS [tN] WHERE ..." source with an alias is
                    // handled.
                    throw new NotSupportedException("OUTER APPLY form not handled by the SQLite stand-in: " + inner);
                }
                string list = inner.Substring(top.Index + top.Length, from - top.Index - top.Length);
                string table = source.Groups[1].Value, tableAlias = source.Groups[2].Value, condition = source.Groups[3].Value;
                string joined = string.Format(
                    "LEFT JOIN (SELECT {0}, {2}.rowid AS [__rowid] FROM {1} AS {2}) AS {3} ON {3}.[__rowid] = (SELECT {2}.rowid FROM {1} AS {2} WHERE {4} LIMIT 1)",
                    list, table, tableAlias, alias.Groups[1].Value, condition);
                sql = sql.Substring(0, m.Index) + joined + sql.Substring(close + 1 + alias.Length);
            }
            return sql;
        }

        // SELECT TOP (n) ... becomes SELECT ... LIMIT n, the LIMIT closing that same SELECT.
        private static string RewriteTop(string sql)
        {
            Match m;
            while ((m = Top.Match(sql)).Success)
            {
                int end = ClosingParenthesis(sql, m.Index + m.Length);
                // A TOP inside a parenthesised subquery gets its LIMIT before that subquery's ')';
                // otherwise the LIMIT goes at the end of the text. For example, "SELECT TOP (1)
                // [t0].[A] FROM [T] AS [t0]" runs as "SELECT [t0].[A] FROM [T] AS [t0] LIMIT 1".
                if (end < 0) end = sql.TrimEnd().Length;
                sql = sql.Substring(0, end) + " LIMIT " + m.Groups[1].Value + sql.Substring(end);
                sql = sql.Substring(0, m.Index) + "SELECT " + sql.Substring(m.Index + m.Length);
            }
            return sql;
        }

        // The index of the ')' that closes the parenthesis open at start, or -1 when none does.
        private static int ClosingParenthesis(string sql, int start)
        {
            int depth = 0;
            for (int i = start; i < sql.Length; i++)
            {
                i = SkipQuoted(sql, i);
                if (i >= sql.Length) break;
                if (sql[i] == '(') depth++;
                else if (sql[i] == ')' && depth-- == 0) return i;
            }
            return -1;
        }

        private static int IndexAtDepthZero(string sql, string token, int start)
        {
            int depth = 0;
            for (int i = start; i < sql.Length; i++)
            {
                i = SkipQuoted(sql, i);
                if (i >= sql.Length) break;
                if (sql[i] == '(') depth++;
                else if (sql[i] == ')') depth--;
                else if (depth == 0 && string.CompareOrdinal(sql, i, token, 0, token.Length) == 0) return i;
            }
            return -1;
        }

        // Steps over a '...' literal or a [...] name starting at i, returning the index of its
        // closing character.
        private static int SkipQuoted(string sql, int i)
        {
            char close = sql[i] == '\'' ? '\'' : sql[i] == '[' ? ']' : '\0';
            if (close == '\0') return i;
            int end = sql.IndexOf(close, i + 1);
            return end < 0 ? sql.Length : end;
        }
    }
}
