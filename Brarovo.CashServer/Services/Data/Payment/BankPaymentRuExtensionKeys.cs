using Brarovo.Data.FFD;

namespace Brarovo.CashServer.Services.Data.Payment
{
    /// <summary>
    /// Ключи используемые в Extensions полей IBankTransactionDetails
    /// </summary>
    public static class BankPaymentRuExtensionKeys
    {
        ///<summary> Ключ для переопределения <see cref="PaymentMethodCode"/> </summary>
        public const string FfdPaymentMethodCode = "ffdPaymentMethodCode";

        ///<summary> Ключ для переопределения <see cref="PaymentToolCode"/> </summary>
        public const string FfdPaymentToolCode = "ffdPaymentToolCode";

        ///<summary> Ключ для переопределения <see cref="PaymentSystemCode"/> </summary>
        public const string FfdPaymentSystemCode = "ffdPaymentSystemCode";

        ///<summary> Ключ для переопределения <see cref="PaymentChannelCode"/> </summary>
        public const string FfdPaymentChannelCode = "ffdPaymentChannelCode";
    }
}
