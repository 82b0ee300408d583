using System;

namespace IxteMex.Api.Data.Organization
{
    [Serializable]
    public class ServiceMode
    {
        public ServiceMode Serving { get; set; }
        public ServiceMode QuickSales { get; set; }
    }
}
