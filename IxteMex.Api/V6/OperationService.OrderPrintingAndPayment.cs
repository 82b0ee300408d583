/*
 * Exposes order, street, client, printing, cooking, billing and payment operations to a plugin
 * through explicit V6 IOperationService members, each handing off to a same-named private
 * implementation. Each member checks its required arguments for null first. Many then check the
 * extensionPoint field, where None means the default service and any other value means an event
 * handler's service, and the payment members also check license bits in plugin.AllowedOperations.
 * Plugin-supplied objects are turned into internal sources through the Get...Source helpers before
 * the PreventDisposing() scope is entered, while GetUser and the private call run inside it. List
 * results pass through a new Data.Projector per call, and the registration members give each
 * handle to the plugin's resources and return it wrapped in RemotableDisposable.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Assortment;
using IxteMexApiV6::IxteMex.Api.Data.Brd;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.Payments;
using IxteMexApiV6::IxteMex.Api.Data.Print;
using IxteMexApiV6::IxteMex.Api.Data.Search;
using IxteMexApiV6::IxteMex.Api.Data.Security;
using IxteMexApiV6::IxteMex.Api.Editors;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV6::IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Licensing;
using IxteMexApiV6::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV6::IxteMex.Api.Data.View;
using IxteMex.Api.Devices;
using IxteMexApiV6::IxteMex.Api.Devices;
using IxteMex.Api.Devices.ChequeTaskProcessor;
using IxteMexApiV6::IxteMex.Api.Devices.ChequeTaskProcessor;

namespace IxteMex.Api.V6
{
    using IOperationService = IxteMexApiV6::IxteMex.Api.V6.IOperationService; // not V10's IxteMex.Api.IOperationService
    using LicenseRestrictionException = IxteMexApiV6::IxteMex.Api.Exceptions.LicenseRestrictionException;
	internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
	{
		/// <summary>
		/// Returns every street that Services.Streets.GetAllNotDeleted yields, projected to API
		/// objects; if there are none, the result is an empty list, not null.
		/// </summary>
		IReadOnlyList<IStreet> IOperationService.GetActiveStreets()
		{
			using (PreventDisposing())
			{
				// ToList runs the Select while the PreventDisposing scope is still open. LINQ
				// defers a projection until enumeration, so returning the bare query would run it
				// only after the scope had ended.
				var projector = new Data.Projector();
				return Services.Streets.GetAllNotDeleted()
				                       .Select(e => projector.CreateFrom(e))
				                       .ToList();
			}
		}

		/// <summary>
		/// Only query is required. A null cities list makes citiesSource null, while an empty list
		/// stays an empty list, and either is passed to the private SearchStreets unchanged.
		/// </summary>
		IReadOnlyList<IStreet> IOperationService.SearchStreets(string query, SearchType searchType, StreetFields fields, IReadOnlyList<ICity> cities)
		{
			if (query == null)
			{
				throw new ArgumentNullException(nameof(query));
			}

			// Each city is resolved to its internal source before the scope opens, so if
			// GetCitySource throws for any city, the call fails before the search starts.
			var citiesSource = cities?.Select(o => GetCitySource(o)).ToList();

			using (PreventDisposing())
			{
				var projector = new Data.Projector();
				return SearchStreets(query, searchType, fields, citiesSource)
					.Select(e => projector.CreateFrom(e))
					.ToList();
			}
		}

		/// <summary>
		/// Works like SearchStreets but has no filter list, and it logs the calling plugin's name
		/// before searching.
		/// </summary>
		IReadOnlyList<IClient> IOperationService.SearchClients(string query, SearchType searchType, ClientFields fields)
		{
			if (query == null)
			{
				throw new ArgumentNullException(nameof(query));
			}
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling SearchClients operation", plugin.Name);
				var projector = new Data.Projector();
				return SearchCustomers(query, searchType, fields)
					.Select(e => projector.CreateFrom(e))
					.ToList();
			}
		}

		/// <summary>
		/// Resolves the plugin's scale to its internal source outside the scope, then projects each
		/// size the private GetProductScaleSizes returns for it.
		/// </summary>
		IReadOnlyList<IProductSize> IOperationService.GetProductScaleSizes(IProductScale productScale)
		{
			if (productScale == null)
			{
				throw new ArgumentNullException(nameof(productScale));
			}

			var productScaleSource = GetProductScaleSource(productScale);

			using (PreventDisposing())
			{
				var projector = new Data.Projector();
				return GetProductScaleSizes(productScaleSource)
					.Select(e => projector.CreateFrom(e))
					.ToList();
			}
		}

		/// <summary>
		/// The given delivery order is resolved first, and the related orders found for that source
		/// are projected into a new list.
		/// </summary>
		IReadOnlyList<IDeliveryOrder> IOperationService.GetRelatedDeliveryOrders(IDeliveryOrder delivery)
		{
			if (delivery == null)
			{
				throw new ArgumentNullException(nameof(delivery));
			}

			var deliverySource = GetDeliveryOrderSource(delivery);

			using (PreventDisposing())
			{
				var projector = new Data.Projector();
				return GetRelatedDeliveryOrders(deliverySource)
					.Select(e => projector.CreateFrom(e))
					.ToList();
			}
		}

		/// <summary>
		/// Takes no arguments and has no extension-point check, so any operation service can call
		/// it.
		/// </summary>
		IReadOnlyList<IRestaurantSection> IOperationService.GetRestaurantSections()
		{
			using (PreventDisposing())
			{
				var projector = new Data.Projector();
				return GetCurrentGroupSections()
					.Select(e => projector.CreateFrom(e))
					.ToList();
			}
		}

		/// <summary>
		/// Both credentials and editSession must be non-null. The user is looked up only after
		/// those checks pass, and the private SubmitChanges result is returned as is, without
		/// projection.
		/// </summary>
		ISubmittedEntities IOperationService.SubmitChanges(ICredentials credentials, IEditSession editSession)
		{
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			if (editSession == null)
			{
				throw new ArgumentNullException(nameof(editSession));
			}

			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				return SubmitChanges(user, editSession);
			}
		}

		/// <summary>
		/// Allowed from the default service, where extensionPoint is None, or from a handler whose
		/// value shares a bit with the five listed points. For example, AddedPaymentItem masks to
		/// AddedPaymentItem, which is not None, so it passes; a value sharing no bit with them
		/// masks to None and throws.
		/// </summary>
		IEditSession IOperationService.CreateEditSession()
		{
			if (extensionPoint != ExtensionPoints.None
			    && (extensionPoint
			        & (ExtensionPoints.NavigatingToPaymentScreen
			           | ExtensionPoints.AddedPaymentItem
			           | ExtensionPoints.EditPreliminaryPaymentItem
			           | ExtensionPoints.ServiceChequePrinted
			           | ExtensionPoints.BeforeDoCheque)) == ExtensionPoints.None)
			{
				throw new InvalidOperationException(string.Format("Method “{0}” cannot be called using operation service of {1} event handler.", nameof(IOperationService.CreateEditSession), extensionPoint));
			}

			using (PreventDisposing())
			{
				return CreateEditSession();
			}
		}

		/// <summary>
		/// Passes a null timeout, which is the same path the three-argument overload takes when it
		/// is given null.
		/// </summary>
		void IOperationService.AddErrorMessage(string message, string sender)
		{
			if (message == null)
			{
				throw new ArgumentNullException(nameof(message));
			}
			if (sender == null)
			{
				throw new ArgumentNullException(nameof(sender));
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddErrorMessage operation", plugin.Name);
				AddErrorMessageImpl(message, sender, null);
			}
		}

		/// <summary>
		/// timeout is passed through as given; null is accepted, and there is no range check here.
		/// </summary>
		void IOperationService.AddErrorMessage(string message, string sender, TimeSpan? timeout)
		{
			if (message == null)
			{
				throw new ArgumentNullException(nameof(message));
			}
			if (sender == null)
			{
				throw new ArgumentNullException(nameof(sender));
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddErrorMessage operation", plugin.Name);
				AddErrorMessageImpl(message, sender, timeout);
			}
		}

		/// <summary>
		/// Warning counterpart of AddErrorMessage, passing a null timeout.
		/// </summary>
		void IOperationService.AddWarningMessage(string message, string sender)
		{
			if (message == null)
			{
				throw new ArgumentNullException(nameof(message));
			}
			if (sender == null)
			{
				throw new ArgumentNullException(nameof(sender));
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddWarningMessage operation", plugin.Name);
				AddWarningMessageImpl(message, sender, null);
			}
		}

		/// <summary>
		/// Same checks as the two-argument form; timeout goes through unchanged.
		/// </summary>
		void IOperationService.AddWarningMessage(string message, string sender, TimeSpan? timeout)
		{
			if (message == null)
			{
				throw new ArgumentNullException(nameof(message));
			}
			if (sender == null)
			{
				throw new ArgumentNullException(nameof(sender));
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddWarningMessage operation", plugin.Name);
				AddWarningMessageImpl(message, sender, timeout);
			}
		}

		/// <summary>
		/// Notification counterpart of the message methods above, passing a null timeout.
		/// </summary>
		void IOperationService.AddNotificationMessage(string message, string sender)
		{
			if (message == null)
			{
				throw new ArgumentNullException(nameof(message));
			}
			if (sender == null)
			{
				throw new ArgumentNullException(nameof(sender));
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddNotificationMessage operation", plugin.Name);
				AddNotificationMessageImpl(message, sender, null);
			}
		}

		/// <summary>
		/// Same checks as the two-argument form, with the caller's timeout passed through.
		/// </summary>
		void IOperationService.AddNotificationMessage(string message, string sender, TimeSpan? timeout)
		{
			if (message == null)
			{
				throw new ArgumentNullException(nameof(message));
			}
			if (sender == null)
			{
				throw new ArgumentNullException(nameof(sender));
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddNotificationMessage operation", plugin.Name);
				AddNotificationMessageImpl(message, sender, timeout);
			}
		}

		/// <summary>
		/// Printing is refused from any event handler's service: a non-None extensionPoint throws
		/// before the order is resolved or the user is looked up. orderItems may be empty; only
		/// null is rejected.
		/// </summary>
		void IOperationService.PrintOrderItems(ICredentials credentials, IOrder order, IReadOnlyList<IOrderCookingItem> orderItems)
		{
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			if (orderItems == null)
			{
				throw new ArgumentNullException(nameof(orderItems));
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException(string.Format("Method “{0}” cannot be called using operation service of notification event handler, use default operation service.", nameof(IOperationService.PrintOrderItems), extensionPoint));
			}

			// The order is resolved outside the scope, while the credentials are checked against a
			// user only inside it, after the log entry's scope has begun.
			var orderSource = GetOrderSource(order);

			using (PreventDisposing())
			{
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling PrintOrderItems operation", plugin.Name);
				PrintOrderItems(user, orderSource, orderItems);
			}
		}

		/// <summary>
		/// printerSelectionMode is passed to the private PrintBillCheque without any check here.
		/// </summary>
		void IOperationService.PrintBillCheque(ICredentials credentials, IOrder order, PrinterSelectionMode printerSelectionMode)
		{
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException(string.Format("Method “{0}” cannot be called using operation service of notification event handler, use default operation service.", nameof(IOperationService.PrintBillCheque), extensionPoint));
			}

			var orderSource = GetOrderSource(order);

			using (PreventDisposing())
			{
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling PrintBillCheque operation", plugin.Name);
				PrintBillCheque(user, orderSource, printerSelectionMode);
			}
		}

		/// <summary>
		/// Returns the string produced by the private BillOrder. tapeWidth reaches it as given, so
		/// zero or negative widths are not rejected at this level.
		/// </summary>
		string IOperationService.BillOrder(ICredentials credentials, IOrder order, int tapeWidth)
		{
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException($"Method “{nameof(IOperationService.BillOrder)}” cannot be called using operation service of notification event handler, use default operation service.");
			}

			var orderSource = GetOrderSource(order);

			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling BillOrder operation", plugin.Name);
				return BillOrder(user, orderSource, tapeWidth);
			}
		}

		/// <summary>
		/// Same guard order as BillOrder: null checks first, then the extension point, then order
		/// resolution, then the user lookup inside the scope.
		/// </summary>
		void IOperationService.CancelBill(ICredentials credentials, IOrder order)
		{
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException($"Method “{nameof(IOperationService.CancelBill)}” cannot be called using operation service of notification event handler, use default operation service.");
			}

			var orderSource = GetOrderSource(order);

			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CancelBill operation", plugin.Name);
				CancelBill(user, orderSource);
			}
		}

		/// <summary>
		/// course is a value argument and is not checked here; only credentials, order and the
		/// extension point are.
		/// </summary>
		void IOperationService.StartCourseCooking(ICredentials credentials, IOrder order, OrderItemCourse course)
		{
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException($"Method “{nameof(IOperationService.StartCourseCooking)}” cannot be called using operation service of notification event handler, use default operation service.");
			}

			var orderSource = GetOrderSource(order);

			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling StartCourseCooking operation", plugin.Name);
				StartCourseCooking(user, orderSource, course);
			}
		}

		/// <summary>
		/// products must be non-null but may be empty. The items are passed on as the plugin's own
		/// objects, without a source lookup.
		/// </summary>
		void IOperationService.StartProductsCooking(ICredentials credentials, IOrder order, IReadOnlyList<IOrderCookingItem> products)
		{
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			if (products == null)
			{
				throw new ArgumentNullException(nameof(products));
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException($"Method “{nameof(IOperationService.StartProductsCooking)}” cannot be called using operation service of notification event handler, use default operation service.");
			}

			var orderSource = GetOrderSource(order);

			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling StartProductsCooking operation", plugin.Name);
				StartProductsCooking(user, orderSource, products);
			}
		}

		/// <summary>
		/// Has no extension-point check, unlike the order-printing members, so handler services may
		/// call it too; the reserve is resolved before the scope.
		/// </summary>
		void IOperationService.PrintBanquet(ICredentials credentials, IReserve banquet)
		{
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			if (banquet == null)
			{
				throw new ArgumentNullException(nameof(banquet));
			}

			var banquetSource = GetReserveSource(banquet);

			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PrintBanquet operation", plugin.Name);

				PrintBanquet(user, banquetSource);
			}
		}

		/// <summary>
		/// Uses the same reserve resolution and guards as PrintBanquet, with no extension-point
		/// restriction.
		/// </summary>
		void IOperationService.PrintTableReservedCheque(ICredentials credentials, IReserve reserve)
		{
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			if (reserve == null)
			{
				throw new ArgumentNullException(nameof(reserve));
			}

			var reserveSource = GetReserveSource(reserve);

			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PrintTableReservedCheque operation", plugin.Name);

				PrintTableReservedCheque(user, reserveSource);
			}
		}

		/// <summary>
		/// Runs the null checks, then the license check, then the extension-point check. Both order
		/// and payment type are resolved before the scope, and sum is not validated, so zero or
		/// negative amounts reach the private method unchanged.
		/// </summary>
		void IOperationService.PayOrderAndPayOutOnUser(ICredentials credentials, IOrder order, IPaymentType paymentType, decimal sum)
		{
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			if (paymentType == null)
			{
				throw new ArgumentNullException(nameof(paymentType));
			}
			// If AllowedOperations contains the PaymentExecuting bit, the AND leaves that bit and
			// the check passes; otherwise it is 0 and throws. Because this comes before the
			// extension-point test, an unlicensed plugin gets the license error even from a
			// handler.
			if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0)
			{
				throw new LicenseRestrictionException("Method “PayOrderAndPayOutOnUser” isn't licensed.");
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException($"Method “{nameof(IOperationService.PayOrderAndPayOutOnUser)}” cannot be called using operation service of notification event handler, use default operation service.");
			}

			var orderSource = GetOrderSource(order);
			var paymentTypeSource = GetPaymentTypeSource(paymentType);

			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PayOrderAndPayOutOnUser operation", plugin.Name);
				PayOrderAndPayOutOnUser(user, orderSource, paymentTypeSource, sum);
			}
		}

		/// <summary>
		/// Has the same license and extension-point guards as PayOrderAndPayOutOnUser, but no
		/// payment type or sum.
		/// </summary>
		void IOperationService.PayOrder(ICredentials credentials, IOrder order)
		{
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0)
			{
				throw new LicenseRestrictionException("Method “PayOrder” isn't licensed.");
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException($"Method “{nameof(IOperationService.PayOrder)}” cannot be called using operation service of notification event handler, use default operation service.");
			}

			var orderSource = GetOrderSource(order);

			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PayOrder operation", plugin.Name);
				PayOrder(user, orderSource);
			}
		}

		/// <summary>
		/// Returns the orders produced by the split, each projected to an API object inside the
		/// scope.
		/// </summary>
		IReadOnlyList<IOrder> IOperationService.SplitOrderBetweenCashRegisters(ICredentials credentials, IOrder order)
		{
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException($"Method “{nameof(IOperationService.SplitOrderBetweenCashRegisters)}” cannot be called using operation service of notification event handler, use default operation service.");
			}

			var orderSource = GetOrderSource(order);

			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling SplitOrderBetweenCashRegisters operation", plugin.Name);

				var projector = new Data.Projector();
				return SplitOrderBetweenCashRegisters(user, orderSource)
					.Select(e => projector.CreateFrom(e))
					.ToList();
			}
		}

		/// <summary>
		/// Needs no credentials, and the DTO from the private NeedToSplitOrderBeforePayment is
		/// returned without projection.
		/// </summary>
		CheckSplitResultDto IOperationService.NeedToSplitOrderBeforePayment(IOrder order)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException($"Method “{nameof(IOperationService.NeedToSplitOrderBeforePayment)}” cannot be called using operation service of notification event handler, use default operation service.");
			}

			var orderSource = GetOrderSource(order);

			using (PreventDisposing())
			{
				return NeedToSplitOrderBeforePayment(orderSource);
			}
		}

		/// <summary>
		/// Takes no arguments and has no extension-point check; each payment type returned is
		/// projected.
		/// </summary>
		IReadOnlyList<IPaymentType> IOperationService.GetPaymentTypesToPayOutOnUser()
		{
			using (PreventDisposing())
			{
				var projector = new Data.Projector();
				return GetPaymentTypesToPayOutOnUser()
					.Select(e => projector.CreateFrom(e))
					.ToList();
			}
		}

		/// <summary>
		/// Has no extension-point check. GetUser is called inline inside the scope, after the order
		/// is already resolved.
		/// </summary>
		bool IOperationService.CheckCanEditOrder(ICredentials credentials, IOrder order)
		{
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				return CheckCanEditOrder(GetUser(credentials), orderSource);
			}
		}

		/// <summary>
		/// Only credentials are checked. productsAndAmount, including a null dictionary, is passed
		/// on without its IProduct keys being resolved to sources here.
		/// </summary>
		ProductsSellingRestrictions IOperationService.CheckProductsSellingRestrictions(ICredentials credentials, Dictionary<IProduct, decimal> productsAndAmount)
		{
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}

			using (PreventDisposing())
			{
                var user = GetUser(credentials);

                return CheckProductsSellingRestrictions(user, productsAndAmount);
			}
		}

        /// <summary>
        /// Requires the PaymentProcessing license bit, which is separate from the PaymentExecuting
        /// bit the pay methods test; there is no extension-point check.
        /// </summary>
        IDisposable IOperationService.RegisterPaymentSystem(IExternalPaymentProcessor paymentProcessor, bool canProcessPaymentReturnWithoutOrder)
        {
            if (paymentProcessor == null)
            {
                throw new ArgumentNullException(nameof(paymentProcessor));
            }
            if ((plugin.AllowedOperations & LicensableOperations.PaymentProcessing) == 0)
            {
                throw new LicenseRestrictionException("Method “RegisterPaymentSystem” isn't licensed.");
            }

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterPaymentSystem operation", plugin.Name);

                var sysDisposable = RegisterPaymentSystem(
                    paymentProcessor, canProcessPaymentReturnWithoutOrder);
                // The registration handle goes to plugin.AddResource, and the caller receives a
                // RemotableDisposable wrapping that same handle rather than the handle itself.
                plugin.AddResource(sysDisposable);
                return new RemotableDisposable(sysDisposable);
			}
		}

        /// <summary>
        /// Has no license check, unlike RegisterPaymentSystem; the handle is recorded and wrapped
        /// the same way.
        /// </summary>
        IDisposable IOperationService.RegisterCashRegisterFactory(ICashRegisterFactory cashRegisterFactory)
        {
            if (cashRegisterFactory == null)
            {
                throw new ArgumentNullException(nameof(cashRegisterFactory));
            }

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterCashRegisterFactory operation", plugin.Name);

                var sysDisposable = RegisterCashRegisterFactory(cashRegisterFactory);
                plugin.AddResource(sysDisposable);
                return new RemotableDisposable(sysDisposable);
			}
		}

        /// <summary>
        /// Follows the same pattern for scales: a null check, no license or extension-point check,
        /// then the handle is added to the plugin's resources and wrapped.
        /// </summary>
        IDisposable IOperationService.RegisterScaleFactory(IScaleFactory scaleFactory)
        {
            if (scaleFactory == null)
            {
                throw new ArgumentNullException(nameof(scaleFactory));
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterScaleFactory operation", plugin.Name);

                var sysDisposable = RegisterScaleFactory(scaleFactory);
                plugin.AddResource(sysDisposable);
                return new RemotableDisposable(sysDisposable);
            }
        }

        /// <summary>
        /// Cheque task processors are registered in the same way, with the handle kept in plugin
        /// resources and returned wrapped in RemotableDisposable.
        /// </summary>
        IDisposable IOperationService.RegisterChequeTaskProcessor(IChequeTaskProcessor chequeTaskProcessor)
        {
            if (chequeTaskProcessor == null)
            {
                throw new ArgumentNullException(nameof(chequeTaskProcessor));
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterChequeTaskProcessor operation", plugin.Name);

                var sysDisposable = RegisterChequeTaskProcessor(chequeTaskProcessor);
                plugin.AddResource(sysDisposable);
                return new RemotableDisposable(sysDisposable);
            }
        }
    }
}
