using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Payment
{
    /// <summary>
    /// Информация о платеже.
    /// </summary>
    public sealed class PreliminaryInfo : BasePaymentInfoWithItem
    {
        /// <summary>
        /// Создает экземпляр класса <see cref="PreliminaryInfo"/>.
        /// </summary>
        /// <param name="item">Платеж.</param>
        public PreliminaryInfo(IPaymentItem item, string formatString) : base(item, GetPaymentInfoName(item, formatString), false, true)
        {
        }
    }
}
