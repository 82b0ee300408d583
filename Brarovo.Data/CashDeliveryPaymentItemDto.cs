using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Класс для передачи данных о платеже наличными
    /// </summary>
    [DataClass("CashDeliveryPaymentItemDto")]
    public class CashDeliveryPaymentItemDto : DeliveryPaymentItemDto
    {
        ///<summary>
        ///Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.
        ///</summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public CashDeliveryPaymentItemDto() {
        }
        
        /// <summary>
        /// Full constructor that forwards every shared payment flag, the extra receipt details and
        /// the organisation details to the base class. Cash adds no fields of its own.
        /// </summary>
        public CashDeliveryPaymentItemDto(System.Guid id, PaymentTypeDto paymentType, decimal sum, bool isPrepay, bool isPreliminary, bool isExternal, bool isProcessedExternally, bool isFiscalizedExternally, string additionalData, ChequeAdditionalInfoDto chequeAdditionalInfo, OrganizationDetailsInfoDto organizationDetailsInfo) : base(id, paymentType, sum, isPrepay, isPreliminary, isExternal, isProcessedExternally, isFiscalizedExternally, additionalData, chequeAdditionalInfo, organizationDetailsInfo) {
        }
        
        /// <summary>
        /// Short form: only id, type and sum are set. Every other field keeps whatever the base
        /// class's three-argument constructor leaves in it.
        /// </summary>
        public CashDeliveryPaymentItemDto(System.Guid id, PaymentTypeDto paymentType, decimal sum) : base(id, paymentType, sum) {
        }
    }
}
