/*
 * A list-row form of an EDI incoming invoice. It extends IncomingInvoiceListRecord with the id of
 * a linked EDI order and a flag saying whether the invoice was created locally.
 */
using System;
using Brarovo.Data.Edi;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
  [DataClass("EdiIncomingInvoiceListRecord")]
  public class EdiIncomingInvoiceListRecord : IncomingInvoiceListRecord {
    private Guid? ediOrderId;
    private bool isLocallyCreated;

    protected EdiIncomingInvoiceListRecord() {}

    /// <summary>
    /// Forwards the first twenty-two arguments to the base record in order and keeps the last two
    /// here. Many neighbouring parameters share a type, so the order must match the base signature
    /// exactly.
    /// </summary>
    public EdiIncomingInvoiceListRecord(Guid? documentID, DateTime? date, string number, DocumentType type, bool processed, bool deleted, 
                                        DateTime? dateCreated, DateTime? dateModified, User userCreated, User userModified, string comment, 
                                        string documentSummary, User counteragent, Store storeFrom, Store storeTo, decimal? amount, decimal? sumWithoutNds, decimal? sum, 
                                        bool isAutomatic, bool disableUserSaving, string invoiceIncomingNumber, bool hasDifference, Guid? ediOrderId, bool isLocallyCreated) 
      : base(documentID, date, number, type, processed, deleted, dateCreated, dateModified, userCreated, userModified, comment, documentSummary, 
             counteragent, storeFrom, storeTo, amount, sumWithoutNds, sum, isAutomatic, disableUserSaving, invoiceIncomingNumber, hasDifference) {
      this.ediOrderId = ediOrderId;
      this.isLocallyCreated = isLocallyCreated;
    }

    public Guid? EdiOrderId {
      get { return ediOrderId; }
      set { ediOrderId = value; }
    }

    /// <summary>
    /// Has no setter, so only this class can change the flag after construction. The protected
    /// parameterless constructor leaves it false.
    /// </summary>
    public bool IsLocallyCreated {
      get { return isLocallyCreated; }
    }
  }
}
