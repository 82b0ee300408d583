/*
 * Declares a root entity whose dictionary maps each user to their personal session info.
 */
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
    public interface IPersonalSessions : ISynchronizedFrontEntity, IRootEntity
    {
        IDictionary<IUser, PersonalSessionInfo> UsersWithSessions { get; }
    }
}
