/*
 * Explicit implementations of the internal operation service interface that plugins call to start
 * cooking, print reserve cheques, pay or storno orders, split orders and register external
 * providers. Almost every method follows the same pipeline: trace the arguments, null-check them,
 * check the license flags in plugin.AllowedOperations and the extensionPoint context, turn API
 * objects into server-side sources, then open a PreventDisposing pin, resolve the user from
 * credentials, log the plugin name and delegate to the same-named overload. Results that go back
 * to the plugin are converted with a Projector. Registration methods record the returned resource
 * on the plugin and hand back a RemotableDisposable wrapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Enums;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.CashServer.Services.Exceptions;
using IxteMex.Api.V9Preview5.Data;
using IxteMex.Api.V9Preview5.Data.Orders;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.V9Preview5.Data.Assortment;
using IxteMex.Api.Attributes;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.RemotingHelpers;
using IPaymentType = IxteMex.Api.Data.Payments.IPaymentType;

namespace IxteMex.Api.V9Preview5 {
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Credentials are checked before the order, so a call with both null throws
        /// ArgumentNullException naming credentials. There is no license check here, unlike the
        /// payment methods below.
        /// </summary>
        void IOperationServiceInternal.StartCourseCooking(IOrder order, OrderItemCourse course, ICredentials credentials) {
            Log.Trace($"Start method StartCourseCooking with argument(s) order={order} course={course} ");
            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }
            // A default extension point means the default operation service. Any other value must
            // include the VelvoBexOperationService flag, so only handlers that carry that flag
            // can start cooking.
            if (extensionPoint != default(ExtensionPoints) && !extensionPoint.HasFlag(ExtensionPoints.VelvoBexOperationService)) {
                throw new InvalidOperationException($"Method “StartCourseCooking” cannot be called using operation service of {extensionPoint} event handler.");
            }
            // The order is resolved to its server-side source before the pin is taken and before
            // credentials are resolved. A failure to resolve the order therefore surfaces before
            // any user lookup happens.
            var orderSource = GetOrderSource(order);
            // The pin is held for the rest of the call and released when the using block exits,
            // whether the delegated call returns or throws.
            using (var pin = PreventDisposing()) {
                // The user is resolved inside the pinned block, so the lookup and the delegated
                // operation both run while the pin is held.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StartCourseCooking operation", plugin.Name);
                // The course is forwarded exactly as the caller passed it; only order and
                // credentials were validated above.
                StartCourseCooking(user, orderSource, course);

                Log.Trace("End method StartCourseCooking");
            }
        }

        /// <summary>
        /// Same checks as StartCourseCooking: the products list must be non-null, and the context
        /// may be the default service or a handler flagged VelvoBexOperationService.
        /// </summary>
        void IOperationServiceInternal.StartProductsCooking(IOrder order, IReadOnlyList<IOrderCookingItem> products, ICredentials credentials) {
            Log.Trace($"Start method StartProductsCooking with argument(s) order={order} products within {products.Count()} items ");
            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }
            if (products == null) {
                throw new ArgumentNullException(nameof(products));
            }
            if (extensionPoint != default(ExtensionPoints) && !extensionPoint.HasFlag(ExtensionPoints.VelvoBexOperationService)) {
                throw new InvalidOperationException($"Method “StartProductsCooking” cannot be called using operation service of {extensionPoint} event handler.");
            }
            // Resolution happens only after all three null checks and the context check pass, so
            // invalid calls never reach GetOrderSource.
            var orderSource = GetOrderSource(order);
            using (var pin = PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StartProductsCooking operation", plugin.Name);
                // The products list goes to the overload unchanged; the order it was built in is
                // the order the overload receives.
                StartProductsCooking(user, orderSource, products);

                Log.Trace("End method StartProductsCooking");
            }
        }

        /// <summary>
        /// There is no license flag and no extension-point check here, so any handler context may
        /// print a banquet as long as both arguments are non-null.
        /// </summary>
        void IOperationServiceInternal.PrintBanquet(IReserve banquet, ICredentials credentials) {
            Log.Trace($"Start method PrintBanquet with argument(s) banquet={banquet} ");
            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (banquet == null) {
                throw new ArgumentNullException(nameof(banquet));
            }
            // The banquet is resolved as a reserve through GetReserveSource, the same lookup
            // PrintTableReservedCheque uses for its reserve.
            var reserveSource = GetReserveSource(banquet);
            using (var pin = PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintBanquet operation", plugin.Name);
                // The resolved user and reserve source are the only inputs the printing overload
                // receives.
                PrintBanquet(user, reserveSource);

                Log.Trace("End method PrintBanquet");
            }
        }

        /// <summary>
        /// Same gates as PrintBanquet: null checks on credentials and reserve only, with no license
        /// or context restriction.
        /// </summary>
        void IOperationServiceInternal.PrintTableReservedCheque(IReserve reserve, ICredentials credentials) {
            Log.Trace($"Start method PrintTableReservedCheque with argument(s) reserve={reserve} ");
            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (reserve == null) {
                throw new ArgumentNullException(nameof(reserve));
            }
            var reserveSource = GetReserveSource(reserve);
            using (var pin = PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintTableReservedCheque operation", plugin.Name);
                // Only the overload called here differs from PrintBanquet; the resolution and
                // pinning steps are identical.
                PrintTableReservedCheque(user, reserveSource);

                Log.Trace("End method PrintTableReservedCheque");
            }
        }

		/// <summary>
		/// The gates run in a fixed order: null checks, then the OutgoingApi license flag, then the
		/// context. For example, an unlicensed plugin calling from a notification handler gets
		/// LicenseRestrictionException, not InvalidOperationException.
		/// </summary>
		void IOperationServiceInternal.PayOrderAndPayOutOnUser(IOrder order, bool isPaymentLocal, IPaymentType paymentType, decimal sum, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo) {
            Log.Trace($"Start method PayOrderAndPayOutOnUser with argument(s) order={order} isPaymentLocal={isPaymentLocal} paymentType={paymentType} sum={sum} chequeAdditionalInfo={chequeAdditionalInfo} ");
            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }
            if (paymentType == null) {
                throw new ArgumentNullException(nameof(paymentType));
            }
            // OutgoingApi is tested as a flag, so a plugin whose AllowedOperations combines
            // OutgoingApi with other operations passes this check.
            if (!plugin.AllowedOperations.HasFlag(Operation.OutgoingApi)) {
                throw new LicenseRestrictionException("Method “PayOrderAndPayOutOnUser” isn't licensed.");
            }
            // This check is stricter than the one in the cooking methods. Any non-default
            // extensionPoint is rejected, including one carrying VelvoBexOperationService.
            if (extensionPoint != default(ExtensionPoints)) {
                throw new InvalidOperationException($"Method “PayOrderAndPayOutOnUser” cannot be called using operation service of notification event handler, use default operation service.");
            }
            var orderSource = GetOrderSource(order);
            // The payment type is resolved next to the order, before the pin, so both lookups
            // complete before credentials are resolved.
            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            using (var pin = PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PayOrderAndPayOutOnUser operation", plugin.Name);
                // The sum, isPaymentLocal and chequeAdditionalInfo values pass straight through;
                // this method does not check the sum.
                PayOrderAndPayOutOnUser(user, orderSource, isPaymentLocal, paymentTypeSource, sum, chequeAdditionalInfo);

                Log.Trace("End method PayOrderAndPayOutOnUser");
            }
		}

        /// <summary>
        /// Same license and context gates as PayOrderAndPayOutOnUser, but with no payment type or
        /// sum. The overload receives only the order, the local flag and the cheque info.
        /// </summary>
        void IOperationServiceInternal.PayOrder(IOrder order, bool isPaymentLocal, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo) {
            Log.Trace($"Start method PayOrder with argument(s) order={order} isPaymentLocal={isPaymentLocal} chequeAdditionalInfo={chequeAdditionalInfo} ");
            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }
            // The license check comes after the null checks, so an unlicensed plugin passing a
            // null order still gets ArgumentNullException first.
            if (!plugin.AllowedOperations.HasFlag(Operation.OutgoingApi)) {
                throw new LicenseRestrictionException("Method “PayOrder” isn't licensed.");
            }
            if (extensionPoint != default(ExtensionPoints)) {
                throw new InvalidOperationException("Method “PayOrder” cannot be called using operation service of notification event handler, use default operation service.");
            }
            var orderSource = GetOrderSource(order);
            using (var pin = PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PayOrder operation", plugin.Name);
                PayOrder(user, orderSource, isPaymentLocal, chequeAdditionalInfo);

                Log.Trace("End method PayOrder");
            }
        }

        /// <summary>
        /// doLocal fills the same position that isPaymentLocal fills in PayOrder. The gates match
        /// PayOrder: OutgoingApi license and the default context only.
        /// </summary>
        void IOperationServiceInternal.PrintFiscalChequeBeforePaymentOrder(IOrder order, bool doLocal, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo) {
			Log.Trace($"Start method PrintFiscalChequeBeforePaymentOrder with argument(s) order={order} doLocal={doLocal} chequeAdditionalInfo={chequeAdditionalInfo} ");
			if (credentials == null) {
				throw new ArgumentNullException(nameof(credentials));
			}
			if (order == null) {
				throw new ArgumentNullException(nameof(order));
			}
			if (!plugin.AllowedOperations.HasFlag(Operation.OutgoingApi)) {
				throw new LicenseRestrictionException("Method “PrintFiscalChequeBeforePaymentOrder” isn't licensed.");
			}
			if (extensionPoint != default(ExtensionPoints)) {
				throw new InvalidOperationException("Method “PrintFiscalChequeBeforePaymentOrder” cannot be called using operation service of notification event handler, use default operation service.");
			}
			var orderSource = GetOrderSource(order);
			using (var pin = PreventDisposing()) {
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PrintFiscalChequeBeforePaymentOrder operation", plugin.Name);
				// The fiscal cheque is requested through the overload with the resolved user and
				// order source; this method returns nothing to the caller.
				PrintFiscalChequeBeforePaymentOrder(user, orderSource, doLocal, chequeAdditionalInfo);

				Log.Trace("End method PrintFiscalChequeBeforePaymentOrder");
			}
		}

		/// <summary>
		/// This is the only payment-side method here that returns an order. The server-side result
		/// of the overload is converted back into an API IOrder by a fresh Projector.
		/// </summary>
		IOrder IOperationServiceInternal.StornoOrder(IOrder order, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo) {
            Log.Trace($"Start method StornoOrder with argument(s) order={order} chequeAdditionalInfo={chequeAdditionalInfo} ");
            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }
            if (!plugin.AllowedOperations.HasFlag(Operation.OutgoingApi)) {
                throw new LicenseRestrictionException("Method “StornoOrder” isn't licensed.");
            }
            if (extensionPoint != default(ExtensionPoints)) {
                throw new InvalidOperationException($"Method “StornoOrder” cannot be called using operation service of notification event handler, use default operation service.");
            }
            var orderSource = GetOrderSource(order);
            using (var pin = PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StornoOrder operation", plugin.Name);
                // The projection runs inside the pinned block, so the returned object is fully
                // built before the pin is released.
                var result = new Projector().CreateFrom(StornoOrder(user, orderSource, chequeAdditionalInfo));

                Log.Trace($"End method StornoOrder with {result}");
                return result;
            }
        }

        /// <summary>
        /// This method needs credentials and the default context but no license flag, unlike
        /// PayOrder and StornoOrder.
        /// </summary>
        IReadOnlyList<IOrder> IOperationServiceInternal.SplitOrderBetweenCashRegisters(IOrder order, ICredentials credentials) {
            Log.Trace($"Start method SplitOrderBetweenCashRegisters with argument(s) order={order} ");
            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }
            if (extensionPoint != default(ExtensionPoints)) {
                throw new InvalidOperationException($"Method “SplitOrderBetweenCashRegisters” cannot be called using operation service of notification event handler, use default operation service.");
            }
            var orderSource = GetOrderSource(order);
            using (var pin = PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SplitOrderBetweenCashRegisters operation", plugin.Name);
                // One Projector is shared by every element of the result instead of one per order.
                var projector = new Projector();
                // ToList materializes the projection while the pin is still held. Without it, the
                // Select would run lazily after the using block had exited, when the caller
                // enumerates the result.
                var result = SplitOrderBetweenCashRegisters(user, orderSource).Select(e => projector.CreateFrom(e)).ToList();

                // Count() on the materialized List reads the stored count instead of enumerating
                // the orders again.
                Log.Trace($"End method SplitOrderBetweenCashRegisters with {result.Count()} items");
                return result;
            }
        }

        /// <summary>
        /// No credentials are taken and no user is resolved, so the overload decides from the order
        /// source alone. Only the null order and a non-default context are rejected.
        /// </summary>
        CheckSplitResultDto IOperationServiceInternal.NeedToSplitOrderBeforePayment(IOrder order) {
            Log.Trace($"Start method NeedToSplitOrderBeforePayment with argument(s) order={order} ");
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }
            if (extensionPoint != default(ExtensionPoints)) {
                throw new InvalidOperationException($"Method “NeedToSplitOrderBeforePayment” cannot be called using operation service of notification event handler, use default operation service.");
            }
            var orderSource = GetOrderSource(order);
            using (var pin = PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling NeedToSplitOrderBeforePayment operation", plugin.Name);
                // The DTO from the overload is returned as is, without a Projector.
                var result = NeedToSplitOrderBeforePayment(orderSource);

                Log.Trace($"End method NeedToSplitOrderBeforePayment with {result}");
                return result;
            }
        }

        /// <summary>
        /// There are no arguments and no license or context checks; any handler context can list
        /// these payment types.
        /// </summary>
        IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypesToPayOutOnUser() {
            Log.Trace($"Start method GetPaymentTypesToPayOutOnUser");
            using (var pin = PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetPaymentTypesToPayOutOnUser operation", plugin.Name);
                var projector = new Projector();
                // Each server-side payment type is projected into the API IPaymentType alias
                // declared in the using directives. ToList keeps the projection inside the pinned
                // block.
                var result = GetPaymentTypesToPayOutOnUser().Select(e => projector.CreateFrom(e)).ToList();

                Log.Trace($"End method GetPaymentTypesToPayOutOnUser with {result.Count()} items");
                return result;
            }
        }

        /// <summary>
        /// Only credentials and order are required; there is no license or context gate, so any
        /// handler may ask whether the resolved user can edit the order.
        /// </summary>
        bool IOperationServiceInternal.CheckCanEditOrder(IOrder order, ICredentials credentials) {
            Log.Trace($"Start method CheckCanEditOrder with argument(s) order={order} ");
            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }
            var orderSource = GetOrderSource(order);
            using (var pin = PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CheckCanEditOrder operation", plugin.Name);
                // The boolean comes straight from the overload for the resolved user and order
                // source.
                var result = CheckCanEditOrder(user, orderSource);

                Log.Trace($"End method CheckCanEditOrder with {result}");
                return result;
            }
        }

        /// <summary>
        /// Because the argument is a Dictionary keyed by ProductAndSize, each product-size pair
        /// carries exactly one amount. Adding the same pair twice replaces the amount or throws,
        /// depending on how the caller filled it. Only credentials are null-checked before the
        /// dictionary is forwarded.
        /// </summary>
        ProductsSellingRestrictions IOperationServiceInternal.CheckStopListProductsSellingRestrictions(Dictionary<ProductAndSize, decimal> productsAndAmount, ICredentials credentials) {
            Log.Trace($"Start method CheckStopListProductsSellingRestrictions with argument(s) productsAndAmount={productsAndAmount} ");
            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }
            using (var pin = PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CheckStopListProductsSellingRestrictions operation", plugin.Name);
                // The restrictions are computed for the resolved user, so the same dictionary may
                // give different results for different credentials.
                var result = CheckStopListProductsSellingRestrictions(user, productsAndAmount);

                Log.Trace($"End method CheckStopListProductsSellingRestrictions with {result}");
                return result;
            }
        }

        /// <summary>
        /// Payment systems are gated by the ExternalPayment flag, not OutgoingApi. A plugin
        /// licensed only for OutgoingApi therefore cannot register one. No extension-point check
        /// applies.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterPaymentSystem(RemotablePaymentProcessor paymentProcessor, bool canProcessPaymentReturnWithoutOrder, FiscalPaymentTypeGroup fiscalPaymentTypeGroup) {
            Log.Trace($"Start method RegisterPaymentSystem with argument(s) paymentProcessor={paymentProcessor} canProcessPaymentReturnWithoutOrder={canProcessPaymentReturnWithoutOrder} fiscalPaymentTypeGroup={fiscalPaymentTypeGroup} ");
            if (paymentProcessor == null) {
                throw new ArgumentNullException(nameof(paymentProcessor));
            }
            if (!plugin.AllowedOperations.HasFlag(Operation.ExternalPayment)) {
                throw new LicenseRestrictionException("Method “RegisterPaymentSystem” isn't licensed.");
            }
            using (var pin = PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling RegisterPaymentSystem operation", plugin.Name);
				// The two boolean and enum arguments are forwarded unchanged with the processor;
				// only the processor itself is null-checked.
				var resource = RegisterPaymentSystem(paymentProcessor, canProcessPaymentReturnWithoutOrder, fiscalPaymentTypeGroup);
                // The resource is recorded on the plugin as well as returned, so it stays
                // reachable from the plugin independently of the handle given to the caller.
                plugin.AddResource(resource);
                // The caller receives an IDisposable that wraps the resource, not the resource
                // itself.
                var result = new RemotableDisposable(resource);

                Log.Trace($"End method RegisterPaymentSystem with {result}");
                return result;
            }
        }

        /// <summary>
        /// This method has the same register pattern as RegisterPaymentSystem but no license check,
        /// so any plugin may register a cash register factory.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterCashRegisterFactory(RemotableCashRegisterFactory cashRegisterFactory) {
            Log.Trace($"Start method RegisterCashRegisterFactory with argument(s) cashRegisterFactory={cashRegisterFactory} ");
            if (cashRegisterFactory == null) {
                throw new ArgumentNullException(nameof(cashRegisterFactory));
            }
            using (var pin = PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling RegisterCashRegisterFactory operation", plugin.Name);
				// The factory resource is added to the plugin before the wrapper is built,
				// matching the order used by every registration method here.
				var resource = RegisterCashRegisterFactory(cashRegisterFactory);
                plugin.AddResource(resource);
                var result = new RemotableDisposable(resource);

                Log.Trace($"End method RegisterCashRegisterFactory with {result}");
                return result;
            }
        }

        /// <summary>
        /// This method has no license or context gate; only a null factory is rejected.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterScaleFactory(RemotableScaleFactory scaleFactory) {
            Log.Trace($"Start method RegisterScaleFactory with argument(s) scaleFactory={scaleFactory} ");
            if (scaleFactory == null) {
                throw new ArgumentNullException(nameof(scaleFactory));
            }
            using (var pin = PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling RegisterScaleFactory operation", plugin.Name);
				// The result follows the same resource, AddResource, RemotableDisposable sequence
				// as the other registrations, so the plugin holds the scale factory resource too.
				var resource = RegisterScaleFactory(scaleFactory);
                plugin.AddResource(resource);
                var result = new RemotableDisposable(resource);

                Log.Trace($"End method RegisterScaleFactory with {result}");
                return result;
            }
        }

        /// <summary>
        /// Registration of a cheque task processor is gated only by the null check on the
        /// processor.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterChequeTaskProcessor(RemotableChequeTaskProcessor chequeTaskProcessor) {
            Log.Trace($"Start method RegisterChequeTaskProcessor with argument(s) chequeTaskProcessor={chequeTaskProcessor} ");
            if (chequeTaskProcessor == null) {
                throw new ArgumentNullException(nameof(chequeTaskProcessor));
            }
            using (var pin = PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling RegisterChequeTaskProcessor operation", plugin.Name);
				// The returned handle wraps this resource, and plugin.AddResource keeps a second
				// reference to it.
				var resource = RegisterChequeTaskProcessor(chequeTaskProcessor);
                plugin.AddResource(resource);
                var result = new RemotableDisposable(resource);

                Log.Trace($"End method RegisterChequeTaskProcessor with {result}");
                return result;
            }
        }

        /// <summary>
        /// providerId is only null-checked, so an empty string passes. The callback returns an
        /// array of (serviceId, serviceName) pairs on each call.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalCourierServicesProvider(string providerId, RemotableFunc<(Guid serviceId, string serviceName)[]> getServicesCallback) {
            Log.Trace($"Start method RegisterExternalCourierServicesProvider with argument(s) providerId={providerId} getServicesCallback={getServicesCallback} ");
            if (providerId == null) {
                throw new ArgumentNullException(nameof(providerId));
            }
            if (getServicesCallback == null) {
                throw new ArgumentNullException(nameof(getServicesCallback));
            }
            using (var pin = PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCourierServicesProvider operation", plugin.Name);
				// Both the provider id and the callback are handed to the overload unchanged, and
				// the callback is not invoked here.
				var resource = RegisterExternalCourierServicesProvider(providerId, getServicesCallback);
                plugin.AddResource(resource);
                var result = new RemotableDisposable(resource);

                Log.Trace($"End method RegisterExternalCourierServicesProvider with {result}");
                return result;
            }
        }

        /// <summary>
        /// The callback maps a search string to an array of address tuples. Each tuple carries
        /// region, city, settlement and street ids, decimal longitude and latitude, text fields for
        /// the house parts and an optional floorsCount.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalAddressSearchProvider(RemotableFunc<string, (string regionId, string cityId, string settlementId, string streetId, decimal longitude, decimal latitude, string house, string building, string housing, string apartment, string entrance, string floor, string doorphoneCode, int? floorsCount)[]> getAddressesCallback) {
            Log.Trace($"Start method RegisterExternalAddressSearchProvider with argument(s) getAddressesCallback={getAddressesCallback} ");
            if (getAddressesCallback == null) {
                throw new ArgumentNullException(nameof(getAddressesCallback));
            }
            using (var pin = PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling RegisterExternalAddressSearchProvider operation", plugin.Name);
				// Only the callback is checked; this method does not call it, so the shape of its
				// tuples is left to the overload and the plugin.
				var resource = RegisterExternalAddressSearchProvider(getAddressesCallback);
                plugin.AddResource(resource);
                // The wrapper is what the plugin receives, while the plugin's own resource list
                // keeps the unwrapped resource from the overload.
                var result = new RemotableDisposable(resource);

                Log.Trace($"End method RegisterExternalAddressSearchProvider with {result}");
                return result;
            }
        }
    }
}
