/*
 * Looks up, by Id, the cooking item builder already in the order for each requested cooking item,
 * and yields those builders in turn.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common;
using IxteMexApiV7::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V7.Editors
{
    internal sealed partial class EditSessionWriter : IDisposable
    {
        /// <summary>
        /// This is an iterator, so no matching happens and no exception is thrown until the caller
        /// enumerates the result; builders before a missing one have already been yielded by then.
        /// </summary>
        private static IEnumerable<ICookingOrderItemBuilder> GetCookingOrderItemBuilders(
            IEnumerable<IOrderCookingItem> products,
            IBaseOrderBuilder order)
        {
            var pairs = products.LeftOuterJoin(
                order.Items.OfType<ICookingOrderItemBuilder>(),
                product => product.Id,
                item => item.Id);

            foreach (var pair in pairs)
            {
                // A product Id with no matching cooking item builder in the order stops
                // enumeration with an EntityNotFoundException carrying that Id.
                if (pair.Second.IsEmpty)
                {
                    throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(
                        pair.First.Id,
                        typeof(IOrderCookingItem));
                }

                yield return pair.Second.Value;
            }
        }
    }
}
