/*
 * Stands in for a missing section provider. There is never a section, and the change stream
 * completes at once without emitting, so subscribers are never notified. One shared instance is
 * created on first access.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;

namespace IxteMex.Model.Products.Menus.SectionProviders
{
	internal sealed class NullSectionProvider : ISectionProvider
	{
		private NullSectionProvider() {}

		private static ISectionProvider instance;

		public static ISectionProvider Instance
		{
			get { return instance ?? (instance = new NullSectionProvider()); }
		}

		public ISectionModel GetSection()
		{
			return null;
		}

		public IObservable<Unit> SectionChangedNotifications
		{
			get { return Observable.Empty<Unit>(); }
		}
	}
}
