// Stand-in for Microsoft SQL Server, used only to run and test the library here (it is not SQL Server).
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn
{
    /// <summary>
    /// The SQL Server type of each result column of a query, derived from the table columns it uses and SQL Server's
    /// rules (data type precedence, CASE, aggregates, CAST, ...), e.g. -1 * A.Amount on a money column is money.
    /// A null entry means "not known": the stand-in then types the column from its values.
    /// </summary>
    internal sealed class TypeDeriver
    {
        private readonly Catalog catalog;
        private readonly IDictionary<string, Variable> variables;

        public TypeDeriver(Catalog catalog, IDictionary<string, Variable> variables)
        {
            this.catalog = catalog;
            this.variables = variables;
        }

        /// <summary>Types of the result columns in order; empty when a SELECT * cannot be expanded.</summary>
        public List<SqlType> ResultTypes(QueryExpression q) =>
            Columns(q, new List<(string, List<(string, SqlType)>)>())?.Select(c => c.type).ToList() ?? new List<SqlType>();

        private static readonly SqlTypeKind[] Precedence =
        {
            SqlTypeKind.Binary, SqlTypeKind.VarBinary, SqlTypeKind.NChar, SqlTypeKind.NVarChar, SqlTypeKind.UniqueIdentifier,
            SqlTypeKind.Timestamp, SqlTypeKind.Bit, SqlTypeKind.TinyInt, SqlTypeKind.SmallInt, SqlTypeKind.Int, SqlTypeKind.BigInt,
            SqlTypeKind.SmallMoney, SqlTypeKind.Money, SqlTypeKind.Decimal, SqlTypeKind.Real, SqlTypeKind.Float, SqlTypeKind.DateTime
        };

        /// <summary>The type of higher data type precedence; text of both kinds stays text.</summary>
        private static SqlType Higher(SqlType a, SqlType b)
        {
            if (a == null || b == null) return a ?? b;
            // Two text types always give nvarchar here, so nchar(5) with nchar(10) in a CASE is
            // nvarchar(10), where SQL Server keeps nchar(10).
            if (a.IsText && b.IsText) return SqlType.NVarChar(a.IsMax || b.IsMax ? SqlType.Max : Math.Max(a.Length, b.Length));
            if (a.Kind == SqlTypeKind.Decimal && b.Kind == SqlTypeKind.Decimal)
                return new SqlType(SqlTypeKind.Decimal, 0, Math.Max(a.Precision, b.Precision), Math.Max(a.Scale, b.Scale));
            return Array.IndexOf(Precedence, a.Kind) >= Array.IndexOf(Precedence, b.Kind) ? a : b;
        }

        /// <summary>Output columns (name, type) of a query expression; sources in scope are searched first to last.</summary>
        private List<(string name, SqlType type)> Columns(QueryExpression q, List<(string name, List<(string, SqlType)> columns)> outer)
        {
            switch (q)
            {
                case QueryParenthesisExpression p: return Columns(p.QueryExpression, outer);
                case BinaryQueryExpression b:
                    var first = Columns(b.FirstQueryExpression, outer);
                    var second = Columns(b.SecondQueryExpression, outer);
                    if (first == null || second == null || first.Count != second.Count) return first;
                    return first.Select((c, i) => (c.name, Higher(c.type, second[i].type))).ToList();
                case QuerySpecification s:
                    var scope = new List<(string name, List<(string, SqlType)> columns)>();
                    foreach (TableReference t in s.FromClause?.TableReferences ?? (IList<TableReference>)new TableReference[0]) AddSources(t, scope, outer);
                    scope.AddRange(outer);
                    var result = new List<(string, SqlType)>();
                    foreach (SelectElement e in s.SelectElements)
                    {
                        if (e is SelectScalarExpression x)
                            result.Add((SqlTranslator.OutputName(x), TypeOf(x.Expression, scope)));
                        else if (e is SelectStarExpression star)
                        {
                            string qualifier = star.Qualifier?.Identifiers.Last().Value;
                            var sources = scope.Take(scope.Count - outer.Count)
                                .Where(src => qualifier == null || string.Equals(src.name, qualifier, StringComparison.OrdinalIgnoreCase)).ToList();
                            if (sources.Count == 0 || sources.Any(src => src.columns == null)) return null;
                            foreach (var src in sources) result.AddRange(src.columns);
                        }
                        else result.Add((null, null));
                    }
                    return result;
                default: return null;
            }
        }

        private void AddSources(TableReference t, List<(string, List<(string, SqlType)>)> scope, List<(string name, List<(string, SqlType)> columns)> outer)
        {
            switch (t)
            {
                case NamedTableReference n:
                    TableInfo table = catalog.FindTable(n.SchemaObject.BaseIdentifier.Value);
                    scope.Add((n.Alias?.Value ?? n.SchemaObject.BaseIdentifier.Value, table?.Columns.Select(c => (c.Name, c.Type)).ToList()));
                    break;
                case QueryDerivedTable d:
                    scope.Add((d.Alias?.Value, Columns(d.QueryExpression, outer)));
                    break;
                case JoinTableReference j:
                    AddSources(j.FirstTableReference, scope, outer);
                    AddSources(j.SecondTableReference, scope, outer);
                    break;
                case JoinParenthesisTableReference p:
                    AddSources(p.Join, scope, outer);
                    break;
            }
        }

        private static SqlType Column(ColumnReferenceExpression c, List<(string name, List<(string column, SqlType type)> columns)> scope)
        {
            if (c.ColumnType != ColumnType.Regular || c.MultiPartIdentifier == null) return null;
            IList<Identifier> ids = c.MultiPartIdentifier.Identifiers;
            string column = ids[ids.Count - 1].Value, qualifier = ids.Count > 1 ? ids[ids.Count - 2].Value : null;
            foreach (var source in scope)
            {
                if (qualifier != null && !string.Equals(source.name, qualifier, StringComparison.OrdinalIgnoreCase)) continue;
                var match = source.columns?.FirstOrDefault(x => string.Equals(x.column, column, StringComparison.OrdinalIgnoreCase));
                if (match?.column != null) return match.Value.type;
                if (qualifier != null) return null;
            }
            return null;
        }

        private SqlType TypeOf(ScalarExpression e, List<(string name, List<(string column, SqlType type)> columns)> scope)
        {
            switch (e)
            {
                case null: return null;
                case ColumnReferenceExpression c: return Column(c, scope);
                case ParenthesisExpression p: return TypeOf(p.Expression, scope);
                case UnaryExpression u: return TypeOf(u.Expression, scope);
                // An integer literal above the int range is always decimal(19,0) here, where SQL
                // Server sizes its precision to the digits, so 3000000000 is decimal(10,0).
                case IntegerLiteral i: return long.TryParse(i.Value, out long big) && big <= int.MaxValue ? SqlType.Int : new SqlType(SqlTypeKind.Decimal, 0, 19, 0);
                case NumericLiteral n:
                    int dot = n.Value.IndexOf('.');
                    int digits = n.Value.Count(char.IsDigit), scale = dot < 0 ? 0 : n.Value.Length - dot - 1;
                    return new SqlType(SqlTypeKind.Decimal, 0, (byte)Math.Max(digits, 1), (byte)scale);
                case RealLiteral _: return SqlType.Float;
                case MoneyLiteral _: return new SqlType(SqlTypeKind.Money);
                // String literals are always nvarchar here, where SQL Server types a literal
                // without the N prefix as varchar.
                case StringLiteral s: return SqlType.NVarChar(Math.Max(1, s.Value.Length));
                // Binary literals are always varbinary(8000) here, where SQL Server uses the
                // literal's length, so 0x0102 is varbinary(2).
                case BinaryLiteral _: return SqlType.VarBinary(8000);
                case VariableReference v: return variables.TryGetValue(v.Name, out Variable var) ? var.Type : null;
                case GlobalVariableExpression g:
                    return g.Name.Equals("@@IDENTITY", StringComparison.OrdinalIgnoreCase) ? SqlType.Identity
                        : g.Name.Equals("@@DBTS", StringComparison.OrdinalIgnoreCase) ? SqlType.VarBinary(8) : SqlType.Int;
                case CastCall c: return SqlTranslator.TypeOf(c.DataType, 30);
                case ConvertCall c: return SqlTranslator.TypeOf(c.DataType, 30);
                case ScalarSubquery s: return Columns(s.QueryExpression, scope)?.FirstOrDefault().type;
                case SearchedCaseExpression sc: return sc.WhenClauses.Select(w => TypeOf(w.ThenExpression, scope)).Aggregate(TypeOf(sc.ElseExpression, scope), Higher);
                case SimpleCaseExpression sc: return sc.WhenClauses.Select(w => TypeOf(w.ThenExpression, scope)).Aggregate(TypeOf(sc.ElseExpression, scope), Higher);
                case CoalesceExpression co: return co.Expressions.Select(x => TypeOf(x, scope)).Aggregate((SqlType)null, Higher);
                case NullIfExpression ni: return TypeOf(ni.FirstExpression, scope);
                case IIfCall iif: return Higher(TypeOf(iif.ThenExpression, scope), TypeOf(iif.ElseExpression, scope));
                case LeftFunctionCall _: case RightFunctionCall _: return SqlType.NVarChar(4000);
                case ParameterlessCall p: return p.ParameterlessCallType == ParameterlessCallType.CurrentTimestamp ? SqlType.DateTime : SqlType.NVarChar(128);
                case BinaryExpression b:
                    SqlType l = TypeOf(b.FirstExpression, scope), r = TypeOf(b.SecondExpression, scope);
                    if ((l?.Kind == SqlTypeKind.Decimal || r?.Kind == SqlTypeKind.Decimal) && AsDecimal(l) != null && AsDecimal(r) != null)
                        return DecimalResult(b.BinaryExpressionType, AsDecimal(l), AsDecimal(r));
                    // Text concatenation is always nvarchar(4000) here, where SQL Server adds the
                    // lengths, so nvarchar(2) + nvarchar(3) is nvarchar(5).
                    if (l != null && r != null && l.IsText && r.IsText) return SqlType.NVarChar(4000);
                    return Higher(l, r);
                case FunctionCall f: return Function(f, scope);
                default: return null;
            }
        }

        private static SqlType AsDecimal(SqlType t)
        {
            switch (t.Kind)
            {
                case SqlTypeKind.Decimal: return t;
                case SqlTypeKind.Bit: return new SqlType(SqlTypeKind.Decimal, 0, 1, 0);
                case SqlTypeKind.TinyInt: return new SqlType(SqlTypeKind.Decimal, 0, 3, 0);
                case SqlTypeKind.SmallInt: return new SqlType(SqlTypeKind.Decimal, 0, 5, 0);
                case SqlTypeKind.Int: return new SqlType(SqlTypeKind.Decimal, 0, 10, 0);
                case SqlTypeKind.BigInt: return new SqlType(SqlTypeKind.Decimal, 0, 19, 0);
                default: return null;
            }
        }

        /// <summary>SQL Server's precision and scale of decimal arithmetic (capped at 38, keeping a scale of at least 6).</summary>
        private static SqlType DecimalResult(BinaryExpressionType op, SqlType a, SqlType b)
        {
            int p1 = a.Precision, s1 = a.Scale, p2 = b.Precision, s2 = b.Scale, p, s;
            switch (op)
            {
                case BinaryExpressionType.Multiply: s = s1 + s2; p = p1 + p2 + 1; break;
                case BinaryExpressionType.Divide: s = Math.Max(6, s1 + p2 + 1); p = p1 - s1 + s2 + s; break;
                case BinaryExpressionType.Modulo: s = Math.Max(s1, s2); p = Math.Min(p1 - s1, p2 - s2) + s; break;
                default: s = Math.Max(s1, s2); p = s + Math.Max(p1 - s1, p2 - s2) + 1; break;
            }
            if (p > 38)
            {
                s = Math.Max(Math.Min(s, 6), s - (p - 38));
                p = 38;
            }
            return new SqlType(SqlTypeKind.Decimal, 0, (byte)p, (byte)s);
        }

        private SqlType Function(FunctionCall f, List<(string name, List<(string column, SqlType type)> columns)> scope)
        {
            SqlType First() => f.Parameters.Count > 0 ? TypeOf(f.Parameters[0], scope) : null;
            switch (f.FunctionName.Value.ToUpperInvariant())
            {
                case "COUNT": case "DATEDIFF": case "DATEPART": case "YEAR": case "MONTH": case "DAY": case "LEN": case "CHARINDEX": case "DATALENGTH":
                    return SqlType.Int;
                case "COUNT_BIG": case "ROW_NUMBER": case "RANK": case "DENSE_RANK": return SqlType.BigInt;
                case "SCOPE_IDENTITY": case "IDENT_CURRENT": return SqlType.Identity;
                case "GETDATE": case "GETUTCDATE": case "SYSDATETIME": case "SYSUTCDATETIME": case "DATEADD": return SqlType.DateTime;
                case "NEWID": return SqlType.Guid;
                case "ISNULL": return First() ?? (f.Parameters.Count > 1 ? TypeOf(f.Parameters[1], scope) : null);
                case "MAX": case "MIN": case "ABS": case "ROUND": case "FLOOR": case "CEILING": return First();
                case "UPPER": case "LOWER": case "LTRIM": case "RTRIM": case "SUBSTRING": case "REPLACE": return First()?.IsText == true ? First() : SqlType.NVarChar(4000);
                case "SUM": case "AVG":
                    SqlType t = First();
                    switch (t?.Kind)
                    {
                        // SUM or AVG of a bit column is typed int here, where SQL Server rejects
                        // bit as an operand of these aggregates.
                        case SqlTypeKind.TinyInt: case SqlTypeKind.SmallInt: case SqlTypeKind.Int: case SqlTypeKind.Bit: return SqlType.Int;
                        case SqlTypeKind.SmallMoney: return new SqlType(SqlTypeKind.Money);
                        case SqlTypeKind.Real: return SqlType.Float;
                        case SqlTypeKind.Decimal: return new SqlType(SqlTypeKind.Decimal, 0, 38, Math.Max(t.Scale, f.FunctionName.Value.Equals("AVG", StringComparison.OrdinalIgnoreCase) ? (byte)6 : t.Scale));
                        default: return t;
                    }
                default: return null;
            }
        }
    }
}
