using System;

namespace IxteMex.Api.Data.Device.Settings
{
    [Serializable]
    public class FiscalRegisterPaymentType
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
