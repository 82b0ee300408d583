namespace IxteMex.Common.ValueConverters
{
    /// <summary>
    /// Ресурсы текста, применяемые для печати элементов заказа.
    /// </summary>
    public enum KitchenTextResource
    {
        /// <summary>
        /// текст "Таймер:" в группе.
        /// </summary>
        ItemsGroupTimer,

        /// <summary>
        /// текст "Счет:" в группе.
        /// </summary>
        ItemsGroupNumber,

        /// <summary>
        /// текст "Официант:" в группе.
        /// </summary>
        ItemsGroupWaiter,

        /// <summary>
        /// текст "Комментарий:" в группе.
        /// </summary>
        ItemsGroupDeliveryComment,

        /// <summary>
        /// текст "Стол/Вкладка:" в группе.
        /// </summary>
        ItemsGroupTabName,

        /// <summary>
        /// текст "Дополнительно:" в группе.
        /// </summary>
        ItemsGroupExternalData,

        /// <summary>
        /// текст "Стол:" в группе.
        /// </summary>
        ItemsGroupTable,

        /// <summary>
        /// текст "Адрес:" в группе.
        /// </summary>
        ItemsGroupDelivery,

        /// <summary>
        /// текст "Гостей:" в группе.
        /// </summary>
        ItemsGroupGuestsCount,

        /// <summary>
        /// текст "Таймер:" в независимом элементе.
        /// </summary>
        IndependentItemTimer,

        /// <summary>
        /// текст "Счет:" в независимом элементе.
        /// </summary>
        IndependentItemNumber,

        /// <summary>
        /// текст "Стол/Вкладка:" в независимом элементе.
        /// </summary>
        IndependentItemTable,

        /// <summary>
        /// количество элемента в группе.
        /// </summary>
        ProductItemAmount,

        /// <summary>
        /// количество копии элемента в группе.
        /// </summary>
        ProductCopyItemAmount,

        /// <summary>
        /// количество независимого модификатора.
        /// </summary>
        IndependentModifierItemAmount,

        /// <summary>
        /// количество зависимого модификатора.
        /// </summary>
        DependentModifierItemAmount,

        /// <summary>
        /// имя элемента в группе.
        /// </summary>
        ProductItemName,

        /// <summary>
        /// имя копии элемента в группе.
        /// </summary>
        ProductCopyItemName,

        /// <summary>
        /// имя независимого модификатора.
        /// </summary>
        IndependentModifierItemName,

        /// <summary>
        /// имя зависимого модификатора.
        /// </summary>
        DependentModifierItemName,

        /// <summary>
        /// имя ключевого слова в комментарии.
        /// </summary>
        CommentItemName
    }
}
