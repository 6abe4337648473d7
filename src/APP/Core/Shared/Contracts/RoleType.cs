namespace MELDADEX.APP.Core.Shared.Contracts
{
    /// <summary>
    /// The built-in manager roles, whose IDs no role table row has.
    /// </summary>
    public enum RoleType
    {
        FullAccessRole = -91933321,
        ViewOnlyAccessRole = -19828853
    }
}
