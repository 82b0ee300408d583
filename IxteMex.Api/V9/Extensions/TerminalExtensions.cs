/*
 * Finds the first not-deleted terminal sharing a printing device's agent id; an empty id returns
 * null without querying, and no match also yields null.
 */
using System;
using System.Linq;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V9.Extensions
{
	internal static class TerminalExtensions
	{
		public static ITerminal TryGetRelatedTerminal(this IPrintingDevice printingDevice)
		{
			if (printingDevice.AgentId != Guid.Empty)
			{
				return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<ITerminal>()
				                     .FirstOrDefault(i => i.AgentId == printingDevice.AgentId);
			}

			return null;
		}
	}
}
