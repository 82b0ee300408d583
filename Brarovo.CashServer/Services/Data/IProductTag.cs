/*
 * Named product tag that belongs to an IProductTagGroup.
 */
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IProductTag : IServerEntity, IRootEntity
	{
		string Name { get; }

		IProductTagGroup ProductTagGroup { get; }
	}
}
