namespace IxteMex.Common.ValueConverters
{
    /// <summary>
    /// Ресурсы, применяемые для переноса и элементов в кухонных панелях
    /// </summary>
    public enum KitchenPanelResource
    {
        /// <summary>
        /// группа элементов заказа для печати.
        /// </summary>
        ItemsGroup,

        /// <summary>
        /// заголовок группы.
        /// </summary>
        ItemsGroupHeader,

        /// <summary>
        /// независимый элемент.
        /// </summary>
        IndependentItemStatus,

        /// <summary>
        /// элемент в группе.
        /// </summary>
        ProductItem,

        /// <summary>
        /// копия элемента в группе.
        /// </summary>
        ProductCopyItem,

        /// <summary>
        /// независимый модификатор.
        /// </summary>
        IndependentModifierItem,

        /// <summary>
        /// зависимый модификатор.
        /// </summary>
        DependentModifierItem,

        /// <summary>
        /// ключевое слово в комментарии.
        /// </summary>
        CommentItem
    }
}
