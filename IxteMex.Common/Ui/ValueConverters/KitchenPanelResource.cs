namespace IxteMex.Common.Ui.ValueConverters
{
    // Перечисление ресурсов, которые используются в конвертере для панелей вносимых в файл ресурсов (KDS-x.xml).

    public static class KitchenPanelResource
    {
        /// <summary>
        /// Панель «блока»
        /// </summary>
        public static readonly string ItemsGroup = KitchenPanelResourceEnum.ItemsGroup.ToString();

        /// <summary>
        /// Панель «заголовка блока»
        /// </summary>
        public static readonly string ItemsGroupHeader = KitchenPanelResourceEnum.ItemsGroupHeader.ToString();

        /// <summary>
        /// Панель «независимого элемента»
        /// </summary>
        public static readonly string IndependentItemStatus = KitchenPanelResourceEnum.IndependentItemStatus.ToString();

        /// <summary>
        /// Панель «продукта»
        /// </summary>
        public static readonly string ProductItem = KitchenPanelResourceEnum.ProductItem.ToString();

        /// <summary>
        /// Панель «копии продукта»
        /// </summary>
        public static readonly string ProductCopyItem = KitchenPanelResourceEnum.ProductCopyItem.ToString();

        /// <summary>
        /// Панель «независимого модификатора»
        /// </summary>
        public static readonly string IndependentModifierItem = KitchenPanelResourceEnum.IndependentModifierItem.ToString();

        /// <summary>
        /// Панель «зависимого модификатора»
        /// </summary>
        public static readonly string DependentModifierItem = KitchenPanelResourceEnum.DependentModifierItem.ToString();

        /// <summary>
        /// Панель «комментария»
        /// </summary>
        public static readonly string CommentItem = KitchenPanelResourceEnum.CommentItem.ToString();
        
        /// <summary>
        /// Панель «внешних данных»
        /// </summary>
        public static readonly string ItemsGroupExternalData = KitchenPanelResourceEnum.ItemsGroupExternalData.ToString();

        /// <summary>
        /// The public strings equal these member names and become part of resource keys. Renaming a
        /// member changes the key that must exist in the resource file.
        /// </summary>
        private enum KitchenPanelResourceEnum
        {
            ItemsGroup,
            ItemsGroupHeader,
            IndependentItemStatus,
            ProductItem,
            ProductCopyItem,
            IndependentModifierItem,
            DependentModifierItem,
            CommentItem,
            ItemsGroupExternalData
        }
    }
}
