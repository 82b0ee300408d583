namespace IxteMex.Common.MessageBox {
    /// <summary>
    /// Values are numbered from 0 in the order listed. Inserting or reordering members changes
    /// every stored or bound number.
    /// </summary>
    public enum MessageBoxVariants {
        /// <summary>
        /// "Главное окно"
        /// </summary>
        Variant1,

        /// <summary>
        /// "Это модальное окно"
        /// </summary>
        Variant2,

        /// <summary>
        /// "Модальное окно без тени для работы с хардом"
        /// </summary>
        Variant3
    }
}
