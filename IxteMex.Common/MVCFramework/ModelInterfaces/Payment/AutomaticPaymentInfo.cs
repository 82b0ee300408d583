using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Payment
{
    /// <summary>
    /// Информация о платеже.
    /// </summary>
    public sealed class AutomaticPaymentInfo : BasePaymentInfoWithItem
    {
        /// <summary>
        /// Создает экземпляр класса <see cref="AutomaticPaymentInfo"/>.
        /// </summary>
        /// <param name="item">Платеж.</param>
        public AutomaticPaymentInfo(IPaymentItem item, string formatString) : base(item, GetPaymentInfoName(item, formatString), false, false)
        {
        }
    }
}
