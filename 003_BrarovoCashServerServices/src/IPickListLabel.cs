using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// A pick list label with a name only.
	/// </summary>
	public interface IPickListLabel : IServerEntity, IRootEntity
	{
		string Name { get; }
	}
}
