using System;

namespace IxteMex.Api.Data.Payments
{
    [Serializable]
    public class OrganizationDetailsInfo
    {
        public Guid CustomerId { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public string AccountingReasonCode { get; set; }
        public string Address { get; set; }
        public string FullAddressIndex { get; set; }
        public string FullAddressCountry { get; set; }
        public string FullAddressRegion { get; set; }
        public string FullAddressCity { get; set; }
        public string FullAddressStreet { get; set; }
        public string FullAddressHouse { get; set; }
    }
}
