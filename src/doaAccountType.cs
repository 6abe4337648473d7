using System;
using MELDADEX.APP.DB;

namespace MELDADEX.RMS.DB
{
    /// <summary>
    /// Provides a structure for the AccountType data object.
    /// </summary>
    [Serializable]
    public class doaAccountType : doaBase<dorAccountType>
    {
        public doaAccountType(dorAccountType dor)
            : base(dor)
        {
        }
    }
}
