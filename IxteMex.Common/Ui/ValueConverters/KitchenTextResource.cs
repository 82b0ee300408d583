namespace IxteMex.Common.Ui.ValueConverters
{
    // Перечисление ресурсов, которые используются в конвертере для текстов.

    public static class KitchenTextResource
    {
        /// <summary>
        /// Время приготовления блюда
        /// </summary>
        public static readonly string ItemsGroupTimer = nameof(KitchenTextResourceEnum.ItemsGroupTimer);

        /// <summary>
        /// Номер блюда
        /// </summary>
        public static readonly string ItemsGroupNumber = nameof(KitchenTextResourceEnum.ItemsGroupNumber);

        /// <summary>
        /// Официант
        /// </summary>
        public static readonly string ItemsGroupWaiter = nameof(KitchenTextResourceEnum.ItemsGroupWaiter);

        /// <summary>
        /// Комментарий к доставке
        /// </summary>
        public static readonly string ItemsGroupDeliveryComment = nameof(KitchenTextResourceEnum.ItemsGroupDeliveryComment);

        /// <summary>
        /// Название таба
        /// </summary>
        public static readonly string ItemsGroupTabName = nameof(KitchenTextResourceEnum.ItemsGroupTabName);

        /// <summary>
        /// Внешние данные {внешний код}
        /// </summary> 
        public static readonly string ItemsGroupExternalData = nameof(KitchenTextResourceEnum.ItemsGroupExternalData);

        /// <summary>
        /// Блюда на зал -- номер столика
        /// </summary>
        public static readonly string ItemsGroupTable = nameof(KitchenTextResourceEnum.ItemsGroupTable);

        /// <summary>
        /// Тип доставки
        /// </summary>
        public static readonly string ItemsGroupDelivery = nameof(KitchenTextResourceEnum.ItemsGroupDelivery);

        /// <summary>
        /// Имя И номер телефона курьера
        /// </summary>
        public static readonly string ItemsGroupDeliveryCourier = nameof(KitchenTextResourceEnum.ItemsGroupDeliveryCourier);

        /// <summary>
        /// Самовывоз
        /// </summary>
        public static readonly string ItemsGroupDeliveryPickup = nameof(KitchenTextResourceEnum.ItemsGroupDeliveryPickup);

        /// <summary>
        /// Количество гостей
        /// </summary>
        public static readonly string ItemsGroupGuestsCount = nameof(KitchenTextResourceEnum.ItemsGroupGuestsCount);

        /// <summary>
        /// Время приготовления независимого блюда
        /// </summary>
        public static readonly string IndependentItemTimer = nameof(KitchenTextResourceEnum.IndependentItemTimer);

        /// <summary>
        /// Номер независимого блюда
        /// </summary>
        public static readonly string IndependentItemNumber = nameof(KitchenTextResourceEnum.IndependentItemNumber);

        /// <summary>
        /// Номер столика независимого блюда
        /// </summary>
        public static readonly string IndependentItemTable = nameof(KitchenTextResourceEnum.IndependentItemTable);

        /// <summary>
        /// Количество блюда, 1 x
        /// </summary>
        public static readonly string ProductItemAmount = nameof(KitchenTextResourceEnum.ProductItemAmount);

        /// <summary>
        /// Количество блюда, 1 x
        /// </summary>
        public static readonly string ProductCopyItemAmount = nameof(KitchenTextResourceEnum.ProductCopyItemAmount);

        /// <summary>
        /// Количество независимо модификатора
        /// </summary>
        public static readonly string IndependentModifierItemAmount = nameof(KitchenTextResourceEnum.IndependentModifierItemAmount);

        /// <summary>
        /// Количество зависимого модификатора
        /// </summary>
        public static readonly string DependentModifierItemAmount = nameof(KitchenTextResourceEnum.DependentModifierItemAmount);

        /// <summary>
        /// Название блюда
        /// </summary>
        public static readonly string ProductItemName = nameof(KitchenTextResourceEnum.ProductItemName);

        /// <summary>
        /// Копия названия блюда
        /// </summary>
        public static readonly string ProductCopyItemName = nameof(KitchenTextResourceEnum.ProductCopyItemName);

        /// <summary>
        /// Название независимого модификатора
        /// </summary>
        public static readonly string IndependentModifierItemName = nameof(KitchenTextResourceEnum.IndependentModifierItemName);

        /// <summary>
        /// Название зависимого модификатора
        /// </summary>
        public static readonly string DependentModifierItemName = nameof(KitchenTextResourceEnum.DependentModifierItemName);

        /// <summary>
        /// Текст комментария
        /// </summary>
        public static readonly string CommentItemName = nameof(KitchenTextResourceEnum.CommentItemName);

        /// <summary>
        /// Название комбо
        /// </summary>
        public static readonly string ComboItemName = nameof(KitchenTextResourceEnum.ComboItemName);
        
        /// <summary>
        /// Имя гостя
        /// </summary>
        public static readonly string GuestName = nameof(KitchenTextResourceEnum.GuestName);

        /// <summary>
        /// Each public string is the nameof of a member here, so it always equals the member name.
        /// Renaming a member renames the resource key segment, and the resource file must then
        /// change to match. Text and panel names are kept apart; ItemsGroupExternalData exists in
        /// both and yields the same key segment, so the property suffix is what tells those keys
        /// apart.
        /// </summary>
        private enum KitchenTextResourceEnum
        {
            ItemsGroupTimer,
            ItemsGroupNumber,
            ItemsGroupWaiter,
            ItemsGroupDeliveryComment,
            ItemsGroupTabName,
            ItemsGroupExternalData,
            ItemsGroupTable,
            ItemsGroupDelivery,
            ItemsGroupDeliveryCourier,
            ItemsGroupDeliveryPickup,
            ItemsGroupGuestsCount,
            IndependentItemTimer,
            IndependentItemNumber,
            IndependentItemTable,
            ProductItemAmount,
            ProductCopyItemAmount,
            IndependentModifierItemAmount,
            DependentModifierItemAmount,
            ProductItemName,
            ProductCopyItemName,
            IndependentModifierItemName,
            DependentModifierItemName,
            CommentItemName,
            ComboItemName,
            GuestName
        }
    }
}
