/*
 * Record for one Tender row. Every value assigned to Code passes through NotNullCode before it is
 * stored, and Code starts as an empty string. doTender.Select does not set Inactive.
 */
using MELDADEX.APP.DB;
using System;

namespace MELDADEX.RMS.DB
{
    [Serializable]
    public class dorTender : dorBase
    {
        private string _code = string.Empty;
        public string Code
        {
            get { return _code; }
            set
            {
                _code = NotNullCode(value);
            }
        }

        public string Name { get; set; }

        public bool Inactive { get; set; }

        public TenderType Type { get; set; }

        public dorTender()
        {
        }
    }
}
