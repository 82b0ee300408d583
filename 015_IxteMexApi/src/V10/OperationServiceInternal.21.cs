/*
 * Maps API-side entities (terminal groups, terminals, conceptions, points of sale, order types,
 * products, product groups, product categories, item categories and scales) to their cash-server
 * counterparts by looking up the entity's Id in ServiceFactory.Instance.ServerEntities. The
 * methods come in two kinds. Get methods turn a missing counterpart into EntityNotFoundException,
 * while TryGet methods return whatever the lookup yields, null included. Every method follows the
 * same sequence: check once whether trace logging is on, write a start line tagged with a fresh
 * Guid, reject a null argument with ArgumentNullException, do the lookup, then write an end line
 * carrying the result and the same Guid.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10 {
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		/// <summary>
		/// Returns the server group for the given API group, or whatever TryGet yields when none is
		/// stored, so callers must handle a null result; only a null argument throws.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IGroup TryGetTerminalsGroupSource(ITerminalsGroup terminalsGroup) {
			// The trace level is read once per call so the start and end lines are either both
			// written or both skipped, and so no Guid is created and nothing is formatted when
			// tracing is off.
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			// The Guid is appended to both the start and end lines so the two can be matched when
			// several calls interleave in the log; when tracing is off it is never written.
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				// Logging happens before the null check, so a null argument still produces a start
				// line whose id slot is empty, because string.Format renders a null Guid? as an
				// empty string. It is followed by the exception and no end line.
				Log.Trace(string.Format(
					"Start method TryGetTerminalsGroupSource from plugin “{0}” with terminalsGroup=\"{1}\" ({2})",
					plugin.Name, terminalsGroup is null ? default(Guid?) : terminalsGroup.Id, traceGuid));
			}

			if (terminalsGroup is null) {
				throw new ArgumentNullException(nameof(terminalsGroup));
			}

			// The lookup is keyed only by the Id, typed with the server interface from
			// Brarovo.CashServer.Services.Data. That interface shares its simple name with the API
			// parameter type, and the full qualification is what keeps the two apart.
			var result = ServiceFactory.Instance.ServerEntities
				.TryGet<Brarovo.CashServer.Services.Data.IGroup>(terminalsGroup.Id);

			if (isTraceEnabled) {
				// A null result is rendered as an empty string, so an end line with nothing after
				// "with" means the lookup found nothing.
				Log.Trace(string.Format("End method TryGetTerminalsGroupSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
			}
			return result;
		}
		/// <summary>
		/// Strict variant of TryGetTerminalSource. The caller gets a non-null server terminal or an
		/// exception, never null.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.ITerminal GetTerminalSource(ITerminal terminal) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format(
					"Start method GetTerminalSource from plugin “{0}” with terminal=\"{1}\" ({2})",
					plugin.Name, terminal is null ? default(Guid?) : terminal.Id, traceGuid));
			}

			if (terminal is null) {
				throw new ArgumentNullException(nameof(terminal));
			}

			// The ?? turns a null lookup into EntityNotFoundException carrying the Id and the
			// API-side ITerminal type. Because the throw happens here, the end trace line is not
			// written for a missing terminal.
			var result = ServiceFactory.Instance.ServerEntities
				.TryGet<Brarovo.CashServer.Services.Data.ITerminal>(terminal.Id)
				?? throw new EntityNotFoundException(terminal.Id, typeof(ITerminal));

			if (isTraceEnabled) {
				Log.Trace(string.Format("End method GetTerminalSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
			}
			return result;
		}

		/// <summary>
		/// Same lookup as GetTerminalSource, but a missing terminal comes back as the lookup's null
		/// instead of an exception. A null argument still throws.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.ITerminal TryGetTerminalSource(ITerminal terminal) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format(
					"Start method TryGetTerminalSource from plugin “{0}” with terminal=\"{1}\" ({2})",
					plugin.Name, terminal is null ? default(Guid?) : terminal.Id, traceGuid));
			}

			if (terminal is null) {
				throw new ArgumentNullException(nameof(terminal));
			}

			// No fallback is applied, so the caller decides what absence means.
			var result = ServiceFactory.Instance.ServerEntities
				.TryGet<Brarovo.CashServer.Services.Data.ITerminal>(terminal.Id);

			if (isTraceEnabled) {
				Log.Trace(string.Format("End method TryGetTerminalSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
			}
			return result;
		}

		/// <summary>
		/// Resolves the server conception for an API conception. Throws ArgumentNullException for a
		/// null argument and EntityNotFoundException when no server entity has that Id.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IConception GetConceptionSource(IConception conception) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format(
					"Start method GetConceptionSource from plugin “{0}” with conception=\"{1}\" ({2})",
					plugin.Name, conception is null ? default(Guid?) : conception.Id, traceGuid));
			}

			if (conception is null) {
				throw new ArgumentNullException(nameof(conception));
			}

			// The exception reports the API-side IConception type, not the server type used for
			// the lookup.
			var result = ServiceFactory.Instance.ServerEntities
				.TryGet<Brarovo.CashServer.Services.Data.IConception>(conception.Id)
				?? throw new EntityNotFoundException(conception.Id, typeof(IConception));

			if (isTraceEnabled) {
				Log.Trace(string.Format("End method GetConceptionSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
			}
			return result;
		}

		/// <summary>
		/// Lenient counterpart of GetConceptionSource. It differs only in passing a null lookup
		/// result through unchanged.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IConception TryGetConceptionSource(IConception conception) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format(
					"Start method TryGetConceptionSource from plugin “{0}” with conception=\"{1}\" ({2})",
					plugin.Name, conception is null ? default(Guid?) : conception.Id, traceGuid));
			}

			if (conception is null) {
				throw new ArgumentNullException(nameof(conception));
			}

			var result = ServiceFactory.Instance.ServerEntities
				.TryGet<Brarovo.CashServer.Services.Data.IConception>(conception.Id);

			if (isTraceEnabled) {
				Log.Trace(string.Format("End method TryGetConceptionSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
			}
			return result;
		}

		/// <summary>
		/// Resolves the server point of sale by the API point of sale's Id. It never returns null:
		/// absence raises EntityNotFoundException after the start trace line has already been
		/// written.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IPointOfSale GetPointOfSaleSource(IPointOfSale pointOfSale) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format(
					"Start method GetPointOfSaleSource from plugin “{0}” with pointOfSale=\"{1}\" ({2})",
					plugin.Name, pointOfSale is null ? default(Guid?) : pointOfSale.Id, traceGuid));
			}

			if (pointOfSale is null) {
				throw new ArgumentNullException(nameof(pointOfSale));
			}

			// For example, an API point of sale whose Id is unknown to ServerEntities leaves the
			// ?? with null on its left, so the throw fires with that Id and typeof(IPointOfSale).
			var result = ServiceFactory.Instance.ServerEntities
				.TryGet<Brarovo.CashServer.Services.Data.IPointOfSale>(pointOfSale.Id)
				?? throw new EntityNotFoundException(pointOfSale.Id, typeof(IPointOfSale));

			if (isTraceEnabled) {
				Log.Trace(string.Format("End method GetPointOfSaleSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
			}
			return result;
		}

		/// <summary>
		/// Returns the server point of sale or the lookup's null. Use this where a missing
		/// counterpart is an expected case rather than an error.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IPointOfSale TryGetPointOfSaleSource(IPointOfSale pointOfSale) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format(
					"Start method TryGetPointOfSaleSource from plugin “{0}” with pointOfSale=\"{1}\" ({2})",
					plugin.Name, pointOfSale is null ? default(Guid?) : pointOfSale.Id, traceGuid));
			}

			if (pointOfSale is null) {
				throw new ArgumentNullException(nameof(pointOfSale));
			}

			var result = ServiceFactory.Instance.ServerEntities
				.TryGet<Brarovo.CashServer.Services.Data.IPointOfSale>(pointOfSale.Id);

			if (isTraceEnabled) {
				Log.Trace(string.Format("End method TryGetPointOfSaleSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
			}
			return result;
		}

		/// <summary>
		/// Strict lookup of the server order type. Both failure paths (null argument, unknown Id)
		/// end in exceptions, and the end trace line is written only on success.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IOrderType GetOrderTypeSource(IOrderType orderType) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format(
					"Start method GetOrderTypeSource from plugin “{0}” with orderType=\"{1}\" ({2})",
					plugin.Name, orderType is null ? default(Guid?) : orderType.Id, traceGuid));
			}

			if (orderType is null) {
				throw new ArgumentNullException(nameof(orderType));
			}

			// Id plus API type in EntityNotFoundException lets the caller tell which kind of
			// entity was missing.
			var result = ServiceFactory.Instance.ServerEntities
				.TryGet<Brarovo.CashServer.Services.Data.IOrderType>(orderType.Id)
				?? throw new EntityNotFoundException(orderType.Id, typeof(IOrderType));

			if (isTraceEnabled) {
				Log.Trace(string.Format("End method GetOrderTypeSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
			}
			return result;
		}

		/// <summary>
		/// Lenient order type lookup. A null result means no server order type is stored under that
		/// Id and is logged as an empty value.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IOrderType TryGetOrderTypeSource(IOrderType orderType) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format(
					"Start method TryGetOrderTypeSource from plugin “{0}” with orderType=\"{1}\" ({2})",
					plugin.Name, orderType is null ? default(Guid?) : orderType.Id, traceGuid));
			}

			if (orderType is null) {
				throw new ArgumentNullException(nameof(orderType));
			}

			var result = ServiceFactory.Instance.ServerEntities
				.TryGet<Brarovo.CashServer.Services.Data.IOrderType>(orderType.Id);

			if (isTraceEnabled) {
				Log.Trace(string.Format("End method TryGetOrderTypeSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
			}
			return result;
		}

		/// <summary>
		/// Resolves the server product for an API product. It throws EntityNotFoundException
		/// instead of returning null, so callers can dereference the result directly.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IProduct GetProductSource(IProduct product) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format(
					"Start method GetProductSource from plugin “{0}” with product=\"{1}\" ({2})",
					plugin.Name, product is null ? default(Guid?) : product.Id, traceGuid));
			}

			if (product is null) {
				throw new ArgumentNullException(nameof(product));
			}

			// Only the Id is used for matching. Other properties of the API product play no part
			// in which server entity is returned.
			var result = ServiceFactory.Instance.ServerEntities
				.TryGet<Brarovo.CashServer.Services.Data.IProduct>(product.Id)
				?? throw new EntityNotFoundException(product.Id, typeof(IProduct));

			if (isTraceEnabled) {
				Log.Trace(string.Format("End method GetProductSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
			}
			return result;
		}

		/// <summary>
		/// Lenient product lookup. It passes through the lookup's null unchanged, while a null
		/// argument is still rejected.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IProduct TryGetProductSource(IProduct product) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format(
					"Start method TryGetProductSource from plugin “{0}” with product=\"{1}\" ({2})",
					plugin.Name, product is null ? default(Guid?) : product.Id, traceGuid));
			}

			if (product is null) {
				throw new ArgumentNullException(nameof(product));
			}

			var result = ServiceFactory.Instance.ServerEntities
				.TryGet<Brarovo.CashServer.Services.Data.IProduct>(product.Id);

			if (isTraceEnabled) {
				Log.Trace(string.Format("End method TryGetProductSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
			}
			return result;
		}

		/// <summary>
		/// Strict product group lookup, following the same start trace, null check, lookup and end
		/// trace order as the other Get methods.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IProductGroup GetProductGroupSource(IProductGroup productGroup) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format(
					"Start method GetProductGroupSource from plugin “{0}” with productGroup=\"{1}\" ({2})",
					plugin.Name, productGroup is null ? default(Guid?) : productGroup.Id, traceGuid));
			}

			if (productGroup is null) {
				throw new ArgumentNullException(nameof(productGroup));
			}

			// Throws with typeof(IProductGroup) from the API namespace, matching the parameter
			// type.
			var result = ServiceFactory.Instance.ServerEntities
				.TryGet<Brarovo.CashServer.Services.Data.IProductGroup>(productGroup.Id)
				?? throw new EntityNotFoundException(productGroup.Id, typeof(IProductGroup));

			if (isTraceEnabled) {
				Log.Trace(string.Format("End method GetProductGroupSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
			}
			return result;
		}

		/// <summary>
		/// Returns the server product group or null. No exception is raised for a missing entity.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IProductGroup TryGetProductGroupSource(IProductGroup productGroup) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format(
					"Start method TryGetProductGroupSource from plugin “{0}” with productGroup=\"{1}\" ({2})",
					plugin.Name, productGroup is null ? default(Guid?) : productGroup.Id, traceGuid));
			}

			if (productGroup is null) {
				throw new ArgumentNullException(nameof(productGroup));
			}

			var result = ServiceFactory.Instance.ServerEntities
				.TryGet<Brarovo.CashServer.Services.Data.IProductGroup>(productGroup.Id);

			if (isTraceEnabled) {
				Log.Trace(string.Format("End method TryGetProductGroupSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
			}
			return result;
		}

		/// <summary>
		/// Strict product category lookup. The result is non-null whenever the method returns
		/// normally.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IProductCategory GetProductCategorySource(IProductCategory productCategory) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format(
					"Start method GetProductCategorySource from plugin “{0}” with productCategory=\"{1}\" ({2})",
					plugin.Name, productCategory is null ? default(Guid?) : productCategory.Id, traceGuid));
			}

			if (productCategory is null) {
				throw new ArgumentNullException(nameof(productCategory));
			}

			// A missing category surfaces here as EntityNotFoundException, before any end trace
			// line is written.
			var result = ServiceFactory.Instance.ServerEntities
				.TryGet<Brarovo.CashServer.Services.Data.IProductCategory>(productCategory.Id)
				?? throw new EntityNotFoundException(productCategory.Id, typeof(IProductCategory));

			if (isTraceEnabled) {
				Log.Trace(string.Format("End method GetProductCategorySource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
			}
			return result;
		}

		/// <summary>
		/// Lenient product category lookup. The caller must check for null before using the result.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IProductCategory TryGetProductCategorySource(IProductCategory productCategory) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format(
					"Start method TryGetProductCategorySource from plugin “{0}” with productCategory=\"{1}\" ({2})",
					plugin.Name, productCategory is null ? default(Guid?) : productCategory.Id, traceGuid));
			}

			if (productCategory is null) {
				throw new ArgumentNullException(nameof(productCategory));
			}

			var result = ServiceFactory.Instance.ServerEntities
				.TryGet<Brarovo.CashServer.Services.Data.IProductCategory>(productCategory.Id);

			if (isTraceEnabled) {
				Log.Trace(string.Format("End method TryGetProductCategorySource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
			}
			return result;
		}

		/// <summary>
		/// Strict lookup of the server product item category, keyed by the API item category's Id.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IProductItemCategory GetProductItemCategorySource(IProductItemCategory productItemCategory) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format(
					"Start method GetProductItemCategorySource from plugin “{0}” with productItemCategory=\"{1}\" ({2})",
					plugin.Name, productItemCategory is null ? default(Guid?) : productItemCategory.Id, traceGuid));
			}

			if (productItemCategory is null) {
				throw new ArgumentNullException(nameof(productItemCategory));
			}

			// The EntityNotFoundException names IProductItemCategory, which lets it be told apart
			// from a failed IProductCategory lookup for the same Id.
			var result = ServiceFactory.Instance.ServerEntities
				.TryGet<Brarovo.CashServer.Services.Data.IProductItemCategory>(productItemCategory.Id)
				?? throw new EntityNotFoundException(productItemCategory.Id, typeof(IProductItemCategory));

			if (isTraceEnabled) {
				Log.Trace(string.Format("End method GetProductItemCategorySource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
			}
			return result;
		}

		/// <summary>
		/// Lenient product item category lookup that returns the lookup's result as is, null
		/// included.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IProductItemCategory TryGetProductItemCategorySource(IProductItemCategory productItemCategory) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format(
					"Start method TryGetProductItemCategorySource from plugin “{0}” with productItemCategory=\"{1}\" ({2})",
					plugin.Name, productItemCategory is null ? default(Guid?) : productItemCategory.Id, traceGuid));
			}

			if (productItemCategory is null) {
				throw new ArgumentNullException(nameof(productItemCategory));
			}

			var result = ServiceFactory.Instance.ServerEntities
				.TryGet<Brarovo.CashServer.Services.Data.IProductItemCategory>(productItemCategory.Id);

			if (isTraceEnabled) {
				Log.Trace(string.Format("End method TryGetProductItemCategorySource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
			}
			return result;
		}

		/// <summary>
		/// Strict lookup of the server product scale. A null argument throws ArgumentNullException
		/// and an unknown Id throws EntityNotFoundException.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IProductScale GetProductScaleSource(IProductScale productScale) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format(
					"Start method GetProductScaleSource from plugin “{0}” with productScale=\"{1}\" ({2})",
					plugin.Name, productScale is null ? default(Guid?) : productScale.Id, traceGuid));
			}

			if (productScale is null) {
				throw new ArgumentNullException(nameof(productScale));
			}

			// The ?? throw makes the non-null result a guarantee for everything below this
			// statement.
			var result = ServiceFactory.Instance.ServerEntities
				.TryGet<Brarovo.CashServer.Services.Data.IProductScale>(productScale.Id)
				?? throw new EntityNotFoundException(productScale.Id, typeof(IProductScale));

			// The end line formats the server scale through string.Format, so its text is whatever
			// that object renders as.
			if (isTraceEnabled) {
				Log.Trace(string.Format("End method GetProductScaleSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
			}
			return result;
		}
	}
}
