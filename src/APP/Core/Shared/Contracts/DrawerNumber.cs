namespace MELDADEX.APP.Core.Shared.Contracts
{
    /// <summary>
    /// The cash drawer a cashier uses.
    /// </summary>
    public enum DrawerNumber : short
    {
        None = 0,
        Drawer1 = 1,
        Drawer2 = 2
    }
}
