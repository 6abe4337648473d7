// Stand-in for Microsoft SQL Server, used only to run and test the library here (it is not SQL Server).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn
{
    /// <summary>
    /// Turns one parsed T-SQL statement into SQLite SQL with SQL Server's meaning. Nodes that need it are rewritten
    /// (names, variables, '+', functions, CAST, TOP, INSERT/UPDATE conversions); any other node is copied token by
    /// token with its children translated.
    /// </summary>
    internal sealed class SqlTranslator
    {
        /// <summary>Alias given to computed select items without a name; the client sees an empty column name.</summary>
        public const string NoName = "__noname";

        /// <summary>
        /// Translates one statement at a time. The caller builds a translator from the catalog, the
        /// session and the declared variables, then calls Emit, Query, Insert, Update, Delete,
        /// CreateTable or CreateIndex for the parsed node. It then runs the returned SQLite text
        /// with Parameters, which Emit fills as it meets each variable.
        /// </summary>
        private readonly Catalog catalog;
        private readonly SessionState session;
        private readonly IDictionary<string, Variable> variables;
        private readonly Dictionary<string, string> parameterNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>SQLite parameter name to value, for the variables the statement uses.</summary>
        public Dictionary<string, object> Parameters { get; } = new Dictionary<string, object>();

        public SqlTranslator(Catalog catalog, SessionState session, IDictionary<string, Variable> variables)
        {
            this.catalog = catalog;
            this.session = session;
            this.variables = variables;
        }

        public static string Bracket(string name) =>
            name.Contains(']') ? "\"" + name.Replace("\"", "\"\"") + "\"" : "[" + name + "]";

        private static string Literal(long? value) => value?.ToString(CultureInfo.InvariantCulture) ?? "NULL";

        private static string Last(MultiPartIdentifier id) => id.Identifiers[id.Identifiers.Count - 1].Value;

        /// <summary>The first SELECT of a query, through its unions and parentheses; null when there is none.</summary>
        private static QuerySpecification FirstSelect(QueryExpression q)
        {
            while (q is BinaryQueryExpression || q is QueryParenthesisExpression)
                q = q is BinaryQueryExpression b ? b.FirstQueryExpression : ((QueryParenthesisExpression)q).QueryExpression;
            return q as QuerySpecification;
        }

        /// <summary>The name of a select item's column: its alias, else the name of a bare column; null for none.</summary>
        internal static string OutputName(SelectScalarExpression s) =>
            s.ColumnName?.Value ?? (s.Expression is ColumnReferenceExpression r && r.MultiPartIdentifier != null ? Last(r.MultiPartIdentifier) : null);

        public static SqlType TypeOf(DataTypeReference type, int defaultLength)
        {
            switch (type)
            {
                case SqlDataTypeReference s:
                    return SqlType.FromName(s.SqlDataTypeOption.ToString(), s.Parameters.Select(p => p.Value).ToList(), defaultLength);
                case UserDataTypeReference u:
                    return SqlType.FromName(u.Name.BaseIdentifier.Value, u.Parameters.Select(p => p.Value).ToList(), defaultLength);
                default:
                    throw TsqlException.NotSupported("the data type " + type?.GetType().Name);
            }
        }

        public string Emit(TSqlFragment f)
        {
            switch (f)
            {
                case Identifier id: return Bracket(id.Value);
                case VariableReference v: return Parameter(v.Name);
                case GlobalVariableExpression g: return Global(g.Name);
                case FunctionCall fc: return Function(fc);
                case LeftFunctionCall l: return "substr(" + Emit(l.Parameters[0]) + ", 1, " + Emit(l.Parameters[1]) + ")";
                // RIGHT with a length of 0 becomes substr(x, -0), which SQLite reads as the whole
                // string, but SQL Server returns an empty string.
                case RightFunctionCall r: return "substr(" + Emit(r.Parameters[0]) + ", -(" + Emit(r.Parameters[1]) + "))";
                // CONVERT's style argument is never read, so every style converts like the
                // default. TRY_CAST and TRY_CONVERT are emitted exactly like CAST, and nothing
                // here turns a failed conversion into NULL the way SQL Server does.
                case CastCall c: return Convert(TypeOf(c.DataType, 30), Emit(c.Parameter), false);
                case ConvertCall c: return Convert(TypeOf(c.DataType, 30), Emit(c.Parameter), false);
                case TryCastCall c: return Convert(TypeOf(c.DataType, 30), Emit(c.Parameter), false);
                case TryConvertCall c: return Convert(TypeOf(c.DataType, 30), Emit(c.Parameter), false);
                case ParameterlessCall p:
                    // Every parameterless call other than CURRENT_TIMESTAMP, such as SYSTEM_USER
                    // or SESSION_USER, gives the fixed text 'dbo' here, but SQL Server returns the
                    // actual login or user name.
                    return p.ParameterlessCallType == ParameterlessCallType.CurrentTimestamp ? "tsql_getdate()" : "'dbo'";
                case BinaryExpression b: return Binary(b);
                case UnaryExpression u:
                    return u.UnaryExpressionType == UnaryExpressionType.Positive ? Emit(u.Expression)
                        : (u.UnaryExpressionType == UnaryExpressionType.Negative ? "(-" : "(~") + Emit(u.Expression) + ")";
                case DefaultLiteral _: throw TsqlException.NotSupported("DEFAULT as a value");
                case ColumnReferenceExpression c when c.ColumnType != ColumnType.Regular && c.ColumnType != ColumnType.Wildcard:
                    throw TsqlException.NotSupported("the column reference " + c.ColumnType);
                case QuerySpecification q: return Query(q);
                case BinaryQueryExpression b: return Compound(b);
                case QueryParenthesisExpression p: return Query(p.QueryExpression) + OrderAndLimit(p);
                case NamedTableReference t: return Table(t, true);
                case SelectScalarExpression s: return SelectItem(s);
                case SelectSetVariable sv:
                    if (sv.AssignmentKind != AssignmentKind.Equals) throw TsqlException.NotSupported("compound assignment in SELECT");
                    return Emit(sv.Expression);
                case LikePredicate like:
                    // SQLite's LIKE has no [ ] character sets, so a pattern such as '[a-c]%'
                    // matches its brackets literally here, unlike in SQL Server.
                    return "tsql_liketext(" + Emit(like.FirstExpression) + ")" + (like.NotDefined ? " NOT LIKE " : " LIKE ") + Emit(like.SecondExpression)
                        + (like.EscapeExpression != null ? " ESCAPE " + Emit(like.EscapeExpression) : "");
                case QueryDerivedTable d:
                    int unnamed = FirstSelect(d.QueryExpression)?.SelectElements.ToList().FindIndex(e => e is SelectScalarExpression s
                        && s.ColumnName == null && !(s.Expression is ColumnReferenceExpression)) ?? -1;
                    if (unnamed >= 0 && d.Columns.Count == 0)
                        throw new TsqlException(8155, "No column name was specified for column " + (unnamed + 1) + " of '" + d.Alias?.Value + "'.");
                    return Tokens(d);
                case OdbcQualifiedJoinTableReference _: case UnqualifiedJoin u when u.UnqualifiedJoinType != UnqualifiedJoinType.CrossJoin:
                    throw TsqlException.NotSupported("APPLY joins");
                default: return Tokens(f);
            }
        }

        /// <summary>Copies a node's tokens, translating its child nodes.</summary>
        private string Tokens(TSqlFragment f)
        {
            var sb = new StringBuilder();
            int i = f.FirstTokenIndex;
            foreach (TSqlFragment child in FragmentWalker.Children(f))
            {
                if (child.FirstTokenIndex < i || child.LastTokenIndex > f.LastTokenIndex) continue;
                for (; i < child.FirstTokenIndex; i++) sb.Append(Token(f.ScriptTokenStream[i]));
                sb.Append(Emit(child));
                i = child.LastTokenIndex + 1;
            }
            for (; i <= f.LastTokenIndex; i++) sb.Append(Token(f.ScriptTokenStream[i]));
            return sb.ToString();
        }

        private string Token(TSqlParserToken t)
        {
            switch (t.TokenType)
            {
                case TSqlTokenType.WhiteSpace: case TSqlTokenType.SingleLineComment: case TSqlTokenType.MultilineComment:
                    return " ";
                case TSqlTokenType.QuotedIdentifier:
                    return Bracket(t.Text.Substring(1, t.Text.Length - 2).Replace(t.Text[0] == '[' ? "]]" : "\"\"", t.Text[0] == '[' ? "]" : "\""));
                case TSqlTokenType.UnicodeStringLiteral: return t.Text.Substring(1);
                case TSqlTokenType.HexLiteral: return "X'" + (t.Text.Length % 2 == 1 ? "0" : "") + t.Text.Substring(2) + "'";
                case TSqlTokenType.Money: return t.Text.TrimStart('$');
                case TSqlTokenType.Variable: return Parameter(t.Text);
                default: return t.Text;
            }
        }

        private string Parameter(string name)
        {
            if (!variables.TryGetValue(name, out Variable v))
                throw new TsqlException(137, "Must declare the scalar variable \"" + name + "\".");
            if (!parameterNames.TryGetValue(name, out string sqliteName))
            {
                sqliteName = "@p" + parameterNames.Count.ToString(CultureInfo.InvariantCulture);
                parameterNames[name] = sqliteName;
                Parameters[sqliteName] = v.Value ?? DBNull.Value;
            }
            return sqliteName;
        }

        private string Global(string name)
        {
            switch (name.ToUpperInvariant())
            {
                // @@IDENTITY gives the same value as SCOPE_IDENTITY() here, but SQL Server keeps
                // the two apart: @@IDENTITY also counts identity values made in other scopes, such
                // as triggers.
                case "@@IDENTITY": return Literal(session.ScopeIdentity);
                case "@@ROWCOUNT": return Literal(session.LastRowCount);
                // Both stay 0 here, even after an error or inside an open transaction, but SQL
                // Server reports the last error number and the count of open transactions.
                case "@@ERROR": case "@@TRANCOUNT": return "0";
                case "@@SPID": return "51";
                case "@@SERVERNAME": return "'localhost'";
                case "@@VERSION": return "'SQL Server stand-in on SQLite (not Microsoft SQL Server)'";
                case "@@DBTS": return "X'" + catalog.CurrentRowVersion.ToString("X16", CultureInfo.InvariantCulture) + "'";
                default: throw TsqlException.NotSupported(name);
            }
        }

        private string Convert(SqlType type, string expression, bool assign) =>
            "tsql_convert('" + type.Declaration + "', " + expression + ", " + (assign ? "1" : "0") + ")";

        private string Binary(BinaryExpression b)
        {
            string l = Emit(b.FirstExpression), r = Emit(b.SecondExpression);
            switch (b.BinaryExpressionType)
            {
                case BinaryExpressionType.Add: return "tsql_add(" + l + ", " + r + ")";
                case BinaryExpressionType.Subtract: return "tsql_sub(" + l + ", " + r + ")";
                case BinaryExpressionType.Divide: return "tsql_div(" + l + ", " + r + ")";
                case BinaryExpressionType.Modulo: return "tsql_mod(" + l + ", " + r + ")";
                case BinaryExpressionType.Multiply: return "(" + l + " * " + r + ")";
                case BinaryExpressionType.BitwiseAnd: return "(" + l + " & " + r + ")";
                case BinaryExpressionType.BitwiseOr: return "(" + l + " | " + r + ")";
                default: return "((" + l + " | " + r + ") - (" + l + " & " + r + "))";   // ^ (exclusive or)
            }
        }

        private string Function(FunctionCall fc)
        {
            if (fc.CallTarget != null) throw TsqlException.NotSupported("user-defined or qualified function calls");
            string name = fc.FunctionName.Value.ToUpperInvariant();
            IList<ScalarExpression> ps = fc.Parameters;
            string Arg(int i) => Emit(ps[i]);
            string Part(string function) => ps.Count > 0 && ps[0] is IdentifierLiteral part
                ? TsqlFunctions.DatePartName(part.Value, function)
                : ps.Count > 0 && ps[0] is ColumnReferenceExpression c && c.MultiPartIdentifier?.Count == 1
                ? TsqlFunctions.DatePartName(c.MultiPartIdentifier.Identifiers[0].Value, function)
                : throw new TsqlException(155, "The datepart argument of " + function + " is not valid.");
            void Count(params int[] allowed)
            {
                if (!allowed.Contains(ps.Count))
                    throw new TsqlException(174, "The " + name.ToLowerInvariant() + " function requires " + allowed[0] + " argument(s).");
            }
            switch (name)
            {
                case "GETDATE": case "SYSDATETIME": case "CURRENT_TIMESTAMP": Count(0); return "tsql_getdate()";
                case "GETUTCDATE": case "SYSUTCDATETIME": Count(0); return "tsql_getutcdate()";
                // SQLite's IFNULL returns the second argument unchanged, but SQL Server's ISNULL
                // converts it to the first argument's type, so ISNULL(CAST(NULL AS nvarchar(2)),
                // 'abcd') gives 'ab' there and 'abcd' here.
                case "ISNULL": Count(2); return "IFNULL(" + Arg(0) + ", " + Arg(1) + ")";
                case "DATEDIFF": Count(3); return "tsql_datediff('" + Part("datediff") + "', " + Arg(1) + ", " + Arg(2) + ")";
                case "DATEADD": Count(3); return "tsql_dateadd('" + Part("dateadd") + "', " + Arg(1) + ", " + Arg(2) + ")";
                case "DATEPART": Count(2); return "tsql_datepart('" + Part("datepart") + "', " + Arg(1) + ")";
                case "YEAR": case "MONTH": case "DAY": Count(1); return "tsql_datepart('" + name.ToLowerInvariant() + "', " + Arg(0) + ")";
                case "SCOPE_IDENTITY": Count(0); return Literal(session.ScopeIdentity);
                case "IDENT_CURRENT":
                    Count(1);
                    return ps[0] is StringLiteral s ? Literal(catalog.IdentCurrent(s.Value)) : throw TsqlException.NotSupported("IDENT_CURRENT of an expression");
                case "LEN": Count(1); return "length(rtrim(" + Arg(0) + "))";
                // SQLite turns a number into its text before making a blob, so DATALENGTH(5) gives
                // 1 here but 4 for an int in SQL Server. Text is counted in bytes of the
                // database's text encoding, not two bytes per nvarchar character.
                case "DATALENGTH": Count(1); return "length(CAST(" + Arg(0) + " AS BLOB))";
                // SQLite counts a negative start from the end, so SUBSTRING('abcdef', -1, 3) gives
                // 'f' here. SQL Server counts positions before the first character and gives 'a'.
                case "SUBSTRING": Count(3); return "substr(" + Arg(0) + ", " + Arg(1) + ", " + Arg(2) + ")";
                case "CHARINDEX":
                    Count(2, 3);
                    // instr compares exactly and ignores collation, so CHARINDEX is case-sensitive
                    // here, but SQL Server follows the collation of its arguments.
                    if (ps.Count == 2) return "instr(" + Arg(1) + ", " + Arg(0) + ")";
                    string tail = "instr(substr(" + Arg(1) + ", " + Arg(2) + "), " + Arg(0) + ")";
                    return "(CASE WHEN " + tail + " > 0 THEN " + tail + " + max(" + Arg(2) + ", 1) - 1 ELSE 0 END)";
                case "NEWID": Count(0); return "tsql_newid()";
                case "COUNT_BIG": name = "COUNT"; break;
                case "CEILING": name = "ceil"; break;
                default: name = fc.FunctionName.Value; break;
            }
            string args = string.Join(", ", ps.Select(Emit));
            if (fc.UniqueRowFilter == UniqueRowFilter.Distinct) args = "DISTINCT " + args;
            return name + "(" + args + ")" + (fc.OverClause != null ? " " + Emit(fc.OverClause) : "");
        }

        private string SelectItem(SelectScalarExpression s)
        {
            string expression = Emit(s.Expression);
            if (s.ColumnName != null) return expression + " AS " + Bracket(s.ColumnName.Value);
            return s.Expression is ColumnReferenceExpression ? expression : expression + " AS " + Bracket(NoName);
        }

        private string Table(NamedTableReference t, bool withAlias)
        {
            SchemaObjectName name = t.SchemaObject;
            if (name.ServerIdentifier != null) throw TsqlException.NotSupported("linked servers");
            if (name.BaseIdentifier.Value.StartsWith("#")) throw TsqlException.NotSupported("temporary tables");
            return Bracket(name.BaseIdentifier.Value) + (withAlias && t.Alias != null ? " AS " + Bracket(t.Alias.Value) : "");
        }

        public string Query(QueryExpression q)
        {
            switch (q)
            {
                case QuerySpecification s: return QuerySpec(s);
                default: return Emit(q);
            }
        }

        private string QuerySpec(QuerySpecification q)
        {
            if (q.ForClause != null) throw TsqlException.NotSupported("FOR XML/JSON");
            var sb = new StringBuilder("SELECT ");
            if (q.UniqueRowFilter == UniqueRowFilter.Distinct) sb.Append("DISTINCT ");
            sb.Append(string.Join(", ", q.SelectElements.Select(Emit)));
            if (q.FromClause != null) sb.Append(' ').Append(Emit(q.FromClause));
            CheckAliasReferences(q);
            CheckGrouping(q);
            foreach (TSqlFragment clause in new TSqlFragment[] { q.WhereClause, q.GroupByClause, q.HavingClause })
                if (clause != null) sb.Append(' ').Append(Emit(clause));
            return sb.Append(OrderAndLimit(q)).ToString();
        }

        private string OrderAndLimit(QueryExpression q)
        {
            string order = q.OrderByClause == null ? "" : q is QuerySpecification spec
                ? " ORDER BY " + string.Join(", ", q.OrderByClause.OrderByElements.Select(e => OrderItem(spec, e)))
                : " " + Emit(q.OrderByClause);
            TopRowFilter top = (q as QuerySpecification)?.TopRowFilter;
            if (top != null)
            {
                if (top.Percent || top.WithTies) throw TsqlException.NotSupported("TOP PERCENT / WITH TIES");
                // In SQLite a negative LIMIT means no limit, but SQL Server rejects a negative TOP
                // value.
                return order + " LIMIT " + Emit(top.Expression);
            }
            if (q.OffsetClause != null)
                return order + " LIMIT " + (q.OffsetClause.FetchExpression != null ? Emit(q.OffsetClause.FetchExpression) : "-1")
                    + " OFFSET " + Emit(q.OffsetClause.OffsetExpression);
            return order;
        }

        /// <summary>
        /// SQL Server binds a bare name in ORDER BY to the select-list column of that name first (A.ID in the list
        /// makes ORDER BY ID unambiguous); SQLite only does that for AS aliases, so such a name becomes its position.
        /// </summary>
        private string OrderItem(QuerySpecification q, ExpressionWithSortOrder e)
        {
            string direction = e.SortOrder == SortOrder.Descending ? " DESC" : e.SortOrder == SortOrder.Ascending ? " ASC" : "";
            if (e.Expression is ColumnReferenceExpression c && c.ColumnType == ColumnType.Regular && c.MultiPartIdentifier?.Count == 1
                && !q.SelectElements.Any(x => x is SelectStarExpression))
            {
                string name = c.MultiPartIdentifier.Identifiers[0].Value;
                var positions = q.SelectElements.Select((x, i) => (x, i)).Where(p => p.x is SelectScalarExpression s && string.Equals(name, OutputName(s),
                    StringComparison.OrdinalIgnoreCase)).ToList();
                if (positions.Count == 1) return (positions[0].i + 1).ToString(CultureInfo.InvariantCulture) + direction;
            }
            return Emit(e.Expression) + direction;
        }

        private string Compound(BinaryQueryExpression b)
        {
            string Member(QueryExpression m)
            {
                if (m is QueryParenthesisExpression || (m is QuerySpecification s && (s.TopRowFilter != null || s.OrderByClause != null || s.OffsetClause != null)))
                    return "SELECT * FROM (" + Emit(m) + ")";
                return Emit(m);
            }
            string op = b.BinaryQueryExpressionType == BinaryQueryExpressionType.Union ? (b.All ? "UNION ALL" : "UNION")
                : b.BinaryQueryExpressionType == BinaryQueryExpressionType.Except ? "EXCEPT" : "INTERSECT";
            return Member(b.FirstQueryExpression) + " " + op + " " + Member(b.SecondQueryExpression) + OrderAndLimit(b);
        }

        /// <summary>SQLite lets WHERE/GROUP BY/HAVING use a select-list alias; SQL Server does not (error 207).</summary>
        private void CheckAliasReferences(QuerySpecification q)
        {
            var aliases = new HashSet<string>(q.SelectElements.OfType<SelectScalarExpression>()
                .Where(e => e.ColumnName != null).Select(e => e.ColumnName.Value), StringComparer.OrdinalIgnoreCase);
            if (aliases.Count == 0) return;
            foreach (TSqlFragment clause in new TSqlFragment[] { q.WhereClause, q.GroupByClause, q.HavingClause })
            {
                if (clause == null) continue;
                foreach (ColumnReferenceExpression c in FragmentWalker.Descendants(clause, n => n is QueryExpression).OfType<ColumnReferenceExpression>())
                {
                    if (c.ColumnType != ColumnType.Regular || c.MultiPartIdentifier?.Count != 1) continue;
                    string name = c.MultiPartIdentifier.Identifiers[0].Value;
                    if (aliases.Contains(name) && !(q.FromClause?.TableReferences.Any(t => HasColumn(t, name)) ?? false))
                        throw new TsqlException(207, "Invalid column name '" + name + "'.");
                }
            }
        }

        private static readonly HashSet<string> Aggregates = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            { "COUNT", "COUNT_BIG", "SUM", "MAX", "MIN", "AVG", "STDEV", "STDEVP", "VAR", "VARP", "STRING_AGG" };

        private static bool IsAggregate(TSqlFragment f) => f is FunctionCall fc && fc.OverClause == null && Aggregates.Contains(fc.FunctionName.Value);

        /// <summary>
        /// SQLite accepts a column that is neither grouped nor aggregated in a grouped query; SQL Server does not (8120).
        /// Columns are matched to GROUP BY columns by name.
        /// </summary>
        private void CheckGrouping(QuerySpecification q)
        {
            var items = q.SelectElements.OfType<SelectScalarExpression>().Select(s => s.Expression).ToList();
            bool grouped = q.GroupByClause != null
                || items.Any(e => IsAggregate(e) || FragmentWalker.Descendants(e, n => n is QueryExpression || IsAggregate(n)).Any(IsAggregate));
            if (!grouped) return;
            var groupNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var groupTexts = new HashSet<string>();
            foreach (GroupingSpecification g in q.GroupByClause?.GroupingSpecifications ?? (IList<GroupingSpecification>)new GroupingSpecification[0])
            {
                // A ROLLUP, CUBE or grouping set ends the check, so such queries never get SQL
                // Server's error 8120 here.
                if (!(g is ExpressionGroupingSpecification eg)) return;
                if (eg.Expression is ColumnReferenceExpression gc && gc.MultiPartIdentifier != null) groupNames.Add(Last(gc.MultiPartIdentifier));
                groupTexts.Add(Emit(eg.Expression));
            }
            foreach (ScalarExpression e in items)
            {
                if (IsAggregate(e) || groupTexts.Contains(Emit(e))) continue;
                var columns = (e is ColumnReferenceExpression ? new TSqlFragment[] { e } : FragmentWalker.Descendants(e, n => n is QueryExpression || IsAggregate(n)))
                    .OfType<ColumnReferenceExpression>().Where(c => c.ColumnType == ColumnType.Regular && c.MultiPartIdentifier != null);
                // Only the last name part is compared, so a.Id passes when only b.Id is grouped,
                // but SQL Server rejects it.
                foreach (ColumnReferenceExpression c in columns)
                    if (!groupNames.Contains(Last(c.MultiPartIdentifier)))
                        throw new TsqlException(8120, "Column '" + string.Join(".", c.MultiPartIdentifier.Identifiers.Select(i => i.Value))
                            + "' is invalid in the select list because it is not contained in either an aggregate function or the GROUP BY clause.");
            }
        }

        private bool HasColumn(TableReference t, string column)
        {
            switch (t)
            {
                case NamedTableReference n:
                    TableInfo table = catalog.FindTable(n.SchemaObject.BaseIdentifier.Value);
                    return table == null || table.Find(column) != null;
                case JoinTableReference j: return HasColumn(j.FirstTableReference, column) || HasColumn(j.SecondTableReference, column);
                case JoinParenthesisTableReference p: return HasColumn(p.Join, column);
                case QueryDerivedTable d:
                    QuerySpecification s = FirstSelect(d.QueryExpression);
                    return s == null || s.SelectElements.Any(e => e is SelectStarExpression
                        || (e is SelectScalarExpression x && string.Equals(OutputName(x), column, StringComparison.OrdinalIgnoreCase)));
                default: return true;
            }
        }

        /// <summary>INSERT; values are converted to the target columns' SQL Server types as SQL Server does.</summary>
        public string Insert(InsertSpecification s, TableInfo table)
        {
            if (s.OutputClause != null || s.OutputIntoClause != null || s.TopRowFilter != null)
                throw TsqlException.NotSupported("INSERT with OUTPUT or TOP");
            string target = Table(s.Target as NamedTableReference ?? throw TsqlException.NotSupported("this INSERT target"), false);
            List<string> columns = s.Columns.Select(c => Last(c.MultiPartIdentifier)).ToList();
            if (columns.Count == 0 && table != null)
                columns = table.Columns.Where(c => !c.IsIdentity && !c.IsRowVersion).Select(c => c.Name).ToList();
            var types = new List<SqlType>();
            foreach (string column in columns)
            {
                ColumnInfo c = table?.Find(column);
                if (table != null && c == null) throw new TsqlException(207, "Invalid column name '" + column + "'.");
                if (c != null && c.IsIdentity && !string.Equals(session.IdentityInsertTable, table.Name, StringComparison.OrdinalIgnoreCase))
                    throw new TsqlException(544, "Cannot insert explicit value for identity column in table '" + table.Name + "' when IDENTITY_INSERT is set to OFF.");
                if (c != null && c.IsRowVersion)
                    throw new TsqlException(273, "Cannot insert an explicit value into a timestamp column. Use INSERT with a column list to exclude the timestamp column, or insert a DEFAULT into the timestamp column.");
                types.Add(c?.Type);
            }
            string Value(int i, string text) => types[i] != null ? Convert(types[i], text, true) : text;
            string columnList = columns.Count > 0 ? " (" + string.Join(", ", columns.Select(Bracket)) + ")" : "";
            switch (s.InsertSource)
            {
                case ValuesInsertSource v when v.IsDefaultValues:
                    return "INSERT INTO " + target + " DEFAULT VALUES";
                case ValuesInsertSource v:
                    var rows = new List<string>();
                    foreach (RowValue row in v.RowValues)
                    {
                        if (row.ColumnValues.Count != columns.Count)
                            throw row.ColumnValues.Count < columns.Count
                                ? new TsqlException(109, "There are more columns in the INSERT statement than values specified in the VALUES clause. The number of values in the VALUES clause must match the number of columns specified in the INSERT statement.")
                                : new TsqlException(110, "There are fewer columns in the INSERT statement than values specified in the VALUES clause. The number of values in the VALUES clause must match the number of columns specified in the INSERT statement.");
                        rows.Add("(" + string.Join(", ", row.ColumnValues.Select((e, i) => Value(i, Emit(e)))) + ")");
                    }
                    return "INSERT INTO " + target + columnList + " VALUES " + string.Join(", ", rows);
                case SelectInsertSource sel:
                    var names = Enumerable.Range(0, columns.Count).Select(i => "[c" + i + "]").ToList();
                    return "WITH [__source] (" + string.Join(", ", names) + ") AS (" + Query(sel.Select) + ") INSERT INTO " + target + columnList
                        + " SELECT " + string.Join(", ", names.Select((n, i) => Value(i, n))) + " FROM [__source]";
                default:
                    throw TsqlException.NotSupported("INSERT ... EXEC");
            }
        }

        /// <summary>UPDATE; a rowversion column gets a new value; TOP / SET ROWCOUNT limit the rows.</summary>
        public string Update(UpdateSpecification s, TableInfo table, int rowLimit)
        {
            if (s.FromClause != null || s.OutputClause != null || s.OutputIntoClause != null)
                throw TsqlException.NotSupported("UPDATE with FROM or OUTPUT");
            string target = Table(s.Target as NamedTableReference ?? throw TsqlException.NotSupported("this UPDATE target"), false);
            var sets = new List<string>();
            foreach (SetClause clause in s.SetClauses)
            {
                if (!(clause is AssignmentSetClause a) || a.Column == null || a.Variable != null)
                    throw TsqlException.NotSupported("this SET clause");
                string column = Last(a.Column.MultiPartIdentifier);
                ColumnInfo c = table?.Find(column);
                if (table != null && c == null) throw new TsqlException(207, "Invalid column name '" + column + "'.");
                if (c != null && c.IsIdentity) throw new TsqlException(8102, "Cannot update identity column '" + c.Name + "'.");
                if (c != null && c.IsRowVersion) throw new TsqlException(272, "Cannot update a timestamp column.");
                string value = Emit(a.NewValue), current = Bracket(column);
                switch (a.AssignmentKind)
                {
                    case AssignmentKind.Equals: break;
                    case AssignmentKind.AddEquals: value = "tsql_add(" + current + ", " + value + ")"; break;
                    case AssignmentKind.SubtractEquals: value = "tsql_sub(" + current + ", " + value + ")"; break;
                    case AssignmentKind.MultiplyEquals: value = "(" + current + " * " + value + ")"; break;
                    case AssignmentKind.DivideEquals: value = "tsql_div(" + current + ", " + value + ")"; break;
                    default: throw TsqlException.NotSupported("this compound assignment");
                }
                sets.Add(current + " = " + (c != null ? Convert(c.Type, value, true) : value));
            }
            if (table?.RowVersion != null) sets.Add(Bracket(table.RowVersion.Name) + " = tsql_rowversion()");
            return "UPDATE " + target + " SET " + string.Join(", ", sets) + Where(target, s.WhereClause, s.TopRowFilter, rowLimit);
        }

        public string Delete(DeleteSpecification s, int rowLimit)
        {
            if (s.FromClause != null || s.OutputClause != null || s.OutputIntoClause != null)
                throw TsqlException.NotSupported("DELETE with a second FROM or OUTPUT");
            string target = Table(s.Target as NamedTableReference ?? throw TsqlException.NotSupported("this DELETE target"), false);
            return "DELETE FROM " + target + Where(target, s.WhereClause, s.TopRowFilter, rowLimit);
        }

        private string Where(string target, WhereClause where, TopRowFilter top, int rowLimit)
        {
            if (where?.Cursor != null) throw TsqlException.NotSupported("WHERE CURRENT OF");
            string text = where != null ? " " + Emit(where) : "";
            string limit = top != null ? Emit(top.Expression) : rowLimit > 0 ? rowLimit.ToString(CultureInfo.InvariantCulture) : null;
            return limit == null ? text : " WHERE rowid IN (SELECT rowid FROM " + target + text + " LIMIT " + limit + ")";
        }

        /// <summary>CREATE TABLE: SQL Server types become SQLite declared types; IDENTITY an AUTOINCREMENT key.</summary>
        public string CreateTable(CreateTableStatement st, out TableInfo info)
        {
            string name = st.SchemaObjectName.BaseIdentifier.Value;
            if (name.StartsWith("#")) throw TsqlException.NotSupported("temporary tables");
            if (st.Definition == null || st.SelectStatement != null) throw TsqlException.NotSupported("this form of CREATE TABLE");
            info = new TableInfo { Name = name };
            ColumnDefinition identity = st.Definition.ColumnDefinitions.FirstOrDefault(c => c.IdentityOptions != null);
            var lines = new List<string>();
            foreach (ColumnDefinition c in st.Definition.ColumnDefinitions)
            {
                if (c.ComputedColumnExpression != null) throw TsqlException.NotSupported("computed columns");
                var column = new ColumnInfo { Name = c.ColumnIdentifier.Value, Type = TypeOf(c.DataType, 1), IsIdentity = c == identity };
                info.Columns.Add(column);
                var sb = new StringBuilder(Bracket(column.Name)).Append(' ');
                bool primaryKey = c.Constraints.OfType<UniqueConstraintDefinition>().Any(u => u.IsPrimaryKey);
                if (column.IsIdentity)
                {
                    // The IDENTITY column always becomes SQLite's INTEGER PRIMARY KEY, so it is
                    // unique and not null even when it is not declared as a key. A primary key
                    // declared on another column is then made only UNIQUE. SQL Server does neither
                    // of these things.
                    sb.Append("INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL");
                    // Only the seed is read; the increment of IDENTITY(seed, increment) is never
                    // read here.
                    info.IdentitySeed = c.IdentityOptions.IdentitySeed is Literal seed ? long.Parse(seed.Value, CultureInfo.InvariantCulture) : 1;
                    info.PrimaryKey.Add(column.Name);
                }
                else
                {
                    sb.Append(column.Type.Declaration);
                    if (primaryKey || c.Constraints.OfType<NullableConstraintDefinition>().Any(n => !n.Nullable)) sb.Append(" NOT NULL");
                    if (primaryKey && identity == null) info.PrimaryKey.Add(column.Name);
                    sb.Append(primaryKey && identity == null ? " PRIMARY KEY" : primaryKey ? " UNIQUE" : "");
                    if (c.Constraints.OfType<UniqueConstraintDefinition>().Any(u => !u.IsPrimaryKey)) sb.Append(" UNIQUE");
                    if (column.Type.IsText || column.Type.Kind == SqlTypeKind.UniqueIdentifier) sb.Append(" COLLATE TSQL");
                    if (column.IsRowVersion) sb.Append(" DEFAULT (tsql_rowversion())");
                    else if (c.DefaultConstraint != null) sb.Append(" DEFAULT (").Append(Convert(column.Type, Emit(c.DefaultConstraint.Expression), true)).Append(')');
                }
                foreach (CheckConstraintDefinition check in c.Constraints.OfType<CheckConstraintDefinition>())
                    sb.Append(" CHECK (").Append(Emit(check.CheckCondition)).Append(')');
                foreach (ForeignKeyConstraintDefinition fk in c.Constraints.OfType<ForeignKeyConstraintDefinition>())
                    sb.Append(References(fk));
                lines.Add(sb.ToString());
            }
            foreach (ConstraintDefinition constraint in st.Definition.TableConstraints)
            {
                switch (constraint)
                {
                    case UniqueConstraintDefinition u:
                        List<string> columns = u.Columns.Select(x => Last(x.Column.MultiPartIdentifier)).ToList();
                        if (u.IsPrimaryKey && identity != null && columns.Count == 1
                            && string.Equals(columns[0], identity.ColumnIdentifier.Value, StringComparison.OrdinalIgnoreCase)) continue;
                        if (u.IsPrimaryKey && identity == null) info.PrimaryKey.AddRange(columns);
                        lines.Add((u.IsPrimaryKey && identity == null ? "PRIMARY KEY (" : "UNIQUE (") + string.Join(", ", columns.Select(Bracket)) + ")");
                        break;
                    case ForeignKeyConstraintDefinition fk:
                        lines.Add("FOREIGN KEY (" + string.Join(", ", fk.Columns.Select(x => Bracket(x.Value))) + ")" + References(fk));
                        break;
                    case CheckConstraintDefinition check:
                        lines.Add("CHECK (" + Emit(check.CheckCondition) + ")");
                        break;
                    default:
                        throw TsqlException.NotSupported("this table constraint");
                }
            }
            return "CREATE TABLE " + Bracket(name) + " (" + string.Join(", ", lines) + ")";
        }

        private static string References(ForeignKeyConstraintDefinition fk)
        {
            string Action(DeleteUpdateAction a) => a == DeleteUpdateAction.Cascade ? "CASCADE" : a == DeleteUpdateAction.SetNull ? "SET NULL"
                : a == DeleteUpdateAction.SetDefault ? "SET DEFAULT" : "NO ACTION";
            return " REFERENCES " + Bracket(fk.ReferenceTableName.BaseIdentifier.Value)
                + (fk.ReferencedTableColumns.Count > 0 ? " (" + string.Join(", ", fk.ReferencedTableColumns.Select(x => Bracket(x.Value))) + ")" : "")
                + " ON DELETE " + Action(fk.DeleteAction) + " ON UPDATE " + Action(fk.UpdateAction);
        }

        public string CreateIndex(CreateIndexStatement st)
        {
            string table = st.OnName.BaseIdentifier.Value;
            // SQLite index names must be unique across the whole database, so the name is prefixed
            // with the table name. INCLUDE columns, CLUSTERED and other index options are dropped,
            // but SQL Server keeps them.
            return "CREATE " + (st.Unique ? "UNIQUE " : "") + "INDEX " + Bracket(table + "." + st.Name.Value) + " ON " + Bracket(table)
                + " (" + string.Join(", ", st.Columns.Select(c => Bracket(Last(c.Column.MultiPartIdentifier)) + (c.SortOrder == SortOrder.Descending ? " DESC" : "")))
                + ")" + (st.FilterPredicate != null ? " WHERE " + Emit(st.FilterPredicate) : "");
        }
    }
}
