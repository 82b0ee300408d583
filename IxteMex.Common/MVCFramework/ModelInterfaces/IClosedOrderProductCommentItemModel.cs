namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Комментарий к закрытому блюду на кассе
    /// </summary>
    public interface IClosedOrderProductCommentItemModel : IClosedOrderItemModel
    {
        /// <summary>
        /// Удален ли комментарий
        /// </summary>
        bool Deleted { get; }
    }
}
