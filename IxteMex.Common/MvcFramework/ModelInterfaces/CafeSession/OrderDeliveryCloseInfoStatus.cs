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
        CookingStarted,
        /// <summary>Not paid; it does not keep the shift from closing.</summary>
        Unpaid,
        /// <summary>Not paid, but with fiscal or external payments processed.</summary>
        UnpaidWithFiscalPayments,
        /// <summary>Not paid, with its promised time in the operational day being closed.</summary>
        UnpaidWithPromisedTime,
        /// <summary>Prepaid, with its promised time not passed yet; it keeps an emergency close from running.</summary>
        PrepaidNotExpired
    }
}
