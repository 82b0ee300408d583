namespace IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession
{
    /// <summary>
    /// Статус закрытия заказа доставки, возникающий после запроса пользьзовательского ввода.
    /// </summary>
    /// <remarks>
    /// Используется для представления версий интерфейсов запроса пользовательского ввода.
    /// Не должен наследоваться от <see cref="IModelBase"/>.
    /// Предназначен для внутреннего использования.
    /// </remarks>
    internal sealed class OrderDeliveryCloseInfoResult
        : IOrderDeliveryCloseInfoModelBase
    {
        /// <summary>
        /// Holds only the close status of a delivery order.
        /// </summary>
        public OrderDeliveryCloseInfoResult(OrderDeliveryCloseInfoStatus status)
        {
            Status = status;
        }

        #region IOrderDeliveryCloseInfoModelBase Members

        /// <summary>
        /// Fixed at construction; the result is immutable.
        /// </summary>
        public OrderDeliveryCloseInfoStatus Status { get; }

        #endregion
    }
}
