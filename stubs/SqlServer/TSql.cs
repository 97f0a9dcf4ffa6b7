// Part of the SQL Server stand-in (SqlClient.cs): carries out T-SQL with SQLite. A small
// interpreter runs IF/ELSE, BEGIN/END, DECLARE, SET, SELECT @var =, EXEC, CREATE DATABASE and
// CREATE PROCEDURE; every other statement goes to SQLite with its T-SQL forms translated.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlClient
{
    internal sealed class TSql
    {
        private static readonly Regex Token = new Regex(@"\s+|--[^\n]*|/\*[\s\S]*?\*/|([Nn]?'(?:[^']|'')*'|\[[^\]]*\]|""[^""]*""|@@?\w+|\d+\.\d+|\w+|[<>!]=|<>|.)");

        /// <summary>
        /// Words that begin a statement: T-SQL needs no ';', so a statement ends before them.
        /// </summary>
        private static readonly HashSet<string> Starts = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "SELECT", "INSERT", "UPDATE", "DELETE", "SET", "DECLARE", "IF", "ELSE", "BEGIN", "END", "EXEC", "EXECUTE", "CREATE"
        };

        private readonly SqlConnection connection;
        private readonly SqlParameterCollection parameters;
        // Variables, the command's parameters among them, by name with '@'; types as declared.
        private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private List<string> tokens;
        private int at;

        /// <summary>
        /// The last result set (a SELECT, or OUTPUT rows) and the rows that INSERT, UPDATE and DELETE changed.
        /// </summary>
        internal DataTable Result;
        internal int Affected;

        internal TSql(SqlConnection connection, SqlParameterCollection parameters)
        {
            this.connection = connection;
            this.parameters = parameters;
            if (connection.IsMaster)
            {
                // The list is rebuilt from the .db files in the connection's folder whenever a
                // TSql is made on master. SQL Server keeps sys.databases itself, as a catalog view
                // of its databases.
                Query(connection.Sqlite, "DELETE FROM sys.databases");
                foreach (string file in Directory.GetFiles(connection.Folder, "*.db"))
                    Query(connection.Sqlite, "INSERT INTO sys.databases (name) VALUES (@name)", new Dictionary<string, object> { { "@name", Path.GetFileNameWithoutExtension(file) } });
            }
        }

        internal void Run(string text)
        {
            // As with SQL Server, a parameter whose value is null (not DBNull) is not supplied.
            foreach (SqlParameter parameter in parameters.Where(p => p.Value != null))
                values[parameter.Name] = parameter.Value;
            Batch(text);
        }

        /// <summary>
        /// Runs a procedure kept by CREATE PROCEDURE with the command's parameters, and writes its
        /// OUTPUT parameters back into the command's.
        /// </summary>
        internal void Call(string name)
        {
            DataTable found = Query(connection.Sqlite, "SELECT definition FROM sys_procedures WHERE name = @name", new Dictionary<string, object> { { "@name", name } });
            if (found.Rows.Count == 0)
                throw new Exception(string.Format("Could not find stored procedure '{0}'.", name));
            tokens = Tokens((string)found.Rows[0][0]);
            int body = tokens.FindIndex(t => Is(t, "AS"));
            var outputs = new List<string>();
            foreach (List<string> declared in Split(tokens.Take(body)).Where(p => p.Count > 0))
            {
                string variable = declared[0];
                types[variable] = declared[1];
                if (Is(declared.Last(), "OUTPUT") || Is(declared.Last(), "OUT"))
                {
                    outputs.Add(variable);
                    declared.RemoveAt(declared.Count - 1);
                }
                SqlParameter given = parameters.Find(variable);
                int equals = declared.IndexOf("=");
                if (given != null && given.Value != null)
                    values[variable] = Typed(given.Value, declared[1]);
                else if (equals > 0)
                    values[variable] = Typed(Evaluate(declared.Skip(equals + 1)), declared[1]);
                else
                    throw new Exception(string.Format("Procedure or function '{0}' expects parameter '{1}', which was not supplied.", name, variable));
            }
            foreach (SqlParameter parameter in parameters)
                if (!types.ContainsKey(parameter.Name))
                    throw new Exception(string.Format("{0} is not a parameter for procedure {1}.", parameter.Name, name));
            for (at = body + 1; at < tokens.Count;)
                Statement(true);
            foreach (string variable in outputs)
            {
                SqlParameter given = parameters.Find(variable);
                if (given != null && given.Direction != ParameterDirection.Input)
                    given.Value = values[variable];
            }
        }

        private void Batch(string text)
        {
            tokens = Tokens(text);
            for (at = 0; at < tokens.Count;)
                Statement(true);
        }

        private static List<string> Tokens(string text)
        {
            return Token.Matches(text).Cast<Match>().Where(m => m.Groups[1].Success).Select(m => m.Groups[1].Value).ToList();
        }

        /// <summary>
        /// Reads one statement at the current token; carries it out only when run is true, so the
        /// branch an IF does not take is read past.
        /// </summary>
        private void Statement(bool run)
        {
            string word = At(tokens, at);
            if (word == ";")
            {
                at++;
            }
            else if (Is(word, "BEGIN"))
            {
                at++;
                while (!Is(At(tokens, at), "END"))
                {
                    if (at >= tokens.Count)
                        throw new Exception("Incorrect syntax: BEGIN without END.");
                    Statement(run);
                }
                at++;
            }
            else if (Is(word, "IF"))
            {
                at++;
                var test = new List<string> { "CASE", "WHEN" };
                test.AddRange(Take(false));
                test.AddRange(new[] { "THEN", "1", "ELSE", "0", "END" });
                bool yes = run && Convert.ToInt32(Evaluate(test)) == 1;
                Statement(run && yes);
                if (Is(At(tokens, at), "ELSE"))
                {
                    at++;
                    Statement(run && !yes);
                }
            }
            else
            {
                List<string> statement = Take(true);
                if (run)
                    Simple(statement);
            }
        }

        /// <summary>
        /// Takes the tokens of a statement (or of an IF's condition): up to ';' or the next word
        /// that begins a statement outside brackets and CASE. CREATE PROCEDURE takes the batch.
        /// </summary>
        private List<string> Take(bool statement)
        {
            var taken = new List<string>();
            bool procedure = statement && Is(At(tokens, at), "CREATE") && (Is(At(tokens, at + 1), "PROCEDURE") || Is(At(tokens, at + 1), "PROC"));
            for (int depth = 0, cases = 0; at < tokens.Count; at++)
            {
                string t = tokens[at];
                if (depth == 0 && cases == 0 && !procedure)
                {
                    if (t == ";")
                    {
                        at++;
                        break;
                    }
                    bool updateSet = Is(t, "SET") && Is(At(taken, 0), "UPDATE") && !taken.Any(x => Is(x, "SET"));
                    if (Starts.Contains(t) && (taken.Count > 0 || !statement) && !updateSet)
                        break;
                }
                depth += t == "(" ? 1 : t == ")" ? -1 : 0;
                cases += Is(t, "CASE") ? 1 : Is(t, "END") && cases > 0 ? -1 : 0;
                taken.Add(t);
            }
            return taken;
        }

        private void Simple(List<string> s)
        {
            string first = s[0].ToUpperInvariant();
            if (first == "DECLARE")
            {
                foreach (List<string> declared in Split(s.Skip(1)))
                {
                    // Only the word after the name is kept as the type, so VARCHAR(10) is stored
                    // as VARCHAR and the length is ignored. A longer string stays whole here,
                    // where SQL Server cuts it to ten characters.
                    types[declared[0]] = declared[1];
                    values[declared[0]] = DBNull.Value;
                    int equals = declared.IndexOf("=");
                    if (equals > 0)
                        Set(declared[0], Evaluate(declared.Skip(equals + 1)));
                }
            }
            else if (first == "SET" && At(s, 1).StartsWith("@"))
            {
                Set(s[1], Evaluate(s.Skip(3)));
            }
            else if (first == "SELECT" && At(s, 1).StartsWith("@") && At(s, 2) == "=")
            {
                SelectInto(s);
            }
            else if (first == "EXEC" || first == "EXECUTE")
            {
                // EXEC here evaluates the rest of the statement as text and runs that text as a
                // new batch with no parameters, so only dynamic SQL such as EXEC (@sql) works. SQL
                // Server's EXEC also calls a stored procedure by name, which this stub does not.
                var inner = new TSql(connection, new SqlParameterCollection());
                inner.Batch(Convert.ToString(Evaluate(s.Skip(1))));
                Result = inner.Result ?? Result;
                Affected += inner.Affected;
            }
            else if (first == "CREATE" && Is(At(s, 1), "DATABASE"))
            {
                string name = s[2].Trim('[', ']', '"');
                if (File.Exists(connection.FileOf(name)))
                    throw new Exception(string.Format("Database '{0}' already exists. Choose a different database name.", name));
                SqliteConnection.CreateFile(connection.FileOf(name));
            }
            else if (first == "CREATE" && (Is(At(s, 1), "PROCEDURE") || Is(At(s, 1), "PROC")))
            {
                // SQL Server keeps a procedure's text as written and checks its syntax at CREATE.
                // Here the body's tokens are joined by single spaces, which drops comments and
                // layout, and the body is not parsed until Call runs it.
                Query(connection.Sqlite, "INSERT INTO sys_procedures (name, definition) VALUES (@name, @definition)",
                    new Dictionary<string, object> { { "@name", s[2].Trim('[', ']', '"') }, { "@definition", string.Join(" ", s.Skip(3)) } });
            }
            else
            {
                Result = Sql(s) ?? Result;
            }
        }

        /// <summary>
        /// SELECT @a = x, @b = y FROM ...: as in SQL Server the last row sets the variables, and no
        /// row leaves them as they were.
        /// </summary>
        private void SelectInto(List<string> s)
        {
            int from = 1;
            for (int depth = 0; from < s.Count && !(depth == 0 && Is(s[from], "FROM")); from++)
                depth += s[from] == "(" ? 1 : s[from] == ")" ? -1 : 0;
            List<List<string>> items = Split(s.Skip(1).Take(from - 1));
            var select = new List<string> { "SELECT" };
            foreach (List<string> item in items)
            {
                if (select.Count > 1)
                    select.Add(",");
                select.AddRange(item.Skip(2));
            }
            select.AddRange(s.Skip(from));
            DataTable rows = Sql(select);
            if (rows.Rows.Count > 0)
            {
                for (int i = 0; i < items.Count; i++)
                    Set(items[i][0], rows.Rows[rows.Rows.Count - 1][i]);
            }
        }

        private void Set(string variable, object value)
        {
            if (!values.ContainsKey(variable))
                throw Undeclared(variable);
            string type;
            types.TryGetValue(variable, out type);
            values[variable] = Typed(value, type ?? "");
        }

        private object Evaluate(IEnumerable<string> expression)
        {
            DataTable result = Sql(new[] { "SELECT" }.Concat(expression).ToList());
            return result.Rows.Count > 0 ? result.Rows[0][0] : DBNull.Value;
        }

        private DataTable Sql(List<string> s)
        {
            var arguments = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (string variable in s.Where(t => t.StartsWith("@")))
            {
                if (!values.ContainsKey(variable))
                    throw Undeclared(variable);
                arguments[variable] = values[variable];
            }
            int affected;
            DataTable result = Query(connection.Sqlite, ToSqlite(s), arguments, out affected);
            Affected += affected;
            return result;
        }

        private static Exception Undeclared(string variable)
        {
            return new Exception(string.Format("Must declare the scalar variable \"{0}\".", variable));
        }

        /// <summary>
        /// Writes a statement's tokens as SQLite, translating the T-SQL forms. Bracketed names
        /// stay: SQLite reads [name] as SQL Server does.
        /// </summary>
        private static string ToSqlite(List<string> s)
        {
            var sql = new List<string>();
            string end = "";
            bool identity = false;
            // Only a '+' next to a text literal becomes '||'. For @a + @b with two text variables
            // the '+' stays, and SQLite computes it as numeric addition, where SQL Server joins
            // the two strings.
            for (int i = 0; i < s.Count; i++)
            {
                string t = s[i];
                if (Is(t, "TOP") && Is(At(s, i - 1), "SELECT"))
                {
                    // SELECT TOP n ...: SELECT ... LIMIT n
                    end = " LIMIT " + s[++i];
                }
                else if (Is(t, "OUTPUT") && Is(At(s, i + 1), "INSERTED"))
                {
                    // OUTPUT INSERTED.a, INSERTED.b: RETURNING a, b at the end
                    var columns = new List<string>();
                    for (; Is(At(s, i + 1), "INSERTED"); i += At(s, i + 4) == "," ? 4 : 3)
                        columns.Add(s[i + 3]);
                    end = " RETURNING " + string.Join(", ", columns);
                }
                else if (Is(t, "IDENTITY") && At(s, i + 1) == "(")
                {
                    // INT IDENTITY(1,1) PRIMARY KEY: INTEGER PRIMARY KEY AUTOINCREMENT
                    sql[sql.Count - 1] = "INTEGER";
                    i = Close(s, i + 1);
                    identity = true;
                }
                else if (Is(t, "KEY") && identity)
                {
                    sql.Add("KEY AUTOINCREMENT");
                    identity = false;
                }
                else if (Is(t, "MAX") && At(s, i - 1) == "(" && At(s, i + 1) == ")")
                {
                    // NVARCHAR(MAX): NVARCHAR
                    sql.RemoveAt(sql.Count - 1);
                    i++;
                }
                else if (Is(t, "SCOPE_IDENTITY"))
                {
                    sql.Add("last_insert_rowid");
                }
                else if (Is(t, "QUOTENAME") && At(s, i + 1) == "(")
                {
                    int close = Close(s, i + 1);
                    // A ']' inside the name is not doubled here, unlike SQL Server's QUOTENAME,
                    // which turns a]b into [a]]b].
                    sql.Add("('[' || " + ToSqlite(s.GetRange(i + 1, close - i)) + " || ']')");
                    i = close;
                }
                else if (t == "+" && (IsText(At(s, i - 1)) || IsText(At(s, i + 1))))
                {
                    // '...' + x joins text
                    sql.Add("||");
                }
                else
                {
                    // N'...': '...'
                    sql.Add(IsText(t) && t[0] != '\'' ? t.Substring(1) : t);
                }
            }
            return string.Join(" ", sql) + end;
        }

        /// <summary>
        /// Runs SQLite text and returns its last result set (null when it has none), each value in
        /// the type its column declares.
        /// </summary>
        internal static DataTable Query(SqliteConnection db, string sql, IDictionary<string, object> arguments = null)
        {
            int affected;
            return Query(db, sql, arguments, out affected);
        }

        private static DataTable Query(SqliteConnection db, string sql, IDictionary<string, object> arguments, out int affected)
        {
            using (var command = new SqliteCommand(sql, db))
            {
                foreach (KeyValuePair<string, object> argument in arguments ?? new Dictionary<string, object>())
                    command.Parameters.Add(new SqliteParameter(argument.Key, argument.Value));
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    DataTable result = null;
                    do
                    {
                        if (reader.FieldCount == 0)
                            continue;
                        result = new DataTable();
                        var rows = new List<object[]>();
                        while (reader.Read())
                        {
                            var row = new object[reader.FieldCount];
                            for (int i = 0; i < row.Length; i++)
                                row[i] = Typed(reader.GetValue(i), reader.GetDataTypeName(i) ?? "");
                            rows.Add(row);
                        }
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            object sample = rows.Select(row => row[i]).FirstOrDefault(v => v != DBNull.Value);
                            result.Columns.Add(reader.GetName(i), sample == null ? typeof(object) : sample.GetType());
                        }
                        foreach (object[] row in rows)
                            result.Rows.Add(row);
                    }
                    while (reader.NextResult());
                    affected = Math.Max(reader.RecordsAffected, 0);
                    return result;
                }
            }
        }

        /// <summary>
        /// A value in the .NET type SQL Server gives its declared type: INT as Int32, BIT as
        /// Boolean, DATETIME as DateTime, (N)VARCHAR as String. SQLite's 64-bit integers from
        /// expressions (COUNT, SUM, variables) come back as Int32, as SQL Server's int.
        /// </summary>
        internal static object Typed(object value, string type)
        {
            if (value == null || value == DBNull.Value)
                return DBNull.Value;
            type = type.ToUpperInvariant();
            if (type.StartsWith("INT") || type == "" && value is long && (long)value == (int)(long)value)
                return Convert.ToInt32(value);
            if (type == "BIT")
                return Convert.ToBoolean(value);
            if (type.StartsWith("DATE"))
                return Convert.ToDateTime(value);
            if (type.Contains("CHAR"))
                return Convert.ToString(value);
            return value;
        }

        private static List<List<string>> Split(IEnumerable<string> s)
        {
            var parts = new List<List<string>> { new List<string>() };
            int depth = 0;
            foreach (string t in s)
            {
                depth += t == "(" ? 1 : t == ")" ? -1 : 0;
                if (t == "," && depth == 0)
                    parts.Add(new List<string>());
                else
                    parts[parts.Count - 1].Add(t);
            }
            return parts;
        }

        private static int Close(List<string> s, int open)
        {
            for (int depth = 0, i = open; i < s.Count; i++)
            {
                depth += s[i] == "(" ? 1 : s[i] == ")" ? -1 : 0;
                if (depth == 0)
                    return i;
            }
            throw new Exception("Incorrect syntax: '(' without ')'.");
        }

        private static string At(List<string> s, int i)
        {
            return i >= 0 && i < s.Count ? s[i] : "";
        }

        private static bool Is(string token, string word)
        {
            return string.Equals(token, word, StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsText(string token)
        {
            return token.StartsWith("'") || token.Length > 1 && (token[0] == 'N' || token[0] == 'n') && token[1] == '\'';
        }
    }
}
