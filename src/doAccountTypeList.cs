/*
 * Static list queries over the AccountType table that return plain dorAccountTypeBase records. Get
 * reads one page through TableSelectBuilder paging, Select and GetIndexes run a caller-supplied
 * filter through the same builder, and Find writes its own SQL from the query's system filters.
 * Every path that returns records passes each row to doAccountType.Fill, so LIST_SELECT must keep
 * naming every column Fill reads. Find turns each recognized filter into a LIKE test, with the
 * match pattern carried in the parameter value.
 */
using MELDADEX.APP.DB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace MELDADEX.RMS.DB
{
    /// <summary>
    /// List of AccountType
    /// </summary>
    public static class doAccountTypeList
    {
        public const string TABLE_NAME = "AccountType";

        /// <summary>
        /// Uses the same A alias as the single-table class; the column set matches what
        /// doAccountType.Fill reads.
        /// </summary>
        public const string LIST_SELECT =
            "A.ID, A.Description "
                + ",A.DateDueType,A.GracePeriod,A.MinimumFinanceCharge,"
                     + "A.AnnualInterestRate,A.ApplyFinanceChargesOnFinanceCharges,"
                     + " A.MinimumPayment,A.Code,A.HQID ";
        /// <summary>
        /// A single space means no join is added; Find and Select still splice it into the SQL.
        /// </summary>
        private const string LIST_JOIN = " ";
        private const string LIST_TABLE = "AccountType";

       #region -- Get methods --

        /// <summary>
        /// Returns null when BuildPaging reports no page to read. If totalPages comes back above zero,
        /// it is replaced by CountPages before the result is returned.
        /// </summary>
        public static dolRecord<dorAccountTypeBase> Get(SqlDatabaseScope scope, rrTableQuery query,
            int ID, string param)
        {
            if (query == null)
                query = new rrTableQuery(TABLE_NAME, "ID", "Code");

            rrSelectQuery select = new rrSelectQuery(LIST_SELECT);
            // The builder receives a boolean here (ID <= 0), unlike the single-table class, which
            // passes the ID itself.
            TableSelectBuilder builder = new TableSelectBuilder(scope, query, ID <= 0);
            int totalPages; int totalRecords;
            if (!builder.BuildPaging(select, ID, param, out totalPages, out totalRecords))
                return null;

            List<dorAccountTypeBase> records = new List<dorAccountTypeBase>();
            using (SmartDataReader reader = new SmartDataReader(
                scope.ExecuteReader(builder.Command), TABLE_NAME))
            {
                while (reader.Read())
                {
                    dorAccountTypeBase record = new dorAccountTypeBase();
                    doAccountType.Fill(reader, record);
                    records.Add(record);
                }
            }

            // When totalPages is zero or below, it is returned as reported by BuildPaging.
            if (totalPages > 0)
                totalPages = builder.CountPages(select, records.Count);

            return new dolRecord<dorAccountTypeBase>(records.ToArray(), totalPages, totalRecords);
        }

        public static dolRecord<dorAccountTypeBase> Find(SqlDatabaseScope scope, rrTableQuery query)
        {
            if (query == null)
                throw new ArgumentNullException("query");

            // A single command collects the filter parameters first; its SQL text is assigned only
            // after the whole statement is built.
            SqlCommand cmdSelect = scope.Database.GetSqlStringCommand();
            StringBuilder sbFilter = new StringBuilder();
            if (query.SystFilters != null)
            {
                foreach (rrFilterConditionSql condition in query.SystFilters)
                {
                    // Appending the current parameter count keeps names unique even when the same
                    // field is filtered twice: two Code filters become @Code0 and @Code1. The
                    // count only grows when a condition is accepted.
                    string paramFld = "@" + condition.Field + cmdSelect.Parameters.Count;
                    string paramVal = GetCondParamValue(condition);
                    string sqlCond = null;
                    // Any field name not listed here leaves sqlCond null, so that filter is
                    // dropped without adding a parameter.
                    switch (condition.Field)
                    {
                            case("Description"):
                                sqlCond = GetCondSql(condition, paramFld,"A.Description");
                            break;

                            case("DateDueType"):
                                sqlCond = GetCondSql(condition, paramFld, "A.DateDueType");
                                break;

                            case ("GracePeriod"):
                                sqlCond = GetCondSql(condition, paramFld, "A.GracePeriod");
                                break;

                            case ("MinimumFinanceCharge"):
                                sqlCond = GetCondSql(condition, paramFld, "A.MinimumFinanceCharge");
                                break;

                            case ("AnnualInterestRate"):
                                sqlCond = GetCondSql(condition, paramFld, "A.AnnualInterestRate");
                                break;

                            case ("ApplyFinanceChargesOnFinanceCharges"):
                                sqlCond = GetCondSql(condition, paramFld, "A.ApplyFinanceChargesOnFinanceCharges");
                                break;

                            case ("MinimumPayment"):
                                sqlCond = GetCondSql(condition, paramFld, "A.MinimumPayment");
                                break;

                        case ("Code"):
                            sqlCond = GetCondSql(condition, paramFld, "A.Code");
                            break;

                        case ("HQID"):
                            sqlCond = GetCondSql(condition, paramFld, "A.HQID");
                            break;

                    }

                    if (!string.IsNullOrEmpty(sqlCond))
                    {
                        // The first accepted condition starts the clause with WHERE, and every
                        // later one is joined with AND, giving e.g. "WHERE (A.Code LIKE @Code0)
                        // AND (A.HQID LIKE @HQID1)".
                        if (sbFilter.Length > 0)
                            sbFilter.AppendFormat(" AND ({0})", sqlCond);
                        else
                            sbFilter.AppendFormat("WHERE ({0})", sqlCond);
                        // Added only for accepted conditions, so the parameter count used in the
                        // names stays in step with the parameters actually on the command.
                        scope.Database.AddParameter(cmdSelect, paramFld, paramVal);
                    }
                }
            }

            StringBuilder sb = new StringBuilder();
            // A positive MaxRecords wraps the SELECT in SET ROWCOUNT n and resets it to 0
            // afterward, e.g. MaxRecords 25 limits the batch to 25 rows; zero or less adds no
            // limit.
            if (query.MaxRecords > 0)
                sb.AppendFormat("SET ROWCOUNT {0} ; ", query.MaxRecords);
            sb.AppendFormat("SELECT {0} ", LIST_SELECT);
            // The table name comes from query.Name, not from LIST_TABLE.
            sb.AppendFormat("FROM {0} AS A ", SQLQuery.WrapTableName(query.Name));
            sb.AppendFormat("{0} {1} ", LIST_JOIN, sbFilter.ToString());
            // With no SortOrder the rows are ordered by query.Key.
            sb.AppendFormat("ORDER BY {0} ", query.SortOrder == null
                ? query.Key : SQLQuery.BuildOrder(query.SortOrder));
            if (query.MaxRecords > 0)
                sb.Append("; SET ROWCOUNT 0");
            cmdSelect.CommandText = sb.ToString();

            List<dorAccountTypeBase> records = new List<dorAccountTypeBase>();
            using (SmartDataReader reader = new SmartDataReader(
                scope.ExecuteReader(cmdSelect), TABLE_NAME))
            {
                while (reader.Read())
                {
                    dorAccountTypeBase record = new dorAccountTypeBase();
                    doAccountType.Fill(reader, record);
                    records.Add(record);
                }
            }
            return new dolRecord<dorAccountTypeBase>(records.ToArray());
        }

        /// <summary>
        /// The operator picks where the % wildcards go: for value AB, Contain gives %AB%,
        /// SuffixMatch gives %AB, and any other operator gives AB% as a prefix match. Numeric
        /// fields such as HQID are matched the same way, as text.
        /// </summary>
        private static string GetCondParamValue(rrFilterConditionSql condition)
        {
            switch (condition.Operator)
            {
                case (rrFilterComparisionOperator.Contain):
                    return string.Format("%{0}%", condition.Value);
                case (rrFilterComparisionOperator.SuffixMatch):
                    return string.Format("%{0}", condition.Value);
                default:
                    return string.Format("{0}%", condition.Value);
            }
        }

        /// <summary>
        /// Several field names would be joined with OR against the same parameter; returns null for
        /// a null or empty list, which Find treats as no condition.
        /// </summary>
        private static string GetCondSql(rrFilterConditionSql condition, string paramName, params string[] fieldNames)
        {
            if (fieldNames == null || fieldNames.Length < 1)
                return null;

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < fieldNames.Length; i++)
            {
                if (i > 0)
                    sb.Append(" OR ");
                // always matching character values
                sb.AppendFormat("{0} LIKE {1}", fieldNames[i], paramName);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Selects only A.ID and reads it by ordinal 0, so it uses the plain SqlDataReader rather
        /// than Fill; IDs come back in the order the builder's query returns them.
        /// </summary>
        public static List<int> GetIndexes(SqlDatabaseScope scope,
            rrTableQuery query, string filter, params SqlParamValue[] parameters)
        {
            rrSelectQuery select = new rrSelectQuery("A.ID");
            select.Filter = filter;
            select.Parameters = parameters;
            TableSelectBuilder builder = new TableSelectBuilder(scope, query, true);
            builder.BuildSelect(select);

            List<int> list = new List<int>();
            using (SqlDataReader reader = scope.ExecuteReader(builder.Command))
            {
                while (reader.Read())
                    list.Add(reader.GetInt32(0));
            }
            return list;
        }

        #endregion

        #region -- Select methods --

        /// <summary>
        /// Unlike Get, this passes LIST_JOIN and LIST_TABLE to the select and opens the
        /// SmartDataReader without a table name; the filter and its parameters come straight from
        /// the caller.
        /// </summary>
        public static List<dorAccountTypeBase> Select(ISqlDatabaseScope scope,
            rrTableQuery query, string filter, params SqlParamValue[] parameters)
        {
            rrSelectQuery select = new rrSelectQuery(LIST_SELECT, LIST_JOIN, LIST_TABLE);
            select.Filter = filter;
            select.Parameters = parameters;
            TableSelectBuilder builder = new TableSelectBuilder(scope, query, true);
            builder.BuildSelect(select);

            List<dorAccountTypeBase> records = new List<dorAccountTypeBase>();
            using (SmartDataReader reader = new SmartDataReader(
                scope.ExecuteReader(builder.Command)))
            {
                while (reader.Read())
                {
                    dorAccountTypeBase record = new dorAccountTypeBase();
                    doAccountType.Fill(reader, record);
                    records.Add(record);
                }
            }
            return records;
        }

        #endregion
    }
}
