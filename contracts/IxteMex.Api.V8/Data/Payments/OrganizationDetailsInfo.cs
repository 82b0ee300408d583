using System;

namespace IxteMex.Api.Data.Payments
{
    /// <summary>
    /// The details of an organization a cheque is made out to.
    /// </summary>
    [Serializable]
    public sealed class OrganizationDetailsInfo
    {
        public OrganizationDetailsInfo(Guid customerId, string name, string code, string accountingReasonCode, string address)
        {
            CustomerId = customerId;
            Name = name;
            Code = code;
            AccountingReasonCode = accountingReasonCode;
            Address = address;
        }

        public Guid CustomerId { get; }

        public string Name { get; }

        public string Code { get; }

        public string AccountingReasonCode { get; }

        public string Address { get; }
    }
}
