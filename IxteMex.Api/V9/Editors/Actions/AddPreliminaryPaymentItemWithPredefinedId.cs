/*
 * Adds a preliminary (unconfirmed) payment with a caller-chosen id to a delivery order within an
 * edit session. The public properties hold API-level values and stubs. PreCheckArguments validates
 * them without the session's entities, and CheckEntityStubs checks the order and guest stubs
 * against the session and action index. WriteChanges resolves the stubs into service-side objects,
 * runs CheckArguments and then Apply, and records the result under this action's index in the
 * shared createdEntities and actionNumbersToCreatedApiEntities dictionaries.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.Data;
using IxteMex.Api.Attributes.JetBrains;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV9::IxteMex.Api.UI;
using IxteMex.Api.V9.Extensions;

using IProduct = IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct;

namespace IxteMex.Api.V9.Editors.Actions
{
	/// <summary>Добавляет предварительный (неподтверждённый) платёж.</summary>
	[Serializable]
	sealed class AddPreliminaryPaymentItemWithPredefinedId : IEditActionBase
	{
		/// <summary>Применение транзакции</summary>
		/// 
		/// <param name="id">Id нового платежа</param>
		/// <param name="paymentSum">Сумма нового платежа</param>
		/// <param name="additionalData">Дополнительная информация о платеже</param>
		/// <param name="paymentType">Тип платежа</param>
		/// <param name="order">Заказ-доставка</param>
		/// <param name="guest"><see cref="IOrderGuestItem"/>Гость</param>
		/// <param name="context">Редактирораемый сеанс.</param>
		/// 
		/// <returns>Обертка над платежом</returns>
		[NotNull]
		internal static ActionResult<Brarovo.CashServer.Services.Data.IPaymentItem> Apply(Guid id, decimal paymentSum, IPaymentItemAdditionalData additionalData,
			[NotNull] Brarovo.CashServer.Services.Data.IPaymentType paymentType, [NotNull] IDeliveryOrderBuilder order, [CanBeNull] IBaseOrderGuest guest, SessionContext context)
		{
			// Declared outside the try so it can be used after it; the catch always rethrows, so
			// the variable is assigned on every path that reaches the lines below.
			Brarovo.CashServer.Services.Data.IPaymentItem paymentItem;

			try
			{
				// A null guest passes a null guest id, so the payment is created without a guest.
				paymentItem = paymentType.CreatePaymentItem(id, additionalData, guest?.Id, context.AuthData);
			}
			catch (ExternalPaymentTypeConfigurationException ex)
			{
				// More specific exception is needed to differentiate from other errors 
				throw new PaymentTypeConfigurationException(paymentType.Id, ex.Message);
			}

			// The flag and sum are set before the notification and before the item is added, so
			// both of those steps see the final values.
			paymentItem.IsPreliminary = true;
			paymentItem.Sum = paymentSum;

			// Runs before the item is attached to the order.
			EditSessionWriter.NotifyBeforePaymentAdded(order, paymentItem);

			ServiceFactory.Instance.Orders.AddPreliminaryPaymentItem(order, paymentItem);

			// The projection lambda builds the API view from both the payment item and its order.
			return ActionResult.FromEntity(paymentItem, project => project.CreateFrom(paymentItem, order));
		}

		// PUBLIC PROPERTIES

		/// <summary>Идентификатор нового платежа</summary>
		public Guid Id { get; set; }

		/// <summary>Сумма нового платежа</summary>
		public decimal PaymentSum { get; set; }

		/// <summary>Дополнительная информация о платеже</summary>
		public IPaymentItemAdditionalData AdditionalData { get; set; }

		/// <summary>Тип платежа</summary>
		[NotNull]
		public IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentType PaymentType { get; set; }

		/// <summary>Заказ-доставка</summary>
		[NotNull]
		public IDeliveryOrderStub Order { get; set; }

		/// <summary><see cref="IOrderGuestItem"/>Гость</summary>
		[CanBeNull]
		public IOrderGuestItemStub Guest { get; set; }

		// IEditActionBase IMPLEMENTATION

		string IEditActionBase.Description => GetType().Name;

		/// <summary>
		/// Only an Order that implements IEntity yields an id to lock; otherwise nothing is locked.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			if (Order is IEntity entity)
				yield return entity.Id;
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			// The only permission this action requires.
			yield return Permission.CAN_VIEW_AND_EDIT_PREPAY;
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			// The messages name AddPreliminaryPaymentItem rather than this class.
			if (PaymentType == null)
				throw new ArgumentNullException(nameof(AddPreliminaryPaymentItem) + "." + nameof(PaymentType));

			if (Order == null)
				throw new ArgumentNullException(nameof(AddPreliminaryPaymentItem) + "." + nameof(Order));

			// Checked after both null checks, so a missing argument is reported before a licensing
			// failure.
			if (!context.AllowedOperations.HasFlag(IxteMex.Api.Licensing.LicensableOperations.PaymentCreating))
				throw new LicenseRestrictionException("Method “AddPreliminaryPaymentItem” isn't licensed.");

			// Passes the property values to the private overload, which checks the id and sum.
			PreCheckArguments(Id, PaymentSum, AdditionalData, PaymentType, Order, Guest);
		}

		private void PreCheckArguments([NotNull, AutoGenerated] Guid id, [AutoGenerated] decimal paymentSum, [CanBeNull, AutoGenerated] IPaymentItemAdditionalData additionalData, [NotNull, AutoGenerated] IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentType paymentType, [NotNull, AutoGenerated] IDeliveryOrderStub order, [CanBeNull, AutoGenerated] IOrderGuestItemStub guest)
		{
			// The predefined id must be a real value; Guid.Empty is rejected before the shared sum
			// check runs.
			if (id == Guid.Empty)
				throw new ArgumentOutOfRangeException(nameof(id), id, "Id of payment item cannot be " + nameof(Guid) + "." + nameof(Guid.Empty) + ".");

			AddPreliminaryPaymentItem.PreCheckArgumentsCore(paymentSum);
		}

		private void CheckArguments([NotNull, AutoGenerated] Guid id, [AutoGenerated] decimal paymentSum, [CanBeNull, AutoGenerated] IPaymentItemAdditionalData additionalData, [NotNull, AutoGenerated] Brarovo.CashServer.Services.Data.IPaymentType paymentType, [NotNull, AutoGenerated] IDeliveryOrderBuilder order, [CanBeNull, AutoGenerated] IBaseOrderGuest guest, SessionContext context)
		{
			// Records the id in the context's UsedPredefinedId before the shared checks on payment
			// type, order and guest.
			context.UsedPredefinedId.Add(id);
			AddPreliminaryPaymentItem.CheckArgumentsCore(paymentType, order, guest);
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
			IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var id = Id;
			var paymentSum = PaymentSum;
			var additionalData = AdditionalData;
			// The order is resolved before the guest because the guest's conversion fallback needs
			// the resolved order.
			var paymentType = EditSessionWriter.GetPaymentType(PaymentType);
			// An order created earlier in the same session is looked up through createdEntities;
			// the context's cached entities are also passed in.
			var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
			// A null Guest stays null; otherwise the stub is resolved, converting it against the
			// order if needed.
			var guest = Guest == null ? null : EditSessionWriter.GetOrderGuestItem(createdEntities, Guest, () => EditSessionWriter.ConvertOrderGuestItem(Guest, order));

			CheckArguments(id, paymentSum, additionalData, paymentType, order, guest, context);

			var result = Apply(id, paymentSum, additionalData, paymentType, order, guest, context);

			// Stored under action index i, so later actions in the session can refer to this
			// payment by that number.
			createdEntities[i] = result.Entity;
			actionNumbersToCreatedApiEntities[i] = result;

			// Registers the order as changed in the session cache after the payment has been
			// added.
			context.CachedEntities.AddChangedDeliveryOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// A new order stub is checked against the session number and action index; any other
			// order must resolve to an existing delivery order entity.
			if (Order is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
			else
				EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);

			// Only a new guest stub is checked; an existing guest stub is not checked here.
			if (Guest is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Guest, sessionNumber, actionIndex);
		}

		// FORMAT

		public override string ToString()
		{
			// Payment type, order and guest print as their entity ids when they implement IEntity,
			// otherwise as their ToString, or "null" when missing.
			return GetType().Name + ": " + nameof(Id) + "=" + "\"" + Id + "\"" + ", " + nameof(PaymentSum) + "=" + "\"" + PaymentSum + "\"" + ", " + nameof(AdditionalData) + "=" + "\"" + AdditionalData + "\"" + ", " + nameof(PaymentType) + "=" + "\"" + (PaymentType is IEntity paymentTypeEntity ? paymentTypeEntity.Id.ToString() : PaymentType?.ToString() ?? "null") + "\"" + ", " + nameof(Order) + "=" + "\"" + ((Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null") + "\"" + ", " + nameof(Guest) + "=" + "\"" + ((Guest as IEntity)?.Id.ToString() ?? Guest?.ToString() ?? "null") + "\"" + "";
		}
	}
}
