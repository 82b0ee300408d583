namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Base of every line shown for a closed order.
    /// </summary>
    public interface IClosedOrderItemModel
    {
        /// <summary>
        /// Название позиции
        /// </summary>
        string Name { get; }
    }
}
