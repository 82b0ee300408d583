using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// A product category with a name only.
	/// </summary>
	public interface IProductCategory : IServerEntity, IRootEntity
	{
		string Name { get; }
	}
}
