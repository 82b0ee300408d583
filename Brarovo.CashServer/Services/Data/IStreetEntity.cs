/*
 * Street entity that joins the street data with the common entity contract and can create a
 * builder for itself.
 */
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.HttpApi.ApiModels.DeliveryService;
using Brarovo.CashServer.Services.XmlSerializers.Reserve;
using Brarovo.Data.Attributes;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.ImmutableList;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Улица
	/// </summary>
	public interface IStreetEntity : IStreet, ICommonEntity
	{
		/// <summary>
		/// Gives an IStreetBuilder for this street; IStreet's own members are read-only getters.
		/// </summary>
		IStreetBuilder CreateBuilder();
	}
}
