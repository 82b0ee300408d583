/*
 * Exposes a stored item sale event to report templates through IItemSaleEvent. Scalar values are
 * passed straight through from the event. Products, users, removal types and cooking place types
 * are wrapped through the context's RmsEntityWrapContext on each read. The owning order is looked
 * up by id in the front entities once. LocalTaxSummary carries one tax line as plain read-only
 * values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Reports.CashServerEntityRazorWrappers;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMex.PrintTemplates.Reports.TemplateModels;
using IxteMex.PrintTemplates.RmsEntityWrappers;
using ItemSaleEventData = Brarovo.CashServer.Data.ItemSaleEvent;
using ICookingPlaceType = IxteMex.PrintTemplates.RmsEntityWrappers.ICookingPlaceType;
using IItemSaleEvent = IxteMex.PrintTemplates.Reports.TemplateModels.IItemSaleEvent;
using IProduct = IxteMex.PrintTemplates.RmsEntityWrappers.IProduct;
using IRemovalType = IxteMex.PrintTemplates.RmsEntityWrappers.IRemovalType;
using IUser = IxteMex.PrintTemplates.RmsEntityWrappers.IUser;

namespace Brarovo.CashServer.Reports.EventRazorWrappers
{
    internal sealed class ItemSaleEvent : IItemSaleEvent
    {
        private readonly ItemSaleEventData evt;
        private readonly Lazy<IOrder> order;
        private readonly WrapContext context;

        internal ItemSaleEvent(WrapContext context, ItemSaleEventData itemSaleEvent)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));
            if (itemSaleEvent == null)
                throw new ArgumentNullException(nameof(itemSaleEvent));

            evt = itemSaleEvent;
            this.context = context;

            // The lookup in ServiceFactory's front entities runs on the first read of Order.
            // Whatever it yields, null included, goes through the null-safe wrap and is kept for
            // later reads.
            order = new Lazy<IOrder>(() => this.context.NullSafeWrapOrGetWrapped(ServiceFactory.Instance.FrontEntities.TryGet<Services.Data.Orders.IBaseOrderEntity>(evt.OrderId)), false);
        }

        public IOrder Order => order.Value;

        public decimal Vat => evt.Nds;

        public decimal VatSum => evt.NdsSum;

        /// <summary>
        /// RemovalType, Waiter and CookingPlaceType use the null-safe wrap and are rewrapped on
        /// every read.
        /// </summary>
        public IRemovalType RemovalType => context.RmsEntityWrapContext.NullSafeWrapOrGetWrapped(evt.RemovalType);

        public bool? DeletedWithWriteoff => evt.DeletedWithWriteoff;

        /// <summary>
        /// Dish, unlike the other references, goes through the plain WrapOrGetWrapped rather than
        /// the null-safe variant.
        /// </summary>
        public IProduct Dish => context.RmsEntityWrapContext.WrapOrGetWrapped(evt.Dish);

        public decimal Amount => evt.DishAmount;

        public decimal Sum => evt.DishSum;

        public decimal SumAfterDiscount => evt.DishSumAfterDiscount;

        public IUser Waiter => context.RmsEntityWrapContext.NullSafeWrapOrGetWrapped(evt.Waiter);

        public ICookingPlaceType CookingPlaceType => context.RmsEntityWrapContext.NullSafeWrapOrGetWrapped(evt.CookingPlaceType);

        public Guid OrderId => evt.OrderId;

        public IEnumerable<ILocalTaxSummary> LocalTaxes
        {
            get
            {
                // Without LocalTaxInfo the property returns an empty array, never null.
                if(evt.LocalTaxInfo != null)
                {
                    // The Select is deferred, so each enumeration calls GetTaxes again and builds
                    // new LocalTaxSummary objects. A tax whose VatSum and VatPercent are both null
                    // yields VatSum 0 and VatPercentage 0, while Sum takes the Total of the tax
                    // sum.
                    return evt.LocalTaxInfo.GetTaxes().Select(x =>
                        new LocalTaxSummary(x.LocalTax.Name, 
                                            x.Sum.Total, 
                                            x.Percent, 
                                            x.VatSum?.Total ?? decimal.Zero, 
                                            x.VatPercent ?? decimal.Zero));
                }
                else
                {
                    return Array.Empty<ILocalTaxSummary>();
                }
            }
        }
    }

    /// <summary>
    /// Immutable after construction and unvalidated. Each constructor argument is stored unchanged
    /// in the property of the same position.
    /// </summary>
    public class LocalTaxSummary: ILocalTaxSummary
    {
        public string Name { get; }

        public decimal Sum { get; }

        public decimal Percentage { get; }

        public decimal VatSum { get; }

        public decimal VatPercentage { get; }
        

        public LocalTaxSummary(string name, decimal sum, decimal percentage, decimal vatSum, decimal vatPercentage)
        {
            Name = name;
            Sum = sum;
            Percentage = percentage;
            VatSum = vatSum;
            VatPercentage = vatPercentage;
        }
    }
}
