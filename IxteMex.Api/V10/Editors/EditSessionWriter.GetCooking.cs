/*
 * Resolves requested cooking items to the cooking-item builders already present on an order,
 * matching them by Id. It fails for any requested Id that the order does not contain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CrossPlatformUtils.Extensions;
using Brarovo.Data;
using Brarovo.Localization.Core;
using Brarovo.Framework.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Localization.NetCore;
using Brarovo.Framework.NetCore.Common;
using IxteMex.Api.Editors;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using DataOrders = IxteMex.Api.Data.Orders;
using IxteMex.Api.V10.Editors.Actions;
using Brarovo.Data.Orders.Discounts;
using IxteMex.Api.Licensing;
using Brarovo.Data.Orders.Discounts.Restrictions;
using Brarovo.Data.Services.Dto.Reservations;

namespace IxteMex.Api.V10.Editors
{
    internal sealed partial class EditSessionWriter : IDisposable
    {
        private static IEnumerable<ICookingOrderItemBuilder> GetCooking(IEnumerable<DataOrders.IOrderCookingItem> products, IBaseOrderBuilder order)
		{
			// Each requested item is paired with the order item that has the same Id. Order items
			// that are not cooking-item builders are filtered out first, so an Id that belongs to
			// another kind of order item is treated as missing.
			foreach (var pair in products.LeftOuterJoin(order.Items.OfType<ICookingOrderItemBuilder>(), cook => cook.Id, orderCook => orderCook.Id))
			{
				// Because the method is an iterator, this exception surfaces only when enumeration
				// reaches the unmatched item. Builders for earlier items have already been yielded
				// by then.
				if (pair.Second.IsEmpty)
					throw new IxteMex.Api.Exceptions.EntityNotFoundException(pair.First.Id, typeof(DataOrders.IOrderCookingItem));

				yield return pair.Second.Value;
			}
        }
    }
}
