using System;
using MELDADEX.APP.DB;

namespace MELDADEX.RMS.DB
{
  /// <summary>
  /// missing documentation
  /// </summary>
  [Serializable]
  public class dorCustomButton : dorBase
  {
    /// <summary>
    /// missing documentation
    /// </summary>
    public Byte[] TimeStamp { get; set; }
    /// <summary>
    /// missing documentation
    /// </summary>
    public int Number { get; set; }
    /// <summary>
    /// missing documentation
    /// </summary>
    public string Caption { get; set; }
    /// <summary>
    /// missing documentation
    /// </summary>
    public string Command { get; set; }
    /// <summary>
    /// missing documentation
    /// </summary>
    public string Description { get; set; }
    /// <summary>
    /// missing documentation
    /// </summary>
    public Int32 Style { get; set; }
    /// <summary>
    /// missing documentation
    /// </summary>
    public Int32 HQID { get; set; }
    /// <summary>
    /// missing documentation
    /// </summary>
    public Int32 MaskColor { get; set; }
    /// <summary>
    /// missing documentation
    /// </summary>
    public Boolean UseMask { get; set; }
    /// <summary>
    /// missing documentation
    /// </summary>
    public Byte[] Picture { get; set; }
    /// <summary>
    /// missing documentation
    /// </summary>
    public dorCustomButton() : base()
    { }
  }
}
