/*
 * One received portion of an ordered product for the purchases deviations report. It holds the
 * price with and without VAT, the amount, an optional date, and sets of the ids and numbers of the
 * invoices that make it up.
 */
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;

namespace Brarovo.Data {
  [DataClass("PurchasesDeviationsReportReceivedItem")]
  public class PurchasesDeviationsReportReceivedItem {
    [HasDefaultValue] private decimal price;
    [HasDefaultValue] private decimal priceWithVat;
    [HasDefaultValue] private decimal amount;
    private DateTime? date;
    /// <summary>
    /// A HashSet keeps each invoice id once, so adding the same invoice twice does not duplicate
    /// it. Both sets are null until assigned, because no constructor creates them.
    /// </summary>
    private HashSet<Guid> invoiceIds;
    private HashSet<string> invoiceNums;

    protected PurchasesDeviationsReportReceivedItem() { }

    public PurchasesDeviationsReportReceivedItem(decimal price, decimal priceWithVat, decimal amount, DateTime? date) {
      this.price = price;
      this.priceWithVat = priceWithVat;
      this.amount = amount;
      this.date = date;
    }

    /// <summary>
    /// Same as the four-argument constructor but leaves Date null.
    /// </summary>
    public PurchasesDeviationsReportReceivedItem(decimal price, decimal priceWithVat, decimal amount) {
      this.price = price;
      this.priceWithVat = priceWithVat;
      this.amount = amount;
    }

    public decimal Price {
      get { return price; }
      set { price = value; }
    }

    public decimal PriceWithVat {
      get { return priceWithVat; }
      set { priceWithVat = value; }
    }

    public decimal Amount {
      get { return amount; }
      set { amount = value; }
    }

    public DateTime? Date {
      get { return date; }
      set { date = value; }
    }

    public HashSet<Guid> InvoiceIds {
      get { return invoiceIds; }
      set { invoiceIds = value; }
    }

    public HashSet<string> InvoiceNums {
      get { return invoiceNums; }
      set { invoiceNums = value; }
    }
  }
}
