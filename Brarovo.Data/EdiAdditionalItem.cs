/*
 * Holds one additional EDI line as plain values: three code strings, a description, an amount
 * given both directly and in EDI measure units, a price and a sum each with and without VAT, and a
 * comment. Every numeric value except Num is a nullable decimal, so a missing value stays null
 * rather than turning into zero. Nothing here derives one value from another, and each property
 * returns exactly what was last stored.
 */
using System.Collections.Generic;
using NodaTime;
using Brarovo.Data.Edi;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Persistence;
using FileData = System.Collections.Generic.IList<byte>;
using MeasureUnit = Brarovo.Data.Edi.MeasureUnit;

namespace Brarovo.Data {
  [DataClass("EdiAdditionalItem")]
  public class EdiAdditionalItem {
    private string gtin;
    /// <summary>
    /// A plain int, so it defaults to zero when not given and cannot be missing the way the decimal
    /// values can.
    /// </summary>
    private int num;
    private string internalCode;
    private string supplierCode;
    private string description;
    /// <summary>
    /// This is the Brarovo.Data.Edi.MeasureUnit chosen by the using alias at the top, which takes
    /// precedence over a type of the same name from another imported namespace.
    /// </summary>
    private MeasureUnit ediAmountUnit;
    private decimal? amount;
    /// <summary>
    /// Kept apart from Amount, and neither value is converted into the other here, so both must be
    /// set wherever both are read.
    /// </summary>
    private decimal? amountInEdiAmountUnits;
    private decimal? onePlaceAmount;
    private decimal? price;
    private decimal? priceVAT;
    private decimal? sum;
    private decimal? sumWithVAT;
    private string comment;

    /// <summary>
    /// Leaves every decimal and string null and Num at zero.
    /// </summary>
    public EdiAdditionalItem() {}

    /// <summary>
    /// Copies each of the fourteen arguments into its field unchanged, so Sum and SumWithVAT hold
    /// whatever the caller passed and are not checked against Price or Amount.
    /// </summary>
    public EdiAdditionalItem(string gtin, int num, string internalCode, string supplierCode, string description, MeasureUnit ediAmountUnit, decimal? amount, decimal? amountInEdiAmountUnits, decimal? onePlaceAmount, decimal? price, decimal? priceVAT, decimal? sum, decimal? sumWithVAT, string comment) {
      this.gtin = gtin;
      this.num = num;
      this.internalCode = internalCode;
      this.supplierCode = supplierCode;
      this.description = description;
      this.ediAmountUnit = ediAmountUnit;
      this.amount = amount;
      this.amountInEdiAmountUnits = amountInEdiAmountUnits;
      this.onePlaceAmount = onePlaceAmount;
      this.price = price;
      this.priceVAT = priceVAT;
      this.sum = sum;
      this.sumWithVAT = sumWithVAT;
      this.comment = comment;
    }

    public string Gtin {
      get { return gtin; }
      set { gtin = value; }
    }

    public int Num {
      get { return num; }
      set { num = value; }
    }

    public string InternalCode {
      get { return internalCode; }
      set { internalCode = value; }
    }

    public string SupplierCode {
      get { return supplierCode; }
      set { supplierCode = value; }
    }

    public string Description {
      get { return description; }
      set { description = value; }
    }

    public MeasureUnit EdiAmountUnit {
      get { return ediAmountUnit; }
      set { ediAmountUnit = value; }
    }

    public decimal? Amount {
      get { return amount; }
      set { amount = value; }
    }

    public decimal? AmountInEdiAmountUnits {
      get { return amountInEdiAmountUnits; }
      set { amountInEdiAmountUnits = value; }
    }

    public decimal? OnePlaceAmount {
      get { return onePlaceAmount; }
      set { onePlaceAmount = value; }
    }

    public decimal? Price {
      get { return price; }
      set { price = value; }
    }

    public decimal? PriceVAT {
      get { return priceVAT; }
      set { priceVAT = value; }
    }

    public decimal? Sum {
      get { return sum; }
      set { sum = value; }
    }

    public decimal? SumWithVAT {
      get { return sumWithVAT; }
      set { sumWithVAT = value; }
    }

    public string Comment {
      get { return comment; }
      set { comment = value; }
    }
  }
}
