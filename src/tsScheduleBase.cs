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
    public static class tsScheduleBase
    {
        public static rrTable Build()
        {
            // The last constructor argument is HQID, unlike the other tables here.
            rrTable t = new rrTable("Schedule", rhSchedule.TableName, "ID", "HQID");
            Build(t);
            return t;
        }

        /// <summary>
        /// Description is the only column added; ID and HQID are named only in the constructor.
        /// </summary>
        public static void Build(rrTable table)
        {
            table.AddColumn(new rrTableColumn("Description", rhSchedule.Field.Description, rrTableColumnType.vString));
        }
    }
}
