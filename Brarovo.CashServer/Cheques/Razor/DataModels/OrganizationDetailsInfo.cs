/*
 * Builds the organization-details model that cheque templates read, from one of two sources: a
 * service-layer organization details record, or a name plus an optional counteragent. Values are
 * copied once in a constructor and all properties are read-only. The first constructor fills only
 * Name, Code, AccountingReasonCode and Address, leaving RecipientCode and the split address parts
 * null. The second fills all of them from the counteragent, or leaves everything except Name null
 * when no counteragent is given.
 */
using IxteMex.Api.Data.Common;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using System;

namespace Brarovo.CashServer.Cheques.Razor.DataModels
{
    /// <see cref="IOrganizationDetailsInfo"/>
    internal sealed class OrganizationDetailsInfo: IOrganizationDetailsInfo
    {
        #region Init

        /// <see cref="OrganizationDetailsInfo"/>
        internal OrganizationDetailsInfo(Services.Data.OrganizationDetailsInfo organizationDetails)
        {
            // Only these four values are copied, so RecipientCode and every Address* part stay
            // null for a model built this way; the argument is not checked for null.
            Name = organizationDetails.Name;
            Code = organizationDetails.Code;
            AccountingReasonCode = organizationDetails.AccountingReasonCode;
            Address = organizationDetails.Address;
        }

        /// <summary>
        /// Инициализирует экземпляр класса по наименованию и данным контрагента
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> is <see langword="null"/>.</exception>
        internal OrganizationDetailsInfo(string name, Services.Data.Counteragent? counteragent)
        {
            // Name is the one required value and stays set even when the counteragent is missing.
            if (name == null)
                throw new ArgumentNullException(nameof(name));

            this.Name = name;
            // Each counteragent value is read with ?., so a null counteragent leaves Code and
            // every following property null instead of throwing.
            this.Code = counteragent?.Code;
            this.AccountingReasonCode = counteragent?.AccountingReasonCode;
            this.RecipientCode = counteragent?.RecipientCode;
            this.Address = counteragent?.Address;
            // Address above holds counteragent.Address, while these separate parts come from the
            // counteragent's FullAddress* fields.
            this.AddressPostCode = counteragent?.FullAddressPostCode;
            this.AddressCountry = counteragent?.FullAddressCountry;
            this.AddressRegion = counteragent?.FullAddressRegion;
            this.AddressCity = counteragent?.FullAddressCity;
            this.AddressStreet = counteragent?.FullAddressStreet;
            this.AddressHouse = counteragent?.FullAddressHouse;
        }

        #endregion Init

        #region IOrganizationDetailsInfo implementation

        /// <see cref="IOrganizationDetailsInfo.Name"/>
        public string Name { get; }

        /// <see cref="IOrganizationDetailsInfo.Code"/>
        public string? Code { get; }

        /// <see cref="IOrganizationDetailsInfo.AccountingReasonCode"/>
        public string? AccountingReasonCode { get; }

        /// <see cref="IOrganizationDetailsInfo.RecipientCode"/>
        public string? RecipientCode { get; }

        /// <see cref="IOrganizationDetailsInfo.Address"/>
        public string? Address { get; }

        /// <see cref="IOrganizationDetailsInfo.AddressPostCode"/>
        public string? AddressPostCode { get; }

        /// <see cref="IOrganizationDetailsInfo.AddressCountry"/>
        public string? AddressCountry { get; }

        /// <see cref="IOrganizationDetailsInfo.AddressRegion"/>
        public string? AddressRegion { get; }

        /// <see cref="IOrganizationDetailsInfo.AddressCity"/>
        public string? AddressCity { get; }

        /// <see cref="IOrganizationDetailsInfo.AddressStreet"/>
        public string? AddressStreet { get; }

        /// <see cref="IOrganizationDetailsInfo.AddressHouse"/>
        public string? AddressHouse { get; }

        #endregion IOrganizationDetailsInfo implementation
    }
}
