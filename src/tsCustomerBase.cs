/*
 * Defines the fallback column layout of the customer table. Build() creates the table object and
 * hands it to Build(rrTable), which adds the fixed columns and then the custom ones. Record,
 * contact and address fields sit directly in this one table, with captions drawn from rhSysRecord,
 * rhSysContact and rhSysAddress alongside rhCustomer. GetCustomerCustomColumns supplies only the
 * custom columns whose caption is set, so the final column count depends on CustomCaptionHelper.
 */
using System.Collections.Generic;
using System.Linq;

using MELDADEX.APP.DB;
using MELDADEX.RMS.Common;
using MELDADEX.APP.Core;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.Core.Shared.Helper;
using MELDADEX.APP.Common;

namespace MELDADEX.RMS.DB
{
    /// <summary>
    /// Helper class to build table based on .xml file
    /// </summary>
    /// <remarks>
    /// This file continue to be updated when later the original .xml files result is modified
    /// It will later be used as fall back when cannot load from .xml file
    /// No further update will be done to the original .xml file itself
    /// 
    /// I have a migrated this to a updated shorter table, with Record and Address Table not created within it, those details are included in this table.
    /// 
    /// </remarks>
    public static class tsCustomerBase
    {
        /// <summary>
        /// Returns a new table holding the full layout. Callers that already own an rrTable can
        /// call Build(rrTable) to fill it instead.
        /// </summary>
        public static rrTable Build()
        {
            // The last argument names AccountNumber, which Build(rrTable) adds below as a vText
            // column. The cashier table passes ID in this position.
            rrTable t = new rrTable("Customer", rhCustomer.TableName, "ID", "AccountNumber");
            Build(t);
            return t;
        }

        /// <summary>
        /// Columns are added in a fixed order: the record and customer fields, then the contact
        /// fields, then the address fields, then the account type option, then whichever custom
        /// columns survive the caption filter.
        /// </summary>
        public static void Build(rrTable table)
        {
            table.AddColumn(new rrTableColumn("LastUpdated", rhSysRecord.Field.LastUpdated, rrTableColumnType.vDate));

            table.AddColumn(new rrTableColumn("AccountNumber", rhCustomer.Field.AccountNumber, rrTableColumnType.vText ));
            table.AddColumn(new rrTableColumn("Title", rhSysContact.Field.Title, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("FirstName", rhSysContact.Field.FirstName, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("LastName", rhSysContact.Field.LastName, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("Company", rhSysContact.Field.Company, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("CreditLimit", rhCustomer.Field.CreditLimit, rrTableColumnType.vMoney));
            table.AddColumn(new rrTableColumn("AccountBalance", rhCustomer.Field.AccountBalance, rrTableColumnType.vMoney));
            
            // Address columns come from rhSysAddress. PhoneNumber, FaxNumber and EmailAddress map
            // to its Phone, Fax and EMail fields, so these column names differ from the field
            // names.
            table.AddColumn(new rrTableColumn("Address", rhSysAddress.Field.Address, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("Address2", rhSysAddress.Field.Address2, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("City", rhSysAddress.Field.City, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("State", rhSysAddress.Field.State, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("Zip", rhSysAddress.Field.Zip, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("Country", rhSysAddress.Field.Country, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("PhoneNumber", rhSysAddress.Field.Phone, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("FaxNumber", rhSysAddress.Field.Fax, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("EmailAddress", rhSysAddress.Field.EMail, rrTableColumnType.vString));
            // This is an option column with the extra arguments 1 and "AccountType", the same
            // pattern the item table uses for DepartmentID and CategoryID.
            table.AddColumn(new rrTableColumn("AccountTypeID", rhCustomer.Field.AccountType , rrTableColumnType.vOption, 1, "AccountType"));

            // Custom columns are appended after every fixed column, so they always sit at the end
            // of the layout.
            foreach (rrTableColumn c in GetCustomerCustomColumns())
            {
                table.AddColumn(c);
            }
        }

        /// <summary>
        /// Builds all fifteen candidate custom columns: five text (vString), five number (vMoney)
        /// and five date (vDateTime). Each caption is looked up by its CustomCaptionStyleCustomer
        /// key in CustomCaptionHelper.CustomerCustomCaptions each time this method runs.
        /// </summary>
        private static List<rrTableColumn> GetCustomerCustomColumns()
        {
            // Migration : Remove custom text columns that have no custom caption
            // This allows re-ordering the columns showned when no caption values are provided
            List<rrTableColumn> m = new List<rrTableColumn>(
            new rrTableColumn[] {
                new rrTableColumn("CustomText1", CustomCaptionHelper.CustomerCustomCaptions[CustomCaptionStyleCustomer.CustomText1], rrTableColumnType.vString),
                new rrTableColumn("CustomText2", CustomCaptionHelper.CustomerCustomCaptions[CustomCaptionStyleCustomer.CustomText2], rrTableColumnType.vString),
                new rrTableColumn("CustomText3", CustomCaptionHelper.CustomerCustomCaptions[CustomCaptionStyleCustomer.CustomText3], rrTableColumnType.vString),
                new rrTableColumn("CustomText4", CustomCaptionHelper.CustomerCustomCaptions[CustomCaptionStyleCustomer.CustomText4], rrTableColumnType.vString),
                new rrTableColumn("CustomText5", CustomCaptionHelper.CustomerCustomCaptions[CustomCaptionStyleCustomer.CustomText5], rrTableColumnType.vString),

                new rrTableColumn("CustomNumber1", CustomCaptionHelper.CustomerCustomCaptions[CustomCaptionStyleCustomer.CustomNumber1], rrTableColumnType.vMoney),
                new rrTableColumn("CustomNumber2", CustomCaptionHelper.CustomerCustomCaptions[CustomCaptionStyleCustomer.CustomNumber2], rrTableColumnType.vMoney),
                new rrTableColumn("CustomNumber3", CustomCaptionHelper.CustomerCustomCaptions[CustomCaptionStyleCustomer.CustomNumber3], rrTableColumnType.vMoney),
                new rrTableColumn("CustomNumber4", CustomCaptionHelper.CustomerCustomCaptions[CustomCaptionStyleCustomer.CustomNumber4], rrTableColumnType.vMoney),
                new rrTableColumn("CustomNumber5", CustomCaptionHelper.CustomerCustomCaptions[CustomCaptionStyleCustomer.CustomNumber5], rrTableColumnType.vMoney),

                new rrTableColumn("CustomDate1", CustomCaptionHelper.CustomerCustomCaptions[CustomCaptionStyleCustomer.CustomDate1], rrTableColumnType.vDateTime),
                new rrTableColumn("CustomDate2", CustomCaptionHelper.CustomerCustomCaptions[CustomCaptionStyleCustomer.CustomDate2], rrTableColumnType.vDateTime),
                new rrTableColumn("CustomDate3", CustomCaptionHelper.CustomerCustomCaptions[CustomCaptionStyleCustomer.CustomDate3], rrTableColumnType.vDateTime),
                new rrTableColumn("CustomDate4", CustomCaptionHelper.CustomerCustomCaptions[CustomCaptionStyleCustomer.CustomDate4], rrTableColumnType.vDateTime),
                new rrTableColumn("CustomDate5", CustomCaptionHelper.CustomerCustomCaptions[CustomCaptionStyleCustomer.CustomDate5], rrTableColumnType.vDateTime), 
                }
                );

            // RemoveAll keeps the relative order of the remaining columns. For example, if only
            // CustomText2, CustomNumber4 and CustomDate1 have captions, the list shrinks from 15
            // to 3 in that order. If none have captions, the list is empty and Build adds no
            // custom columns.
            m.RemoveAll(a => string.IsNullOrEmpty(a.Caption) );
            return m;
        }
    }
}
