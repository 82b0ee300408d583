/*
 * Named product scale with a default size; IProductSize points back to it through Scale.
 */
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IProductScale : IServerEntity, IRootEntity
	{
		string Name { get; }

		IProductSize DefaultSize { get; }
	}
}
