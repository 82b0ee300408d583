using IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Модель для интерфейса ручного ввода купонов
    /// </summary>
    public interface ICouponEditModel
    {
        /// <summary>
        /// Заказ
        /// </summary>
        IOrderModel Order { get; }
        /// <summary>
        /// Лояльность
        /// </summary>
        ILoyaltyModel Loyalty { get; }
        
        /// <summary>
        /// Код купона
        /// </summary>
        string Code { get; set; }
    }
}
