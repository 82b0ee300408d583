namespace Brarovo.CashServer.Services.Data
{
    // An older form of the class built from Brarovo.CashServer/Services/Data/CashRegisterDriverParameters.cs.
#if OLDER_CASH_REGISTER_DRIVER_PARAMETERS
    /// <summary>
	/// Возможности драйвера фискального регистратора
	/// </summary>
    public sealed class CashRegisterDriverParameters
    {
        /// <summary>
        /// All capability flags default to false, so a driver that sets nothing is treated as
        /// having none of these abilities.
        /// </summary>
        private bool canPrint;
        private bool zeroCashOnClose;
        private bool canPayInAfterClose;
        private bool canPrintBarCode;
        private bool canPrintQRCode;
        private bool canUseFontSizes;

        private bool isCancellationSupported;
        private bool isBillTaskSupported;

        /// <summary>
        /// Ширина строки 0-го шрифта в символах.
        /// </summary>
        public int Font0Width
        {
            get { return font0Width; }
            set { font0Width = value; }
        }
        /// <summary>
        /// Each of the three font widths defaults to 42 characters. A driver that reports no widths
        /// therefore gets the same width for fonts 0, 1 and 2.
        /// </summary>
        private int font0Width = 42;

        /// <summary>
        /// Ширина строки 1-го шрифта в символах.
        /// </summary>
        public int Font1Width
        {
            get { return font1Width; }
            set { font1Width = value; }
        }
        private int font1Width = 42;

        /// <summary>
        /// Ширина строки 2-го шрифта в символах.
        /// </summary>
        public int Font2Width
        {
            get { return font2Width; }
            set { font2Width = value; }
        }
        private int font2Width = 42;

        /// <summary>
		/// Драйвер умеет печатать чеки
		/// </summary>
		public bool CanPrint
        {
            get { return canPrint; }
            set { canPrint = value; }
        }

        /// <summary>
        /// Вводить ли вручную нулевую сумму наличных при закрытии дня
        /// </summary>
        public bool ZeroCashOnClose
        {
            get { return zeroCashOnClose; }
            set { zeroCashOnClose = value; }
        }

        /// <summary>
        /// Можно ли внесения делать после открытия смены
        /// </summary>
        public bool CanPayInAfterClose
        {
            get { return canPayInAfterClose; }
            set { canPayInAfterClose = value; }
        }

        /// <summary>
        /// Умеет ли ФР печатать штрихкоды
        /// </summary>
        public bool CanPrintBarCode
        {
            get { return canPrintBarCode; }
            set { canPrintBarCode = value; }
        }

        /// <summary>
        /// Умеет ли ФР печатать QR-коды
        /// </summary>
        public bool CanPrintQRCode
        {
            get { return canPrintQRCode; }
            set { canPrintQRCode = value; }
        }

        /// <summary>
        /// Умеет ли ФР использовать шрифты разных размеров
        /// </summary>
        public bool CanUseFontSizes
        {
            get { return canUseFontSizes; }
            set { canUseFontSizes = value; }
        }

        /// <summary>
        /// Отмена смен поддерживается
        /// </summary>
        public bool IsCancellationSupported
        {
            get { return isCancellationSupported; }
            set { isCancellationSupported = value; }
        }

        /// <summary>
        /// Флаг нужен для того, чтобы выставлять последнее отбитое временное смещение для таблицы задач.
        /// </summary>
        public bool IsBillTaskSupported
        {
            get { return isBillTaskSupported; }
            set { isBillTaskSupported = value; }
        }
    }
#endif
}
