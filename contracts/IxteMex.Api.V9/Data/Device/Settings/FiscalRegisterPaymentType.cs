using System;

namespace IxteMex.Api.Data.Device.Settings
{
    public class FiscalRegisterPaymentType
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }
}
