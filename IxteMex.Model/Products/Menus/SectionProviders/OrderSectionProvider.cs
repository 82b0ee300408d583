/*
 * Supplies the section whose menu an order shows. With the group setting UseTerminalMenu on, the
 * section is the local terminal's and never changes. Otherwise it follows the section of the
 * order's first table, and GetSection returns the value cached by the notification pipeline.
 */
namespace IxteMex.Model.Products.Menus.SectionProviders
{
	using System;
	using System.Reactive;
	using System.Reactive.Linq;

	using Brarovo.CashServer.Services;
	using Brarovo.Framework.Common.ObjectPaths;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;
	using IxteMex.Model.Orders;

	/// <summary>
	/// Провайдер секции у заказа.
	/// </summary>
	internal sealed class OrderSectionProvider : ISectionProvider
	{
		private ISectionModel _section;

		private readonly IObservable<Unit> _sectionChangedNotifications;

		public OrderSectionProvider(IOrderModel order)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			if (ServiceFactory.Instance.Config.Group.Current.UseTerminalMenu)
			{
				_section = ModelFactoryBase.Instance.GetSection(ServiceFactory.Instance.LocalDevices.GetSectionForLocalTerminal());
				_sectionChangedNotifications = Observable.Empty<Unit>();
			}
			else
			{
				_section = order.FirstTable.Section;
				// Where drops values that are the same reference as the cached section. Do stores
				// a new section before Unit is emitted, so a subscriber that calls GetSection on
				// notification sees it. The cache refreshes only while this observable is
				// subscribed.
				_sectionChangedNotifications = ObjectPath
				                               .CreateObservableFor(ObjectPath.CreatePath(OpenedOrderInfoModel.FirstTableProperty).Combine(TableModel.SectionProperty), order)
				                               .Select(o => o.FirstTable.Section)
				                               .Where(s => s != _section)
				                               .Do(s => _section = s)
				                               .Select(_ => Unit.Default);
			}
		}

		public ISectionModel GetSection() => _section;

		public IObservable<Unit> SectionChangedNotifications => _sectionChangedNotifications;
	}
}
