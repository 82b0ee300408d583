/*
 * Root entity carrying only a region name.
 */
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IRegion : IServerEntity, IRootEntity
	{
		string Name { get; }
	}
}
