/*
 * Supplies the section a document had when the provider was created, read once and never updated
 * afterwards.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;

namespace IxteMex.Model.Products.Menus.SectionProviders
{
	internal sealed class DocumentSectionProvider : ISectionProvider
	{
        private readonly ISectionModel section;

        public DocumentSectionProvider(IDocumentModel document)
		{
            if (document == null)
		        throw new ArgumentNullException("document");

            section = document.Section;
		}

	    public ISectionModel GetSection()
        {
            return section;
        }

        /// <summary>
        /// Completes at once without emitting, since the section never changes.
        /// </summary>
        public IObservable<Unit> SectionChangedNotifications => Observable.Empty<Unit>();
	}
}
