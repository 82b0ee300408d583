namespace IxteMex.Common.MVCFramework
{
    /// <summary>
    /// Button sets for message boxes. The member names carry no meaning, so check each member's
    /// summary before picking one.
    /// </summary>
    public enum MessageBoxVariants
    {
        /// <summary>
        /// Вариант окна сообщений: кнопки <<Да>> и <<Нет>>
        /// </summary>
        Variant1,
        /// <summary>
        /// Вариант окна сообщений: кнопки <<OK>> и <<Отмена>>
        /// </summary>
        Variant2,
        /// <summary>
        /// Вариант окна сообщений: кнопки <<Да>>, <<Нет>> и <<Отмена>>
        /// </summary>
        Variant3
    }
}
