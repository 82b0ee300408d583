/*
 * Server entity for a waiter team, identified here by name.
 */
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IWaiterTeam : IServerEntity
	{
		string Name { get; }
	}
}
