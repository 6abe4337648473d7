namespace MELDADEX.RMS.DB {
  using System;
  using MELDADEX.APP.DB;
  using MELDADEX.APP.Common;

  /// <summary>
  /// Data object for table 'Store'
  /// </summary>
  [Serializable]
  public class dorStore : dorBase {
    /// <summary>
    /// Code (read/write)
    /// </summary>
	private string _code = string.Empty;
    /// <summary>
    /// Every assignment goes through NotNullText, and the field starts as an empty string.
    /// </summary>
    public string Code {
      get { return _code; }
      set {
        _code = NotNullText(value);
      }
    }
    
    /// <summary>
    /// Name (read/write)
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Inactive (read/write)
    /// </summary>
    public bool Inactive { get; set; }

    /// <summary>
    /// Region (read/write)
    /// </summary>
    public string Region { get; set; }

    /// <summary>
    /// Address.
    /// </summary>
	private recAddress _adrress = new recAddress();
    /// <summary>
    /// There is no setter, so the same recAddress instance lives as long as the record. Readers
    /// fill its fields in place.
    /// </summary>
    public recAddress Address { get { return _adrress; } }
  }
}
