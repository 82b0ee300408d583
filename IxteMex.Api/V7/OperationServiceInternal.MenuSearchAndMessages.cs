extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.Attributes;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMexApiV7::IxteMex.Api.Data.Search;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMexApiV7::IxteMex.Api.Editors;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.UI;
using IxteMex.Api.V7.Data.Brd;
using IxteMex.Api.V7.Data.Orders;
using IxteMex.Common;
using IxteMex.Api.V7.Data;
using Brarovo.Telemetry;
using ICity = Brarovo.CashServer.Services.Data.ICity;
using IGroup = IxteMexApiV7::IxteMex.Api.Data.Assortment.IGroup;
using IGroupChoiceBinding = IxteMexApiV7::IxteMex.Api.Data.Assortment.IGroupChoiceBinding;
using IGroupModifier = IxteMexApiV7::IxteMex.Api.Data.Assortment.IGroupModifier;
using IModifierSchema = Brarovo.CashServer.Services.Data.IModifierSchema;
using IProduct = IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct;
using IProductCategory = IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductCategory;
using IProductSize = IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductSize;
using IQuickMenuPage = IxteMexApiV7::IxteMex.Api.Data.Assortment.IQuickMenuPage;
using IRestaurantSection = IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.IRestaurantSection;
using ISimpleChoiceBinding = IxteMexApiV7::IxteMex.Api.Data.Assortment.ISimpleChoiceBinding;
using ISimpleModifier = IxteMexApiV7::IxteMex.Api.Data.Assortment.ISimpleModifier;
using IStreetEntity = Brarovo.CashServer.Services.Data.IStreetEntity;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using Brarovo.CashServer.Services.Data;
using IProductGroup = IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductGroup;
using ICompoundItemTemplate = IxteMexApiV7::IxteMex.Api.Data.Assortment.ICompoundItemTemplate;
using IPriceCategory = IxteMexApiV7::IxteMex.Api.Data.Orders.IPriceCategory;
using IProductScale = IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductScale;
using IDeliveryOrder = IxteMexApiV7::IxteMex.Api.Data.Orders.IDeliveryOrder;
using IDeliveryOrderEntity = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity;
using Microsoft.Extensions.Logging;
using System.Data.SqlTypes;
using Brarovo.CrossPlatformUtils;
using Brarovo.Telemetry;
using Brarovo.Common.Abstability;
using IStreet = IxteMexApiV7::IxteMex.Api.Data.Brd.IStreet;
using SearchType = IxteMexApiV7::IxteMex.Api.Data.Search.SearchType;

namespace IxteMex.Api.V7
{
	using IxteMexApiV7::IxteMex.Api;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		// ReSharper disable PossibleMultipleEnumeration

		#region IOperationServiceInternal members

		IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetSimpleModifiers(IProduct product, IPriceCategory priceCategory)
		{
			if (product == null)
				throw new ArgumentNullException("product");

			// Argument objects are resolved to their sources before PreventDisposing is entered. A
			// lookup failure therefore throws without recording a metric. Every method here
			// follows this order except those that need credentials; GetUser runs inside the
			// block.
			var productSource = GetProductSource(product);
			// A null price category is passed on as null rather than rejected; only the product is
			// required.
			var priceCategorySource = priceCategory == null ? null : GetPriceCategorySource(priceCategory);
			using (PreventDisposing())
			{
				
				// The metric is recorded only after argument validation and source lookup succeed,
				// so rejected calls are never counted. It is recorded before the work itself, so a
				// call that fails later is still counted once. The tags carry the API version and
				// the plugin's name and version.
				BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetSimpleModifiers), new Dictionary<string, object> { ["ApiVersion"] = "V7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
				// A new Projector is created for each call, so nothing projected is shared between
				// calls.
				var p = new Projector();
				// ToList runs inside the using block so the lazy Select is enumerated while
				// PreventDisposing is held. Returning the bare query would project the entities
				// after the scope has been released.
				return GetSimpleModifiers(productSource, priceCategorySource).Select(e => p.CreateFrom(e)).ToList();
			}
		}

		IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetGroupModifiers(IProduct product, IPriceCategory priceCategory)
		{
			if (product == null)
				throw new ArgumentNullException("product");

			var productSource = GetProductSource(product);
			var priceCategoryFront = priceCategory == null ? null : GetPriceCategorySource(priceCategory);
			using (PreventDisposing())
			{
				
				BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetGroupModifiers), new Dictionary<string, object> { ["ApiVersion"] = "V7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
				var p = new Projector();
				// Group modifiers are projected with the resolved price category, unlike simple
				// modifiers, whose projection takes only the entity. A null category reaches the
				// projector as null.
				return GetGroupModifiers(productSource, priceCategoryFront).Select(e => p.CreateFrom(e, priceCategoryFront)).ToList();
			}
		}

		IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetCommonSimpleModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)
		{
			if (compoundItemTemplate == null)
				throw new ArgumentNullException("compoundItemTemplate");

			var compoundItemTemplateSource = GetCompoundItemTemplateSource(compoundItemTemplate);
			var priceCategorySource = priceCategory == null ? null : GetPriceCategorySource(priceCategory);
			using (PreventDisposing())
			{
				
				BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetCommonSimpleModifiers), new Dictionary<string, object> { ["ApiVersion"] = "V7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
				var p = new Projector();
				return GetCommonSimpleModifiers(compoundItemTemplateSource, priceCategorySource).Select(e => p.CreateFrom(e)).ToList();
			}
		}

		IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetCommonGroupModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)
		{
			if (compoundItemTemplate == null)
				throw new ArgumentNullException("compoundItemTemplate");

			var compoundItemTemplateSource = GetCompoundItemTemplateSource(compoundItemTemplate);
			var priceCategoryFront = priceCategory == null ? null : GetPriceCategorySource(priceCategory);
			using (PreventDisposing())
			{
				
				BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetCommonGroupModifiers), new Dictionary<string, object> { ["ApiVersion"] = "V7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
				var p = new Projector();
				return GetCommonGroupModifiers(compoundItemTemplateSource, priceCategoryFront).Select(e => p.CreateFrom(e, priceCategoryFront)).ToList();
			}
		}

		IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetSplittableSimpleModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)
		{
			if (compoundItemTemplate == null)
				throw new ArgumentNullException("compoundItemTemplate");

			var compoundItemTemplateSource = GetCompoundItemTemplateSource(compoundItemTemplate);
			var priceCategorySource = priceCategory == null ? null : GetPriceCategorySource(priceCategory);
			using (PreventDisposing())
			{
				
				BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetSplittableSimpleModifiers), new Dictionary<string, object> { ["ApiVersion"] = "V7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
				var p = new Projector();
				return GetSplittableSimpleModifiers(compoundItemTemplateSource, priceCategorySource).Select(e => p.CreateFrom(e)).ToList();
			}
		}

		IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetSplittableGroupModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)
		{
			if (compoundItemTemplate == null)
				throw new ArgumentNullException("compoundItemTemplate");

			var compoundItemTemplateSource = GetCompoundItemTemplateSource(compoundItemTemplate);
			var priceCategoryFront = priceCategory == null ? null : GetPriceCategorySource(priceCategory);
			using (PreventDisposing())
			{
				
				BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetSplittableGroupModifiers), new Dictionary<string, object> { ["ApiVersion"] = "V7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
				var p = new Projector();
				return GetSplittableGroupModifiers(compoundItemTemplateSource, priceCategoryFront).Select(e => p.CreateFrom(e, priceCategoryFront)).ToList();
			}
		}

		HierarchicalMenu IOperationServiceInternal.GetHierarchicalMenu()
		{
			using (PreventDisposing())
			{
				
				BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetHierarchicalMenu), new Dictionary<string, object> { ["ApiVersion"] = "V7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
				
				// This takes no arguments, so there is nothing to validate before the lock; the
				// menu is built entirely inside it.
				return GetHierarchicalMenu();
			}
		}

		IReadOnlyList<IQuickMenuPage> IOperationServiceInternal.GetQuickMenu(IRestaurantSection restaurantSection, DayOfWeek dayOfWeek)
		{
			if (restaurantSection == null)
				throw new ArgumentNullException("restaurantSection");
			var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);

			using (PreventDisposing())
			{
				
				BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetQuickMenu), new Dictionary<string, object> { ["ApiVersion"] = "V7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
				
				// The day of week is an enum and is passed through without a range check.
				return GetQuickMenu(restaurantSectionSource, dayOfWeek);
			}
		}

		byte[] IOperationServiceInternal.TryGetProductMenuImage(IProduct product)
		{
			if (product == null)
				throw new ArgumentNullException("product");

			var productSource = GetProductSource(product);
			using (PreventDisposing())
			{
				
				BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.TryGetProductMenuImage), new Dictionary<string, object> { ["ApiVersion"] = "V7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
				
				return GetProductMenuImage(productSource);
			}
		}

		byte[] IOperationServiceInternal.TryGetProductGroupMenuImage(IProductGroup productGroup)
		{
			if (productGroup == null)
				throw new ArgumentNullException("productGroup");

			var productGroupSource = GetProductGroupSource(productGroup);
			using (PreventDisposing())
			{
				
				BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.TryGetProductGroupMenuImage), new Dictionary<string, object> { ["ApiVersion"] = "V7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
				
				// Product groups use the same GetProductMenuImage overload name as products. The
				// result is returned as is, so a missing image is whatever that call yields.
				return GetProductMenuImage(productGroupSource);
			}
		}

		Dictionary<IProduct, decimal> IOperationServiceInternal.GetProductsRemainingAmounts()
		{
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetProductsRemainingAmounts), new Dictionary<string, object> { ["ApiVersion"] = "V7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
				// The dictionary is returned directly from the internal call without projection.
				return GetProductsRemainingAmounts();
			}
		}

		bool IOperationServiceInternal.IsProductSellingRestricted(IProduct product)
		{
			if (product == null)
				throw new ArgumentNullException("product");
				
			var productSource = GetProductSource(product);
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.IsProductSellingRestricted), new Dictionary<string, object> { ["ApiVersion"] = "V7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
				return IsProductSellingRestricted(productSource);
			}
		}

		decimal IOperationServiceInternal.GetPrice(IProduct product, IProductSize productSize, IPriceCategory priceCategory, DateTime pricingTime)
		{
			// Optional size and category become null sources when absent; pricingTime is passed
			// through unchanged.
			var productSource = GetProductSource(product);
			var productSizeSource = productSize == null ? null : GetProductSizeSource(productSize);
			var priceCategorySource = priceCategory == null ? null : GetPriceCategorySource(priceCategory);
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetPrice), new Dictionary<string, object> { ["ApiVersion"] = "V7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
				return GetPrice(productSource, productSizeSource, priceCategorySource, pricingTime);
			}
		}

		IReadOnlyList<IStreet> IOperationServiceInternal.GetAllStreets()
		{
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetAllStreets), new Dictionary<string, object> { ["ApiVersion"] = "V7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
				var p = new Projector();
				// All streets come from the common entity service, while GetActiveStreets reads
				// the not-deleted streets from the street service. Both are materialized inside
				// the lock.
				return Services.CommonEntities.GetAllStreets().Select(e => p.CreateFrom(e)).ToList();
			}
		}

		IReadOnlyList<IStreet> IOperationServiceInternal.GetActiveStreets()
		{
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetActiveStreets), new Dictionary<string, object> { ["ApiVersion"] = "V7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
				var p = new Projector();
				return Services.Streets.GetAllNotDeleted().Select(e => p.CreateFrom(e)).ToList();
			}
		}

		IReadOnlyList<IStreet> IOperationServiceInternal.SearchStreets(string query, SearchType searchType, StreetFields fields,
			IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.Brd.ICity> cities)
		{
			// Only the query is required; searchType and fields are enum values and are passed
			// through as given.
			if (query == null)
				throw new ArgumentNullException("query");

			// A null city list stays null. Otherwise every city is converted before the lock is
			// taken, so one unresolvable city fails the whole search before any metric is
			// recorded.
			var citiesFront = cities == null ? null : cities.Select(o => GetCitySource(o)).ToList();
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.SearchStreets), new Dictionary<string, object> { ["ApiVersion"] = "V7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
				var p = new Projector();
				return SearchStreets(query, searchType, fields, citiesFront).Select(e => p.CreateFrom(e)).ToList();
			}
		}

		IReadOnlyList<IClient> IOperationServiceInternal.SearchClients(ICredentials credentials, string query, SearchType searchType, ClientFields fields)
		{
			if (credentials == null)
				throw new ArgumentNullException("credentials");

			if (query == null)
				throw new ArgumentNullException("query");

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.SearchClients), new Dictionary<string, object> { ["ApiVersion"] = "V7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
				// Credentials are resolved to a user inside the lock, after the metric. A failed
				// user lookup is therefore still counted as a SearchClients call.
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling SearchClients operation", plugin.Name);
				var p = new Projector();
				return SearchCustomers(userSource, query, searchType, fields).Select(e => p.CreateFrom(e)).ToList();
			}
		}

		IReadOnlyList<IProductSize> IOperationServiceInternal.GetProductScaleSizes(IProductScale productScale)
		{
			if (productScale == null)
				throw new ArgumentNullException("productScale");
			var productScaleSource = GetProductScaleSource(productScale);

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetProductScaleSizes), new Dictionary<string, object> { ["ApiVersion"] = "V7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
				var p = new Projector();
				// The sizes are materialized inside the lock, as with every projected list here.
				return GetProductScaleSizes(productScaleSource).Select(e => p.CreateFrom(e)).ToList();
			}
		}

		IReadOnlyList<IDeliveryOrder> IOperationServiceInternal.GetRelatedDeliveryOrders(IDeliveryOrder delivery)
		{
			if (delivery == null)
				throw new ArgumentNullException("delivery");
			var source = GetDeliveryOrderSource(delivery);

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetRelatedDeliveryOrders), new Dictionary<string, object> { ["ApiVersion"] = "V7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
				var p = new Projector();
				// Related deliveries are projected with an empty Maybe customer, so no customer
				// entity is attached to the returned orders.
				return GetRelatedDeliveryOrders(source).Select(e => p.CreateFrom(e, default(Maybe<ICustomerEntity>))).ToList();
			}
		}

		ISubmittedEntities IOperationServiceInternal.SubmitChanges(ICredentials credentials, IEditSession editSession)
		{
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (editSession == null) throw new ArgumentNullException("editSession");

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.SubmitChanges), new Dictionary<string, object> { ["ApiVersion"] = "V7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
				// The user is resolved inside the lock, so invalid credentials are reported after
				// the metric has been recorded.
				var userSource = GetUser(credentials);
				return SubmitChanges(userSource, editSession);
			}
		}

#if REPEAT_OF_OperationServiceInternal
		// a repeat: the built copy stands in OperationServiceInternal.MessagesPrintingAndCooking.cs
		IEditSession IOperationServiceInternal.CreateEditSession()
		{
			// Edit sessions may only be opened from the constructor call or from a context whose
			// flags include plugin init or an event handler. The flags are tested bitwise, so a
			// combined value passes if it holds either bit. Any other extension point gets
			// InvalidOperationException before the lock is taken or the metric is recorded.
			if (extensionPoint != ExtensionPoints.ConstructorInvoke
				&& (extensionPoint & (ExtensionPoints.PluginInit | ExtensionPoints.EventHandler)) == ExtensionPoints.None)
			{
				throw new InvalidOperationException(
					String.Format("Method “CreateEditSession” cannot be called using operation service of {0} event handler.", extensionPoint)
				);
			}

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.CreateEditSession), new Dictionary<string, object> { ["ApiVersion"] = "V7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
				
				return CreateEditSession();
			}
		}

		void IOperationServiceInternal.AddErrorMessage(string message, string sender, TimeSpan? timeout)
		{
			if (message == null) throw new ArgumentNullException("message");
			if (sender == null) throw new ArgumentNullException("sender");

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.AddErrorMessage), new Dictionary<string, object> { ["ApiVersion"] = "V7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
				Log.DebugFormat("Plugin “{0}” is calling AddErrorMessage operation", plugin.Name);
				AddErrorMessageImpl(message, sender, timeout);
			}
		}

		void IOperationServiceInternal.AddWarningMessage(string message, string sender, TimeSpan? timeout)
		{
			if (message == null) throw new ArgumentNullException("message");
			if (sender == null) throw new ArgumentNullException("sender");

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.AddWarningMessage), new Dictionary<string, object> { ["ApiVersion"] = "V7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
				Log.DebugFormat("Plugin “{0}” is calling AddWarningMessage operation", plugin.Name);
				AddWarningMessageImpl(message, sender, timeout);
			}
		}

		void IOperationServiceInternal.AddNotificationMessage(string message, string sender, TimeSpan? timeout)
		{
			if (message == null) throw new ArgumentNullException("message");
			if (sender == null) throw new ArgumentNullException("sender");

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.AddNotificationMessage), new Dictionary<string, object> { ["ApiVersion"] = "V7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
				Log.DebugFormat("Plugin “{0}” is calling AddNotificationMessage operation", plugin.Name);
				AddNotificationMessageImpl(message, sender, timeout);
			}
		}
#endif

		void IOperationServiceInternal.PrintOrderItems(ICredentials credentials, IOrder order, IReadOnlyList<IOrderCookingItem> orderItems)
		{
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (order == null) throw new ArgumentNullException("order");
			if (orderItems == null) throw new ArgumentNullException("orderItems");
				
			// Printing is allowed only from the constructor call or from a context carrying the
			// cook-ready-items handler flag. The null checks above run first, so a null argument
			// always surfaces as ArgumentNullException, whatever the extension point.
			if (extensionPoint != ExtensionPoints.ConstructorInvoke
				&& (extensionPoint & ExtensionPoints.CookReadyItemsEventHandler) == ExtensionPoints.None
				)
			{
				throw new InvalidOperationException(
					String.Format("Method “PrintOrderItems” cannot be called using operation service of {0} event handler.", extensionPoint)
				);
			}

			// The order is resolved before the lock. The cooking items are passed on as given,
			// without conversion.
			var orderSource = GetOrderSource(order);
			
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.PrintOrderItems), new Dictionary<string, object> { ["ApiVersion"] = "V7", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
				// The user is resolved after the metric and inside the lock, as in SubmitChanges.
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PrintOrderItems operation", plugin.Name);
				PrintOrderItems(user, orderSource, orderItems);
			}
		}

		#endregion
	}
}
