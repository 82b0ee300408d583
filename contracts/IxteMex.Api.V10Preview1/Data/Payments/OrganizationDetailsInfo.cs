using System;

namespace IxteMex.Api.Data.Payments
{
    [Serializable]
    public class OrganizationDetailsInfo
    {
        /// <summary>Details with no full address.</summary>
        public OrganizationDetailsInfo(Guid customerId, string name, string code, string accountingReasonCode, string address)
            : this(customerId, name, code, accountingReasonCode, address, null, null, null, null, null, null)
        {
        }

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
