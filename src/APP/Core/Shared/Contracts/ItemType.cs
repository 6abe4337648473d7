namespace MELDADEX.APP.Core.Shared.Contracts
{
    /// <summary>
    /// The kinds of item; the position in the item type option list is the value.
    /// </summary>
    public enum ItemType : short
    {
        Standard = 0,
        NonInventory = 1
    }
}
