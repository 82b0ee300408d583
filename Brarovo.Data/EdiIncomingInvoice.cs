/*
 * An incoming invoice received through an EDI system. It extends IncomingInvoice with the EDI
 * system, an EDI identifier, a processing status, a linked EDI order, delivery information and a
 * currency string. The full constructor passes the document fields to the base class and stores
 * the EDI fields here. The short constructor sets only the EDI system and the status and leaves
 * the rest null. Only EdiSystem guards against null.
 */
using System;
using System.ComponentModel.Composition;
using Brarovo.Data.Edi;
using Brarovo.Framework.Data;
using Brarovo.Framework.Persistence;
using Brarovo.Data.Integration;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Common;

namespace Brarovo.Data {
  [DataClass("EdiIncomingInvoice")]
  public class EdiIncomingInvoice : IncomingInvoice {
    [NotNullField] private EdiSystem ediSystem;
    private EdiDocumentIdentifier ediId;
    private EdiInvoiceStatus processingStatus;
    private EdiOrderDocument ediOrder;
    private InvoiceDeliveryInfo deliveryInfo;
    private string currency;

    /// <summary>
    /// Leaves every EDI field null.
    /// </summary>
    protected EdiIncomingInvoice() {}

    public EdiIncomingInvoice(Guid id, DateTime dateIncoming, string documentNumber, DocumentStatus status, User supplier, EdiSystem ediSystem, EdiDocumentIdentifier ediId, EdiInvoiceStatus processingStatus, EdiOrderDocument ediOrder, InvoiceDeliveryInfo deliveryInfo, string currency)
        : base(id, dateIncoming, documentNumber, status, supplier) {
      this.ediSystem = ediSystem;
      this.ediId = ediId;
      this.processingStatus = processingStatus;
      this.ediOrder = ediOrder;
      this.deliveryInfo = deliveryInfo;
      this.currency = currency;
    }

    /// <summary>
    /// Uses the three-argument base constructor, so EdiId, EdiOrder, DeliveryInfo and Currency stay
    /// null until their setters are called.
    /// </summary>
    public EdiIncomingInvoice(Guid id, DateTime dateIncoming, string documentNumber, EdiSystem ediSystem, EdiInvoiceStatus processingStatus) : base(id, dateIncoming, documentNumber) {
      this.ediSystem = ediSystem;
      this.processingStatus = processingStatus;
    }

    public EdiSystem EdiSystem {
      get { return ediSystem; }
      // Only the setter checks for null, while both constructors store the passed system directly.
      set {
        if (value == null) {
          throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        }

        ediSystem = value;
      }
    }

    public EdiDocumentIdentifier EdiId {
      get { return ediId; }
      set { ediId = value; }
    }

    public EdiInvoiceStatus ProcessingStatus {
      get { return processingStatus; }
      set { processingStatus = value; }
    }

    public EdiOrderDocument EdiOrder {
      get { return ediOrder; }
      set { ediOrder = value; }
    }

    public InvoiceDeliveryInfo DeliveryInfo {
      get { return deliveryInfo; }
      set { deliveryInfo = value; }
    }

    public string Currency {
      get { return currency; }
      set { currency = value; }
    }
  }
}
