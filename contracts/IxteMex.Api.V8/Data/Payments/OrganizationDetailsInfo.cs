using System;

namespace IxteMex.Api.Data.Payments
{
    /// <summary>
    /// The details of an organization a cheque is made out to, with its address in parts.
    /// </summary>
    [Serializable]
    public sealed class OrganizationDetailsInfo
    {
        public OrganizationDetailsInfo(Guid customerId, string name, string code, string accountingReasonCode, string address, string fullAddressIndex, string fullAddressCountry, string fullAddressRegion, string fullAddressCity, string fullAddressStreet, string fullAddressHouse)
        {
            CustomerId = customerId;
            Name = name;
            Code = code;
            AccountingReasonCode = accountingReasonCode;
            Address = address;
            FullAddressIndex = fullAddressIndex;
            FullAddressCountry = fullAddressCountry;
            FullAddressRegion = fullAddressRegion;
            FullAddressCity = fullAddressCity;
            FullAddressStreet = fullAddressStreet;
            FullAddressHouse = fullAddressHouse;
        }

        public Guid CustomerId { get; }

        public string Name { get; }

        public string Code { get; }

        public string AccountingReasonCode { get; }

        public string Address { get; }

        public string FullAddressIndex { get; }

        public string FullAddressCountry { get; }

        public string FullAddressRegion { get; }

        public string FullAddressCity { get; }

        public string FullAddressStreet { get; }

        public string FullAddressHouse { get; }
    }
}
