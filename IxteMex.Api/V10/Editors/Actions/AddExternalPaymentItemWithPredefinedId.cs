/*
 * Adds an externally processed payment item with a caller-chosen id to an order inside an edit
 * session. The public properties hold API-side values and stubs; PreCheckArguments and
 * CheckEntityStubs validate them before any entity is resolved. WriteChanges resolves the stubs
 * into service-side order, guest and payment type, runs CheckArguments and then Apply. Apply
 * converts the sum when an additional currency with a usable rate is given, creates the item
 * through the payment type, marks it external and hands it to the order service. The result is
 * stored under the action index so later actions in the session can find it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.Data;
using Brarovo.Framework.Common.Currency;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Extensions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;

using IPaymentItem = Brarovo.CashServer.Services.Data.IPaymentItem;
using IPaymentType = IxteMex.Api.Data.Payments.IPaymentType;
using IAdditionalCurrency = IxteMex.Api.Data.Payments.IAdditionalCurrency;
using OrganizationDetailsInfo = IxteMex.Api.Data.Payments.OrganizationDetailsInfo;
using CurrencyInfo = Brarovo.CashServer.Services.Data.CurrencyInfo;

namespace IxteMex.Api.V10.Editors.Actions
{
    [Serializable]
    internal sealed class AddExternalPaymentItemWithPredefinedId: IEditActionBase
    {
        /// <summary>
        /// Builds and attaches the payment item from already resolved service entities. The sum
        /// starts as paymentSum and is only replaced when a currency is given and a matching
        /// non-zero rate exists for this order.
        /// </summary>
        internal static ActionResult<IPaymentItem> Apply(Guid id,
                                                         decimal paymentSum,
                                                         bool isProcessed,
                                                         IPaymentItemAdditionalData additionalData,
                                                         IAdditionalCurrency currency,
                                                         OrganizationDetailsInfo organizationDetailsInfo,
                                                         Brarovo.CashServer.Services.Data.IPaymentType paymentType,
                                                         IBaseOrderBuilder order,
                                                         IBaseOrderGuest guest,
                                                         SessionContext context)
        {
            var sum = paymentSum;
            CurrencyInfo currencyInfo = null;
            if ( currency != null )
            {
                // Looks up the rate for the given currency id among the order's current or fixed
                // rates. No match leaves the pair's Key null.
                var currentContextCurrency = ServiceFactory.Instance.CurrencyRates.GetCurrentOrFixedCurrencyRates(order)
                                                           .FirstOrDefault(x => x.Key.Id == currency.Id);
                // A missing currency and a zero rate are treated alike: currencyInfo stays null
                // and the raw paymentSum is used as the item's sum.
                if ( currentContextCurrency.Key != null && currentContextCurrency.Value != decimal.Zero )
                {
                    // currencyInfo keeps the amount in the additional currency. The item's own
                    // Sum, set below, receives the converted amount instead.
                    currencyInfo = new CurrencyInfo(currentContextCurrency.Key, currentContextCurrency.Value)
                    {
                        Sum = paymentSum
                    };
                    sum = CurrencyHelper.GetSumInCurrentCurrency(currencyInfo.Rate, paymentSum);
                }
            }

            IPaymentItem paymentItem;
            try
            {
                // guest?.Id passes null when no guest was given. The configuration error from the
                // service layer is rethrown as the API exception carrying the payment type id.
                paymentItem = paymentType.CreatePaymentItem(id, additionalData, guest?.Id, context.AuthData, currencyInfo);
            }
            catch ( ExternalPaymentTypeConfigurationException e )
            {
                throw new PaymentTypeConfigurationException(paymentType.Id, e.Message);
            }

            // These flags and the sum are set after creation, so they replace whatever
            // CreatePaymentItem assigned.
            paymentItem.IsExternal = true;
            paymentItem.IsProcessedExternally = isProcessed;
            paymentItem.Sum = sum;

            paymentItem.OrganizationDetailsInfo = organizationDetailsInfo.ConvertFromApi();

            // Listeners are notified before the item is added to the order.
            EditSessionWriter.NotifyBeforePaymentAdded(order, paymentItem);
            ServiceFactory.Instance.Orders.AddExternalPaymentItem(order, paymentItem);

            // Wraps the item with a factory that builds its API view from the item and the order
            // it was added to.
            return ActionResult.FromEntity(paymentItem, p => p.CreateFrom(paymentItem, order));
        }

        #region Props

        /// <summary>
        /// Predefined id for the new item; PreCheckArguments rejects Guid.Empty.
        /// </summary>
        public Guid Id { get; set; }

        public decimal PaymentSum { get; set; }

        public bool IsProcessed { get; set; }

        public IPaymentItemAdditionalData AdditionalData { get; set; }

        /// <summary>
        /// Optional; when null, PaymentSum is taken as already in the order's main currency.
        /// </summary>
        public IAdditionalCurrency Currency { get; set; }

        public OrganizationDetailsInfo OrganizationDetailsInfo { get; set; }

        public IPaymentType PaymentType { get; set; }

        /// <summary>
        /// Stub of either a new or an existing order, resolved in WriteChanges.
        /// </summary>
        public IOrderStub Order { get; set; }

        /// <summary>
        /// Optional guest stub; null creates the item without a guest.
        /// </summary>
        public IOrderGuestItemStub Guest { get; set; }

        #endregion Props

        #region Interface implementation

        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Yields the order id only when Order is an IEntity; otherwise nothing is locked.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            if ( Order is IEntity entity ) yield return entity.Id;
        }

        /// <summary>
        /// No permission is demanded here; the licence flag is checked in PreCheckArguments.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Array.Empty<Permission>();
        }

        /// <summary>
        /// The null checks run before the licence check, so a missing argument is reported first.
        /// Messages use the AddExternalPaymentItem name, whose shared checks are reused below.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if ( PaymentType == null )
            {
                throw new ArgumentNullException( nameof( AddExternalPaymentItem ) + "." + nameof( PaymentType ) );
            }

            if ( Order == null )
            {
                throw new ArgumentNullException( nameof( AddExternalPaymentItem ) + "." + nameof( Order ) );
            }

            // The operation is allowed only when the PaymentCreating bit is set in the context's
            // allowed operations.
            if ( ( context.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentCreating ) == 0 )
            {
                throw new LicenseRestrictionException( $"Method “{nameof( AddExternalPaymentItem )}” isn't licensed." );
            }

            PreCheckArguments(Id, PaymentSum, IsProcessed, AdditionalData, Currency, OrganizationDetailsInfo, PaymentType, Order, Guest);
        }

        /// <summary>
        /// Checks only the id here and leaves the sum rules to the shared AddExternalPaymentItem
        /// check.
        /// </summary>
        private void PreCheckArguments(
            [AutoGenerated] Guid id,
            [AutoGenerated] decimal paymentSum,
            [AutoGenerated] bool isProcessed,
            [AutoGenerated] IPaymentItemAdditionalData additionalData,
            [AutoGenerated] IAdditionalCurrency currency,
            [AutoGenerated] OrganizationDetailsInfo organizationDetailsInfo,
            [AutoGenerated] IPaymentType paymentType,
            [AutoGenerated] IOrderStub order,
            [AutoGenerated] IOrderGuestItemStub guest
            )
        {
            if (id == Guid.Empty)
            {
                throw new ArgumentOutOfRangeException("id", id, "Id of payment item cannot be Guid.Empty.");
            }

            AddExternalPaymentItem.PreCheckArgumentsCore(paymentSum);
        }


        /// <summary>
        /// Runs after resolution. It records the predefined id in the session's used-id collection,
        /// then applies the checks shared with AddExternalPaymentItem.
        /// </summary>
        private void CheckArguments(
            [AutoGenerated] Guid id,
            [AutoGenerated] decimal paymentSum,
            [AutoGenerated] bool isProcessed,
            [AutoGenerated] IPaymentItemAdditionalData additionalData,
            [AutoGenerated] IAdditionalCurrency currency,
            [AutoGenerated] OrganizationDetailsInfo organizationDetailsInfo,
            [AutoGenerated] Brarovo.CashServer.Services.Data.IPaymentType paymentType,
            [AutoGenerated] IBaseOrderBuilder order,
            [AutoGenerated] IBaseOrderGuest guest,
            SessionContext context)
        {
            context.UsedPredefinedId.Add(id);

            AddExternalPaymentItem.CheckArgumentsCore(isProcessed, paymentType, order, guest, currency, context);
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, Object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {

            var id = Id;
            var paymentSum = PaymentSum;
            var isProcessed = IsProcessed;
            var additionalData = AdditionalData;
            var currency = Currency;
            var organizationDetailsInfo = OrganizationDetailsInfo;
            // Stubs are turned into service entities here; the order may come from entities
            // created earlier in the same session or from the cache.
            var paymentType = EditSessionWriter.GetPaymentType( PaymentType );
            var order = EditSessionWriter.GetOrder( createdEntities, context.CachedEntities, Order );
            // A new guest stub is converted against the resolved order, so the order must be
            // resolved first.
            var guest = Guest == null
                        ? null
                        : EditSessionWriter.GetOrderGuestItem( createdEntities,
                                                               Guest,
                                                               () => EditSessionWriter.ConvertOrderGuestItem( Guest, order )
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
                context
                );

            var result = Apply(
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

            // Storing under index i lets later actions that reference this action number get the
            // created item and its API result.
            createdEntities[ i ] = result.Entity;
            actionNumbersToCreatedApiEntities[ i ] = result;
            // Marks the order as changed in the session cache.
            context.CachedEntities.AddChangedOrder( order );
        }

        /// <summary>
        /// Validates stubs before writing. A new stub is checked against the session and action
        /// index, an existing order must be an IBaseOrderEntity, and an existing guest is not
        /// checked here.
        /// </summary>
        void IEditActionBase.CheckEntityStubs( int sessionNumber,
                                               int actionIndex)
        {
            if ( Order is INewEntityStub )
            {
                EditSessionWriter.CheckNewEntityStub( (NewEntityStub)Order,
                                                      sessionNumber,
                                                      actionIndex );
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>( Order );
            }

            if (Guest is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Guest,
                                                     sessionNumber,
                                                     actionIndex);
            }
        }

        #endregion Interface implementation

        /// <summary>
        /// Builds a log line that prefers entity ids and falls back to ToString or the text "null"
        /// when a value is absent.
        /// </summary>
        public override string ToString()
        {
            const string format = "{0}: Id=\"{1}\", PaymentSum=\"{2}\", " +
                                  "IsProcessed=\"{3}\", AdditionalData=\"{4}\", Currency=\"{5}\", OrganizationDetailsInfo=\"{6}\", " +
                                  "PaymentType=\"{7}\", Order=\"{8}\", Guest=\"{9}\"";
            return String.Format( format,
                                  GetType().Name,
                                  Id,
                                  PaymentSum,
                                  IsProcessed,
                                  AdditionalData,
                                  Currency?.Id,
                                  OrganizationDetailsInfo,
                                  PaymentType?.Id.ToString() ?? PaymentType?.ToString() ?? "null",
                                  ( Order as IEntity )?.Id.ToString() ?? Order?.ToString() ?? "null",
                                  ( Guest as IEntity )?.Id.ToString() ?? Guest?.ToString() ?? "null"
                );
        }
    }
}
