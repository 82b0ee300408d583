using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Информация о конфигурации типов платежей
    /// </summary>
    [DataClass("FiscalRegisterPaymentTypeInfo")]
    public class FiscalRegisterPaymentTypeInfo
    {
        /// <summary>
        /// These setters accept null, so the empty-string defaults hold only until a caller assigns
        /// null.
        /// </summary>
        [HasDefaultValue]
        private string registerId = string.Empty;

        [HasDefaultValue]
        private string registerName = string.Empty;

        /// <summary>
        /// Defaults to false, so manual entry of tag 1214 stays unavailable until it is explicitly
        /// enabled.
        /// </summary>
        [HasDefaultValue]
        private bool canConfigureDescription = false;

        /// <summary>
        /// Идентификатор кассового аппарата.
        /// </summary>
        public string RegisterId
        {
            get { return registerId; }
            set { registerId = value; }
        }

        /// <summary>
        /// Название кассового аппарата.
        /// </summary>
        public string RegisterName
        {
            get { return registerName; }
            set { registerName = value; }
        }

        /// <summary>
        /// Возможность ручного ввода значения тэга 1214 <c>Признак способа расчета</c> в настройках платежных типов.
        /// </summary>
        public bool CanConfigureDescription
        {
            get { return canConfigureDescription; }
            set { canConfigureDescription = value; }
        }
    }
}
