using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Payment
{
    /// <summary>
    /// Информация о платеже.
    /// </summary>
    public sealed class ExternalProcessedPaymentInfo : BasePaymentInfoWithItem
    {
        /// <summary>
        /// Создает экземпляр класса <see cref="ExternalProcessedPaymentInfo"/>.
        /// </summary>
        /// <param name="item">Платеж.</param>
        public ExternalProcessedPaymentInfo(IPaymentItem item, string formatString) : base(item, GetPaymentInfoName(item, formatString), false, false)
        {
        }

        /// <summary>
        /// The entry is external, but once processed both deletion and editing are always disabled.
        /// </summary>
        public override bool IsExternal => true;
    }
}
