using System;

namespace MELDADEX.APP.Common
{
    /// <summary>
    /// A postal address with its phone, fax and e-mail.
    /// </summary>
    [Serializable]
    public class recAddress
    {
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }
        public string Phone { get; set; }
        public string Fax { get; set; }
        public string EMail { get; set; }
    }
}
