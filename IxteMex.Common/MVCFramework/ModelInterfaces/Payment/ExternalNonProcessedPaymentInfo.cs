using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Payment
{
    /// <summary>
    /// Информация о платеже.
    /// </summary>
    public sealed class ExternalNonProcessedPaymentInfo : BasePaymentInfoWithItem
    {
        /// <summary>
        /// Создает экземпляр класса <see cref="ExternalNonProcessedPaymentInfo"/>.
        /// </summary>
        /// <param name="item">Платеж.</param>
        public ExternalNonProcessedPaymentInfo(IPaymentItem item, string formatString) : base(item, GetPaymentInfoName(item, formatString), item.AllowDelete, false)
        {
        }

        /// <summary>
        /// The entry is external. Deletion follows item.AllowDelete and editing is always off,
        /// unlike the processed variant.
        /// </summary>
        public override bool IsExternal => true;
    }
}
