using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Brd
{
    public interface IClient : IEntity, IClientStub
    {
        string Name { get; }
        string Surname { get; }
        string Nick { get; }
        string Comment { get; }
        string CardNumber { get; }
        bool InBlacklist { get; }
        string BlacklistReason { get; }
        IReadOnlyList<IAddress> Addresses { get; }
        Nullable<int> MainAddressIndex { get; }
        IReadOnlyList<IPhone> Phones { get; }
        IReadOnlyList<IEmail> Emails { get; }
        IMarketingSource MarketingSource { get; }
        Guid BraratroBizId { get; }
        Nullable<DateTime> DateCreated { get; }
        IUser LinkedCounteragent { get; }
        int Revision { get; }
        Nullable<DateTime> BirthDate { get; }
        Nullable<DateTime> LastOrderDate { get; }
        Gender Gender { get; }
        Nullable<bool> PersonalDataConsent { get; }
        bool ReceivesOrderStatusNotifications { get; }
        bool ReceivesLoyaltySystemNotifications { get; }
        bool ReceivesPromotionalNotifications { get; }
        Nullable<DateTime> ConsentDateTo { get; }
        Nullable<DateTime> ConsentDateFrom { get; }
        Nullable<DateTime> ProcessingDateFrom { get; }
        Nullable<DateTime> ProcessingDateTo { get; }
        ICounteragent Counteragent { get; }
    }
}
