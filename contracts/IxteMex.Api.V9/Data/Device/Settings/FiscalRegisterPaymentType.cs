using System;

namespace IxteMex.Api.Data.Device.Settings
{
    public class FiscalRegisterPaymentType
    {
        public Guid Id { get; set; }

        public string Name { get; set; }
    }
}
