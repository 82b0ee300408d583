/*
 * Adds an externally processed payment item to an order using an id supplied by the caller, as one
 * serializable edit-session action. PreCheckArguments validates the raw stub fields and the
 * licence flag. WriteChanges resolves the payment type, order and guest stubs into service-layer
 * objects, runs CheckArguments, which records the id as used, and then calls Apply. It stores the
 * result under the action index i. Apply converts the sum from an additional currency when a
 * nonzero rate is found, builds the item, marks it external, raises the before-added notification
 * and attaches it to the order.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Attributes.JetBrains;
using IxteMexApiV10::IxteMex.Api.Data.Payments;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using Brarovo.Framework.Common.Currency;
using static IxteMex.Api.V10Preview2.Editors.EditSessionWriter;
using PaymentTypeExtensions = IxteMex.Api.V10Preview2.Extensions.PaymentTypeExtensions;
using OrganizationDetailsInfoExtensions = IxteMex.Api.V10Preview2.Extensions.OrganizationDetailsInfoExtensions;

namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
    [Serializable]
    sealed class AddExternalPaymentItemWithPredefinedId : IEditActionBase
    {
        internal static ActionResult<Brarovo.CashServer.Services.Data.IPaymentItem> Apply(Guid id, decimal paymentSum, bool isProcessed, IPaymentItemAdditionalData additionalData, IAdditionalCurrency currency, OrganizationDetailsInfo organizationDetailsInfo, Brarovo.CashServer.Services.Data.IPaymentType paymentType, IBaseOrderBuilder order, Brarovo.CashServer.Services.Data.IBaseOrderGuest guest, SessionContext context)
        {
            // Starts as the raw sum. It stays unchanged when currency is null or no matching
            // nonzero rate is found, and in that case currencyInfo stays null.
            decimal paymentSumInCurrentCurrency = paymentSum;
            Brarovo.CashServer.Services.Data.IPaymentItem paymentItem;
            Brarovo.CashServer.Services.Data.CurrencyInfo currencyInfo = null;
            if (currency != null)
            {
                // Takes the first rate whose currency id matches. When nothing matches,
                // FirstOrDefault returns a default KeyValuePair with a null Key, which the next
                // check catches.
                KeyValuePair<Brarovo.CashServer.Services.Data.IAdditionalCurrency, decimal> currentOrFixedCurrencyRateDictionary = ServiceFactory.Instance.CurrencyRates.GetCurrentOrFixedCurrencyRates(order)
                    .FirstOrDefault(x => x.Key.Id == currency.Id);
                // A zero rate is treated like a missing one, so the sum is not converted.
                if (currentOrFixedCurrencyRateDictionary.Key != null && currentOrFixedCurrencyRateDictionary.Value != decimal.Zero)
                {
                    // CurrencyInfo keeps the original amount in the additional currency as Sum.
                    // The item's own Sum receives the converted amount further down.
                    currencyInfo = new Brarovo.CashServer.Services.Data.CurrencyInfo(currentOrFixedCurrencyRateDictionary.Key, currentOrFixedCurrencyRateDictionary.Value) { Sum = paymentSum };
                    paymentSumInCurrentCurrency = CurrencyHelper.GetSumInCurrentCurrency(currencyInfo.Rate, paymentSum);
                }
            }
            try
            {
                paymentItem = PaymentTypeExtensions.CreatePaymentItem(
                    paymentType,
                    id,
                    additionalData,
                    guest?.Id,
                    context.AuthData,
                    currencyInfo);
            }
            catch (ExternalPaymentTypeConfigurationException ex)
            {
                // Rethrows the configuration error as the API exception type, with the payment
                // type id and the original message.
                throw new PaymentTypeConfigurationException(paymentType.Id, ex.Message);
            }
            // These assignments come after CreatePaymentItem, so they override whatever it set for
            // these properties.
            paymentItem.IsExternal = true;
            paymentItem.IsProcessedExternally = isProcessed;
            paymentItem.Sum = paymentSumInCurrentCurrency;
            paymentItem.OrganizationDetailsInfo = OrganizationDetailsInfoExtensions.ConvertFromApi(organizationDetailsInfo);

            // Listeners are notified before the item is attached to the order in the next call.
            EditSessionWriter.NotifyBeforePaymentAdded(order, paymentItem);

            ServiceFactory.Instance.Orders.AddExternalPaymentItem(order, paymentItem);
            // Wraps the service entity together with a factory that builds its API representation
            // from the item and the order.
            return ActionResult.FromEntity(paymentItem, p => p.CreateFrom(paymentItem, order));
        }

        public Guid Id { get; set; }

        public decimal PaymentSum { get; set; }

        public bool IsProcessed { get; set; }

        public IPaymentItemAdditionalData AdditionalData { get; set; }

        public IAdditionalCurrency Currency { get; set; }

        public OrganizationDetailsInfo OrganizationDetailsInfo { get; set; }

        public IPaymentType PaymentType { get; set; }

        public IOrderStub Order { get; set; }

        public IOrderGuestItemStub Guest { get; set; }

        /// <summary>
        /// The description is just the runtime class name.
        /// </summary>
        string IEditActionBase.Description => GetType().Name;

        [NotNull]
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Only the order is reported for locking, and only when the Order stub implements
            // IEntity. Otherwise the sequence is empty.
            if (Order is IEntity o)
                yield return o.Id;
        }

        [NotNull, ItemNotNull]
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            // No permission is demanded here. Access is gated by the licence check in
            // PreCheckArguments.
            return Array.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // The error messages use the name of AddExternalPaymentItem, not this class.
            if (PaymentType == null)
                throw new ArgumentNullException(nameof(AddExternalPaymentItem) + "." + nameof(PaymentType));

            if (Order == null)
                throw new ArgumentNullException(nameof(AddExternalPaymentItem) + "." + nameof(Order));

            // Fails unless the session's allowed operations include the PaymentCreating flag.
            if (!context.AllowedOperations.HasFlag(IxteMex.Api.Licensing.LicensableOperations.PaymentCreating))
                throw new LicenseRestrictionException($"Method “{nameof(AddExternalPaymentItem)}” isn't licensed.");

            PreCheckArguments(
                Id,
                PaymentSum,
                IsProcessed,
                AdditionalData,
                Currency,
                OrganizationDetailsInfo,
                PaymentType,
                Order,
                Guest);
        }

        private void PreCheckArguments([AutoGenerated] Guid id, [AutoGenerated] decimal paymentSum, [AutoGenerated] bool isProcessed, [AutoGenerated] IPaymentItemAdditionalData additionalData, [AutoGenerated] IAdditionalCurrency currency, [AutoGenerated] OrganizationDetailsInfo organizationDetailsInfo, [AutoGenerated] IPaymentType paymentType, [AutoGenerated] IOrderStub order, [AutoGenerated] IOrderGuestItemStub guest)
        {
            // An empty id is rejected. The sum checks are shared with AddExternalPaymentItem.
            if (id == Guid.Empty)
                throw new ArgumentOutOfRangeException(nameof(id), id, "Id of payment item cannot be Guid.Empty.");

            AddExternalPaymentItem.PreCheckArgumentsCore(paymentSum);
        }

        private void CheckArguments([AutoGenerated] Guid id, [AutoGenerated] decimal paymentSum, [AutoGenerated] bool isProcessed, [AutoGenerated] IPaymentItemAdditionalData additionalData, [AutoGenerated] IAdditionalCurrency currency, [AutoGenerated] OrganizationDetailsInfo organizationDetailsInfo, [AutoGenerated] Brarovo.CashServer.Services.Data.IPaymentType paymentType, [AutoGenerated] IBaseOrderBuilder order, [AutoGenerated] Brarovo.CashServer.Services.Data.IBaseOrderGuest guest, SessionContext context)
        {
            // The id goes into the context's UsedPredefinedId collection before the shared checks
            // run. This happens even if those checks then throw.
            context.UsedPredefinedId.Add(id);

            AddExternalPaymentItem.CheckArgumentsCore(isProcessed, paymentType, order, guest, currency, context);
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            // Snapshots the properties into locals, so CheckArguments and Apply receive identical
            // values.
            var id = Id;
            var paymentSum = PaymentSum;
            var isProcessed = IsProcessed;
            var additionalData = AdditionalData;
            var currency = Currency;
            var organizationDetailsInfo = OrganizationDetailsInfo;
            var paymentType = GetPaymentType(PaymentType);
            // Resolves the order stub from entities created earlier in this session or from the
            // context cache.
            var order = GetOrder(createdEntities, context.CachedEntities, Order);
            // The guest is optional. When present, it is looked up among created entities, or
            // converted against the resolved order through the supplied factory.
            var guest = Guest == null
                ? null
                : EditSessionWriter.GetOrderGuestItem(
                    createdEntities,
                    Guest,
                    () => EditSessionWriter.ConvertOrderGuestItem(Guest, order)
                );
            CheckArguments(
                id,
                paymentSum,
                isProcessed,
                additionalData,
                currency,
                organizationDetailsInfo,
                paymentType,
                order,
                guest,
                context);
            var itemOp = Apply(
                id,
                paymentSum,
                isProcessed,
                additionalData,
                currency,
                organizationDetailsInfo,
                paymentType,
                order,
                guest,
                context);
            // Slot i records this action's service entity and its API result, keyed by the
            // action's index.
            createdEntities[i] = itemOp.Entity;
            actionNumbersToCreatedApiEntities[i] = itemOp;
            // Marks the order as changed in the context cache after the payment is added.
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // New order stubs are checked against the session number and action index. Existing
            // ones must refer to an IBaseOrderEntity.
            if (Order is INewEntityStub)
                CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                CheckExistingEntityStub<IBaseOrderEntity>(Order);
            // Only a new guest stub is checked. An existing guest stub gets no check here.
            if (Guest is INewEntityStub)
                CheckNewEntityStub((NewEntityStub)Guest, sessionNumber, actionIndex);
        }

        /// <summary>
        /// Each stub prints its entity Id when it implements IEntity, otherwise its own ToString,
        /// and the literal "null" when absent.
        /// </summary>
        public override string ToString() => string.Format(
            "{0}: Id=\"{1}\", PaymentSum=\"{2}\", IsProcessed=\"{3}\", AdditionalData=\"{4}\", Currency=\"{5}\", OrganizationDetailsInfo=\"{6}\", PaymentType=\"{7}\", Order=\"{8}\", Guest=\"{9}\"",
            GetType().Name,
            Id,
            PaymentSum,
            IsProcessed,
            AdditionalData,
            Currency?.Id,
            OrganizationDetailsInfo,
            (PaymentType as IEntity)?.Id.ToString() ?? PaymentType?.ToString() ?? "null",
            (Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null",
            (Guest as IEntity)?.Id.ToString() ?? Guest?.ToString() ?? "null"
        );
    }
}
