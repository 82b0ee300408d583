/*
 * Models a transformation document for a single product. Its dates, number, status, stores,
 * container, amount and unit go to the single-product processing base. Its items are held in a
 * readonly list that is filled in place. Each TransformationDocumentItem also points back to its
 * document, so adding an item here and setting its Document are separate steps. Flags cover
 * automatic creation, editability and assembly-chart write-off, alongside an optional session id
 * and producer.
 */
using System;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("TransformationDocument")]
    public class TransformationDocument : AbstractSingleProductProcessingDocument, PartiallyProcessableDocument, ManualOrAutomaticDocument, ProducerDocument, WithProducer
    {
        #region Constructors

        protected TransformationDocument()
        {
        }

        public TransformationDocument(Guid id, DateTime dateIncoming, String documentNumber, DocumentStatus status, Store storeFrom, Store storeTo, Product product, Guid? containerId, decimal amount, MeasureUnit amountUnit) : base(id, dateIncoming, documentNumber, status, storeFrom, storeTo, product, containerId, amount, amountUnit)
        {
        }

        /// <summary>
        /// Shorter form that passes only id, date, number, product and amount. Status, stores,
        /// container and unit are left to that base constructor.
        /// </summary>
        public TransformationDocument(Guid id, DateTime dateIncoming, String documentNumber, Product product, decimal amount) : base(id, dateIncoming, documentNumber, product, amount)
        {
        }

        #endregion

        /// <summary>
        /// Readonly and created up front, so Items is never null and callers add entries in place.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private readonly List<TransformationDocumentItem> items = new List<TransformationDocumentItem>();
        public List<TransformationDocumentItem> Items
        {
            get { return items; }
        }
        
        #region Properties

        private Guid? sessionId;
        public Guid? SessionId
        {
            get { return sessionId; }
            set { sessionId = value; }
        }

        [HasDefaultValue]
        private bool isAutomatic;

        public bool IsAutomatic
        {
            get { return isAutomatic; }
            set { isAutomatic = value; }
        }

        /// <summary>
        /// Starts true, unlike IsAutomatic and AssemblyChartWriteoff, which start false.
        /// </summary>
        [HasDefaultValue]
        private bool editable = true;
        public bool Editable
        {
            get { return editable; }
            set { editable = value; }
        }

        private User producer;
        public User Producer
        {
            get { return producer; }
            set { producer = value; }
        }

        [HasDefaultValue]
        private bool assemblyChartWriteoff;

        public bool AssemblyChartWriteoff
        {
            get { return assemblyChartWriteoff; }
            set { assemblyChartWriteoff = value; }
        }

        #endregion
    }
}
