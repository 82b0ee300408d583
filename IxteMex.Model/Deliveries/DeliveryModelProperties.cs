/*
 * Exposes the two static dependency properties of DeliveryModel through instance getters, so code
 * holding only IDeliveryModelProperties can refer to them.
 */
namespace IxteMex.Model.Deliveries
{
	using System.Linq.Expressions;
	using System.Windows;
	using Brarovo.Framework.Common.ObjectPaths;
	using IxteMex.Common;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
	using IxteMex.Common.Ui.Operations;

	internal sealed class DeliveryModelProperties : IDeliveryModelProperties
	{
		public DependencyProperty IsDirty
		{
			get { return DeliveryModel.IsDirtyProperty; }
		}

		public DependencyProperty OrderIsDirty
		{
			get { return DeliveryModel.OrderIsDirtyProperty; }
		}
	}
}
