namespace Brarovo.CashServer.Services
{
    using System;
    using System.Linq;

    using Brarovo.CashServer.Data;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Extensions;

    using BrarovoCustomer = Brarovo.Data.Customer;
    using BrarovoStreet = Brarovo.Data.Street;
    using CommonCustomer = Brarovo.CashServer.Data.Entities.Common.Customer;
    using CommonStreet = Brarovo.CashServer.Data.Entities.Common.Street;

    /// <summary>
    /// The server backup of the terminal's entities. Holds the conversion of the common customers and
    /// streets to the rms server's form, the reverse of CommonEntitiesRmsSynchronization.ConvertFromRms.
    /// </summary>
    internal sealed class ServerBackupService
    {
        public static BrarovoCustomer ConvertToRms(CommonCustomer source)
        {
            // Brarovo.Data.Customer has only its protected constructor: built as the deserializer builds it.
            var result = (BrarovoCustomer)Activator.CreateInstance(typeof(BrarovoCustomer), true);
            result.Id = source.Id;
            result.Deleted = source.IsDeleted;
            result.Timestamp = source.Timestamp;
            result.TimestampId = source.TimestampId == Guid.Empty ? (Guid?)null : source.TimestampId;
            result.Name = source.Name;
            result.Surname = source.Surname;
            result.Nick = source.Nick;
            result.Comment = source.Comment;
            result.CardNumber = source.CardNumber;
            result.LinkedCounteragent = (source.LinkedCounteragent as IRmsCompatible<Brarovo.Data.User>).NullSafeConvertTo();
            result.CounteragentInfo = source.Counteragent != null ? ConvertToRms(source.Counteragent) : null;
            result.BraratroBizInfo = source.BraratroBizId != Guid.Empty ? new Brarovo.Data.CustomerBraratroNetInfo(source.BraratroBizId) : null;
            result.BlackListInfo = source.InBlackList || source.BlackListReason != null
                ? new Brarovo.Data.BlackListInfo(source.BlackListReason) { InBlackList = source.InBlackList }
                : null;
            result.DateCreated = source.DateCreated;
            result.MarketingSource = (source.MarketingSource as IRmsCompatible<Brarovo.Data.MarketingSource>).NullSafeConvertTo();
            result.LastOrderDate = source.LastOrderDate;
            result.Birthdate = source.BirthDate;
            result.Gender = source.Gender.ToServerStatus();
            result.Emails.AddRange(source.Emails.Select(m => new Brarovo.Data.CustomerEmail(m.Value, m.Comment, m.IsMain)));
            result.Addresses.AddRange(source.Addresses.Select(a => new Brarovo.Data.Address(
                a.IsMain, a.Line1, a.Line2, a.House, a.Building, a.Flat, a.Entrance, a.Floor, a.Doorphone, a.AdditionalInfo,
                ConvertToRms((CommonStreet)a.GetStreet()),
                (a.Region as ServerEntity)?.CreatePersistedEntityWithCommonFields<Brarovo.Data.Region>(),
                a.ExternalCartographyId, a.Index, a.Title, a.Subtitle, a.Distance)));
            result.Phones.AddRange(source.Phones.Select(p => new Brarovo.Data.CustomerPhone(p.Number, p.Comment, p.IsMain)));
            result.ReceivesOrderStatusNotifications = source.ReceivesOrderStatusNotifications;
            result.ReceivesLoyaltySystemNotifications = source.ReceivesLoyaltySystemNotifications;
            result.ReceivesPromotionalNotifications = source.ReceivesPromotionalNotifications;
            result.PersonalDataConsent = source.PersonalDataConsent;
            result.PersonalDataStatus = source.PersonalDataStatus.ToServerStatus();
            result.ConsentDateFrom = source.ConsentDateFrom;
            result.ConsentDateTo = source.ConsentDateTo;
            result.ProcessingDateFrom = source.ProcessingDateFrom;
            result.ProcessingDateTo = source.ProcessingDateTo;
            return result;
        }

        public static BrarovoStreet ConvertToRms(CommonStreet source)
        {
            return new BrarovoStreet(source.Id, source.Name, (source.City as IRmsCompatible<Brarovo.Data.City>).NullSafeConvertTo())
            {
                Deleted = source.IsDeleted,
                Timestamp = source.Timestamp,
                TimestampId = source.TimestampId,
                ExternalId = source.ExternalId
            };
        }

        private static Brarovo.Data.CustomerOrganizationDetailsInfo ConvertToRms(Counteragent source)
        {
            return new Brarovo.Data.CustomerOrganizationDetailsInfo(source.Name)
            {
                Code = source.Code,
                Address = source.Address,
                AccountingReasonCode = source.AccountingReasonCode,
                RecipientCode = source.RecipientCode,
                FinanciallyResponsiblePerson = source.FinanciallyResponsiblePerson,
                PublicAuthorityInfo = new Brarovo.Data.CustomerPublicOrganizationDetailsInfo
                {
                    ProjectCode = source.PublicOrganizationProjectCode,
                    TenderCode = source.PublicOrganizationTenderCode
                },
                FullAddress = new Brarovo.Data.CustomerOrganizationDetailsFullAddress
                {
                    PostCode = source.FullAddressPostCode,
                    Country = source.FullAddressCountry,
                    Region = source.FullAddressRegion,
                    City = source.FullAddressCity,
                    Street = source.FullAddressStreet,
                    House = source.FullAddressHouse
                }
            };
        }
    }
}
