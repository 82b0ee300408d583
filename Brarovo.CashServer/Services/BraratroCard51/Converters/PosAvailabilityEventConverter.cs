/*
 * Converts cash server availability-change events into the Quarimex contract event type. Terminal
 * and agent ids come from the caller, since the source event does not hold them; the list overload
 * reuses the single-event conversion.
 */
using System.Collections.Generic;
using System.Linq;
using Quarimex.Pos.Contracts.Data;

namespace Brarovo.CashServer.Services.BraratroCard51.Converters
{
	public static class PosAvailabilityEventConverter
	{
		public static PosAvailabilityChangedEvent ToApi(this Brarovo.CashServer.Data.PosAvailabilityChangedEvent posAvailabilityChangedEvent, System.Guid terminalId, System.Guid agentId)
		{
			// DateTime, CrmId and Value are copied as they are; only the two ids are added.
			return new PosAvailabilityChangedEvent(posAvailabilityChangedEvent.DateTime, posAvailabilityChangedEvent.CrmId, terminalId, agentId, posAvailabilityChangedEvent.Value);
		}

		public static List<PosAvailabilityChangedEvent> ToApi(this IEnumerable<Brarovo.CashServer.Data.PosAvailabilityChangedEvent> posAvailabilityChangedEvents, System.Guid terminalId, System.Guid agentId)
		{
			// Each item gets the same terminal and agent ids. ToList runs the conversion at once,
			// and an empty source gives an empty list.
			return posAvailabilityChangedEvents.Select(e => e.ToApi(terminalId, agentId)).ToList();
		}
	}
}
