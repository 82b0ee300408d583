/*
 * Adapts cash server front entities to the template model interfaces used for report printing. A
 * generic base stores the wrapped entity after rejecting null. CafeSession maps its members onto
 * that entity. It converts closed orders, storned orders and recalculations through a shared
 * WrapContext the first time each list is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Reports.EventRazorWrappers;
using Brarovo.CashServer.Reports.OrderSaleEvents;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.PrintTemplates.Reports.TemplateModels;
using Brarovo.Framework.Data;
using ICafeSession = IxteMex.PrintTemplates.Reports.TemplateModels.ICafeSession;
using IRecalculateInfo = IxteMex.PrintTemplates.Reports.TemplateModels.IRecalculateInfo;

namespace Brarovo.CashServer.Reports.CashServerEntityRazorWrappers
{
    internal abstract class CashServerEntity<T> where T : class, IFrontEntity
    {
        /// <summary>
        /// Rejecting null here lets every derived wrapper read Entity without its own checks.
        /// </summary>
        protected CashServerEntity(T entity)
        {
            if (entity == null)
                throw new ArgumentNullException(nameof(entity));
            Entity = entity;
        }

        protected T Entity { get; }
    }

    internal sealed class CafeSession : CashServerEntity<Brarovo.CashServer.Services.Data.ICafeSession>, ICafeSession
    {
        private readonly Lazy<List<IOrder>> closedOrders;
        private readonly Lazy<List<IOrder>> stornedOrders;
        private readonly Lazy<List<IRecalculateInfo>> recalculations;

        public CafeSession(WrapContext context, Brarovo.CashServer.Services.Data.ICafeSession entity) : base(entity)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            // Each list is built once, on first read, and reused afterwards. Passing false makes
            // the Lazy unsynchronized, so concurrent first reads from several threads are not
            // guarded.
            closedOrders = new Lazy<List<IOrder>>(() => Entity.GetClosedOrders().Select(context.WrapOrGetWrapped).ToList(), false);
            stornedOrders = new Lazy<List<IOrder>>(() => Entity.GetStornedOrders().Select(context.WrapOrGetWrapped).ToList(), false);
              // Recalculations use the context's RmsEntityWrapContext and get a new
              // RecalculateInfo for each item. ToList<IRecalculateInfo> types the list as the
              // interface so it fits the field.
              recalculations = new Lazy<List<IRecalculateInfo>>(
                                  () => Entity.Recalculations.Select(recalculation => new RecalculateInfo(context.RmsEntityWrapContext, recalculation)).ToList<IRecalculateInfo>(), false);
        }

        /// <summary>
        /// Internal, so it is reachable from cash server code but not through the template
        /// interface.
        /// </summary>
        internal Guid Id => Entity.Id;

        public int Number => Entity.Number;

        public DateTime OpenTime => Entity.OpenDate;

        public int CashRegisterSessionNumber => Entity.CashRegisterSessionNumber;

        public decimal StartCash => Entity.StartCash;

        /// <summary>
        /// Unlike the lazy lists, these properties call into the entity on every read, with no
        /// caching here.
        /// </summary>
        public decimal CalculatedBookCash => Entity.GetCalculatedBookCash();

        public decimal GetPayInCorrectionSum => Entity.GetPayInCorrectionSum();
        public decimal GetPayOutCorrectionSum => Entity.GetPayOutCorrectionSum();

        public IEnumerable<IOrder> ClosedOrders => closedOrders.Value;

        public IEnumerable<IOrder> StornedOrders => stornedOrders.Value;

        public IEnumerable<IRecalculateInfo> Recalculations => recalculations.Value;
    }
}
