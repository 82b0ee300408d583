namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters
{
    /// <summary>
    /// Варианты возможных систем налогообложения согласно фискальному стандарту
    /// </summary>
    public enum TaxationSystem
    {
        /// <summary>
        /// Общая
        /// </summary>
        Common,
        /// <summary>
        /// Упрощенная(Доходы)
        /// </summary>
        Simplified1,
        /// <summary>
        /// Упрощенная(Доходы-расходы)
        /// </summary>
        Simplified2,
        /// <summary>
        /// Единый налог на вмененный доход
        /// </summary>
        SingleTaxOnImputedIncome,
        /// <summary>
        /// Единый сельскохозяйственный налог
        /// </summary>
        SingleAgriculturalTax,
        /// <summary>
        /// Патентная система налогообложения
        /// </summary>
        Patent
    }
}
