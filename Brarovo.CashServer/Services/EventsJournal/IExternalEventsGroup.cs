/*
 * Journal record carrying an external event type and its sender as text, on top of the common
 * fields.
 */
using Brarovo.CashServer.Services.EventsJournal;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.EventsJournal
{
	// ReSharper disable InconsistentNaming

	public interface IExternalEventsGroup : ICommonGroup
    {
		string ExternalEventType { get; }
		string ExternalEventSender { get; }
	}

	// ReSharper restore InconsistentNaming
}
