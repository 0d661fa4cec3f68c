// A stand-in for Microsoft SQL Server for Serf's development and tests.
// SqlTranslator: rewrites the few T-SQL forms that Serf's src/ sends and SQLite does not
// understand. Each rule names the src/ call that sends the form; nothing else is touched.
// String literals, quoted or bracketed names and comments are masked first, so no rule ever
// rewrites text inside them.
//
// Forms that need no rewrite, because SQLite takes them as they are or the stand-in supplies
// them as functions on each connection (SqlExecutor):
//   [bracketed] names      SystemRequest.BackupTablesAndShutDown.cs quoteTableName (backup, restore, drop table)
//   datalength(x)          "order by datalength(DateTime), DateTime" in Records*, Exam.BreakoutResumeAndScores.cs,
//                          Forum, History (a function registered by SqlExecutor)
//   charindex(a, b)        DataSources.cs search fallback (a function registered by
//                          SqlExecutor, case-insensitive like SQL Server's default collation)
//   @name parameters       Utility.SqlAndMonitor.cs SubmitSqlExecuteScalarWithParameter (bound by name)

using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace SerfStubs.SqlServer
{
    public static class SqlTranslator
    {
        const char Mark = '\u0001';
        const RegexOptions Opt = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;

        // Rule 1. Tables.cs (createSerfTable, getMaxValueForColumnFromTable and the existence
        // checks) sends
        //   SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'Users'
        // The view becomes a subquery over sqlite_master; the name compares without regard to
        // case, as table names do in SQL Server.
        static readonly Regex InformationSchemaTables =
            new Regex(@"\bINFORMATION_SCHEMA\s*\.\s*TABLES\b", Opt);
        const string InformationSchemaTablesSubquery =
            "(SELECT 'dbo' AS TABLE_SCHEMA, "
            + "CAST(name AS TEXT) COLLATE NOCASE AS TABLE_NAME, "
            + "CASE type WHEN 'view' THEN 'VIEW' ELSE 'BASE TABLE' END AS TABLE_TYPE "
            + "FROM sqlite_master WHERE type IN ('table', 'view') AND name NOT LIKE 'sqlite\\_%' ESCAPE '\\')";

        // Rule 2. Tables.cs createTable and SystemRequest.Clean.cs (TempItemsOnSyll) send
        //   create table Users (UserID int not null, SerfName varchar(50) null, ...,
        //                       primary key(UserID))
        // Each character column gets COLLATE NOCASE (SQL Server's default collation compares,
        // sorts and keys strings without regard to case) and, when it has a length, a CHECK
        // that refuses longer values as SQL Server does ("String or binary data would be
        // truncated"). The declared type text stays as written, so the stand-in can still
        // return varchar as varchar, smallint as smallint and so on.
        static readonly Regex CreateTableHead =
            new Regex(@"\bcreate\s+table\s+([^\s(]+)\s*\(", Opt);
        static readonly Regex ColumnDefinition =
            new Regex(@"^\s*(?<name>\S+)\s+(?<type>n?(?:var)?char|n?text)\b\s*(?:\(\s*(?<len>\d+|max)\s*\))?(?<rest>.*)$",
                      Opt | RegexOptions.Singleline);
        static readonly Regex TableConstraint =
            new Regex(@"^\s*(primary|unique|constraint|foreign|check)\b", Opt);

        // Rule 3. SystemRequest.Clean.cs (the clean-up of orphaned modules and diagnoses) sends
        //   ... NOT IN (select convert (int, Heading) from Events where ...)
        // convert(int, x) becomes CAST(x AS INTEGER).
        static readonly Regex ConvertInt = new Regex(@"\bconvert\s*\(\s*int\s*,", Opt);

        // Rule 4. SystemRequest.IndexesAndBackups.cs createIndex sends
        //   CREATE CLUSTERED INDEX portals ON portals (portalid)
        //   CREATE NONCLUSTERED INDEX users_userid ON users (userid)
        // SQLite has no clustered indexes, and its index names share one name space with the
        // tables (several Serf indexes are named like their table), while SQL Server's index
        // names belong to their table. The index is named "table.index".
        static readonly Regex CreateIndex =
            new Regex(@"\bCREATE\s+(?:NON)?CLUSTERED\s+INDEX\s+([A-Za-z0-9_]+)\s+ON\s+([A-Za-z0-9_]+)", Opt);

        // Rule 5. SystemRequest.IndexesAndBackups.cs dropIndexIfItExists sends
        //   DROP INDEX users.users_userid
        // which names the index that rule 4 made as "users.users_userid".
        static readonly Regex DropIndex =
            new Regex(@"\bDROP\s+INDEX\s+([A-Za-z0-9_]+)\s*\.\s*([A-Za-z0-9_]+)", Opt);

        // Rule 6. Forum.cs getUserIDwhoWroteMessageInForum sends
        //   Select UserID from ForumContents where ForumID = 5and TopicID = 1and ResponseID = 0
        // (so do Course.cs switchCourse, Syllabus.MoveCopyEventForms.cs and Syllabus.EventChanges.cs moveEvent with "1order by").
        // SQL Server ends a number where a letter begins; SQLite refuses the token. A space goes
        // between a number and the keyword that follows it.
        static readonly Regex NumberThenKeyword = new Regex(@"\b(\d+)(and|or|order)\b", Opt);

        public static string Translate(string sql)
        {
            if (string.IsNullOrEmpty(sql))
            {
                return sql;
            }
            List<string> saved = new List<string>();
            string s = Mask(sql, saved);

            s = InformationSchemaTables.Replace(s, InformationSchemaTablesSubquery);
            s = RewriteCreateTables(s, saved);
            s = RewriteConvertInt(s);
            s = CreateIndex.Replace(s, m => "CREATE INDEX \"" + m.Groups[2].Value + "." + m.Groups[1].Value + "\" ON " + m.Groups[2].Value);
            s = DropIndex.Replace(s, m => "DROP INDEX \"" + m.Groups[1].Value + "." + m.Groups[2].Value + "\"");
            s = NumberThenKeyword.Replace(s, "$1 $2");

            return Unmask(s, saved);
        }

        // Replaces each string literal, quoted or bracketed name and comment by a marker that
        // holds its index in saved.
        static string Mask(string sql, List<string> saved)
        {
            StringBuilder sb = new StringBuilder(sql.Length);
            int i = 0;
            while (i < sql.Length)
            {
                char ch = sql[i];
                int end = -1;
                if (ch == '\'' || ch == '"')
                {
                    end = i + 1;
                    while (end < sql.Length)
                    {
                        if (sql[end] == ch)
                        {
                            if (end + 1 < sql.Length && sql[end + 1] == ch) { end += 2; continue; }
                            end++;
                            break;
                        }
                        end++;
                    }
                }
                else if (ch == '[')
                {
                    end = i + 1;
                    while (end < sql.Length)
                    {
                        if (sql[end] == ']')
                        {
                            if (end + 1 < sql.Length && sql[end + 1] == ']') { end += 2; continue; }
                            end++;
                            break;
                        }
                        end++;
                    }
                }
                else if (ch == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
                {
                    end = sql.IndexOf('\n', i);
                    end = end < 0 ? sql.Length : end;
                }
                else if (ch == '/' && i + 1 < sql.Length && sql[i + 1] == '*')
                {
                    end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    end = end < 0 ? sql.Length : end + 2;
                }
                if (end < 0)
                {
                    sb.Append(ch);
                    i++;
                    continue;
                }
                if (end > sql.Length) end = sql.Length;
                sb.Append(Mark).Append(saved.Count).Append(Mark);
                saved.Add(sql.Substring(i, end - i));
                i = end;
            }
            return sb.ToString();
        }

        static readonly Regex Marker = new Regex("\u0001(\\d+)\u0001");

        static string Unmask(string s, List<string> saved)
        {
            return Marker.Replace(s, m => saved[int.Parse(m.Groups[1].Value)]);
        }

        // Index of the parenthesis that closes the one at open, or -1. Works on masked text,
        // where no parenthesis sits inside a literal.
        static int MatchingParen(string s, int open)
        {
            int depth = 0;
            for (int i = open; i < s.Length; i++)
            {
                if (s[i] == '(') depth++;
                else if (s[i] == ')')
                {
                    depth--;
                    if (depth == 0) return i;
                }
            }
            return -1;
        }

        // Splits at commas that are not inside parentheses.
        static List<string> SplitTopLevel(string s)
        {
            List<string> parts = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '(') depth++;
                else if (s[i] == ')') depth--;
                else if (s[i] == ',' && depth == 0)
                {
                    parts.Add(s.Substring(start, i - start));
                    start = i + 1;
                }
            }
            parts.Add(s.Substring(start));
            return parts;
        }

        static string RewriteCreateTables(string s, List<string> saved)
        {
            int from = 0;
            while (true)
            {
                Match m = CreateTableHead.Match(s, from);
                if (!m.Success) return s;
                int open = m.Index + m.Length - 1;
                int close = MatchingParen(s, open);
                if (close < 0) return s;
                List<string> parts = SplitTopLevel(s.Substring(open + 1, close - open - 1));
                List<string> checks = new List<string>();
                for (int p = 0; p < parts.Count; p++)
                {
                    if (TableConstraint.IsMatch(parts[p])) continue;
                    Match c = ColumnDefinition.Match(parts[p]);
                    if (!c.Success) continue;
                    string name = c.Groups["name"].Value;
                    string rest = c.Groups["rest"].Value;
                    // The collation goes right after the type, before NULL / NOT NULL.
                    int restAt = c.Groups["rest"].Index;
                    parts[p] = parts[p].Substring(0, restAt).TrimEnd() + " COLLATE NOCASE"
                               + (rest.Trim().Length > 0 ? " " + rest.TrimStart() : rest);
                    string len = c.Groups["len"].Value;
                    if (len.Length > 0 && !len.Equals("max", StringComparison.OrdinalIgnoreCase))
                    {
                        checks.Add("CHECK (length(" + name + ") <= " + len + ")");
                    }
                }
                parts.AddRange(checks);
                string body = string.Join(",", parts);
                s = s.Substring(0, open + 1) + body + s.Substring(close);
                from = open + 1 + body.Length;
            }
        }

        static string RewriteConvertInt(string s)
        {
            while (true)
            {
                Match m = ConvertInt.Match(s);
                if (!m.Success) return s;
                int open = s.IndexOf('(', m.Index);
                int close = MatchingParen(s, open);
                if (close < 0) return s;
                string expr = s.Substring(m.Index + m.Length, close - (m.Index + m.Length));
                s = s.Substring(0, m.Index) + "CAST(" + expr.Trim() + " AS INTEGER)" + s.Substring(close + 1);
            }
        }
    }
}
