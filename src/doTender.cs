/*
 * Reads Tender rows into dorTender records: ID, Code, Description as Name, and
 * AdditionalDetailType as Type. A null query is replaced with one built from the table name and
 * the ID and Code columns. ID zero or below selects every row through BuildSelect, and a positive
 * ID fetches one row through BuildSingle. The result carries the records only, with no page
 * counts.
 */
using MELDADEX.APP.DB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace MELDADEX.RMS.DB
{
    public class doTender : doBase
    {
        public doTender()
        {
        }

        public const string TABLE_NAME = "Tender";
        public const int TABLE_ID = 951001005;
        private const string Field_Select = "A.ID, A.Code, A.Description, A.AdditionalDetailType";

        public static dolRecord<dorTender> Select(SqlDatabaseScope scope, rrTableQuery query, int ID, string param)
        {
            if (query == null)
            {
                query = new rrTableQuery(
                    TABLE_NAME,
                    "ID",
                    "Code");
            }

            List<dorTender> List = new List<dorTender>();

            rrSelectQuery Select = new rrSelectQuery(Field_Select);

            TableSelectBuilder Builder = new TableSelectBuilder(scope, query, ID);

            if (ID <= 0)
            {
                Builder.BuildSelect(Select);
            }
            else
            {
                Builder.BuildSingle(Select, ID);
            }

            dorTender record;

            // The command runs through scope.Database rather than scope.ExecuteReader.
            using (SmartDataReader r = new SmartDataReader(scope.Database.ExecuteReader(Builder.Command), TABLE_NAME))
            {
                while (r.Read())
                {
                    record = new dorTender();

                    record.ID = r.GetInt32("ID");
                    record.Code = r.GetString("Code");
                    record.Name = r.GetString("Description");
                    // Values that GetEnum cannot turn into a TenderType fall back to
                    // TenderType.Unknown.
                    record.Type = r.GetEnum<TenderType>("AdditionalDetailType", TenderType.Unknown);

                    List.Add(record);
                }
            }

            return new dolRecord<dorTender>(List.ToArray());
        }
    }
}
