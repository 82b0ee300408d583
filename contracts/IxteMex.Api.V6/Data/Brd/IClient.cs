using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Brd
{
    /// <summary>
    /// IClient of plug-in API V6 (implemented by Client).
    /// </summary>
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
        int? MainAddressIndex { get; }
        IReadOnlyList<IPhone> Phones { get; }
        IReadOnlyList<IEmail> Emails { get; }
        IMarketingSource MarketingSource { get; }
        Guid BraratroNetId { get; }
        Guid BraratroBizId { get; }
        DateTime? DateCreated { get; }
        IUser LinkedCounteragent { get; }
        int Revision { get; }
        bool ReceivesNotifications { get; }
        DateTime? BirthDate { get; }
        DateTime? LastOrderDate { get; }
        Gender Gender { get; }
    }
}
