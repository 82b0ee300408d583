/*
 * Hold data for EDI purchase orders and related store records. EdiOrderDocument is the full order
 * with its lines. EdiOrderDocumentListRecord is a flat row for document lists that adds EDI fields
 * to the accounting list record. InvoiceDeliveryInfo and ProductReplenishmentDto are plain
 * carriers for shipment details and per-product replenishment figures. Setters of NotNullField
 * fields reject null, and HasDefaultValue collections are created with the object and exposed
 * read-only, so callers change their contents rather than replace them.
 */
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;

namespace Brarovo.Data
{
    [DataClass(nameof(EdiOrderDocument))]
    public class EdiOrderDocument: AbstractStoreDocument
    {
        /// <summary>
        /// Required; the property setter rejects null.
        /// </summary>
        [NotNullField]
        private EdiSystem ediSystem;

        /// <summary>
        /// The field initializer runs for every constructor, including the parameterless one, so
        /// Items is never null. The field is readonly, so lines are added to this same list.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly List<EdiOrderItem> items = new List<EdiOrderItem>();

        private EdiDocumentIdentifier ediId;
        private bool isEdiDocument;
        private EdiOrderStatus ediStatus;
        private DateTime? sentDate;
        private string promoAction;

        [NotNullField]
        private User seller;

        [NotNullField]
        private Store store;

        private DateTime? deliveryDate;
        private DateTime? confirmedDeliveryDate;
        private string currency;
        private JurPerson payer;
        /// <summary>
        /// Unlike items, this list has no initializer and is null until AdditionalItems is
        /// assigned.
        /// </summary>
        private List<EdiAdditionalItem> additionalItems;

        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public EdiOrderDocument()
        {
        }

        public EdiOrderDocument(Guid id, DateTime dateIncoming, string documentNumber, DocumentStatus status, EdiSystem ediSystem, EdiDocumentIdentifier ediId, bool isEdiDocument, EdiOrderStatus ediStatus, DateTime? sentDate, string promoAction, User seller, Store store, DateTime? deliveryDate, DateTime? confirmedDeliveryDate, string currency, JurPerson payer) : base(id, dateIncoming, documentNumber, status)
        {
            this.ediSystem = ediSystem;
            this.ediId = ediId;
            this.isEdiDocument = isEdiDocument;
            this.ediStatus = ediStatus;
            this.sentDate = sentDate;
            this.promoAction = promoAction;
            this.seller = seller;
            this.store = store;
            this.deliveryDate = deliveryDate;
            this.confirmedDeliveryDate = confirmedDeliveryDate;
            this.currency = currency;
            this.payer = payer;
        }

        /// <summary>
        /// Shorter overload that calls the base without a status argument. EDI id, sent date, promo
        /// action, delivery dates, currency and payer stay unset.
        /// </summary>
        public EdiOrderDocument(Guid id, DateTime dateIncoming, string documentNumber, EdiSystem ediSystem, bool isEdiDocument, EdiOrderStatus ediStatus, User seller, Store store) : base(id, dateIncoming, documentNumber)
        {
            this.ediSystem = ediSystem;
            this.isEdiDocument = isEdiDocument;
            this.ediStatus = ediStatus;
            this.seller = seller;
            this.store = store;
        }

        public EdiSystem EdiSystem
        {
            get => ediSystem;

            // The throw expression is evaluated before the assignment. A null value raises
            // ArgumentNullException and leaves the previous system in place.
            set => ediSystem = value ?? throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull");
        }

        public EdiDocumentIdentifier EdiId
        {
            get => ediId;

            set => ediId = value;
        }

        public bool IsEdiDocument
        {
            get => isEdiDocument;

            set => isEdiDocument = value;
        }

        /// <summary>
        /// No setter is exposed, so the status is fixed by whichever constructor built the object.
        /// </summary>
        public EdiOrderStatus EdiStatus => ediStatus;

        public DateTime? SentDate
        {
            get => sentDate;

            set => sentDate = value;
        }

        public string PromoAction
        {
            get => promoAction;

            set => promoAction = value;
        }

        public User Seller
        {
            get => seller;

            // Same guard as EdiSystem: a null seller throws and keeps the old value.
            set => seller = value ?? throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull");
        }

        public Store Store
        {
            get => store;

            // Guarded the same way as Seller.
            set => store = value ?? throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull");
        }

        public DateTime? DeliveryDate
        {
            get => deliveryDate;

            set => deliveryDate = value;
        }

        public DateTime? ConfirmedDeliveryDate
        {
            get => confirmedDeliveryDate;

            set => confirmedDeliveryDate = value;
        }

        public string Currency
        {
            get => currency;

            set => currency = value;
        }

        public JurPerson Payer
        {
            get => payer;

            set => payer = value;
        }

        /// <summary>
        /// Returns the live list rather than a copy, so changes made through it alter the document.
        /// </summary>
        public List<EdiOrderItem> Items => items;

        public List<EdiAdditionalItem> AdditionalItems
        {
            get => additionalItems;

            set => additionalItems = value;
        }
    }

    /// <summary>
    /// List row for an EDI order. The base constructor takes the common accounting columns, and
    /// this class adds the EDI system, the EDI flag, the order status, the seller, the payer and
    /// the delivery date.
    /// </summary>
    [DataClass(nameof(EdiOrderDocumentListRecord))]
    public class EdiOrderDocumentListRecord : AccountingDocumentListRecord
    {
        private EdiSystem ediSystem;
        private bool ediDocument;
        private EdiOrderStatus status;
        /// <summary>
        /// Not set by the constructor, so it is null until InvoiceIds is assigned.
        /// </summary>
        private ICollection<EdiIncomingInvoice> invoiceIds;
        private User seller;
        private JurPerson payer;
        private DateTime? deliveryDate;

        protected EdiOrderDocumentListRecord()
        {
        }

        public EdiOrderDocumentListRecord(Guid? documentID, DateTime? date, string number, DocumentType type, bool processed, bool deleted, DateTime? dateCreated, DateTime? dateModified, User userCreated, User userModified, string comment, string documentSummary, User counteragent, Store storeFrom, Store storeTo, decimal? amount, decimal? sumWithoutNds, decimal? sum, EdiSystem ediSystem, bool ediDocument, EdiOrderStatus status, User seller, JurPerson payer, DateTime? deliveryDate) : base(documentID, date, number, type, processed, deleted, dateCreated, dateModified, userCreated, userModified, comment, documentSummary, counteragent, storeFrom, storeTo, amount, sumWithoutNds, sum)
        {
            this.ediSystem = ediSystem;
            this.ediDocument = ediDocument;
            this.status = status;
            this.seller = seller;
            this.payer = payer;
            this.deliveryDate = deliveryDate;
        }

        public EdiSystem EdiSystem
        {
            get => ediSystem;

            set => ediSystem = value;
        }

        public bool EdiDocument
        {
            get => ediDocument;

            set => ediDocument = value;
        }

        public EdiOrderStatus Status
        {
            get => status;

            set => status = value;
        }

        public ICollection<EdiIncomingInvoice> InvoiceIds
        {
            get => invoiceIds;

            set => invoiceIds = value;
        }

        public User Seller
        {
            get => seller;

            set => seller = value;
        }

        public JurPerson Payer
        {
            get => payer;

            set => payer = value;
        }

        public DateTime? DeliveryDate
        {
            get => deliveryDate;

            set => deliveryDate = value;
        }
    }

    /// <summary>
    /// Shipment details for an invoice. Every field is optional, and the public parameterless
    /// constructor leaves them all null.
    /// </summary>
    [DataClass(nameof(InvoiceDeliveryInfo))]
    public class InvoiceDeliveryInfo
    {
        private DateTime? estimatedDeliveryDate;
        private DateTime? shippingDate;
        private string shipFrom;
        private string shipTo;
        private string transportInfo;

        public InvoiceDeliveryInfo()
        {
        }

        public InvoiceDeliveryInfo(DateTime? estimatedDeliveryDate, DateTime? shippingDate, string shipFrom, string shipTo, string transportInfo)
        {
            this.estimatedDeliveryDate = estimatedDeliveryDate;
            this.shippingDate = shippingDate;
            this.shipFrom = shipFrom;
            this.shipTo = shipTo;
            this.transportInfo = transportInfo;
        }

        public DateTime? EstimatedDeliveryDate
        {
            get => estimatedDeliveryDate;

            set => estimatedDeliveryDate = value;
        }

        public DateTime? ShippingDate
        {
            get => shippingDate;

            set => shippingDate = value;
        }

        public string ShipFrom
        {
            get => shipFrom;

            set => shipFrom = value;
        }

        public string ShipTo
        {
            get => shipTo;

            set => shipTo = value;
        }

        public string TransportInfo
        {
            get => transportInfo;

            set => transportInfo = value;
        }
    }

    /// <summary>
    /// Replenishment figures for one product, store and supplier. Amount is nullable, so null can
    /// be told apart from zero.
    /// </summary>
    [DataClass(nameof(ProductReplenishmentDto))]
    public class ProductReplenishmentDto
    {
        private Store store;
        private User supplier;
        private Product product;
        private decimal? amount;

        /// <summary>
        /// Holds costs keyed by a Guid and is created for every instance. With Dictionary, Add
        /// throws on a duplicate key, while the indexer overwrites the earlier cost.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly Dictionary<Guid, decimal> containerCosts = new Dictionary<Guid, decimal>();

        protected ProductReplenishmentDto()
        {
        }

        public ProductReplenishmentDto(Store store, User supplier, Product product, decimal? amount)
        {
            this.store = store;
            this.supplier = supplier;
            this.product = product;
            this.amount = amount;
        }

        public Store Store
        {
            get => store;

            set => store = value;
        }

        public User Supplier
        {
            get => supplier;

            set => supplier = value;
        }

        public Product Product
        {
            get => product;

            set => product = value;
        }

        public decimal? Amount
        {
            get => amount;

            set => amount = value;
        }

        /// <summary>
        /// Returns the live dictionary, so callers fill it in place.
        /// </summary>
        public Dictionary<Guid, decimal> ContainerCosts => containerCosts;
    }
}
