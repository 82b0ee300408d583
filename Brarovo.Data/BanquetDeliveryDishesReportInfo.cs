/*
 * Carries two report groupings of item sale events, one keyed by delivery and one by banquet
 * reservation, both filled through their settable properties.
 */
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("BanquetDeliveryDishesReportInfo")]
	public class BanquetDeliveryDishesReportInfo
	{
		public Dictionary<DeliveryDto, List<ItemSaleEvent>> Deliveries
		{
			get { return deliveries; }
			set { deliveries = value; }
		}
		public Dictionary<ReserveDto, List<ItemSaleEvent>> Banquets
		{
			get { return banquets; }
			set { banquets = value; }
		}
		/// <summary>
		/// Leaves both maps null until they are assigned.
		/// </summary>
		public BanquetDeliveryDishesReportInfo()
		{
		}
		private Dictionary<DeliveryDto, List<ItemSaleEvent>> deliveries;
		private Dictionary<ReserveDto, List<ItemSaleEvent>> banquets;
	}
}
