// Stand-in for SQL Server, which can't run here: the System.Data.SqlClient classes with the
// members DataBase.cs calls, handing on to SQLite (Mono.Data.Sqlite). "Data Source" is the folder
// of the database files (relative to the program's folder), "Initial Catalog" names the
// database, one <name>.db file each; "master" lists them in sys.databases. TSql.cs carries out
// the T-SQL.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;

namespace System.Data.SqlClient
{
    public sealed class SqlConnection : IDisposable
    {
        internal readonly string Folder;
        internal readonly string Catalog;
        internal SqliteConnection Sqlite;

        public SqlConnection(string connectionString)
        {
            var settings = new Common.DbConnectionStringBuilder { ConnectionString = connectionString };
            Folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, (string)settings["Data Source"]);
            Catalog = (string)settings["Initial Catalog"];
        }

        internal bool IsMaster
        {
            get { return string.Equals(Catalog, "master", StringComparison.OrdinalIgnoreCase); }
        }

        public ConnectionState State
        {
            get { return Sqlite == null ? ConnectionState.Closed : ConnectionState.Open; }
        }

        internal string FileOf(string database)
        {
            return Path.Combine(Folder, database + ".db");
        }

        public void Open()
        {
            if (!IsMaster && !File.Exists(FileOf(Catalog)))
                throw new Exception(string.Format("Cannot open database \"{0}\" requested by the login. The login failed.", Catalog));
            // Journal Mode=WAL: Mono.Data.Sqlite would otherwise set the file back to DELETE on
            // every open, which waits for every other process that has it open.
            var sqlite = new SqliteConnection(IsMaster ? "Data Source=:memory:" : "Journal Mode=WAL;Data Source=" + FileOf(Catalog));
            // DataBase uses no ambient transactions, and Mono's WCF leaves one behind on the
            // threads that open its hosts and channels; the connection stays out of it.
            using (new Transactions.TransactionScope(Transactions.TransactionScopeOption.Suppress))
                sqlite.Open();
            Sqlite = sqlite;
            // WAL and the busy timeout let another process (the worker) use the file at the same time.
            TSql.Query(Sqlite, IsMaster
                ? "ATTACH ':memory:' AS sys; CREATE TABLE sys.databases (name NVARCHAR(128) COLLATE NOCASE)"
                : "PRAGMA busy_timeout = 10000; PRAGMA journal_mode = WAL; CREATE TABLE IF NOT EXISTS sys_procedures (name NVARCHAR(128) PRIMARY KEY COLLATE NOCASE, definition NVARCHAR)");
        }

        public SqlTransaction BeginTransaction()
        {
            return new SqlTransaction(this);
        }

        public void Dispose()
        {
            if (Sqlite != null)
                Sqlite.Dispose();
            Sqlite = null;
        }
    }

    public sealed class SqlTransaction : IDisposable
    {
        private SqlConnection connection;

        internal SqlTransaction(SqlConnection connection)
        {
            TSql.Query(connection.Sqlite, "BEGIN");
            this.connection = connection;
        }

        public void Commit()
        {
            End("COMMIT");
        }

        public void Rollback()
        {
            End("ROLLBACK");
        }

        private void End(string sql)
        {
            if (connection == null)
                throw new InvalidOperationException("This SqlTransaction has completed; it is no longer usable.");
            TSql.Query(connection.Sqlite, sql);
            connection = null;
        }

        public void Dispose()
        {
            if (connection != null)
                Rollback();
        }
    }

    public sealed class SqlCommand : IDisposable
    {
        public SqlCommand()
        {
        }

        public SqlCommand(string cmdText, SqlConnection connection)
        {
            CommandText = cmdText;
            Connection = connection;
        }

        /// <summary>
        /// SQLite keeps one transaction per connection, so the transaction needs no passing on.
        /// </summary>
        public SqlCommand(string cmdText, SqlConnection connection, SqlTransaction transaction) : this(cmdText, connection)
        {
        }

        public string CommandText { get; set; }
        public SqlConnection Connection { get; set; }
        public CommandType CommandType { get; set; } = CommandType.Text;
        public SqlParameterCollection Parameters { get; } = new SqlParameterCollection();

        public int ExecuteNonQuery()
        {
            return Execute().Affected;
        }

        public object ExecuteScalar()
        {
            DataTable result = Execute().Result;
            return result != null && result.Rows.Count > 0 ? result.Rows[0][0] : null;
        }

        public SqlDataReader ExecuteReader()
        {
            return new SqlDataReader(Execute().Result ?? new DataTable());
        }

        internal TSql Execute()
        {
            if (Connection == null || Connection.State != ConnectionState.Open)
                throw new InvalidOperationException("The command needs an open connection.");
            // One command at a time on a connection: DataBase shares one between threads.
            lock (Connection)
            {
                var run = new TSql(Connection, Parameters);
                if (CommandType == CommandType.StoredProcedure)
                    run.Call(CommandText);
                else
                    run.Run(CommandText);
                return run;
            }
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Names match with or without '@' and in any case, as SQL Server matches them.
    /// </summary>
    public sealed class SqlParameter
    {
        public SqlParameter()
        {
        }

        /// <summary>
        /// The type is not kept: a value takes the type that the procedure or column declares.
        /// </summary>
        public SqlParameter(string parameterName, SqlDbType dbType)
        {
            ParameterName = parameterName;
        }

        public string ParameterName { get; set; }
        public ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public object Value { get; set; }

        internal string Name
        {
            get { return "@" + ParameterName.TrimStart('@'); }
        }
    }

    public sealed class SqlParameterCollection : IEnumerable<SqlParameter>
    {
        private readonly List<SqlParameter> items = new List<SqlParameter>();

        public SqlParameter this[string parameterName]
        {
            get
            {
                SqlParameter found = Find(parameterName);
                if (found == null)
                    throw new IndexOutOfRangeException(string.Format("An SqlParameter with ParameterName '{0}' is not contained by this SqlParameterCollection.", parameterName));
                return found;
            }
        }

        public SqlParameter Add(SqlParameter value)
        {
            items.Add(value);
            return value;
        }

        public SqlParameter Add(string parameterName, SqlDbType sqlDbType)
        {
            return Add(new SqlParameter(parameterName, sqlDbType));
        }

        public SqlParameter AddWithValue(string parameterName, object value)
        {
            return Add(new SqlParameter { ParameterName = parameterName, Value = value });
        }

        internal SqlParameter Find(string name)
        {
            return items.FirstOrDefault(p => string.Equals(p.Name, "@" + name.TrimStart('@'), StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerator<SqlParameter> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The rows of the command's last result, read in full when the command runs.
    /// </summary>
    public sealed class SqlDataReader : IDisposable
    {
        private readonly DataTableReader rows;

        internal SqlDataReader(DataTable result)
        {
            rows = result.CreateDataReader();
        }

        public object this[string name]
        {
            get { return rows[name]; }
        }

        public bool Read()
        {
            return rows.Read();
        }

        public int GetInt32(int i)
        {
            return rows.GetInt32(i);
        }

        public string GetString(int i)
        {
            return rows.GetString(i);
        }

        public bool GetBoolean(int i)
        {
            return rows.GetBoolean(i);
        }

        public void Dispose()
        {
            rows.Dispose();
        }
    }

    public sealed class SqlDataAdapter : IDisposable
    {
        private readonly SqlCommand command;

        public SqlDataAdapter(SqlCommand selectCommand)
        {
            command = selectCommand;
        }

        public SqlDataAdapter(string selectCommandText, SqlConnection selectConnection) : this(new SqlCommand(selectCommandText, selectConnection))
        {
        }

        public int Fill(DataTable dataTable)
        {
            DataTable result = command.Execute().Result ?? new DataTable();
            dataTable.Load(result.CreateDataReader());
            return result.Rows.Count;
        }

        public void Dispose()
        {
        }
    }
}
