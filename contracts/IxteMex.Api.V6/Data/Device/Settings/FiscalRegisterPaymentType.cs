using System;

namespace IxteMex.Api.Data.Device.Settings
{
    /// <summary>
    /// A payment type the fiscal register knows, by its id in the register.
    /// </summary>
    [Serializable]
    public class FiscalRegisterPaymentType
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }
}
