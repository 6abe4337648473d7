namespace MELDADEX.RMS.DB {
  using System;
  using MELDADEX.APP.Common;
  using MELDADEX.APP.DB;  

  /// <summary>
  /// Data object for table 'ItemClassComponent'
  /// </summary>
  [Serializable]
  public class dorItemClassComponentBase : dorBase {
    /// <summary>
    /// ID of record in ItemClassComponent table in this database.
    /// </summary>
    public int xID { get; set; }

    /// <summary>
    /// Null until assigned, while the members below are plain fields rather than properties.
    /// </summary>
    public byte[] TimeStamp { get; set; }

    /// <summary>
    /// LastUpdated (read/write)
    /// </summary>
    public DateTime LastUpdated;

    /// <summary>
    /// ItemID (read/write)
    /// </summary>
    public int ItemID;

    /// <summary>
    /// Detail1 (read/write)
    /// </summary>
    public string Detail1;

    /// <summary>
    /// Detail2 (read/write)
    /// </summary>
    public string Detail2;

    /// <summary>
    /// Detail3 (read/write)
    /// </summary>
    public string Detail3;

    /// <summary>
    /// Quantity (read/write)
    /// </summary>
    public double Quantity;

    /// <summary>
    /// Price (read/write)
    /// </summary>
    public Decimal Price;
  }


  /// <summary>
  /// Adds ItemClassID to the base record. All other members come from dorItemClassComponentBase.
  /// </summary>
  [Serializable]
  public class dorItemClassComponent : dorItemClassComponentBase {

    /// <summary>
    /// ItemClassID (read/write)
    /// </summary>
    public int ItemClassID { get; set; }
  }


}
