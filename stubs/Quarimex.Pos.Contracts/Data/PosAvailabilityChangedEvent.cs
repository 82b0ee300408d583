// Stand-in for Quarimex.Pos.Contracts.Data.PosAvailabilityChangedEvent (card/loyalty POS server contract, not served by any registry): a change of the POS server's availability seen by a terminal.
using System;

namespace Quarimex.Pos.Contracts.Data
{
    public class PosAvailabilityChangedEvent
    {
        public PosAvailabilityChangedEvent(DateTime dateTime, string crmId, Guid terminalId, Guid agentId, bool isAvailable)
        {
            DateTime = dateTime;
            CrmId = crmId;
            TerminalId = terminalId;
            AgentId = agentId;
            IsAvailable = isAvailable;
        }

        public DateTime DateTime { get; set; }
        public string CrmId { get; set; }
        public Guid TerminalId { get; set; }
        public Guid AgentId { get; set; }
        public bool IsAvailable { get; set; }
    }
}
