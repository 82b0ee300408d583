using System;

namespace IxteMex.Api.Data.Device.Settings
{
    [Serializable]
    public class FiscalRegisterPaymentType
    {
        /// <summary>The fiscal register's payment id, as the server's FiscalRegisterPaymentItem.PaymentId (every version's converters copy it both ways).</summary>
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
