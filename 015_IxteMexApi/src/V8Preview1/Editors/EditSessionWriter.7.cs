/*
 * Resolves requested cooking items to the order's cooking item builders with the same Id, failing
 * on the first one the order lacks.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Data.Common;
using OperationNotSupportedException = IxteMex.Api.Exceptions.OperationNotSupportedException;

#endregion

namespace IxteMex.Api.V8Preview1.Editors
{
	internal sealed partial class EditSessionWriter : IDisposable
	{
		#region Private methods

		private static IEnumerable<ICookingOrderItemBuilder> GetCookingItemsPairedWithProducts(
			IBaseOrderBuilder order, IEnumerable<IOrderCookingItem> products)
		{
			// The method is an iterator, so nothing is checked until the caller enumerates. The
			// EntityNotFoundException then comes mid-enumeration, after any earlier matches have
			// already been yielded.
			foreach (var pair in products.LeftOuterJoin(
				order.Items.OfType<ICookingOrderItemBuilder>(),
				p => p.Id,
				i => i.Id))
			{
				if (pair.Second.IsEmpty)
				{
					throw new EntityNotFoundException(pair.First.Id, typeof(IOrderCookingItem));
				}
				yield return pair.Second.Value;
			}
		}

		#endregion
	}
}
