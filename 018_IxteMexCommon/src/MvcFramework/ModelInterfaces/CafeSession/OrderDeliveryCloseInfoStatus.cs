namespace IxteMex.Common.MVCFramework.ModelInterfaces.CafeSession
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
