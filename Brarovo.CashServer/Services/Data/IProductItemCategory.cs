/*
 * Root entity with only a code; IProduct exposes it as ItemCategory.
 */
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IProductItemCategory : IServerEntity, IRootEntity
	{
		string Code { get; }
	}
}
