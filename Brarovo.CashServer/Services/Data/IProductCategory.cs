/*
 * Root entity carrying only a product category name.
 */
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IProductCategory : IServerEntity, IRootEntity
	{
		string Name { get; }
	}
}
