using System;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// Base of the plain records that carry read values to the caller.
    /// </summary>
    [Serializable]
    public class recObject
    {
    }
}
