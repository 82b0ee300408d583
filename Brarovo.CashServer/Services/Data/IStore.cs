/*
 * A store that is also an account and a server entity. Its representative supplier user and its
 * corporate parent are serialized as XML elements.
 */
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Data.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Sample bin, main bin.
	/// </summary>
	public interface IStore : IAccount, IServerEntity
	{
		[XmlElement("RepresentativeSupplier")]
		IUser RepresentativeSupplier { get; }
		[XmlElement(nameof(CorporatedParent))]
		ICorporatedEntity CorporatedParent { get; }
	}
}
