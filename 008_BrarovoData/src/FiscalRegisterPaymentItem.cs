/*
 * Holds one payment form as a pair of strings, an id and a name, both starting as empty strings.
 * Both setters throw ArgumentNullException on null, so neither value can become null after
 * construction, while an empty string is still accepted.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{

    [DataClass("FiscalRegisterPaymentItem")]
    public class FiscalRegisterPaymentItem
    {
        /// <summary>
        /// The empty-string default keeps the field non-null even when only the parameterless
        /// constructor runs.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private string paymentId = "";

        [NotNullField, HasDefaultValue]
        private string paymentName = "";

        public FiscalRegisterPaymentItem()
        {
        }

        /// <summary>
        /// id Формы оплаты (ФФД 1.2)
        /// </summary>
        public string PaymentId
        {
            get { return paymentId; }
            set
            {
                // Only null is refused here; when it throws, the previous value stays unchanged.
                if (value == null)
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                paymentId = value;
            }
        }

        /// <summary>
        /// Наименование формы оплаты (ФФД 1.2)
        /// </summary>
        public string PaymentName
        {
            get { return paymentName; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                paymentName = value;
            }
        }
    }

}
