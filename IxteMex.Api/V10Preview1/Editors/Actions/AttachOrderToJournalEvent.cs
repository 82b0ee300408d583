/*
 * Links an order to a journal event created in the same edit session by having the front-events
 * service fill the event's common attributes from the order. PreCheckArguments only rejects
 * missing stubs, and CheckArguments does nothing. WriteChanges resolves both stubs to builders and
 * calls Apply. Nothing is locked, no permission is required, and nothing is written to the
 * created-entity dictionaries.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <summary>
    /// Добавляет к журнальному событию ссылку на заказ
    /// </summary>
    [Serializable]
    internal sealed class AttachOrderToJournalEvent : IEditActionBase
    {
        /// <summary>
        /// Идентификатор заказа
        /// </summary>
        public IOrderStub Order { get; set; }

        /// <summary>
        /// Идентификатор журнального события
        /// </summary>
        public INewJournalEventStub JournalEvent { get; set; }

        #region Implementation of IEditActionBase

        string IEditActionBase.Description
        {
            get { return GetType().Name; }
        }

        /// <summary>
        /// No entity is offered for locking, not even the order.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            yield break;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Enumerable.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order == null)
                throw new ArgumentNullException(nameof(AttachOrderToJournalEvent) + "." + nameof(Order));
            if (JournalEvent == null)
                throw new ArgumentNullException(nameof(AttachOrderToJournalEvent) + "." + nameof(JournalEvent));

            PreCheckArguments(Order, JournalEvent);
        }

        private void PreCheckArguments(IOrderStub order, INewJournalEventStub journalEvent)
        {
            // no-op
        }

        private void CheckArguments(IBaseOrderBuilder order, IUserEventBuilder journalEvent, SessionContext context)
        {
            // no-op
        }

        /// <summary>
        /// Nothing is stored in createdEntities or actionNumbersToCreatedApiEntities, so later
        /// actions cannot refer to a result of this one.
        /// </summary>
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            var journalEvent = EditSessionWriter.GetJournalEvent(createdEntities, JournalEvent);
            CheckArguments(order, journalEvent, context);
            Apply(order, journalEvent, context);
        }

        /// <summary>
        /// The journal event is always cast as a new stub, so it must be created by an earlier
        /// action in the same session. The order may be either new or existing.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(Order);

            EditSessionWriter.CheckNewEntityStub((NewEntityStub)JournalEvent, sessionNumber, actionIndex);
        }
        /// <summary>
        /// The journal event builder receives its common attributes from the order; the order
        /// builder itself is passed only as the source.
        /// </summary>
        private static void Apply(IBaseOrderBuilder order, IUserEventBuilder journalEvent, SessionContext context)
        {
            ServiceFactory.Instance.FrontEvents.FillCommonAttributes(journalEvent, order);
        }

        #endregion
    }
}
