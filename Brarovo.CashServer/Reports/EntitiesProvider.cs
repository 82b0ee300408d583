/*
 * Supplies print-template report generators with cash-server data sets. Each method reads entities
 * from ServiceFactory.Instance (front entities, server entities or problem-operations events),
 * optionally filters them, and maps each one through one of the two wrap contexts given to the
 * constructor. Front-side entities go through cashServerEntityWrapContext and server-side entities
 * through rmsEntityWrapContext. Results are lazy LINQ sequences, so most filtering and wrapping
 * run only when the template enumerates them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Reports.CashServerEntityRazorWrappers;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EventsJournal;
using Brarovo.CashServer.Services.Extensions;
using ICommonGroup = IxteMex.PrintTemplates.Reports.TemplateModels.ICommonGroup;
using Brarovo.Framework.Data;
using IRestaurantSection = IxteMex.PrintTemplates.RmsEntityWrappers.IRestaurantSection;
using IEgaisUnsealProduct = IxteMex.PrintTemplates.Reports.TemplateModels.IEgaisUnsealProduct;
using IPaymentSystem = IxteMex.PrintTemplates.RmsEntityWrappers.IPaymentSystem;
using IPaymentType = IxteMex.PrintTemplates.RmsEntityWrappers.IPaymentType;
using IReserve = IxteMex.PrintTemplates.Reports.TemplateModels.IReserve;
using IWaiterDebtItem = IxteMex.PrintTemplates.Reports.TemplateModels.IWaiterDebtItem;
using WaiterDebt = Brarovo.CashServer.Data.WaiterDebt;
using CashRegister = Brarovo.CashServer.Services.RmsEntityRazorWrappers.CashRegister;
using Group = Brarovo.CashServer.Services.RmsEntityRazorWrappers.Group;
using IDelivery = IxteMex.PrintTemplates.Reports.TemplateModels.IDelivery;
using IOrder = IxteMex.PrintTemplates.Reports.TemplateModels.IOrder;

namespace Brarovo.CashServer.Reports {

    /// <summary>
    /// Провайдер сущностей, использующихся в генераторе отчетов печатных форм.
    /// </summary>
    sealed internal class EntitiesProvider : IxteMex.PrintTemplates.Reports.TemplateModels.IEntitiesProvider {

        /// <summary>
        /// Wraps server-side entities such as sections, payment types and payment systems into
        /// template interfaces.
        /// </summary>
        private readonly Services.RmsEntityRazorWrappers.WrapContext rmsEntityWrapContext;

        /// <summary>
        /// Wraps front-side entities such as orders, reserves, deliveries, EGAIS products, waiter
        /// debt items and problem-operation events.
        /// </summary>
        private readonly CashServerEntityRazorWrappers.WrapContext cashServerEntityWrapContext;

        /// <summary>
        /// Both contexts are required, and a null for either throws ArgumentNullException before
        /// any field is set.
        /// </summary>
        internal EntitiesProvider(Services.RmsEntityRazorWrappers.WrapContext rmsEntityWrapContext, CashServerEntityRazorWrappers.WrapContext cashServerEntityWrapContext) {
            if (rmsEntityWrapContext == null)
                throw new ArgumentNullException(nameof(rmsEntityWrapContext));
            if (cashServerEntityWrapContext == null)
                throw new ArgumentNullException(nameof(cashServerEntityWrapContext));
            this.rmsEntityWrapContext = rmsEntityWrapContext;            
            this.cashServerEntityWrapContext = cashServerEntityWrapContext;
        }

        public IEnumerable<IReserve> GetAllReserves() {
            return ServiceFactory.Instance.FrontEntities.GetAll<IReserveEntity>().Select(cashServerEntityWrapContext.WrapOrGetWrapped);
        }

        public IEnumerable<IOrder> GetAllOrders() {
            return ServiceFactory.Instance.FrontEntities.GetAll<IBaseOrderEntity>().Select(cashServerEntityWrapContext.WrapOrGetWrapped);
        }

        /// <summary>
        /// Keeps orders with no session (Guid.Empty) or the given session's Id, then drops orders
        /// tied to a reserve still in New status unless the order itself is a reserve order.
        /// Example: reserve R is New and a regular order has ReserveId R, so it is excluded. The
        /// session is cast to CafeSession inside the lazy filter, so another implementation fails
        /// only during enumeration.
        /// </summary>
        public IEnumerable<IOrder> GetAllNotDeletedNotBoundToNonStartedReservesOrdersBySession(IxteMex.PrintTemplates.Reports.TemplateModels.ICafeSession session) {
            if (session == null)
                throw new ArgumentNullException(nameof(session));
            // Built eagerly at call time, so reserve statuses are snapshotted here, and the
            // HashSet keeps each per-order lookup constant-time.
            var reserveIDsFromFuture = new HashSet<Guid>(ServiceFactory.Instance.FrontEntities.GetAll<IReserveEntity>().Where(r => r.Status == ReserveStatus.New).Select(r => r.Id));
            return ServiceFactory.Instance.FrontEntities.GetAll<IBaseOrderEntity>()
                .Where(o => o.SessionId == Guid.Empty || o.SessionId == ((CafeSession)session).Id)
                .Where(o => o.IsReserveOrder() || !reserveIDsFromFuture.Contains(o.ReserveId))
                .Select(cashServerEntityWrapContext.WrapOrGetWrapped);
        }

        /// <summary>
        /// Keeps not-deleted sections that have at least one table and whose group Id matches;
        /// static Equals also compares Ids when either side is null.
        /// </summary>
        public IEnumerable<IRestaurantSection> GetAllNotDeletedSectionsWithAnyTablesByGroup(IxteMex.PrintTemplates.RmsEntityWrappers.IGroup group) {
            if (group == null)
                throw new ArgumentNullException(nameof(group));
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Services.Data.IRestaurantSection>()
                .Where(s => s.Tables.Count > 0 && Equals(s.Group.Id, ((Group)group).Id))
                .Select(rmsEntityWrapContext.WrapOrGetWrapped);
        }

        public IEnumerable<IPaymentType> GetAllPaymentTypes() {
            return ServiceFactory.Instance.ServerEntities.GetAll<Services.Data.IPaymentType>().Select(rmsEntityWrapContext.WrapOrGetWrapped);
        }

        public IEnumerable<IPaymentSystem> GetAllPaymentSystems() {
            return ServiceFactory.Instance.ServerEntities.GetAll<Services.Data.IPaymentSystem>().Select(rmsEntityWrapContext.WrapOrGetWrapped);
        }

        public IEnumerable<IEgaisUnsealProduct> GetAllEgaisUnsealedProducts() {
            // Products come from the single IEgaisUnsealProducts front entity rather than a
            // collection of entities.
            return ServiceFactory.Instance.FrontEntities.GetSingleton<IEgaisUnsealProducts>().EgaisProducts.Select(cashServerEntityWrapContext.WrapOrGetWrapped);
        }

        public IEnumerable<IDelivery> GetAllNotDeletedDeliveries() {
            return ServiceFactory.Instance.FrontEntities.GetAll<Services.Data.Deliveries.IDeliveryOrderEntity>().Select(cashServerEntityWrapContext.WrapOrGetWrapped);
        }

        /// <summary>
        /// The flag and date bounds are passed through unchanged; which events fall in range is
        /// decided by the events service.
        /// </summary>
        public IEnumerable<ICommonGroup> GetProblemOperationsEvents(bool allTerminalsEvents, DateTime dateBegin, DateTime dateEnd) {
            return ServiceFactory.Instance.ProblemOperationsEvents.GetProblemOperationsEvents(allTerminalsEvents, dateBegin, dateEnd).Select(cashServerEntityWrapContext.WrapOrGetWrapped);
        }

        /// <summary>
        /// Matches items whose key's cash register Id equals the given register's Id; the cast to
        /// CashRegister runs per item during enumeration, and the whole item, key included, is
        /// wrapped.
        /// </summary>
        public IEnumerable<IWaiterDebtItem> GetAllWaiterDebtItemsByCashRegister(IxteMex.PrintTemplates.RmsEntityWrappers.ICashRegister cashRegister) {
            return ServiceFactory.Instance.FrontEntities.GetSingleton<WaiterDebt>().Items.Where(item => item.Key.CashRegister.Id == ((CashRegister)cashRegister).Id).Select(cashServerEntityWrapContext.WrapOrGetWrapped);
        }

    }
}
