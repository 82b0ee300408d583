using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Payment item made with a credit payment type; Type narrows the base type.
    /// </summary>
    public interface ICreditPaymentItem : IPaymentItem, IEntity
    {
        /// <summary>
        /// Тип на основе которого была произведена оплата.
        /// </summary>
        ICreditPaymentType Type { get; }
    }
}
