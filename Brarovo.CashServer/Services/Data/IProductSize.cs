/*
 * Named size within an IProductScale, with a kitchen name and an Index; ConvertTo is hidden so
 * that it returns ProductSize.
 */
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IProductSize : IServerEntity, IRootEntity
	{
		string Name { get; }

		string KitchenName { get; }

		IProductScale Scale { get; }

		int Index { get; }

		new ProductSize ConvertTo();
	}
}
