namespace IxteMex.Common.Settings
{
    /// <summary>Настройки диалога ввода десятичного числа </summary>
    public class DecimalInputDialogSettings
    {
        /// <summary>Максимальное значение</summary>
        public decimal MaxValue { get; set; }

        /// <summary>Минимальное значение</summary>
        public decimal MinValue { get; set; }

        /// <summary>Значение по умолчанию</summary>
        public decimal DefaultValue { get; set; }
    }
}
