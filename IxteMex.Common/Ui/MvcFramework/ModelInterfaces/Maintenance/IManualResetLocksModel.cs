/*
 * Lists lock entries per terminal for manual reset, each tied to a terminal and agent with its
 * locked entity ids, and exposes the local terminal.
 */
using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Maintenance
{
	public interface ITerminalLocksModel
	{
		ITerminal Terminal { get; }

		IAgent Agent { get; }

		bool IsMainCash { get; }

		/// <summary>
		/// Блокировки, разделенные точкой с запятой
		/// </summary>
		string EntityDescriptions { get; }

		string TerminalName { get; }

		string AgentAddresses { get; }

		/// <summary>
		/// AvailableToClear
		/// </summary>
		bool? IsAvailable { get; set; }

		IReadOnlyCollection<Guid> LockedEntityIds { get; }
	}

	public interface IManualResetLocksModel
	{
		IList<ITerminalLocksModel> Items { get; }

		ITerminal LocalTerminal { get; }
	}
}
