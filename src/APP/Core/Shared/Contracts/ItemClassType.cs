namespace MELDADEX.APP.Core.Shared.Contracts
{
    /// <summary>
    /// The kinds of item class; only an inventory class has more than one dimension.
    /// </summary>
    public enum ItemClassType : short
    {
        Inventory = 0,
        NonInventory = 1
    }
}
