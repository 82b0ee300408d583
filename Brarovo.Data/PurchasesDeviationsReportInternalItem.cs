/*
 * One flat row of a purchases deviations report. It follows an order line for a product through an
 * internal transfer, an outgoing invoice and an incoming invoice, each given by id, number and
 * amount, and ends with a deviation amount and percent. The class only stores values, so the
 * deviation figures are taken as passed and never derived from the other amounts here. A short
 * constructor builds the order part alone, and the later stages are then filled in through their
 * setters. The order number, target department and product setters reject null.
 */
using System;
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
  [DataClass("PurchasesDeviationsReportInternalItem")]
  public class PurchasesDeviationsReportInternalItem {
    private Guid orderId;
    /// <summary>
    /// Starts empty rather than null, so a row built by the parameterless constructor still meets
    /// the non-null rule that the setter enforces.
    /// </summary>
    [NotNullField, HasDefaultValue] private string orderNum = "";
    private DateTime orderDate;
    private Store store;
    private User supplier;
    /// <summary>
    /// Like product, its setter refuses null, but the constructors copy whatever they are given.
    /// </summary>
    [NotNullField] private DepartmentEntity departmentTo;
    [NotNullField] private Product product;
    /// <summary>
    /// A plain decimal, so it is zero when not set, unlike the nullable stage amounts below.
    /// </summary>
    [HasDefaultValue] private decimal orderAmount;
    private Guid? containerId;
    /// <summary>
    /// Each stage keeps its id, number and amount as separate nullable fields. Nothing links them,
    /// so a stage can have an id with a null number or amount.
    /// </summary>
    private Guid? internalTransferId;
    private string internalTransferNum;
    private decimal? internalTransferAmount;
    private Guid? outgoingInvoiceId;
    private string outgoingInvoiceNum;
    private decimal? outgoingAmount;
    private Guid? incomingInvoiceId;
    private string incomingInvoiceNum;
    private decimal? incomingAmount;
    /// <summary>
    /// Stored as given. Nothing in this class recalculates it when OrderAmount or a stage amount
    /// changes.
    /// </summary>
    private decimal? deviationAmount;
    /// <summary>
    /// Independent of DeviationAmount here, so changing one does not update the other.
    /// </summary>
    private decimal? deviationPercent;

    /// <summary>
    /// Leaves orderNum empty, orderAmount at zero, every nullable field null, and departmentTo and
    /// product null.
    /// </summary>
    protected PurchasesDeviationsReportInternalItem() {}

    /// <summary>
    /// Copies all twenty values straight into their fields without validation, so the null checks
    /// in the setters do not run for these arguments.
    /// </summary>
    public PurchasesDeviationsReportInternalItem(Guid orderId, string orderNum, DateTime orderDate,
        Store store, User supplier, DepartmentEntity departmentTo, Product product, decimal orderAmount, Guid? containerId,
        Guid? internalTransferId, string internalTransferNum, decimal? internalTransferAmount, Guid? outgoingInvoiceId, string outgoingInvoiceNum,
        decimal? outgoingAmount, Guid? incomingInvoiceId, string incomingInvoiceNum, decimal? incomingAmount, decimal? deviationAmount, decimal? deviationPercent) {
      this.orderId = orderId;
      this.orderNum = orderNum;
      this.orderDate = orderDate;
      this.store = store;
      this.supplier = supplier;
      this.departmentTo = departmentTo;
      this.product = product;
      this.orderAmount = orderAmount;
      this.containerId = containerId;
      this.internalTransferId = internalTransferId;
      this.internalTransferNum = internalTransferNum;
      this.internalTransferAmount = internalTransferAmount;
      this.outgoingInvoiceId = outgoingInvoiceId;
      this.outgoingInvoiceNum = outgoingInvoiceNum;
      this.outgoingAmount = outgoingAmount;
      this.incomingInvoiceId = incomingInvoiceId;
      this.incomingInvoiceNum = incomingInvoiceNum;
      this.incomingAmount = incomingAmount;
      this.deviationAmount = deviationAmount;
      this.deviationPercent = deviationPercent;
    }

    /// <summary>
    /// Fills in only the order part. Store, supplier, container and all transfer, invoice and
    /// deviation fields stay null until their setters are called.
    /// </summary>
    public PurchasesDeviationsReportInternalItem(Guid orderId, string orderNum, DateTime orderDate,
        DepartmentEntity departmentTo, Product product, decimal orderAmount) {
      this.orderId = orderId;
      this.orderNum = orderNum;
      this.orderDate = orderDate;
      this.departmentTo = departmentTo;
      this.product = product;
      this.orderAmount = orderAmount;
    }

    public Guid OrderId {
      get { return orderId; }
      set { orderId = value; }
    }

    public string OrderNum {
      get { return orderNum; }
      // Throws ArgumentNullException on null, but an empty string is accepted.
      set {
        if (value == null) {
          throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        }

        orderNum = value;
      }
    }

    public DateTime OrderDate {
      get { return orderDate; }
      set { orderDate = value; }
    }

    public Store Store {
      get { return store; }
      set { store = value; }
    }

    public User Supplier {
      get { return supplier; }
      set { supplier = value; }
    }

    public DepartmentEntity DepartmentTo {
      get { return departmentTo; }
      // Uses the same null check as OrderNum. There is no default value, so an instance from the
      // parameterless constructor holds null here until the property is set.
      set {
        if (value == null) {
          throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        }

        departmentTo = value;
      }
    }

    public Product Product {
      get { return product; }
      // Uses the same check as DepartmentTo. The field has no initializer, so it is null until
      // assigned.
      set {
        if (value == null) {
          throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        }

        product = value;
      }
    }

    public decimal OrderAmount {
      get { return orderAmount; }
      set { orderAmount = value; }
    }

    public Guid? ContainerId {
      get { return containerId; }
      set { containerId = value; }
    }

    public Guid? InternalTransferId {
      get { return internalTransferId; }
      set { internalTransferId = value; }
    }

    public string InternalTransferNum {
      get { return internalTransferNum; }
      set { internalTransferNum = value; }
    }

    public decimal? InternalTransferAmount {
      get { return internalTransferAmount; }
      set { internalTransferAmount = value; }
    }

    public Guid? OutgoingInvoiceId {
      get { return outgoingInvoiceId; }
      set { outgoingInvoiceId = value; }
    }

    public string OutgoingInvoiceNum {
      get { return outgoingInvoiceNum; }
      set { outgoingInvoiceNum = value; }
    }

    public decimal? OutgoingAmount {
      get { return outgoingAmount; }
      set { outgoingAmount = value; }
    }

    public Guid? IncomingInvoiceId {
      get { return incomingInvoiceId; }
      set { incomingInvoiceId = value; }
    }

    public string IncomingInvoiceNum {
      get { return incomingInvoiceNum; }
      set { incomingInvoiceNum = value; }
    }

    public decimal? IncomingAmount {
      get { return incomingAmount; }
      set { incomingAmount = value; }
    }

    public decimal? DeviationAmount {
      get { return deviationAmount; }
      set { deviationAmount = value; }
    }

    public decimal? DeviationPercent {
      get { return deviationPercent; }
      set { deviationPercent = value; }
    }
  }
}
