using System;
using System.Data.SqlClient;
using System.Text;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// Turns a table query and a select query into one command: the read of a single record by
    /// its key, the list read, and the paged list read, whose param narrows the list to the
    /// records whose code starts with it. Filter values always travel as parameters.
    /// </summary>
    /// <remarks>
    /// The select text is a column list read from the query's table as alias A, or a text that
    /// starts with SELECT, or one that carries its own FROM (then the query's table is not
    /// added, and the list is ordered by default by the bare key of that FROM's select list).
    /// </remarks>
    public class TableSelectBuilder
    {
        private readonly ISqlDatabaseScope scope;
        private readonly rrTableQuery query;
        private readonly bool list;
        private int totalRecords;

        /// <summary>
        /// A builder for the record ID, or for the list when ID is zero or less.
        /// </summary>
        public TableSelectBuilder(ISqlDatabaseScope scope, rrTableQuery query, int ID)
            : this(scope, query, ID <= 0)
        {
        }

        /// <summary>
        /// A builder for the list when list is true, else for a single record.
        /// </summary>
        public TableSelectBuilder(ISqlDatabaseScope scope, rrTableQuery query, bool list)
        {
            this.scope = scope;
            this.query = query;
            this.list = list;
        }

        /// <summary>
        /// The command last built.
        /// </summary>
        public SqlCommand Command { get; private set; }

        /// <summary>
        /// Builds the read of the record whose key is ID, within the select's filter.
        /// </summary>
        public void BuildSingle(rrSelectQuery select, int ID)
        {
            string single = "(" + Column(Query.Key) + " = @ID)";
            if (!string.IsNullOrWhiteSpace(select.Filter))
                single += " AND (" + select.Filter + ")";
            Command = NewCommand(Text(select, 0, single, null), select, null);
            Command.Parameters.AddWithValue("@ID", ID);
        }

        /// <summary>
        /// Builds the list read, limited to the query's MaxRecords.
        /// </summary>
        public void BuildSelect(rrSelectQuery select)
        {
            BuildSelect(select, true);
        }

        /// <summary>
        /// Builds the list read; limit says whether the query's MaxRecords caps it.
        /// </summary>
        public void BuildSelect(rrSelectQuery select, bool limit)
        {
            Command = ListCommand(select, limit ? Query.MaxRecords : 0, null);
        }

        /// <summary>
        /// Builds the read of the record ID, or of the first page of the list narrowed to the
        /// codes that start with param, and counts the records and pages of that list (both
        /// zero for a single record). Gives false, building nothing, when there is no query to
        /// page through.
        /// </summary>
        public bool BuildPaging(rrSelectQuery select, int ID, string param, out int totalPages, out int totalRecords)
        {
            totalPages = 0;
            totalRecords = 0;
            if (query == null)
                return false;
            if (!list)
            {
                BuildSingle(select, ID);
                return true;
            }

            string prefix = string.IsNullOrEmpty(param) || string.IsNullOrEmpty(query.Code) ? null : param + "%";
            SqlCommand count = NewCommand("SELECT COUNT(*) " + From(select) + Where(select, prefix), select, prefix);
            using (SqlDataReader reader = scope.ExecuteReader(count))
            {
                reader.Read();
                this.totalRecords = totalRecords = reader.GetInt32(0);
            }
            if (totalRecords > 0)
                totalPages = query.MaxRecords > 0 ? (totalRecords + query.MaxRecords - 1) / query.MaxRecords : 1;
            Command = ListCommand(select, query.MaxRecords, prefix);
            return true;
        }

        /// <summary>
        /// The pages the paged list fills when a page holds the count rows that were read.
        /// </summary>
        public int CountPages(rrSelectQuery select, int count)
        {
            return count > 0 ? (totalRecords + count - 1) / count : 0;
        }

        private rrTableQuery Query
        {
            get
            {
                if (query == null)
                    throw new ArgumentNullException("query");
                return query;
            }
        }

        private SqlCommand ListCommand(rrSelectQuery select, int top, string prefix)
        {
            return NewCommand(Text(select, top, null, prefix), select, prefix);
        }

        /// <summary>
        /// A command for text with the filter's parameters and the code prefix.
        /// </summary>
        private static SqlCommand NewCommand(string text, rrSelectQuery select, string prefix)
        {
            SqlCommand command = new SqlCommand(text);
            if (select.Parameters != null)
                foreach (SqlParamValue p in select.Parameters)
                    command.Parameters.AddWithValue(p.Name, p.Value ?? DBNull.Value);
            if (prefix != null)
                command.Parameters.AddWithValue("@CodeStart", prefix);
            return command;
        }

        private string Text(rrSelectQuery select, int top, string single, string prefix)
        {
            StringBuilder sql = new StringBuilder("SELECT ");
            if (top > 0)
                sql.AppendFormat("TOP ({0}) ", top);
            sql.Append(Columns(select)).Append(' ').Append(From(select));
            if (single != null)
                return sql.Append(" WHERE ").Append(single).ToString();
            sql.Append(Where(select, prefix)).Append(" ORDER BY ");
            if (!string.IsNullOrWhiteSpace(select.Order))
                sql.Append(select.Order);
            else if (Query.SortOrder != null)
                sql.Append(SQLQuery.BuildOrder(Query.SortOrder));
            else
                sql.Append(TopLevelFrom(Body(select.Select)) < 0 ? Column(Query.Key) : Query.Key);
            return sql.ToString();
        }

        /// <summary>
        /// The select list without a leading SELECT and without its own FROM part.
        /// </summary>
        private static string Columns(rrSelectQuery select)
        {
            string text = Body(select.Select);
            int from = TopLevelFrom(text);
            return from < 0 ? text : text.Substring(0, from);
        }

        /// <summary>
        /// The FROM part and the joins: the select text's own FROM, else the query's table as A.
        /// </summary>
        private string From(rrSelectQuery select)
        {
            string text = Body(select.Select);
            int from = TopLevelFrom(text);
            string source = from < 0 ? "FROM " + SQLQuery.WrapTableName(Query.Name) + " AS A" : text.Substring(from);
            return source + " " + select.Join;
        }

        private string Where(rrSelectQuery select, string prefix)
        {
            StringBuilder where = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(select.Filter))
                where.Append(" WHERE (").Append(select.Filter).Append(')');
            if (prefix != null)
                where.Append(where.Length == 0 ? " WHERE " : " AND ").Append('(').Append(Column(Query.Code)).Append(" LIKE @CodeStart)");
            return where.ToString();
        }

        /// <summary>
        /// A column of the query's table: a plain name gets the alias A.
        /// </summary>
        private static string Column(string name)
        {
            return name.IndexOfAny(new[] { '.', '[', '(' }) < 0 ? "A." + name : name;
        }

        private static string Body(string select)
        {
            string text = select.Trim();
            return text.StartsWith("SELECT ", StringComparison.OrdinalIgnoreCase) ? text.Substring(7) : text;
        }

        /// <summary>
        /// Where the word FROM stands outside brackets, parentheses and quotes, or -1.
        /// </summary>
        private static int TopLevelFrom(string text)
        {
            int depth = 0;
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\'')
                    quoted = !quoted;
                else if (quoted)
                    continue;
                else if (c == '(' || c == '[')
                    depth++;
                else if (c == ')' || c == ']')
                    depth--;
                else if (depth == 0 && (i == 0 || !char.IsLetterOrDigit(text[i - 1]) && text[i - 1] != '_')
                    && string.Compare(text, i, "FROM", 0, 4, StringComparison.OrdinalIgnoreCase) == 0
                    && (i + 4 == text.Length || !char.IsLetterOrDigit(text[i + 4]) && text[i + 4] != '_'))
                    return i;
            }
            return -1;
        }
    }
}
