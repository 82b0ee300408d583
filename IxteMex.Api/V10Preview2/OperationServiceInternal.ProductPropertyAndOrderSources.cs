/*
 * Turns public API data objects passed in by a plugin back into the host's own entities by looking
 * each one up by its Id. Every kind of object has a pair of methods. The Get form throws
 * EntityNotFoundException, naming the public interface, when the lookup yields null. The TryGet
 * form returns that null instead. Product scales, measuring units, sizes, tags, tag groups,
 * compound item templates and removal types are looked up in
 * ServiceFactory.Instance.ServerEntities, while orders and delivery orders come from
 * FrontEntities. Each method has two branches that do the same lookup, chosen by whether trace
 * logging is on; only the trace branch writes start and end lines carrying a fresh request id and
 * the plugin field's name.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;

using PublicApiV10 = IxteMexApiV10::IxteMex.Api;
using PublicApiV10Preview2 = IxteMexApiV10::IxteMex.Api;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
	using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Resolves a product scale by Id and returns null when no entity matches. A null argument
		/// is the only case this method itself throws for.
		/// </summary>
		internal IProductScale TryGetProductScaleSource(PublicApiV10Preview2.Data.Assortment.IProductScale productScale)
		{
			// The level is tested once per call, so with tracing off no Guid is made and no log
			// text is formatted. Both branches hold their own copy of the null check and lookup,
			// so a change to one must be made in the other too.
			if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
			{
				// A new Guid per call ties this call's Start and End lines together when calls
				// from several plugins interleave in the log.
				var requestId = Guid.NewGuid().ToString();
				// This line runs before the null check and uses ?. so that a null argument still
				// logs, with an empty id, before the ArgumentNullException; no End line follows in
				// that case.
				Log.Trace($@"Start method TryGetProductScaleSource from plugin “{plugin.Name}” with productScale=""{productScale?.Id}"" ({requestId})");

				if (productScale == null)
					throw new ArgumentNullException(nameof(productScale));

				// A null result is interpolated as empty text, so an End line with nothing after
				// "with" means the lookup found no entity.
				var result = ServiceFactory.Instance.ServerEntities.TryGet<IProductScale>(productScale.Id);
				Log.Trace($@"End method TryGetProductScaleSource from plugin “{plugin.Name}” with {result} ({requestId})");
				return result;
			}
			else
			{
				// Same null rule as the trace branch, so callers see the same exception whichever
				// log level is set.
				if (productScale == null)
					throw new ArgumentNullException(nameof(productScale));
				return ServiceFactory.Instance.ServerEntities.TryGet<IProductScale>(productScale.Id);
			}
		}

		/// <summary>
		/// Get form for measuring units. On a miss it throws EntityNotFoundException with the Id
		/// and the public IMeasuringUnit type, so the error names the type the plugin passed rather
		/// than the internal one.
		/// </summary>
		internal IMeasuringUnit GetMeasuringUnitSource(PublicApiV10.Data.Assortment.IMeasuringUnit measuringUnit)
		{
			if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
			{
				var requestId = Guid.NewGuid().ToString();
				Log.Trace($@"Start method GetMeasuringUnitSource from plugin “{plugin.Name}” with measuringUnit=""{measuringUnit?.Id}"" ({requestId})");

				if (measuringUnit == null)
					throw new ArgumentNullException(nameof(measuringUnit));

				// The ?? throw fires before the End line is written, so a failed lookup leaves
				// only a Start line under this request id.
				var result = ServiceFactory.Instance.ServerEntities.TryGet<IMeasuringUnit>(measuringUnit.Id) ??
				             throw new EntityNotFoundException(measuringUnit.Id, typeof(PublicApiV10.Data.Assortment.IMeasuringUnit));
				Log.Trace($@"End method GetMeasuringUnitSource from plugin “{plugin.Name}” with {result} ({requestId})");
				return result;
			}
			else
			{
				if (measuringUnit == null)
					throw new ArgumentNullException(nameof(measuringUnit));
				// Same lookup and same exception as the trace branch, without logging.
				return ServiceFactory.Instance.ServerEntities.TryGet<IMeasuringUnit>(measuringUnit.Id) ??
				       throw new EntityNotFoundException(measuringUnit.Id, typeof(PublicApiV10.Data.Assortment.IMeasuringUnit));
			}
		}

		/// <summary>
		/// TryGet counterpart of GetMeasuringUnitSource: the same ServerEntities lookup by Id, but
		/// a miss returns null for the caller to handle.
		/// </summary>
		internal IMeasuringUnit TryGetMeasuringUnitSource(PublicApiV10.Data.Assortment.IMeasuringUnit measuringUnit)
		{
			if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
			{
				var requestId = Guid.NewGuid().ToString();
				Log.Trace($@"Start method TryGetMeasuringUnitSource from plugin “{plugin.Name}” with measuringUnit=""{measuringUnit?.Id}"" ({requestId})");

				if (measuringUnit == null)
					throw new ArgumentNullException(nameof(measuringUnit));

				// No throw here; null passes straight to the End line and back to the caller.
				var result = ServiceFactory.Instance.ServerEntities.TryGet<IMeasuringUnit>(measuringUnit.Id);
				Log.Trace($@"End method TryGetMeasuringUnitSource from plugin “{plugin.Name}” with {result} ({requestId})");
				return result;
			}
			else
			{
				if (measuringUnit == null)
					throw new ArgumentNullException(nameof(measuringUnit));
				return ServiceFactory.Instance.ServerEntities.TryGet<IMeasuringUnit>(measuringUnit.Id);
			}
		}

		/// <summary>
		/// Get form for product sizes; a miss throws EntityNotFoundException naming the public
		/// IProductSize type and the Id.
		/// </summary>
		internal IProductSize GetProductSizeSource(PublicApiV10.Data.Assortment.IProductSize productSize)
		{
			if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
			{
				var requestId = Guid.NewGuid().ToString();
				Log.Trace($@"Start method GetProductSizeSource from plugin “{plugin.Name}” with productSize=""{productSize?.Id}"" ({requestId})");

				if (productSize == null)
					throw new ArgumentNullException(nameof(productSize));

				// A null argument is rejected before this lookup, so productSize.Id is always read
				// from a non-null object here.
				var result = ServiceFactory.Instance.ServerEntities.TryGet<IProductSize>(productSize.Id) ??
				             throw new EntityNotFoundException(productSize.Id, typeof(PublicApiV10.Data.Assortment.IProductSize));
				Log.Trace($@"End method GetProductSizeSource from plugin “{plugin.Name}” with {result} ({requestId})");
				return result;
			}
			else
			{
				if (productSize == null)
					throw new ArgumentNullException(nameof(productSize));
				return ServiceFactory.Instance.ServerEntities.TryGet<IProductSize>(productSize.Id) ??
				       throw new EntityNotFoundException(productSize.Id, typeof(PublicApiV10.Data.Assortment.IProductSize));
			}
		}

		/// <summary>
		/// TryGet form for product sizes; returns null when ServerEntities holds no IProductSize
		/// under the Id.
		/// </summary>
		internal IProductSize TryGetProductSizeSource(PublicApiV10.Data.Assortment.IProductSize productSize)
		{
			if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
			{
				var requestId = Guid.NewGuid().ToString();
				Log.Trace($@"Start method TryGetProductSizeSource from plugin “{plugin.Name}” with productSize=""{productSize?.Id}"" ({requestId})");

				if (productSize == null)
					throw new ArgumentNullException(nameof(productSize));

				var result = ServiceFactory.Instance.ServerEntities.TryGet<IProductSize>(productSize.Id);
				Log.Trace($@"End method TryGetProductSizeSource from plugin “{plugin.Name}” with {result} ({requestId})");
				return result;
			}
			else
			{
				if (productSize == null)
					throw new ArgumentNullException(nameof(productSize));
				return ServiceFactory.Instance.ServerEntities.TryGet<IProductSize>(productSize.Id);
			}
		}

		/// <summary>
		/// Get form for product tags. It looks up IProductTag in ServerEntities and throws on a
		/// miss.
		/// </summary>
		internal IProductTag GetProductTagSource(PublicApiV10.Data.Assortment.IProductTag productTag)
		{
			if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
			{
				var requestId = Guid.NewGuid().ToString();
				Log.Trace($@"Start method GetProductTagSource from plugin “{plugin.Name}” with productTag=""{productTag?.Id}"" ({requestId})");

				if (productTag == null)
					throw new ArgumentNullException(nameof(productTag));

				// The exception carries the Id that was searched, so a trace Start line with the
				// same id can be matched to the failure.
				var result = ServiceFactory.Instance.ServerEntities.TryGet<IProductTag>(productTag.Id) ??
				             throw new EntityNotFoundException(productTag.Id, typeof(PublicApiV10.Data.Assortment.IProductTag));
				Log.Trace($@"End method GetProductTagSource from plugin “{plugin.Name}” with {result} ({requestId})");
				return result;
			}
			else
			{
				if (productTag == null)
					throw new ArgumentNullException(nameof(productTag));
				return ServiceFactory.Instance.ServerEntities.TryGet<IProductTag>(productTag.Id) ??
				       throw new EntityNotFoundException(productTag.Id, typeof(PublicApiV10.Data.Assortment.IProductTag));
			}
		}

		/// <summary>
		/// TryGet form for product tags; a miss yields null rather than an exception.
		/// </summary>
		internal IProductTag TryGetProductTagSource(PublicApiV10.Data.Assortment.IProductTag productTag)
		{
			if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
			{
				var requestId = Guid.NewGuid().ToString();
				Log.Trace($@"Start method TryGetProductTagSource from plugin “{plugin.Name}” with productTag=""{productTag?.Id}"" ({requestId})");

				if (productTag == null)
					throw new ArgumentNullException(nameof(productTag));

				var result = ServiceFactory.Instance.ServerEntities.TryGet<IProductTag>(productTag.Id);
				Log.Trace($@"End method TryGetProductTagSource from plugin “{plugin.Name}” with {result} ({requestId})");
				return result;
			}
			else
			{
				if (productTag == null)
					throw new ArgumentNullException(nameof(productTag));
				return ServiceFactory.Instance.ServerEntities.TryGet<IProductTag>(productTag.Id);
			}
		}

		/// <summary>
		/// Get form for product tag groups; same pattern as tags, with the exception naming
		/// IProductTagGroup.
		/// </summary>
		internal IProductTagGroup GetProductTagGroupSource(PublicApiV10.Data.Assortment.IProductTagGroup productTagGroup)
		{
			if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
			{
				var requestId = Guid.NewGuid().ToString();
				Log.Trace($@"Start method GetProductTagGroupSource from plugin “{plugin.Name}” with productTagGroup=""{productTagGroup?.Id}"" ({requestId})");

				if (productTagGroup == null)
					throw new ArgumentNullException(nameof(productTagGroup));

				// On success the End line is written and the entity returned; on a miss control
				// leaves through the exception.
				var result = ServiceFactory.Instance.ServerEntities.TryGet<IProductTagGroup>(productTagGroup.Id) ??
				             throw new EntityNotFoundException(productTagGroup.Id, typeof(PublicApiV10.Data.Assortment.IProductTagGroup));
				Log.Trace($@"End method GetProductTagGroupSource from plugin “{plugin.Name}” with {result} ({requestId})");
				return result;
			}
			else
			{
				if (productTagGroup == null)
					throw new ArgumentNullException(nameof(productTagGroup));
				return ServiceFactory.Instance.ServerEntities.TryGet<IProductTagGroup>(productTagGroup.Id) ??
				       throw new EntityNotFoundException(productTagGroup.Id, typeof(PublicApiV10.Data.Assortment.IProductTagGroup));
			}
		}

		/// <summary>
		/// TryGet form for product tag groups; null on a miss, ArgumentNullException on a null
		/// argument.
		/// </summary>
		internal IProductTagGroup TryGetProductTagGroupSource(PublicApiV10.Data.Assortment.IProductTagGroup productTagGroup)
		{
			if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
			{
				var requestId = Guid.NewGuid().ToString();
				Log.Trace($@"Start method TryGetProductTagGroupSource from plugin “{plugin.Name}” with productTagGroup=""{productTagGroup?.Id}"" ({requestId})");

				if (productTagGroup == null)
					throw new ArgumentNullException(nameof(productTagGroup));

				var result = ServiceFactory.Instance.ServerEntities.TryGet<IProductTagGroup>(productTagGroup.Id);
				Log.Trace($@"End method TryGetProductTagGroupSource from plugin “{plugin.Name}” with {result} ({requestId})");
				return result;
			}
			else
			{
				if (productTagGroup == null)
					throw new ArgumentNullException(nameof(productTagGroup));
				return ServiceFactory.Instance.ServerEntities.TryGet<IProductTagGroup>(productTagGroup.Id);
			}
		}

		/// <summary>
		/// A public compound item template maps to an internal IModifierSchema found under the same
		/// Id. The exception on a miss still names ICompoundItemTemplate, the type the plugin sees.
		/// </summary>
		internal IModifierSchema GetCompoundItemTemplateSource(PublicApiV10.Data.Assortment.ICompoundItemTemplate compoundItemTemplate)
		{
			if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
			{
				var requestId = Guid.NewGuid().ToString();
				Log.Trace($@"Start method GetCompoundItemTemplateSource from plugin “{plugin.Name}” with compoundItemTemplate=""{compoundItemTemplate?.Id}"" ({requestId})");

				if (compoundItemTemplate == null)
					throw new ArgumentNullException(nameof(compoundItemTemplate));

				// The lookup asks ServerEntities for IModifierSchema, not for a template type, so
				// the Id must be one stored as a modifier schema.
				var result = ServiceFactory.Instance.ServerEntities.TryGet<IModifierSchema>(compoundItemTemplate.Id) ??
				             throw new EntityNotFoundException(compoundItemTemplate.Id, typeof(PublicApiV10.Data.Assortment.ICompoundItemTemplate));
				Log.Trace($@"End method GetCompoundItemTemplateSource from plugin “{plugin.Name}” with {result} ({requestId})");
				return result;
			}
			else
			{
				if (compoundItemTemplate == null)
					throw new ArgumentNullException(nameof(compoundItemTemplate));
				return ServiceFactory.Instance.ServerEntities.TryGet<IModifierSchema>(compoundItemTemplate.Id) ??
				       throw new EntityNotFoundException(compoundItemTemplate.Id, typeof(PublicApiV10.Data.Assortment.ICompoundItemTemplate));
			}
		}

		/// <summary>
		/// TryGet form of the template-to-schema lookup; returns null when no IModifierSchema has
		/// the Id.
		/// </summary>
		internal IModifierSchema TryGetCompoundItemTemplateSource(PublicApiV10.Data.Assortment.ICompoundItemTemplate compoundItemTemplate)
		{
			if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
			{
				var requestId = Guid.NewGuid().ToString();
				Log.Trace($@"Start method TryGetCompoundItemTemplateSource from plugin “{plugin.Name}” with compoundItemTemplate=""{compoundItemTemplate?.Id}"" ({requestId})");

				if (compoundItemTemplate == null)
					throw new ArgumentNullException(nameof(compoundItemTemplate));

				var result = ServiceFactory.Instance.ServerEntities.TryGet<IModifierSchema>(compoundItemTemplate.Id);
				Log.Trace($@"End method TryGetCompoundItemTemplateSource from plugin “{plugin.Name}” with {result} ({requestId})");
				return result;
			}
			else
			{
				if (compoundItemTemplate == null)
					throw new ArgumentNullException(nameof(compoundItemTemplate));
				return ServiceFactory.Instance.ServerEntities.TryGet<IModifierSchema>(compoundItemTemplate.Id);
			}
		}

		/// <summary>
		/// Get form for removal types, taken from the orders part of the API but still looked up in
		/// ServerEntities; throws EntityNotFoundException naming IRemovalType on a miss.
		/// </summary>
		internal IRemovalType GetRemovalTypeSource(PublicApiV10Preview2.Data.Orders.IRemovalType removalType)
		{
			if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
			{
				var requestId = Guid.NewGuid().ToString();
				Log.Trace($@"Start method GetRemovalTypeSource from plugin “{plugin.Name}” with removalType=""{removalType?.Id}"" ({requestId})");

				if (removalType == null)
					throw new ArgumentNullException(nameof(removalType));

				// Same ?? throw shape as the assortment lookups; only the requested type and the
				// store differ between these methods.
				var result = ServiceFactory.Instance.ServerEntities.TryGet<IRemovalType>(removalType.Id) ??
				             throw new EntityNotFoundException(removalType.Id, typeof(PublicApiV10Preview2.Data.Orders.IRemovalType));
				Log.Trace($@"End method GetRemovalTypeSource from plugin “{plugin.Name}” with {result} ({requestId})");
				return result;
			}
			else
			{
				if (removalType == null)
					throw new ArgumentNullException(nameof(removalType));
				return ServiceFactory.Instance.ServerEntities.TryGet<IRemovalType>(removalType.Id) ??
				       throw new EntityNotFoundException(removalType.Id, typeof(PublicApiV10Preview2.Data.Orders.IRemovalType));
			}
		}

		/// <summary>
		/// TryGet form for removal types; a miss returns null.
		/// </summary>
		internal IRemovalType TryGetRemovalTypeSource(PublicApiV10Preview2.Data.Orders.IRemovalType removalType)
		{
			if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
			{
				var requestId = Guid.NewGuid().ToString();
				Log.Trace($@"Start method TryGetRemovalTypeSource from plugin “{plugin.Name}” with removalType=""{removalType?.Id}"" ({requestId})");

				if (removalType == null)
					throw new ArgumentNullException(nameof(removalType));

				var result = ServiceFactory.Instance.ServerEntities.TryGet<IRemovalType>(removalType.Id);
				Log.Trace($@"End method TryGetRemovalTypeSource from plugin “{plugin.Name}” with {result} ({requestId})");
				return result;
			}
			else
			{
				if (removalType == null)
					throw new ArgumentNullException(nameof(removalType));
				return ServiceFactory.Instance.ServerEntities.TryGet<IRemovalType>(removalType.Id);
			}
		}

		/// <summary>
		/// Orders are looked up in FrontEntities rather than ServerEntities and requested as
		/// IBaseOrderEntity. A miss throws EntityNotFoundException naming the public IOrder type.
		/// </summary>
		internal IBaseOrderEntity GetOrderSource(PublicApiV10.Data.Orders.IOrder order)
		{
			if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
			{
				var requestId = Guid.NewGuid().ToString();
				Log.Trace($@"Start method GetOrderSource from plugin “{plugin.Name}” with order=""{order?.Id}"" ({requestId})");

				if (order == null)
					throw new ArgumentNullException(nameof(order));

				// Switching an order lookup to ServerEntities, or an assortment lookup to
				// FrontEntities, changes which store is searched for the Id.
				var result = ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(order.Id) ??
				             throw new EntityNotFoundException(order.Id, typeof(PublicApiV10.Data.Orders.IOrder));
				Log.Trace($@"End method GetOrderSource from plugin “{plugin.Name}” with {result} ({requestId})");
				return result;
			}
			else
			{
				if (order == null)
					throw new ArgumentNullException(nameof(order));
				return ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(order.Id) ??
				       throw new EntityNotFoundException(order.Id, typeof(PublicApiV10.Data.Orders.IOrder));
			}
		}

		/// <summary>
		/// TryGet form for orders; returns null when FrontEntities has no IBaseOrderEntity under
		/// the Id.
		/// </summary>
		internal IBaseOrderEntity TryGetOrderSource(PublicApiV10.Data.Orders.IOrder order)
		{
			if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
			{
				var requestId = Guid.NewGuid().ToString();
				Log.Trace($@"Start method TryGetOrderSource from plugin “{plugin.Name}” with order=""{order?.Id}"" ({requestId})");

				if (order == null)
					throw new ArgumentNullException(nameof(order));

				var result = ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(order.Id);
				Log.Trace($@"End method TryGetOrderSource from plugin “{plugin.Name}” with {result} ({requestId})");
				return result;
			}
			else
			{
				if (order == null)
					throw new ArgumentNullException(nameof(order));
				return ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(order.Id);
			}
		}

		/// <summary>
		/// Delivery orders use the same FrontEntities store as orders but request
		/// IDeliveryOrderEntity. The exception on a miss names IDeliveryOrder.
		/// </summary>
		internal IDeliveryOrderEntity GetDeliveryOrderSource(PublicApiV10.Data.Orders.IDeliveryOrder deliveryOrder)
		{
			if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
			{
				var requestId = Guid.NewGuid().ToString();
				Log.Trace($@"Start method GetDeliveryOrderSource from plugin “{plugin.Name}” with deliveryOrder=""{deliveryOrder?.Id}"" ({requestId})");

				if (deliveryOrder == null)
					throw new ArgumentNullException(nameof(deliveryOrder));

				var result = ServiceFactory.Instance.FrontEntities.TryGet<IDeliveryOrderEntity>(deliveryOrder.Id) ??
				             throw new EntityNotFoundException(deliveryOrder.Id, typeof(PublicApiV10.Data.Orders.IDeliveryOrder));
				Log.Trace($@"End method GetDeliveryOrderSource from plugin “{plugin.Name}” with {result} ({requestId})");
				return result;
			}
			else
			{
				if (deliveryOrder == null)
					throw new ArgumentNullException(nameof(deliveryOrder));
				return ServiceFactory.Instance.FrontEntities.TryGet<IDeliveryOrderEntity>(deliveryOrder.Id) ??
				       throw new EntityNotFoundException(deliveryOrder.Id, typeof(PublicApiV10.Data.Orders.IDeliveryOrder));
			}
		}

		/// <summary>
		/// TryGet form for delivery orders; null on a miss, so callers must check the result before
		/// use.
		/// </summary>
		internal IDeliveryOrderEntity TryGetDeliveryOrderSource(PublicApiV10.Data.Orders.IDeliveryOrder deliveryOrder)
		{
			if (Log.Logger.IsEnabledFor(log4net.Core.Level.Trace))
			{
				var requestId = Guid.NewGuid().ToString();
				Log.Trace($@"Start method TryGetDeliveryOrderSource from plugin “{plugin.Name}” with deliveryOrder=""{deliveryOrder?.Id}"" ({requestId})");

				if (deliveryOrder == null)
					throw new ArgumentNullException(nameof(deliveryOrder));

				// As in every TryGet method, the End line is written whether or not an entity was
				// found.
				var result = ServiceFactory.Instance.FrontEntities.TryGet<IDeliveryOrderEntity>(deliveryOrder.Id);
				Log.Trace($@"End method TryGetDeliveryOrderSource from plugin “{plugin.Name}” with {result} ({requestId})");
				return result;
			}
			else
			{
				if (deliveryOrder == null)
					throw new ArgumentNullException(nameof(deliveryOrder));
				return ServiceFactory.Instance.FrontEntities.TryGet<IDeliveryOrderEntity>(deliveryOrder.Id);
			}
		}
	}
}
