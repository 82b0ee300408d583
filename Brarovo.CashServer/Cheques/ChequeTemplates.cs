/*
 * Builds printable cheque and sticker markup for the cash server: guest and delivery bills,
 * delivery and cooking stickers, kitchen service, serve and delete cheques, cash register receipts
 * and additions, reserve and banquet slips, price tickets and card cheques. Each public entry
 * point checks its arguments, creates a ChequeCommonData, builds a Razor model through a
 * ChequeModels factory and renders it through GetMarkup or GetDocument. A configured custom
 * template is used when set, and the built-in template on engine version 1 otherwise. Cheques that
 * yield several documents pair each rendered model by position with per-cheque data that supplies
 * the cooking place. Every render first passes its model to the preview dump.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using log4net;
using Brarovo.CashServer.Cheques.Adapters;
using Brarovo.CashServer.Cheques.Razor;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PastOrders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Barcodes;
using IxteMex.PrintTemplates.Cheques.Razor;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using CurrencyInfo = Brarovo.CashServer.Services.Data.CurrencyInfo;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using ChequeTask = Brarovo.Data.ChequeTask;
using Ffd11CorrectionTask = Brarovo.CashServer.Services.Data.AgentTasks.Ffd11CorrectionTask;
using IKitchenOrder = Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder;
using IKitchenOrderItem = Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderItem;
using IKitchenOrderModifierItem = Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderModifierItem;
using IReserve = Brarovo.CashServer.Services.Data.IReserve;
using IPayInOutEvent = Brarovo.CashServer.Services.Data.IPayInOutEvent;
using IKitchenOrderProductItem = Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderProductItem;
using Product = Brarovo.CashServer.Cheques.Adapters.Product;
using ChequeModels = Brarovo.CashServer.Cheques.Razor.ChequeModels;

namespace Brarovo.CashServer.Cheques
{
    /// <summary>
    /// Keeps no per-call state of its own; the only static members holding anything are the logger
    /// and the accessor that resolves the service factory, and cheque settings are looked up on
    /// each call rather than cached here.
    /// </summary>
    public static class ChequeTemplates
    {
		/// <summary>
		/// Renders a price ticket for one product and returns the root element. barcodeInfo is
		/// optional and is handed to the model factory unchanged, so a null tuple reaches the model
		/// as null. An amount of zero or below throws before any template is looked up.
		/// </summary>
		public static XElement GetPriceTicketMarkup(IProduct product, decimal amount, (IBarcode barcode, bool outsideAllowed)? barcodeInfo)
		{
			if(product == null)
				throw new ArgumentNullException(nameof(product));
			if(amount <= 0)
				throw new ArgumentOutOfRangeException(nameof(amount), amount, "amount must be positive value");

			// Built without a user, unlike the bill cheque, which passes the current user into its
			// common data.
			var chequeCommonData = new ChequeCommonData();
			var templates = GetCustomTemplatesFor(RazorChequeType.PriceTicket);
			// The model is created inside the lambda, so ChequeModels.PriceTicket.Create runs
			// within GetMarkup right before rendering and after the template choice is made.
			var markup = GetMarkup(() => ChequeModels.PriceTicket.Create(chequeCommonData, product, amount, barcodeInfo),
				Templates.PriceTicket,
				templates);

			// Callers get the root element only; the XDocument that wraps it is dropped here.
			return markup.Root;
		}

		/// <summary>
		/// Returns a deferred factory instead of a PrintItem: the custom templates and the Razor
		/// model are fixed now, while rendering happens each time the factory is invoked. Invoking
		/// it twice renders twice, but the Lazy extensions are computed at most once, so the card
		/// and notification hooks still run a single time per factory.
		/// </summary>
		public static Func<PrintItem> GetBillChequePrintItemFactory(IBaseOrder order, IUser currentUser, ICashRegisterRuntimeInfo mainCashRegister,
            IReadOnlyCollection<ICookingOrderItem> additionalServiceChequeItems = null)
        {
            // Only the order is required; currentUser, mainCashRegister and
            // additionalServiceChequeItems go through unchecked, and the last one defaults to
            // null.
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            // Unlike most cheques in this class, the common data carries the user passed in by the
            // caller.
            var chequeCommonData = new ChequeCommonData(currentUser);
			// Lazy so the card and notification hooks run only when the bill is actually rendered,
			// not when the factory is created. Order: the card extension goes first, the mobile
			// card extension last, the notification extensions between them.
			var extensions = new Lazy<IReadOnlyCollection<ChequeExtensions>>(() =>
			{
				// The card service is asked only when it reports availability, and it may still
				// return null; a null result is simply not added below.
				var braratroCardExtension = Services.BraratroCard51.IsAvailable ? Services.BraratroCard51.OnBillChequePrinted(order) : null;
				// The mobile card hook is gated by IsEnabled rather than IsAvailable, and a null
				// result is skipped just like the card one.
				var braratroCard5MobileExtension = Services.BraratroCard51Mobile.IsEnabled ? Services.BraratroCard51Mobile.OnBillChequePrinted(order) : null;
				// ToList copies the notification results into a mutable list so the card results
				// can be inserted around them without touching the source sequence.
				var extension = Services.ApiExtensions.Notifications.OnBillChequePrinting(order.Id).ToList();
				// Index 0 places the card extension ahead of every notification extension.
				if(braratroCardExtension != null)
					extension.Insert(0, braratroCardExtension);
				// Inserting at Count appends, so the mobile card extension ends up after the
				// notification extensions.
				if(braratroCard5MobileExtension != null)
					extension.Insert(extension.Count, braratroCard5MobileExtension);
                // The list is wrapped as read-only before it is stored in the Lazy, so later
                // readers cannot reorder the extensions.
                return extension.AsReadOnly();
			});

            // The template text is taken now and captured in the struct, so a settings change made
            // between creating and invoking the factory does not affect this bill.
            var customTemplates = GetCustomTemplatesFor(RazorChequeType.BillCheque);
		    // The model receives the Lazy wrapper itself, not its value; whatever reads the
		    // extensions inside the model or template is what would otherwise trigger the hooks.
		    var razorBill = ChequeModels.BillCheque.Create(chequeCommonData, order, extensions, additionalServiceChequeItems, mainCashRegister);

            // The returned factory renders only when invoked, so extensions stay unevaluated until
            // then; the model is built now from the lazy wrapper.
            return () => GetBillChequePrintItem(customTemplates, razorBill, extensions, order.RestaurantSection);
        }

        /// <summary>
        /// Renders the prepared bill model into a PrintItem for the order's restaurant section; it
        /// is reached only through the factory returned above.
        /// </summary>
        private static PrintItem GetBillChequePrintItem(CustomTemplates customTemplates,
            IBillCheque razorBill, Lazy<IReadOnlyCollection<ChequeExtensions>> extensions, IRestaurantSection section)
        {
            // Forces the extension providers to run before rendering even if the template never
            // reads them, so the bill-printed notifications always fire once per printed bill.
            extensions.EnsureValueCreated();

		    // The model already exists, so the lambda only returns it; GetMarkup then picks the
		    // custom or the built-in template and saves preview data before rendering.
		    return new PrintItem(
			    GetMarkup(() => razorBill, Templates.BillCheque, customTemplates),
			    section);
	    }

        /// <summary>
        /// Unlike the guest bill, rendering here happens when this method is called, not when the
        /// result is enumerated, because the PrintItem is built before it is passed to
        /// Enumerable.Repeat.
        /// </summary>
        public static IEnumerable<PrintItem> GetDeliveryBillChequePrintItem(IDeliveryOrder order)
        {
            if(order == null)
                throw new ArgumentNullException("order");

            // No user is supplied for the delivery bill's common data.
            var chequeCommonData = new ChequeCommonData();
            // Same deferred extension pattern as the guest bill, but with no mobile card hook;
            // only the card service and the notification extensions contribute.
            var extensions = new Lazy<IReadOnlyCollection<ChequeExtensions>>(() =>
			{
                // Uses the card service's delivery-specific hook rather than the guest bill one,
                // and runs it only when the service reports availability.
                var braratroCardExtension = Services.BraratroCard51.IsAvailable ? Services.BraratroCard51.OnDeliveryBillChequePrinted(order) : null;
				var extension = Services.ApiExtensions.Notifications.OnBillChequePrinting(order.Id);

                // With no card extension the notification collection is returned as it came,
                // without being copied into a new list.
                if (braratroCardExtension == null)
		            return extension;

                // Puts the card extension ahead of the notification extensions, matching the order
                // used for the guest bill.
                var cardExtensions = extension.StartWith(braratroCardExtension).ToList();
				// ToList turns the prepended sequence into a List, which satisfies the read-only
				// collection type the Lazy expects.
				return cardExtensions;
			});
            // The delivery bill uses its own template slot, separate from the guest bill's.
            var customTemplates = GetCustomTemplatesFor(RazorChequeType.DeliveryBillCheque);

            // Repeat yields the same PrintItem instance DeliveryBillCount times, so the markup is
            // rendered once and printed that many times; a count of zero yields nothing.
            return Enumerable.Repeat(new PrintItem(
				GetMarkup(() => ChequeModels.DeliveryBillCheque.Create(chequeCommonData, order, extensions), Templates.DeliveryBillCheque, customTemplates),
				order.RestaurantSection),Services.Config.DeliverySettings.DeliveryBillCount);
        }

        /// <summary>
        /// Produces one sticker per product and one per separate modifier, each routed to that
        /// entry's own cooking place. All three arguments are required, but empty collections are
        /// allowed; with both empty, stickerData is empty and the Zip yields no print items.
        /// </summary>
        public static IEnumerable<PrintItem> GetDeliveryStickerPrintItems(IDeliveryOrder order, IReadOnlyCollection<ICookingOrderItem> productsToPrint,
		    IReadOnlyCollection<Pair<ICookingOrderItem, IChoiceBindingEntry>> separateModifiersToPrint)
	    {
		    if(order == null)
			    throw new ArgumentNullException("order");
		    if(productsToPrint == null)
			    throw new ArgumentNullException("productsToPrint");
		    if(separateModifiersToPrint == null)
			    throw new ArgumentNullException("separateModifiersToPrint");

            // Stickers are paired with this list by position in the Zip below, so products must
            // come before separate modifiers here in the same order the sticker models are
            // created; Zip stops at the shorter sequence.
            var stickerData = productsToPrint.Select(item => new DeliveryStickerData(item))
			    .Concat(separateModifiersToPrint.Select(pair => new DeliveryStickerData(pair.First, pair.Second)))
			    .ToList();
            // Looked up after stickerData is built; the sticker template slot decides which of the
            // two rendering paths below is taken.
            var customTemplates = GetCustomTemplatesFor(RazorChequeType.DeliverySticker);

            // Only a null template selects the built-in path; a non-null template, even an empty
            // one, goes through the custom renderer with the configured engine version.
            if (customTemplates.RazorTemplate != null)
            {
                // Materialised before Select so each sticker is rendered once, and again before
                // Zip so rendering (and preview saving) is not repeated on re-enumeration.
                return ChequeModels.DeliverySticker.Create(order, productsToPrint, separateModifiersToPrint, new ChequeCommonData())
                                                    .ToList()
                                                    .Select(sticker => GetDocument(sticker, Templates.DeliverySticker, customTemplates.RazorTemplate, customTemplates.EngineVersion))
                                                    .ToList()
                                                    .Zip(stickerData, (markup, chequeData) => new PrintItem(markup, chequeData.CookingPlace));
            }

		    // No custom template configured: render with the built-in template on engine version
		    // 1.
		    return ChequeModels.DeliverySticker.Create(order, productsToPrint, separateModifiersToPrint, new ChequeCommonData())
			    .ToList()
			    .Select(sticker => GetDocument(sticker, Templates.DeliverySticker, 1))
			    .ToList()
			    .Zip(stickerData, (markup, chequeData) => new PrintItem(markup, chequeData.CookingPlace));
	    }

	    /// <summary>
	    /// Same sticker flow as for delivery orders, but for any base order and with a sticker
	    /// number and count. stickerNumber and stickerCount are not range-checked here and go
	    /// straight to the model factory.
	    /// </summary>
	    public static IEnumerable<PrintItem> GetDeliveryStickerForRegularOrderPrintItems(IBaseOrder order, IReadOnlyCollection<ICookingOrderItem> productsToPrint,
		    IReadOnlyCollection<Pair<ICookingOrderItem, IChoiceBindingEntry>> separateModifiersToPrint, int stickerNumber, int stickerCount)
	    {
		    if(order == null)
			    throw new ArgumentNullException("order");
		    if(productsToPrint == null)
			    throw new ArgumentNullException("productsToPrint");
		    if(separateModifiersToPrint == null)
			    throw new ArgumentNullException("separateModifiersToPrint");

            // Same positional pairing with the sticker models as for delivery orders; the order of
            // products then modifiers must match.
            var stickerData = productsToPrint.Select(item => new DeliveryStickerData(item))
			    .Concat(separateModifiersToPrint.Select(pair => new DeliveryStickerData(pair.First, pair.Second)))
			    .ToList();
            // This sticker kind has its own template slot, distinct from the delivery sticker's.
            var customTemplates = GetCustomTemplatesFor(RazorChequeType.DeliveryStickerForRegularOrder);

            if (customTemplates.RazorTemplate != null)
            {
                // The custom branch renders each model with the configured engine version and
                // pairs it by position with stickerData to get the cooking place.
                return ChequeModels.DeliveryStickerForRegularOrder.Create(order, productsToPrint, separateModifiersToPrint, new ChequeCommonData(), stickerNumber, stickerCount)
                                                            .ToList()
                                                            .Select(sticker => GetDocument(sticker, Templates.DeliveryStickerForRegularOrder, customTemplates.RazorTemplate, customTemplates.EngineVersion))
                                                            .ToList()
                                                            .Zip(stickerData, (markup, chequeData) => new PrintItem(markup, chequeData.CookingPlace));
            }

		    // Built-in template on engine version 1; pairing with stickerData works exactly as in
		    // the custom branch.
		    return ChequeModels.DeliveryStickerForRegularOrder.Create(order, productsToPrint, separateModifiersToPrint, new ChequeCommonData(), stickerNumber, stickerCount)
			    .ToList()
			    .Select(sticker => GetDocument(sticker, Templates.DeliveryStickerForRegularOrder, 1))
			    .ToList()
			    .Zip(stickerData, (markup, chequeData) => new PrintItem(markup, chequeData.CookingPlace));
	    }

	    /// <summary>
	    /// Renders one cooking-complete sticker for an item or one of its modifiers. amount, when
	    /// given, replaces the entry's own amount only for the copy count; the model itself is
	    /// built from the order, item and modifier.
	    /// </summary>
	    public static IEnumerable<PrintItem> GetCookingCompleteStickerPrintItems(IKitchenOrder kitchenOrder, IKitchenOrderCookingItem item, IKitchenOrderModifierItem modifier, decimal? amount = null)
	    {
		    if(kitchenOrder == null)
			    throw new ArgumentNullException("kitchenOrder");
		    if(item == null)
			    throw new ArgumentNullException("item");

		    // The modifier, when given, decides the cooking place and the copy count; otherwise
		    // the item does.
		    var chequeData = new CookingCompleteStickerData(modifier ?? (IKitchenOrderItem)item);
		    // The model gets both the item and the modifier, whichever of them decides the cooking
		    // place and copy count.
		    var cookingCompleteSticker = ChequeModels.CookingCompleteSticker.Create(kitchenOrder, item, modifier, new ChequeCommonData());
	        // The template is looked up after the model is created, and the ternary below renders
	        // it once whichever branch is taken.
	        var templates = GetCustomTemplatesFor(RazorChequeType.CookingCompleteSticker);

	        // One rendered document printed GetCopiesCount times, e.g. an amount of 2.3 gives 3
	        // copies unless the dish sells by balance.
	        return Enumerable.Repeat(new PrintItem(
	                templates.RazorTemplate == null
	                    ? GetDocument(cookingCompleteSticker, Templates.CookingCompleteSticker, 1)
	                    : GetDocument(cookingCompleteSticker, Templates.CookingCompleteSticker, templates.RazorTemplate, templates.EngineVersion),
	                chequeData.CookingPlace),
	            GetCopiesCount(chequeData.Item, amount));
	    }

        /// <summary>
        /// Builds a courier route list for a caller-given section; unlike the other cheques, the
        /// section does not come from an order, so it must be supplied and non-null.
        /// </summary>
        public static PrintItem GetCourierRouteListItem(CourierRouteList routeList, IRestaurantSection section)
        {
            if (routeList == null)
                throw new ArgumentNullException(nameof(routeList));

            if (section == null)
                throw new ArgumentNullException(nameof(section));

            // A route list without deliveries is rejected before rendering.
            if (routeList.Deliveries.Count == 0)
                throw new ArgumentException("Route list must include delivery.");

            // No user is supplied for the route list's common data.
            var chequeCommonData = new ChequeCommonData();
            // The route list template is read straight from settings rather than through
            // GetCustomTemplatesFor, and its engine version is asked for separately by type.
            var chequeSettings = Brarovo.CashServer.Data.CafeSetup.Instance.ChequeTemplatesSettings;
            return new PrintItem(GetDocument(
                ChequeModels.CourierRouteList.Create(chequeCommonData, routeList),
                Templates.CourierRouteList,
                chequeSettings.RazorTemplates.CourierRouteList,
                chequeSettings.RazorTemplates.GetEngineVersion(RazorChequeType.CourierRouteList)), section);
        }

        /// <summary>
        /// Renders a VAT invoice for an order. vatInvoiceItems and vatPayments are not null-checked
        /// here and are passed to the model factory as they are.
        /// </summary>
        public static IEnumerable<PrintItem> GetVatInvoicePrintItem(
            VatInvoiceParameters vatInvoiceParameters,
            IReadOnlyCollection<AbstractVatInvoiceItem> vatInvoiceItems,
            IReadOnlyDictionary<IPaymentType, decimal> vatPayments,
            IBaseOrder order,
            ICafeSession session)
        {
            if (vatInvoiceParameters == null)
                throw new ArgumentNullException(nameof(vatInvoiceParameters));

            if (order == null)
                throw new ArgumentNullException(nameof(order));

            if (session == null)
                throw new ArgumentNullException(nameof(session));

            // The common data's current user and time serve as the fallbacks for cashier and
            // operation time just below.
            var chequeCommonData = new ChequeCommonData();
            // For an unclosed order the current user and current time stand in for the cashier and
            // close time.
            var cashier = order.CloseInfo == null ? chequeCommonData.CurrentUser : order.CloseInfo.Cashier;
            var operationTime = order.CloseInfo?.CloseTime ?? chequeCommonData.CurrentTime;
            // The first argument is false, so the invoice is never built as a report copy.
            var cashChequeData = new CashChequeData(false, cashier, operationTime, session);

            // Template and engine version are read directly from settings, as for the route list.
            var chequeSettings = Brarovo.CashServer.Data.CafeSetup.Instance.ChequeTemplatesSettings;
            // The VAT invoice is always printed in two copies of one rendered document.
            return Enumerable.Repeat(new PrintItem(
                GetDocument(ChequeModels.VatInvoice.Create(chequeCommonData, cashChequeData, order, vatInvoiceParameters, vatInvoiceItems, vatPayments),
                    Templates.VatInvoice,
                    chequeSettings.RazorTemplates.VatInvoice,
                    chequeSettings.RazorTemplates.GetEngineVersion(RazorChequeType.VatInvoice)), order.RestaurantSection), 2);
        }

        /// <summary>
        /// Renders a table reservation slip and sends it to the section of one of the reserved
        /// tables.
        /// </summary>
        public static PrintItem GetTablesReservePrintItem(IReserve reserve)
        {
            if(reserve == null)
                throw new ArgumentNullException(nameof(reserve));

            var chequeCommonData = new ChequeCommonData();
            // Rendering happens before the table is chosen, so a reserve whose tables are all
            // deleted and whose group has no default table still renders before GetSection is
            // reached.
            var templates = GetCustomTemplatesFor(RazorChequeType.TablesReserve);
            // Rendering goes through GetMarkup, so the reserve slip honours a custom template when
            // one is configured.
            var markup = GetMarkup(() => ChequeModels.TablesReserve.Create(chequeCommonData, reserve), Templates.TablesReserve, templates);
            // Uses the first reserved table not marked deleted; if every table is deleted, falls
            // back to the group's default table for the print section.
            var table = reserve.ReservedTables.FirstOrDefault(t => !t.Deleted) ?? Services.Config.Group.Current.DefaultTable;

            // GetSection maps the chosen table to the section that receives the slip.
            return new PrintItem(markup, table.GetSection());
        }

        /// <summary>
        /// Renders a preliminary cheque for a banquet reserve; a reserve not flagged IsBanquet is
        /// rejected before any model is built.
        /// </summary>
        public static PrintItem GetBanquetPreliminaryChequePrintItem(IReserve reserve)
        {
            if (reserve == null)
                throw new ArgumentNullException(nameof(reserve));

            if (!reserve.IsBanquet)
                throw new ArgumentException("reserve is not banquet", nameof(reserve));

            // No user is supplied for the banquet cheque's common data.
            var chequeCommonData = new ChequeCommonData();
            // Template and engine version are read directly from settings for this cheque type.
            var chequeSettings = Brarovo.CashServer.Data.CafeSetup.Instance.ChequeTemplatesSettings;
            // The print section comes from the section of the reserve's First table.
            return new PrintItem(GetDocument(ChequeModels.BanquetPreliminaryCheque.Create(chequeCommonData, reserve),
                Templates.BanquetPreliminaryCheque,
                chequeSettings.RazorTemplates.BanquetPreliminaryCheque,
                chequeSettings.RazorTemplates.GetEngineVersion(RazorChequeType.BanquetPreliminaryCheque)),
                reserve.ReservedTables.First.GetSection());
        }

        /// <summary>
        /// Cash memo for a past order, built from a PastOrderDto; no session or cash register is
        /// needed, and only the root element is returned.
        /// </summary>
        public static XElement GetCashMemoChequeMarkup(PastOrderDto order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            var chequeCommonData = new ChequeCommonData();
            var templates = GetCustomTemplatesFor(RazorChequeType.PastOrderCashMemoCheque);
            var markup = GetMarkup(() => ChequeModels.PastOrderCashMemoCheque.Create(chequeCommonData, order), Templates.PastOrderCashMemoCheque, templates);

            return markup.Root;
        }

        /// <summary>
        /// Cash memo for a live order; the session is required and passed into the cash cheque data
        /// together with the cashier and time.
        /// </summary>
        public static XElement GetCashMemoChequeMarkup(IBaseOrder order, ICafeSession session)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            if (session == null)
                throw new ArgumentNullException(nameof(session));

            // Common data supplies the fallback cashier and time when the order is not yet closed.
            var chequeCommonData = new ChequeCommonData();
            // A closed order prints its closing cashier; an open one prints whoever is current.
            var cashier = order.CloseInfo == null ? chequeCommonData.CurrentUser : order.CloseInfo.Cashier;
            // Close time is used when present; otherwise the current time stands in.
            var operationTime = order.CloseInfo?.CloseTime ?? chequeCommonData.CurrentTime;
            // The first argument is false, so this cash memo is never built as a report copy.
            var cashChequeData = new CashChequeData(false, cashier, operationTime, session);
            var templates = GetCustomTemplatesFor(RazorChequeType.CashMemoCheque);
            var markup = GetMarkup(() => ChequeModels.CashMemoCheque.Create(chequeCommonData, cashChequeData, order), Templates.CashMemoCheque, templates);

            return markup.Root;
        }

        /// <summary>
        /// Renders a prepayment or prepayment-return cheque. cashier, cashRegister, order and
        /// prepays are required; an empty prepays collection passes the checks and reaches the
        /// model unchanged.
        /// </summary>
        internal static XElement GetPrepayChequeMarkup(
            bool isForReport,
            IUser cashier,
            ICashRegister cashRegister,
            bool isReturn,
            DateTime operationTime,
            IBaseOrder order,
            IReadOnlyCollection<(decimal amount, IPaymentType paymentType, CurrencyInfo currency, string billNumber)> prepays)
        {
            if (cashier == null)
                throw new ArgumentNullException(nameof(cashier));
            if (cashRegister == null)
                throw new ArgumentNullException(nameof(cashRegister));
            if(order == null)
                throw new ArgumentNullException(nameof(order));
            if(prepays == null)
                throw new ArgumentNullException(nameof(prepays));

            // No user is supplied for the prepay cheque's common data.
            var chequeCommonData = new ChequeCommonData();
			// The session comes from the cash register, not from the order.
			var cafeSession = Services.CafeSessions[cashRegister];
			// isForReport, cashier and operationTime come from the caller rather than from the
			// order.
			var cashChequeData = new CashChequeData(isForReport, cashier, operationTime, cafeSession);
            var templates = GetCustomTemplatesFor(RazorChequeType.PrepayCheque);
            // isReturn is forwarded only to the model factory, which builds return and normal
            // prepay cheques from the same template.
            var markup = GetMarkup(() => ChequeModels.PrepayCheque.Create(chequeCommonData, cashChequeData, isReturn, order, prepays), Templates.PrepayCheque, templates);

            return markup.Root;
        }

        /// <summary>
        /// Renders a cash pay-in or pay-out cheque; cashier and date come from the event itself,
        /// and the session is the one indexed by the cash register.
        /// </summary>
        internal static XElement GetPayInOutChequeMarkup(bool isForReport, ICashRegister cashRegister, IPayInOutEvent payInOutEvent)
        {
            if (cashRegister == null)
                throw new ArgumentNullException("cashRegister");

            if (payInOutEvent == null)
                throw new ArgumentNullException("payInOutEvent");

            // No user is supplied for the pay-in-out cheque's common data.
            var chequeCommonData = new ChequeCommonData();
            var cafeSession = Services.CafeSessions[cashRegister];
            // The event's Cashier and Date fill the cash cheque data in place of any current user
            // or time.
            var cashChequeData = new CashChequeData(isForReport, payInOutEvent.Cashier, payInOutEvent.Date, cafeSession);
            var templates = GetCustomTemplatesFor(RazorChequeType.PayInOut);
            var markup = GetMarkup(() => ChequeModels.PayInOut.Create(chequeCommonData, cashChequeData, payInOutEvent), Templates.PayInOut, templates);

            return markup.Root;
        }

        /// <summary>
        /// Renders the fiscal receipt for a cheque task. The order, its kitchen order and its
        /// parent order are all optional lookups, so a task without a known order still renders.
        /// orderPrices and orderTaxes are not checked here.
        /// </summary>
        internal static XElement GetReceiptChequeMarkup(
            ChequeTask chequeTask, 
            CashRegisterChequeExtensions chequeExtensions, 
            bool isFullCheque, 
            bool isForReport, 
            ICashRegister cashRegister,
            IOrderPrices orderPrices,
            IOrderTaxes orderTaxes)
        {
            if (chequeTask == null)
                throw new ArgumentNullException(nameof(chequeTask));

            if (chequeExtensions == null)
                throw new ArgumentNullException(nameof(chequeExtensions));

            if (cashRegister == null)
                throw new ArgumentNullException(nameof(cashRegister));

            // No user is supplied for the receipt's common data.
            var chequeCommonData = new ChequeCommonData();
            // A task without OrderId is looked up with Guid.Empty; the code below treats a null
            // result as having no order.
            var order = Services.FrontEntities.TryGet<IBaseOrderEntity>(chequeTask.OrderId.GetValueOrDefault());

            // Takes the first kitchen order whose BaseOrderId matches; it stays null when there is
            // no order.
            IKitchenOrder kitchenOrder = null;
            if(order != null)
                kitchenOrder = Services.FrontEntities.GetAll<IKitchenOrder>(k => k.BaseOrderId == order.Id).FirstOrDefault();

            // The parent order is fetched only when the order has a ParentOrderId, so it stays
            // null for a missing order too.
            IBaseOrderEntity parentOrder = null;
	        if(order?.ParentOrderId != null)
		        parentOrder = Services.FrontEntities.TryGet<IBaseOrderEntity>(order.ParentOrderId.Value);
			
            // When there are no active sessions at all, All returns true and the register's
            // session is taken. Otherwise, outside the module case, an order with a non-empty
            // SessionId prints under that session, and the register's session is used when there
            // is no order or its SessionId is empty.
            ICafeSession cafeSession;
            // With this license module active and the order's session not among the active
            // sessions (including when there is no order), the register's current session is used
            // instead of the order's own.
            if(Services.License.IsBulgarianModuleActive(21071101) && Services.CafeSessions.ActiveCafeSessions.All(x => x.Id != order?.SessionId))
				cafeSession = Services.CafeSessions[cashRegister];
            else
                cafeSession = order == null || order.SessionId == Guid.Empty
                    ? Services.CafeSessions[cashRegister]
                    : Services.FrontEntities.Get<ICafeSession>(order.SessionId);

            // Cashier and operation time come from the cheque task, not from the order or the
            // current user.
            var cashChequeData = new CashChequeData(isForReport, Services.ServerEntities.TryGet<IUser>(chequeTask.CashierId), chequeTask.OperationTime, cafeSession);
            var templates = GetCustomTemplatesFor(RazorChequeType.ReceiptCheque);
            // The task is converted to the front-agent ChequeTask type before it reaches the model
            // factory, and the root element is taken straight from the rendered document.
            var markup = GetMarkup(
                () => ChequeModels.ReceiptCheque.Create(chequeCommonData, cashChequeData, chequeTask.ConvertToDTO<Services.Data.FrontAgentMessages.ChequeTask>(), chequeExtensions, isFullCheque, order, kitchenOrder, orderPrices, orderTaxes, parentOrder),
                Templates.ReceiptCheque,
                templates)
                .Root;

            return markup;
        }

        /// <summary>
        /// Renders the extra document printed with a cash register cheque. order and chequeTask are
        /// required; cashRegister may be null, and then the session is looked up by the order's
        /// SessionId only.
        /// </summary>
        internal static XElement GetCashRegisterChequeAdditionMarkup(IBaseOrder order, ChequeTask chequeTask, bool isForReport,
            ICashRegister cashRegister, OrganizationDetailsInfo organizationDetails)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            if (chequeTask == null)
                throw new ArgumentNullException(nameof(chequeTask));

            // No user is supplied for the addition's common data.
            var chequeCommonData = new ChequeCommonData();
	        // The register's session is consulted only when the order has no session id and a
	        // register is given; if it returns null the lookup by the empty id follows.
	        var cafeSession = order.SessionId == Guid.Empty && cashRegister != null
				? Services.CafeSessions[cashRegister] ?? Services.FrontEntities.Get<ICafeSession>(order.SessionId)
				: Services.FrontEntities.Get<ICafeSession>(order.SessionId);
            // Cashier and operation time are taken from the cheque task, as for the receipt.
            var cashChequeData = new CashChequeData(isForReport, Services.ServerEntities.TryGet<IUser>(chequeTask.CashierId), chequeTask.OperationTime, cafeSession);
            // Template and engine version are read straight from settings;
            // HasCashRegisterChequeAdditionMarkup checks the same template slot.
            var chequeSettings = Brarovo.CashServer.Data.CafeSetup.Instance.ChequeTemplatesSettings;
            var markup = GetDocument(
                ChequeModels.CashRegisterChequeAddition.Create(chequeCommonData, cashChequeData, order, chequeTask.ConvertToDTO<Services.Data.FrontAgentMessages.ChequeTask>(), organizationDetails),
                Templates.CashRegisterChequeAddition,
                chequeSettings.RazorTemplates.CashRegisterChequeAddition,
                chequeSettings.RazorTemplates.GetEngineVersion(RazorChequeType.CashRegisterChequeAddition))
                .Root;

            return markup;
        }

        /// <summary>
        /// True only when a non-blank custom addition template is configured; there is no built-in
        /// fallback check here.
        /// </summary>
        internal static bool HasCashRegisterChequeAdditionMarkup() =>
	        !Brarovo.CashServer.Data.CafeSetup.Instance.ChequeTemplatesSettings.RazorTemplates.CashRegisterChequeAddition.IsNullOrWhiteSpace();

		/// <summary>
		/// Renders the extra document printed with a correction cheque; the order behind it is
		/// optional, while the task and the cash register are required.
		/// </summary>
		internal static XElement GetCashRegisterCorrectionChequeAdditionMarkup(Ffd11CorrectionTask correctionTask, bool isForReport,
			ICashRegister cashRegister, OrganizationDetailsInfo organizationDetails)
		{
			if (correctionTask == null)
				throw new ArgumentNullException(nameof(correctionTask));
			if (cashRegister == null)
				throw new ArgumentNullException(nameof(cashRegister));

			// No user is supplied for the correction addition's common data.
			var chequeCommonData = new ChequeCommonData();
		    // При некоторых ИНН на кассе OrderId чека коррекции может быть GUID.Empty.
		    var order = correctionTask.OrderId == Guid.Empty ? null : Services.FrontEntities.TryGet<IBaseOrderEntity>(correctionTask.OrderId.GetValueOrDefault());
		    // Same session rule as the receipt's usual branch: the order's session when it has
		    // one, otherwise the register's.
		    var cafeSession = order == null || order.SessionId == Guid.Empty
			    ? Services.CafeSessions[cashRegister]
			    : Services.FrontEntities.Get<ICafeSession>(order.SessionId);
			// Cashier and operation time come from the correction task.
			var cashChequeData = new CashChequeData(isForReport, Services.ServerEntities.TryGet<IUser>(correctionTask.CashierId), correctionTask.OperationTime, cafeSession);
			// Template and engine version for the correction addition are read directly from
			// settings.
			var chequeSettings = Brarovo.CashServer.Data.CafeSetup.Instance.ChequeTemplatesSettings;
			var markup = GetDocument(
					ChequeModels.CashRegisterCorrectionChequeAddition.Create(chequeCommonData, cashChequeData, order, correctionTask.ConvertToDTO<Services.Data.FrontAgentMessages.Ffd11CorrectionTask>(), organizationDetails),
					Templates.CashRegisterCorrectionChequeAddition,
					chequeSettings.RazorTemplates.CashRegisterCorrectionChequeAddition,
					chequeSettings.RazorTemplates.GetEngineVersion(RazorChequeType.CashRegisterCorrectionChequeAddition))
				.Root;

			return markup;
		}

		/// <summary>
		/// Same non-blank test as HasCashRegisterChequeAdditionMarkup, applied to the correction
		/// addition template slot.
		/// </summary>
		internal static bool HasCashRegisterCorrectionChequeAdditionMarkup() =>
			!Brarovo.CashServer.Data.CafeSetup.Instance.ChequeTemplatesSettings.RazorTemplates.CashRegisterCorrectionChequeAddition.IsNullOrWhiteSpace();

		/// <summary>
		/// Public entry that creates fresh common data without a user and delegates to the private
		/// overload, which also rejects an empty item collection.
		/// </summary>
		public static PrintItem GetCookingCompleteChequePrintItem(IKitchenOrder order, IReadOnlyCollection<KitchenDelayedPrintingItem> cookingItems)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            if (cookingItems == null)
                throw new ArgumentNullException(nameof(cookingItems));

            var chequeCommonData = new ChequeCommonData();
            return GetCookingCompleteChequePrintItem(order, cookingItems, chequeCommonData);
        }

        /// <summary>
        /// Builds one cooking-complete cheque for a set of delayed-printing items; the null checks
        /// repeat those of the public wrapper because the overload checks its own arguments.
        /// </summary>
        private static PrintItem GetCookingCompleteChequePrintItem(IKitchenOrder order, IReadOnlyCollection<KitchenDelayedPrintingItem> products, ChequeCommonData chequeCommonData)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            if (products == null)
                throw new ArgumentNullException(nameof(products));

            if (chequeCommonData == null)
                throw new ArgumentNullException(nameof(chequeCommonData));

            // The first product picks the cooking place for the whole cheque, so an empty
            // collection cannot be printed.
            if (products.Any() == false)
                throw new ArgumentException("products can't be empty.");

            // Uses the custom template slot reserved for the cooking-complete cheque type.
            var templates = GetCustomTemplatesFor(RazorChequeType.CookingCompleteCheque);
            // The first item's ActiveItem.Kitchen is both passed to the model and used as the
            // print target, so items bound to other kitchens still print there.
            var cookingPlace = products.First().ActiveItem.Kitchen;
            var markup = GetMarkup(() => ChequeModels.CookingCompleteCheque.Create(chequeCommonData, order, products, cookingPlace),
                Templates.CookingCompleteCheque,
                templates);

            return new PrintItem(markup, cookingPlace);
        }

        /// <summary>
        /// Builds the service cheques sent when products are moved between orders. Groups come from
        /// the target order's items, and the source order is used only by the model factory.
        /// </summary>
        public static IEnumerable<PrintItem> GetProductsMoveServiceChequePrintItems(
            IBaseOrder orderFrom,
            IBaseOrder orderTo,
            IPrinterCounter printerCounter)
        {
            if (orderFrom == null)
                throw new ArgumentNullException(nameof(orderFrom));

            if (orderTo == null)
                throw new ArgumentNullException(nameof(orderTo));

            if (printerCounter == null)
                throw new ArgumentNullException(nameof(printerCounter));

            // Only items already printed and not deleted are reprinted as the move slip for the
            // target order.
            var items = orderTo.Items.OfType<ICookingOrderItemBuilder>()
                .Where(x => x.Printed() && x.IsDeleted() == false).ToArray();
            // ToDictionary throws if two guests share an Id.
            var guests = orderTo.Guests.ToDictionary(guest => guest.Id);
            // Each item's guest must exist in the order, otherwise the dictionary lookup throws.
            var groups = KitchenChequeMixGroups.ToServiceChequeMixGroups(
                items.SelectMany(item => Product.GenerateForCookingPlaces(item, guests[item.GuestId])),
                orderTo,
                p => p.IsPrinted);
            // Passes fresh common data without a user, two false flags and no entry mapper.
            var chequesData = new KitchenChequesData(new ChequeCommonData(), orderTo, groups, false, false, printerCounter, null);

            // orderFrom reaches only the model factory; the grouping and cooking places come from
            // orderTo.
            return GetKitchenChequePrintItems(
                chequesData,
                chequesData => ChequeModels.KitchenCheque.CreateProductsMoveServiceCheques(chequesData, orderFrom));
        }

        /// <summary>
        /// Builds service cheques for moving an order to another table. Unlike the move slip, items
        /// are not pre-filtered here; the IsPrinted predicate given to the grouping is the only
        /// selection applied in this method.
        /// </summary>
        public static IEnumerable<PrintItem> GetTableChangeServiceChequePrintItems(
            IBaseOrder order,
            IEnumerable<ICookingOrderItem> items,
            IPrinterCounter printerCounter,
            ITable tableFrom)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            if (items == null)
			    throw new ArgumentNullException(nameof(items));

		    if (printerCounter == null)
			    throw new ArgumentNullException(nameof(printerCounter));

            if (tableFrom == null)
                throw new ArgumentNullException(nameof(tableFrom));

            // Every item's GuestId must be a key here, otherwise the lookup in the grouping lambda
            // throws.
            var guests = order.Guests.ToDictionary(guest => guest.Id);
            var groups = KitchenChequeMixGroups.ToServiceChequeMixGroups(
                items.SelectMany(item => Product.GenerateForCookingPlaces(item, guests[item.GuestId])),
                order,
                p => p.IsPrinted);
            // Same flag values and null mapper as the product move slip.
            var chequesData = new KitchenChequesData(new ChequeCommonData(), order, groups, false, false, printerCounter, null);

            // tableFrom is passed only to the model factory; the print targets come from the
            // grouped cheques.
            return GetKitchenChequePrintItems(
                chequesData,
                chequesData => ChequeModels.KitchenCheque.CreateTableChangeServiceCheques(chequesData, tableFrom));
        }

		/// <summary>
		/// Prints the regular kitchen service cheques for newly added or reprinted items and
		/// records on each item which cheques it was printed on. currentUser is not checked and
		/// goes into the common data as it is.
		/// </summary>
		public static IEnumerable<PrintItem> GetServiceChequePrintItems(IBaseOrder order, IReadOnlyCollection<ICookingOrderItemBuilder> items,
			bool isRepeatPrint, IUser currentUser, IPrinterCounter printerCounter)
	    {
	        if (order == null)
	            throw new ArgumentNullException(nameof(order));

            if (items == null)
                throw new ArgumentNullException(nameof(items));

            if (printerCounter == null)
                throw new ArgumentNullException(nameof(printerCounter));

		    // A repeat print selects already printed products; a first print selects only those
		    // not yet printed.
		    Func<IProductAdapter, bool> predicate = isRepeatPrint ? p => p.IsPrinted : (p => !p.IsPrinted);
            // Every item's GuestId must be a key in this dictionary, otherwise the lookup below
            // throws.
            var guests = order.Guests.ToDictionary(guest => guest.Id);
            // The grouping receives the predicate, so the same items can give different cheques
            // for a first print and a repeat print.
            var groups = KitchenChequeMixGroups.ToServiceChequeMixGroups(
                items.SelectMany(item => Product.GenerateForCookingPlaces(item, guests[item.GuestId])),
                order,
                predicate);
            // Only cooking places included in the summary service cheque or printing before
            // cooking get a cheque.
            var chequesData = new KitchenChequesData(new ChequeCommonData(currentUser), order, groups.Where(chequeItem =>
                chequeItem.CookingPlace.IncludeInSummaryServiceCheque
                || chequeItem.CookingPlace.IsPrintBeforeCooking()), true, true, printerCounter, null);
		    // Must run after the cheques are grouped so each item records the hash of every cheque
		    // that contains it.
		    AddChequesHashesToOrderItems(items, chequesData);

		    // The factory gets isRepeatPrint as well, so the model can tell a repeat print apart
		    // from a first one.
		    return GetKitchenChequePrintItems(
                chequesData,
			    chequesData => ChequeModels.KitchenCheque.CreateServiceCheques(chequesData, isRepeatPrint));
		}

	    /// <summary>
	    /// For each grouped cheque, adds the hash code of the cheque's Id to ServiceCheques of
	    /// every item it contains. An item that appears on two cheques receives two values, and an
	    /// item on no cheque receives none.
	    /// </summary>
	    private static void AddChequesHashesToOrderItems(IReadOnlyCollection<ICookingOrderItemBuilder> items, KitchenChequesData kitchenChequesData)
	    {
			if (items == null)
				throw new ArgumentNullException(nameof(items));
		    if (kitchenChequesData == null)
			    throw new ArgumentNullException(nameof(kitchenChequesData));

		    // Nothing was grouped, so no item gets a cheque hash.
		    if (kitchenChequesData.IsEmpty)
			    return;

			// The cost grows with cheques times items, because each cheque scans every item.
			foreach(var item in kitchenChequesData.Cheques)
			{
				// Ids of the entries this cheque prints, compared against item and component ids
				// below.
				var chequeIds = item.ChequeEntries.Select(i => i.Id).ToArray();
			    items.Where(i =>
				{
					// Compound items are matched by their component ids, never by their own Id.
					var compoundItem = i as ICompoundOrderItemBuilder;
					if(compoundItem != null)
					{
						// A compound item counts as on a cheque only when each of its present
						// components is on it.
						return compoundItem.SecondaryComponent != null
							? compoundItem.PrimaryComponent.Id.In(chequeIds) && compoundItem.SecondaryComponent.Id.In(chequeIds)
							: compoundItem.PrimaryComponent.Id.In(chequeIds);
					}
					// Any other item matches by its own Id.
					return i.Id.In(chequeIds);
				})
					.ForEach(i => i.ServiceCheques.Add(item.Id.GetHashCode()));
		    }
		}

        /// <summary>
        /// Banquet variant of the service cheques: every grouped cooking place gets a cheque, with
        /// no summary or print-before-cooking filter, and no user is placed in the common data.
        /// </summary>
        public static IEnumerable<PrintItem> GetBanquetServiceChequePrintItems(IBaseOrder order, IEnumerable<ICookingOrderItem> items, bool isRepeatPrint,
            IPrinterCounter printerCounter)
        {
	        if(order == null)
		        throw new ArgumentNullException(nameof(order));

            if (items == null)
                throw new ArgumentNullException(nameof(items));

            if (printerCounter == null)
                throw new ArgumentNullException(nameof(printerCounter));

            // A repeat print selects already printed products; a first print selects only those
            // not yet printed.
            Func<IProductAdapter, bool> predicate = isRepeatPrint ? p => p.IsPrinted : (p => !p.IsPrinted);
            // Each item's GuestId must be present here, otherwise the dictionary lookup in the
            // grouping throws.
            var guests = order.Guests.ToDictionary(guest => guest.Id);
            var groups = KitchenChequeMixGroups.ToServiceChequeMixGroups(
                items.SelectMany(item => Product.GenerateForCookingPlaces(item, guests[item.GuestId])),
                order,
                predicate);
            // The first flag is true as for the regular service cheque, the second false unlike
            // it.
            var chequesData = new KitchenChequesData(new ChequeCommonData(), order, groups, true, false, printerCounter, null);

            return GetKitchenChequePrintItems(
                chequesData,
                chequesData => ChequeModels.KitchenCheque.CreateBanquetServiceCheques(chequesData, isRepeatPrint));
        }

        /// <summary>
        /// Prints serve cheques for a whole course. The current user is required here and ends up
        /// in the common data. Example: a course of 3 passes the check, while 1 or 21 throws before
        /// any grouping.
        /// </summary>
        public static IEnumerable<PrintItem> GetWholeCourseServeChequePrintItems(IBaseOrder order, IEnumerable<ICookingOrderItem> items, int course, IUser currentUser,
            IPrinterCounter printerCounter)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            if (items == null)
                throw new ArgumentNullException(nameof(items));

            if (currentUser == null)
                throw new ArgumentNullException(nameof(currentUser));

            if (printerCounter == null)
                throw new ArgumentNullException(nameof(printerCounter));

            // Valid course numbers are 2 to 20 inclusive.
            if (course < 2 || course > 20)
                throw new ArgumentOutOfRangeException(nameof(course), course,
                    $"Course value cannot be less than 2 or greater than {20}.");

            // Every item's GuestId must be a key here, otherwise the lookup in the grouping
            // throws.
            var guests = order.Guests.ToDictionary(guest => guest.Id);
            // Uses the serve grouping rather than the service one, and keeps only cooking places
            // that print before cooking.
            var groups = KitchenChequeMixGroups.ToServeChequeMixGroups(
                    items.SelectMany(item => Product.GenerateForCookingPlaces(item, guests[item.GuestId])),
                    order)
                .Where(chequeItem => chequeItem.CookingPlace.IsPrintBeforeCooking());
            // The current user goes into the common data here, unlike the other serve and delete
            // cheques.
            var chequesData = new KitchenChequesData(new ChequeCommonData(currentUser), order, groups, true, false, printerCounter, null);

            return GetKitchenChequePrintItems(
                chequesData,
                chequesData => ChequeModels.KitchenCheque.CreateWholeCourseServeCheques(chequesData, course));
        }

        /// <summary>
        /// Prints serve cheques for selected products, using the same grouping and filter as the
        /// whole-course cheque but without a course number or a user.
        /// </summary>
        public static IEnumerable<PrintItem> GetProductsServeChequePrintItems(IBaseOrder order, IEnumerable<ICookingOrderItem> items, IPrinterCounter printerCounter)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

            if (items == null)
                throw new ArgumentNullException(nameof(items));

            if (printerCounter == null)
                throw new ArgumentNullException(nameof(printerCounter));

            // Every item's GuestId must be a key here, otherwise the lookup in the grouping
            // throws.
            var guests = order.Guests.ToDictionary(guest => guest.Id);
            var groups = KitchenChequeMixGroups.ToServeChequeMixGroups(
                items.SelectMany(
                    item => Product.GenerateForCookingPlaces(item, guests[item.GuestId])),
                    order)
                .Where(chequeItem => chequeItem.CookingPlace.IsPrintBeforeCooking());
            var chequesData = new KitchenChequesData(new ChequeCommonData(), order, groups, true, false, printerCounter, null);

            // A method group is passed because this factory needs nothing beyond the cheques data.
            return GetKitchenChequePrintItems(
                chequesData, 
                ChequeModels.KitchenCheque.CreateProductsServeCheques);
		}

        /// <summary>
        /// Prints cheques announcing deleted products to the kitchens that print before cooking.
        /// deleteReason must not be null, but an empty string is accepted and reaches the model.
        /// </summary>
        public static IEnumerable<PrintItem> GetDeleteProductsServiceChequePrintItems(IBaseOrder order, IEnumerable<ICookingOrderItem> items, string deleteReason, IPrinterCounter printerCounter)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            if (items == null)
                throw new ArgumentNullException(nameof(items));

            if (deleteReason == null)
                throw new ArgumentNullException(nameof(deleteReason));

            if (printerCounter == null)
                throw new ArgumentNullException(nameof(printerCounter));

            // Every item's GuestId must be a key here, otherwise the lookup in the grouping
            // throws.
            var guests = order.Guests.ToDictionary(guest => guest.Id);
            // Uses the delete grouping; only cooking places that print before cooking keep a
            // cheque.
            var groups = KitchenChequeMixGroups.ToDeleteProductsChequeMixGroups(
                    items.SelectMany(item => Product.GenerateForCookingPlaces(item, guests[item.GuestId])),
                    order)
                .Where(chequeItem => chequeItem.CookingPlace.IsPrintBeforeCooking());
            var chequesData = new KitchenChequesData(new ChequeCommonData(), order, groups, false, false, printerCounter, null);

            return GetKitchenChequePrintItems(
                chequesData,
                chequesData => ChequeModels.KitchenCheque.CreateDeleteProductsCheques(chequesData, deleteReason));
        }

        /// <summary>
        /// Prints cheques announcing deleted modifiers of one product. The parent product is found
        /// from the first modifier, and every modifier must belong to it.
        /// </summary>
        public static IEnumerable<PrintItem> GetDeleteModifiersServiceChequePrintItems(IBaseOrder order, IList<IChoiceBindingEntry> modifiers, string deleteReason, IPrinterCounter printerCounter)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            if (modifiers == null)
                throw new ArgumentNullException(nameof(modifiers));

            if (deleteReason == null)
                throw new ArgumentNullException(nameof(deleteReason));

            if (printerCounter == null)
                throw new ArgumentNullException(nameof(printerCounter));

            // Single throws unless exactly one product owns the first modifier, and an empty list
            // throws on index 0.
            var parent = order.Items.OfType<IProductOrderItem>().Single(item => item.ChoiceBindingEntries.Contains(modifiers[0]));
            // All modifiers must share that parent, since one cheque group is built from it.
            if (modifiers.Skip(1).Any(modifier => parent.ChoiceBindingEntries.Contains(modifier) == false))
                throw new ArgumentException("Modifiers must have same parent");
            // Groups are generated from the parent together with the deleted modifiers and
            // materialised before grouping.
            var groups = KitchenChequeMixGroups.ToDeleteModifiersChequeMixGroups(
                    Product.GenerateForCookingPlaces(parent, modifiers).ToList(),
                    order)
                .Where(chequeItem => chequeItem.CookingPlace.IsPrintBeforeCooking());
            // Cheque groups that contain the parent product are narrowed to just the deleted
            // modifiers; other groups pass through unchanged.
            Func<KitchenChequeData, KitchenChequeData> mapper = chequeData =>
            {
                // Checks whether any entry is a product; groups with none are passed on unchanged.
                if (chequeData.ChequeEntries.Any(entry => entry is IProductOrderItem) == false)
                    return chequeData;

                // Replaces that group's entries with the deleted modifiers only, so the product
                // itself is not listed as deleted.
                return chequeData.WithEntries(modifiers);
            };
            // The mapper is the last constructor argument; it is null for every other kitchen
            // cheque kind.
            var chequesData = new KitchenChequesData(new ChequeCommonData(), order, groups, false, false, printerCounter, mapper);

            return GetKitchenChequePrintItems(
                chequesData,
                chequesData => ChequeModels.KitchenCheque.CreateDeleteModifiersCheques(chequesData, deleteReason));
        }

		/// <summary>
		/// Shared renderer for every kitchen cheque kind above; all of them use the ServiceCheque
		/// template slot and print each cheque at its own cooking place.
		/// </summary>
		private static IEnumerable<PrintItem> GetKitchenChequePrintItems<TRazorModel>(KitchenChequesData chequesData,
			Func<KitchenChequesData, IEnumerable<TRazorModel>> razorModelsFactory)
			where TRazorModel : class, ITemplateRootModel
		{
			// Returns an empty sequence without touching templates when there is nothing to print.
			if(chequesData.IsEmpty)
				return [];
			// A single template slot serves move, table change, service, banquet, serve and delete
			// cheques alike.
			var customTemplates = GetCustomTemplatesFor(RazorChequeType.ServiceCheque);
			// Only null selects the built-in template, as in GetMarkup.
			if(customTemplates.RazorTemplate != null)
			{
				// Rendered list is zipped by position with chequesData.Cheques, so the factory
				// must yield one model per cheque in the same order.
				return razorModelsFactory(chequesData)
					.ToList()
					.Select(cheque => GetDocument(cheque, Templates.ServiceCheque, customTemplates.RazorTemplate, customTemplates.EngineVersion))
					.ToList()
					.Zip(chequesData.Cheques, (markup, chequeData) => new PrintItem(markup, chequeData.CookingPlace));
			}

			// Built-in path: engine version 1, with the same pairing by position as the custom
			// path.
			return razorModelsFactory(chequesData)
				.ToList()
				.Select(cheque => GetDocument(cheque, Templates.ServiceCheque, 1))
				.ToList()
				.Zip(chequesData.Cheques, (markup, chequeData) => new PrintItem(markup, chequeData.CookingPlace));
		}

        /// <summary>
        /// Renders the short card cheque; the Lazy model is read only inside GetMarkup, after the
        /// template has been chosen.
        /// </summary>
        public static XElement GetBraratroCardShortChequeMarkup(Lazy<IBraratroCardShortCheque> razorBraratroCardShort)
        {
            if (razorBraratroCardShort == null)
                throw new ArgumentNullException(nameof(razorBraratroCardShort));

            // The short card cheque has its own template slot, distinct from the full card
            // cheque's.
            var templates = GetCustomTemplatesFor(RazorChequeType.BraratroCardShort);
            var markup = GetMarkup(() => razorBraratroCardShort.Value, Templates.BraratroCardShort, templates);

            return markup.Root;
        }

        /// <summary>
        /// Renders the full card cheque the same way, forcing the Lazy model only at render time.
        /// </summary>
        public static XElement GetBraratroCardChequeMarkup(Lazy<IBraratroCardCheque> razorBraratroCard)
        {
            if (razorBraratroCard == null)
                throw new ArgumentNullException("razorBraratroCard");

            var templates = GetCustomTemplatesFor(RazorChequeType.BraratroCard);
            var markup = GetMarkup(() => razorBraratroCard.Value, Templates.BraratroCard, templates);

            return markup.Root;
        }

		/// <summary>
		/// The factory is invoked once in either branch, so the model is built only when rendering.
		/// </summary>
		private static XDocument GetMarkup<TRazorModel>(Func<TRazorModel> razorModelFactory, string razorDefaultTemplate, CustomTemplates customTemplates)
			where TRazorModel : class, ITemplateRootModel
		{
			// The custom branch also receives the built-in template and the configured engine
			// version, while the built-in branch always renders on version 1 whatever version is
			// configured.
			return customTemplates.RazorTemplate == null
				? GetDocument(razorModelFactory(), razorDefaultTemplate, 1)
				: GetDocument(razorModelFactory(), razorDefaultTemplate, customTemplates.RazorTemplate, customTemplates.EngineVersion);
		}

		/// <summary>
		/// Only these cheque types have a custom template slot here; any other type throws, so the
		/// other documents read their templates directly from settings.
		/// </summary>
		private static CustomTemplates GetCustomTemplatesFor(RazorChequeType chequeType)
		{
			// Settings are read on every call, so each cheque sees the template values current at
			// that moment.
			var chequeSettings = Brarovo.CashServer.Data.CafeSetup.Instance.ChequeTemplatesSettings;
			// The engine version is fetched before the switch, so it is also read for a type that
			// then throws.
			var engineVersion = chequeSettings.RazorTemplates.GetEngineVersion(chequeType);

			// CourierRouteList, VatInvoice, BanquetPreliminaryCheque and both addition types are
			// never passed here in this class; their callers read their slots directly.
			switch(chequeType)
			{
				case RazorChequeType.BillCheque:
					return new CustomTemplates(chequeSettings.RazorTemplates.BillCheque, engineVersion);
				case RazorChequeType.CashMemoCheque:
					return new CustomTemplates(chequeSettings.RazorTemplates.CashMemoCheque, engineVersion);
				case RazorChequeType.CookingCompleteCheque:
					return new CustomTemplates(chequeSettings.RazorTemplates.CookingCompleteCheque, engineVersion);
				case RazorChequeType.DeliveryBillCheque:
					return new CustomTemplates(chequeSettings.RazorTemplates.DeliveryBillCheque, engineVersion);
				case RazorChequeType.DeliverySticker:
					return new CustomTemplates(chequeSettings.RazorTemplates.DeliverySticker, engineVersion);
				case RazorChequeType.DeliveryStickerForRegularOrder:
					return new CustomTemplates(chequeSettings.RazorTemplates.DeliveryStickerForRegularOrder, engineVersion);
				case RazorChequeType.CookingCompleteSticker:
					return new CustomTemplates(chequeSettings.RazorTemplates.CookingCompleteSticker, engineVersion);
				case RazorChequeType.BraratroCard:
					return new CustomTemplates(chequeSettings.RazorTemplates.BraratroCard, engineVersion);
				case RazorChequeType.BraratroCardShort:
					return new CustomTemplates(chequeSettings.RazorTemplates.BraratroCardShort, engineVersion);
				case RazorChequeType.PastOrderCashMemoCheque:
					return new CustomTemplates(chequeSettings.RazorTemplates.PastOrderCashMemoCheque, engineVersion);
				case RazorChequeType.PayInOut:
					return new CustomTemplates(chequeSettings.RazorTemplates.PayInOut, engineVersion);
				case RazorChequeType.PrepayCheque:
					return new CustomTemplates(chequeSettings.RazorTemplates.PrepayCheque, engineVersion);
				case RazorChequeType.PriceTicket:
					return new CustomTemplates(chequeSettings.RazorTemplates.PriceTicket, engineVersion);
				case RazorChequeType.ReceiptCheque:
					return new CustomTemplates(chequeSettings.RazorTemplates.ReceiptCheque, engineVersion);
				case RazorChequeType.ServiceCheque:
					return new CustomTemplates(chequeSettings.RazorTemplates.ServiceCheque, engineVersion);
				case RazorChequeType.TablesReserve:
					return new CustomTemplates(chequeSettings.RazorTemplates.TablesReserve, engineVersion);
				default:
					throw new ArgumentOutOfRangeException(nameof(chequeType));
			}
		}

	    /// <summary>
	    /// Resolved through ServiceFactory.Instance on every access instead of being stored in a
	    /// field.
	    /// </summary>
	    private static IServiceFactory Services => ServiceFactory.Instance;
		
		/// <summary>
		/// Used only to log failures while saving preview data.
		/// </summary>
		private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(ChequeTemplates));

		/// <summary>
		/// Reads Value only to trigger creation; the result is discarded and repeat calls do
		/// nothing.
		/// </summary>
		private static void EnsureValueCreated<T>(this Lazy<T> lazyValue)
        {
            // Skips reading when the value already exists, so a second call never runs the factory
            // again.
            if (lazyValue.IsValueCreated == false)
            {
                // The result is discarded; if the factory throws, the exception reaches
                // GetBillChequePrintItem and nothing is rendered, and with the default Lazy mode
                // later reads rethrow it.
                var value = lazyValue.Value;
            }
        }

        /// <summary>
        /// Custom-template render: saves preview data first, then lets RazorRunner render with both
        /// the built-in and the custom template.
        /// </summary>
        private static XDocument GetDocument<T>(T model, string defaultTemplate, string customTemplate, int engineVersion)
            where T : class, ITemplateRootModel
		{
			// Preview data is written before rendering, so a model is saved even when rendering
			// then fails.
			SaveChequePreviewDataIfNeed(model);
            return RazorRunner.GetDocument(model, defaultTemplate, customTemplate, engineVersion);
		}

        /// <summary>
        /// Built-in render with an explicit engine version; all callers in this class pass 1.
        /// </summary>
        private static XDocument GetDocument<T>(T model, string template, int engineVersion)
            where T : class, ITemplateRootModel
		{
			SaveChequePreviewDataIfNeed(model);
            return RazorRunner.GetDocument(model, template, engineVersion);
		}

        /// <summary>
        /// Writes one XML file per rendered model when preview saving is on; failures are logged
        /// and never stop printing.
        /// </summary>
        private static void SaveChequePreviewDataIfNeed(ITemplateRootModel model)
        {
            if (Services.Config.SaveChequePreviewData == false)
                return;

            // Second-resolution timestamp, so two models of the same type saved in the same second
            // overwrite one file.
            var now = DateTime.Now.ToString("yyyyMMddHHmmss");
            // The folder lives under the application's home path in a PreviewResource subfolder.
            var previewResourcePath = System.IO.Path.Combine(IxteMex.Common.Core.HomePathHelper.HomePath, "PreviewResource");
            try
            {
                // CreateDirectory does nothing when the folder already exists, so it is safe to
                // call on each save.
                System.IO.Directory.CreateDirectory(previewResourcePath);

                // Picks the single public static serializer whose first parameter accepts this
                // model; zero or several matches throw and end up in the log.
                var markup = (string) typeof(ChequeSerializer).GetMethods(BindingFlags.Public | BindingFlags.Static)
                    .Single(x => x.GetParameters()[0].ParameterType.IsInstanceOfType(model))
                    .Invoke(null, new object[]{model});

                // The file name is the timestamp, a dot, the model's runtime class name and .xml,
                // so different model classes saved in the same second keep separate files.
                System.IO.File.WriteAllText(
                    System.IO.Path.Combine(previewResourcePath, now + "." + model.GetType().Name + ".xml"),
                    markup);
            }
            catch (Exception ex)
            {
                Log.Error("Error while saving cheque preview data.", ex);
            }
        }

	    /// <summary>
	    /// Number of sticker copies: one for dishes sold by balance, otherwise the amount rounded
	    /// up, e.g. 1.5 gives 2 and 3 gives 3.
	    /// </summary>
	    public static int GetCopiesCount(IKitchenOrderItem item, decimal? copiesAmountForPrint = null)
	    {
	        // An explicit amount overrides the entry's own amount, including an explicit 0.
	        var amount = copiesAmountForPrint ?? item.GetAmount();

		    // A product sold by balance prints one copy whatever its amount, e.g. 0.35 still gives
		    // 1.
		    if(item is IKitchenOrderProductItem productItem)
				return productItem.Dish.UseBalanceForSell ? 1 : (int)Math.Ceiling(amount);
		    // Compound items always round up without a balance check. An amount of 0 gives 0
		    // copies, so the caller's Repeat yields no sticker, and a negative amount such as -1.5
		    // gives -1, for which Enumerable.Repeat throws.
		    if(item is IKitchenOrderCompoundItem)
			    return (int)Math.Ceiling(amount);

		    // Any item that is neither a product nor a compound is cast as a modifier, so another
		    // type throws InvalidCastException.
		    return ((IKitchenOrderModifierItem)item).Dish.UseBalanceForSell ? 1 : (int)Math.Ceiling(amount);
	    }

        /// <summary>
        /// A configured template paired with its engine version; a null template means the built-in
        /// one is used.
        /// </summary>
        private readonly struct CustomTemplates
		{
			/// <summary>
			/// Stores the template text and version as given; no check is made on either value.
			/// </summary>
			internal CustomTemplates(string razorTemplate, int engineVersion)
			{
				RazorTemplate = razorTemplate;
				EngineVersion = engineVersion;
			}

	        /// <summary>
	        /// Only null selects the built-in template in GetMarkup and in the sticker and kitchen
	        /// paths; an empty or blank string still counts as a custom template there.
	        /// </summary>
	        internal string RazorTemplate { get; }

	        /// <summary>
	        /// Read from settings per cheque type; the built-in paths ignore it and use 1.
	        /// </summary>
	        internal int EngineVersion { get; }

			#region Equality stuff

			/// <summary>
			/// Equality and hash look only at the template text, so two values differing only in
			/// engine version compare equal.
			/// </summary>
			private bool Equals(CustomTemplates other) => string.Equals(RazorTemplate, other.RazorTemplate);

			/// <summary>
			/// A null or boxed non-CustomTemplates object is never equal; otherwise the comparison
			/// falls to the template text alone.
			/// </summary>
			public override bool Equals(object obj)
			{
				if(ReferenceEquals(null, obj))
					return false;

				return obj is CustomTemplates other && Equals(other);
			}

			/// <summary>
			/// A null template hashes to 0, which agrees with Equals treating two null templates as
			/// equal.
			/// </summary>
			public override int GetHashCode() => RazorTemplate?.GetHashCode() ?? 0;

			#endregion
		}
    }
}
