using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Payment
{
    /// <summary>
    /// Информация о платеже.
    /// </summary>
    public abstract class BasePaymentInfoWithItem : BasePaymentInfo
    {
        /// <summary>
        /// Sum is read from Item each time it is accessed, so it follows later changes to the item.
        /// It is sealed so subclasses cannot replace it.
        /// </summary>
        public sealed override decimal? Sum => Item.Sum;

        /// <summary>
        /// Создает экземпляр класса <see cref="BasePaymentInfoWithItem"/>.
        /// </summary>
        /// <param name="item">Платеж.</param>
        protected BasePaymentInfoWithItem(IPaymentItem item, string name, bool allowDelete, bool allowEdit) : base(name, allowDelete, allowEdit)
        {
            Item = item;
        }

        /// <summary>
        /// Платеж.
        /// </summary>
        public IPaymentItem Item { get; }
    }
}
