/*
 * One ordered product line for the purchases deviations report. It holds the order it came from,
 * the ordered price with and without VAT, the ordered amount, and a list of what was actually
 * received against it. This class only holds these figures, and comparing the ordered values with
 * the ReceivedPurchases entries is left to callers.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ExportToExcel;
using Brarovo.Framework.Data;
using Brarovo.Framework.Persistence;
using Brarovo.Framework.Config;
using Brarovo.Framework.Attributes;

namespace Brarovo.Data {
  [DataClass("PurchasesDeviationsReportItem")]
  public class PurchasesDeviationsReportItem {
    private ProductContainerKey productContainerKey;
    private EdiOrderDocument order;
    /// <summary>
    /// Nullable and kept apart from the order object, so it can be set even when Order is null.
    /// </summary>
    private DateTime? orderDate;
    /// <summary>
    /// These three are plain decimals, so they are zero when the protected constructor is used.
    /// </summary>
    [HasDefaultValue] private decimal orderPrice;
    [HasDefaultValue] private decimal orderPriceWithVat;
    [HasDefaultValue] private decimal orderAmount;

    /// <summary>
    /// No constructor creates this list, so it is null until one is assigned. Callers adding
    /// received entries must assign a list first.
    /// </summary>
    private List<PurchasesDeviationsReportReceivedItem> receivedPurchases;

    protected PurchasesDeviationsReportItem() { }

    public PurchasesDeviationsReportItem(ProductContainerKey productContainerKey, EdiOrderDocument order, DateTime? orderDate, decimal orderPrice, decimal orderPriceWithVat, decimal orderAmount) {
      this.productContainerKey = productContainerKey;
      this.order = order;
      this.orderDate = orderDate;
      this.orderPrice = orderPrice;
      this.orderPriceWithVat = orderPriceWithVat;
      this.orderAmount = orderAmount;
    }

    /// <summary>
    /// Leaves the key, the order and the date null, so only the price and amount figures are set.
    /// </summary>
    public PurchasesDeviationsReportItem(decimal orderPrice, decimal orderPriceWithVat, decimal orderAmount) {
      this.orderPrice = orderPrice;
      this.orderPriceWithVat = orderPriceWithVat;
      this.orderAmount = orderAmount;
    }
    
    public ProductContainerKey ProductContainerKey {
      get { return productContainerKey; }
      set { productContainerKey = value; }
    }

    public EdiOrderDocument Order {
      get { return order; }
      set { order = value; }
    }

    public DateTime? OrderDate {
      get { return orderDate; }
      set { orderDate = value; }
    }

    public decimal OrderPrice {
      get { return orderPrice; }
      set { orderPrice = value; }
    }

    public decimal OrderPriceWithVat {
      get { return orderPriceWithVat; }
      set { orderPriceWithVat = value; }
    }

    public decimal OrderAmount {
      get { return orderAmount; }
      set { orderAmount = value; }
    }

    public List<PurchasesDeviationsReportReceivedItem> ReceivedPurchases {
      get { return receivedPurchases; }
      set { receivedPurchases = value; }
    }
  }
}
