namespace IxteMex.Controllers.Interfaces
{
    /// <summary>
    /// Способ назначения ценовой категории.
    /// </summary>
    public enum PriceCategoryAssignWay
    {
        /// <summary>
        /// Вручную.
        /// </summary>
        Manually = 0,

        /// <summary>
        /// Прокаткой карты.
        /// </summary>
        ByCardRoll = 1,

        /// <summary>
        /// Вводом номера карты.
        /// </summary>
        ByCardNumberInput = 2,
    }
}
