/*
 * Exposes the section of a barcode model and reports when it changes. The section is cached at
 * construction. While SectionChangedNotifications is subscribed, each new section that differs
 * from the cache replaces it before a Unit is emitted, so GetSection then returns the new value.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;
using ObjectPath = Brarovo.Framework.Common.ObjectPaths.ObjectPath;

namespace IxteMex.Model.Products.Menus.SectionProviders
{
	internal sealed class BarcodeSectionProvider : ISectionProvider
	{
	    private ISectionModel section;

	    public BarcodeSectionProvider(IBarcodeModel model)
		{
            if (model == null)
		        throw new ArgumentNullException("model");

	        section = model.Section;
	        
	        // The cache is refreshed only through this pipeline, and so only while it is
	        // subscribed; repeats of the same section are filtered out.
	        SectionChangedNotifications = ObjectPath.CreateObservableFor(ObjectPath.CreatePath(BarcodeModel.SectionProperty), model)
	            .Select(o => o.Section)
	            .Where(s => s != section)
	            .Do(s => section = s)
	            .Select(_ => Unit.Default);
		}
        
        public ISectionModel GetSection()
        {
            return section;
        }

		public IObservable<Unit> SectionChangedNotifications { get; }
    }
}
