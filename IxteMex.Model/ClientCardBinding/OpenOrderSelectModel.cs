/*
 * Offers a list of open orders sorted by open time for selection, with Result holding whichever
 * order a caller assigns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ClientCardBinding;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;

namespace IxteMex.Model.ClientCardBinding
{
	internal sealed class OpenOrderSelectModel : IOpenOrderSelectModel
	{
		public IOpenedOrderInfoModel Result { get; set; }

		public ReadOnlyCollection<IOpenedOrderInfoModel> Items { get; }

        public OpenOrderSelectModel(IEnumerable<IOpenedOrderInfoModel> orders)
		{
			if (orders == null)
				throw new ArgumentNullException(nameof(orders));

			// ToList takes a snapshot, so later changes to the source sequence do not reach Items;
			// OrderBy is stable, so orders with equal OpenTime keep their input order.
			Items = orders.OrderBy(i => i.OpenTime).ToList().AsReadOnly();
		}
	}
}
