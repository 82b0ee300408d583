/*
 * Lets plugins query product and product-group data and authenticate by PIN through the V7
 * operation service interface. Each query turns the plugin-side entity into its server-side
 * counterpart, projects the server data back into API objects with a fresh Projector, and returns
 * a new list or object. The methods come in pairs: the Get variants use GetProductSource or
 * GetProductGroupSource and do not check the result for null, while the Try variants use the
 * TryGet lookups and return null when no server entity is found. When trace logging is on, each
 * call writes a start line and an end line that share a per-call GUID.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net.Core;
using Brarovo.Framework.Common.Log;
using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.V7.Data;

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V7
{
	using IxteMexApiV7::IxteMex.Api;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		#region IOperationServiceInternal Members

		IReadOnlyList<IRestaurantSection> IOperationServiceInternal.TryGetIncludedInMenuSectionsByProduct(IProduct product)
		{
			// The trace level is read once and reused, so the GUID and the interpolated messages
			// are built only when tracing is on.
			var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			// The id ties the start and end trace lines of one call together; when tracing is off
			// it stays empty and is never written.
			string operationRequestId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (isTraceEnabled)
			{
				// The null-conditional is needed because the argument check comes after this line;
				// a null product is logged with an empty id and then rejected.
				Log.Trace($"Start method TryGetIncludedInMenuSectionsByProduct from plugin “{plugin.Name}” with product=\"{product?.Id}\" ({operationRequestId})");
			}

			// The check sits after the start trace, so a rejected call still leaves a start line
			// but no end line.
			if (product == null) throw new ArgumentNullException(nameof(product));

			// A null lookup ends the call with null rather than an empty list, so callers can tell
			// an unresolved product from one with no sections.
			Brarovo.CashServer.Services.Data.IProduct serverProduct = TryGetProductSource(product);
			if (serverProduct == null)
			{
				if (isTraceEnabled)
				{
					Log.Trace($"End method TryGetIncludedInMenuSectionsByProduct from plugin “{plugin.Name}” with null ({operationRequestId})");
				}
				return null;
			}

			var projector = new Projector();
			// Copying into a List runs the projection once, inside this call, so the count in the
			// end trace matches what the caller receives.
			var result = new List<IRestaurantSection>(serverProduct.GetIncludedInMenuSections().Select(e => projector.CreateFrom(e)));

			if (isTraceEnabled)
			{
				Log.Trace($"End method TryGetIncludedInMenuSectionsByProduct from plugin “{plugin.Name}” with {result.Count} items ({operationRequestId})");
			}

			return result;

		}

		/// <summary>
		/// Unlike the Try variant, this method does not check the lookup result for null; an
		/// unknown product is handled however GetProductSource handles it.
		/// </summary>
		IReadOnlyList<IProductSize> IOperationServiceInternal.GetDisabledSizesByProduct(IProduct product)
		{
			var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string operationRequestId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (isTraceEnabled)
			{
				Log.Trace($"Start method GetDisabledSizesByProduct from plugin “{plugin.Name}” with product=\"{product?.Id}\" ({operationRequestId})");
			}

			if (product == null) throw new ArgumentNullException(nameof(product));

			Brarovo.CashServer.Services.Data.IProduct serverProduct = GetProductSource(product);

			var projector = new Projector();
			// Each disabled size becomes one projected IProductSize, in the order the server
			// product returns them.
			var result = new List<IProductSize>(serverProduct.GetDisabledSizes().Select(e => projector.CreateFrom(e)));

			if (isTraceEnabled)
			{
				Log.Trace($"End method GetDisabledSizesByProduct from plugin “{plugin.Name}” with {result.Count} items ({operationRequestId})");
			}

			return result;

		}

		/// <summary>
		/// Same projection as GetDisabledSizesByProduct, except that an unresolved product returns
		/// null.
		/// </summary>
		IReadOnlyList<IProductSize> IOperationServiceInternal.TryGetDisabledSizesByProduct(IProduct product)
		{
			var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string operationRequestId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (isTraceEnabled)
			{
				Log.Trace($"Start method TryGetDisabledSizesByProduct from plugin “{plugin.Name}” with product=\"{product?.Id}\" ({operationRequestId})");
			}

			if (product == null) throw new ArgumentNullException(nameof(product));

			Brarovo.CashServer.Services.Data.IProduct serverProduct = TryGetProductSource(product);
			if (serverProduct == null)
			{
				if (isTraceEnabled)
				{
					Log.Trace($"End method TryGetDisabledSizesByProduct from plugin “{plugin.Name}” with null ({operationRequestId})");
				}
				return null;
			}

			var projector = new Projector();
			var result = new List<IProductSize>(serverProduct.GetDisabledSizes().Select(e => projector.CreateFrom(e)));

			if (isTraceEnabled)
			{
				Log.Trace($"End method TryGetDisabledSizesByProduct from plugin “{plugin.Name}” with {result.Count} items ({operationRequestId})");
			}

			return result;

		}

		/// <summary>
		/// The templated modifier parameters come from the product's ModifierSchemaAdditions, one
		/// projected object per entry.
		/// </summary>
		IReadOnlyList<ITemplatedModifierParams> IOperationServiceInternal.GetTemplatedModifiersParamsByProduct(IProduct product)
		{
			var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string operationRequestId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (isTraceEnabled)
			{
				Log.Trace($"Start method GetTemplatedModifiersParamsByProduct from plugin “{plugin.Name}” with product=\"{product?.Id}\" ({operationRequestId})");
			}

			if (product == null) throw new ArgumentNullException(nameof(product));

			Brarovo.CashServer.Services.Data.IProduct serverProduct = GetProductSource(product);

			var projector = new Projector();
			var result = new List<ITemplatedModifierParams>(serverProduct.ModifierSchemaAdditions.Select(e => projector.CreateFrom(e)));

			if (isTraceEnabled)
			{
				Log.Trace($"End method GetTemplatedModifiersParamsByProduct from plugin “{plugin.Name}” with {result.Count} items ({operationRequestId})");
			}

			return result;

		}

		/// <summary>
		/// Same projection as GetTemplatedModifiersParamsByProduct, except that an unresolved
		/// product returns null.
		/// </summary>
		IReadOnlyList<ITemplatedModifierParams> IOperationServiceInternal.TryGetTemplatedModifiersParamsByProduct(IProduct product)
		{
			var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string operationRequestId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (isTraceEnabled)
			{
				Log.Trace($"Start method TryGetTemplatedModifiersParamsByProduct from plugin “{plugin.Name}” with product=\"{product?.Id}\" ({operationRequestId})");
			}

			if (product == null) throw new ArgumentNullException(nameof(product));

			Brarovo.CashServer.Services.Data.IProduct serverProduct = TryGetProductSource(product);
			if (serverProduct == null)
			{
				if (isTraceEnabled)
				{
					Log.Trace($"End method TryGetTemplatedModifiersParamsByProduct from plugin “{plugin.Name}” with null ({operationRequestId})");
				}
				return null;
			}

			var projector = new Projector();
			var result = new List<ITemplatedModifierParams>(serverProduct.ModifierSchemaAdditions.Select(e => projector.CreateFrom(e)));

			if (isTraceEnabled)
			{
				Log.Trace($"End method TryGetTemplatedModifiersParamsByProduct from plugin “{plugin.Name}” with {result.Count} items ({operationRequestId})");
			}

			return result;

		}

		/// <summary>
		/// Returns a single projected group rather than a list; null is returned when the group
		/// itself cannot be resolved.
		/// </summary>
		IProductGroup IOperationServiceInternal.TryGetParentByProductGroup(IProductGroup productGroup)
		{
			var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string operationRequestId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (isTraceEnabled)
			{
				Log.Trace($"Start method TryGetParentByProductGroup from plugin “{plugin.Name}” with productGroup=\"{productGroup?.Id}\" ({operationRequestId})");
			}

			if (productGroup == null) throw new ArgumentNullException(nameof(productGroup));

			Brarovo.CashServer.Services.Data.IProductGroup serverProductGroup = TryGetProductGroupSource(productGroup);
			if (serverProductGroup == null)
			{
				if (isTraceEnabled)
				{
					Log.Trace($"End method TryGetParentByProductGroup from plugin “{plugin.Name}” with null ({operationRequestId})");
				}
				return null;
			}

			var projector = new Projector();
			// The parent is handed to the projector as is; no null check is made on it here.
			var result = projector.CreateFrom(serverProductGroup.Parent);
			if (isTraceEnabled)
			{
				// The result is interpolated with its default string form, so a null result prints
				// as empty text.
				Log.Trace($"End method TryGetParentByProductGroup from plugin “{plugin.Name}” with {result} ({operationRequestId})");
			}
			return result;

		}

		/// <summary>
		/// The children are taken from the products service, and any marked Deleted are dropped.
		/// </summary>
		IReadOnlyList<IProduct> IOperationServiceInternal.GetChildProductsByProductGroup(IProductGroup productGroup)
		{
			var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string operationRequestId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (isTraceEnabled)
			{
				Log.Trace($"Start method GetChildProductsByProductGroup from plugin “{plugin.Name}” with productGroup=\"{productGroup?.Id}\" ({operationRequestId})");
			}

			if (productGroup == null) throw new ArgumentNullException(nameof(productGroup));

			Brarovo.CashServer.Services.Data.IProductGroup serverProductGroup = GetProductGroupSource(productGroup);

			var projector = new Projector();
			// Products are sorted by Position, then by Name on ties. For example, (Position 2,
			// "B"), (1, "C"), (1, "A") come out as A, C, B.
			var result = new List<IProduct>(
				Services.Products.GetChildProducts(serverProductGroup)
					.Where(product => !product.Deleted)
					.OrderBy(product => product.Position)
					.ThenBy(product => product.Name)
					.Select(e => projector.CreateFrom(e)));

			if (isTraceEnabled)
			{
				Log.Trace($"End method GetChildProductsByProductGroup from plugin “{plugin.Name}” with {result.Count} items ({operationRequestId})");
			}

			return result;

		}

		/// <summary>
		/// Same filtering and ordering as GetChildProductsByProductGroup, except that an unresolved
		/// group returns null.
		/// </summary>
		IReadOnlyList<IProduct> IOperationServiceInternal.TryGetChildProductsByProductGroup(IProductGroup productGroup)
		{
			var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string operationRequestId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (isTraceEnabled)
			{
				Log.Trace($"Start method TryGetChildProductsByProductGroup from plugin “{plugin.Name}” with productGroup=\"{productGroup?.Id}\" ({operationRequestId})");
			}

			if (productGroup == null) throw new ArgumentNullException(nameof(productGroup));

			Brarovo.CashServer.Services.Data.IProductGroup serverProductGroup = TryGetProductGroupSource(productGroup);
			if (serverProductGroup == null)
			{
				if (isTraceEnabled)
				{
					Log.Trace($"End method TryGetChildProductsByProductGroup from plugin “{plugin.Name}” with null ({operationRequestId})");
				}
				return null;
			}

			var projector = new Projector();
			var result = new List<IProduct>(
				Services.Products.GetChildProducts(serverProductGroup)
					.Where(product => !product.Deleted)
					.OrderBy(product => product.Position)
					.ThenBy(product => product.Name)
					.Select(e => projector.CreateFrom(e)));

			if (isTraceEnabled)
			{
				Log.Trace($"End method TryGetChildProductsByProductGroup from plugin “{plugin.Name}” with {result.Count} items ({operationRequestId})");
			}

			return result;

		}

		/// <summary>
		/// Child groups are not read from the group itself. Every non-deleted group is scanned, and
		/// a group is kept when its Parent is the resolved server group.
		/// </summary>
		IReadOnlyList<IProductGroup> IOperationServiceInternal.GetChildGroupsByProductGroup(IProductGroup productGroup)
		{
			var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string operationRequestId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (isTraceEnabled)
			{
				Log.Trace($"Start method GetChildGroupsByProductGroup from plugin “{plugin.Name}” with productGroup=\"{productGroup?.Id}\" ({operationRequestId})");
			}

			if (productGroup == null) throw new ArgumentNullException(nameof(productGroup));

			Brarovo.CashServer.Services.Data.IProductGroup serverProductGroup = GetProductGroupSource(productGroup);

			var projector = new Projector();
			// The == between interface-typed values compares references, so a child matches only
			// if its Parent is the same instance that the lookup returned. The cost grows with the
			// total number of groups. Ordering works as for products: Position first, then Name.
			var result = new List<IProductGroup>(
				Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>()
					.Where(subGroup => subGroup.Parent == serverProductGroup)
					.OrderBy(subGroup => subGroup.Position)
					.ThenBy(subGroup => subGroup.Name)
					.Select(e => projector.CreateFrom(e)));

			if (isTraceEnabled)
			{
				Log.Trace($"End method GetChildGroupsByProductGroup from plugin “{plugin.Name}” with {result.Count} items ({operationRequestId})");
			}

			return result;

		}

		/// <summary>
		/// Same scan and ordering as GetChildGroupsByProductGroup, except that an unresolved group
		/// returns null.
		/// </summary>
		IReadOnlyList<IProductGroup> IOperationServiceInternal.TryGetChildGroupsByProductGroup(IProductGroup productGroup)
		{
			var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string operationRequestId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (isTraceEnabled)
			{
				Log.Trace($"Start method TryGetChildGroupsByProductGroup from plugin “{plugin.Name}” with productGroup=\"{productGroup?.Id}\" ({operationRequestId})");
			}

			if (productGroup == null) throw new ArgumentNullException(nameof(productGroup));

			Brarovo.CashServer.Services.Data.IProductGroup serverProductGroup = TryGetProductGroupSource(productGroup);
			if (serverProductGroup == null)
			{
				if (isTraceEnabled)
				{
					Log.Trace($"End method TryGetChildGroupsByProductGroup from plugin “{plugin.Name}” with null ({operationRequestId})");
				}
				return null;
			}

			var projector = new Projector();
			var result = new List<IProductGroup>(
				Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>()
					.Where(subGroup => subGroup.Parent == serverProductGroup)
					.OrderBy(subGroup => subGroup.Position)
					.ThenBy(subGroup => subGroup.Name)
					.Select(e => projector.CreateFrom(e)));

			if (isTraceEnabled)
			{
				Log.Trace($"End method TryGetChildGroupsByProductGroup from plugin “{plugin.Name}” with {result.Count} items ({operationRequestId})");
			}

			return result;

		}

		/// <summary>
		/// Only null is rejected here; an empty or badly formed pin is passed on to the
		/// authentication.
		/// </summary>
		ICredentials IOperationServiceInternal.AuthenticateByPin(string pin)
		{
			var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string operationRequestId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (isTraceEnabled)
			{
				// The pin is masked in the trace so the secret never reaches the log.
				Log.Trace($"Start method AuthenticateByPin from plugin “{plugin.Name}” with argument(s) pin=\"***\" ({operationRequestId})");
			}

			if (pin == null) throw new ArgumentNullException(nameof(pin));

			// The scope from PreventDisposing covers the metric, the log and the authentication,
			// and it is released on return or on an exception.
			using (PreventDisposing())
			{
				// The metric is recorded before the authentication, so attempts that later throw
				// are still counted. Its tags name the API version and the calling plugin's name
				// and version.
				Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.authenticate_by_pin",
					new Dictionary<string, object>
					{
						{ "brarovo.api_version", "V7" },
						{ "brarovo.plugin.name", plugin.Name },
						{ "brarovo.plugin.version", plugin.Version }
					});

				// This debug line is written whatever the trace setting is, so debug logs show
				// every PIN authentication call.
				Log.DebugFormat("Plugin “{0}” is calling AuthenticateByPin operation", plugin.Name);

				// Explicit interface members cannot be called by simple name, so this call goes to
				// another AuthenticateByPin member of the class; it is not recursion.
				var result = AuthenticateByPin(pin);
				if (isTraceEnabled)
				{
					// The credentials are written with their default string form; the pin itself
					// is not logged.
					Log.Trace($"End method AuthenticateByPin from plugin “{plugin.Name}” with {result} ({operationRequestId})");
				}

				return result;
			}
		}

		#endregion IOperationServiceInternal Members
	}
}
