namespace IxteMex.Common.MVCFramework.ModelInterfaces.Discount {
    /// <summary>
    /// Тип вызова диалога работы со скидками
    /// </summary>
    public enum DiscountsEditType {
        /// <summary>
        /// Вызов из заказа.
        /// </summary>
        FromOrder,

        /// <summary>
        /// Вызов из кассового экрана.
        /// </summary>
        FromCash
    }
}
