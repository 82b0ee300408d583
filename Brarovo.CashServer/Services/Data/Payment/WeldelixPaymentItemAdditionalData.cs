namespace Brarovo.CashServer.Services.Data.Payment
{
    /// <summary>
    /// Дополнительные данные, которые необходимо сохранить в процессе платежа через пластиковую карту (Пластек)
    /// </summary>
    public sealed class WeldelixPaymentItemAdditionalData : IExternalPaymentItemAdditionalData
    {
        /// <summary>
        /// Set during payment and stored with the payment item.
        /// </summary>
        public string CardNumber { get; set; }

    }
}
