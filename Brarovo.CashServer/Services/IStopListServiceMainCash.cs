/*
 * Adds a revision number and DTO-driven updates to the stop-list instance contract, and requires
 * disposal.
 */
using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services
{
    public interface IStopListServiceMainCash : IStopListServiceInstance, IDisposable
    {
        int StopListRevision { get; }
        void Update(StopListUpdateDto stopListItemsToUpdate);
    }
}
