/*
 * Root entity with only a name, referenced by IProductTag as its group.
 */
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IProductTagGroup : IServerEntity, IRootEntity
	{
		string Name { get; }
	}
}
