/*
 * Per-terminal printer bindings: one dictionary for bill printers and one for reserve printers.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Brarovo.CashServer.Services.Data
{
	public interface ITerminalsSettings
	{
		IReadOnlyDictionary<ITerminal, IPrintingDevice> BillPrintersBindings { get; }
		IReadOnlyDictionary<ITerminal, IPrintingDevice> ReservePrintersBindings { get; }
	}
}
