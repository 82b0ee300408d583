using System;
using System.Collections.Generic;
using IxteMex.Api.V4.Data.Common;
using IxteMex.Api.V4.Data.Security;

namespace IxteMex.Api.V4.Data.Brd
{
    /// <summary>
    /// IClient of plug-in API V4 (implemented by Client).
    /// </summary>
    public interface IClient : IEntity
    {
        string Name { get; }
        string Surname { get; }
        string Nick { get; }
        string Comment { get; }
        string CardNumber { get; }
        bool InBlacklist { get; }
        string BlacklistReason { get; }
        List<IAddress> Addresses { get; }
        int? MainAddressIndex { get; }
        List<IPhone> Phones { get; }
        List<IEmail> Emails { get; }
        IMarketingSource MarketingSource { get; }
        Guid BraratroNetId { get; }
        Guid BraratroBizId { get; }
        DateTime? DateCreated { get; }
        IUser LinkedCounteragent { get; }
        int Revision { get; }
    }
}
