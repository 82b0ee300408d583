namespace IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession
{
    /// <summary>
    /// Why a delivery is listed when the shift closes.
    /// </summary>
    public enum OrderDeliveryCloseInfoStatus
    {
        Paid,
        Prepaid,
        Outdated,
        CookingStarted
    }
}
