/*
 * Adds an externally processed payment item, with an identifier supplied by the caller, to an
 * order inside an edit session. PreCheckArguments and CheckEntityStubs validate the API-level stub
 * fields. WriteChanges resolves the payment type and order stubs to server objects, runs
 * CheckArguments and then Apply. Apply builds the payment item, notifies the session writer, adds
 * the item through the orders service and records the result under the action's index. Two checks
 * are delegated to the shared AddExternalPaymentItem helpers: the sum check and the processed-flag
 * and order check.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.V7.Data;
using IxteMex.Api.V7.Extensions;
using IPaymentType = IxteMexApiV7::IxteMex.Api.Data.Payments.IPaymentType;
using Brarovo.CashServer.Services.Exceptions;
using OrganizationDetailsInfo = IxteMexApiV7::IxteMex.Api.Data.Payments.OrganizationDetailsInfo;

namespace IxteMex.Api.V7.Editors.Actions
{
	[Serializable]
	sealed class AddExternalPaymentItemWithPredefinedId : IEditActionBase
	{
		/// <summary>
		/// Добавить платеж по пластиковой карте, безналу или сертификату с заранее определенным идентификатором платежа.
		/// </summary>
		/// <param name="id">Идентификатор платежного итема.</param>
		/// <param name="paymentSum">Сумма платежа.</param>
		/// <param name="isProcessed">Признак обработки платежа</param>
		/// <param name="additionalData">Вспомогательные данные о карте, необходимые для проведения транзакций.</param>
		/// <param name="organizationDetailsInfo">Реквизиты организации.</param>
		/// <param name="paymentType">Тип платежа.</param>
		/// <param name="order">Заказ, в который добавляется платеж.</param>
		internal static ActionResult<Brarovo.CashServer.Services.Data.IPaymentItem> Apply(
			Guid id,
			decimal paymentSum,
			bool isProcessed,
			IPaymentItemAdditionalData additionalData,
			OrganizationDetailsInfo organizationDetailsInfo,
			Brarovo.CashServer.Services.Data.IPaymentType paymentType,
			IBaseOrderBuilder order,
			SessionContext context)
		{
			Brarovo.CashServer.Services.Data.IPaymentItem paymentItem;
			// A configuration exception from the payment type is rethrown as
			// PaymentTypeConfigurationException carrying the type's Id and the original message.
			// Any other exception passes through unchanged.
			try
			{
				paymentItem = paymentType.CreatePaymentItem(id, additionalData, context.AuthData);
			}
			catch (ExternalPaymentTypeConfigurationException ex)
			{
				throw new PaymentTypeConfigurationException(paymentType.Id, ex.Message);
			}

			// All fields are set before the notification and the service call, so both see a
			// complete item with its sum and converted organization details.
			paymentItem.IsExternal = true;
			paymentItem.IsProcessedExternally = isProcessed;
			paymentItem.Sum = paymentSum;
			paymentItem.OrganizationDetailsInfo = organizationDetailsInfo.ConvertFromApi();

			// The notification runs before the item is added to the order, not after.
			EditSessionWriter.NotifyBeforePaymentAdded(order, paymentItem);
			ServiceFactory.Instance.Orders.AddExternalPaymentItem(order, paymentItem);

			// The result pairs the server item with a factory that builds its API representation
			// from the same item and order.
			return ActionResult.FromEntity(
				paymentItem,
				p => p.CreateFrom(paymentItem, order));
		}

		/// <summary>
		/// Идентификатор платежного итема.
		/// </summary>
		public Guid Id { get; set; }

		/// <summary>
		/// Сумма платежа.
		/// </summary>
		public decimal PaymentSum { get; set; }

		/// <summary>
		/// Признак обработки платежа
		/// </summary>
		public bool IsProcessed { get; set; }

		/// <summary>
		/// Вспомогательные данные о карте, необходимые для проведения транзакций.
		/// </summary>
		public IPaymentItemAdditionalData AdditionalData { get; set; }

		/// <summary>
		/// Реквизиты организации.
		/// </summary>
		public OrganizationDetailsInfo OrganizationDetailsInfo { get; set; }

		/// <summary>
		/// Тип платежа.
		/// </summary>
		public IPaymentType PaymentType { get; set; }

		/// <summary>
		/// Заказ.
		/// </summary>
		public IOrderStub Order { get; set; }

		/// <summary>
		/// The description is just the runtime type name, here
		/// "AddExternalPaymentItemWithPredefinedId".
		/// </summary>
		string IEditActionBase.Description => GetType().Name;

		/// <summary>
		/// Only an order stub that is also an IEntity contributes an id to lock. A null stub or any
		/// other stub yields an empty sequence.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			var order = Order as IEntity;
			if (order != null)
				yield return order.Id;
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			// The action requires this single permission.
			yield return Permission.PAYMENT_SYSTEM_ADMINISTRATION;
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			// The null checks come before the license test, so a missing argument is reported even
			// when the operation is unlicensed.
			if (PaymentType == null)
				throw new ArgumentNullException("AddExternalPaymentItem.PaymentType");

			if (Order == null)
				throw new ArgumentNullException("AddExternalPaymentItem.Order");

			// The license is a bit-flag test: if the PaymentCreating bit is clear in
			// AllowedOperations, the result is zero and the call is refused.
			if ((context.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentCreating) == 0)
				throw new LicenseRestrictionException("Method “AddExternalPaymentItem” isn't licensed.");

			// ReSharper disable once ExplicitCallerInfoArgument
			PreCheckArguments(Id, PaymentSum, IsProcessed, AdditionalData, OrganizationDetailsInfo, PaymentType, Order);
		}

		void PreCheckArguments([AutoGenerated] Guid id, [AutoGenerated] decimal paymentSum, [AutoGenerated] bool isProcessed, [AutoGenerated] IPaymentItemAdditionalData additionalData, [AutoGenerated] OrganizationDetailsInfo organizationDetailsInfo, [AutoGenerated] IPaymentType paymentType, [AutoGenerated] IOrderStub order)
		{
			// The predefined id must be a real Guid, because Guid.Empty is rejected here. Only the
			// id and the sum are validated in this method; the other parameters are not used.
			if (id == Guid.Empty)
				throw new ArgumentOutOfRangeException("id", id, "Id of payment item cannot be Guid.Empty.");

			AddExternalPaymentItem.PreCheckArgumentsCore(paymentSum);
		}

		void CheckArguments([AutoGenerated] Guid id, [AutoGenerated] decimal paymentSum, [AutoGenerated] bool isProcessed, [AutoGenerated] IPaymentItemAdditionalData additionalData, [AutoGenerated] OrganizationDetailsInfo organizationDetailsInfo, [AutoGenerated] Brarovo.CashServer.Services.Data.IPaymentType paymentType, [AutoGenerated] IBaseOrderBuilder order, SessionContext context)
		{
			// This runs at write time, after the stubs have been resolved to server objects. The
			// processed flag is checked together with the payment type and the order builder.
			AddExternalPaymentItem.CheckArgumentsCore(isProcessed, paymentType, order);
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var id = Id;
			var paymentSum = PaymentSum;
			var isProcessed = IsProcessed;
			var additionalData = AdditionalData;
			var organizationDetailsInfo = OrganizationDetailsInfo;
			// The order is looked up first among entities created by earlier actions of the
			// session, then in the context's cache.
			var paymentType = EditSessionWriter.GetPaymentType(PaymentType);
			var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);


			CheckArguments(id, paymentSum, isProcessed, additionalData, organizationDetailsInfo, paymentType, order, context);
			var createdEntityResult = Apply(id, paymentSum, isProcessed, additionalData, organizationDetailsInfo, paymentType, order, context);
			// The item and its API result are stored under this action's index so that later
			// actions can refer to them.
			createdEntities[i] = createdEntityResult.Entity;
			actionNumbersToCreatedApiEntities[i] = createdEntityResult;

			// The order is registered as changed in the session cache.
			context.CachedEntities.AddChangedOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// A new-entity stub is checked against the session and action numbers; any other stub
			// must refer to an existing base order entity.
			if (Order is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
			else
				EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(Order);
		}

		#region ToString

		public override string ToString()
		{
			const string template = "{0}: " +
									"Id=\"{1}\", " +
									"PaymentSum=\"{2}\", " +
									"IsProcessed=\"{3}\", " +
									"AdditionalData=\"{4}\", " +
									"OrganizationDetailsInfo=\"{5}\", " +
									"PaymentType=\"{6}\", " +
									"Order=\"{7}\"";
			// The payment type prints its Id, or "null" when absent. The order prints its Id when
			// it is an IEntity, otherwise its ToString, or "null".
			var args = new object[]
			{
				GetType().Name, 
				Id, 
				PaymentSum, 
				IsProcessed, 
				AdditionalData, 
				OrganizationDetailsInfo, 
				PaymentType != null ? PaymentType.Id.ToString() : (PaymentType?.ToString() ?? "null"),
				Order is IEntity ? Order.Id.ToString() : (Order?.ToString() ?? "null") 
			};
			return String.Format(template, args);
		}

		#endregion
	}
}
