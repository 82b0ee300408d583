/*
 * Explicit V7 implementations of the plugin-facing operation service, each one a thin wrapper over
 * a same-named class member that works on server-side objects. Every call first writes a trace
 * line tagged with a new Guid. It then rejects null required arguments and turns the API objects
 * it was given into their server-side counterparts. Inside a PreventDisposing scope it records a
 * metric tagged with API version and plugin name and version, and fetches server data. List
 * results are projected into API types through a new Data.Projector per call and materialized. A
 * closing trace line repeats the Guid and reports the item count or result.
 */
extern alias IxteMexApiV7;
#pragma warning disable 0618

using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IProduct = IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct;
using Brarovo.Telemetry;

namespace IxteMex.Api.V7
{
	using IxteMexApiV7::IxteMex.Api;
	/// <inheritdoc cref="IOperationService"/>
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Unlike the other list methods, this one queries server entities directly: it takes every
		/// not-deleted removal type whose IsAvailableForManualInFront flag is set.
		/// </summary>
		IReadOnlyList<IRemovalType> IOperationServiceInternal.GetActiveRemovalTypes()
		{
			// The Guid appears in both the start and end trace lines, so the two lines of one call
			// can be paired even when calls from several plugins interleave in the log.
			var id = Guid.NewGuid();

			Log.Trace(string.Format("Start method {0} from plugin “{1}” ({2})", nameof(IOperationService.GetActiveRemovalTypes), plugin.Name, id));
			// The scope returned by PreventDisposing is disposed when the block exits, whether by
			// return or by exception, so the query and projection below always run inside it.
			using (PreventDisposing())
			{
				// One metric is recorded per call, named after the API method and tagged with "V7"
				// and the calling plugin's name and version; the same tag set is used by every
				// method here.
				BrarovoMetrics.RecordWithTags(nameof(IOperationService.GetActiveRemovalTypes), new Dictionary<string, object>
				{
					["ApiVersion"] = "V7",
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				});

				// A fresh projector is created per call, so whatever it holds while converting is
				// never shared between calls or threads.
				var projector = new Data.Projector();
				// AsEnumerable makes the following Select run as in-memory LINQ rather than
				// through the query provider. ToList then materializes the result, so the returned
				// list is detached from the query and its Count can be logged.
				var activeRemovalTypes = Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRemovalType>(x => x.IsAvailableForManualInFront)
							.AsEnumerable()
							.Select(e => projector.CreateFrom(e))
							.ToList();

				Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} items ({3})",
										nameof(IOperationService.GetActiveRemovalTypes),
										plugin.Name,
										activeRemovalTypes.Count,
										id));

				return activeRemovalTypes;
			}
		}

		/// <summary>
		/// Requires an order; the compatibility rule itself belongs to the private overload that
		/// takes the order's server-side source.
		/// </summary>
		IReadOnlyList<IDonationType> IOperationServiceInternal.GetDonationTypesCompatibleWith(IOrder order)
		{
			var id = Guid.NewGuid();
			// The start line is written before the null check, so a call with a null order is
			// still traced; string.Format renders the null Id as an empty string.
			Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) order=\"{2}\" ({3})",
									nameof(IOperationService.GetDonationTypesCompatibleWith), plugin.Name, order?.Id, id));

			// A null argument throws before the metric is recorded and before the PreventDisposing
			// scope is entered, so rejected calls produce a start trace but no metric and no end
			// trace.
			if (order == null) throw new ArgumentNullException(nameof(order));
			// The order is resolved outside the scope, so any exception from this lookup also
			// propagates without a metric being recorded.
			var orderSource = GetOrderSource(order);

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(IOperationService.GetDonationTypesCompatibleWith), new Dictionary<string, object>
				{
					["ApiVersion"] = "V7",
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				});

				var projector = new Data.Projector();
				// The call binds to the class member that takes the server-side order, not to this
				// explicit interface method, so there is no recursion.
				var donationTypes = GetDonationTypesCompatibleWith(orderSource).Select(e => projector.CreateFrom(e))
																			   .ToList();

				Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} items ({3})",
										nameof(IOperationService.GetDonationTypesCompatibleWith), plugin.Name, donationTypes.Count, id));
				return donationTypes;
			}
		}

		/// <summary>
		/// Returns the active products converted to API objects; the selection of which products
		/// count as active lives in the parameterless class member called below.
		/// </summary>
		IReadOnlyList<IProduct> IOperationServiceInternal.GetActiveProducts()
		{
			var id = Guid.NewGuid();

			Log.Trace(string.Format("Start method {0} from plugin “{1}” ({2})", nameof(IOperationService.GetActiveProducts), plugin.Name, id));
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(IOperationService.GetActiveProducts), new Dictionary<string, object>
				{
					["ApiVersion"] = "V7",
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				});

				var projector = new Data.Projector();
				// An explicit interface implementation cannot be called by simple name inside the
				// class, so GetActiveProducts() here resolves to the class's own member.
				var activeProducts = GetActiveProducts()
							.Select(e => projector.CreateFrom(e))
							.ToList();

				Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} items ({3})",
										nameof(IOperationService.GetActiveProducts),
										plugin.Name,
										activeProducts.Count,
										id));

				return activeProducts;
			}
		}

		/// <summary>
		/// Same shape as GetActiveProducts, but the class member called below supplies all
		/// products.
		/// </summary>
		IReadOnlyList<IProduct> IOperationServiceInternal.GetAllProducts()
		{
			var id = Guid.NewGuid();

			Log.Trace(string.Format("Start method {0} from plugin “{1}” ({2})", nameof(IOperationService.GetAllProducts), plugin.Name, id));
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(IOperationService.GetAllProducts), new Dictionary<string, object>
				{
					["ApiVersion"] = "V7",
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				});

				var projector = new Data.Projector();
				// Each product is projected one by one and the list is materialized before the end
				// trace, so the logged count equals the returned count.
				var allProducts = GetAllProducts().Select(e => projector.CreateFrom(e)).ToList();

				Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} items ({3})",
										nameof(IOperationService.GetAllProducts),
										plugin.Name,
										allProducts.Count,
										id));

				return allProducts;
			}
		}

		/// <summary>
		/// The product is required and the price category is optional.
		/// </summary>
		IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetSimpleModifiers(IProduct product, IPriceCategory priceCategory)
		{
			var id = Guid.NewGuid();
			Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) product=\"{2}\" priceCategory=\"{3}\" ({4})",
									nameof(IOperationService.GetSimpleModifiers), plugin.Name, product?.Id, priceCategory?.Id, id));

			if (product == null) throw new ArgumentNullException(nameof(product));
			var productSource = GetProductSource(product);

			// A null price category is passed through as null rather than rejected. For example,
			// GetSimpleModifiers(p, null) resolves only p and calls the class member with a null
			// second argument.
			var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(IOperationService.GetSimpleModifiers), new Dictionary<string, object>
				{
					["ApiVersion"] = "V7",
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				});

				var projector = new Data.Projector();
				// Simple modifiers are projected without the price category, unlike the
				// group-modifier methods below.
				var simpleModifiers = GetSimpleModifiers(productSource, priceCategorySource)
								.Select(e => projector.CreateFrom(e))
								.ToList();

				Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} items ({3})",
										nameof(IOperationService.GetSimpleModifiers), plugin.Name, simpleModifiers.Count, id));
				return simpleModifiers;
			}
		}

		/// <summary>
		/// Mirrors GetSimpleModifiers, except that the resolved price category is also handed to
		/// the projector.
		/// </summary>
		IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetGroupModifiers(IProduct product, IPriceCategory priceCategory)
		{
			var id = Guid.NewGuid();
			Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) product=\"{2}\" priceCategory=\"{3}\" ({4})",
									nameof(IOperationService.GetGroupModifiers), plugin.Name, product?.Id, priceCategory?.Id, id));

			if (product == null) throw new ArgumentNullException(nameof(product));
			var productSource = GetProductSource(product);

			// This resolved price category, possibly null, is used twice: for the query and for
			// projecting each group modifier.
			var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(IOperationService.GetGroupModifiers), new Dictionary<string, object>
				{
					["ApiVersion"] = "V7",
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				});

				var projector = new Data.Projector();
				var groupModifiers = GetGroupModifiers(productSource, priceCategoryFront)
								.Select(e => projector.CreateFrom(e, priceCategoryFront))
								.ToList();

				Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} items ({3})",
										nameof(IOperationService.GetGroupModifiers), plugin.Name, groupModifiers.Count, id));
				return groupModifiers;
			}
		}

		/// <summary>
		/// Works on a compound item template instead of a product; the template is required and the
		/// price category is optional.
		/// </summary>
		IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetCommonSimpleModifiers(ICompoundItemTemplate compoundItemTemplate,
																						   IPriceCategory priceCategory)
		{
			var id = Guid.NewGuid();
			Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) compoundItemTemplate=\"{2}\" priceCategory=\"{3}\" ({4})",
									nameof(IOperationService.GetCommonSimpleModifiers), plugin.Name, compoundItemTemplate?.Id, priceCategory?.Id, id));

			if (compoundItemTemplate == null) throw new ArgumentNullException(nameof(compoundItemTemplate));
			// The template is resolved to its server-side counterpart before entering the scope; a
			// failure here propagates without a metric.
			var modifierSchemaSource = GetCompoundItemTemplateSource(compoundItemTemplate);

			var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(IOperationService.GetCommonSimpleModifiers), new Dictionary<string, object>
				{
					["ApiVersion"] = "V7",
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				});

				var projector = new Data.Projector();
				// Only the selection passed to the class member differs from
				// GetSplittableSimpleModifiers; projection again ignores the price category.
				var commonSimpleModifiers = GetCommonSimpleModifiers(modifierSchemaSource, priceCategorySource)
								.Select(e => projector.CreateFrom(e))
								.ToList();

				Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} items ({3})",
										nameof(IOperationService.GetCommonSimpleModifiers), plugin.Name, commonSimpleModifiers.Count, id));
				return commonSimpleModifiers;
			}
		}

		/// <summary>
		/// Group-modifier counterpart of GetCommonSimpleModifiers.
		/// </summary>
		IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetCommonGroupModifiers(ICompoundItemTemplate compoundItemTemplate,
																						 IPriceCategory priceCategory)
		{
			var id = Guid.NewGuid();
			Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) compoundItemTemplate=\"{2}\" priceCategory=\"{3}\" ({4})",
									nameof(IOperationService.GetCommonGroupModifiers), plugin.Name, compoundItemTemplate?.Id, priceCategory?.Id, id));

			if (compoundItemTemplate == null) throw new ArgumentNullException(nameof(compoundItemTemplate));
			var modifierSchemaSource = GetCompoundItemTemplateSource(compoundItemTemplate);

			var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(IOperationService.GetCommonGroupModifiers), new Dictionary<string, object>
				{
					["ApiVersion"] = "V7",
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				});

				var projector = new Data.Projector();
				// As in GetGroupModifiers, the resolved price category goes to both the query and
				// every projection.
				var commonGroupModifiers = GetCommonGroupModifiers(modifierSchemaSource, priceCategoryFront)
								.Select(e => projector.CreateFrom(e, priceCategoryFront))
								.ToList();

				Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} items ({3})",
										nameof(IOperationService.GetCommonGroupModifiers), plugin.Name, commonGroupModifiers.Count, id));
				return commonGroupModifiers;
			}
		}

		/// <summary>
		/// Same argument rules as GetCommonSimpleModifiers, but it returns the splittable simple
		/// modifiers for the template.
		/// </summary>
		IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetSplittableSimpleModifiers(ICompoundItemTemplate compoundItemTemplate,
																							   IPriceCategory priceCategory)
		{
			var id = Guid.NewGuid();
			Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) compoundItemTemplate=\"{2}\" priceCategory=\"{3}\" ({4})",
									nameof(IOperationService.GetSplittableSimpleModifiers), plugin.Name, compoundItemTemplate?.Id, priceCategory?.Id, id));

			if (compoundItemTemplate == null) throw new ArgumentNullException(nameof(compoundItemTemplate));
			var modifierSchemaSource = GetCompoundItemTemplateSource(compoundItemTemplate);

			var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(IOperationService.GetSplittableSimpleModifiers), new Dictionary<string, object>
				{
					["ApiVersion"] = "V7",
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				});

				var projector = new Data.Projector();
				var simpleModifiers = GetSplittableSimpleModifiers(modifierSchemaSource, priceCategorySource)
								.Select(e => projector.CreateFrom(e))
								.ToList();

				Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} items ({3})",
										nameof(IOperationService.GetSplittableSimpleModifiers), plugin.Name, simpleModifiers.Count, id));
				return simpleModifiers;
			}
		}

		/// <summary>
		/// Group-modifier counterpart of GetSplittableSimpleModifiers.
		/// </summary>
		IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetSplittableGroupModifiers(ICompoundItemTemplate compoundItemTemplate,
																							 IPriceCategory priceCategory)
		{
			var id = Guid.NewGuid();
			Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) compoundItemTemplate=\"{2}\" priceCategory=\"{3}\" ({4})",
									nameof(IOperationService.GetSplittableGroupModifiers), plugin.Name, compoundItemTemplate?.Id, priceCategory?.Id, id));

			if (compoundItemTemplate == null) throw new ArgumentNullException(nameof(compoundItemTemplate));
			var modifierSchemaSource = GetCompoundItemTemplateSource(compoundItemTemplate);

			var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(IOperationService.GetSplittableGroupModifiers), new Dictionary<string, object>
				{
					["ApiVersion"] = "V7",
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				});

				var projector = new Data.Projector();
				// The projector receives the same possibly-null price category that was used for
				// the query.
				var groupModifiers = GetSplittableGroupModifiers(modifierSchemaSource, priceCategoryFront)
								.Select(e => projector.CreateFrom(e, priceCategoryFront))
								.ToList();

				Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} items ({3})",
										nameof(IOperationService.GetSplittableGroupModifiers), plugin.Name, groupModifiers.Count, id));
				return groupModifiers;
			}
		}

		/// <summary>
		/// Takes no arguments; the menu comes back from the class member as-is, with no projector
		/// step.
		/// </summary>
		HierarchicalMenu IOperationServiceInternal.GetHierarchicalMenu()
		{
			var id = Guid.NewGuid();

			Log.Trace(string.Format("Start method {0} from plugin “{1}” ({2})", nameof(IOperationService.GetHierarchicalMenu), plugin.Name, id));
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(IOperationService.GetHierarchicalMenu), new Dictionary<string, object>
				{
					["ApiVersion"] = "V7",
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				});

				var menu = GetHierarchicalMenu();

				// Here the end trace logs the menu itself rather than a count; string.Format uses
				// its ToString, and a null menu prints as an empty string.
				Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} ({3})", nameof(IOperationService.GetHierarchicalMenu), plugin.Name, menu, id));
				return menu;
			}
		}

		/// <summary>
		/// The restaurant section is required; dayOfWeek is an enum value passed on unchecked, so
		/// an out-of-range cast value reaches the class member.
		/// </summary>
		IReadOnlyList<IQuickMenuPage> IOperationServiceInternal.GetQuickMenu(IRestaurantSection restaurantSection, DayOfWeek dayOfWeek)
		{
			var id = Guid.NewGuid();
			Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) restaurantSection=\"{2}\" dayOfWeek=\"{3}\" ({4})",
									nameof(IOperationService.GetQuickMenu), plugin.Name, restaurantSection?.Id, dayOfWeek, id));

			if (restaurantSection == null) throw new ArgumentNullException(nameof(restaurantSection));
			// The section is resolved before entering the scope, so a null or unresolvable section
			// throws without a metric.
			var restaurantSectionCs = GetRestaurantSectionSource(restaurantSection);

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(IOperationService.GetQuickMenu), new Dictionary<string, object>
				{
					["ApiVersion"] = "V7",
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				});

				// The quick menu pages are returned exactly as the class member produced them,
				// without a projection step.
				var quickMenu = GetQuickMenu(restaurantSectionCs, dayOfWeek);

				Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} ({3})",
										nameof(IOperationService.GetQuickMenu), plugin.Name, quickMenu, id));
				// The end trace formats the returned list with ToString, which for an ordinary
				// list prints its type name, not its pages or their count.
				return quickMenu;
			}
		}

		/// <summary>
		/// The product is required; the image bytes come from the class member GetProductMenuImage
		/// on the resolved product.
		/// </summary>
		byte[] IOperationServiceInternal.TryGetProductMenuImage(IProduct product)
		{
			var id = Guid.NewGuid();
			Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) product=\"{2}\" ({3})",
									nameof(IOperationService.TryGetProductMenuImage), plugin.Name, product?.Id, id));

			if (product == null) throw new ArgumentNullException(nameof(product));
			var productSource = GetProductSource(product);

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(IOperationService.TryGetProductMenuImage), new Dictionary<string, object>
				{
					["ApiVersion"] = "V7",
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				});

				var image = GetProductMenuImage(productSource);

				// Formatting a byte array with string.Format prints its type name, not its
				// contents or length, and a null result prints as an empty string.
				Log.Trace(string.Format("End method {0} from plugin “{1}” with {2} ({3})",
										nameof(IOperationService.TryGetProductMenuImage), plugin.Name, image, id));
				return image;
			}
		}
	}
}
