namespace MELDADEX.APP.Core.Shared
{
    /// <summary>
    /// The customer's custom columns that the user may give a caption.
    /// </summary>
    public enum CustomCaptionStyleCustomer
    {
        CustomText1,
        CustomText2,
        CustomText3,
        CustomText4,
        CustomText5,
        CustomNumber1,
        CustomNumber2,
        CustomNumber3,
        CustomNumber4,
        CustomNumber5,
        CustomDate1,
        CustomDate2,
        CustomDate3,
        CustomDate4,
        CustomDate5
    }
}
