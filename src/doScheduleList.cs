/*
 * Reads rows of the Schedule table into dorScheduleBase objects in several ways, and every row is
 * filled through doSchedule.CopyData from the LIST_SELECT columns. Get asks TableSelectBuilder for
 * one page of rows and returns the page count and record number with them. Find writes its own SQL
 * text: each supported field filter becomes a LIKE test with a named parameter, and the row count
 * is capped when asked. GetIndexes and Select take a caller's filter and parameters through
 * BuildSelect, with GetIndexes returning only ID values.
 */
using MELDADEX.APP;
using MELDADEX.APP.DB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;



namespace MELDADEX.RMS.DB
{
	/// <summary>
	/// doScheduleList -- Data Object Schedule List class.
	///
	/// Written by dlwares.vbs.
	/// </summary>
	public static class doScheduleList
	{
		#region "Building Queries"

		/// <summary>
		/// CopyData reads ID, HQID, Description and Increment from these columns.
		/// </summary>
		public const string LIST_SELECT =
			"A.ID,A.HQID, A.Description ,A.Increment ";

		/// <summary>
		/// A single space, so no join is added; it still fills the join slot in rrSelectQuery and
		/// in the SQL text Find builds.
		/// </summary>
		private const string LIST_JOIN =
			" ";

		private const string LIST_TABLE =
			"Schedule";

		#endregion // "Building Queries"

		#region "Get()"

		/// <summary>
		/// Get the paginated list, with clauses in query.
		/// </summary>
		public static dolRecord<dorScheduleBase> Get(SqlDatabaseScope scope, rrTableQuery query, int ID, string param)
		{
			List<dorScheduleBase> dors = new List<dorScheduleBase>();
			if (query == null)
			{
				// With no query given, Get falls back to a query on the Schedule table built from
				// ID and Description.
				query = new rrTableQuery(LIST_TABLE, "ID", "Description");
			}
			rrSelectQuery selectQuery = new rrSelectQuery(LIST_SELECT, LIST_JOIN, LIST_TABLE);
			// The flag passed here is true only when no ID is given (ID zero or less).
			TableSelectBuilder selectBuilder = new TableSelectBuilder(scope, query, (ID <= 0));
			int pageCount, recordNum;
			// When paging can't be built, Get returns null rather than an empty list, so callers
			// must check for null.
			if (!selectBuilder.BuildPaging(selectQuery, ID, param, out pageCount, out recordNum))
			{
				return null;
			}

			dorScheduleBase dor;
			using (SmartDataReader reader = new SmartDataReader(scope.ExecuteReader(selectBuilder.Command), LIST_TABLE))
			{
				while (reader.Read())
				{
					dor = new dorScheduleBase();
					doSchedule.CopyData(reader, dor);
					dors.Add(dor);
				}
			}

			// Pages are recounted, from the number of rows actually read, only when BuildPaging
			// reported a page count above zero.
			if (pageCount > 0)
			{
				pageCount = selectBuilder.CountPages(selectQuery, dors.Count);
			}

			return new dolRecord<dorScheduleBase>(dors.ToArray(), pageCount, recordNum);
		}

		#endregion // "Get()"

		#region "Find() -- no paging required."

		/// <summary>
		/// Select the records, with query.
		/// </summary>
		public static dolRecord<dorScheduleBase> Find(SqlDatabaseScope scope, rrTableQuery query)
		{
			// Unlike Get, Find has no default query, so a null query throws.
			if (query == null)
			{
				throw new ArgumentNullException("query");
			}

			List<dorScheduleBase> dors = new List<dorScheduleBase>();

			SqlCommand cmd = scope.Database.GetSqlStringCommand();
			StringBuilder whereClause = new StringBuilder();

			string valueName;
			string paramValue;
			string sqlWhere;
			string[] orFields;

			if (query.SystFilters != null)
			{
				rrFilterConditionSql filter;
				for (int i = 0; i < query.SystFilters.Length; i++)
				{
					filter = query.SystFilters[i];
					// The filter's index is appended so that names stay distinct: two Description
					// filters at indexes 0 and 2 become @Description0 and @Description2.
					valueName = "@" + filter.Field + i;
					paramValue = FilterValue(filter);

					orFields = null;

					// Only these three fields are matched; for any other field orFields stays
					// null, CreateWhere returns null, and the filter adds neither a condition nor
					// a parameter.
					switch (filter.Field)
					{
						case "Description":
							{
								orFields = new string[] { "Description" };
								break;
							}
						case "Increment":
							{
								orFields = new string[] { "Increment" };
								break;
							}
						case "HQID":
							{
								orFields = new string[] { "HQID" };
								break;
							}
					}
					sqlWhere = CreateWhere(filter, valueName, orFields);

					if (!String.IsNullOrEmpty(sqlWhere))
					{
						// The first condition opens the WHERE clause and each later one is joined
						// with AND, so every filter must hold.
						if (whereClause.Length > 0)
						{
							whereClause.AppendFormat(" AND ({0})", sqlWhere);
						}
						else
						{
							whereClause.AppendFormat("WHERE ({0})", sqlWhere);
						}

						scope.Database.AddParameter(cmd, valueName, paramValue);
					}
				}
			}


			StringBuilder sql = new StringBuilder();
			if (query.MaxRecords > 0)
			{
				// SET ROWCOUNT limits how many rows the SELECT returns; the batch resets it to 0
				// afterwards so later statements on the connection are not capped.
				sql.AppendFormat("SET ROWCOUNT {0} ; ", query.MaxRecords);
			}

			sql.AppendFormat("SELECT {0} ", LIST_SELECT);
			// The table comes from query.Name, while LIST_SELECT still expects the alias A and the
			// four Schedule columns.
			sql.AppendFormat("FROM {0} AS A ", SQLQuery.WrapTableName(query.Name));

			sql.AppendFormat("{0} {1} ", LIST_JOIN, whereClause.ToString());

			// Without a SortOrder, rows are ordered by the query's key column.
			sql.AppendFormat("ORDER BY {0} ", (query.SortOrder == null) ? query.Key : SQLQuery.BuildOrder(query.SortOrder));


			// Build the select command, order by query.
			if (query.MaxRecords > 0)
			{
				sql.Append("; SET ROWCOUNT 0");
			}
			cmd.CommandText = sql.ToString();

			dorScheduleBase dor;
			using (SmartDataReader reader = new SmartDataReader(scope.ExecuteReader(cmd), LIST_TABLE))
			{
				while (reader.Read())
				{
					dor = new dorScheduleBase();
					doSchedule.CopyData(reader, dor);
					dors.Add(dor);
				}
			}

			return new dolRecord<dorScheduleBase>(dors.ToArray());
		}

		/// <summary>
		/// Filter the value for like operator.
		/// </summary>
		private static string FilterValue(rrFilterConditionSql filter)
		{
			// For the value abc, Like gives %abc%, EndWith gives %abc, and any other operator
			// gives abc%, a prefix match.
			switch (filter.Operator)
			{
				case rrFilterComparisionOperator.Like:
					{
						return String.Format("%{0}%", filter.Value);
					}
				case rrFilterComparisionOperator.EndWith:
					{
						return String.Format("%{0}", filter.Value);
					}
				default:
					{
						return String.Format("{0}%", filter.Value);
					}
			}
		}

		/// <summary>
		/// Create the sql where string.
		/// </summary>
		private static string CreateWhere(rrFilterConditionSql filter, string valueName, params string[] orFields)
		{
			// A null or empty field list yields null, which Find reads as "skip this filter".
			if ((orFields == null) || (orFields.Length < 1))
			{
				return null;
			}

			StringBuilder sqlB = new StringBuilder();
			for (int j = 0; j < orFields.Length; j++)
			{
				if (j > 0)
				{
					sqlB.Append(" OR ");
				}
				// Fields Description and Code with @Description0 would give "Description LIKE
				// @Description0 OR Code LIKE @Description0".
				sqlB.AppendFormat("{0} LIKE {1}", orFields[j], valueName);
			}
			return sqlB.ToString();
		}

		#endregion // "Find() -- no paging required."

		#region "Get() -- for cache"

		/// <summary>
		/// Get the primary key indexes.
		/// </summary>
		public static List<int> GetIndexes(SqlDatabaseScope scope, rrTableQuery query,
			string filter, params SqlParamValue[] parameters)
		{
			// Only the ID column is selected, which is why each row is read as an Int32 from
			// column 0.
			rrSelectQuery selectQuery = new rrSelectQuery("A.ID");
			selectQuery.Filter = filter;
			selectQuery.Parameters = parameters;

			TableSelectBuilder selectBuilder = new TableSelectBuilder(scope, query, true);
			selectBuilder.BuildSelect(selectQuery);

			List<int> indexes = new List<int>();
			using (SqlDataReader reader = scope.ExecuteReader(selectBuilder.Command))
			{

				while (reader.Read())
				{
					indexes.Add(reader.GetInt32(0));
				}
			}
			return indexes;
		}

		/// <summary>
		/// Get the records in the list, with paging query.
		/// </summary>
		public static List<dorScheduleBase> Select(ISqlDatabaseScope scope,
				rrTableQuery query, string filter, params SqlParamValue[] parameters)
		{
			List<dorScheduleBase> dors = new List<dorScheduleBase>();

			rrSelectQuery selectQuery = new rrSelectQuery(LIST_SELECT, LIST_JOIN, LIST_TABLE);
			selectQuery.Filter = filter;
			selectQuery.Parameters = parameters;

			// Unlike Get, the flag is always true here.
			TableSelectBuilder selectBuilder = new TableSelectBuilder(scope, query, true);
			selectBuilder.BuildSelect(selectQuery);

			dorScheduleBase dor;
			using (SmartDataReader reader = new SmartDataReader(scope.ExecuteReader(selectBuilder.Command)))
			{
				while (reader.Read())
				{
					dor = new dorScheduleBase();
					doSchedule.CopyData(reader, dor);
					dors.Add(dor);
				}
			}
			// No rows gives an empty list, never null.
			return dors;
		}

		#endregion // "Get() -- for cache"

	} // doScheduleList class
}
