using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Payment
{
    /// <summary>
    /// Информация о платеже.
    /// </summary>
    public sealed class PrepayInfo : BasePaymentInfoWithItem
    {
        /// <summary>
        /// Создает экземпляр класса <see cref="PrepayInfo"/>.
        /// </summary>
        /// <param name="item">Платеж.</param>
        public PrepayInfo(IPaymentItem item, string formatString) : base(item, GetPaymentInfoName(item, formatString), false, false)
        {
        }
    }
}
