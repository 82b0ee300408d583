namespace Brarovo.CashServer.Services.Data.Payment
{
    ///<summary>
    /// Payment item for manual card payment (typed card number instead of Track 2)
    ///</summary>
    public interface IManualCardPaymentItem: IPaymentItem
    {
        /// <summary>
        /// Card number
        /// </summary>
        string CardNumber { get; }

        /// <summary>
        /// Some data about payment that can be linked with payment in POS system (e.g. in RMS or R-Keeper)
        /// </summary>
        string CustomData { get; }

        /// <summary>
        /// Card brand
        /// </summary>
        string CardType { get; }
    }
}
