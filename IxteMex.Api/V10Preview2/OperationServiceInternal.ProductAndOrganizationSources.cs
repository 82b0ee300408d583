/*
 * Resolves organization and assortment objects passed in through the V10 plugin API to the server
 * entities with the same Id, using ServiceFactory.Instance.ServerEntities.TryGet. Most entity
 * kinds have two variants: a strict Get variant that turns a missing entity into
 * EntityNotFoundException, and a TryGet variant that returns whatever the lookup yields. Every
 * method runs the same steps in the same order: check once whether trace logging is on, log a
 * start line, reject a null argument, look up by Id, log an end line and return. The only shared
 * state these methods touch is the log, the plugin's Name used in the messages, and the server
 * entity store.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Attributes;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
	using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Lenient lookup for a terminals group. A group that is not found in the server store is
		/// not an error here: the lookup result, including a null one, goes straight back to the
		/// caller, who must handle it.
		/// </summary>
		internal IGroup TryGetTerminalsGroupSource(IxteMexApiV10::IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup)
		{
			// The trace level is checked once per call and cached, so the start and end log lines
			// are written together or not at all, and string formatting is skipped entirely when
			// tracing is off.
			bool   activeLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			// The GUID appears in both the start and end trace lines so the two can be matched in
			// the log when calls interleave. When tracing is off, no GUID is generated and the
			// value is never used.
			string guid           = activeLogTrace ? Guid.NewGuid().ToString() : String.Empty;

			// The start line is logged before the null check, so it reads the Id with ?. to avoid
			// a NullReferenceException. A null argument logs an empty id and then throws below.
			if (activeLogTrace)
				Log.Trace(String.Format("Start method TryGetTerminalsGroupSource from plugin “{0}” with terminalsGroup=\"{1}\" ({2})", plugin.Name, terminalsGroup?.Id, guid));

			// A null argument is rejected before any store access. Because the exception is thrown
			// here, no end trace line is written for this call, and the same holds for every
			// method below.
			if (terminalsGroup == null)
				throw new ArgumentNullException("terminalsGroup");

			// The lookup uses only the Id of the API object, so any other property values on it
			// play no part in which server entity is returned.
			IGroup terminalsGroupSource = ServiceFactory.Instance.ServerEntities.TryGet<IGroup>(terminalsGroup.Id);

			// The end line formats the resolved entity through String.Format, which prints an
			// empty string for a null result, so a failed lenient lookup is still visible in the
			// trace.
			if (activeLogTrace)
				Log.Trace(String.Format("End method TryGetTerminalsGroupSource from plugin “{0}” with {1} ({2})", plugin.Name, terminalsGroupSource, guid));

			return terminalsGroupSource;
		}

		/// <summary>
		/// Strict lookup for a terminal. It either returns a non-null server terminal or throws, so
		/// callers can use the result without a null check.
		/// </summary>
		internal ITerminal GetTerminalSource(IxteMexApiV10::IxteMex.Api.Data.Organization.ITerminal terminal)
		{
			bool   activeLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid           = activeLogTrace ? Guid.NewGuid().ToString() : String.Empty;

			if (activeLogTrace)
				Log.Trace(String.Format("Start method GetTerminalSource from plugin “{0}” with terminal=\"{1}\" ({2})", plugin.Name, terminal?.Id, guid));

			if (terminal == null)
				throw new ArgumentNullException("terminal");

			// A null from TryGet is converted into EntityNotFoundException carrying the requested
			// Id and the V10 API interface type, so the error names the type the plugin passed in
			// rather than the server-side type. When this throws, the end trace line is skipped.
			ITerminal terminalSource = ServiceFactory.Instance.ServerEntities.TryGet<ITerminal>(terminal.Id) ?? throw new EntityNotFoundException(terminal.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Organization.ITerminal));

			if (activeLogTrace)
				Log.Trace(String.Format("End method GetTerminalSource from plugin “{0}” with {1} ({2})", plugin.Name, terminalSource, guid));

			return terminalSource;
		}

		/// <summary>
		/// Lenient counterpart of GetTerminalSource. It has the same null-argument rule, but an
		/// unknown Id produces a null return value instead of an exception.
		/// </summary>
		internal ITerminal TryGetTerminalSource(IxteMexApiV10::IxteMex.Api.Data.Organization.ITerminal terminal)
		{
			bool   activeLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid           = activeLogTrace ? Guid.NewGuid().ToString() : String.Empty;

			if (activeLogTrace)
				Log.Trace(String.Format("Start method TryGetTerminalSource from plugin “{0}” with terminal=\"{1}\" ({2})", plugin.Name, terminal?.Id, guid));

			if (terminal == null)
				throw new ArgumentNullException("terminal");

			// No ?? guard here, so a missing terminal flows through as null to the end trace line
			// and then to the caller.
			ITerminal terminalSource = ServiceFactory.Instance.ServerEntities.TryGet<ITerminal>(terminal.Id);

			if (activeLogTrace)
				Log.Trace(String.Format("End method TryGetTerminalSource from plugin “{0}” with {1} ({2})", plugin.Name, terminalSource, guid));

			return terminalSource;
		}

		/// <summary>
		/// Strict conception lookup. It throws ArgumentNullException for a null argument and
		/// EntityNotFoundException for an Id the server store does not hold.
		/// </summary>
		internal IConception GetConceptionSource(IxteMexApiV10::IxteMex.Api.Data.Organization.IConception conception)
		{
			bool   activeLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid           = activeLogTrace ? Guid.NewGuid().ToString() : String.Empty;

			if (activeLogTrace)
				Log.Trace(String.Format("Start method GetConceptionSource from plugin “{0}” with conception=\"{1}\" ({2})", plugin.Name, conception?.Id, guid));

			if (conception == null)
				throw new ArgumentNullException("conception");

			// The ?? throw expression keeps this method's contract: the return value is never
			// null. For example, an Id that TryGet cannot find raises EntityNotFoundException(Id,
			// IConception API type).
			IConception conceptionSource = ServiceFactory.Instance.ServerEntities.TryGet<IConception>(conception.Id) ?? throw new EntityNotFoundException(conception.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Organization.IConception));

			if (activeLogTrace)
				Log.Trace(String.Format("End method GetConceptionSource from plugin “{0}” with {1} ({2})", plugin.Name, conceptionSource, guid));

			return conceptionSource;
		}

		/// <summary>
		/// Lenient conception lookup. A caller that must tell "not found" apart from a bad argument
		/// gets null for the first case and an exception only for the second.
		/// </summary>
		internal IConception TryGetConceptionSource(IxteMexApiV10::IxteMex.Api.Data.Organization.IConception conception)
		{
			bool   activeLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid           = activeLogTrace ? Guid.NewGuid().ToString() : String.Empty;

			if (activeLogTrace)
				Log.Trace(String.Format("Start method TryGetConceptionSource from plugin “{0}” with conception=\"{1}\" ({2})", plugin.Name, conception?.Id, guid));

			if (conception == null)
				throw new ArgumentNullException("conception");

			// The raw lookup result is returned unchanged, with null meaning the Id is unknown to
			// the server store.
			IConception conceptionSource = ServiceFactory.Instance.ServerEntities.TryGet<IConception>(conception.Id);

			if (activeLogTrace)
				Log.Trace(String.Format("End method TryGetConceptionSource from plugin “{0}” with {1} ({2})", plugin.Name, conceptionSource, guid));

			return conceptionSource;
		}

		/// <summary>
		/// Strict point-of-sale lookup, following the same log, validate, look up, log, return
		/// sequence as the other strict variants.
		/// </summary>
		internal IPointOfSale GetPointOfSaleSource(IxteMexApiV10::IxteMex.Api.Data.Organization.IPointOfSale pointOfSale)
		{
			bool   activeLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid           = activeLogTrace ? Guid.NewGuid().ToString() : String.Empty;

			if (activeLogTrace)
				Log.Trace(String.Format("Start method GetPointOfSaleSource from plugin “{0}” with pointOfSale=\"{1}\" ({2})", plugin.Name, pointOfSale?.Id, guid));

			if (pointOfSale == null)
				throw new ArgumentNullException("pointOfSale");

			// Converts a missing point of sale into EntityNotFoundException tagged with the V10
			// API IPointOfSale type.
			IPointOfSale pointOfSaleSource = ServiceFactory.Instance.ServerEntities.TryGet<IPointOfSale>(pointOfSale.Id) ?? throw new EntityNotFoundException(pointOfSale.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Organization.IPointOfSale));

			if (activeLogTrace)
				Log.Trace(String.Format("End method GetPointOfSaleSource from plugin “{0}” with {1} ({2})", plugin.Name, pointOfSaleSource, guid));

			return pointOfSaleSource;
		}

		/// <summary>
		/// Lenient point-of-sale lookup. Only a null argument throws; an unknown Id gives a null
		/// result.
		/// </summary>
		internal IPointOfSale TryGetPointOfSaleSource(IxteMexApiV10::IxteMex.Api.Data.Organization.IPointOfSale pointOfSale)
		{
			bool   activeLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid           = activeLogTrace ? Guid.NewGuid().ToString() : String.Empty;

			if (activeLogTrace)
				Log.Trace(String.Format("Start method TryGetPointOfSaleSource from plugin “{0}” with pointOfSale=\"{1}\" ({2})", plugin.Name, pointOfSale?.Id, guid));

			if (pointOfSale == null)
				throw new ArgumentNullException("pointOfSale");

			// No guard on the result; null passes through to the caller.
			IPointOfSale pointOfSaleSource = ServiceFactory.Instance.ServerEntities.TryGet<IPointOfSale>(pointOfSale.Id);

			if (activeLogTrace)
				Log.Trace(String.Format("End method TryGetPointOfSaleSource from plugin “{0}” with {1} ({2})", plugin.Name, pointOfSaleSource, guid));

			return pointOfSaleSource;
		}

		/// <summary>
		/// Strict order-type lookup that never returns null.
		/// </summary>
		internal IOrderType GetOrderTypeSource(IxteMexApiV10::IxteMex.Api.Data.Organization.IOrderType orderType)
		{
			bool   activeLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid           = activeLogTrace ? Guid.NewGuid().ToString() : String.Empty;

			if (activeLogTrace)
				Log.Trace(String.Format("Start method GetOrderTypeSource from plugin “{0}” with orderType=\"{1}\" ({2})", plugin.Name, orderType?.Id, guid));

			if (orderType == null)
				throw new ArgumentNullException("orderType");

			// An Id the store cannot resolve raises EntityNotFoundException with the V10 API
			// IOrderType type.
			IOrderType orderTypeSource = ServiceFactory.Instance.ServerEntities.TryGet<IOrderType>(orderType.Id) ?? throw new EntityNotFoundException(orderType.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Organization.IOrderType));

			if (activeLogTrace)
				Log.Trace(String.Format("End method GetOrderTypeSource from plugin “{0}” with {1} ({2})", plugin.Name, orderTypeSource, guid));

			return orderTypeSource;
		}

		/// <summary>
		/// Lenient order-type lookup; the caller must handle a null result.
		/// </summary>
		internal IOrderType TryGetOrderTypeSource(IxteMexApiV10::IxteMex.Api.Data.Organization.IOrderType orderType)
		{
			bool   activeLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid           = activeLogTrace ? Guid.NewGuid().ToString() : String.Empty;

			if (activeLogTrace)
				Log.Trace(String.Format("Start method TryGetOrderTypeSource from plugin “{0}” with orderType=\"{1}\" ({2})", plugin.Name, orderType?.Id, guid));

			if (orderType == null)
				throw new ArgumentNullException("orderType");

			// The result is returned as the store gives it, so null means the order type is
			// unknown.
			IOrderType orderTypeSource = ServiceFactory.Instance.ServerEntities.TryGet<IOrderType>(orderType.Id);

			if (activeLogTrace)
				Log.Trace(String.Format("End method TryGetOrderTypeSource from plugin “{0}” with {1} ({2})", plugin.Name, orderTypeSource, guid));

			return orderTypeSource;
		}

		/// <summary>
		/// Strict lookup of an assortment product by Id, mapping the V10 API product to the server
		/// product.
		/// </summary>
		internal IProduct GetProductSource(IxteMexApiV10::IxteMex.Api.Data.Assortment.IProduct product)
		{
			bool   activeLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid           = activeLogTrace ? Guid.NewGuid().ToString() : String.Empty;

			if (activeLogTrace)
				Log.Trace(String.Format("Start method GetProductSource from plugin “{0}” with product=\"{1}\" ({2})", plugin.Name, product?.Id, guid));

			if (product == null)
				throw new ArgumentNullException("product");

			// A null lookup result becomes EntityNotFoundException reporting the V10 API
			// Assortment IProduct type and the requested Id.
			IProduct productSource = ServiceFactory.Instance.ServerEntities.TryGet<IProduct>(product.Id) ?? throw new EntityNotFoundException(product.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Assortment.IProduct));

			if (activeLogTrace)
				Log.Trace(String.Format("End method GetProductSource from plugin “{0}” with {1} ({2})", plugin.Name, productSource, guid));

			return productSource;
		}

		/// <summary>
		/// Lenient product lookup; an unknown Id yields null rather than an exception.
		/// </summary>
		internal IProduct TryGetProductSource(IxteMexApiV10::IxteMex.Api.Data.Assortment.IProduct product)
		{
			bool   activeLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid           = activeLogTrace ? Guid.NewGuid().ToString() : String.Empty;

			if (activeLogTrace)
				Log.Trace(String.Format("Start method TryGetProductSource from plugin “{0}” with product=\"{1}\" ({2})", plugin.Name, product?.Id, guid));

			if (product == null)
				throw new ArgumentNullException("product");

			// No null guard, so the end trace line and the return value both reflect a missing
			// product as null.
			IProduct productSource = ServiceFactory.Instance.ServerEntities.TryGet<IProduct>(product.Id);

			if (activeLogTrace)
				Log.Trace(String.Format("End method TryGetProductSource from plugin “{0}” with {1} ({2})", plugin.Name, productSource, guid));

			return productSource;
		}

		/// <summary>
		/// Strict product-group lookup.
		/// </summary>
		internal IProductGroup GetProductGroupSource(IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductGroup productGroup)
		{
			bool   activeLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid           = activeLogTrace ? Guid.NewGuid().ToString() : String.Empty;

			if (activeLogTrace)
				Log.Trace(String.Format("Start method GetProductGroupSource from plugin “{0}” with productGroup=\"{1}\" ({2})", plugin.Name, productGroup?.Id, guid));

			if (productGroup == null)
				throw new ArgumentNullException("productGroup");

			// A missing product group raises EntityNotFoundException with the V10 API
			// IProductGroup type.
			IProductGroup productGroupSource = ServiceFactory.Instance.ServerEntities.TryGet<IProductGroup>(productGroup.Id) ?? throw new EntityNotFoundException(productGroup.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductGroup));

			if (activeLogTrace)
				Log.Trace(String.Format("End method GetProductGroupSource from plugin “{0}” with {1} ({2})", plugin.Name, productGroupSource, guid));

			return productGroupSource;
		}

		/// <summary>
		/// Lenient product-group lookup; only a null argument throws.
		/// </summary>
		internal IProductGroup TryGetProductGroupSource(IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductGroup productGroup)
		{
			bool   activeLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid           = activeLogTrace ? Guid.NewGuid().ToString() : String.Empty;

			if (activeLogTrace)
				Log.Trace(String.Format("Start method TryGetProductGroupSource from plugin “{0}” with productGroup=\"{1}\" ({2})", plugin.Name, productGroup?.Id, guid));

			if (productGroup == null)
				throw new ArgumentNullException("productGroup");

			// Returns null through to the caller when the store has no group with this Id.
			IProductGroup productGroupSource = ServiceFactory.Instance.ServerEntities.TryGet<IProductGroup>(productGroup.Id);

			if (activeLogTrace)
				Log.Trace(String.Format("End method TryGetProductGroupSource from plugin “{0}” with {1} ({2})", plugin.Name, productGroupSource, guid));

			return productGroupSource;
		}

		/// <summary>
		/// Strict product-category lookup; the result is never null.
		/// </summary>
		internal IProductCategory GetProductCategorySource(IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductCategory productCategory)
		{
			bool   activeLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid           = activeLogTrace ? Guid.NewGuid().ToString() : String.Empty;

			if (activeLogTrace)
				Log.Trace(String.Format("Start method GetProductCategorySource from plugin “{0}” with productCategory=\"{1}\" ({2})", plugin.Name, productCategory?.Id, guid));

			if (productCategory == null)
				throw new ArgumentNullException("productCategory");

			// A null lookup result becomes EntityNotFoundException for the V10 API
			// IProductCategory type.
			IProductCategory productCategorySource = ServiceFactory.Instance.ServerEntities.TryGet<IProductCategory>(productCategory.Id) ?? throw new EntityNotFoundException(productCategory.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductCategory));

			if (activeLogTrace)
				Log.Trace(String.Format("End method GetProductCategorySource from plugin “{0}” with {1} ({2})", plugin.Name, productCategorySource, guid));

			return productCategorySource;
		}

		/// <summary>
		/// Lenient product-category lookup with the same argument check as the strict variant.
		/// </summary>
		internal IProductCategory TryGetProductCategorySource(IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductCategory productCategory)
		{
			bool   activeLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid           = activeLogTrace ? Guid.NewGuid().ToString() : String.Empty;

			if (activeLogTrace)
				Log.Trace(String.Format("Start method TryGetProductCategorySource from plugin “{0}” with productCategory=\"{1}\" ({2})", plugin.Name, productCategory?.Id, guid));

			if (productCategory == null)
				throw new ArgumentNullException("productCategory");

			// Null from the store is passed back unchanged, meaning the category is unknown.
			IProductCategory productCategorySource = ServiceFactory.Instance.ServerEntities.TryGet<IProductCategory>(productCategory.Id);

			if (activeLogTrace)
				Log.Trace(String.Format("End method TryGetProductCategorySource from plugin “{0}” with {1} ({2})", plugin.Name, productCategorySource, guid));

			return productCategorySource;
		}

		/// <summary>
		/// Strict lookup for a product item category.
		/// </summary>
		internal IProductItemCategory GetProductItemCategorySource(IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductItemCategory productItemCategory)
		{
			bool   activeLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid           = activeLogTrace ? Guid.NewGuid().ToString() : String.Empty;

			if (activeLogTrace)
				Log.Trace(String.Format("Start method GetProductItemCategorySource from plugin “{0}” with productItemCategory=\"{1}\" ({2})", plugin.Name, productItemCategory?.Id, guid));

			if (productItemCategory == null)
				throw new ArgumentNullException("productItemCategory");

			// A missing item category raises EntityNotFoundException tagged with the V10 API
			// IProductItemCategory type.
			IProductItemCategory productItemCategorySource = ServiceFactory.Instance.ServerEntities.TryGet<IProductItemCategory>(productItemCategory.Id) ?? throw new EntityNotFoundException(productItemCategory.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductItemCategory));

			if (activeLogTrace)
				Log.Trace(String.Format("End method GetProductItemCategorySource from plugin “{0}” with {1} ({2})", plugin.Name, productItemCategorySource, guid));

			return productItemCategorySource;
		}

		/// <summary>
		/// Lenient item-category lookup; an unknown Id yields null.
		/// </summary>
		internal IProductItemCategory TryGetProductItemCategorySource(IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductItemCategory productItemCategory)
		{
			bool   activeLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid           = activeLogTrace ? Guid.NewGuid().ToString() : String.Empty;

			if (activeLogTrace)
				Log.Trace(String.Format("Start method TryGetProductItemCategorySource from plugin “{0}” with productItemCategory=\"{1}\" ({2})", plugin.Name, productItemCategory?.Id, guid));

			if (productItemCategory == null)
				throw new ArgumentNullException("productItemCategory");

			// No guard here, so a null result reaches both the end trace line and the caller.
			IProductItemCategory productItemCategorySource = ServiceFactory.Instance.ServerEntities.TryGet<IProductItemCategory>(productItemCategory.Id);

			if (activeLogTrace)
				Log.Trace(String.Format("End method TryGetProductItemCategorySource from plugin “{0}” with {1} ({2})", plugin.Name, productItemCategorySource, guid));

			return productItemCategorySource;
		}

		/// <summary>
		/// Strict product-scale lookup. The result is a non-null server scale, or the method
		/// throws.
		/// </summary>
		internal IProductScale GetProductScaleSource(IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductScale productScale)
		{
			bool   activeLogTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid           = activeLogTrace ? Guid.NewGuid().ToString() : String.Empty;

			if (activeLogTrace)
				Log.Trace(String.Format("Start method GetProductScaleSource from plugin “{0}” with productScale=\"{1}\" ({2})", plugin.Name, productScale?.Id, guid));

			if (productScale == null)
				throw new ArgumentNullException("productScale");

			// A null from TryGet is converted into EntityNotFoundException carrying the requested
			// Id and the V10 API IProductScale type.
			IProductScale productScaleSource = ServiceFactory.Instance.ServerEntities.TryGet<IProductScale>(productScale.Id) ?? throw new EntityNotFoundException(productScale.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductScale));

			// This end line is reached only on success, so it always logs a resolved scale.
			if (activeLogTrace)
				Log.Trace(String.Format("End method GetProductScaleSource from plugin “{0}” with {1} ({2})", plugin.Name, productScaleSource, guid));

			// Reached only when the lookup succeeded, so the returned value is never null.
			return productScaleSource;
		}
	}
}
