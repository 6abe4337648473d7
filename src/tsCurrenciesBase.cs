using System.Linq;

using MELDADEX.APP.DB;
using MELDADEX.RMS.Common;

namespace MELDADEX.RMS.DB
{
    /// <summary>
    /// Helper class to build table based on .xml file
    /// </summary>
    /// <remarks>
    /// This file continue to be updated when later the original .xml files result is modified
    /// It will later be used as fall back when cannot load from .xml file
    /// No further update will be done to the original .xml file itself
    /// </remarks>
    public static class tsCurrenciesBase
    {
        public static rrTable Build()
        {
            // ID is named only in the constructor call; Build below adds just Description and
            // Code.
            rrTable t = new rrTable("Currency", rhCurrencies.TableName, "ID", "ID");
            Build(t);
            return t;
        }

        /// <summary>
        /// Fills a table from Build() or one created elsewhere with the same two currency columns.
        /// </summary>
        public static void Build(rrTable table)
        {
            table.AddColumn(new rrTableColumn("Description", rhCurrencies.Field.Description, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("Code", rhCurrencies.Field.Code, rrTableColumnType.vString));
        }
    }
}
