using System;

namespace IxteMex.Api.Data.Payments
{
    public class OrganizationDetailsInfo
    {
        public Guid CustomerId { get; set; }

        public string Name { get; set; }

        public string Code { get; set; }

        public string AccountingReasonCode { get; set; }

        public string Address { get; set; }

        public object FullAddressIndex { get; set; }

        public object FullAddressCountry { get; set; }

        public object FullAddressRegion { get; set; }

        public object FullAddressCity { get; set; }

        public object FullAddressStreet { get; set; }

        public object FullAddressHouse { get; set; }
    }
}
