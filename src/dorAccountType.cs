using System;

namespace MELDADEX.RMS.DB
{
    /// <summary>
    /// Provides a data structure for the AccountType record.
    /// </summary>
    [Serializable]
    public class dorAccountType : dorAccountTypeBase
    {
    }
}
