/*
 * A settings object with two boolean switches and a map from document type to a default document
 * time.
 */
using System.Collections.Generic;

namespace Brarovo.Data
{
    [Brarovo.Framework.Data.DataClassAttribute("DocumentSettings")]
    public class DocumentSettings
    {
        private bool useBarcodesInDocuments;

        private bool skipFirstInventoryStep;

        /// <summary>
        /// Readonly and created empty, so DefaultDocumentTimes is never null. A document type
        /// missing from the map has no default; TryGetValue avoids the KeyNotFoundException that
        /// the indexer throws for it.
        /// </summary>
        [Brarovo.Framework.Data.NotNullFieldAttribute]
        [Brarovo.Framework.Data.HasDefaultValueAttribute]
        private readonly System.Collections.Generic.Dictionary<DocumentType, DefaultDocumentTime> defaultDocumentTimes = new System.Collections.Generic.Dictionary<DocumentType, DefaultDocumentTime>();

        public DocumentSettings()
        {
        }

        /// <summary>
        /// Sets only the two flags; the map starts empty here too, as with the parameterless
        /// constructor.
        /// </summary>
        public DocumentSettings(bool useBarcodesInDocuments, bool skipFirstInventoryStep)
        {
            this.useBarcodesInDocuments = useBarcodesInDocuments;
            this.skipFirstInventoryStep = skipFirstInventoryStep;
        }

        public System.Collections.Generic.Dictionary<DocumentType, DefaultDocumentTime> DefaultDocumentTimes
        {
            get
            {
                return defaultDocumentTimes;
            }
        }

        public bool UseBarcodesInDocuments
        {
            get
            {
                return useBarcodesInDocuments;
            }
            set
            {
                useBarcodesInDocuments = value;
            }
        }

        public bool SkipFirstInventoryStep
        {
            get
            {
                return skipFirstInventoryStep;
            }
            set
            {
                skipFirstInventoryStep = value;
            }
        }
    }
}
