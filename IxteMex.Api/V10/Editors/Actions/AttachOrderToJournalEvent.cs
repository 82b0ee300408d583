/*
 * Links a journal event created in the edit session to an order, passing both to the front-events
 * service to fill the event's common attributes. The action locks nothing and requires no
 * permissions. Its argument checks only reject null stubs. WriteChanges resolves both stubs to
 * builders before handing them over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10.Editors.Actions
{
	/// <summary>
	/// Действие, привязывающее событие журнала к заказу
	/// </summary>
	[Serializable]
	internal sealed class AttachOrderToJournalEvent : IEditActionBase
	{
		public IOrderStub Order { get; set; }
		public INewJournalEventStub JournalEvent { get; set; }

		string IEditActionBase.Description
		{
			get { return GetType().Name; }
		}

		/// <summary>
		/// Yields no Ids, so this action locks no entity.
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
			{
				throw new ArgumentNullException("AttachOrderToJournalEvent.Order");
			}
			if (JournalEvent == null)
			{
				throw new ArgumentNullException("AttachOrderToJournalEvent.JournalEvent");
			}

			// Beyond the null checks nothing is validated, since both the typed overload and
			// CheckArguments have empty bodies.
			PreCheckArguments(Order, JournalEvent);
		}

		void PreCheckArguments([ProhibitsNull] IOrderStub order, [ProhibitsNull] INewJournalEventStub journalEvent)
		{
		}

		void CheckArguments([ProhibitsNull] IBaseOrderBuilder order, [ProhibitsNull] IUserEventBuilder journalEvent, SessionContext context)
		{
		}

		/// <summary>
		/// Nothing is written to createdEntities or actionNumbersToCreatedApiEntities, and the
		/// order is not added to the changed orders.
		/// </summary>
		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			IBaseOrderBuilder order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			IUserEventBuilder journalEvent = EditSessionWriter.GetJournalEvent(createdEntities, JournalEvent);

			CheckArguments(order, journalEvent, context);
			Apply(order, journalEvent, context);
		}

		/// <summary>
		/// The order is new in this session or an existing one; the journal event stub is always new.
		/// </summary>
		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			if (Order is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
			else
				EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(Order);

			// The cast requires the journal event stub to be a NewEntityStub. Any other
			// implementation throws InvalidCastException here.
			EditSessionWriter.CheckNewEntityStub((NewEntityStub)JournalEvent, sessionNumber, actionIndex);
		}

		private static void Apply(IBaseOrderBuilder order, IUserEventBuilder journalEvent, SessionContext context)
		{
			ServiceFactory.Instance.FrontEvents.FillCommonAttributes(journalEvent, order);
		}
	}
}
