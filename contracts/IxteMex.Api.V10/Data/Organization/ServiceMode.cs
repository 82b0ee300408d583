using System;

namespace IxteMex.Api.Data.Organization
{
    [Serializable]
    public class ServiceMode
    {
        public ServiceMode Serving { get; set; }
        public ServiceMode QuickSales { get; set; }
        public static ServiceMode Sedent { get; }
        public static ServiceMode Delivery { get; }
        public static ServiceMode Cafe { get; }
        public static ServiceMode Restaurant { get; }
    }
}
