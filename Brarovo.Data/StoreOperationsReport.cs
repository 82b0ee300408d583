/*
 * Defines the data for a store operations report. A StoreOperationsReportFilter and a
 * StoreOperationsReportGrouping describe the request. The result is a StoreOperationsReport: a
 * list of StoreOperationsReportItem rows plus four nullable totals. Each row takes its document,
 * account, store and product attributes from the abstract StoreOperationsBaseItem and adds its own
 * sums, amounts, estimated prices and cost. StoreOperationsColumnNames and
 * StoreOperationsDetalization are enum-like classes with fixed sets of singleton instances, found
 * by name through Parse and listed through VALUES. These types only hold values; the only logic is
 * building resource keys and the null check in the filter's DataDirection setter.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    // Запись в проводках (и других базовых данных с маркером "бухгалтерия" + все приходы) - с учетом филиальности!
    [DataClass("StoreOperationsBaseItem")]
    public abstract class StoreOperationsBaseItem
    {
        /// <summary>
        /// The parameterless constructor leaves every field at its default value, so an instance
        /// made this way is filled only through the property setters.
        /// </summary>
        public StoreOperationsBaseItem() {}
        /// <summary>
        /// Copies each argument into the field of the same name without any check. Null values, and
        /// combinations that do not fit together (for example a SecondaryProductGroup given without
        /// a SecondaryProduct), are stored as given. StoreOperationsReportItem passes its first 21
        /// arguments here in this same order.
        /// </summary>
        protected StoreOperationsBaseItem(DateInfo operationalDate, DateTime? date, TransactionType type, Boolean incoming,
		    DocumentType documentType, Guid? documentId, String documentComment, Account revenueAccount, Account expenseAccount,
		    String documentNum, Store primaryStore, Account secondaryAccount, User secondaryCounteragent, Product product, 
		    ProductGroup productGroup, ProductCategory productCategory, Decimal? ndsPercent, Product secondaryProduct, 
		    ProductGroup secondaryProductGroup, ProductCategory secondaryProductCategory, String incomingDocumentNumber)
        {
            this.operationalDate = operationalDate;
            this.date = date;
            this.type = type;
            this.incoming = incoming;
            this.documentType = documentType;
            this.documentId = documentId;
            this.documentComment = documentComment;
            this.revenueAccount = revenueAccount; 		
            this.expenseAccount = expenseAccount; 		
            this.documentNum = documentNum; 		
            this.primaryStore = primaryStore;
            this.secondaryAccount = secondaryAccount;
            this.secondaryCounteragent = secondaryCounteragent;  	
            this.product = product;  			
            this.productGroup = productGroup;
            this.productCategory = productCategory;			
            this.ndsPercent = ndsPercent;			
            this.secondaryProduct = secondaryProduct; 			
            this.secondaryProductGroup = secondaryProductGroup; 		
            this.secondaryProductCategory = secondaryProductCategory;		
            this.incomingDocumentNumber = incomingDocumentNumber;			
        }

        /// <summary>
        /// Kept apart from Date, which is a nullable DateTime, so a row can have an operational
        /// date while its exact Date is null.
        /// </summary>
        private DateInfo operationalDate;
        public DateInfo OperationalDate
        {
            get { return operationalDate; }
            set { operationalDate = value; }
        }

        private DateTime? date;
        public DateTime? Date
        {
            get { return date; }
            set { date = value; }
        }

        private TransactionType type;
        public TransactionType Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// A plain Boolean with no nullable wrapper, so it reads as false when the parameterless
        /// constructor is used and the property is never set.
        /// </summary>
        private Boolean incoming;
        public Boolean Incoming
        {
            get { return incoming; }
            set { incoming = value; }
        }

        private DocumentType documentType;
        public DocumentType DocumentType
        {
            get { return documentType; }
            set { documentType = value; }
        }

        private Guid? documentId;
        public Guid? DocumentId
        {
            get { return documentId; }
            set { documentId = value; }
        }

        private String documentComment;
        public String DocumentComment
        {
            get { return documentComment; }
            set { documentComment = value; }
        }

        /// <summary>
        /// A row has a revenue account, an expense account and a SecondaryAccount. The constructor
        /// sets all three independently and does not check any of them.
        /// </summary>
        private Account revenueAccount;
        public Account RevenueAccount
        {
            get { return revenueAccount; }
            set { revenueAccount = value; }
        }

        private Account expenseAccount;
        public Account ExpenseAccount
        {
            get { return expenseAccount; }
            set { expenseAccount = value; }
        }

        private String documentNum;
        public String DocumentNum
        {
            get { return documentNum; }
            set { documentNum = value; }
        }

        private Store primaryStore;
        public Store PrimaryStore
        {
            get { return primaryStore; }
            set { primaryStore = value; }
        }

        private Account secondaryAccount;
        public Account SecondaryAccount
        {
            get { return secondaryAccount; }
            set { secondaryAccount = value; }
        }

        private User secondaryCounteragent;
        public User SecondaryCounteragent
        {
            get { return secondaryCounteragent; }
            set { secondaryCounteragent = value; }
        }

        /// <summary>
        /// Product, ProductGroup and ProductCategory are stored independently, so nothing here
        /// keeps the group or category consistent with the product. The Secondary set further down
        /// follows the same pattern for a second product.
        /// </summary>
        private Product product;
        public Product Product
        {
            get { return product; }
            set { product = value; }
        }

        private ProductGroup productGroup;
        public ProductGroup ProductGroup
        {
            get { return productGroup; }
            set { productGroup = value; }
        }

        private ProductCategory productCategory;
        public ProductCategory ProductCategory
        {
            get { return productCategory; }
            set { productCategory = value; }
        }

        /// <summary>
        /// Nullable, so "no rate" (null) is distinct from a rate of zero.
        /// </summary>
        private Decimal? ndsPercent;
        public Decimal? NdsPercent
        {
            get { return ndsPercent; }
            set { ndsPercent = value; }
        }

        private Product secondaryProduct;
        public Product SecondaryProduct
        {
            get { return secondaryProduct; }
            set { secondaryProduct = value; }
        }

        private ProductGroup secondaryProductGroup;
        public ProductGroup SecondaryProductGroup
        {
            get { return secondaryProductGroup; }
            set { secondaryProductGroup = value; }
        }

        private ProductCategory secondaryProductCategory;
        public ProductCategory SecondaryProductCategory
        {
            get { return secondaryProductCategory; }
            set { secondaryProductCategory = value; }
        }

        /// <summary>
        /// A separate string from DocumentNum. Both are stored exactly as passed, with no format
        /// check.
        /// </summary>
        private String incomingDocumentNumber;
        public String IncomingDocumentNumber
        {
            get { return incomingDocumentNumber; }
            set { incomingDocumentNumber = value; }
        }
    }

    // Сумма и количество проводок показывается одной ячейкой (как и в отч "Расходы тов-матер ценностей")
    [DataClass("StoreOperationsColumnNames")]
    [EnumClass]
    public class StoreOperationsColumnNames
    {
        /// <summary>
        /// The second constructor argument, exposed through FieldIdentifer. Parse never reads it,
        /// so it can differ from the constant name; for example, OPERATIONAL_DAY is paired with
        /// "Date".
        /// </summary>
        private readonly String fieldIdentifer;
        /// <summary>
        /// The constant name. Parse matches against exactly these strings, and ToString returns
        /// this value, so Parse(x.ToString()) gives back the same instance x.
        /// </summary>
        private readonly String __value;

        /// <summary>
        /// The constructor is private, so the set of columns is limited to the static fields below.
        /// Each instance is created only once, so instances obtained from these fields or from
        /// Parse can be compared by reference.
        /// </summary>
        private StoreOperationsColumnNames(String __value, String fieldIdentifer)
        {
            this.__value = __value;
            this.fieldIdentifer = fieldIdentifer;
        }

        /// <summary>
        /// The 24 static instances are created in declaration order when the class is first used. A
        /// new column needs a matching case in Parse and an entry in VALUES; otherwise Parse
        /// rejects its name and VALUES leaves it out.
        /// </summary>
        public static readonly StoreOperationsColumnNames OPERATIONAL_DAY = new StoreOperationsColumnNames("OPERATIONAL_DAY",
            "Date");

        public static readonly StoreOperationsColumnNames DATE_AND_TIME = new StoreOperationsColumnNames("DATE_AND_TIME",
            "DateAndTme");

        public static readonly StoreOperationsColumnNames DOCUMENT_TYPE = new StoreOperationsColumnNames("DOCUMENT_TYPE",
            "DocumentType");

        public static readonly StoreOperationsColumnNames DOCUMENT_NUMBER = new StoreOperationsColumnNames("DOCUMENT_NUMBER",
            "DocumentNum");

        public static readonly StoreOperationsColumnNames STORE = new StoreOperationsColumnNames("STORE",
            "Store");

        public static readonly StoreOperationsColumnNames ACCOUNT = new StoreOperationsColumnNames("ACCOUNT",
            "Account");

        public static readonly StoreOperationsColumnNames COUNTERAGENT = new StoreOperationsColumnNames("COUNTERAGENT",
            "CounterAgent");

        public static readonly StoreOperationsColumnNames FIRST_PRODUCT = new StoreOperationsColumnNames("FIRST_PRODUCT",
            "FirstProduct");

        public static readonly StoreOperationsColumnNames FIRST_PRODUCT_GROUP = new StoreOperationsColumnNames(
            "FIRST_PRODUCT_GROUP", "FirstProductGroup");

        public static readonly StoreOperationsColumnNames FIRST_PRODUCT_CATEGORY = new StoreOperationsColumnNames(
            "FIRST_PRODUCT_CATEGORY", "FirstProductCategory");

        public static readonly StoreOperationsColumnNames FIRST_PRODUCT_MEASURE_UNIT = new StoreOperationsColumnNames(
            "FIRST_PRODUCT_MEASURE_UNIT", "FirstProductMeasureUnit");

        public static readonly StoreOperationsColumnNames FIRST_PRODUCT_AMOUNT = new StoreOperationsColumnNames(
            "FIRST_PRODUCT_AMOUNT", "FirstProductAmount");

        public static readonly StoreOperationsColumnNames FIRST_PRODUCT_AVERAGE_COST = new StoreOperationsColumnNames(
            "FIRST_PRODUCT_AVERAGE_COST", "FirstProductAverageCost");

        /// <summary>
        /// The field identifier here is a longer string than the constant name. Code that reads
        /// FieldIdentifer gets "FirstProductAmountPartInTotalAmount", not the constant name.
        /// </summary>
        public static readonly StoreOperationsColumnNames FIRST_PRODUCT_AMOUNT_PART_INTOTAL_AMOUNT = 
            new StoreOperationsColumnNames("FIRST_PRODUCT_AMOUNT_PART_INTOTAL_AMOUNT",
            "FirstProductAmountPartInTotalAmount");        

        public static readonly StoreOperationsColumnNames SECONDARY_PRODUCT = new StoreOperationsColumnNames("SECONDARY_PRODUCT",
            "SecondaryProduct");

        public static readonly StoreOperationsColumnNames SECONDARY_PRODUCT_GROUP = 
            new StoreOperationsColumnNames("SECONDARY_PRODUCT_GROUP", "SecondaryProductGroup");

        public static readonly StoreOperationsColumnNames SECONDARY_PRODUCT_CATEGORY = 
            new StoreOperationsColumnNames("SECONDARY_PRODUCT_CATEGORY","SecondaryProductCategory");

        public static readonly StoreOperationsColumnNames SECONDARY_PRODUCT_MEASURE_UNIT =
            new StoreOperationsColumnNames("SECONDARY_PRODUCT_MEASURE_UNIT", "SecondaryProductMeasureUnit");

        /// <summary>
        /// Parse accepts only the exact string SECONDATY_PRODUCT_AMOUNT for this column; its field
        /// identifier is SecondaryProductAmount.
        /// </summary>
        public static readonly StoreOperationsColumnNames SECONDATY_PRODUCT_AMOUNT =
            new StoreOperationsColumnNames("SECONDATY_PRODUCT_AMOUNT", "SecondaryProductAmount");

        public static readonly StoreOperationsColumnNames SECONDARY_PRODUCT_AVERAGE_COST =
            new StoreOperationsColumnNames("SECONDARY_PRODUCT_AVERAGE_COST", "SecondaryProductAverageCost");

        public static readonly StoreOperationsColumnNames SUM =
            new StoreOperationsColumnNames("SUM", "Sum");

        public static readonly StoreOperationsColumnNames NDS_PERCENT =
            new StoreOperationsColumnNames("NDS_PERCENT", "NdsPercent");

        public static readonly StoreOperationsColumnNames SUM_NDS =
            new StoreOperationsColumnNames("SUM_NDS", "SumNDS");

        public static readonly StoreOperationsColumnNames SUM_WITHOUT_NDS =
            new StoreOperationsColumnNames("SUM_WITHOUT_NDS", "SumWithoutNDS");        

        /// <summary>
        /// Matches the whole string exactly and is case-sensitive. "STORE" returns STORE, while
        /// "store" or "STORE " falls to the default branch. Any input without a case, null
        /// included, throws ArgumentException; for null the message ends right after the colon,
        /// because concatenating null adds nothing.
        /// </summary>
        public static StoreOperationsColumnNames Parse(String value)
        {
            switch (value)
            {
                case "OPERATIONAL_DAY":
                    return OPERATIONAL_DAY;
                case "DATE_AND_TIME":
                    return DATE_AND_TIME;
                case "DOCUMENT_TYPE":
                    return DOCUMENT_TYPE;
                case "DOCUMENT_NUMBER":
                    return DOCUMENT_NUMBER;
                case "STORE":
                    return STORE;
                case "ACCOUNT":
                    return ACCOUNT;
                case "COUNTERAGENT":
                    return COUNTERAGENT;
                case "FIRST_PRODUCT":
                    return FIRST_PRODUCT;
                case "FIRST_PRODUCT_GROUP":
                    return FIRST_PRODUCT_GROUP;
                case "FIRST_PRODUCT_CATEGORY":
                    return FIRST_PRODUCT_CATEGORY;
                case "FIRST_PRODUCT_MEASURE_UNIT":
                    return FIRST_PRODUCT_MEASURE_UNIT;
                case "FIRST_PRODUCT_AMOUNT":
                    return FIRST_PRODUCT_AMOUNT;
                case "FIRST_PRODUCT_AVERAGE_COST":
                    return FIRST_PRODUCT_AVERAGE_COST;
                case "FIRST_PRODUCT_AMOUNT_PART_INTOTAL_AMOUNT":
                    return FIRST_PRODUCT_AMOUNT_PART_INTOTAL_AMOUNT;
                case "SECONDARY_PRODUCT":
                    return SECONDARY_PRODUCT;
                case "SECONDARY_PRODUCT_GROUP":
                    return SECONDARY_PRODUCT_GROUP;
                case "SECONDARY_PRODUCT_CATEGORY":
                    return SECONDARY_PRODUCT_CATEGORY;
                case "SECONDARY_PRODUCT_MEASURE_UNIT":
                    return SECONDARY_PRODUCT_MEASURE_UNIT;
                case "SECONDATY_PRODUCT_AMOUNT":
                    return SECONDATY_PRODUCT_AMOUNT;
                case "SECONDARY_PRODUCT_AVERAGE_COST":
                    return SECONDARY_PRODUCT_AVERAGE_COST;
                case "SUM":
                    return SUM;
                case "NDS_PERCENT":
                    return NDS_PERCENT;
                case "SUM_NDS":
                    return SUM_NDS;
                case "SUM_WITHOUT_NDS":
                    return SUM_WITHOUT_NDS;                
                default:
                    throw new System.ArgumentException("Undefined enum constant:" + value);
            }
        }
        
        /// <summary>
        /// Builds a new array on every read, so a caller may sort or overwrite it without affecting
        /// later reads. It lists the same 24 instances that Parse accepts, in declaration order.
        /// </summary>
        public static StoreOperationsColumnNames[] VALUES
        {
            get
            {
                return new StoreOperationsColumnNames[] { OPERATIONAL_DAY, DATE_AND_TIME, DOCUMENT_TYPE, DOCUMENT_NUMBER, 
                    STORE, ACCOUNT, COUNTERAGENT, FIRST_PRODUCT, FIRST_PRODUCT_GROUP, FIRST_PRODUCT_CATEGORY, FIRST_PRODUCT_MEASURE_UNIT, 
                    FIRST_PRODUCT_AMOUNT, FIRST_PRODUCT_AVERAGE_COST, FIRST_PRODUCT_AMOUNT_PART_INTOTAL_AMOUNT, SECONDARY_PRODUCT, 
                    SECONDARY_PRODUCT_GROUP, SECONDARY_PRODUCT_CATEGORY, SECONDARY_PRODUCT_MEASURE_UNIT, SECONDATY_PRODUCT_AMOUNT, 
                    SECONDARY_PRODUCT_AVERAGE_COST, SUM, NDS_PERCENT, SUM_NDS, SUM_WITHOUT_NDS };
            }
        }

        /// <summary>
        /// The same string that ToString returns, and the one Parse maps back to this instance.
        /// </summary>
        public String _Value
        {
            get { return __value; }
        }

        public override String ToString()
        {
            return __value;
        }

        /// <summary>
        /// Returns the second constructor argument, not the constant name. Parse, ToString and
        /// _Value all use the constant name instead.
        /// </summary>
        public String FieldIdentifer
        {
            get { return fieldIdentifer; }
        }
    }

    /// <summary>
    /// A closed set of 16 grouping levels, built the same way as StoreOperationsColumnNames but
    /// with localizable names. Each instance builds its resource key from its constant name and
    /// hands it to the LocalizableName base through the NameResId override. There is no ToString
    /// override here, so round-tripping goes through _Value: Parse(x._Value) returns x.
    /// </summary>
    [DataClass("StoreOperationsDetalization")]
    [EnumClass]
    public class StoreOperationsDetalization : Brarovo.Common.Localization.LocalizableName<StoreOperationsDetalization>
    {
        private readonly String __value;
        /// <summary>
        /// Built once in the constructor and never changed, so NameResId returns the same string on
        /// every read.
        /// </summary>
        private readonly String __nameResId;

        private StoreOperationsDetalization(String __value)
        {
            this.__value = __value;
            // The key is a fixed prefix followed by the constant name. For example, PRODUCT_NDS
            // gives STOREOPERATIONSDETALIZATION_NAME_PRODUCT_NDS, so renaming a constant changes
            // the resource key it needs.
            __nameResId = "STOREOPERATIONSDETALIZATION_NAME_" + __value;
        }

        /// <summary>
        /// The 16 instances are created in this order on first use. A new level needs a case in
        /// Parse and an entry in VALUES, and its resource key follows the prefix rule above.
        /// </summary>
        public static readonly StoreOperationsDetalization OPERATIONAL_DATE = new StoreOperationsDetalization("OPERATIONAL_DATE");
        public static readonly StoreOperationsDetalization OPERATION_TYPE = new StoreOperationsDetalization("OPERATION_TYPE");
        public static readonly StoreOperationsDetalization OPERATION_DIRECTION = new StoreOperationsDetalization("OPERATION_DIRECTION");
        public static readonly StoreOperationsDetalization OPERATION = new StoreOperationsDetalization("OPERATION");
        public static readonly StoreOperationsDetalization STORE = new StoreOperationsDetalization("STORE");
        public static readonly StoreOperationsDetalization SECONDARY_ACCOUNT = new StoreOperationsDetalization("SECONDARY_ACCOUNT");
        public static readonly StoreOperationsDetalization SECONDARY_COUNTERAGENT = new StoreOperationsDetalization("SECONDARY_COUNTERAGENT");
        public static readonly StoreOperationsDetalization PRODUCT = new StoreOperationsDetalization("PRODUCT");
        public static readonly StoreOperationsDetalization PRODUCT_GROUP = new StoreOperationsDetalization("PRODUCT_GROUP");
        public static readonly StoreOperationsDetalization PRODUCT_CATEGORY = new StoreOperationsDetalization("PRODUCT_CATEGORY");
        public static readonly StoreOperationsDetalization PRODUCT_NDS = new StoreOperationsDetalization("PRODUCT_NDS");
        public static readonly StoreOperationsDetalization PRODUCT_NDS_PERCENT = new StoreOperationsDetalization("PRODUCT_NDS_PERCENT");
        public static readonly StoreOperationsDetalization SECONDARY_PRODUCT = new StoreOperationsDetalization("SECONDARY_PRODUCT");
        public static readonly StoreOperationsDetalization SECONDARY_PRODUCT_GROUP = new StoreOperationsDetalization("SECONDARY_PRODUCT_GROUP");
        public static readonly StoreOperationsDetalization SECONDARY_PRODUCT_CATEGORY = new StoreOperationsDetalization("SECONDARY_PRODUCT_CATEGORY");
        public static readonly StoreOperationsDetalization COOKING_PLACE = new StoreOperationsDetalization("COOKING_PLACE");        
        
        /// <summary>
        /// Matches exact, case-sensitive constant names. "OPERATION" and "OPERATION_TYPE" are
        /// separate cases, so neither matches the other. An unknown string or null reaches the
        /// default branch and throws ArgumentException.
        /// </summary>
        public static StoreOperationsDetalization Parse(String value)
        {
            switch (value)
            {
                case "OPERATIONAL_DATE":
                    return OPERATIONAL_DATE;
                case "OPERATION_TYPE":
                    return OPERATION_TYPE;
                case "OPERATION_DIRECTION":
                    return OPERATION_DIRECTION;
                case "OPERATION":
                    return OPERATION;
                case "STORE":
                    return STORE;
                case "SECONDARY_ACCOUNT":
                    return SECONDARY_ACCOUNT;
                case "SECONDARY_COUNTERAGENT":
                    return SECONDARY_COUNTERAGENT;
                case "PRODUCT":
                    return PRODUCT;
                case "PRODUCT_GROUP":
                    return PRODUCT_GROUP;
                case "PRODUCT_CATEGORY":
                    return PRODUCT_CATEGORY;
                case "PRODUCT_NDS":
                    return PRODUCT_NDS;
                case "PRODUCT_NDS_PERCENT":
                    return PRODUCT_NDS_PERCENT;
                case "SECONDARY_PRODUCT":
                    return SECONDARY_PRODUCT;
                case "SECONDARY_PRODUCT_GROUP":
                    return SECONDARY_PRODUCT_GROUP;
                case "SECONDARY_PRODUCT_CATEGORY":
                    return SECONDARY_PRODUCT_CATEGORY;                                
                case "COOKING_PLACE":
                    return COOKING_PLACE;                
                default:
                    throw new System.ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// Returns a new array on every read: 16 entries in declaration order, the same names that
        /// Parse accepts.
        /// </summary>
        public static StoreOperationsDetalization[] VALUES
        {
            get
            {
                return new StoreOperationsDetalization[] { OPERATIONAL_DATE, OPERATION_TYPE, OPERATION_DIRECTION, 
                    OPERATION, STORE, SECONDARY_ACCOUNT, SECONDARY_COUNTERAGENT, PRODUCT, PRODUCT_GROUP, PRODUCT_CATEGORY,
                    PRODUCT_NDS, PRODUCT_NDS_PERCENT, SECONDARY_PRODUCT, SECONDARY_PRODUCT_GROUP, SECONDARY_PRODUCT_CATEGORY,
                    COOKING_PLACE
            };
            }
        }

        public String _Value
        {
            get { return __value; }
        }

        /// <summary>
        /// Overrides the base member with the precomputed key, so no string is built at read time.
        /// </summary>
        public override String NameResId
        {
            get { return __nameResId; }
        }
    }

    // Входные данные для отчета ПО/Финансы "Расходы тов-матер ценностей"
    [DataClass("StoreOperationsReportFilter")]
    public class StoreOperationsReportFilter
    {        
        /// <summary>
        /// Each criterion set is created empty along with the filter and is held in a readonly
        /// field with only a getter. Callers add to or clear the existing set; no code here
        /// replaces it.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly HashSet<Store> primaryStores = new HashSet<Store>();
        public HashSet<Store> PrimaryStores
        {
            get  { return primaryStores; }
        }

        [NotNullField]
        [HasDefaultValue]
        private readonly HashSet<Account> secondaryAccounts = new HashSet<Account>();
        public HashSet<Account> SecondaryAccounts
        {
            get { return secondaryAccounts; }
        }

        /// <summary>
        /// Counteragents are of type User, matching the SecondaryCounteragent property on a row.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly HashSet<User> counteragents = new HashSet<User>();
        public HashSet<User> Counteragents
        {
            get { return counteragents; }
        }

        [NotNullField]
        [HasDefaultValue]
        private readonly HashSet<Product> products = new HashSet<Product>();
        public HashSet<Product> Products
        {
            get { return products; }
        }

        /// <summary>
        /// Separate from Products, in the same way a row keeps Product and SecondaryProduct apart.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly HashSet<Product> secondaryProducts = new HashSet<Product>();
        public HashSet<Product> SecondaryProducts
        {
            get { return secondaryProducts; }
        }                

        [NotNullField]
        [HasDefaultValue]
        private readonly HashSet<TransactionType> transactionTypes = new HashSet<TransactionType>();
        public HashSet<TransactionType> TransactionTypes
        {
            get { return transactionTypes; }
        }

        [NotNullField]
        [HasDefaultValue]
        private readonly HashSet<DocumentType> documentTypes = new HashSet<DocumentType>();
        public HashSet<DocumentType> DocumentTypes
        {
            get { return documentTypes; }
        }

        /// <summary>
        /// Has no inline initializer. The parameterless constructor leaves it at its default, and
        /// the one-argument constructor stores its argument directly; only the setter checks for
        /// null.
        /// </summary>
        [NotNullField]
        private StoreDataDirection dataDirection;        
        public StoreDataDirection DataDirection
        {
            get 
            { 
                return dataDirection; 
            }
            set 
            {
                // The check runs before the assignment, so a rejected null leaves the previous
                // direction unchanged.
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                dataDirection = value; 
            }
        }

        /// <summary>
        /// No initializer and not nullable, so it is false until set.
        /// </summary>
        [HasDefaultValue]
        private Boolean includeZeroAmountAndSum;
        public Boolean IncludeZeroAmountAndSum
        {
            get { return includeZeroAmountAndSum; }
            set { includeZeroAmountAndSum = value; }
        }

        /// <summary>
        /// The Obsolete attribute makes C# callers get a compiler warning. A filter built this way
        /// has empty sets and DataDirection at its default until the setter is called.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public StoreOperationsReportFilter()
        {
        }

        /// <summary>
        /// Stores the direction without going through the setter's null check; all the sets start
        /// empty.
        /// </summary>
        public StoreOperationsReportFilter(StoreDataDirection dataDirection)
        {
            this.dataDirection = dataDirection;
        }
    }

    // Группировка и сортировка в отчете ПО/Финансы "Расходы тов-матер ценностей"
    // 1)Поля группировки будут указываться с учетом иерархии
    // 2)Сортировка идет по полям группировки в порядке иерархии.
    [DataClass("StoreOperationsReportGrouping")]
    public class StoreOperationsReportGrouping
    {         
        /// <summary>
        /// A HashSet, so adding a level that is already present leaves the set unchanged.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly HashSet<StoreOperationsDetalization> detalizations = new HashSet<StoreOperationsDetalization>();
        public HashSet<StoreOperationsDetalization> Detalizations
        {
            get { return detalizations; }
        }

        /// <summary>
        /// Not marked NotNullField and has a public setter. The parameterless constructor leaves it
        /// at its default value.
        /// </summary>
        private DateDetalization dateDetalization;
        public DateDetalization DateDetalization
        {
            get { return dateDetalization; }
            set { dateDetalization = value; }
        }

        public StoreOperationsReportGrouping() { }

        /// <summary>
        /// Sets only the date level; Detalizations still starts empty and is filled through its
        /// getter.
        /// </summary>
        public StoreOperationsReportGrouping(DateDetalization dateDetalization)
        {
            this.dateDetalization = dateDetalization;
        }
    }

    // Один элемент отчета ПО/Финансы "Расходы тов-матер ценностей"
    [DataClass("StoreOperationsReportItem")]
    public class StoreOperationsReportItem : StoreOperationsBaseItem
    {
        /// <summary>
        /// Protected, so outside code builds rows only through the full constructor below, while
        /// derived types can start from default values.
        /// </summary>
        protected StoreOperationsReportItem() {}
        
        /// <summary>
        /// Passes the 21 shared values to StoreOperationsBaseItem in the same order and stores the
        /// nine measures itself. Stores is not a parameter, so it stays null until it is assigned.
        /// </summary>
        public StoreOperationsReportItem(DateInfo operationalDate, DateTime? date, TransactionType type, Boolean incoming,
		    DocumentType documentType, Guid? documentId, String documentComment, Account revenueAccount, Account expenseAccount,
		    String documentNum, Store primaryStore, Account secondaryAccount, User secondaryCounteragent, Product product, 
		    ProductGroup productGroup, ProductCategory productCategory, Decimal? ndsPercent, Product secondaryProduct, 
		    ProductGroup secondaryProductGroup, ProductCategory secondaryProductCategory, String incomingDocumentNumber, Decimal? sum,
            Decimal? sumNds, Decimal? sumWithoutNds, Decimal? amount, Decimal? secondaryAmount, Decimal? documentSum,
            Decimal? firstEstimatedPurchasePrice, Decimal? secondEstimatedPurchasePrice, Decimal? cost):
                base(operationalDate, date, type, incoming, documentType, documentId, documentComment, revenueAccount, expenseAccount,
                documentNum, primaryStore, secondaryAccount, secondaryCounteragent, product, productGroup, productCategory, ndsPercent,
                secondaryProduct, secondaryProductGroup, secondaryProductCategory, incomingDocumentNumber)
                {
                    this.sum = sum;
                    this.sumNds = sumNds;
                    this.sumWithoutNds = sumWithoutNds;
                    this.amount = amount;
                    this.secondaryAmount = secondaryAmount;
                    this.documentSum = documentSum;
                    this.firstEstimatedPurchasePrice = firstEstimatedPurchasePrice;
                    this.secondEstimatedPurchasePrice = secondEstimatedPurchasePrice;
                    this.cost = cost;
                }
        
        /// <summary>
        /// The sum, its NDS part and the sum without NDS are stored independently. Nothing here
        /// derives one from the others or checks that they agree.
        /// </summary>
        private Decimal? sum;
        public Decimal? Sum
        {
            get { return sum; }
            set { sum = value; }
        }

        private Decimal? sumNds;
        public Decimal? SumNds
        {
            get { return sumNds; }
            set { sumNds = value; }
        }

        private Decimal? sumWithoutNds;
        public Decimal? SumWithoutNds
        {
            get { return sumWithoutNds; }
            set { sumWithoutNds = value; }
        }

        /// <summary>
        /// Amount goes with the first product and SecondaryAmount with the secondary product.
        /// Either can be null on its own.
        /// </summary>
        private Decimal? amount;
        public Decimal? Amount
        {
            get { return amount; }
            set { amount = value; }
        }

        private Decimal? secondaryAmount;
        public Decimal? SecondaryAmount
        {
            get { return secondaryAmount; }
            set { secondaryAmount = value; }
        }

        private Decimal? documentSum;
        public Decimal? DocumentSum
        {
            get { return documentSum; }
            set { documentSum = value; }
        }

        /// <summary>
        /// The first and second estimated purchase prices pair with the first and secondary product
        /// in the same way the two amounts do.
        /// </summary>
        private Decimal? firstEstimatedPurchasePrice;
        public Decimal? FirstEstimatedPurchasePrice
        {
            get { return firstEstimatedPurchasePrice; }
            set { firstEstimatedPurchasePrice = value; }
        }

        private Decimal? secondEstimatedPurchasePrice;
        public Decimal? SecondEstimatedPurchasePrice
        {
            get { return secondEstimatedPurchasePrice; }
            set { secondEstimatedPurchasePrice = value; }
        }

        /// <summary>
        /// The only field without a constructor parameter. It is null after either constructor
        /// until it is set, and the setter keeps the caller's list object rather than a copy.
        /// </summary>
        private List<Store> stores;
        public List<Store> Stores
        {
            get { return stores; }
            set { stores = value; }
        }
		
        private Decimal? cost;
        public Decimal? Cost
        {
            get { return cost; }
            set { cost = value; }
        }
	}

    // Отчет ПО/Финансы "Расходы тов-матер ценностей"
    // В отчетном пакете нет поддержки геттеров и сеттеров, поэтому кроме этого поля всё остальное NotReadOnly (для удобства Kassa, SAPI)
    [DataClass("StoreOperationsReport")]
	public class StoreOperationsReport
	{
        /// <summary>
        /// Created empty and never replaced. Neither constructor adds rows, so items are appended
        /// through Items after construction.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly List<StoreOperationsReportItem> items = new List<StoreOperationsReportItem>();
        public List<StoreOperationsReportItem> Items
        {
            get { return items; }
        }

        /// <summary>
        /// The four totals are nullable and have no connection in code. EndSum is not computed from
        /// StartSum, SumIncome and SumOutcome, so all four must be set explicitly.
        /// </summary>
        private Decimal? startSum;
        public Decimal? StartSum
        {
            get { return startSum; }
            set { startSum = value; }
        }
            
        private Decimal? endSum;
        public Decimal? EndSum
        {
            get { return endSum; }
            set { endSum = value; }
        }
         
        private Decimal? sumIncome;
        public Decimal? SumIncome
        {
            get { return sumIncome; }
            set { sumIncome = value; }
        }

        private Decimal? sumOutcome;
        public Decimal? SumOutcome
        {
            get { return sumOutcome; }
            set { sumOutcome = value; }
        }

        /// <summary>
        /// Leaves all four totals null and Items empty.
        /// </summary>
        public StoreOperationsReport() { }

        /// <summary>
        /// Stores the four totals as given; Items remains empty.
        /// </summary>
        public StoreOperationsReport(Decimal? startSum, Decimal? endSum, Decimal? sumIncome, Decimal? sumOutcome)
        {
            this.startSum = startSum;
	        this.endSum = endSum;
    	    this.sumIncome = sumIncome;
	        this.sumOutcome = sumOutcome;
        }
            
    }
}
