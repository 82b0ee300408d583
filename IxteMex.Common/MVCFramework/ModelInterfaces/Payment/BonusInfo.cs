using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Payment
{
    /// <summary>
    /// Информация о бонусе.
    /// </summary>
    public sealed class BonusInfo : BasePaymentInfo
    {
        /// <summary>
        /// A bonus has no amount here, so Sum is always null and editing is always off.
        /// </summary>
        public override decimal? Sum => null;

        /// <summary>
        /// Создает экземпляр класса <see cref="BonusInfo"/>.
        /// </summary>
        /// <param name="item">Бонус.</param>
        public BonusInfo(BaseBonusItem item) : base(item.Name, item.AllowDelete, false)
        {
            // item is dereferenced in the base call, so a null item throws before this line.
            Item = item;
        }

        /// <summary>
        /// Бонус.
        /// </summary>
        public BaseBonusItem Item { get; }
    }
}
