/*
 * Builds and runs the SQL that lists cashiers with their login role, POS role, manager role and
 * taskpad name. Every list query reads Cashier as alias A joined through LIST_JOINS, whose manager
 * side is a derived table of two built-in roles plus the application roles. Get reads one page of
 * that join through TableSelectBuilder, and Select and GetIndexes pass a caller-built filter to
 * the same builder. Find writes its own WHERE clause from the query's system filters as LIKE
 * patterns. Each row is copied into a dorCashiersBase by the Fill methods of doCashiers.
 */
using MELDADEX.APP.DB;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.Core.Shared.Contracts;
using System.Text;

namespace MELDADEX.RMS.DB
{
    /// <summary>
    /// Cashier list queries. Every method selects from Cashier as alias A, so filters and columns
    /// must use the aliases that LIST_SELECT and LIST_JOINS define.
    /// </summary>
    public static class doCashiersList
    {
        /// <summary>
        /// Column list for the joined list query. The A, L, P, M and TP aliases must match the
        /// joins in LIST_JOINS, or the query will not compile on the server.
        /// </summary>
        public const string
        LIST_SELECT = "A.HQID,A.LastUpdated,A.Number,A.StoreID,A.ID,A.Name,A.Password,A.FloorLimit,"
        + "A.ReturnLimit,A.CashDrawerNumber,A.SecurityLevel,A.Privileges,A.EmailAddress,A.FailedLogonAttempts, A.MaxOverShortAmount,A.MaxOverShortPercent,A.OverShortLimitType,A.Telephone,A.PasswordChangedDate,A.PasswordResetFlag,A.Inactive,A.POSTaskpad, L.ID as LoginID,P.ID AS POSID,P.Code AS POSCode, M.ID as StoreManagerID,M.Code as StoreManagerCode,TP.TaskpadName"
        ;
        /// <summary>
        /// Table name given to the select builders and readers; Find takes its table name from
        /// query.Name instead.
        /// </summary>
        private const string
        TABLE_NAME = "Cashier"
        ;

        /// <summary>
        /// Template for a one-row synthetic role. PrivilegesType is fixed at 0 so the row satisfies
        /// the manager join condition in LIST_JOINS.
        /// </summary>
        private const string BUILT_IN_ROLE = "Select {0} As ID,{1} As Code,{2} As Name,0 As PrivilegesType,{3} as Privileges,\r\n                                    0 as OverShortLimitType,0 As MaxOverShortAmount,0 As MaxOverShortPercent";
        /// <summary>
        /// The eight columns here must match BUILT_IN_ROLE in count and order, or the UNION ALL in
        /// MANAGER_ROLES fails.
        /// </summary>
        private const string APPLICATION_ROLES = "A.ID, A.Code, A.Name, A.PrivilegesType, A.Privileges, A.OverShortLimitType, A.MaxOverShortAmount, A.MaxOverShortPercent from MELDADEX_ApplicationRole A";
        /// <summary>
        /// Derived table aliased M: two one-row built-in roles, whose IDs come from RoleType and
        /// whose Privileges is '00', followed by every application role. A login's ManagerRoleID
        /// can therefore point at a real role or at one of the two built-in IDs and still yield a
        /// StoreManagerCode.
        /// </summary>
        private static readonly string MANAGER_ROLES = " (" + string.Format(BUILT_IN_ROLE, (int)RoleType.FullAccessRole, "'<Full Access>'", "'<Full Access Role>'", "'00'") + "\r\n                                            UNION ALL " + string.Format(BUILT_IN_ROLE, (int)RoleType.ViewOnlyAccessRole, "'<View Only Access>'", "'<View Only Access>'", "'00'") + "\r\n                                            UNION ALL SELECT " + APPLICATION_ROLES + " ) M";
        /// <summary>
        /// All joins are outer, so a cashier without a login role or taskpad is still listed, with
        /// the LoginID, POSID, StoreManagerID and TaskpadName columns NULL. P matches only roles
        /// with PrivilegesType 1 and M only those with 0, so one role table serves as POS role on
        /// one side and manager role on the other.
        /// </summary>
        private static readonly string LIST_JOINS = "LEFT OUTER JOIN Taskpad TP ON A.POSTaskpad = TP.ID LEFT OUTER JOIN MELDADEX_LoginRole L ON A.ID = L.CashierID LEFT JOIN MELDADEX_ApplicationRole P ON L.PosRoleID = P.ID AND P.PrivilegesType = 1 LEFT JOIN " + MANAGER_ROLES + " ON L.ManagerRoleID = M.ID AND M.PrivilegesType = 0";

        /// <summary>
        /// Turns a condition's value into the LIKE pattern that Find binds as a parameter. For
        /// Value "ann", Contains gives "%ann%", EndWith gives "%ann", and every other operator
        /// falls through to the prefix match "ann%".
        /// </summary>
        static private string BuildFilter(rrFilterConditionSql cond)
        {
            switch (cond.Operator)
            {
                case rrFilterComparisionOperator.Contains:
                    return "%" + cond.Value + "%";

                case rrFilterComparisionOperator.EndWith:
                    return "%" + cond.Value;

                default:
                    return (cond.Value + "%");
            }
        }

        private static string BuildListFilterQuery(rrFilterConditionSql cond, string paramName, params string[] fields)
        {
            if (fields == null || fields.Length < 1)
                return null;
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            int index = 0;
            int count = fields.Length;
            while (index < count)
            {
                if (index > 0)
                    stringBuilder.Append(" OR ");
                stringBuilder.AppendFormat("A.{0} LIKE {1}", fields[index], paramName);
                ++index;
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Reads one page of the joined cashier list. A null query is replaced by a new
        /// rrTableQuery on Cashier built with "ID" and "Number". The builder is told whether ID is
        /// zero or negative, and BuildPaging works from ID and param; when it returns false the
        /// method returns null rather than an empty list.
        /// </summary>
        public static dolRecord<dorCashiersBase> Get(SqlDatabaseScope scope, rrTableQuery query, int ID, string param)
        {
            string fields = LIST_SELECT;

            if (query == null)
                query = new rrTableQuery(TABLE_NAME, "ID", "Number");

            // On MySql the AutoID column is read as well. The rest of the list must stay
            // identical to LIST_SELECT.
            if (AppSettings.Database.DatabaseType == DatabaseType.MySql)
                fields = "AutoID,A.HQID,A.LastUpdated,A.Number,A.StoreID,A.ID,A.Name,A.Password,A.FloorLimit,"
                       + "A.ReturnLimit,A.CashDrawerNumber,A.SecurityLevel,A.Privileges,A.EmailAddress,A.FailedLogonAttempts, A.MaxOverShortAmount,A.MaxOverShortPercent,A.OverShortLimitType,A.Telephone,A.PasswordChangedDate,A.PasswordResetFlag,A.Inactive,A.POSTaskpad, L.ID as LoginID,P.ID AS POSID,P.Code AS POSCode, M.ID as StoreManagerID,M.Code as StoreManagerCode,TP.TaskpadName";


            // Both column lists depend on LIST_JOINS, so every alias they name must be defined
            // there.
            rrSelectQuery selQuery = new rrSelectQuery(fields, LIST_JOINS, TABLE_NAME);

            TableSelectBuilder builder = new TableSelectBuilder(scope, query, (ID <= 0));
            int totpages;
            int recsize;

            if (!builder.BuildPaging(selQuery, ID, param, out totpages, out recsize))
                return null;

            List<dorCashiersBase> records = new List<dorCashiersBase>();
            using (SmartDataReader reader = new SmartDataReader(scope.ExecuteReader(builder.Command), TABLE_NAME))
            {
                while (reader.Read())
                {
                    dorCashiersBase dor = new dorCashiersBase();
                    // FillDataRecord must run before Fill. Records from this method carry
                    // both sets of fields, while Find and Select fill only the list fields.
                    doCashiers.FillDataRecord(reader, dor);
                    doCashiers.Fill(reader, dor);
                    records.Add(dor);
                }
            }

            // The page count is recomputed only when BuildPaging reported pages, and CountPages
            // receives the number of rows read for this page; a zero count passes straight
            // through.
            if (totpages > 0)
                totpages = builder.CountPages(selQuery, records.Count);

            return new dolRecord<dorCashiersBase>(records.ToArray(), totpages, recsize);

        }

        /// <summary>
        /// Finds records based input filters
        /// </summary>
        public static dolRecord<dorCashiersBase> Find(SqlDatabaseScope scope, rrTableQuery query)
        {
            // Find cannot fall back to a default query, because the table name, key and sort order
            // all come from it.
            if (query == null)
                throw new System.ArgumentNullException("query");

            List<dorCashiersBase> records = new List<dorCashiersBase>();
            SqlCommand sqlCommand = scope.Database.GetSqlStringCommand();
            StringBuilder filter = new StringBuilder();
            // Each filter becomes a parenthesised clause; the first opens the WHERE and later ones
            // are joined with AND, so every filter must match. Appending the position to the
            // parameter name keeps two filters on one field apart: Name Contains "jo" then
            // Telephone "555" gives "WHERE (A.Name LIKE @Name0) AND (A.Telephone LIKE
            // @Telephone1)" with @Name0 = "%jo%" and @Telephone1 = "555%".
            if (query.SystFilters != null)
            {
                rrFilterConditionSql[] systFilters = query.SystFilters;
                int index = 0;
                while (index < systFilters.Length)
                {
                    rrFilterConditionSql cond = systFilters[index];
                    string param = "@" + cond.Field + index;
                    string pattern = BuildFilter(cond);
                    string clause = null;
                    // Only the Cashier columns listed here can be filtered. Any other field, such
                    // as the joined TaskpadName, leaves clause null, so that filter is skipped and
                    // adds no parameter, though its position is still used up in later parameter
                    // names.
                    switch (cond.Field)
                    {

                        case "HQID":
                            clause = BuildListFilterQuery(cond, param, "HQID");
                            break;
                        case "LastUpdated":
                            clause = BuildListFilterQuery(cond, param, "LastUpdated");
                            break;
                        case "Number":
                            clause = BuildListFilterQuery(cond, param, "Number");
                            break;
                        case "StoreID":
                            clause = BuildListFilterQuery(cond, param, "StoreID");
                            break;
                        case "ID":
                            clause = BuildListFilterQuery(cond, param, "ID");
                            break;
                        case "Name":
                            clause = BuildListFilterQuery(cond, param, "Name");
                            break;
                        case "Password":
                            clause = BuildListFilterQuery(cond, param, "Password");
                            break;
                        case "FloorLimit":
                            clause = BuildListFilterQuery(cond, param, "FloorLimit");
                            break;
                        case "ReturnLimit":
                            clause = BuildListFilterQuery(cond, param, "ReturnLimit");
                            break;
                        case "CashDrawerNumber":
                            clause = BuildListFilterQuery(cond, param, "CashDrawerNumber");
                            break;
                        case "SecurityLevel":
                            clause = BuildListFilterQuery(cond, param, "SecurityLevel");
                            break;
                        case "Privileges":
                            clause = BuildListFilterQuery(cond, param, "Privileges");
                            break;
                        case "EmailAddress":
                            clause = BuildListFilterQuery(cond, param, "EmailAddress");
                            break;
                        case "FailedLogonAttempts":
                            clause = BuildListFilterQuery(cond, param, "FailedLogonAttempts");
                            break;
                        case "MaxOverShortAmount":
                            clause = BuildListFilterQuery(cond, param, "MaxOverShortAmount");
                            break;
                        case "MaxOverShortPercent":
                            clause = BuildListFilterQuery(cond, param, "MaxOverShortPercent");
                            break;
                        case "OverShortLimitType":
                            clause = BuildListFilterQuery(cond, param, "OverShortLimitType");
                            break;
                        case "Telephone":
                            clause = BuildListFilterQuery(cond, param, "Telephone");
                            break;
                        case "PasswordChangedDate":
                            clause = BuildListFilterQuery(cond, param, "PasswordChangedDate");
                            break;
                        case "PasswordResetFlag":
                            clause = BuildListFilterQuery(cond, param, "PasswordResetFlag");
                            break;
                        case "Inactive":
                            clause = BuildListFilterQuery(cond, param, "Inactive");
                            break;
                        default:
                            break;
                    }
                    if (!string.IsNullOrEmpty(clause))
                    {
                        if (filter.Length > 0)
                            filter.AppendFormat(" AND ({0})", clause);
                        else
                            filter.AppendFormat("WHERE ({0})", clause);
                        scope.Database.AddParameter(sqlCommand, param, pattern);
                    }
                    ++index;
                }
            }

            StringBuilder stringBuilder = new StringBuilder();

            // A positive MaxRecords caps the result with SET ROWCOUNT, and the SET ROWCOUNT 0
            // appended after the SELECT lifts the cap again on the connection. Zero or less
            // returns every matching row.
            if (query.MaxRecords > 0)
                stringBuilder.AppendFormat("SET ROWCOUNT {0} ; ", query.MaxRecords);

            stringBuilder.AppendFormat("SELECT {0} ", LIST_SELECT);
            // The table must be aliased A for LIST_SELECT, LIST_JOINS and the filter clauses to
            // resolve.
            stringBuilder.AppendFormat("FROM {0} AS A ", SQLQuery.WrapTableName(query.Name));
            stringBuilder.AppendFormat("{0} {1} ", LIST_JOINS, filter.ToString());

            stringBuilder.AppendFormat("ORDER BY {0} ", query.SortOrder == null ? query.Key : SQLQuery.BuildOrder(query.SortOrder));

            if (query.MaxRecords > 0)
                stringBuilder.Append("; SET ROWCOUNT 0");

            sqlCommand.CommandText = stringBuilder.ToString();

            using (SmartDataReader reader = new SmartDataReader(scope.ExecuteReader(sqlCommand), TABLE_NAME))
            {
                while (reader.Read())
                {
                    dorCashiersBase dor = new dorCashiersBase();
                    doCashiers.Fill(reader, dor);
                    records.Add(dor);
                }
            }

            // No page count or record size is returned, since Find reads every matching row, or up
            // to MaxRecords, in one go.
            return new dolRecord<dorCashiersBase>(records.ToArray());

        }

        /// <summary>
        /// Returns only the IDs of the cashiers that match a caller-built filter, reading the first
        /// column of each row as Int32. No join text is passed to the select query here, so the
        /// filter can refer only to Cashier columns under alias A, and every parameter it names
        /// must be in parameters.
        /// </summary>
        public static List<int> GetIndexes(SqlDatabaseScope scope, rrTableQuery query, string filter, params SqlParamValue[] parameters)
        {
            rrSelectQuery selQuery = new rrSelectQuery("A.ID");

            selQuery.Filter = filter;
            selQuery.Parameters = parameters;

            TableSelectBuilder builder = new TableSelectBuilder(scope, query, true);

            builder.BuildSelect(selQuery);

            List<int> records = new List<int>();
            using (SqlDataReader reader = scope.ExecuteReader(builder.Command))
            {
                while (reader.Read())
                {
                    records.Add(reader.GetInt32(0));
                }
            }
            return records;
        }

        /// <summary>
        /// Runs the full joined list query with a caller-built filter and returns every matching
        /// row without paging. The filter may use any alias from LIST_SELECT and LIST_JOINS. Unlike
        /// Get and Find it takes the ISqlDatabaseScope interface.
        /// </summary>
        public static List<dorCashiersBase> Select(ISqlDatabaseScope scope, rrTableQuery query, string filter, params SqlParamValue[] parameters)
        {
            rrSelectQuery selQuery = new rrSelectQuery(LIST_SELECT, LIST_JOINS, TABLE_NAME);

            selQuery.Filter = filter;
            selQuery.Parameters = parameters;

            TableSelectBuilder builder = new TableSelectBuilder(scope, query, true);

            builder.BuildSelect(selQuery);

            List<dorCashiersBase> records = new List<dorCashiersBase>();
            using (SmartDataReader reader = new SmartDataReader(scope.ExecuteReader(builder.Command)))
            {
                while (reader.Read())
                {
                    dorCashiersBase dor = new dorCashiersBase();
                    doCashiers.Fill(reader, dor);
                    records.Add(dor);
                }
            }
            return records;
        }

    }
}
