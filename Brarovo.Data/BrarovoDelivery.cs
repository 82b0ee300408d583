/*
 * Plain data holders for a foodcost analysis, a what-if calculation, a goods movement report, an
 * invoice report and OLAP report columns. Two of the classes act as closed enumerations: each has
 * a fixed set of shared static instances, a Parse method that maps a code string back to its
 * instance, and a localization resource id built from that code. The other classes only store
 * values through constructors and property setters. None of them derives one field from another or
 * checks arguments, so any totals, deltas or balances are stored exactly as the caller supplies
 * them.
 */
using System;
using System.Collections.Generic;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  /// <summary>
  /// Describes where foodcost prices were taken from: an optional date range plus two independent
  /// source flags. Nothing here requires at least one flag to be true or DateFrom to precede
  /// DateTo, so both flags false or a reversed range are stored as given.
  /// </summary>
  [DataClass("FoodcostPricesSource")]
  public class FoodcostPricesSource
  {
  private DateTime? dateFrom;
  private DateTime? dateTo;
  private bool searchInInvoices;
  private bool searchInPriceLists;

  /// <summary>
  /// Leaves both dates null and both flags false, the default values of their types, which per the
  /// property docs means an unbounded period with neither source used.
  /// </summary>
  protected FoodcostPricesSource() {
  }

  /// <summary>
  /// Copies the four arguments into fields without validation; passing null for either date keeps
  /// that side of the period open.
  /// </summary>
  public FoodcostPricesSource(DateTime? dateFrom, DateTime? dateTo, bool searchInInvoices, bool searchInPriceLists) {

    this.dateFrom = dateFrom;
    this.dateTo = dateTo;
    this.searchInInvoices = searchInInvoices;
    this.searchInPriceLists = searchInPriceLists;

  }

    /* [Doc] Дата начала периода, в течение которого использовались данные из поставок, имеющие отношение к настоящей productTmc. Если период не ограничен, то свойство установлено в null. */
    public DateTime? DateFrom {
        // Returns the stored value unchanged; the setter below likewise overwrites it without
        // checking it against DateTo.
        get {
            return dateFrom;
        }

        set {
            dateFrom = value;
        }
    }

    /* [Doc] Дата конца периода, в течение которого использовались данные из поставок, имеющие отношение к настоящей productTmc. Если период не ограничен, то свойство установлено в null. */
    public DateTime? DateTo {
        get {
            return dateTo;
        }

        set {
            dateTo = value;
        }
    }

    /* [Doc] Были ли использованы данные из последней закупки в данных вычисления фудкоста. */
    public bool SearchInInvoices {
        get {
            return searchInInvoices;
        }

        set {
            searchInInvoices = value;
        }
    }

    /* [Doc] Были ли использованы данные из прайс-листа в данных вычисления фудкоста. */
    public bool SearchInPriceLists {
        get {
            return searchInPriceLists;
        }

        set {
            searchInPriceLists = value;
        }
    }

  }

  /// <summary>
  /// Closed enumeration of foodcost recommendations. The constructor is private, so the three
  /// static fields are the only instances that can exist, and the same object is returned by Parse
  /// and listed in VALUES. That makes reference comparison against CHANGE_SUPPLIER and the others
  /// reliable.
  /// </summary>
  [DataClass("FoodcostRecommendation")]
  [EnumClass]
  public class FoodcostRecommendation : LocalizableName<FoodcostRecommendation>
  {
    /// <summary>
    /// __value holds the code string that Parse accepts, and __nameResId holds the localization key
    /// derived from it once in the constructor.
    /// </summary>
    private readonly string __value;
    private readonly string __nameResId;

    private FoodcostRecommendation(string __value) {
      this.__value = __value;
      // Builds the key by prefixing the code, so CHANGE_MARKUP gets
      // "FOODCOSTRECOMMENDATION_NAME_CHANGE_MARKUP"; a new constant needs a matching resource
      // under this prefix.
      __nameResId = "FOODCOSTRECOMMENDATION_NAME_" + __value;
    }

    /// <summary>
    /// Matches the exact, case-sensitive code and returns the shared instance. Any other string,
    /// including "change_markup" or null (a null switch value matches no case), reaches default and
    /// throws ArgumentException. A new constant must be added here as well as to VALUES, or Parse
    /// will reject its own _Value.
    /// </summary>
    public static FoodcostRecommendation Parse(string value) {
      switch (value) {
        case "CHANGE_SUPPLIER":
          return CHANGE_SUPPLIER;
        case "CHANGE_MARKUP":
          return CHANGE_MARKUP;
        case "LOSSES_EXPECTED":
          return LOSSES_EXPECTED;
        default:
          throw new ArgumentException("Undefined enum constant:" + value);
      }
    }

    /// <summary>
    /// Expression-bodied, so every access builds a new array in declaration order; a caller that
    /// modifies the array does not affect other callers or the static fields.
    /// </summary>
    public static FoodcostRecommendation[] VALUES => new[] {
      CHANGE_SUPPLIER,
      CHANGE_MARKUP,
      LOSSES_EXPECTED,
    };

    /// <summary>
    /// Exposes the raw code, so Parse(x._Value) returns the same instance x for each of the three
    /// constants.
    /// </summary>
    public string _Value => this.__value;

    /// <summary>
    ///   Идентификатор локализации имени элемента перечисления
    /// </summary>
    public override string NameResId => this.__nameResId;

    /// <summary>
    /// Static readonly fields are created once when the type is initialized. VALUES is a property
    /// rather than a field, so it never sees these fields before they are set.
    /// </summary>
    public static readonly FoodcostRecommendation CHANGE_SUPPLIER = new FoodcostRecommendation("CHANGE_SUPPLIER");
    public static readonly FoodcostRecommendation CHANGE_MARKUP = new FoodcostRecommendation("CHANGE_MARKUP");
    public static readonly FoodcostRecommendation LOSSES_EXPECTED = new FoodcostRecommendation("LOSSES_EXPECTED");
  }

  /// <summary>
  /// One row describing how a single ingredient takes part in a dish's cost across a base and a
  /// research period. The class only stores the numbers; it does not derive DeltaAmount or the
  /// percent from the sums and costs, so a caller that changes one value must keep the others
  /// consistent itself.
  /// </summary>
  [DataClass("FoodcostReentranceRecord")]
  public class FoodcostReentranceRecord
  {
  private Product ingredient;
  private ProductSizeKey dish;
  /// <summary>
  /// The numeric fields carry HasDefaultValue and are non-nullable, so an unset value reads as 0
  /// rather than null.
  /// </summary>
  [HasDefaultValue]
  private decimal ingredientCostPercent;
  [HasDefaultValue]
  private decimal ingredientAmountInDish;
  [HasDefaultValue]
  private decimal researchPeriodDishSum;
  [HasDefaultValue]
  private decimal researchPeriodDishCost;
  [HasDefaultValue]
  private decimal basePeriodDishSum;
  [HasDefaultValue]
  private decimal basePeriodDishCost;
  [HasDefaultValue]
  private decimal deltaAmount;

  /// <summary>
  /// Leaves the references null and every decimal at 0.
  /// </summary>
  protected FoodcostReentranceRecord() {
  }

  /// <summary>
  /// Stores all nine values as given; ingredient may be null, per the Ingredient doc, when the
  /// applied product is not a catalogue item.
  /// </summary>
  public FoodcostReentranceRecord(Product ingredient, ProductSizeKey dish, decimal ingredientCostPercent, decimal ingredientAmountInDish, decimal researchPeriodDishSum, decimal researchPeriodDishCost, decimal basePeriodDishSum, decimal basePeriodDishCost, decimal deltaAmount) {

    this.ingredient = ingredient;
    this.dish = dish;
    this.ingredientCostPercent = ingredientCostPercent;
    this.ingredientAmountInDish = ingredientAmountInDish;
    this.researchPeriodDishSum = researchPeriodDishSum;
    this.researchPeriodDishCost = researchPeriodDishCost;
    this.basePeriodDishSum = basePeriodDishSum;
    this.basePeriodDishCost = basePeriodDishCost;
    this.deltaAmount = deltaAmount;

  }

  /// <summary>
  /// Numbers-only variant that leaves both ingredient and dish null, so code reading Ingredient or
  /// Dish from such a record must handle null.
  /// </summary>
  public FoodcostReentranceRecord(decimal ingredientCostPercent, decimal ingredientAmountInDish, decimal researchPeriodDishSum, decimal researchPeriodDishCost, decimal basePeriodDishSum, decimal basePeriodDishCost, decimal deltaAmount) {

    this.ingredientCostPercent = ingredientCostPercent;
    this.ingredientAmountInDish = ingredientAmountInDish;
    this.researchPeriodDishSum = researchPeriodDishSum;
    this.researchPeriodDishCost = researchPeriodDishCost;
    this.basePeriodDishSum = basePeriodDishSum;
    this.basePeriodDishCost = basePeriodDishCost;
    this.deltaAmount = deltaAmount;

  }

    /* [Doc] Номенклатурный элемент, применённый по умолчанию. Свойство может быть установлено в null, если применённый продукт был не из номенклатуры*/
    public Product Ingredient {
        get {
            return ingredient;
        }

        set {
            ingredient = value;
        }
    }

    /* [Doc] Блюдо. */
    public ProductSizeKey Dish {
        get {
            return dish;
        }

        set {
            dish = value;
        }
    }

    /* [Doc] Доля ингредиента в себестоимость блюда */
    public decimal IngredientCostPercent {
        // Stored as passed; this class does not scale it to or from a 0–100 range.
        get {
            return ingredientCostPercent;
        }

        set {
            ingredientCostPercent = value;
        }
    }

    /* [Doc] Требуется грамм, мл, шт. для изготовления блюда */
    public decimal IngredientAmountInDish {
        get {
            return ingredientAmountInDish;
        }

        set {
            ingredientAmountInDish = value;
        }
    }

    /* [Doc] Сумма продаж блюда в исслед. периоде продажи */
    public decimal ResearchPeriodDishSum {
        get {
            return researchPeriodDishSum;
        }

        set {
            researchPeriodDishSum = value;
        }
    }

    /* [Doc] Себестоимость блюда в исслед. периоде продашли */
    public decimal ResearchPeriodDishCost {
        get {
            return researchPeriodDishCost;
        }

        set {
            researchPeriodDishCost = value;
        }
    }

    /* [Doc] Сумма продаж блюда в базовом периоде продажи */
    public decimal BasePeriodDishSum {
        get {
            return basePeriodDishSum;
        }

        set {
            basePeriodDishSum = value;
        }
    }

    /* [Doc] Себестоимость блюда в базовом периоде продашли */
    public decimal BasePeriodDishCost {
        get {
            return basePeriodDishCost;
        }

        set {
            basePeriodDishCost = value;
        }
    }

    /* [Doc] Потеря и/или Бонус при переносе блюда из базового периода в исслед. период */
    public decimal DeltaAmount {
        // Returns the stored delta; nothing recomputes it when the period sums or costs are
        // changed through their setters.
        get {
            return deltaAmount;
        }

        set {
            deltaAmount = value;
        }
    }

  }

  /// <summary>
  /// Closed enumeration of foodcost transaction sources, built on the same pattern as
  /// FoodcostRecommendation: a private constructor, three shared instances, Parse by code and a
  /// resource key per constant.
  /// </summary>
  [DataClass("FoodcostTransactionSource")]
  [EnumClass]
  public class FoodcostTransactionSource : LocalizableName<FoodcostTransactionSource>
  {
    private readonly string __value;
    private readonly string __nameResId;

    private FoodcostTransactionSource(string __value) {
      this.__value = __value;
      // For example, OUTGOING_INVOICE gets the key
      // "FOODCOSTTRANSACTIONSOURCE_NAME_OUTGOING_INVOICE".
      __nameResId = "FOODCOSTTRANSACTIONSOURCE_NAME_" + __value;
    }

    /// <summary>
    /// Returns the shared instance for an exact code match; any other value, null included, throws
    /// ArgumentException with the offending value appended to the message.
    /// </summary>
    public static FoodcostTransactionSource Parse(string value) {
      switch (value) {
        case "SALES_DOCUMENT_AUTO":
          return SALES_DOCUMENT_AUTO;
        case "SALES_DOCUMENT_MANUAL":
          return SALES_DOCUMENT_MANUAL;
        case "OUTGOING_INVOICE":
          return OUTGOING_INVOICE;
        default:
          throw new ArgumentException("Undefined enum constant:" + value);
      }
    }

    /// <summary>
    /// A fresh array on each access, in the order SALES_DOCUMENT_AUTO, SALES_DOCUMENT_MANUAL,
    /// OUTGOING_INVOICE.
    /// </summary>
    public static FoodcostTransactionSource[] VALUES => new[] {
      SALES_DOCUMENT_AUTO,
      SALES_DOCUMENT_MANUAL,
      OUTGOING_INVOICE,
    };

    /// <summary>
    /// Round-trips through Parse to the same instance.
    /// </summary>
    public string _Value => this.__value;

    /// <summary>
    ///   Идентификатор локализации имени элемента перечисления
    /// </summary>
    public override string NameResId => this.__nameResId;

    /// <summary>
    /// The only three instances; code may compare them by reference.
    /// </summary>
    public static readonly FoodcostTransactionSource SALES_DOCUMENT_AUTO = new FoodcostTransactionSource("SALES_DOCUMENT_AUTO");
    public static readonly FoodcostTransactionSource SALES_DOCUMENT_MANUAL = new FoodcostTransactionSource("SALES_DOCUMENT_MANUAL");
    public static readonly FoodcostTransactionSource OUTGOING_INVOICE = new FoodcostTransactionSource("OUTGOING_INVOICE");
  }

  /// <summary>
  /// Container for a what-if result: one list of product rows and one list of dish rows. The public
  /// constructor sets neither list, so both stay null until assigned, and readers must check for
  /// null before iterating.
  /// </summary>
  [DataClass("FoodcostWhatIfData")]
  public class FoodcostWhatIfData
  {
    private List<FoodcostWhatIfRecord> records;
    private List<FoodcostWhatIfDishRecord> dishRecords;

    /// <summary>
    /// Returns the stored list reference itself, so adding to it changes this object's contents.
    /// </summary>
    public List<FoodcostWhatIfRecord> Records {
      get {
        return records;
      }

      set {
        records = value;
      }
    }

    public List<FoodcostWhatIfDishRecord> DishRecords {
      get {
        return dishRecords;
      }

      set {
        dishRecords = value;
      }
    }

    /// <summary>
    /// Public parameterless constructor, unlike the protected ones on the record classes; it leaves
    /// both lists null.
    /// </summary>
    public FoodcostWhatIfData() {
    }

  }

  /// <summary>
  /// One dish row of a what-if calculation with cost, sales sum, markup, amount and an optional
  /// last purchase price. Markup is stored as given and is not derived from Cost and Sum.
  /// </summary>
  [DataClass("FoodcostWhatIfDishRecord")]
  public class FoodcostWhatIfDishRecord
  {
  private ProductSizeKey dish;
  [HasDefaultValue]
  private decimal cost;
  [HasDefaultValue]
  private decimal sum;
  [HasDefaultValue]
  private decimal markup;
  [HasDefaultValue]
  private decimal amount;
  /// <summary>
  /// Nullable, unlike the HasDefaultValue decimals above, so an unknown price can be kept as null
  /// rather than 0.
  /// </summary>
  private decimal? lastPrice;
  /// <summary>
  /// Keyed by Product, so lookups use Product's equality and hash code. No constructor sets it, so
  /// it stays null until the Ingredients setter is called.
  /// </summary>
  private Dictionary<Product, decimal> ingredients;

  protected FoodcostWhatIfDishRecord() {
  }

  /// <summary>
  /// Sets every field except ingredients.
  /// </summary>
  public FoodcostWhatIfDishRecord(ProductSizeKey dish, decimal cost, decimal sum, decimal markup, decimal amount, decimal? lastPrice) {

    this.dish = dish;
    this.cost = cost;
    this.sum = sum;
    this.markup = markup;
    this.amount = amount;
    this.lastPrice = lastPrice;

  }

  /// <summary>
  /// Numbers-only variant that leaves dish, lastPrice and ingredients null.
  /// </summary>
  public FoodcostWhatIfDishRecord(decimal cost, decimal sum, decimal markup, decimal amount) {

    this.cost = cost;
    this.sum = sum;
    this.markup = markup;
    this.amount = amount;

  }

    /* [Doc] Блюдо. */
    public ProductSizeKey Dish {
        get {
            return dish;
        }

        set {
            dish = value;
        }
    }

    /* [Doc] Себестоимость. */
    public decimal Cost {
        get {
            return cost;
        }

        set {
            cost = value;
        }
    }

    /* [Doc] Сумма продаж. */
    public decimal Sum {
        get {
            return sum;
        }

        set {
            sum = value;
        }
    }

    /* [Doc] Наценка. */
    public decimal Markup {
        get {
            return markup;
        }

        set {
            markup = value;
        }
    }

    /* [Doc] Количество (шт., кг, л). */
    public decimal Amount {
        get {
            return amount;
        }

        set {
            amount = value;
        }
    }

    /* [Doc] Последняя закупочная цена. */
    public decimal? LastPrice {
        get {
            return lastPrice;
        }

        set {
            lastPrice = value;
        }
    }

    /* [Doc] Состав. */
    public Dictionary<Product, decimal> Ingredients {
        // Returns the dictionary reference itself, or null if it was never assigned.
        get {
            return ingredients;
        }

        set {
            ingredients = value;
        }
    }

  }

  /// <summary>
  /// One product row of a what-if calculation: price, sales volume, profit, the last supplier and
  /// price, and a reentrance count. Profit is stored as passed and is not computed from cost and
  /// amount here.
  /// </summary>
  [DataClass("FoodcostWhatIfRecord")]
  public class FoodcostWhatIfRecord
  {
  private Product product;
  [HasDefaultValue]
  private decimal cost;
  [HasDefaultValue]
  private decimal amount;
  [HasDefaultValue]
  private decimal profit;
  /// <summary>
  /// The supplier is typed as User and may be null when the short constructor is used.
  /// </summary>
  private User lastPriceSupplier;
  private decimal? lastPrice;
  /// <summary>
  /// A plain int without HasDefaultValue; it is 0 after either the protected or the short
  /// constructor.
  /// </summary>
  private int reentrance;

  protected FoodcostWhatIfRecord() {
  }

  /// <summary>
  /// Stores all seven values as given.
  /// </summary>
  public FoodcostWhatIfRecord(Product product, decimal cost, decimal amount, decimal profit, User lastPriceSupplier, decimal? lastPrice, int reentrance) {

    this.product = product;
    this.cost = cost;
    this.amount = amount;
    this.profit = profit;
    this.lastPriceSupplier = lastPriceSupplier;
    this.lastPrice = lastPrice;
    this.reentrance = reentrance;

  }

  /// <summary>
  /// Leaves product, lastPriceSupplier and lastPrice null and reentrance at 0.
  /// </summary>
  public FoodcostWhatIfRecord(decimal cost, decimal amount, decimal profit) {

    this.cost = cost;
    this.amount = amount;
    this.profit = profit;

  }

    /* [Doc] Продукт. */
    public Product Product {
        get {
            return product;
        }

        set {
            product = value;
        }
    }

    /* [Doc] Цена. */
    public decimal Cost {
        get {
            return cost;
        }

        set {
            cost = value;
        }
    }

    /* [Doc] Объем продаж (шт.). */
    public decimal Amount {
        get {
            return amount;
        }

        set {
            amount = value;
        }
    }

    /* [Doc] Прибыль. */
    public decimal Profit {
        get {
            return profit;
        }

        set {
            profit = value;
        }
    }

    /* [Doc] Последний поставщик. */
    public User LastPriceSupplier {
        get {
            return lastPriceSupplier;
        }

        set {
            lastPriceSupplier = value;
        }
    }

    /* [Doc] Последняя закупочная цена. */
    public decimal? LastPrice {
        get {
            return lastPrice;
        }

        set {
            lastPrice = value;
        }
    }

    /* [Doc] Входимость. */
    public int Reentrance {
        // Returns the stored count; nothing in this class increments it.
        get {
            return reentrance;
        }

        set {
            reentrance = value;
        }
    }

  }

  /// <summary>
  /// Result of a goods movement report: optional opening amount and sum, plus the list of movement
  /// rows. The constructor does not set reportItems, so it is null until the ReportItems setter
  /// runs.
  /// </summary>
  [DataClass("GoodMoveReportData")]
  public class GoodMoveReportData
  {
  private List<ProductMoveItem> reportItems;
  private decimal? initialAmount;
  private decimal? initialSum;

  protected GoodMoveReportData() {
  }

  /// <summary>
  /// Either initial value may be null; nothing here falls back to 0.
  /// </summary>
  public GoodMoveReportData(decimal? initialAmount, decimal? initialSum) {

    this.initialAmount = initialAmount;
    this.initialSum = initialSum;

  }

    /* [Doc] Список записей движения. */
    public List<ProductMoveItem> ReportItems {
        // Returns the stored list reference, or null if ReportItems was never set.
        get {
            return reportItems;
        }

        set {
            reportItems = value;
        }
    }

    /* [Doc] Начальное количество */
    public decimal? InitialAmount {
        get {
            return initialAmount;
        }

        set {
            initialAmount = value;
        }
    }

    /* [Doc] Начальная сумма */
    public decimal? InitialSum {
        get {
            return initialSum;
        }

        set {
            initialSum = value;
        }
    }

  }

  /// <summary>
  /// One row of a goods movement report. All numeric and date fields are nullable, so a row may
  /// omit amount, sum or balances. costDetalization holds child rows of the same type, so rows can
  /// form a tree.
  /// </summary>
  [DataClass("ProductMoveItem")]
  public class ProductMoveItem
  {
  private DateTime? date;
  private Guid? documentId;
  private string documentNum;
  private Store store;
  private Account accountFrom;
  private Account accountTo;
  private Product product;
  private Product dish;
  private User counteragent;
  private LocalizableNamePersistedEntity correspondence;
  private TransactionType transactionType;
  private DocumentType documentType;
  private decimal? amount;
  private decimal? balance;
  private decimal? sum;
  private decimal? sumBalance;
  /// <summary>
  /// Not set by the constructor; null until CostDetalization is assigned.
  /// </summary>
  private List<ProductMoveItem> costDetalization;

  protected ProductMoveItem() {
  }

  /// <summary>
  /// Copies all sixteen arguments as given; Balance and SumBalance are stored, not computed from
  /// Amount and Sum.
  /// </summary>
  public ProductMoveItem(DateTime? date, Guid? documentId, string documentNum, Store store, Account accountFrom, Account accountTo, Product product, Product dish, User counteragent, LocalizableNamePersistedEntity correspondence, TransactionType transactionType, DocumentType documentType, decimal? amount, decimal? balance, decimal? sum, decimal? sumBalance) {

    this.date = date;
    this.documentId = documentId;
    this.documentNum = documentNum;
    this.store = store;
    this.accountFrom = accountFrom;
    this.accountTo = accountTo;
    this.product = product;
    this.dish = dish;
    this.counteragent = counteragent;
    this.correspondence = correspondence;
    this.transactionType = transactionType;
    this.documentType = documentType;
    this.amount = amount;
    this.balance = balance;
    this.sum = sum;
    this.sumBalance = sumBalance;

  }

    /* [Doc] Дата операции. */
    public DateTime? Date {
        get {
            return date;
        }

        set {
            date = value;
        }
    }

    /* [Doc] Идентификатор документа. */
    public Guid? DocumentId {
        get {
            return documentId;
        }

        set {
            documentId = value;
        }
    }

    /* [Doc] Номер документа. */
    public string DocumentNum {
        get {
            return documentNum;
        }

        set {
            documentNum = value;
        }
    }

    /* [Doc] Склад. */
    public Store Store {
        get {
            return store;
        }

        set {
            store = value;
        }
    }

    /* [Doc] Источник. */
    public Account AccountFrom {
        get {
            return accountFrom;
        }

        set {
            accountFrom = value;
        }
    }

    /* [Doc] Получатель. */
    public Account AccountTo {
        get {
            return accountTo;
        }

        set {
            accountTo = value;
        }
    }

    /* [Doc] Товар. */
    public Product Product {
        get {
            return product;
        }

        set {
            product = value;
        }
    }

    /* [Doc] Блюдо. */
    public Product Dish {
        get {
            return dish;
        }

        set {
            dish = value;
        }
    }

    /* [Doc] Отгрузил. */
    public User Counteragent {
        get {
            return counteragent;
        }

        set {
            counteragent = value;
        }
    }

    /* [Doc] Корреспонденция */
    public LocalizableNamePersistedEntity Correspondence {
        get {
            return correspondence;
        }

        set {
            correspondence = value;
        }
    }

    /* [Doc] Тип приходной операции. */
    public TransactionType TransactionType {
        get {
            return transactionType;
        }

        set {
            transactionType = value;
        }
    }

    /* [Doc] Тип документа. */
    public DocumentType DocumentType {
        get {
            return documentType;
        }

        set {
            documentType = value;
        }
    }

    /* [Doc] Количество. */
    public decimal? Amount {
        get {
            return amount;
        }

        set {
            amount = value;
        }
    }

    /* [Doc] Остаток. */
    public decimal? Balance {
        // Returned as stored; changing Amount through its setter does not update it.
        get {
            return balance;
        }

        set {
            balance = value;
        }
    }

    /* [Doc] Сумма. */
    public decimal? Sum {
        get {
            return sum;
        }

        set {
            sum = value;
        }
    }

    /* [Doc] Сумма по балансу. */
    public decimal? SumBalance {
        get {
            return sumBalance;
        }

        set {
            sumBalance = value;
        }
    }

    /// <summary>
    /// The child rows may contain their own CostDetalization lists; this class imposes no depth
    /// limit and does not check for cycles, so recursive readers rely on whatever builds the tree.
    /// </summary>
    public List<ProductMoveItem> CostDetalization {
        get {
            return costDetalization;
        }

        set {
            costDetalization = value;
        }
    }

  }

  /// <summary>
  /// Invoice report settings: period, stores, grouping and the column headers. Common report fields
  /// go to BrarovoReport through the base constructor call.
  /// </summary>
  [DataClass("InvoiceReport")]
  public class InvoiceReport : BrarovoReport
  {
  private DateInterval dateInterval;
  /// <summary>
  /// Readonly and created empty with the object, so it is never null under any constructor. Callers
  /// add or remove stores through the Stores collection rather than replacing it.
  /// </summary>
  [NotNullField]
  [HasDefaultValue]
  private readonly ICollection<Store> stores = new List<Store>();
  private InvoiceReportGroupType groupType;
  private ReportColumn columnMain;
  private ReportColumn columnCount;
  private ReportColumn columnAmount;
  private ReportColumn columnAveragePrice;
  private ReportColumn columnSumWithNds;
  private ReportColumn columnSumNds;
  private ReportColumn columnSumWithoutNds;
  private ReportColumn columnAverageSum;

  protected InvoiceReport() {
  }

  /// <summary>
  /// Passes the first seven arguments to the base class and stores the rest; the stores list stays
  /// empty until filled through Stores.
  /// </summary>
  public InvoiceReport(Guid id, DateTime? printDate, string companyName, string reportName, string reportCode, bool autoWidth, bool allowSort, DateInterval dateInterval, InvoiceReportGroupType groupType, ReportColumn columnMain, ReportColumn columnCount, ReportColumn columnAmount, ReportColumn columnAveragePrice, ReportColumn columnSumWithNds, ReportColumn columnSumNds, ReportColumn columnSumWithoutNds, ReportColumn columnAverageSum) : base(id, printDate, companyName, reportName, reportCode, autoWidth, allowSort) {

    this.dateInterval = dateInterval;
    this.groupType = groupType;
    this.columnMain = columnMain;
    this.columnCount = columnCount;
    this.columnAmount = columnAmount;
    this.columnAveragePrice = columnAveragePrice;
    this.columnSumWithNds = columnSumWithNds;
    this.columnSumNds = columnSumNds;
    this.columnSumWithoutNds = columnSumWithoutNds;
    this.columnAverageSum = columnAverageSum;

  }

  /// <summary>
  /// Leaves dateInterval, groupType and every column null; only stores is non-null.
  /// </summary>
  public InvoiceReport(Guid id) : base(id) {
  }

    /* [Doc] Период, за который формируется отчет */
    public DateInterval DateInterval {
        get {
            return dateInterval;
        }

        set {
            dateInterval = value;
        }
    }

    /* [Doc] Склады, продукты которых будут отображаться в отчете. */
    public ICollection<Store> Stores {
        // No setter, so the same collection instance is returned for the life of the report.
        get {
            return stores;
        }
    }

    /* [Doc] Тип группировки. */
    public InvoiceReportGroupType GroupType {
        get {
            return groupType;
        }

        set {
            groupType = value;
        }
    }

    /* [Doc] Первый заголовок. */
    public ReportColumn ColumnMain {
        get {
            return columnMain;
        }

        set {
            columnMain = value;
        }
    }

    /* [Doc] Заголовок для количества. */
    public ReportColumn ColumnCount {
        get {
            return columnCount;
        }

        set {
            columnCount = value;
        }
    }

    /* [Doc] Заголовок для колличества. */
    public ReportColumn ColumnAmount {
        get {
            return columnAmount;
        }

        set {
            columnAmount = value;
        }
    }

    /* [Doc] Заголовок для средней цены. */
    public ReportColumn ColumnAveragePrice {
        get {
            return columnAveragePrice;
        }

        set {
            columnAveragePrice = value;
        }
    }

    /* [Doc] Заголовок для суммы с НДС. */
    public ReportColumn ColumnSumWithNds {
        get {
            return columnSumWithNds;
        }

        set {
            columnSumWithNds = value;
        }
    }

    /* [Doc] Заголовок для суммы НДС. */
    public ReportColumn ColumnSumNds {
        get {
            return columnSumNds;
        }

        set {
            columnSumNds = value;
        }
    }

    /* [Doc] Заголовок для суммы без НДС. */
    public ReportColumn ColumnSumWithoutNds {
        get {
            return columnSumWithoutNds;
        }

        set {
            columnSumWithoutNds = value;
        }
    }

    /* [Doc] Заголовок для средней суммы. */
    public ReportColumn ColumnAverageSum {
        get {
            return columnAverageSum;
        }

        set {
            columnAverageSum = value;
        }
    }

  }

  /// <summary>
  /// OLAP column metadata extending DataSetColumn with permission flags, a tag set and a deprecated
  /// marker.
  /// </summary>
  [DataClass("OlapReportColumn")]
  public class OlapReportColumn : DataSetColumn
  {
  /// <summary>
  /// Field initializers run before every constructor body, so aggregation and grouping start as
  /// true and filtering as false under all three constructors; callers must turn them off or on
  /// explicitly.
  /// </summary>
  [HasDefaultValue]
  private bool aggregationAllowed = true;
  [HasDefaultValue]
  private bool groupingAllowed = true;
  [HasDefaultValue]
  private bool filteringAllowed;
  [NotNullField]
  [HasDefaultValue]
  private readonly HashSet<string> tags = new HashSet<string>();
  private bool deprecated;

  protected OlapReportColumn() {
  }

  /// <summary>
  /// Forwards id, name and type to DataSetColumn and sets only deprecated; the three permission
  /// flags keep their initializer values.
  /// </summary>
  public OlapReportColumn(Guid id, string name, ColumnType type, bool deprecated) : base(id, name, type) {

    this.deprecated = deprecated;

  }

  /// <summary>
  /// The id-only variant leaves deprecated false.
  /// </summary>
  public OlapReportColumn(Guid id) : base(id) {
  }

    /* [Doc] Разрешать ли агрегацию данных по полю */
    public bool AggregationAllowed {
        get {
            return aggregationAllowed;
        }

        set {
            aggregationAllowed = value;
        }
    }

    /* [Doc] Разрешать ли группировку данных по полю */
    public bool GroupingAllowed {
        get {
            return groupingAllowed;
        }

        set {
            groupingAllowed = value;
        }
    }

    /* [Doc] Разрешать ли фильтрацию данных по полю */
    public bool FilteringAllowed {
        get {
            return filteringAllowed;
        }

        set {
            filteringAllowed = value;
        }
    }

    /// <summary>
    /// Returns the same set every time, so tags are changed by mutating it; there is no setter to
    /// replace it.
    /// </summary>
    public HashSet<String> Tags {
        get {
            return tags;
        }
    }

    /// <summary>
    /// A plain flag; nothing in this class changes behaviour based on it.
    /// </summary>
    public bool Deprecated {
        get {
            return deprecated;
        }

        set {
            deprecated = value;
        }
    }

  }

}
