using System;

namespace MELDADEX.APP.Common
{
    /// <summary>
    /// A person's name: title, first and last name.
    /// </summary>
    [Serializable]
    public class recContactName
    {
        public string Title { get; set; }
        public string First { get; set; }
        public string Last { get; set; }
    }
}
