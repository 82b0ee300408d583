/*
 * Immutable set of counterparty details: a name, registration and recipient codes, public
 * organization project and tender codes, an address given as one string and as separate parts, and
 * a financially responsible person. Only the name is required; every other value may be null. The
 * constructor's parameter order is not the same as the order the properties are declared in. The
 * address comes third, and the full-address parts come after the public organization codes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Brarovo.Framework.Attributes.JetBrains;

namespace Brarovo.CashServer.Services.Data
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public sealed class Counteragent
    {
        [UsedImplicitly]
        public String Name { get; }

        [UsedImplicitly]
        public String Code { get; }

        [UsedImplicitly]
        public String AccountingReasonCode { get; }

        [UsedImplicitly]
        public String RecipientCode { get; }

        [UsedImplicitly]
        public String PublicOrganizationProjectCode { get; }

        [UsedImplicitly]
        public String PublicOrganizationTenderCode { get; }

        [UsedImplicitly]
        public String Address { get; }

        [UsedImplicitly]
        public String FullAddressPostCode { get; }

        [UsedImplicitly]
        public String FullAddressCountry { get; }

        [UsedImplicitly]
        public String FullAddressRegion { get; }

        [UsedImplicitly]
        public String FullAddressCity { get; }

        [UsedImplicitly]
        public String FullAddressStreet { get; }

        [UsedImplicitly]
        public String FullAddressHouse { get; }

        [UsedImplicitly]
        public String FinanciallyResponsiblePerson { get; }

        /// <summary>
        /// All parameters are strings, so arguments passed in the wrong position still compile and
        /// silently land in the wrong property; named arguments avoid this.
        /// </summary>
        public Counteragent(string name, string code, string address,
            string accountingReasonCode, string recipientCode,
            string publicOrganizationProjectCode, string publicOrganizationTenderCode,
            string fullAddressPostCode, string fullAddressCountry, string fullAddressRegion, string fullAddressCity, string fullAddressStreet, string fullAddressHouse, 
            string financiallyResponsiblePerson)
        {
            // Only the name is checked; a null value for any other field is stored as it is.
            if (name == null)
                throw new ArgumentNullException("name");
            Name = name;
            Code = code;
            Address = address;
            AccountingReasonCode = accountingReasonCode;
            RecipientCode = recipientCode;
            FullAddressPostCode = fullAddressPostCode;
            FullAddressCountry = fullAddressCountry;
            FullAddressRegion = fullAddressRegion;
            FullAddressCity= fullAddressCity;
            FullAddressStreet = fullAddressStreet;
            FullAddressHouse = fullAddressHouse;
            PublicOrganizationProjectCode = publicOrganizationProjectCode;
            PublicOrganizationTenderCode = publicOrganizationTenderCode;
            FinanciallyResponsiblePerson = financiallyResponsiblePerson;
        }
    }
}
