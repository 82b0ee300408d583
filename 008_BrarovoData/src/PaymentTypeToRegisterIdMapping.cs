using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Соотношение типа платежа с идентификатором кассового аппарата.
    /// </summary>
    [DataClass("PaymentTypeToRegisterIdMapping")]
    public class PaymentTypeToRegisterIdMapping
    {
        /// <summary>
        /// No default is given, so the parameterless constructor leaves the payment type at its
        /// default value until the setter or the other constructor fills it.
        /// </summary>
        private PaymentType paymentType;

        /// <summary>
        /// The register id and name start empty, but their setters accept null.
        /// </summary>
        [HasDefaultValue]
        private string registerId = string.Empty;

        /// <summary>
        /// Defaults to true, so every new mapping starts marked as the default non-cash register
        /// until the flag is cleared.
        /// </summary>
        [HasDefaultValue]
        private bool isDefaultNonCash = true;

        [HasDefaultValue]
        private string registerName = string.Empty;

        public PaymentTypeToRegisterIdMapping()
        { }

        public PaymentTypeToRegisterIdMapping(PaymentType paymentType)
        {
            this.paymentType = paymentType;
        }

        /// <summary>
        /// Тип платежа.
        /// </summary>
        public PaymentType PaymentType
        {
            get { return paymentType; }
            set { paymentType = value; }
        }

        /// <summary>
        /// Идентификатор кассового аппарата.
        /// </summary>
        public string RegisterId
        {
            get { return registerId; }
            set { registerId = value; }
        }

        /// <summary>
        /// Использование как кассового аппарата по-умолчанию.
        /// </summary>
        public bool IsDefaultNonCash
        {
            get { return isDefaultNonCash; }
            set { isDefaultNonCash = value; }
        }

        /// <summary>
        /// Название кассового аппарата.
        /// </summary>
        public string RegisterName
        {
            get { return registerName; }
            set { registerName = value; }
        }
    }
}
