// Stand-in for Quarimex.Pos.Contracts.Data.Requests.PostFrontMonitoringDataRequest (card/loyalty POS server contract, not served by any registry): a batch of POS availability events.
using System.Collections.Generic;
using Quarimex.Pos.Contracts.Data;

namespace Quarimex.Pos.Contracts.Data.Requests
{
    public class PostFrontMonitoringDataRequest
    {
        public PostFrontMonitoringDataRequest(List<PosAvailabilityChangedEvent> events)
        {
            Events = events;
        }

        public List<PosAvailabilityChangedEvent> Events { get; set; }
    }
}
