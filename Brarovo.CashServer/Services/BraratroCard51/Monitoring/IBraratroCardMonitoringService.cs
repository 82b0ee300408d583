/*
 * Contract for queuing POS availability changes as events, reading a batch sized by count,
 * deleting handled ones by int key, and asking whether any await sending.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Brarovo.CashServer.Data;

namespace Brarovo.CashServer.Services.BraratroCard51.Monitoring
{
    [PublicAPI]
    public interface IBraratroCardMonitoringService
    {
        void AddPosAvailabilityChanged(bool changedTo);
        IReadOnlyList<PosAvailabilityChangedEvent> GetPosAvailabilityChangedEvents(int count);
        void DeletePosAvailabilityChangedEvents(IReadOnlyCollection<int> posAvailabilityChangedEvents);
        bool IsNeedToSendPosEvents();
    }
}
