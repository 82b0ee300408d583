/*
 * Explicit implementations of the plugin-facing IOperationServiceInternal members for reading
 * removal and donation types, products, modifiers, menus, menu images and stop-list amounts, and
 * for editing the stop list. Most wrappers follow one path: log a trace, reject null required
 * arguments, turn each API object into its source object through a Get...Source helper, and enter
 * a PreventDisposing scope. Inside that scope they call a same-named overload of this class and,
 * for list results, map each item through a fresh Projector into a materialized list. Methods that
 * change the stop list first turn the credentials into a user with GetUser, inside the scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.V9Preview5.Data;
using JetBrains.Annotations;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Extensions;
using Data_IMainMenu = IxteMex.Api.Data.DataTransferObjects.HierarchicalMenu;

namespace IxteMex.Api.V9Preview5
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Returns removal types that are not deleted and whose IsAvailableForManualInFront flag is
		/// set; the filter is passed to GetAllNotDeleted, so it is applied by that query.
		/// </summary>
		[NotNull]
		IReadOnlyList<IRemovalType> IOperationServiceInternal.GetActiveRemovalTypes()
		{
			Log.Trace("Start method GetActiveRemovalTypes");
			// Everything that touches Services runs inside the PreventDisposing scope, and ToList
			// is called before the scope ends. Because Select is lazy, building the list later
			// would run the projection outside the scope.
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetActiveRemovalTypes operation",
					plugin.Name);
				var projector = new Projector();
				// AsEnumerable makes the Select after it a LINQ to Objects call, so
				// Projector.CreateFrom is never part of the ServerEntities query.
				var result = Services
					.ServerEntities
					.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRemovalType>(x => x.IsAvailableForManualInFront)
					.AsEnumerable()
					.Select(e => projector.CreateFrom(e))
					.ToList();
				Log.Trace("End method GetActiveRemovalTypes with " + result.Count() + " items");

				return result;
			}
		}

		/// <summary>
		/// Returns the donation types that the GetDonationTypesCompatibleWith overload finds for
		/// the order's source, each projected for the plugin.
		/// </summary>
		[NotNull]
		IReadOnlyList<IDonationType> IOperationServiceInternal.GetDonationTypesCompatibleWith([NotNull] IOrder order)
		{
			Log.Trace($"Start method GetDonationTypesCompatibleWith with argument(s) order={order} ");

			if (order == null)
				throw new ArgumentNullException(nameof(order));

			// The order is turned into its source before PreventDisposing is entered, so a failing
			// lookup throws before the scope opens.
			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetDonationTypesCompatibleWith operation",
					plugin.Name);
				var projector = new Projector();
				var result = GetDonationTypesCompatibleWith(orderSource).Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace("End method GetDonationTypesCompatibleWith with " + result.Count() + " items");

				return result;
			}
		}

		/// <summary>
		/// Returns the active products from the GetActiveProducts overload, each projected into an
		/// IProduct; no plugin name is logged here.
		/// </summary>
		[NotNull]
		IReadOnlyList<IProduct> IOperationServiceInternal.GetActiveProducts()
		{
			Log.Trace("Start method GetActiveProducts");
			using (PreventDisposing())
			{
				var projector = new Projector();
				var result = GetActiveProducts().Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace("End method GetActiveProducts with " + result.Count() + " items");

				return result;
			}
		}

		/// <summary>
		/// Same as GetActiveProducts but reads the GetAllProducts overload, with no active filter
		/// at this level.
		/// </summary>
		[NotNull]
		IReadOnlyList<IProduct> IOperationServiceInternal.GetAllProducts()
		{
			Log.Trace("Start method GetAllProducts");
			using (PreventDisposing())
			{
				var projector = new Projector();
				var result = GetAllProducts().Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace("End method GetAllProducts with " + result.Count() + " items");

				return result;
			}
		}

		[NotNull]
		IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetSimpleModifiers([NotNull] IProduct product, [CanBeNull] IPriceCategory priceCategory)
		{
			Log.Trace($"Start method GetSimpleModifiers with argument(s) product={product} priceCategory={priceCategory} ");

			if (product == null)
				throw new ArgumentNullException(nameof(product));

			var productSource = GetProductSource(product);
			// A null price category is not an error: it stays null and is passed to the overload
			// unchanged.
			var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			using (PreventDisposing())
			{
				var projector = new Projector();
				var result = GetSimpleModifiers(productSource, priceCategorySource).Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace("End method GetSimpleModifiers with " + result.Count() + " items");

				return result;
			}
		}

		/// <summary>
		/// Unlike simple modifiers, group modifiers also pass the price category into the
		/// projection. With priceCategory null, priceCategoryFront is null both in the lookup and
		/// in each CreateFrom call.
		/// </summary>
		[NotNull]
		IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetGroupModifiers([NotNull] IProduct product, [CanBeNull] IPriceCategory priceCategory)
		{
			Log.Trace($"Start method GetGroupModifiers with argument(s) product={product} priceCategory={priceCategory} ");

			if (product == null)
				throw new ArgumentNullException(nameof(product));

			var productSource = GetProductSource(product);
			var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			using (PreventDisposing())
			{
				var projector = new Projector();
				var result = GetGroupModifiers(productSource, priceCategoryFront).Select(e => projector.CreateFrom(e, priceCategoryFront)).ToList();
				Log.Trace("End method GetGroupModifiers with " + result.Count() + " items");

				return result;
			}
		}

		/// <summary>
		/// Modifiers common to a compound item template; the template is turned into its source
		/// object (held as modifierSchema) before the lookup.
		/// </summary>
		[NotNull]
		IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetCommonSimpleModifiers([NotNull] ICompoundItemTemplate compoundItemTemplate, [CanBeNull] IPriceCategory priceCategory)
		{
			Log.Trace($"Start method GetCommonSimpleModifiers with argument(s) compoundItemTemplate={compoundItemTemplate} priceCategory={priceCategory} ");

			if (compoundItemTemplate == null)
				throw new ArgumentNullException(nameof(compoundItemTemplate));

			var modifierSchema = GetCompoundItemTemplateSource(compoundItemTemplate);
			var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			using (PreventDisposing())
			{
				var projector = new Projector();
				var result = GetCommonSimpleModifiers(modifierSchema, priceCategorySource).Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace("End method GetCommonSimpleModifiers with " + result.Count() + " items");
				return result;
			}
		}

		/// <summary>
		/// Group variant of the common modifiers; priceCategoryFront goes to both the lookup and
		/// the projector, as in GetGroupModifiers.
		/// </summary>
		[NotNull]
		IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetCommonGroupModifiers([NotNull] ICompoundItemTemplate compoundItemTemplate, [CanBeNull] IPriceCategory priceCategory)
		{
			Log.Trace($"Start method GetCommonGroupModifiers with argument(s) compoundItemTemplate={compoundItemTemplate} priceCategory={priceCategory} ");

			if (compoundItemTemplate == null)
				throw new ArgumentNullException(nameof(compoundItemTemplate));

			var modifierSchema = GetCompoundItemTemplateSource(compoundItemTemplate);
			var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			using (PreventDisposing())
			{
				var projector = new Projector();
				var result = GetCommonGroupModifiers(modifierSchema, priceCategoryFront).Select(e => projector.CreateFrom(e, priceCategoryFront)).ToList();
				Log.Trace("End method GetCommonGroupModifiers with " + result.Count() + " items");

				return result;
			}
		}

		/// <summary>
		/// Splittable simple modifiers of a compound item template; the price category is used only
		/// by the lookup, not by the projection.
		/// </summary>
		[NotNull]
		IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetSplittableSimpleModifiers([NotNull] ICompoundItemTemplate compoundItemTemplate, [CanBeNull] IPriceCategory priceCategory)
		{
			Log.Trace($"Start method GetSplittableSimpleModifiers with argument(s) compoundItemTemplate={compoundItemTemplate} priceCategory={priceCategory} ");

			if (compoundItemTemplate == null)
				throw new ArgumentNullException(nameof(compoundItemTemplate));

			var modifierSchema = GetCompoundItemTemplateSource(compoundItemTemplate);
			var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			using (PreventDisposing())
			{
				var projector = new Projector();
				var result = GetSplittableSimpleModifiers(modifierSchema, priceCategorySource).Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace("End method GetSplittableSimpleModifiers with " + result.Count() + " items");

				return result;
			}
		}

		/// <summary>
		/// Splittable group modifiers; the price category reaches both the lookup and CreateFrom,
		/// matching the other group methods.
		/// </summary>
		[NotNull]
		IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetSplittableGroupModifiers([NotNull] ICompoundItemTemplate compoundItemTemplate,
			[CanBeNull] IPriceCategory priceCategory)
		{
			Log.Trace($"Start method GetSplittableGroupModifiers with argument(s) compoundItemTemplate={compoundItemTemplate} priceCategory={priceCategory} ");

			if (compoundItemTemplate == null)
				throw new ArgumentNullException(nameof(compoundItemTemplate));

			var modifierSchema = GetCompoundItemTemplateSource(compoundItemTemplate);
			var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			using (PreventDisposing())
			{
				var projector = new Projector();
				var result = GetSplittableGroupModifiers(modifierSchema, priceCategoryFront).Select(e => projector.CreateFrom(e, priceCategoryFront)).ToList();
				Log.Trace("End method GetSplittableGroupModifiers with " + result.Count() + " items");

				return result;
			}
		}

		/// <summary>
		/// Returns the overload's menu object as is, with no projection, and may return null.
		/// String concatenation writes a null result to the log as an empty string.
		/// </summary>
		[CanBeNull]
		Data_IMainMenu IOperationServiceInternal.GetHierarchicalMenu()
		{
			Log.Trace("Start method GetHierarchicalMenu");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetHierarchicalMenu operation",
					plugin.Name);
				var result = GetHierarchicalMenu();
				Log.Trace("End method GetHierarchicalMenu with " + result);

				return result;
			}
		}

		/// <summary>
		/// The section is turned into its source before the scope opens; dayOfWeek is passed
		/// through unchanged, and the overload's page list is returned without projection.
		/// </summary>
		[NotNull]
		IReadOnlyList<IQuickMenuPage> IOperationServiceInternal.GetQuickMenu([NotNull] IRestaurantSection restaurantSection, DayOfWeek dayOfWeek)
		{
			Log.Trace($"Start method GetQuickMenu with argument(s) restaurantSection={restaurantSection} dayOfWeek={dayOfWeek} ");

			if (restaurantSection == null)
				throw new ArgumentNullException(nameof(restaurantSection));

			var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetQuickMenu operation",
					plugin.Name);
				var result = GetQuickMenu(restaurantSectionSource, dayOfWeek);
				Log.Trace("End method GetQuickMenu with " + result);
				return result;
			}
		}

		/// <summary>
		/// May return null. The trace writes the array's type name rather than its bytes, because
		/// concatenation uses ToString.
		/// </summary>
		[CanBeNull]
		byte[] IOperationServiceInternal.TryGetProductMenuImage([NotNull] IProduct product)
		{
			Log.Trace($"Start method TryGetProductMenuImage with argument(s) product={product} ");

			if (product == null)
				throw new ArgumentNullException(nameof(product));

			var productSource = GetProductSource(product);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling TryGetProductMenuImage operation",
					plugin.Name);
				var result = GetProductMenuImage(productSource);
				Log.Trace("End method TryGetProductMenuImage with " + result);
				return result;
			}
		}

		/// <summary>
		/// Uses the same GetProductMenuImage name as the product method, called with the group's
		/// source object; the overload is chosen by that argument's type.
		/// </summary>
		[CanBeNull]
		byte[] IOperationServiceInternal.TryGetProductGroupMenuImage([NotNull] IProductGroup productGroup)
		{
			Log.Trace($"Start method TryGetProductGroupMenuImage with argument(s) productGroup={productGroup} ");

			if (productGroup == null)
				throw new ArgumentNullException(nameof(productGroup));

			var productGroupSource = GetProductGroupSource(productGroup);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling TryGetProductGroupMenuImage operation",
					plugin.Name);
				var result = GetProductMenuImage(productGroupSource);
				Log.Trace("End method TryGetProductGroupMenuImage with " + result);
				return result;
			}
		}

		/// <summary>
		/// Maps each product and size pair to its remaining amount and an optional DateTime from
		/// the tuple. The dictionary is returned without projection and may be null; its trace
		/// shows only the type name.
		/// </summary>
		[CanBeNull]
		Dictionary<ProductAndSize, (decimal amount, DateTime? exculdeUntil)> IOperationServiceInternal.GetStopListProductsRemainingAmounts()
		{
			Log.Trace("Start method GetStopListProductsRemainingAmounts");
			using (PreventDisposing())
			{
				var result = GetStopListProductsRemainingAmounts();
				Log.Trace("End method GetStopListProductsRemainingAmounts with " + result);

				return result;
			}
		}

		/// <summary>
		/// Clears the stop list on behalf of the user that GetUser resolves from the credentials.
		/// The credentials are not written to the trace.
		/// </summary>
		void IOperationServiceInternal.ClearStopList([NotNull] ICredentials credentials)
		{
			Log.Trace("Start method ClearStopList");

			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			using (PreventDisposing())
			{
				// The user is looked up inside the PreventDisposing scope, unlike the product and
				// size sources in the other stop-list methods, which are resolved before it.
				var userSource = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling ClearStopList operation",
					plugin.Name);

				ClearStopList(userSource);

				Log.Trace("End method ClearStopList");
			}
		}

		/// <summary>
		/// Credentials are checked before product, so when both are null the ArgumentNullException
		/// names credentials.
		/// </summary>
		void IOperationServiceInternal.RemoveProductFromStopList([NotNull] IProduct product, [CanBeNull] IProductSize productSize, [NotNull] ICredentials credentials)
		{
			Log.Trace($"Start method RemoveProductFromStopList with argument(s) product={product} productSize={productSize} ");
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (product == null)
				throw new ArgumentNullException(nameof(product));

			var productSource = GetProductSource(product);
			// A null productSize is not an error: it is passed to the overload as a null size
			// source.
			var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;
			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling RemoveProductFromStopList operation",
					plugin.Name);

				RemoveProductFromStopList(userSource, productSource, productSizeSource);

				Log.Trace("End method RemoveProductFromStopList");
			}
		}

		/// <summary>
		/// The pairs are handed to the overload as raw API objects, with no per-item source
		/// conversion and no Debug line naming the plugin.
		/// </summary>
		void IOperationServiceInternal.RemoveProductsFromStopList(IReadOnlyList<(IProduct, IProductSize)> productsWithSizes, ICredentials credentials)
		{
			Log.Trace($"Start method RemoveProductsFromStopList with argument(s) productsWithSizes within {productsWithSizes.Count()} items ");
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (productsWithSizes == null)
				throw new ArgumentNullException(nameof(productsWithSizes));

			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);

				RemoveProductsFromStopList(userSource, productsWithSizes);

				Log.Trace("End method RemoveProductsFromStopList");
			}
		}

		/// <summary>
		/// Sets the remaining stop-list amount for a product and optional size. amount is passed
		/// through with no range check at this level; credentials are checked first and the user is
		/// resolved inside the scope.
		/// </summary>
		void IOperationServiceInternal.SetStopListProductRemainingAmount([NotNull] IProduct product, [CanBeNull] IProductSize productSize, decimal amount, [NotNull] ICredentials credentials)
		{
			Log.Trace($"Start method SetStopListProductRemainingAmount with argument(s) product={product} productSize={productSize} amount={amount} ");
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (product == null)
				throw new ArgumentNullException(nameof(product));

			var productSource = GetProductSource(product);
			var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;
			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling SetStopListProductRemainingAmount operation",
					plugin.Name);

				SetStopListProductRemainingAmount(userSource, productSource, productSizeSource, amount);

				Log.Trace("End method SetStopListProductRemainingAmount");
			}
		}
	}
}
