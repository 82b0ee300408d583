/*
 * Holds one order service type as a key and title pair, stored in two read-write dependency
 * properties.
 */
namespace IxteMex.Model.Deliveries
{
	using System.Linq.Expressions;
	using System.Windows;

	using IxteMex.Common;
	using IxteMex.Common.Ui.MvcFramework;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
	using Brarovo.Framework.Common;

	/// <summary>
	/// Модель для
	/// <see cref="IOrderServiceTypeItem"/>
	/// </summary>
	internal class OrderServiceTypeItem : DisposableModelBase<OrderServiceTypeItem>, IOrderServiceTypeItem
	{
		public int Key
        {
			get { return (int)GetValue(KeyProperty); }
			set { SetValue(KeyProperty, value); }
		}
		
		public string Title
        {
			get { return (string)GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value); }
        }


		/// <summary>
		/// Registered by naming DependencyPropertyHelper&lt;OrderServiceTypeItem&gt; explicitly,
		/// with only the property selector, so neither property has a change callback.
		/// </summary>
		public static readonly DependencyProperty KeyProperty =
			DependencyPropertyHelper<OrderServiceTypeItem>.Register(o => o.Key);

		public static readonly DependencyProperty TitleProperty =
			DependencyPropertyHelper<OrderServiceTypeItem>.Register(o => o.Title);
	}
}
