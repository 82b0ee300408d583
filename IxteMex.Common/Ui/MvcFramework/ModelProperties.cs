/*
 * Gives static access to seven model property sets. Each set is resolved from the dependency
 * injection container the first time it is requested, then kept in a static field and reused. The
 * getters share no state, so each one resolves independently. The container must hold the matching
 * registration before any getter is first called.
 */
using Brarovo.Framework.Common.DependencyInjection;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Common.Ui.MvcFramework
{
	/// <summary>
	/// Lazily resolved property-metadata singletons from the DI container.
	/// </summary>
	public static class ModelProperties
	{
		/// <summary>
		/// The first call resolves and caches the value. Later calls return the cached object even
		/// if the container registration changes. Each getter below follows the same pattern.
		/// </summary>
		public static IOrderModelProperties GetOrder()
		{
			// If Resolve returns null, the field stays null and the next call resolves again,
			// because ?? only skips the call when the cached value is non-null.
			return ModelProperties.orderModel ?? (ModelProperties.orderModel = DiHelper.Container.Resolve<IOrderModelProperties>());
		}

		public static IOrderItemModelProperties GetOrderItem()
		{
			return ModelProperties.orderItemModel ?? (ModelProperties.orderItemModel = DiHelper.Container.Resolve<IOrderItemModelProperties>());
		}

		public static IOrderItemWithChildrenModelBaseProperties GetOrderItemWithChildrenModelBase()
		{
			return ModelProperties.orderItemWithChildrenModelBase ?? (ModelProperties.orderItemWithChildrenModelBase = DiHelper.Container.Resolve<IOrderItemWithChildrenModelBaseProperties>());
		}

		public static ICustomerModelProperties GetCustomer()
		{
			return ModelProperties.customerModel ?? (ModelProperties.customerModel = DiHelper.Container.Resolve<ICustomerModelProperties>());
		}

		public static ModelInterfaces.Combos.IComboEditModelProperties GetComboEdit()
		{
			return ModelProperties.comboEditModel ?? (ModelProperties.comboEditModel = DiHelper.Container.Resolve<ModelInterfaces.Combos.IComboEditModelProperties>());
		}

		public static ModelInterfaces.Deliveries.IDeliveryModelProperties GetDelivery()
		{
			return ModelProperties.deliveryModel ?? (ModelProperties.deliveryModel = DiHelper.Container.Resolve<ModelInterfaces.Deliveries.IDeliveryModelProperties>());
		}

		public static ModelInterfaces.ValueInput.IBaseValueInputModelProperties GetBaseValueInput()
		{
			return ModelProperties.baseValueInputModel ?? (ModelProperties.baseValueInputModel = DiHelper.Container.Resolve<ModelInterfaces.ValueInput.IBaseValueInputModelProperties>());
		}

		/// <summary>
		/// Null until GetOrder first resolves it. Each field below likewise backs exactly one
		/// getter and is never reset in this class.
		/// </summary>
		private static IOrderModelProperties orderModel;

		private static IOrderItemModelProperties orderItemModel;

		private static IOrderItemWithChildrenModelBaseProperties orderItemWithChildrenModelBase;

		private static ICustomerModelProperties customerModel;

		private static ModelInterfaces.Combos.IComboEditModelProperties comboEditModel;

		private static ModelInterfaces.Deliveries.IDeliveryModelProperties deliveryModel;

		private static ModelInterfaces.ValueInput.IBaseValueInputModelProperties baseValueInputModel;
	}
}
