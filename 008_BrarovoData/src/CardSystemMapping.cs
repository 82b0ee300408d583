using System.Collections.Generic;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Маппинг типов оплат на платежные системы точки.
    /// </summary>
    [DataClass("CardSystemMapping")]
    public class CardSystemMapping
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public CardSystemMapping() {}

        /// <summary>
        /// Конструктор.
        /// </summary/>
        public CardSystemMapping(bool useDefaultPaymentType, PaymentType defaultPaymentType)
	    {
            this.useDefaultPaymentType = useDefaultPaymentType;
            this.defaultPaymentType = defaultPaymentType;
        }

        /// <summary>
        /// The parameterless constructor leaves this false and defaultPaymentType null.
        /// </summary>
        private bool useDefaultPaymentType;
        private PaymentType defaultPaymentType;
        /// <summary>
        /// Never null and edited in place through PaymentTypes. Keys use the default string
        /// comparer, so case matters and a null key throws ArgumentNullException; values may be
        /// null.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private readonly Dictionary<string, PaymentType/*?*/> paymentTypes = new Dictionary<string, PaymentType/*?*/>();

        /// <summary>
        /// Использовать значение по-умолчанию для оплаты, когда в системе нет такого типа платежа.
        /// </summary>
        public bool UseDefaultPaymentType { get { return useDefaultPaymentType; } set { useDefaultPaymentType = value; } }
        /// <summary>
        /// Значение типа оплаты по умолчанию.
        /// </summary>
        public PaymentType DefaultPaymentType { get { return defaultPaymentType; } set { defaultPaymentType = value; } }
        /// <summary>
        /// Словарь методов оплат точки на методы оплат в системе, с учётом типа платёжной системы.
        /// </summary>
        public Dictionary<string, PaymentType/*?*/> PaymentTypes { get { return paymentTypes; } }
    }
}
