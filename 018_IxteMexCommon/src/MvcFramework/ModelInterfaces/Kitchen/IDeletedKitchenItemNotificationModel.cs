namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
    /// <summary>
    /// Read-only view of a kitchen item after deletion; the code shown only declares getters, so it
    /// defines nothing about whether IsProduct, IsModifier and IsComment exclude one another.
    /// </summary>
    public interface IDeletedKitchenItemNotificationModel
    {
        /// <summary>
        /// Удалённый предмет кухни
        /// </summary>
        IKitchenOrderItemModel DeletedItem { get; }

        /// <summary>
        /// Является ли удалённый предмет продуктом
        /// </summary>
        bool IsProduct { get; }

        /// <summary>
        /// Является ли удалённый предмет модификатором
        /// </summary>
        bool IsModifier { get; }

        /// <summary>
        /// Является ли удалённый предмет комменатарием
        /// </summary>
        bool IsComment { get; }

        /// <summary>
        /// Статус удалённого предмета до удаления
        /// </summary>
        string OldStatusName { get; }

        /// <summary>
        /// Блюдо с модификаторами строкой
        /// </summary>
        string DishWithModifiersString { get; }
    }
}
