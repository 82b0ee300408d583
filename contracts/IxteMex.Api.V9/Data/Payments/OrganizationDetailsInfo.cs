using System;

namespace IxteMex.Api.Data.Payments
{
    public class OrganizationDetailsInfo
    {
        public OrganizationDetailsInfo(Guid customerId, string name, string address, string code, string accountingReasonCode, string fullAddressIndex, string fullAddressCountry, string fullAddressRegion, string fullAddressCity, string fullAddressStreet, string fullAddressHouse)
        {
            CustomerId = customerId;
            Name = name;
            Address = address;
            Code = code;
            AccountingReasonCode = accountingReasonCode;
            FullAddressIndex = fullAddressIndex;
            FullAddressCountry = fullAddressCountry;
            FullAddressRegion = fullAddressRegion;
            FullAddressCity = fullAddressCity;
            FullAddressStreet = fullAddressStreet;
            FullAddressHouse = fullAddressHouse;
        }

        public Guid CustomerId { get; }

        public string Name { get; }

        public string Address { get; }

        public string Code { get; }

        public string AccountingReasonCode { get; }

        public string FullAddressIndex { get; }

        public string FullAddressCountry { get; }

        public string FullAddressRegion { get; }

        public string FullAddressCity { get; }

        public string FullAddressStreet { get; }

        public string FullAddressHouse { get; }
    }
}
