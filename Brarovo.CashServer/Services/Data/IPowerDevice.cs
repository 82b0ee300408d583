/*
 * Agent device whose TableChannelMap maps tables to integer channels.
 */
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IPowerDevice : IAgentDevice
	{
		Dictionary<ITable, int> TableChannelMap { get; }
	}
}
