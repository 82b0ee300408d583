/*
 * Supplies the section of a return-products model and tracks later changes to its Section
 * property. GetSection returns a cached value that the notification pipeline keeps up to date.
 */
namespace IxteMex.Model.Products.Menus.SectionProviders
{
	using System;
	using System.Reactive;
	using System.Reactive.Linq;

	using Brarovo.Framework.Common.ObjectPaths;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;

	/// <summary>
	/// Провайдер секции у списка позиций к возврату.
	/// </summary>
	internal sealed class ReturnProductsSectionProvider : ISectionProvider
	{
		private ISectionModel _section;

		private readonly IObservable<Unit> _sectionChangedNotifications;

		public ReturnProductsSectionProvider(IReturnProductsModel model)
		{
			if (model == null)
				throw new ArgumentNullException(nameof(model));

			_section = model.Section;
			// Do caches a changed section before Unit is emitted, so GetSection already returns it
			// to a notified subscriber. Values that are the same reference as the cache are
			// dropped, and the cache updates only while this observable is subscribed.
			_sectionChangedNotifications = ObjectPath
			                               .CreateObservableFor(ObjectPath.CreatePath(ReturnProductsModel.SectionProperty), model)
			                               .Select(o => o.Section)
			                               .Where(s => s != _section)
			                               .Do(s => _section = s)
			                               .Select(_ => Unit.Default);
		}

		public ISectionModel GetSection() => _section;

		public IObservable<Unit> SectionChangedNotifications => _sectionChangedNotifications;
	}
}
