namespace MELDADEX.RMS.DB
{
    using System;
    using System.Data.SqlClient;

    using MELDADEX.APP.DB;

    /// <summary>
    /// Business Object (DOR) for <strong>MatrixAttributeDisplayOrder</strong> table.<br />
    /// <br />
    /// <br />
    /// </summary>
    [Serializable()]
    public class dorMatrixAttributeDisplayOrder : dorBase
    {
        /// <summary>
        /// Database 'MatrixAttributeDisplayOrder.HQID' field getter/setter<br />
        /// </summary>
        public int HQID { get; set; }

        /// <summary>
        /// Database 'MatrixAttributeDisplayOrder.ItemClassID' field getter/setter<br />
        /// </summary>
        public int ItemClassID { get; set; }

        /// <summary>
        /// Database 'MatrixAttributeDisplayOrder.Dimension' field getter/setter<br />
        /// </summary>
        public int Dimension { get; set; }

        /// <summary>
        /// Database 'MatrixAttributeDisplayOrder.Attribute' field getter/setter<br />
        /// </summary>
        public string Attribute { get; set; }

        /// <summary>
        /// Database 'MatrixAttributeDisplayOrder.Code' field getter/setter<br />
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Database 'MatrixAttributeDisplayOrder.DisplayOrder' field getter/setter<br />
        /// </summary>
        public int? DisplayOrder { get; set; }

        /// <summary>
        /// Database 'MatrixAttributeDisplayOrder.Inactive' field getter/setter<br />
        /// </summary>
        public bool Inactive { get; set; }

    }
}
