/*
 * Turns service-layer entities into print-template models for one report context. Each source kind
 * has its own Cache, built with a factory that creates the matching wrapper, and every lookup goes
 * through that Cache's indexer. Several factories pass this context into the wrappers they build,
 * so a wrapper such as Reserve can request nested wrappers for its order during construction.
 * Orders and waiter debt items are built with the nested RmsEntityWrapContext, which this context
 * creates and exposes to wrappers for entity-level wrapping. The WrapOrGetWrapped methods reject
 * null arguments, while the NullSafeWrapOrGetWrapped variants return null for them.
 */
namespace Brarovo.CashServer.Reports.CashServerEntityRazorWrappers
{
	using System;
	using System.Collections.Generic;

	using Brarovo.Framework.Common;

	using Services;
	using Services.Data;
	using Services.Data.Deliveries;
	using Services.Data.Orders;
	using Services.EventsJournal;
	using Services.RmsEntityRazorWrappers;

	using Reports = IxteMex.PrintTemplates.Reports;
	using TransObjs = Services.Orders;
	using WrapServices = Services.RmsEntityRazorWrappers;

	internal sealed class WrapContext
	{
		private readonly Cache<ICafeSession, Reports.TemplateModels.ICafeSession> cafeSessionsCache;

		private readonly Cache<IBaseOrderEntity, Reports.TemplateModels.IOrder> ordersCache;

		private readonly Cache<ICommonGroup, IxteMex.PrintTemplates.Reports.TemplateModels.ICommonGroup> commonGroupsCache;

		private readonly Cache<IDeliveryOrderEntity, Reports.TemplateModels.IDelivery> deliveriesCache;

		private readonly Cache<IReserveEntity, Reports.TemplateModels.IReserve> reservesCache;

		/// <summary>
		/// The key includes the debt amount, so the same user with a different amount gives a
		/// different key. Only the key's User and the amount reach the wrapper; the cash register
		/// part is not used when building it.
		/// </summary>
		private readonly Cache<KeyValuePair<UserAndCashRegister, decimal>, Reports.TemplateModels.IWaiterDebtItem>
			waiterDebtItemsCache;

		private readonly Cache<Services.Data.IEgaisUnsealProduct, IxteMex.PrintTemplates.Reports.TemplateModels.IEgaisUnsealProduct>
			egaisUnsealedProductsCache;

		/// <summary>
		/// A single nested context is created together with this one and shared by every wrapper
		/// built through it.
		/// </summary>
		internal WrapServices.WrapContext RmsEntityWrapContext { get; } = new WrapServices.WrapContext();

		internal WrapContext()
		{
			// Each factory runs only when its Cache calls it for a key. Because the factories
			// capture this, a wrapper built here may call back into this context.
			cafeSessionsCache = new Cache<ICafeSession, Reports.TemplateModels.ICafeSession>(cs => new CafeSession(this, cs));
			ordersCache = new Cache<IBaseOrderEntity, Reports.TemplateModels.IOrder>(order => new Order(RmsEntityWrapContext, order));
			// Common groups are built through CommonGroup.Create rather than a constructor.
			commonGroupsCache = new Cache<ICommonGroup, Reports.TemplateModels.ICommonGroup>(cg => CommonGroup.Create(this, cg));
			deliveriesCache = new Cache<IDeliveryOrderEntity, Reports.TemplateModels.IDelivery>(order => new Delivery(this, order));
			reservesCache = new Cache<IReserveEntity, Reports.TemplateModels.IReserve>(reserve => new Reserve(reserve, this));
			waiterDebtItemsCache = new Cache<KeyValuePair<UserAndCashRegister, decimal>, Reports.TemplateModels.IWaiterDebtItem>(item => new WaiterDebtItem(RmsEntityWrapContext, item.Key.User, item.Value));
			egaisUnsealedProductsCache = new Cache<Services.Data.IEgaisUnsealProduct, IxteMex.PrintTemplates.Reports.TemplateModels.IEgaisUnsealProduct>(p => new EgaisUnsealProduct(p));
		}

		internal Reports.TemplateModels.ICafeSession NullSafeWrapOrGetWrapped(ICafeSession cafeSession)
		{
			return cafeSession == null ? null : cafeSessionsCache[cafeSession];
		}

		internal Reports.TemplateModels.IOrder NullSafeWrapOrGetWrapped(IBaseOrderEntity order)
		{
			return order == null ? null : ordersCache[order];
		}

		internal Reports.TemplateModels.IOrder WrapOrGetWrapped(IBaseOrderEntity order)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			return ordersCache[order];
		}

		internal Reports.TemplateModels.IDelivery WrapOrGetWrapped(IDeliveryOrderEntity order)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			return deliveriesCache[order];
		}

		internal Reports.TemplateModels.IEgaisUnsealProduct WrapOrGetWrapped(Services.Data.IEgaisUnsealProduct egaisUnsealProduct)
		{
			if (egaisUnsealProduct == null)
			{
				throw new ArgumentNullException(nameof(egaisUnsealProduct));
			}

			return egaisUnsealedProductsCache[egaisUnsealProduct];
		}

		internal Reports.TemplateModels.IReserve WrapOrGetWrapped(IReserveEntity reserve)
		{
			if (reserve == null)
			{
				throw new ArgumentNullException(nameof(reserve));
			}

			return reservesCache[reserve];
		}

		internal Reports.TemplateModels.IReserve NullSafeWrapOrGetWrapped(IReserveEntity reserve)
		{
			return reserve == null ? null : reservesCache[reserve];
		}

		public Reports.TemplateModels.ICommonGroup WrapOrGetWrapped(ICommonGroup commonGroup)
		{
			if (commonGroup == null)
			{
				throw new ArgumentNullException(nameof(commonGroup));
			}

			return commonGroupsCache[commonGroup];
		}

		/// <summary>
		/// No null check is needed because KeyValuePair is a value type.
		/// </summary>
		public Reports.TemplateModels.IWaiterDebtItem WrapOrGetWrapped(KeyValuePair<UserAndCashRegister, decimal> waiterDebtItem)
		{
			return waiterDebtItemsCache[waiterDebtItem];
		}
	}
}
