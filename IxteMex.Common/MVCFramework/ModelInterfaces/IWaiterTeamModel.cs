/*
 * Named waiter team: an entity keyed by Guid that is also disposable.
 */
using System;
using Brarovo.Framework.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IWaiterTeamModel : IEntity, IWithId<Guid>, IDisposable
    {
        string Name { get; }
    }
}
