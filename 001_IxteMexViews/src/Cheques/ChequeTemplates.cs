/*
 * Builds printable markup for bill, cash, prepay, receipt, kitchen service, delivery, sticker,
 * reserve and card cheques from order, kitchen and cash data. Each public method checks its
 * arguments, builds a template model, and hands it to GetMarkup or GetKitchenChequePrintItems.
 * Those pick a custom Razor template first, then a valid custom XSLT template, then the built-in
 * Razor default. Custom templates and engine versions are read from the cafe setup through
 * GetCustomTemplatesFor, and results are wrapped in PrintItem objects that carry the section or
 * cooking place to print at. Every Razor rendering passes through GetDocument, which may first
 * save the model to disk for preview.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PastOrders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using IxteMex.Common.Ui.Core;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Barcodes;
using IxteMex.PrintTemplates.Cheques.Razor;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IxteMex.PrintTemplates.Cheques.Xslt;
using IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels;
using IxteMex.Views.Cheques.Adapters;
using IxteMex.Views.Cheques.Reports;
using IxteMex.Views.Cheques.Xslt;
using Product = IxteMex.Views.Cheques.Adapters.Product;
using DefaultTemplates = IxteMex.PrintTemplates.Cheques.Razor.Templates;
using RouteBill=IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels.IBill;
using RouteService=IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels.IService;
using RouteBanquetService = IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels.IBanquetService;
using RouteDeleteProducts = IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels.IDeleteProducts;
using RouteDeleteModifiers = IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels.IDeleteModifiers;
using RouteWholeCourseServe = IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels.IWholeCourseServe;
using RouteProductsServe = IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels.IProductsServe;
using RouteCookingComplete = IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels.ICookingCompleted;
using RouteBraratroCardShort = IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels.IBraratroCardShort;
using RouteBraratroCard = IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels.IBraratroCard;
using RouteDeliveryBill = IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels.IDeliveryBill;


namespace IxteMex.Views.Cheques
{
	/// <summary>
	/// Holds no state of its own; every call reads the current template settings from
	/// CafeSetup.Instance. A change to the settings therefore applies to the next cheque built,
	/// since nothing here caches them.
	/// </summary>
	public static class ChequeTemplates
	{
		/// <summary>
		/// Returns only the root element of the rendered document. A null product throws
		/// ArgumentNullException, and an amount of zero or less throws ArgumentOutOfRangeException
		/// before any settings are read.
		/// </summary>
		public static XElement GetPriceTicketMarkup(IProduct product, decimal amount, (BarcodeEan13 barcode, bool isArticle)? barcodeInfo)
		{
			if (product == null) throw new ArgumentNullException("product");
			if (amount <= 0) throw new ArgumentOutOfRangeException("amount", amount, "amount must be positive value");

			var commonData = new ChequeCommonData();
			var customTemplates = GetCustomTemplatesFor(RazorChequeType.PriceTicket);
			// The XSLT model receives only the barcode from the optional tuple, while the Razor
			// model receives the whole tuple including the isArticle flag. When barcodeInfo is
			// null, the XSLT model gets a null barcode.
			return GetMarkup(() => Xslt.PriceTicket.Create(commonData, product, amount, barcodeInfo?.barcode),
							 model => model.ToXml(),
							 () => Razor.ChequeModels.PriceTicket.Create(commonData, product, amount, barcodeInfo),
							 DefaultTemplates.PriceTicket,
							 customTemplates).Root;
		}

		/// <summary>
		/// Builds both models now, on the calling thread, but defers rendering to the returned
		/// delegate. The delegate must be invoked off the UI thread, because GetBillChequePrintItem
		/// refuses to run on it.
		/// </summary>
		public static Func<PrintItem> GetBillChequePrintItemFactory(IBaseOrder order, IUser currentUser, IReadOnlyCollection<ICookingOrderItem> additionalServiceChequeItems = null)
		{
			if (order == null) throw new ArgumentNullException("order");

			var chequeCommon = new ChequeCommonData(currentUser);

			// The extensions are created lazily, so card and plugin notifications run only when
			// the models or the print delegate first read them. The card extension goes first in
			// the list, plugin data follows, and the mobile card extension goes last.
			var extensions = new Lazy<IReadOnlyCollection<ChequeExtensions>>(() =>
				{
					var braratroCardExtensions = Services.BraratroCard51.IsAvailable ? Services.BraratroCard51.OnBillChequePrinted(order) : null;
					var braratroCardMobileExtensions = Services.BraratroCard51Mobile.IsEnabled ? Services.BraratroCard51Mobile.OnBillChequePrinted(order) : null;
					var pluginsChequeData = Services.ApiExtensions.Notifications.OnBillChequePrinting(order.Id).ToList();
					// Insert at index 0 puts the card data before every plugin entry. Inserting at
					// Count appends the mobile entry at the end.
					if (braratroCardExtensions != null) pluginsChequeData.Insert(0, braratroCardExtensions);
					if (braratroCardMobileExtensions != null) pluginsChequeData.Insert(pluginsChequeData.Count, braratroCardMobileExtensions);
					return pluginsChequeData.AsReadOnly();
				});

			var customTemplates = GetCustomTemplatesFor(RazorChequeType.BillCheque);

			// The XSLT model is built only when it could actually be used, that is with no custom
			// Razor template and a valid XSLT template. GetMarkup takes its XSLT branch under the
			// same test on the same captured templates.
			var xsltBill = customTemplates.RazorTemplate == null && IsXsltTemplateValid(customTemplates.XsltTemplate)
				? Xslt.BillCheque.Create(chequeCommon, order, extensions, additionalServiceChequeItems)
				: null;
			// The Razor model is always built, because the built-in Razor template is the fallback
			// whenever a custom XSLT rendering returns null.
			var razorBill = Razor.ChequeModels.BillCheque.Create(chequeCommon, order, extensions, additionalServiceChequeItems);

			// The closure captures the models, templates and lazy extensions, so each call of the
			// delegate renders again from the same models.
			return () => GetBillChequePrintItem(customTemplates, xsltBill, razorBill, extensions, order.RestaurantSection);
		}

		private static PrintItem GetBillChequePrintItem(Templates customTemplates, RouteBill xsltBill, IBillCheque razorBill,
			Lazy<IReadOnlyCollection<ChequeExtensions>> extensions, IRestaurantSection section)
		{
			// UiDispatcher.CheckAccess being true means the caller is on the UI thread, and
			// rendering there is rejected with InvalidOperationException.
			if (UiDispatcher.CheckAccess()) throw new InvalidOperationException("ChequeTemplates.GetBillChequePrintItem must not be executed in UI thread");

			// Forcing the lazy value here makes the card and plugin calls run in this background
			// call, before rendering reads the extensions through the models.
			extensions.EnsureValueCreated();

			var markup = GetMarkup<RouteBill, IBillCheque>(() => xsltBill,
									 model => model.ToXml(),
									 () => razorBill,
									 DefaultTemplates.BillCheque,
									 customTemplates);

			return new PrintItem(markup, section, false);
		}

		/// <summary>
		/// Returns DeliverySettings.DeliveryBillCount copies of the same print item. A count of
		/// zero yields an empty sequence, though the markup is still rendered once.
		/// </summary>
		public static IEnumerable<PrintItem> GetDeliveryBillChequePrintItem(IDeliveryOrder order, ICustomer customer)
		{
			if (order == null) throw new ArgumentNullException("order");

			var chequeData = new ChequeCommonData();

			var extensions = new Lazy<IReadOnlyCollection<ChequeExtensions>>(() =>
				{
					var extension = Services.BraratroCard51.IsAvailable ? Services.BraratroCard51.OnDeliveryBillChequePrinted(order) : null;
					var pluginsChequeData = Services.ApiExtensions.Notifications.OnBillChequePrinting(order.Id);
					// StartWith puts the card extension ahead of the plugin data. When there is no
					// card extension, the plugin sequence is returned as is.
					return extension == null ? pluginsChequeData : pluginsChequeData.StartWith(extension).ToList();
				});

			var customTemplates = GetCustomTemplatesFor(RazorChequeType.DeliveryBillCheque);
			// Enumerable.Repeat repeats one PrintItem instance, so the markup is rendered once and
			// shared by every copy. The XSLT model is built from the order and customer only and
			// does not see the extensions.
			var printItems = Enumerable
				.Repeat(new PrintItem(GetMarkup<RouteDeliveryBill, IDeliveryBillCheque>(() => Xslt.DeliveryBillCheque.Create(chequeData, order, customer),
						model => model.ToXml(),
						() => Razor.ChequeModels.DeliveryBillCheque.Create(chequeData, order, extensions),
						DefaultTemplates.DeliveryBillCheque,
						customTemplates),
					order.RestaurantSection, false), Services.Config.DeliverySettings.DeliveryBillCount);
			return printItems;
		}

		/// <summary>
		/// Produces one print item per product and per separately printed modifier. Each item is
		/// routed to the cooking place of its DeliveryStickerData.
		/// </summary>
		public static IEnumerable<PrintItem> GetDeliveryStickerPrintItems(IDeliveryOrder order, ICustomer customer,
			IReadOnlyCollection<ICookingOrderItem> productsToPrint,
			IReadOnlyCollection<Pair<ICookingOrderItem, IChoiceBindingEntry>> separateModifiersToPrint)
		{
			if (order == null) throw new ArgumentNullException("order");
			if (productsToPrint == null) throw new ArgumentNullException("productsToPrint");
			if (separateModifiersToPrint == null) throw new ArgumentNullException("separateModifiersToPrint");

			// The routing list holds products first, then separate modifiers, in input order. The
			// Zip calls below pair it with stickers purely by position, and Zip stops at the
			// shorter sequence.
			var chequeDataCollection = productsToPrint
				.Select(item => new DeliveryStickerData(item))
				.Concat(separateModifiersToPrint.Select(pair => new DeliveryStickerData(pair.First, pair.Second))).ToList();

			var customTemplates = GetCustomTemplatesFor(RazorChequeType.DeliveryStickerCheque);

			// A custom Razor template takes priority. The first ToList materialises the models,
			// and the second renders every sticker now rather than when the result is enumerated.
			if (customTemplates.RazorTemplate != null)
				return Razor.ChequeModels.DeliverySticker.Create(order, productsToPrint, separateModifiersToPrint, new ChequeCommonData())
					.ToList()
					.Select(sticker => GetDocument(sticker, DefaultTemplates.DeliverySticker, customTemplates.RazorTemplate, customTemplates.EngineVersion))
					.ToList()
					.Zip(chequeDataCollection, (markup, chequeData) => new PrintItem(markup, chequeData.CookingPlace, false));

			// Only IProductOrderItem products go into the XSLT stickers, while the routing list
			// also covers other cooking items and the separate modifiers.
			if (IsXsltTemplateValid(customTemplates.XsltTemplate))
			{
				var stickers = Xslt.DeliverySticker.Create(order, customer, productsToPrint.OfType<IProductOrderItem>(), new ChequeCommonData())
					.ToList()
					.Select(sticker => XslRunner.TryGetDocument(sticker.ToXml(), customTemplates.XsltTemplate))
					.ToList();
				// XSLT output is used only if every sticker rendered. In that case each print item
				// is repeated CopiesCount times; for example a copies count of 3 gives three
				// entries for that sticker. A single null result discards the whole XSLT batch.
				if (stickers.All(markup => markup != null))
					return stickers.Zip(chequeDataCollection, (markup, chequeData) => new {PrintItem = new PrintItem(markup, chequeData.CookingPlace, false), chequeData.CopiesCount})
						.SelectMany(printItemWithCopiesCount => Enumerable.Repeat(printItemWithCopiesCount.PrintItem, printItemWithCopiesCount.CopiesCount));
			}

			// The built-in template runs with engine version 0, and on this path each sticker
			// prints once, whatever its copies count.
			return Razor.ChequeModels.DeliverySticker.Create(order, productsToPrint, separateModifiersToPrint, new ChequeCommonData())
				.ToList()
				.Select(sticker => GetDocument(sticker, DefaultTemplates.DeliverySticker, 0))
				.ToList()
				.Zip(chequeDataCollection, (markup, chequeData) => new PrintItem(markup, chequeData.CookingPlace, false));
		}

		/// <summary>
		/// Works like the delivery sticker method but has no XSLT step: a custom Razor template is
		/// used when configured, otherwise the built-in one. stickerNumber and stickerCount are
		/// passed unchanged to the Razor model.
		/// </summary>
		public static IEnumerable<PrintItem> GetDeliveryStickerForRegularOrderPrintItems(IOrderModel order,
			IReadOnlyCollection<ICookingOrderItem> productsToPrint, IReadOnlyCollection<Pair<ICookingOrderItem, IChoiceBindingEntry>> separateModifiersToPrint,
			int stickerNumber, int stickerCount)
		{
			if (order == null) throw new ArgumentNullException("order");
			if (productsToPrint == null) throw new ArgumentNullException("productsToPrint");
			if (separateModifiersToPrint == null) throw new ArgumentNullException("separateModifiersToPrint");

			var chequeDataCollection = productsToPrint
				.Select(item => new DeliveryStickerData(item))
				.Concat(separateModifiersToPrint.Select(pair => new DeliveryStickerData(pair.First, pair.Second))).ToList();

			var customTemplates = GetCustomTemplatesFor(RazorChequeType.DeliveryStickerForRegularOrder);

			if (customTemplates.RazorTemplate != null)
			{
				return Razor.ChequeModels.DeliveryStickerForRegularOrder.Create(order, productsToPrint, separateModifiersToPrint, new ChequeCommonData(), stickerNumber, stickerCount)
					.ToList()
					.Select(sticker => GetDocument(sticker, DefaultTemplates.DeliveryStickerForRegularOrder, customTemplates.RazorTemplate, customTemplates.EngineVersion))
					.ToList()
					.Zip(chequeDataCollection, (markup, chequeData) => new PrintItem(markup, chequeData.CookingPlace, false));
			}

			return Razor.ChequeModels.DeliveryStickerForRegularOrder.Create(order, productsToPrint, separateModifiersToPrint, new ChequeCommonData(), stickerNumber, stickerCount)
				.ToList()
				.Select(sticker => GetDocument(sticker, DefaultTemplates.DeliveryStickerForRegularOrder, 0))
				.ToList()
				.Zip(chequeDataCollection, (markup, chequeData) => new PrintItem(markup, chequeData.CookingPlace, false));
		}

		/// <summary>
		/// Renders a single sticker and repeats it for the number of copies computed from the item
		/// and the optional amount.
		/// </summary>
		public static IEnumerable<PrintItem> GetCookingCompleteStickerPrintItems(IKitchenOrder kitchenOrder,
			IKitchenOrderCookingItem item, IKitchenOrderModifierItem modifier, decimal? amount = null)
		{
			if (kitchenOrder == null) throw new ArgumentNullException("kitchenOrder");
			if (item == null) throw new ArgumentNullException("item");

			// When a modifier is given, it rather than the product decides the cooking place and
			// the copies count.
			CookingCompleteStickerData chequeData = new CookingCompleteStickerData(modifier ?? (IKitchenOrderItem)item);
			var sticker = Razor.ChequeModels.CookingCompleteSticker.Create(kitchenOrder, item, modifier, new ChequeCommonData());
			var customTemplates = GetCustomTemplatesFor(RazorChequeType.CookingCompleteSticker);

			var markup = customTemplates.RazorTemplate != null ?
				GetDocument(sticker, DefaultTemplates.CookingCompleteSticker, customTemplates.RazorTemplate, customTemplates.EngineVersion) :
				GetDocument(sticker, DefaultTemplates.CookingCompleteSticker, 0);

			// Zero copies yields an empty sequence, although the markup has already been rendered.
			var copiesCount = Reports.ReportTemplates.GetCopiesCount(chequeData.Item, amount);
			return Enumerable.Repeat(new PrintItem(markup, chequeData.CookingPlace, false), copiesCount);
		}

		/// <summary>
		/// Uses only Razor templates, reading the custom one straight from the settings, because
		/// GetCustomTemplatesFor has no case for this cheque type and would throw.
		/// </summary>
		public static PrintItem GetCourierRouteListItem(CourierRouteList routeList, IRestaurantSection section)
		{
			if (routeList == null) throw new ArgumentNullException(nameof(routeList));
			if (section == null) throw new ArgumentNullException(nameof(section));

			// A route list with no deliveries is rejected with ArgumentException.
			if (routeList.Deliveries.Count == 0) throw new ArgumentException("Route list must include delivery.");

			var commonData = new ChequeCommonData();
			var templateSettings = CafeSetup.Instance.ChequeTemplatesSettings;
			var sticker = Razor.ChequeModels.CourierRouteList.Create(commonData, routeList);
			var markup = GetDocument(sticker, DefaultTemplates.CourierRouteList, templateSettings.RazorTemplates.CourierRouteList,
				templateSettings.RazorTemplates.GetEngineVersion(RazorChequeType.CourierRouteList));
			return new PrintItem(markup, section, false);
		}

		public static IEnumerable<PrintItem> GetVatInvoicePrintItem(VatInvoiceParameters vatInvoiceParameters,
			IReadOnlyCollection<AbstractVatInvoiceItem> vatInvoiceItems, IReadOnlyDictionary<IPaymentType, decimal> vatPayments,
			IBaseOrder order, ICafeSession session)
		{
			if(vatInvoiceParameters == null) throw new ArgumentNullException("vatInvoiceParameters");
			if(order == null) throw new ArgumentNullException("order");
			if(session == null) throw new ArgumentNullException("session");

			var chequeData = new ChequeCommonData();
			// A closed order is printed with its closing cashier and close time. An open order
			// uses the current user and current time from ChequeCommonData.
			var user = order.CloseInfo == null ? chequeData.CurrentUser : order.CloseInfo.Cashier;
			var operationTime = order.CloseInfo?.CloseTime ?? chequeData.CurrentTime;

			var cashChequeData = new CashChequeData(false, user, operationTime, session);
			var templateSettings = CafeSetup.Instance.ChequeTemplatesSettings;
			// Like the other Razor-only documents, this reads the custom template directly from
			// the settings instead of using GetCustomTemplatesFor.
			var markup = GetDocument(Razor.ChequeModels.VatInvoice.Create(chequeData, cashChequeData, order, vatInvoiceParameters, vatInvoiceItems, vatPayments),
				DefaultTemplates.VatInvoice, templateSettings.RazorTemplates.VatInvoice,
				templateSettings.RazorTemplates.GetEngineVersion(RazorChequeType.VatInvoice));
			// Returns two identical print items sharing one rendered markup, so the invoice always
			// prints twice.
			return Enumerable.Repeat(new PrintItem(markup, order.RestaurantSection, false), 2);
		}

		public static PrintItem GetTablesReservePrintItem(IReserve reserve)
		{
			if (reserve == null) throw new ArgumentNullException("reserve");

			var chequeData = new ChequeCommonData();
			var customTemplates = GetCustomTemplatesFor(RazorChequeType.TablesReserve);
			var markup = GetMarkup(() => Xslt.TablesReserve.Create(chequeData, reserve),
						 model => model.ToXml(),
						 () => Razor.ChequeModels.TablesReserve.Create(chequeData, reserve),
						 DefaultTemplates.TablesReserve,
						 customTemplates);

			// The print section comes from the first reserved table that is not deleted. If every
			// table is deleted or none is reserved, the current group's default table is used.
			var pointTable = reserve.ReservedTables.FirstOrDefault(t => !t.Deleted) ?? Services.Config.Group.Current.DefaultTable;

			return new PrintItem(markup, pointTable.GetSection(), false);
		}

		public static PrintItem GetBanquetPreliminaryChequePrintItem(IReserve reserve)
		{
			if (reserve == null) throw new ArgumentNullException("reserve");
			// Only banquet reserves are accepted; any other reserve throws ArgumentException.
			if (!reserve.IsBanquet) throw new ArgumentException("reserve is not banquet", "reserve");

			var chequeData = new ChequeCommonData();
			var templateSettings = CafeSetup.Instance.ChequeTemplatesSettings;
			var markup = GetDocument(Razor.ChequeModels.BanquetPreliminaryCheque.Create(chequeData, reserve),
				DefaultTemplates.BanquetPreliminaryCheque, templateSettings.RazorTemplates.BanquetPreliminaryCheque,
				templateSettings.RazorTemplates.GetEngineVersion(RazorChequeType.BanquetPreliminaryCheque));
			// Prints to the section of the reserve's first table, with no check for deleted
			// tables.
			return new PrintItem(markup, reserve.ReservedTables.First.GetSection(), false);
		}

		/// <summary>
		/// This overload takes a past order DTO and pairs the Razor past-order template with the
		/// ordinary cash memo XSLT template.
		/// </summary>
		public static XElement GetCashMemoChequeMarkup(PastOrderDto order)
		{
			if (order == null) throw new ArgumentNullException(nameof(order));

			var commonData = new ChequeCommonData();
			var customTemplates = GetCustomTemplatesFor(RazorChequeType.PastOrderCashMemoCheque);
			return GetMarkup(() => Xslt.CashMemoCheque.Create(commonData, order),
				model => model.ToXml(),
				() => Razor.ChequeModels.PastOrderCashMemoCheque.Create(commonData, order),
				DefaultTemplates.PastOrderCashMemoCheque,
				customTemplates).Root;
		}

		public static XElement GetCashMemoChequeMarkup(IBaseOrder order, ICafeSession session)
		{
			if (order == null) throw new ArgumentNullException("order");
			if (session == null) throw new ArgumentNullException("session");

			var commonData = new ChequeCommonData();
			// Same cashier and time rule as the VAT invoice: values from the close info when
			// present, otherwise the current user and time.
			var user = order.CloseInfo == null ? commonData.CurrentUser : order.CloseInfo.Cashier;
			var operationTime = order.CloseInfo?.CloseTime ?? commonData.CurrentTime;
			var cashChequeData = new CashChequeData(false, user, operationTime, session);

			var customTemplates = GetCustomTemplatesFor(RazorChequeType.CashMemoCheque);

			return GetMarkup(() => Xslt.CashMemoCheque.Create(commonData, cashChequeData, order),
						 model => model.ToXml(),
						 () => Razor.ChequeModels.CashMemoCheque.Create(commonData, cashChequeData, order),
						 DefaultTemplates.CashMemoCheque,
						 customTemplates).Root;
		}

		/// <summary>
		/// Cash data is taken from the session of the given cash register, which is looked up
		/// through CafeSessions.
		/// </summary>
		internal static XElement GetPrepayChequeMarkup(bool isForReport, IUser cashier, ICashRegister cashRegister,
			bool isReturn, DateTime operationTime, IBaseOrder order, IReadOnlyCollection<(decimal, IPaymentType, CurrencyInfo, string)> prepays)
		{
			if(cashier == null) throw new ArgumentNullException(nameof(cashier));
			if(cashRegister == null) throw new ArgumentNullException(nameof(cashRegister));
			if(order == null) throw new ArgumentNullException("order");
			if (prepays == null) throw new ArgumentNullException(nameof(prepays));

			var chequeData = new ChequeCommonData();
			var cafeSession = Services.CafeSessions[cashRegister];
			var cashChequeData = new CashChequeData(isForReport, cashier, operationTime, cafeSession);
			var template = GetCustomTemplatesFor(RazorChequeType.PrepayCheque);

			// The XSLT model receives only the amount and payment type of the first prepay, while
			// the Razor model receives the whole collection. An empty collection fails at First
			// only when the XSLT branch runs.
			return GetMarkup(() => PrepayCheque.Create(chequeData, cashChequeData, isReturn, prepays.First().Item1, prepays.First().Item2, order.Waiter, order.Number),
						 model => model.ToXml(),
						 () => Razor.ChequeModels.PrepayCheque.Create(chequeData, cashChequeData, isReturn, order, prepays),
						 DefaultTemplates.PrepayCheque,
						 template).Root;
		}

		internal static XElement GetPayInOutChequeMarkup(bool isForReport, ICashRegister cashRegister, IPayInOutEvent payInOutEvent)
		{
			if(cashRegister == null) throw new ArgumentNullException(nameof(cashRegister));
			if(payInOutEvent == null) throw new ArgumentNullException(nameof(payInOutEvent));

			var chequeData = new ChequeCommonData();
			var cafeSession = Services.CafeSessions[cashRegister];
			var cashChequeData = new CashChequeData(isForReport, payInOutEvent.Cashier, payInOutEvent.Date, cafeSession);
			var template = GetCustomTemplatesFor(RazorChequeType.PayInOutCheque);

			// The XSLT model is built by PayInOutCheque.Create, and the cashier and date come from
			// the event itself rather than the current user.
			return GetMarkup(() => PayInOutCheque.Create(chequeData, cashChequeData, payInOutEvent),
						 model => model.ToXml(),
						 () => Razor.ChequeModels.PayInOut.Create(chequeData, cashChequeData, payInOutEvent),
						 DefaultTemplates.PayInOut, template).Root;
		}

		/// <summary>
		/// The order is looked up by the task's order id and may be absent. The parent order is
		/// fetched only when the order has a parent id.
		/// </summary>
		internal static XElement GetReceiptChequeMarkup(ChequeTask chequeTask, CashRegisterChequeExtensions chequeExtensions,
			bool isFullCheque, bool isForReport, ICashRegister cashRegister, IOrderPrices orderPrices)
		{
			if (chequeTask == null) throw new ArgumentNullException("chequeTask");
			if (chequeExtensions == null) throw new ArgumentNullException("chequeExtensions");
			if (cashRegister == null) throw new ArgumentNullException("cashRegister");

			var chequeData = new ChequeCommonData();
			var order = Services.FrontEntities.TryGet<IBaseOrderEntity>(chequeTask.OrderId);
			IBaseOrderEntity parentOrder = null;
			if (order?.ParentOrderId != null)
				parentOrder = Services.FrontEntities.TryGet<IBaseOrderEntity>(order.ParentOrderId.Value);

			ICafeSession cafeSession;
			// When the licence module check passes and no active session has the order's session
			// id, the register's session is used. A null order also satisfies that test, because
			// the comparison with null is always unequal.
			if (Services.License.IsBulgarianModuleActive(21071101) && Services.CafeSessions.ActiveCafeSessions.All(x => x.Id != order?.SessionId))
				cafeSession = Services.CafeSessions[cashRegister];
			else
				cafeSession = order == null || order.SessionId == Guid.Empty ?
					Services.CafeSessions[cashRegister] : Services.FrontEntities.Get<ICafeSession>(order.SessionId);

			// The cashier comes from the task's CashierId via TryGet, and the operation time from
			// the task, not from the order.
			var cashChequeData = new CashChequeData(isForReport, Services.ServerEntities.TryGet<IUser>(chequeTask.CashierId), chequeTask.OperationTime, cafeSession);
			var template = GetCustomTemplatesFor(RazorChequeType.ReceiptCheque);

			return GetMarkup(() => ReceiptCheque.Create(chequeData, cashChequeData, isFullCheque, order, chequeTask, chequeExtensions, parentOrder),
						 model => model.ToXml(),
						 () => Razor.ChequeModels.ReceiptCheque.Create(chequeData, cashChequeData, chequeTask, chequeExtensions, isFullCheque, order, orderPrices, parentOrder),
						 DefaultTemplates.ReceiptCheque,
						 template, order != null).Root;
		}

		internal static XElement GetCashRegisterChequeAdditionMarkup(IBaseOrder order, ChequeTask chequeTask, bool isForReport, ICashRegister cashRegister, OrganizationDetailsInfo organizationDetails)
		{
			if (order == null) throw new ArgumentNullException("order");
			if (chequeTask == null) throw new ArgumentNullException("chequeTask");

			var chequeData = new ChequeCommonData();
			// With an empty session id and a register given, the register's session is used,
			// falling back to Get on the empty id if the register has none. In every other case
			// the order's session is loaded.
			var cafeSession = order.SessionId == Guid.Empty && cashRegister != null ?
				Services.CafeSessions[cashRegister] ?? Services.FrontEntities.Get<ICafeSession>(order.SessionId) :
				Services.FrontEntities.Get<ICafeSession>(order.SessionId);

			var cashChequeData = new CashChequeData(isForReport, Services.ServerEntities.TryGet<IUser>(chequeTask.CashierId), chequeTask.OperationTime, cafeSession);
			var templateSettings = CafeSetup.Instance.ChequeTemplatesSettings;
			return GetDocument(Razor.ChequeModels.CashRegisterChequeAddition.Create(chequeData, cashChequeData, order, chequeTask, organizationDetails),
				DefaultTemplates.CashRegisterChequeAddition, templateSettings.RazorTemplates.CashRegisterChequeAddition,
				templateSettings.RazorTemplates.GetEngineVersion(RazorChequeType.CashRegisterChequeAddition)).Root;
		}

		/// <summary>
		/// True only when a non-blank custom Razor template is configured for the cash register
		/// cheque addition; there is no built-in alternative check here.
		/// </summary>
		internal static bool HasCashRegisterChequeAdditionMarkup()
		{
			return !CafeSetup.Instance.ChequeTemplatesSettings.RazorTemplates.CashRegisterChequeAddition.IsNullOrWhiteSpace();
		}

		public static PrintItem GetCookingCompleteChequePrintItem(IKitchenOrder order, IReadOnlyCollection<KitchenDelayedPrintingItem> cookingItems)
		{
			if (order == null) throw new ArgumentNullException("order");
			if (cookingItems == null) throw new ArgumentNullException("cookingItems");

			var chequeData = new ChequeCommonData();
			// The XSLT model factory is passed as a closure, so CookingCompleteCheque.Create runs
			// only if GetMarkup reaches the XSLT branch.
			return GetCookingCompleteChequePrintItem(order, cookingItems, chequeData, () => CookingCompleteCheque.Create(chequeData, order, cookingItems));
		}

		private static PrintItem GetCookingCompleteChequePrintItem(IKitchenOrder order, IReadOnlyCollection<KitchenDelayedPrintingItem> products, ChequeCommonData chequeCommonData, Func<RouteCookingComplete> xsltModelFactory)
		{
			if (order == null) throw new ArgumentNullException("order");
			if (products == null) throw new ArgumentNullException("products");
			if (chequeCommonData == null) throw new ArgumentNullException(nameof(chequeCommonData));
			if (xsltModelFactory == null) throw new ArgumentNullException(nameof(xsltModelFactory));				
			// An empty product list throws, because the cooking place is taken from its first
			// element.
			if (!products.Any()) throw new ArgumentException("products can't be empty.");

			var customTemplates = GetCustomTemplatesFor(RazorChequeType.CookingCompleteCheque);

			// The whole cheque prints at the kitchen of the first product's active item.
			var cookingPlace = products.First().ActiveItem.Kitchen;
			// GetCustomTemplatesFor pairs this cheque's Razor template with the service cheque
			// XSLT template.
			var markup = GetMarkup(xsltModelFactory,
						 model => model.ToXml(),
						 () => Razor.ChequeModels.CookingCompleteCheque.Create(chequeCommonData, order, products, cookingPlace),
						 DefaultTemplates.CookingCompleteCheque,
						 customTemplates);
			return new PrintItem(markup, cookingPlace, false);
		}

		public static IEnumerable<PrintItem> GetProductsMoveServiceChequePrintItems(IBaseOrder orderFrom, IBaseOrder orderTo, IPrinterCounter printerCounter)
		{
			if (orderFrom == null) throw new ArgumentNullException("orderFrom");
			if (orderTo == null) throw new ArgumentNullException("orderTo");
			if (printerCounter == null) throw new ArgumentNullException("printerCounter");

			// Only items that are already printed and not deleted in the target order are
			// included.
			var items = orderTo.Items.OfType<ICookingOrderItemBuilder>().Where(x => x.Printed() && !x.IsDeleted()).ToArray();
			// ToDictionary throws on duplicate guest ids, and the guest lookup below throws
			// KeyNotFoundException for an item whose guest is not in the order.
			var guests = orderTo.Guests.ToDictionary(guest => guest.Id);
			var chequeItems = KitchenChequeMixGroups.ToServiceChequeMixGroups(items.SelectMany(item => Product.GenerateForCookingPlaces(item, guests[item.GuestId])), orderTo, p => p.IsPrinted);
			// The XSLT factory and converter are null, so these cheques render only with a custom
			// or built-in Razor template.
			return GetKitchenChequePrintItems<RouteService, IProductsMoveServiceCheque>(
				new KitchenChequesData(new ChequeCommonData(), orderTo, chequeItems, false, false, printerCounter),
				xsltModelsFactory: null,
				xsltModelToXml:null,
				razorModelsFactory: (a) => Razor.ChequeModels.KitchenCheque.CreateProductsMoveServiceCheques(a, orderFrom));
		}

		/// <summary>
		/// Like the products move cheque this is Razor only, and the table moved from is passed to
		/// the Razor model.
		/// </summary>
		public static IEnumerable<PrintItem> GetTableChangeServiceChequePrintItems(IBaseOrder order, IEnumerable<ICookingOrderItem> items, IPrinterCounter printerCounter, ITable tableFrom)
		{
			if (order == null) throw new ArgumentNullException("order");
			if (items == null) throw new ArgumentNullException("items");
			if (printerCounter == null) throw new ArgumentNullException("printerCounter");
			if (tableFrom == null) throw new ArgumentNullException(nameof(tableFrom));

			var guests = order.Guests.ToDictionary(guest => guest.Id);
			var chequeItems = KitchenChequeMixGroups.ToServiceChequeMixGroups(items.SelectMany(item => Product.GenerateForCookingPlaces(item, guests[item.GuestId])), order, p => p.IsPrinted);
			return GetKitchenChequePrintItems<RouteService, ITableChangeServiceCheque>(
				new KitchenChequesData(new ChequeCommonData(), order, chequeItems, false, false, printerCounter),
				xsltModelsFactory: null,
				xsltModelToXml: null,
				razorModelsFactory: (a) => Razor.ChequeModels.KitchenCheque.CreateTableChangeServiceCheques(a, tableFrom));
		}

		public static IEnumerable<PrintItem> GetServiceChequePrintItems(IBaseOrder order, IReadOnlyCollection<ICookingOrderItemBuilder> items, bool isRepeatPrint, IUser currentUser, IPrinterCounter printerCounter)
		{
			if (order == null) throw new ArgumentNullException("order");
			if (items == null) throw new ArgumentNullException("items");
			if (printerCounter == null) throw new ArgumentNullException("printerCounter");

			// A repeat print takes the items already printed; a first print takes those not yet
			// printed.
			var filter = isRepeatPrint ? (Func<IProductAdapter, bool>)(p => p.IsPrinted) : p => !p.IsPrinted;
			var guests = order.Guests.ToDictionary(guest => guest.Id);
			// Only cooking places that are included in the summary service cheque, or that print
			// before cooking, receive a cheque.
			var chequeItems = KitchenChequeMixGroups.ToServiceChequeMixGroups(items.SelectMany(item => Product.GenerateForCookingPlaces(item, guests[item.GuestId])), order, filter)
				.Where(chequeItem => chequeItem.CookingPlace.IncludeInSummaryServiceCheque || chequeItem.CookingPlace.IsPrintBeforeCooking());
			var chequesData = new KitchenChequesData(new ChequeCommonData(currentUser), order, chequeItems, true, true, printerCounter);
			// Cheque ids are stamped onto the order items before rendering, so this happens even
			// if rendering later fails.
			AddChequesHashesToOrderItems(items, chequesData);
			return GetKitchenChequePrintItems<RouteService, IServiceCheque>(
				chequesData,
				xsltModelsFactory: a => KitchenCheque.CreateServiceCheques(a, isRepeatPrint),
				xsltModelToXml: model => model.ToXml(),
				razorModelsFactory: a => Razor.ChequeModels.KitchenCheque.CreateServiceCheques(a, isRepeatPrint));
		}

		/// <summary>
		/// For each cheque, adds the hash of its id to the ServiceCheques of every builder item
		/// whose entries appear in that cheque.
		/// </summary>
		private static void AddChequesHashesToOrderItems(IReadOnlyCollection<ICookingOrderItemBuilder> items, KitchenChequesData kitchenChequesData)
		{
			if (items == null) throw new ArgumentNullException("items");
			if (kitchenChequesData == null) throw new ArgumentNullException(nameof(kitchenChequesData));

			// Nothing is recorded when no cheques were produced.
			if (kitchenChequesData.IsEmpty) return;

			foreach (var item in kitchenChequesData.Cheques)
			{
				var chequeIds = item.ChequeEntries.Select(i => i.Id).ToArray();
				items
					.Where(i =>
					{
						// A compound item matches only if its primary component is in the cheque,
						// and its secondary component too when it has one.
						var compoundCookingOrderItem = i as ICompoundOrderItemBuilder;
						if (compoundCookingOrderItem != null)
						{
							return compoundCookingOrderItem.SecondaryComponent != null
								? compoundCookingOrderItem.PrimaryComponent.Id.In(chequeIds) && compoundCookingOrderItem.SecondaryComponent.Id.In(chequeIds)
								: compoundCookingOrderItem.PrimaryComponent.Id.In(chequeIds);
						}
						return i.Id.In(chequeIds);
					})
					.ForEach(i => i.ServiceCheques.Add(item.Id.GetHashCode()));
			}
		}

		public static IEnumerable<PrintItem> GetBanquetServiceChequePrintItems(IBaseOrder order, IEnumerable<ICookingOrderItem> items, bool isRepeatPrint, IPrinterCounter printerCounter)
		{
			if(order == null) throw new ArgumentNullException("order");
			if(items == null) throw new ArgumentNullException("items");
			if (printerCounter == null) throw new ArgumentNullException("printerCounter");

			// The banquet is loaded by the order's reserve id. Its number is used only by the XSLT
			// model; the Razor model does not receive it.
			var banquet = Services.FrontEntities.Get<IReserveEntity>(order.ReserveId);
			var filter = isRepeatPrint ? (Func<IProductAdapter, bool>) (p => p.IsPrinted) : p => !p.IsPrinted;
			var guests = order.Guests.ToDictionary(guest => guest.Id);
			var chequeItems = KitchenChequeMixGroups.ToServiceChequeMixGroups(items.SelectMany(item =>
				Product.GenerateForCookingPlaces(item, guests[item.GuestId])), order, filter);
			return GetKitchenChequePrintItems<RouteBanquetService, IBanquetServiceCheque>(
				new KitchenChequesData(new ChequeCommonData(), order, chequeItems, true, false, printerCounter),
				a => KitchenCheque.CreateBanquetServiceCheques(a, banquet.Number, isRepeatPrint),
				model => model.ToXml(),
				a => Razor.ChequeModels.KitchenCheque.CreateBanquetServiceCheques(a, isRepeatPrint));
		}

		public static IEnumerable<PrintItem> GetWholeCourseServeChequePrintItems(IBaseOrder order, IEnumerable<ICookingOrderItem> items, int course, IUser currentUser, IPrinterCounter printerCounter)
		{
			if(order == null) throw new ArgumentNullException("order");
			if(items == null) throw new ArgumentNullException("items");
			if (currentUser == null) throw new ArgumentNullException(nameof(currentUser));
			if (printerCounter == null) throw new ArgumentNullException("printerCounter");
			// Courses 2 to 20 inclusive are accepted; anything outside throws
			// ArgumentOutOfRangeException before grouping.
			if (course < 2 || course > 20) throw new ArgumentOutOfRangeException("course", course, string.Format("Course value cannot be less than 2 or greater than {0}.", 20));

			var guests = order.Guests.ToDictionary(guest => guest.Id);
			// Serve cheques are grouped without a printed filter, and only places that print
			// before cooking receive one.
			var chequeItems = KitchenChequeMixGroups.ToServeChequeMixGroups(items.SelectMany(item => Product.GenerateForCookingPlaces(item, guests[item.GuestId])), order)
				.Where(chequeItem => chequeItem.CookingPlace.IsPrintBeforeCooking());
			return GetKitchenChequePrintItems<RouteWholeCourseServe, IWholeCourseServeCheque>(
				new KitchenChequesData(new ChequeCommonData(currentUser), order, chequeItems, true, false, printerCounter),
				a => KitchenCheque.CreateWholeCourseServeCheques(a, course),
				model => model.ToXml(),
				a => Razor.ChequeModels.KitchenCheque.CreateWholeCourseServeCheques(a, course));
		}

		public static IEnumerable<PrintItem> GetProductsServeChequePrintItems(IBaseOrder order, IEnumerable<ICookingOrderItem> items, IPrinterCounter printerCounter)
		{
			if(order == null) throw new ArgumentNullException("order");
			if(items == null) throw new ArgumentNullException("items");
			if (printerCounter == null) throw new ArgumentNullException("printerCounter");

			var guests = order.Guests.ToDictionary(guest => guest.Id);
			var chequeItems = KitchenChequeMixGroups.ToServeChequeMixGroups(items.SelectMany(item => Product.GenerateForCookingPlaces(item, guests[item.GuestId])), order)
				.Where(chequeItem => chequeItem.CookingPlace.IsPrintBeforeCooking());
			return GetKitchenChequePrintItems<RouteProductsServe, IProductsServeCheque>(
				new KitchenChequesData(new ChequeCommonData(), order, chequeItems, true, false, printerCounter),
				KitchenCheque.CreateProductsServeCheques,
				model => model.ToXml(),
				Razor.ChequeModels.KitchenCheque.CreateProductsServeCheques);
		}

		/// <summary>
		/// A null delete reason throws; an empty string is accepted and passed to both models.
		/// </summary>
		public static IEnumerable<PrintItem> GetDeleteProductsServiceChequePrintItems(IBaseOrder order, IEnumerable<ICookingOrderItem> items, string deleteReason, IPrinterCounter printerCounter)
		{
			if(order == null) throw new ArgumentNullException("order");
			if(items == null) throw new ArgumentNullException("items");
			if(deleteReason == null) throw new ArgumentNullException("deleteReason");
			if (printerCounter == null) throw new ArgumentNullException("printerCounter");

			var guests = order.Guests.ToDictionary(guest => guest.Id);
			var chequeItems = KitchenChequeMixGroups.ToDeleteProductsChequeMixGroups(items.SelectMany(item => Product.GenerateForCookingPlaces(item, guests[item.GuestId])), order)
				.Where(chequeItem => chequeItem.CookingPlace.IsPrintBeforeCooking());
			return GetKitchenChequePrintItems<RouteDeleteProducts, IDeleteProductsServiceCheque>(
				new KitchenChequesData(new ChequeCommonData(), order, chequeItems, false, false, printerCounter),
				 a => KitchenCheque.CreateDeleteProductsCheques(a, deleteReason),
				model => model.ToXml(),
				a => Razor.ChequeModels.KitchenCheque.CreateDeleteProductsCheques(a, deleteReason));
		}

		public static IEnumerable<PrintItem> GetDeleteModifiersServiceChequePrintItems(IBaseOrder order, IList<IChoiceBindingEntry> modifiers, string deleteReason, IPrinterCounter printerCounter)
		{
			if (order == null) throw new ArgumentNullException("order");
			if (modifiers == null) throw new ArgumentNullException("modifiers");
			if (deleteReason == null) throw new ArgumentNullException("deleteReason");
			if (printerCounter == null) throw new ArgumentNullException("printerCounter");

			// The parent must be the single product whose modifier list contains the first
			// modifier. Single throws when none or more than one product matches, and an empty
			// list fails at index 0.
			var parent = order.Items.OfType<IProductOrderItem>().Single(item => item.ChoiceBindingEntries.Contains(modifiers[0]));
			// Every further modifier must belong to the same parent, otherwise ArgumentException
			// is thrown.
			if (modifiers.Skip(1).Any(modifier => !parent.ChoiceBindingEntries.Contains(modifier)))
				throw new ArgumentException("Modifiers must have same parent");

			var chequeItems = KitchenChequeMixGroups.ToDeleteModifiersChequeMixGroups(Product.GenerateForCookingPlaces(parent, modifiers).ToList(), order)
				.Where(chequeItem => chequeItem.CookingPlace.IsPrintBeforeCooking());
			// Cheque data that contains a product entry is replaced through WithEntries with the
			// deleted modifiers. Cheque data without a product entry passes through unchanged.
			Func<KitchenChequeData, KitchenChequeData> modifyKicthenChequeDataBeforePrint = (chequeData) =>
			{
				if (!chequeData.ChequeEntries.Any(entry => entry is IProductOrderItem))
					return chequeData;
				return chequeData.WithEntries(modifiers);
			};

			return GetKitchenChequePrintItems<RouteDeleteModifiers, IDeleteModifiersServiceCheque>(
				new KitchenChequesData(new ChequeCommonData(), order, chequeItems, false, false, printerCounter, modifyKicthenChequeDataBeforePrint),
				 a => KitchenCheque.CreateDeleteModifiersCheques(a, deleteReason),
				model => model.ToXml(),
				a => Razor.ChequeModels.KitchenCheque.CreateDeleteModifiersCheques(a, deleteReason));
		}

		/// <summary>
		/// Shared renderer for all kitchen service cheques. Each rendered cheque is paired by
		/// position with chequesData.Cheques, so the model factories must return models in the same
		/// order.
		/// </summary>
		private static IEnumerable<PrintItem> GetKitchenChequePrintItems<TXsltModel, TRazorModel>(
			KitchenChequesData chequesData,
			Func<KitchenChequesData, IEnumerable<TXsltModel>> xsltModelsFactory,
			Func<TXsltModel, XDocument> xsltModelToXml,
			Func<KitchenChequesData, IEnumerable<TRazorModel>> razorModelsFactory)
			where TRazorModel : class, ITemplateRootModel
		{
			// An empty set returns at once, without reading settings or calling any factory.
			if (chequesData.IsEmpty) return Enumerable.Empty<PrintItem>();

			// Every kind of kitchen cheque uses the service cheque templates, so one custom Razor
			// service template covers move, delete, serve and banquet cheques alike.
			var customTemplates = GetCustomTemplatesFor(RazorChequeType.ServiceCheque);
			if (customTemplates.RazorTemplate != null)
				return razorModelsFactory(chequesData)
					.ToList()
					.Select(cheque => GetDocument(cheque, DefaultTemplates.ServiceCheque, customTemplates.RazorTemplate, customTemplates.EngineVersion))
					.ToList()
					.Zip(chequesData.Cheques, (markup, chequeData) => new PrintItem(markup, chequeData.CookingPlace, false));
			// Callers that pass a null XSLT factory never reach XSLT, whatever template is
			// configured.
			if (xsltModelsFactory != null && IsXsltTemplateValid(customTemplates.XsltTemplate))
			{
				var xcheques = xsltModelsFactory(chequesData)
					.ToList()
					.Select(cheque => XslRunner.TryGetDocument(xsltModelToXml(cheque), customTemplates.XsltTemplate))
					.ToList();
				// As with stickers, XSLT output is used only if every cheque rendered. Otherwise
				// the whole batch falls back to the built-in Razor template, so one batch never
				// mixes engines.
				if (xcheques.All(markup => markup != null))
					return xcheques.Zip(chequesData.Cheques, (markup, chequeData) => new PrintItem(markup, chequeData.CookingPlace, false));
			}
			return razorModelsFactory(chequesData)
					.ToList()
					.Select(cheque => GetDocument(cheque, DefaultTemplates.ServiceCheque, 0))
					.ToList()
					.Zip(chequesData.Cheques, (markup, chequeData) => new PrintItem(markup, chequeData.CookingPlace, false));
		}

		/// <summary>
		/// The models arrive as Lazy values, so only the one the selected branch needs is ever
		/// built.
		/// </summary>
		public static XElement GetBraratroCardShortChequeMarkup(Lazy<RouteBraratroCardShort> xsltBraratroCardShort,
			Lazy<IBraratroCardShortCheque> razorBraratroCardShort)
		{
			if (xsltBraratroCardShort == null) throw new ArgumentNullException("xsltBraratroCardShort");
			if (razorBraratroCardShort == null) throw new ArgumentNullException(nameof(razorBraratroCardShort));

			// The short card cheque has its own Razor template but shares the card cheque XSLT
			// template.
			var customTemplates = GetCustomTemplatesFor(RazorChequeType.BraratroCardShort);
			return GetMarkup(() => xsltBraratroCardShort.Value,
						 model => model.ToXml(),
						 () => razorBraratroCardShort.Value,
						 DefaultTemplates.BraratroCardShort,
						 customTemplates).Root;
		}

		public static XElement GetBraratroCardChequeMarkup(Lazy<RouteBraratroCard> xsltBraratroCard, Lazy<IBraratroCardCheque> razorBraratroCard)
		{
			if (xsltBraratroCard == null) throw new ArgumentNullException("xsltBraratroCard");
			if (razorBraratroCard == null) throw new ArgumentNullException(nameof(razorBraratroCard));

			var customTemplates = GetCustomTemplatesFor(RazorChequeType.BraratroCardCheque);

			return GetMarkup(() => xsltBraratroCard.Value,
						 model => model.ToXml(),
						 () => razorBraratroCard.Value,
						 DefaultTemplates.BraratroCard,
						 customTemplates).Root;
		}

		/// <summary>
		/// Chooses the rendering path: a custom Razor template wins, then a valid XSLT template
		/// when checkXslt is true, then the built-in Razor template. Each model factory runs only
		/// in the branch that uses it.
		/// </summary>
		private static XDocument GetMarkup<TXsltModel, TRazorModel>(Func<TXsltModel> xsltModelFactory, Func<TXsltModel, XDocument> xsltModelToXml,
			Func<TRazorModel> razorModelFactory, string razorDefaultTemplate, Templates customTemplates, bool checkXslt = true)
			where TRazorModel : class, ITemplateRootModel
		{
			if (customTemplates.RazorTemplate != null)
				return GetDocument(razorModelFactory(), razorDefaultTemplate, customTemplates.RazorTemplate, customTemplates.EngineVersion);

			if (checkXslt && IsXsltTemplateValid(customTemplates.XsltTemplate))
			{
				// XslRunner.TryGetDocument returning null means the XSLT rendering failed, and
				// control drops to the built-in Razor template below.
				var result = XslRunner.TryGetDocument(xsltModelToXml(xsltModelFactory()), customTemplates.XsltTemplate);
				if (result != null) return result;
			}

			// The built-in template always runs with engine version 0; the configured engine
			// version applies only to custom Razor templates.
			return GetDocument(razorModelFactory(), razorDefaultTemplate, 0);
		}

		private static bool IsXsltTemplateValid(string template)
		{
			// A null template counts as absent. Any other string is checked by
			// XslRunner.IsTemplateInvalid before it is used.
			return template != null && !XslRunner.IsTemplateInvalid(template);
		}

		/// <summary>
		/// Maps a cheque type to its custom Razor template, its XSLT template and the engine
		/// version configured for that type. Several types share one XSLT template; for example
		/// prepay, pay-in/out and receipt cheques all use the cash cheque one.
		/// </summary>
		private static Templates GetCustomTemplatesFor(RazorChequeType chequeType)
		{
			var templateSettings = CafeSetup.Instance.ChequeTemplatesSettings;
			var engineVersion = templateSettings.RazorTemplates.GetEngineVersion(chequeType);
			switch (chequeType)
			{
				case RazorChequeType.BillCheque:
					return new Templates(templateSettings.RazorTemplates.BillCheque, templateSettings.XsltTemplates.BillCheque, engineVersion);
				case RazorChequeType.CashMemoCheque:
					return new Templates(templateSettings.RazorTemplates.CashMemoCheque, templateSettings.XsltTemplates.CashMemoCheque, engineVersion);
				case RazorChequeType.CookingCompleteCheque:
					return new Templates(templateSettings.RazorTemplates.CookingCompleteCheque, templateSettings.XsltTemplates.ServiceCheque, engineVersion);
				case RazorChequeType.DeliveryBillCheque:
					return new Templates(templateSettings.RazorTemplates.DeliveryBillCheque, templateSettings.XsltTemplates.DeliveryBill, engineVersion);
				case RazorChequeType.DeliveryStickerCheque:
					return new Templates(templateSettings.RazorTemplates.DeliverySticker, templateSettings.XsltTemplates.DeliverySticker, engineVersion);
				case RazorChequeType.DeliveryStickerForRegularOrder:
					// These sticker types have no XSLT setting, so the XSLT slot is null and
					// IsXsltTemplateValid rejects it.
					return new Templates(templateSettings.RazorTemplates.DeliveryStickerForRegularOrder, null, engineVersion);
				case RazorChequeType.CookingCompleteSticker:
					return new Templates(templateSettings.RazorTemplates.CookingCompleteSticker, null, engineVersion);
				case RazorChequeType.BraratroCardCheque:
					return new Templates(templateSettings.RazorTemplates.BraratroCard, templateSettings.XsltTemplates.BraratroCardCheque, engineVersion);
				case RazorChequeType.BraratroCardShort:
					return new Templates(templateSettings.RazorTemplates.BraratroCardShort, templateSettings.XsltTemplates.BraratroCardCheque, engineVersion);
				case RazorChequeType.PastOrderCashMemoCheque:
					return new Templates(templateSettings.RazorTemplates.PastOrderCashMemoCheque, templateSettings.XsltTemplates.CashMemoCheque, engineVersion);
				case RazorChequeType.PayInOutCheque:
					return new Templates(templateSettings.RazorTemplates.PayInOut, templateSettings.XsltTemplates.CashCheque, engineVersion);
				case RazorChequeType.PrepayCheque:
					return new Templates(templateSettings.RazorTemplates.PrepayCheque, templateSettings.XsltTemplates.CashCheque, engineVersion);
				case RazorChequeType.PriceTicket:
					return new Templates(templateSettings.RazorTemplates.PriceTicket, templateSettings.XsltTemplates.PriceTicket, engineVersion);
				case RazorChequeType.ReceiptCheque:
					return new Templates(templateSettings.RazorTemplates.ReceiptCheque, templateSettings.XsltTemplates.CashCheque, engineVersion);
				case RazorChequeType.ServiceCheque:
					return new Templates(templateSettings.RazorTemplates.ServiceCheque, templateSettings.XsltTemplates.ServiceCheque, engineVersion);
				case RazorChequeType.TablesReserve:
					return new Templates(templateSettings.RazorTemplates.TablesReserve, templateSettings.XsltTemplates.TablesReserveInfo, engineVersion);
				// Types without a case here, such as the courier route list or VAT invoice, throw.
				// Their methods read the settings directly instead.
				default:
					throw new ArgumentOutOfRangeException("chequeType");
			}
		}

		/// <summary>
		/// Resolves ServiceFactory.Instance on every access rather than holding a reference.
		/// </summary>
		private static IServiceFactory Services
		{
			get { return ServiceFactory.Instance; }
		}

		/// <summary>
		/// Reads Value only when it has not been created yet, which runs the lazy factory at most
		/// once.
		/// </summary>
		private static void EnsureValueCreated<T>(this Lazy<T> lazyValue)
		{
			if (!lazyValue.IsValueCreated)
				_ = lazyValue.Value;
		}

		/// <summary>
		/// Renders a model with a custom template while the built-in template is also supplied to
		/// RazorRunner. The model is saved for preview first when that is enabled.
		/// </summary>
		private static XDocument GetDocument(ITemplateRootModel model, string defaultTemplate, string customTemplate, int engineVersion)
		{
			SaveChequePreviewDataIfNeed(model);
			return RazorRunner.GetDocument(model, defaultTemplate, customTemplate, engineVersion);
		}

		/// <summary>
		/// Renders a model with a single template, used here for the built-in defaults with engine
		/// version 0.
		/// </summary>
		private static XDocument GetDocument(ITemplateRootModel model, string template, int engineVersion)
		{
			SaveChequePreviewDataIfNeed(model);
			return RazorRunner.GetDocument(model, template, engineVersion);
		}

		/// <summary>
		/// Does nothing unless the SaveChequePreviewData setting is on. Any failure while saving is
		/// logged and swallowed, so printing goes on.
		/// </summary>
		private static void SaveChequePreviewDataIfNeed(ITemplateRootModel model)
		{
			if (!Services.Config.SaveChequePreviewData) return;

			// The timestamp has one-second resolution, so two models of the same type saved within
			// one second write to the same file, and WriteAllText keeps only the last.
			var timestamp = DateTime.Now.ToString("yyyyMMddHHmmss");
			var rootPath = Path.Combine(HomePathHelper.HomePath, "PreviewResource");
			try
			{
				Directory.CreateDirectory(rootPath);
				// Chooses by reflection the public static ChequeSerializer method whose first
				// parameter type accepts this model, and calls it to get the text. None or several
				// matches make Single throw, and so does a parameterless method at index 0; the
				// catch below handles each case.
				var text = (string)typeof(ChequeSerializer).GetMethods(BindingFlags.Public | BindingFlags.Static)
					.Single(x => x.GetParameters()[0].ParameterType.IsInstanceOfType(model)).Invoke(null, new object[] { model });
				// File name is the timestamp, then the model's runtime type name, then the xml
				// extension, under PreviewResource in the home path.
				File.WriteAllText(Path.Combine(rootPath, $"{timestamp}.{model.GetType().Name}.xml"), text);
			}
			catch (Exception e)
			{
				Log.Error($"Error while saving cheque preview data.", e);
			}
		}

		/// <summary>
		/// Fetches the logger from LogFactory on every access.
		/// </summary>
		private static ILog Log
		{
			get { return LogFactory.Instance.GetLogger(typeof (ChequeTemplates)); }
		}

		/// <summary>
		/// Holds the custom Razor template, the custom XSLT template and the Razor engine version
		/// for one cheque type; a null string means that template is not configured.
		/// </summary>
		private struct Templates
		{
			internal Templates(string razorTemplate, string xsltTemplate, int engineVersion)
				: this()
			{
				RazorTemplate = razorTemplate;
				XsltTemplate = xsltTemplate;
				EngineVersion = engineVersion;
			}

			internal string RazorTemplate { get; }
			internal int EngineVersion { get; }
			internal string XsltTemplate { get; }

			/// <summary>
			/// Equality compares only the two template strings and ignores EngineVersion, so values
			/// that differ only in engine version are equal.
			/// </summary>
			private bool Equals(Templates other)
			{
				return string.Equals(RazorTemplate, other.RazorTemplate) && string.Equals(XsltTemplate, other.XsltTemplate);
			}

			public override bool Equals(object obj)
			{
				if (ReferenceEquals(null, obj)) return false;
				return obj is Templates && Equals((Templates) obj);
			}

			public override int GetHashCode()
			{
				unchecked
				{
					// Combines the two string hashes as (razor * 397) ^ xslt, with 0 for null; for
					// example hashes 1 and 2 give 397 ^ 2 = 399. EngineVersion is left out,
					// consistent with Equals.
					return ((RazorTemplate != null ? RazorTemplate.GetHashCode() : 0)*397) ^ (XsltTemplate != null ? XsltTemplate.GetHashCode() : 0);
				}
			}
		}
	}
}
