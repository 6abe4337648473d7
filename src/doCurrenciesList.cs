/*
 * Reads rows of the Currency table into dorCurrenciesBase records, or only their IDs, in four
 * ways: a paged or single-record lookup, a filtered search, an ID list and an unpaged filtered
 * list. Get, GetIndexes and Select let TableSelectBuilder write the SQL. Find writes its own SQL
 * text from the query's system filters, name, key and sort order. Each path that returns records
 * passes every reader row to doCurrencies.FillDataRecord, so the rows carry the columns named in
 * LIST_SELECT.
 */
namespace MELDADEX.RMS.DB
{
    using System;
    using System.Data.SqlClient;
    using System.Text;

    using MELDADEX.APP.DB;

    /// <summary>
    /// Business Operator (ADAPTER) for <strong>Currencies (List)</strong> table.<br />
    /// <br />
    /// <br />
    /// </summary>

    public static class doCurrenciesList
    {
        /// <summary>
        /// SQL Select statement for future use<br />
        /// </summary>
        public const string LIST_SELECT = "ID,HQID, ExchangeRate, Description, Code, LocaleID, 1/NULLIF(ExchangeRate, 0) As ConversionRate";
        /// <summary>
        /// A single space, so no join is added where Find places it between the table and the WHERE
        /// clause.
        /// </summary>
        private const string LIST_JOIN = " ";
        private const string LIST_TABLE = "Currency";

		/// <summary>
		/// Get single database record by ID or by first char or all records using paging options<br />
		/// <br />
		/// </summary>
        public static MELDADEX.APP.DB.dolRecord<dorCurrenciesBase> Get(
            MELDADEX.APP.DB.SqlDatabaseScope scope, rrTableQuery query, int ID, string param)
        {
            rrSelectQuery selectQuery = new rrSelectQuery(LIST_SELECT, LIST_JOIN, LIST_TABLE);
			// ID <= 0 is passed as the flag that selects the multi-record mode.
			TableSelectBuilder builder = new TableSelectBuilder(scope, query, ID <= 0);
            dorCurrenciesBase dor;
			int TotalPages, TotalRecords;
			// When BuildPaging fails the method returns null rather than an empty record, so
			// callers must check for null.
			if (!builder.BuildPaging(selectQuery, ID, param, out TotalPages, out TotalRecords))
				return null;

            System.Collections.Generic.List<dorCurrenciesBase> list = new System.Collections.Generic.List<dorCurrenciesBase>();
            using (SmartDataReader dr = new SmartDataReader(scope.ExecuteReader(builder.Command), LIST_TABLE))
            {
                while (dr.Read())
                {
                    dor = new dorCurrenciesBase();

                    doCurrencies.FillDataRecord(
                        dr,
                        dor);


                    list.Add(dor);
                }

            }

			// The page count is recalculated from the rows actually read, but only when paging
			// produced a positive count.
			if (TotalPages > 0)
				TotalPages = builder.CountPages(selectQuery, list.Count);

			return new dolRecord<dorCurrenciesBase>(list.ToArray(), TotalPages, TotalRecords);
        }

        /// <summary>
        /// Get filtered database records<br />
        /// </summary>
        public static MELDADEX.APP.DB.dolRecord<dorCurrenciesBase> Find(
            MELDADEX.APP.DB.SqlDatabaseScope scope, rrTableQuery query)
        {
            // The query is required because its filters, name, key, sort order and row limit all
            // shape the SQL text.
            if (query == null)
                throw new ArgumentNullException("query");

            System.Collections.Generic.List<dorCurrenciesBase> list = new System.Collections.Generic.List<dorCurrenciesBase>();
            System.Data.SqlClient.SqlCommand cmndSQL = scope.Database.GetSqlStringCommand();

            StringBuilder filter = new StringBuilder();

            string paramKey, paramValue;
            if (query.SystFilters != null)
            {
                foreach (rrFilterConditionSql condition in query.SystFilters)
                {
                    // The parameter name is the field plus the current parameter count, so it
                    // stays unique: for example, a Code condition after two added parameters
                    // becomes @Code2. The count grows only when a condition is used, at the
                    // AddParameter call below.
                    paramKey = "@" + condition.Field + cmndSQL.Parameters.Count;
                    // The LIKE value is built before the switch, even for fields that are then
                    // skipped.
                    paramValue = GetStringForLike(condition);
                    string strFilter = null;
                    switch (condition.Field)
                    {
                        case "ExchangeRate":
                            strFilter = ConvertConditionToString(condition, paramKey, "ExchangeRate");
                            break;
                        case "Description":
                            strFilter = ConvertConditionToString(condition, paramKey, "Description");
                            break;
                        case "Code":
                            strFilter = ConvertConditionToString(condition, paramKey, "Code");
                            break;
                        case "LocaleID":
                            strFilter = ConvertConditionToString(condition, paramKey, "LocaleID");
                            break;
                        case "ConversionRate":
                            // The filter repeats the expression from LIST_SELECT because SQL
                            // Server does not allow a column alias in a WHERE clause.
                            strFilter = ConvertConditionToString(condition, paramKey, "1/NULLIF(ExchangeRate, 0)");
                            break;
                        case "HQID":
                            strFilter = ConvertConditionToString(condition, paramKey, "HQID");
                            break;
                     }

                    // A field not listed in the switch leaves strFilter null, so the condition
                    // adds no clause and no parameter.
                    if (!string.IsNullOrEmpty(strFilter))
                    {
                        // The first condition opens the WHERE clause and later ones are joined
                        // with AND, for example "WHERE (Code LIKE @Code0) AND (Description LIKE
                        // @Description1)".
                        if (filter.Length > 0)
                            filter.AppendFormat(" AND ({0})", strFilter);
                        else
                        {
                            filter.AppendFormat("WHERE ({0})", strFilter);
                        }

                        scope.Database.AddParameter(cmndSQL, paramKey, paramValue);
                    }
                }
            }

            StringBuilder sqlQuery = new StringBuilder();
            // SET ROWCOUNT caps the rows returned, and the trailing SET ROWCOUNT 0 removes the cap
            // so later statements on the connection return all rows.
            if (query.MaxRecords > 0)
                sqlQuery.AppendFormat("SET ROWCOUNT {0} ; ", query.MaxRecords);

            sqlQuery.AppendFormat("SELECT {0} ", LIST_SELECT);
            // The table comes from query.Name, not LIST_TABLE, and is aliased as A.
            sqlQuery.AppendFormat("FROM {0} AS A ", SQLQuery.WrapTableName(query.Name));
            sqlQuery.AppendFormat("{0} {1} ", LIST_JOIN, filter.ToString());
            // When no sort order is given, rows are ordered by the query's key.
            sqlQuery.AppendFormat("ORDER BY {0} ",
                (query.SortOrder == null ? query.Key : SQLQuery.BuildOrder(query.SortOrder)));

            if (query.MaxRecords > 0)
                sqlQuery.Append("; SET ROWCOUNT 0");

            cmndSQL.CommandText = sqlQuery.ToString();

            dorCurrenciesBase dor;
            using (SmartDataReader dr = new SmartDataReader(scope.ExecuteReader(cmndSQL), LIST_TABLE))
            {
                while (dr.Read())
                {
                    dor = new dorCurrenciesBase();

                    doCurrencies.FillDataRecord(
                        dr,
                        dor);

                    list.Add(dor);
                }
            }

            // Find builds the record from the list alone, with no page or record counts.
            return new dolRecord<dorCurrenciesBase>(list.ToArray());
        }

		/// <summary>
		/// Turns a condition value into a LIKE pattern: Contains gives %v%, Ending gives %v, and
		/// any other operator gives a starts-with pattern v%. For example, "EU" with Contains
		/// becomes "%EU%". Every condition in Find is matched with LIKE, whatever its operator.
		/// </summary>
		private static string GetStringForLike(rrFilterConditionSql filter)
        {
			switch (filter.Operator)
			{
				case rrFilterComparisionOperator.Contains:
					return string.Format("%{0}%", filter.Value);
				case rrFilterComparisionOperator.Ending:
					return string.Format("%{0}", filter.Value);
			}

			return string.Format("{0}%", filter.Value);
        }

		/// <summary>
		/// Joins one LIKE test per column with OR, and all the tests share the same parameter. With
		/// no columns it returns null, which makes Find skip the condition. Find always passes
		/// exactly one column.
		/// </summary>
		private static string ConvertConditionToString(rrFilterConditionSql filter, string paramKey, params string[] selectColumns)
        {
			if (selectColumns == null || selectColumns.Length < 1)
				return null;

            StringBuilder sb = new StringBuilder();

			for (int i = 0; i < selectColumns.Length; i++)
			{
				if (i > 0)
					sb.Append(" OR ");

				sb.AppendFormat("{0} LIKE {1}", selectColumns[i], paramKey);
			}

			return sb.ToString();
		}

		/// <summary>
		/// Selects only A.ID for the given filter and returns the IDs in reader order, reading
		/// column 0 as an int.
		/// </summary>
		public static System.Collections.Generic.List<int> GetIndexes(
						SqlDatabaseScope scope, rrTableQuery query, string filter, params SqlParamValue[] parameters)
		{
			System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();

			rrSelectQuery selectQuery = new rrSelectQuery("A.ID");
			selectQuery.Filter = filter;
			selectQuery.Parameters = parameters;
			TableSelectBuilder builder = new TableSelectBuilder(scope, query, true);

			builder.BuildSelect(selectQuery);

			using (SqlDataReader dr = scope.ExecuteReader(builder.Command))
			{
				while (dr.Read())
				{
					list.Add(dr.GetInt32(0));
				}
			}

			return list;
		}

		/// <summary>
		/// Same filtered select as Find's result rows, but SQL is built by TableSelectBuilder from
		/// the filter text and parameters. It takes an ISqlDatabaseScope and returns a plain list
		/// with no paging data.
		/// </summary>
		public static System.Collections.Generic.List<dorCurrenciesBase> Select(
						ISqlDatabaseScope scope, rrTableQuery query, string filter, params SqlParamValue[] parameters)
		{
			System.Collections.Generic.List<dorCurrenciesBase> list = new System.Collections.Generic.List<dorCurrenciesBase>();

			rrSelectQuery selectQuery = new rrSelectQuery(LIST_SELECT, LIST_JOIN, LIST_TABLE);
			selectQuery.Filter = filter;
			selectQuery.Parameters = parameters;
			TableSelectBuilder builder = new TableSelectBuilder(scope, query, true);

			builder.BuildSelect(selectQuery);

			dorCurrenciesBase dor;
			using (SmartDataReader dr = new SmartDataReader(scope.ExecuteReader(builder.Command)))
			{
				while (dr.Read())
				{
					dor = new dorCurrenciesBase();

					doCurrencies.FillDataRecord(
						dr,
						dor);

					list.Add(dor);
				}
			}

			return list;
		}
	}
}
