// A stand-in for Microsoft SQL Server for Serf's development and tests.
// SqlExecutor: one SQLite connection (Microsoft.Data.Sqlite) per client connection, on the file
// that the login's database name picks. It runs a batch statement by statement and returns,
// for each, the rows with the column types that SQL Server would give, or the row count, or
// an error in SQL Server's numbers and words.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace SerfStubs.SqlServer
{
    public enum ColumnKind { TinyInt, SmallInt, Int, BigInt, Bit, Float, DateTime, VarChar, NVarChar, VarBinary }

    public sealed class ResultColumn
    {
        public string Name;
        public ColumnKind Kind;
        public int MaxLength;     // bytes on the wire for the character and binary kinds; -1: (max)
        public bool Nullable = true;
    }

    public sealed class SqlServerError : Exception
    {
        public int Number;
        public byte Severity;
        public byte State;

        public SqlServerError(int number, string message, byte severity = 16, byte state = 1)
            : base(message)
        {
            Number = number;
            Severity = severity;
            State = state;
        }
    }

    public sealed class StatementResult
    {
        public ResultColumn[] Columns;      // null when the statement returns no rows
        public List<object[]> Rows;         // values already of the column's .NET type or null
        public bool HasCount;
        public long Count;
        public ushort CurCmd;
        public SqlServerError Error;
    }

    public sealed class SqlExecutor : IDisposable
    {
        readonly SqliteConnection connection;
        readonly sqlite3 db;
        public readonly string DatabaseName;
        public readonly bool Verbose;

        static readonly Regex SafeName = new Regex(@"^[A-Za-z0-9_][A-Za-z0-9_\-\.]*$");

        public static bool IsValidDatabaseName(string name)
        {
            // SQL Server takes other characters, such as spaces, in a bracketed database name;
            // this check refuses any name that does not start with a letter, digit or underscore
            // and go on with those, hyphens and dots.
            return name != null && name.Length <= 128 && SafeName.IsMatch(name);
        }

        /// <summary>The file for a database name: one SQLite file per name, the name taken
        /// without regard to case as SQL Server does.</summary>
        public static string FileFor(string folder, string databaseName)
        {
            return Path.Combine(folder, databaseName.ToLowerInvariant() + ".sqlite");
        }

        public SqlExecutor(string folder, string databaseName, bool verbose)
        {
            DatabaseName = databaseName;
            Verbose = verbose;
            SqliteConnectionStringBuilder csb = new SqliteConnectionStringBuilder
            {
                DataSource = FileFor(folder, databaseName),
                Mode = SqliteOpenMode.ReadWriteCreate,
                Pooling = false,
                DefaultTimeout = 30,
            };
            connection = new SqliteConnection(csb.ToString());
            connection.Open();
            db = connection.Handle;

            // Several Serf requests write at once: WAL lets readers go on while one writes, and
            // a writer waits up to 30 s for another (SQL Server would wait on its locks).
            Pragma("PRAGMA journal_mode=WAL");
            Pragma("PRAGMA synchronous=NORMAL");
            Pragma("PRAGMA busy_timeout=30000");

            // datalength(x): "order by datalength(DateTime), DateTime" in Records.GradeSpecificEventForm.cs,
            // Records.SubmitGrades.cs, Records.ClassGrades.cs, Exam.BreakoutResumeAndScores.cs, Forum.cs and History.cs. The varchar
            // columns hold one byte per character (code page 1252).
            connection.CreateFunction<object, object>("datalength", v =>
            {
                if (v == null || v is DBNull) return null;
                if (v is string s) return (long)Tds.Latin1252.GetByteCount(s);
                if (v is byte[] b) return (long)b.Length;
                // Whole numbers are sized by value, not by column type: a bigint column holding 5
                // gives 4 here where SQL Server gives 8, and a bit column gives 4 where SQL Server
                // gives 1.
                if (v is double) return 8L;
                long l = Convert.ToInt64(v, CultureInfo.InvariantCulture);
                return l >= int.MinValue && l <= int.MaxValue ? 4L : 8L;
            }, true);

            // charindex(needle, haystack): DataSources.cs, the search that falls back from
            // CONTAINS: "charindex('word', Column) <> 0". Case-insensitive, like SQL Server's
            // default collation; 1-based, 0 when not found.
            connection.CreateFunction<object, object, object>("charindex", (needle, haystack) =>
            {
                // Only the two-argument form is registered, so SQL Server's optional third
                // argument, the start position, is not accepted here.
                if (needle == null || needle is DBNull || haystack == null || haystack is DBNull) return null;
                string n = Convert.ToString(needle, CultureInfo.InvariantCulture);
                string h = Convert.ToString(haystack, CultureInfo.InvariantCulture);
                if (n.Length == 0) return 0L;
                return (long)(h.IndexOf(n, StringComparison.OrdinalIgnoreCase) + 1);
            }, true);
        }

        void Pragma(string sql)
        {
            using (SqliteCommand cmd = connection.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
        }

        readonly object handleLock = new object();
        bool disposed;

        public void Dispose()
        {
            lock (handleLock)
            {
                disposed = true;
                connection.Dispose();
            }
        }

        /// <summary>Stops the statement that runs now (an attention from the client, or the
        /// client going away). Called from the session's reader thread.</summary>
        public void Interrupt()
        {
            lock (handleLock)
            {
                if (!disposed) raw.sqlite3_interrupt(db);
            }
        }

        /// <summary>Called when a pooled connection is reused with the reset flag: an open
        /// transaction is rolled back, as SQL Server does on sp_reset_connection.</summary>
        public void ResetConnection(bool keepTransaction)
        {
            // SQL Server's sp_reset_connection also resets other session state, such as temporary
            // tables and SET options; here only an open transaction is rolled back.
            if (!keepTransaction && raw.sqlite3_get_autocommit(db) == 0)
            {
                raw.sqlite3_exec(db, "ROLLBACK");
            }
        }

        /// <summary>Runs a batch. The first error ends it; its result is the last one.</summary>
        public List<StatementResult> ExecuteBatch(string sql, IDictionary<string, object> parameters, Func<bool> cancelled)
        {
            List<StatementResult> results = new List<StatementResult>();
            string translated = SqlTranslator.Translate(sql);
            if (Verbose)
            {
                Log("[" + DatabaseName + "] " + sql + (translated == sql ? "" : "\n    -> " + translated));
            }
            string rest = translated;
            while (rest != null && rest.Trim().Length > 0)
            {
                if (cancelled()) break;
                sqlite3_stmt stmt;
                string tail;
                int rc = raw.sqlite3_prepare_v2(db, rest, out stmt, out tail);
                if (rc != raw.SQLITE_OK)
                {
                    if (stmt != null) stmt.Dispose();
                    results.Add(new StatementResult { Error = MapError(rc, rest) });
                    break;
                }
                using (stmt)
                {
                    if (stmt == null || stmt.IsInvalid)
                    {
                        rest = tail;   // only white space or a comment was left
                        continue;
                    }
                    StatementResult result;
                    try
                    {
                        result = Run(stmt, parameters);
                    }
                    catch (SqlServerError e)
                    {
                        result = new StatementResult { Error = e };
                    }
                    results.Add(result);
                    // SQL Server goes on with the next statement after many statement-level
                    // errors, such as a constraint violation, where this loop stops at the first.
                    if (result.Error != null) break;
                }
                rest = tail;
            }
            return results;
        }

        StatementResult Run(sqlite3_stmt stmt, IDictionary<string, object> parameters)
        {
            string text = raw.sqlite3_sql(stmt).utf8_to_string() ?? "";
            Bind(stmt, parameters);

            int columnCount = raw.sqlite3_column_count(stmt);
            List<object[]> rows = new List<object[]>();
            while (true)
            {
                int rc = raw.sqlite3_step(stmt);
                if (rc == raw.SQLITE_DONE) break;
                if (rc != raw.SQLITE_ROW) return new StatementResult { Error = MapError(rc, text) };
                object[] row = new object[columnCount];
                for (int i = 0; i < columnCount; i++)
                {
                    switch (raw.sqlite3_column_type(stmt, i))
                    {
                        case raw.SQLITE_INTEGER: row[i] = raw.sqlite3_column_int64(stmt, i); break;
                        case raw.SQLITE_FLOAT: row[i] = raw.sqlite3_column_double(stmt, i); break;
                        case raw.SQLITE_TEXT: row[i] = raw.sqlite3_column_text(stmt, i).utf8_to_string(); break;
                        case raw.SQLITE_BLOB: row[i] = raw.sqlite3_column_blob(stmt, i).ToArray(); break;
                        default: row[i] = null; break;
                    }
                }
                rows.Add(row);
            }

            string verb = FirstWord(text);
            StatementResult result = new StatementResult();
            if (columnCount > 0)
            {
                result.Columns = DescribeColumns(stmt, columnCount, rows);
                result.Rows = ConvertRows(result.Columns, rows);
                result.HasCount = true;
                result.Count = rows.Count;
                result.CurCmd = Tds.CmdSelect;
            }
            else if (verb == "insert" || verb == "update" || verb == "delete" || verb == "replace")
            {
                result.HasCount = true;
                result.Count = raw.sqlite3_changes(db);
                result.CurCmd = verb == "insert" || verb == "replace" ? Tds.CmdInsert
                              : verb == "update" ? Tds.CmdUpdate : Tds.CmdDelete;
            }
            // Anything else (CREATE, DROP ...) returns no count: ExecuteNonQuery gives -1, as
            // with SQL Server.
            return result;
        }

        static string FirstWord(string sql)
        {
            Match m = Regex.Match(sql, @"^(?:\s|--[^\n]*\n?|/\*.*?\*/)*([A-Za-z]+)", RegexOptions.Singleline);
            return m.Success ? m.Groups[1].Value.ToLowerInvariant() : "";
        }

        void Bind(sqlite3_stmt stmt, IDictionary<string, object> parameters)
        {
            int count = raw.sqlite3_bind_parameter_count(stmt);
            for (int i = 1; i <= count; i++)
            {
                string name = raw.sqlite3_bind_parameter_name(stmt, i).utf8_to_string();
                object value;
                if (name == null || parameters == null || !parameters.TryGetValue(name, out value))
                {
                    throw new SqlServerError(137, "Must declare the scalar variable \"" + (name ?? "?") + "\".", 15, 2);
                }
                int rc;
                // Only long, double and byte[] keep their type. Any other value, a DateTime or
                // bool included, is bound as its invariant-culture text, where SQL Server keeps
                // the parameter's own type.
                if (value == null) rc = raw.sqlite3_bind_null(stmt, i);
                else if (value is long l) rc = raw.sqlite3_bind_int64(stmt, i, l);
                else if (value is double d) rc = raw.sqlite3_bind_double(stmt, i, d);
                else if (value is byte[] b) rc = raw.sqlite3_bind_blob(stmt, i, b);
                else rc = raw.sqlite3_bind_text(stmt, i, Convert.ToString(value, CultureInfo.InvariantCulture));
                if (rc != raw.SQLITE_OK) throw MapError(rc, "");
            }
        }

        // Chooses the SQL Server type of each result column: the declared type when the column
        // comes straight from a table (so int is Int32, smallint Int16, varchar(n) varchar),
        // otherwise the type that the values need (count(*) and max(int) give int).
        ResultColumn[] DescribeColumns(sqlite3_stmt stmt, int columnCount, List<object[]> rows)
        {
            ResultColumn[] cols = new ResultColumn[columnCount];
            for (int i = 0; i < columnCount; i++)
            {
                ResultColumn c = new ResultColumn();
                string name = raw.sqlite3_column_name(stmt, i).utf8_to_string() ?? "";
                string origin = raw.sqlite3_column_origin_name(stmt, i).utf8_to_string();
                string table = raw.sqlite3_column_table_name(stmt, i).utf8_to_string();
                // SQL Server names an expression column without an alias "" (SQLite gives the
                // expression's text, such as "max(UserID)"); an alias is a plain name.
                c.Name = origin == null && !PlainName.IsMatch(name) ? "" : name;

                string decl = raw.sqlite3_column_decltype(stmt, i).utf8_to_string();
                if (decl != null && FromDeclaredType(decl, c))
                {
                    if (origin != null && table != null)
                    {
                        string dataType, collSeq;
                        int notNull, primaryKey, autoInc;
                        if (raw.sqlite3_table_column_metadata(db, "main", table, origin, out dataType, out collSeq,
                                                              out notNull, out primaryKey, out autoInc) == raw.SQLITE_OK)
                        {
                            c.Nullable = notNull == 0;
                        }
                        // An outer join can still bring NULL from a NOT NULL column.
                        foreach (object[] row in rows)
                        {
                            if (row[i] == null) { c.Nullable = true; break; }
                        }
                    }
                }
                else
                {
                    FromValues(rows, i, c);
                }
                // A character or binary value longer than the declared length (stored before
                // the length was checked) is sent in a longer type rather than cut.
                if (c.Kind == ColumnKind.VarChar || c.Kind == ColumnKind.NVarChar || c.Kind == ColumnKind.VarBinary)
                {
                    int longest = 0;
                    foreach (object[] row in rows)
                    {
                        int n = ByteLength(c.Kind, row[i]);
                        if (n > longest) longest = n;
                    }
                    if (c.MaxLength != -1 && longest > c.MaxLength)
                    {
                        c.MaxLength = longest <= 8000 ? 8000 : -1;
                    }
                }
                cols[i] = c;
            }
            return cols;
        }

        static readonly Regex PlainName = new Regex(@"^[A-Za-z_@#][A-Za-z0-9_@#$]*$");

        static readonly Regex DeclaredType =
            new Regex(@"^\s*([A-Za-z]+)(?:\s+[A-Za-z]+)?\s*(?:\(\s*(\d+|max)\s*(?:,\s*\d+\s*)?\))?", RegexOptions.IgnoreCase);

        static bool FromDeclaredType(string decl, ResultColumn c)
        {
            Match m = DeclaredType.Match(decl);
            if (!m.Success) return false;
            string t = m.Groups[1].Value.ToLowerInvariant();
            string len = m.Groups[2].Value.ToLowerInvariant();
            int n = len.Length == 0 ? 0 : len == "max" ? -1 : int.Parse(len, CultureInfo.InvariantCulture);
            switch (t)
            {
                case "int": case "integer": c.Kind = ColumnKind.Int; return true;
                case "smallint": c.Kind = ColumnKind.SmallInt; return true;
                case "tinyint": c.Kind = ColumnKind.TinyInt; return true;
                case "bigint": c.Kind = ColumnKind.BigInt; return true;
                case "bit": case "boolean": c.Kind = ColumnKind.Bit; return true;
                // SQL Server returns decimal, numeric, money and smallmoney as exact decimal
                // values; here they come back as float, so the client reads a double.
                case "float": case "real": case "double": case "decimal": case "numeric":
                case "money": case "smallmoney":
                    c.Kind = ColumnKind.Float; return true;
                case "datetime": case "smalldatetime": case "date": case "datetime2":
                    c.Kind = ColumnKind.DateTime; return true;
                // SQL Server pads char(n) and nchar(n) with spaces to their full length; here they
                // are sent as varying types with no padding.
                case "varchar": case "char":
                    c.Kind = ColumnKind.VarChar;
                    c.MaxLength = n == -1 || n > 8000 ? -1 : Math.Max(n, 1);
                    return true;
                case "text":
                    c.Kind = ColumnKind.VarChar; c.MaxLength = -1; return true;
                case "nvarchar": case "nchar":
                    c.Kind = ColumnKind.NVarChar;
                    c.MaxLength = n == -1 || n > 4000 ? -1 : Math.Max(n, 1) * 2;
                    return true;
                case "ntext": case "xml":
                    c.Kind = ColumnKind.NVarChar; c.MaxLength = -1; return true;
                case "varbinary": case "binary": case "image": case "blob":
                    c.Kind = ColumnKind.VarBinary;
                    c.MaxLength = n <= 0 || n > 8000 ? -1 : n;
                    return true;
                default:
                    return false;
            }
        }

        static void FromValues(List<object[]> rows, int i, ResultColumn c)
        {
            bool anyText = false, anyBlob = false, anyDouble = false, anyBig = false;
            foreach (object[] row in rows)
            {
                object v = row[i];
                if (v is string) anyText = true;
                else if (v is byte[]) anyBlob = true;
                else if (v is double) anyDouble = true;
                else if (v is long l && (l < int.MinValue || l > int.MaxValue)) anyBig = true;
            }
            if (anyText || (anyBlob && (anyDouble || anyBig)))
            {
                c.Kind = ColumnKind.NVarChar;
                c.MaxLength = 8000;   // nvarchar(4000), raised above for longer values
            }
            else if (anyBlob) { c.Kind = ColumnKind.VarBinary; c.MaxLength = 8000; }
            else if (anyDouble) c.Kind = ColumnKind.Float;
            else if (anyBig) c.Kind = ColumnKind.BigInt;
            else c.Kind = ColumnKind.Int;   // whole numbers, or only NULLs
        }

        static int ByteLength(ColumnKind kind, object v)
        {
            if (v == null) return 0;
            if (v is byte[] b) return b.Length;
            string s = v as string ?? Convert.ToString(v, CultureInfo.InvariantCulture);
            return kind == ColumnKind.NVarChar ? s.Length * 2 : Tds.Latin1252.GetByteCount(s);
        }

        // Turns SQLite's values into the .NET values of the column types, failing where SQL
        // Server's conversion would fail.
        static List<object[]> ConvertRows(ResultColumn[] cols, List<object[]> rows)
        {
            foreach (object[] row in rows)
            {
                for (int i = 0; i < cols.Length; i++)
                {
                    row[i] = ConvertValue(cols[i].Kind, row[i]);
                }
            }
            return rows;
        }

        static object ConvertValue(ColumnKind kind, object v)
        {
            if (v == null) return null;
            switch (kind)
            {
                case ColumnKind.TinyInt:
                {
                    long l = ToWhole(v, "tinyint");
                    if (l < 0 || l > 255) throw Overflow("tinyint", l);
                    return (byte)l;
                }
                case ColumnKind.SmallInt:
                {
                    long l = ToWhole(v, "smallint");
                    if (l < short.MinValue || l > short.MaxValue) throw Overflow("smallint", l);
                    return (short)l;
                }
                case ColumnKind.Int:
                {
                    long l = ToWhole(v, "int");
                    if (l < int.MinValue || l > int.MaxValue) throw Overflow("int", l);
                    return (int)l;
                }
                case ColumnKind.BigInt:
                    return ToWhole(v, "bigint");
                case ColumnKind.Bit:
                    // SQL Server converts the strings 'TRUE' and 'FALSE' to bit; here such a
                    // string fails with error 245.
                    return ToWhole(v, "bit") != 0;
                case ColumnKind.Float:
                {
                    if (v is double d) return d;
                    if (v is long l) return (double)l;
                    double r;
                    if (v is string s && double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out r)) return r;
                    throw ConversionFailed(v, "float");
                }
                case ColumnKind.DateTime:
                {
                    DateTime dt;
                    if (v is string s && DateTime.TryParse(s.Trim(), CultureInfo.InvariantCulture,
                                                           DateTimeStyles.AllowWhiteSpaces, out dt))
                    {
                        return dt;
                    }
                    throw ConversionFailed(v, "datetime");
                }
                case ColumnKind.VarChar:
                case ColumnKind.NVarChar:
                    if (v is byte[] bytes) return Tds.Latin1252.GetString(bytes);
                    if (v is double dd) return dd.ToString("R", CultureInfo.InvariantCulture);
                    return Convert.ToString(v, CultureInfo.InvariantCulture);
                default:   // VarBinary
                    if (v is byte[]) return v;
                    // SQL Server converts a varchar to varbinary as its code page bytes; here the
                    // text is taken as UTF-8, so any character outside ASCII gives other bytes.
                    return Encoding.UTF8.GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture));
            }
        }

        static long ToWhole(object v, string typeName)
        {
            if (v is long l) return l;
            if (v is double d)
            {
                if (d >= long.MinValue && d <= long.MaxValue) return (long)Math.Truncate(d);
                throw Overflow(typeName, d);
            }
            if (v is string s)
            {
                string t = s.Trim();
                if (t.Length == 0) return 0;   // SQL Server converts '' to 0
                long r;
                if (long.TryParse(t, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out r)) return r;
            }
            throw ConversionFailed(v, typeName);
        }

        static SqlServerError Overflow(string typeName, object value)
        {
            return new SqlServerError(220, "Arithmetic overflow error for data type " + typeName + ", value = "
                                           + Convert.ToString(value, CultureInfo.InvariantCulture) + ".");
        }

        static SqlServerError ConversionFailed(object value, string typeName)
        {
            return new SqlServerError(245, "Conversion failed when converting the varchar value '"
                                           + Convert.ToString(value, CultureInfo.InvariantCulture)
                                           + "' to data type " + typeName + ".");
        }

        // SQLite's errors in SQL Server's numbers and words, so that the code and its logs see
        // what they would see there. The SQLite text is logged by the server.
        SqlServerError MapError(int rc, string sql)
        {
            string msg = raw.sqlite3_errmsg(db).utf8_to_string() ?? ("SQLite error " + rc);
            Log("[" + DatabaseName + "] error: " + msg + "\n    in: " + sql.Trim());
            Match m;
            int primary = rc & 0xFF;
            if (primary == raw.SQLITE_INTERRUPT)
                return new SqlServerError(0, "Operation cancelled by user.", 11);
            // By default SQL Server waits on a lock with no limit and gives 1222 only when
            // LOCK_TIMEOUT is set; here 1222 comes once SQLite's 30-second busy timeout runs out.
            if (primary == raw.SQLITE_BUSY || primary == raw.SQLITE_LOCKED)
                return new SqlServerError(1222, "Lock request time out period exceeded.");
            if ((m = Regex.Match(msg, @"^no such table: (?:main\.)?(.+)$")).Success)
                return new SqlServerError(208, "Invalid object name '" + m.Groups[1].Value + "'.");
            if ((m = Regex.Match(msg, @"^no such column: (.+)$")).Success)
                return new SqlServerError(207, "Invalid column name '" + m.Groups[1].Value + "'.");
            if ((m = Regex.Match(msg, @"^table (.+) already exists$")).Success)
                return new SqlServerError(2714, "There is already an object named '" + m.Groups[1].Value + "' in the database.");
            if ((m = Regex.Match(msg, @"^index (.+) already exists$")).Success)
                return new SqlServerError(1913, "The operation failed because an index or statistics with name '" + m.Groups[1].Value.Trim('"') + "' already exists.");
            if ((m = Regex.Match(msg, @"^no such index: (.+)$")).Success)
                return new SqlServerError(3701, "Cannot drop the index '" + m.Groups[1].Value.Trim('"') + "', because it does not exist or you do not have permission.", 11, 7);
            // Every uniqueness failure is reported as a primary key violation named PK_ plus the
            // table. SQL Server reports a unique index as error 2601 and names the real
            // constraint.
            if ((m = Regex.Match(msg, @"^UNIQUE constraint failed: (\w+)\.")).Success)
                return new SqlServerError(2627, "Violation of PRIMARY KEY constraint 'PK_" + m.Groups[1].Value + "'. Cannot insert duplicate key in object 'dbo." + m.Groups[1].Value + "'.", 14);
            if ((m = Regex.Match(msg, @"^NOT NULL constraint failed: (\w+)\.(\w+)")).Success)
                return new SqlServerError(515, "Cannot insert the value NULL into column '" + m.Groups[2].Value + "', table '" + DatabaseName + ".dbo." + m.Groups[1].Value + "'; column does not allow nulls. INSERT fails.", 16, 2);
            // Any failed CHECK constraint becomes truncation error 8152, where SQL Server reports
            // a CHECK constraint violation as error 547.
            if (msg.StartsWith("CHECK constraint failed", StringComparison.Ordinal))
                return new SqlServerError(8152, "String or binary data would be truncated.");
            if ((m = Regex.Match(msg, @"^no such function: (\w+)")).Success)
                return new SqlServerError(195, "'" + m.Groups[1].Value + "' is not a recognized built-in function name.", 15, 10);
            if ((m = Regex.Match(msg, "^near \"(.*)\": syntax error$")).Success)
                return new SqlServerError(102, "Incorrect syntax near '" + m.Groups[1].Value + "'.", 15, 1);
            if (msg.Contains("syntax error"))
                return new SqlServerError(102, "Incorrect syntax: " + msg, 15, 1);
            return new SqlServerError(50000, msg);
        }

        static readonly object LogLock = new object();

        public static void Log(string line)
        {
            lock (LogLock)
            {
                Console.Error.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + line);
            }
        }
    }
}
