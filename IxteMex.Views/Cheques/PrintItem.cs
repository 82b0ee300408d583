/*
 * Bundles an XML print document with the restaurant section it targets and a flag telling whether
 * it is also saved to a file. Two constructors accept a print-tag document or a ready XDocument,
 * and both reject a null document or section.
 */
using System;
using System.Xml.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.Print.Tags.Xml;

namespace IxteMex.Views.Cheques
{
    public sealed class PrintItem
    {
        internal PrintItem(Doc document, IRestaurantSection section, bool saveToFile = false)
        {
            if (document == null)
                throw new ArgumentNullException(nameof(document));
            if (section == null)
                throw new ArgumentNullException(nameof(section));

            // The print-tag document becomes the content of a new XDocument, so DocumentRoot
            // exposes it as an XElement.
            this.document = new XDocument(document);
            this.restaurantSection = section;
            this.saveToFile = saveToFile;
        }

        internal PrintItem(XDocument document, IRestaurantSection section, bool saveToFile = false)
        {
            if (document == null)
                throw new ArgumentNullException(nameof(document));
            if (section == null)
                throw new ArgumentNullException(nameof(section));

            // The XDocument is stored by reference, so later changes made by the caller are seen
            // through DocumentRoot.
            this.document = document;
            this.restaurantSection = section;
            this.saveToFile = saveToFile;
        }

        public XElement DocumentRoot => this.document.Root;

        public IRestaurantSection RestaurantSection => this.restaurantSection;

        public bool SaveToFile => this.saveToFile;

        private readonly XDocument document;
        private readonly IRestaurantSection restaurantSection;
        private readonly bool saveToFile;
    }
}
