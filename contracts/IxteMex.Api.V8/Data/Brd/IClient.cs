using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Brd
{
    public interface IClient : IEntity, IClientStub
    {
        IReadOnlyList<IAddress> Addresses { get; }
        DateTime? BirthDate { get; }
        string BlacklistReason { get; }
        Guid BraratroBizId { get; }
        string CardNumber { get; }
        string Comment { get; }
        DateTime? ConsentDateFrom { get; }
        DateTime? ConsentDateTo { get; }
        ICounteragent Counteragent { get; }
        DateTime? DateCreated { get; }
        IReadOnlyList<IEmail> Emails { get; }
        Gender Gender { get; }
        bool InBlacklist { get; }
        DateTime? LastOrderDate { get; }
        IUser LinkedCounteragent { get; }
        int? MainAddressIndex { get; }
        IMarketingSource MarketingSource { get; }
        string Name { get; }
        string Nick { get; }
        bool? PersonalDataConsent { get; }
        IReadOnlyList<IPhone> Phones { get; }
        DateTime? ProcessingDateFrom { get; }
        DateTime? ProcessingDateTo { get; }
        bool ReceivesLoyaltySystemNotifications { get; }
        bool ReceivesOrderStatusNotifications { get; }
        bool ReceivesPromotionalNotifications { get; }
        int Revision { get; }
        string Surname { get; }
        Guid Id { get; }
    }
}
