// Stand-in for Microsoft SQL Server, used only to run and test the library here (it is not SQL Server).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn
{
    /// <summary>
    /// Runs one SQL batch (or the statement of sp_executesql) on a catalog: parses it with ScriptDom, runs each
    /// statement on SQLite, and writes the result sets, DONE tokens and errors. The first error ends the batch.
    /// </summary>
    internal sealed class BatchExecutor
    {
        private const ushort CmdSelect = 0xC1, CmdInsert = 0xC3, CmdDelete = 0xC4, CmdUpdate = 0xC5, CmdOther = 0x00;

        private readonly Catalog catalog;
        private readonly SessionState session;
        private readonly TdsResponse response;
        private readonly bool inProc;
        private Dictionary<string, Variable> variables;
        private (ushort status, ushort command, long count)? pendingDone;
        private string verb = "INSERT";

        public BatchExecutor(Catalog catalog, SessionState session, TdsResponse response, bool inProc)
        {
            this.catalog = catalog;
            this.session = session;
            this.response = response;
            this.inProc = inProc;
        }

        public void Run(string sql, IDictionary<string, Variable> parameters)
        {
            int line = 1;
            bool failed = false;
            try
            {
                TSqlScript script = Parse(sql);
                foreach (TSqlBatch batch in script.Batches)
                {
                    // Batches split by GO all run here, each with fresh variables copied from the
                    // parameters; SQL Server itself does not know GO and reports incorrect syntax
                    // for it.
                    variables = new Dictionary<string, Variable>(parameters, StringComparer.OrdinalIgnoreCase);
                    CheckVariables(batch, parameters);
                    foreach (TSqlStatement statement in batch.Statements)
                    {
                        line = statement.StartLine;
                        Execute(statement);
                    }
                }
            }
            catch (Exception ex)
            {
                // anything unexpected still reaches the client as an error, and the connection stays usable
                TsqlException e = ex as TsqlException ?? new TsqlException(50000, "The SQL Server stand-in failed: " + ex.GetType().Name + ": " + ex.Message);
                // Any error, whatever its number, ends the whole batch in this stub, whereas SQL
                // Server ends only the failing statement for many errors, such as a key violation,
                // and runs the rest.
                failed = true;
                FlushDone(true);
                // The server name is always localhost here, where SQL Server sends its own
                // instance name.
                response.Message(true, e.Number, e.Class, e.Message, "localhost", line);
            }
            if (inProc)
            {
                FlushDone(true);
                response.ReturnStatus(failed ? -6 : 0);
                response.Done(TdsResponse.DoneProcToken, failed ? TdsResponse.DoneError : (ushort)0, 0xE0, 0);
            }
            else if (failed || pendingDone == null)
                response.Done(TdsResponse.DoneToken, failed ? TdsResponse.DoneError : (ushort)0, CmdOther, 0);
            else
                FlushDone(false);
        }

        private void StatementDone(ushort command, long? count)
        {
            FlushDone(true);
            bool counted = count.HasValue && !session.NoCount;
            pendingDone = (counted ? TdsResponse.DoneCount : (ushort)0, command, count ?? 0);
        }

        private void FlushDone(bool more)
        {
            if (pendingDone is { } d)
                response.Done(inProc ? TdsResponse.DoneInProcToken : TdsResponse.DoneToken,
                    (ushort)(d.status | (more ? TdsResponse.DoneMore : 0)), d.command, d.count);
            pendingDone = null;
        }

        private static TSqlScript Parse(string sql)
        {
            var parser = new TSql160Parser(true);
            var script = (TSqlScript)parser.Parse(new StringReader(sql), out IList<ParseError> errors);
            if (errors.Count == 0) return script;
            ParseError error = errors[0];
            IList<TSqlParserToken> tokens = parser.GetTokenStream(new StringReader(sql), out _);
            TSqlParserToken near = tokens.FirstOrDefault(t => t.Offset >= error.Offset && t.TokenType != TSqlTokenType.WhiteSpace
                    && t.TokenType != TSqlTokenType.EndOfFile)
                ?? tokens.LastOrDefault(t => t.TokenType != TSqlTokenType.WhiteSpace && t.TokenType != TSqlTokenType.EndOfFile);
            string text = near?.Text ?? "";
            bool keyword = near != null && near.TokenType != TSqlTokenType.Identifier && text.Length > 0 && text.All(c => char.IsLetter(c) || c == '_');
            throw keyword ? new TsqlException(156, "Incorrect syntax near the keyword '" + text + "'.")
                          : new TsqlException(102, "Incorrect syntax near '" + text + "'.");
        }

        /// <summary>SQL Server compiles a batch before running it: an undeclared variable fails it as a whole.</summary>
        private static void CheckVariables(TSqlBatch batch, IDictionary<string, Variable> parameters)
        {
            var declared = new HashSet<string>(parameters.Keys, StringComparer.OrdinalIgnoreCase);
            foreach (TSqlFragment node in FragmentWalker.Descendants(batch)
                         .Where(n => n is VariableReference || n is DeclareVariableElement).OrderBy(n => n.FirstTokenIndex))
            {
                if (node is DeclareVariableElement d && !declared.Add(d.VariableName.Value))
                    throw new TsqlException(134, "The variable name '" + d.VariableName.Value + "' has already been declared. Variable names must be unique within a query batch or stored procedure.");
                if (node is VariableReference v && !declared.Contains(v.Name))
                    throw new TsqlException(137, "Must declare the scalar variable \"" + v.Name + "\".");
            }
        }

        private SqlTranslator Translator() => new SqlTranslator(catalog, session, variables);

        private void Execute(TSqlStatement statement)
        {
            switch (statement)
            {
                case SelectStatement s:
                    // SELECT INTO is refused in this stub, while SQL Server creates the target
                    // table from it.
                    if (s.Into != null) throw TsqlException.NotSupported("SELECT INTO");
                    if (s.QueryExpression is QuerySpecification q && q.SelectElements.Any(e => e is SelectSetVariable))
                        AssignSelect(q);
                    else
                        Select(s);
                    break;
                case InsertStatement i:
                {
                    var tr = Translator();
                    verb = "INSERT";
                    TableInfo table = catalog.FindTable((i.InsertSpecification.Target as NamedTableReference)?.SchemaObject.BaseIdentifier.Value);
                    long count = NonQuery(tr.Insert(i.InsertSpecification, table), tr.Parameters);
                    if (table?.Identity != null && count > 0) session.ScopeIdentity = (long)Scalar("SELECT last_insert_rowid()", null);
                    Counted(CmdInsert, count);
                    break;
                }
                case UpdateStatement u:
                {
                    var tr = Translator();
                    verb = "UPDATE";
                    TableInfo table = catalog.FindTable((u.UpdateSpecification.Target as NamedTableReference)?.SchemaObject.BaseIdentifier.Value);
                    Counted(CmdUpdate, NonQuery(tr.Update(u.UpdateSpecification, table, session.RowCount), tr.Parameters));
                    break;
                }
                case DeleteStatement d:
                {
                    var tr = Translator();
                    Counted(CmdDelete, NonQuery(tr.Delete(d.DeleteSpecification, session.RowCount), tr.Parameters));
                    break;
                }
                case DeclareVariableStatement d:
                    foreach (DeclareVariableElement e in d.Declarations)
                    {
                        SqlType type = SqlTranslator.TypeOf(e.DataType, 1);
                        variables[e.VariableName.Value] = new Variable(type, e.Value != null ? Evaluate(e.Value, type) : DBNull.Value);
                    }
                    break;
                case SetVariableStatement sv:
                    // Compound assignments such as SET @v += 1, which SQL Server accepts, are
                    // refused here.
                    if (sv.Expression == null || sv.AssignmentKind != AssignmentKind.Equals) throw TsqlException.NotSupported("this SET statement");
                    Variable target = variables[sv.Variable.Name];
                    target.Value = Evaluate(sv.Expression, target.Type);
                    StatementDone(CmdOther, null);
                    break;
                case SetRowCountStatement r:
                    session.RowCount = (int)(long)Evaluate(r.NumberRows, SqlType.Int);
                    StatementDone(CmdOther, null);
                    break;
                case PredicateSetStatement p:
                    if ((p.Options & SetOptions.NoCount) != 0) session.NoCount = p.IsOn;
                    StatementDone(CmdOther, null);
                    break;
                case SetIdentityInsertStatement si:
                    session.IdentityInsertTable = si.IsOn ? si.Table.BaseIdentifier.Value : null;
                    StatementDone(CmdOther, null);
                    break;
                case CreateTableStatement ct:
                {
                    string sql = Translator().CreateTable(ct, out TableInfo info);
                    if (catalog.FindTable(info.Name) != null)
                        throw new TsqlException(2714, "There is already an object named '" + info.Name + "' in the database.");
                    NonQuery(sql, null);
                    catalog.AddTable(info);
                    ResetIdentity(info);
                    StatementDone(CmdOther, null);
                    break;
                }
                case CreateIndexStatement ci:
                    NonQuery(Translator().CreateIndex(ci), null);
                    StatementDone(CmdOther, null);
                    break;
                case DropTableStatement dt:
                    foreach (SchemaObjectName name in dt.Objects)
                    {
                        string table = name.BaseIdentifier.Value;
                        if (catalog.FindTable(table) == null && !dt.IsIfExists)
                            throw new TsqlException(3701, "Cannot drop the table '" + table + "', because it does not exist or you do not have permission.");
                        NonQuery("DROP TABLE IF EXISTS " + SqlTranslator.Bracket(table), null);
                        catalog.RemoveTable(table);
                    }
                    StatementDone(CmdOther, null);
                    break;
                case TruncateTableStatement tt:
                {
                    string table = tt.TableName.BaseIdentifier.Value;
                    NonQuery("DELETE FROM " + SqlTranslator.Bracket(table), null);
                    ResetIdentity(catalog.FindTable(table));
                    StatementDone(CmdOther, null);
                    break;
                }
                // PRINT sends nothing in this stub, unlike SQL Server, which returns its text to
                // the client as an informational message.
                case PrintStatement _:
                    break;
                default:
                    // Every other statement kind, such as IF, EXEC or BEGIN TRANSACTION, is
                    // refused here although SQL Server runs it.
                    throw TsqlException.NotSupported("the " + Regex.Replace(statement.GetType().Name.Replace("Statement", ""), "(?<=.)([A-Z])", " $1").ToUpperInvariant() + " statement");
            }
        }

        /// <summary>The next identity of the table becomes its seed.</summary>
        private void ResetIdentity(TableInfo table)
        {
            if (table?.Identity == null) return;
            var name = new Dictionary<string, object> { ["@name"] = table.Name };
            NonQuery("DELETE FROM sqlite_sequence WHERE name = @name COLLATE NOCASE", name);
            if (table.IdentitySeed != 1)
                NonQuery("INSERT INTO sqlite_sequence (name, seq) VALUES (@name, " + (table.IdentitySeed - 1) + ")", name);
        }

        private void Counted(ushort command, long count)
        {
            session.LastRowCount = count;
            StatementDone(command, count);
        }

        /// <summary>A SELECT with a result set: rows are buffered so computed columns get a type from all their values.</summary>
        private void Select(SelectStatement s)
        {
            SqlTranslator tr = Translator();
            string sql = (s.WithCtesAndXmlNamespaces != null ? tr.Emit(s.WithCtesAndXmlNamespaces) + " " : "") + tr.Query(s.QueryExpression);
            List<SqlType> derived = new TypeDeriver(catalog, variables).ResultTypes(s.QueryExpression);
            var names = new List<string>();
            var declared = new List<string>();
            var rows = new List<object[]>();
            Sqlite(sql, tr.Parameters, cmd =>
            {
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        names.Add(reader.GetName(i) == SqlTranslator.NoName ? "" : reader.GetName(i));
                        declared.Add(reader.GetDataTypeName(i));
                    }
                    while ((session.RowCount == 0 || rows.Count < session.RowCount) && reader.Read())
                    {
                        var values = new object[reader.FieldCount];
                        reader.GetValues(values);
                        rows.Add(values);
                    }
                }
                return 0;
            });
            var columns = new List<ResultColumn>();
            for (int i = 0; i < names.Count; i++)
            {
                SqlType type = SqlType.FromDeclaration(declared[i]) ?? (i < derived.Count ? derived[i] : null) ?? Infer(rows, i);
                columns.Add(new ResultColumn(names[i], Widen(type, rows, i)));
            }
            var converted = rows.Select(r => r.Select((v, i) => SqlConvert.ToClr(v, columns[i].Type)).ToArray()).ToList();
            FlushDone(true);
            response.ColMetadata(columns);
            foreach (object[] row in converted) response.Row(columns, row);
            Counted(CmdSelect, rows.Count);
        }

        /// <summary>SELECT @v = expression, ...: every row assigns in turn, so the last row's values remain.</summary>
        private void AssignSelect(QuerySpecification q)
        {
            if (!q.SelectElements.All(e => e is SelectSetVariable))
                throw new TsqlException(141, "A SELECT statement that assigns a value to a variable must not be combined with data-retrieval operations.");
            SqlTranslator tr = Translator();
            string sql = tr.Query(q);
            List<Variable> targets = q.SelectElements.Cast<SelectSetVariable>().Select(e => variables[e.Variable.Name]).ToList();
            long count = Sqlite(sql, tr.Parameters, cmd =>
            {
                long n = 0;
                using (SqliteDataReader reader = cmd.ExecuteReader())
                    while ((session.RowCount == 0 || n < session.RowCount) && reader.Read())
                    {
                        n++;
                        for (int i = 0; i < targets.Count; i++) targets[i].Value = SqlConvert.ToSqlite(reader.GetValue(i), targets[i].Type);
                    }
                return n;
            });
            Counted(CmdSelect, count);
        }

        /// <summary>A computed column's SQL Server type, from all its values.</summary>
        private static SqlType Infer(List<object[]> rows, int column)
        {
            var values = rows.Select(r => r[column]).Where(v => !(v is DBNull)).ToList();
            if (values.Count == 0) return SqlType.Int;
            if (values.All(v => v is byte[])) return SqlType.VarBinary(8000);
            if (values.All(v => v is string s && DateTimeText.IsCanonical(s))) return SqlType.DateTime;
            bool Numeric(object v) => v is long || v is double
                || (v is string s && double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out _));
            if (values.Any(v => v is long || v is double) && values.All(Numeric))
            {
                if (values.All(v => v is long || (v is string s && long.TryParse(s, out _))))
                    return values.All(v => v is string || ((long)v >= int.MinValue && (long)v <= int.MaxValue)) ? SqlType.Int : SqlType.BigInt;
                return SqlType.Float;
            }
            return SqlType.NVarChar(4000);
        }

        /// <summary>A text or binary column whose values exceed its length is sent as (max).</summary>
        private static SqlType Widen(SqlType type, List<object[]> rows, int column)
        {
            if (!(type.IsText || type.Kind == SqlTypeKind.VarBinary) || type.IsMax) return type;
            int longest = rows.Select(r => r[column] is string s ? (type.IsText ? s.Length : 2 * s.Length) : r[column] is byte[] b ? b.Length : 0)
                .DefaultIfEmpty(0).Max();
            if (longest <= type.Length) return type;
            // A column's declared length here can depend on the rows returned, so the same query
            // may be described as (max) or not; SQL Server takes result types from the query
            // alone.
            return type.Kind == SqlTypeKind.VarBinary ? SqlType.VarBinary(longest <= 8000 ? 8000 : SqlType.Max) : SqlType.NVarChar(longest <= 4000 ? 4000 : SqlType.Max);
        }

        private object Evaluate(ScalarExpression e, SqlType type)
        {
            SqlTranslator tr = Translator();
            return SqlConvert.ToSqlite(Scalar("SELECT " + tr.Emit(e), tr.Parameters), type);
        }

        private object Scalar(string sql, Dictionary<string, object> parameters) => Sqlite(sql, parameters, cmd => cmd.ExecuteScalar() ?? DBNull.Value);

        private long NonQuery(string sql, Dictionary<string, object> parameters) => Sqlite(sql, parameters, cmd => (long)cmd.ExecuteNonQuery());

        private T Sqlite<T>(string sql, Dictionary<string, object> parameters, Func<SqliteCommand, T> run)
        {
            catalog.PendingError = null;
            using (SqliteCommand cmd = catalog.Connection.CreateCommand())
            {
                cmd.CommandText = sql;
                if (parameters != null)
                    foreach (KeyValuePair<string, object> p in parameters) cmd.Parameters.AddWithValue(p.Key, p.Value);
                try
                {
                    return run(cmd);
                }
                catch (SqliteException e)
                {
                    throw catalog.PendingError ?? Map(e);
                }
            }
        }

        /// <summary>A SQLite error in SQL Server's words.</summary>
        private TsqlException Map(SqliteException e)
        {
            Match m = Regex.Match(e.Message, @"^SQLite Error \d+: '(.*)'\.$", RegexOptions.Singleline);
            string text = m.Success ? m.Groups[1].Value : e.Message;
            string Unquote(string s) => s.Trim().Trim('"', '[', ']', '`');
            string LastPart(string s) => Unquote(s.Substring(s.LastIndexOf('.') + 1));
            if ((m = Regex.Match(text, @"^no such table: (?:main\.)?(.+)$")).Success)
                return new TsqlException(208, "Invalid object name '" + Unquote(m.Groups[1].Value) + "'.");
            if ((m = Regex.Match(text, @"^no such column: (.+?)( - should this.*)?$")).Success)
                return new TsqlException(207, "Invalid column name '" + LastPart(m.Groups[1].Value) + "'.");
            if ((m = Regex.Match(text, @"^table \S+ has no column named (.+)$")).Success)
                return new TsqlException(207, "Invalid column name '" + Unquote(m.Groups[1].Value) + "'.");
            if ((m = Regex.Match(text, @"^ambiguous column name: (.+)$")).Success)
                return new TsqlException(209, "Ambiguous column name '" + LastPart(m.Groups[1].Value) + "'.");
            if ((m = Regex.Match(text, @"^no such function: (.+)$")).Success)
                return new TsqlException(195, "'" + m.Groups[1].Value + "' is not a recognized built-in function name.");
            if ((m = Regex.Match(text, @"^NOT NULL constraint failed: ([^.]+)\.(.+)$")).Success)
                return new TsqlException(515, "Cannot insert the value NULL into column '" + m.Groups[2].Value + "', table '" + catalog.Name
                    + ".dbo." + m.Groups[1].Value + "'; column does not allow nulls. " + verb + " fails.");
            if ((m = Regex.Match(text, @"^UNIQUE constraint failed: ([^.]+)\.")).Success)
            {
                TableInfo t = catalog.FindTable(m.Groups[1].Value);
                string[] cols = Regex.Matches(text, @"[^.,\s]+\.([^,]+)").Select(x => x.Groups[1].Value).ToArray();
                bool pk = t != null && cols.Length == t.PrimaryKey.Count && cols.All(c => t.PrimaryKey.Contains(c, StringComparer.OrdinalIgnoreCase));
                // The constraint name is built from the table as PK_ or UQ_ plus the table name,
                // not the constraint's own name, which SQL Server reports.
                return new TsqlException(2627, "Violation of " + (pk ? "PRIMARY KEY constraint 'PK_" : "UNIQUE KEY constraint 'UQ_") + m.Groups[1].Value
                    + "'. Cannot insert duplicate key in object 'dbo." + m.Groups[1].Value + "'.");
            }
            if (text.StartsWith("FOREIGN KEY constraint failed"))
                return new TsqlException(547, "The statement conflicted with a FOREIGN KEY constraint. The conflict occurred in database '" + catalog.Name + "'.");
            if ((m = Regex.Match(text, @"^CHECK constraint failed: (.+)$")).Success)
                return new TsqlException(547, "The statement conflicted with the CHECK constraint \"" + m.Groups[1].Value + "\".");
            if ((m = Regex.Match(text, @"^index (.+) already exists$")).Success)
                return new TsqlException(1913, "The operation failed because an index or statistics with name '" + Unquote(m.Groups[1].Value) + "' already exists.");
            if ((m = Regex.Match(text, @"^near ""(.+)"": syntax error$")).Success)
                return new TsqlException(102, "Incorrect syntax near '" + m.Groups[1].Value + "'.");
            if ((m = Regex.Match(text, @"^table \S+ has (\d+) values for (\d+) columns$")).Success)
                return new TsqlException(121, "The select list for the INSERT statement contains " + (int.Parse(m.Groups[1].Value) > int.Parse(m.Groups[2].Value) ? "more" : "fewer")
                    + " items than the insert list. The number of SELECT values must match the number of INSERT columns.");
            // A SQLite error not matched above reaches the client as number 50000 with SQLite's
            // own text, instead of the SQL Server error for that case.
            return new TsqlException(50000, "SQL Server stand-in (SQLite): " + text);
        }
    }
}
