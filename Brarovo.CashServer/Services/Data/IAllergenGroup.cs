/*
 * Server-side allergen group, a root entity identified by code and name.
 */
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IAllergenGroup : IServerEntity, IRootEntity
	{
		string Code { get; }
		string Name { get; }
	}
}
