namespace IxteMex.Common.CustomControls.Numpad
{
    /// <summary>
    /// Интерфейс для формирования состояния калькулятора в соответствии с действиями пользователя
    /// </summary>
    public interface INumpadStateProvider
    {
        /// <summary>
        /// Symbol shown for the decimal separator.
        /// </summary>
        string SeparatorSymbol { get; }

        /// <summary>
        /// The Supported flags describe which keys the keypad offers. IsDecimalSeparatorPressed and
        /// BackspaceEnabled reflect the current input state.
        /// </summary>
        bool DecimalSeparatorSupported { get; }

        bool DenominationsSupported { get; }

        bool BackspaceSupported { get; }

        bool IsDecimalSeparatorPressed { get; }

        bool BackspaceEnabled { get; }

        /// <summary>
        /// Сброс состояния
        /// </summary>
        void ProcessResetPressing();

        /// <summary>
        /// Изменение состояния при нажатии на цифровую клавишу
        /// </summary>
        /// <param name="digit">Цифра</param>
        void ProcessDigitPressing(int digit);

        /// <summary>
        /// Изменение состояния при нажатии на клавишу разделителя целой и дробной части
        /// </summary>
        void ProcessDecimalSeparatorPressing();

        /// <summary>
        /// Изменение состояния при нажатии на клавишу - номинал денежной банкноты или монеты в десятичной валюте
        /// </summary>
        void ProcessDenominationPressing(int nominal);

        /// <summary>
        /// Изменение состояния при нажатии на клавишу "Назад"
        /// </summary>
        void ProcessBackspacePressing();
    }
}
