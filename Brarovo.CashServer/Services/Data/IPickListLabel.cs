/*
 * Root entity holding only a name for a pick-list label.
 */
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IPickListLabel : IServerEntity, IRootEntity
	{
		string Name { get; }
	}
}
