/*
 * A street with its name, city and external identifier, as common entity data.
 */
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Data.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IStreet : ICommonEntityData
	{
		string Name { get; }
		ICity City { get; }
		string ExternalId { get; }
	}
}
