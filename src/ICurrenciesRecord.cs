/*
 * Read-only view of a currency record: identifiers, code, locale and its exchange and conversion
 * rates.
 */
namespace MELDADEX.RMS.DB
{
    public interface ICurrenciesRecord
    {
        int ID { get; }
        int HQID { get; }
        double ExchangeRate { get; }
        string Description { get; }
        string Code { get; }
        int LocaleID { get; }
        double ConversionRate { get; }
    }
}
