using System;
using System.Collections.Generic;
using Brarovo.Common.Localization;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

// ReSharper disable once CheckNamespace

namespace Brarovo.Data
{

/// <summary>
/// Товар.
/// </summary>
[RootEntity]
[DataClass("Product")]
public class Product: ProductTreeEntity
{
    /// <summary>
    /// Идентификатор товара, используемый для построения штриходов (поле gtin).
    /// </summary>
    private string gtin;
    /// <summary>
    /// Полное название этого товара (для прайс-листов и прочих ссылок).
    /// Сделано чтобы исключить ошибки, в частности, при покупке товаров.
    /// </summary>
    private string fullName;
    /// <summary>
    /// Первая единица измерения, в которой продается этот товар. Она символизирует количество,
    /// например, для бутылки вина равно 1.
    /// </summary>
    private MeasureUnit mainUnit;
    /// <summary>
    /// Список дополнительных единиц измерения, в которых может продаваться товар.
    /// Связь ассоциативная.
    /// </summary>
    private Dictionary<MeasureUnit, decimal> additionalUnits;
    /// <summary>
    /// Секции, в которых товар не допускается к продаже.
    /// </summary>
    private HashSet<RestaurantSection> excludedSections;
    /// <summary>
    /// Тары этого товара. Только разливные вина могут иметь несколько тар.
    /// </summary>
    [NotNullField, HasDefaultValue]
    private readonly List<Container> containers;
    /// <summary>
    /// Определяет то, какая была использована тара во время последнего Loss Account'а.
    /// </summary>
    private Guid? defaultContainerId;
    /// <summary>
    /// Действующие для весового товара масштаб и шаг взвешивания.
    /// </summary>
    private ProductScale productScale;
    /// <summary>
    /// Порции товара.
    /// </summary>
    private ProductSizeFactors productSizeFactors;
    /// <summary>
    /// Порции товара не доступены для использования сразу после создания и требуют
    /// явного включения.
    /// </summary>
    private HashSet<Guid> disabledProductSizes;
    /// <summary>
    /// Цена товара, проставляемая при продаже. 
    /// </summary>
    private decimal? defaultSalePrice;
    /// <summary>
    /// Сумма поставок товара на склад.
    /// </summary>
    private decimal? receiptsSum;
    /// <summary>
    /// Ожидаемая закупочная цена.
    /// </summary>
    [HasDefaultValue]
    private decimal? estimatedPurchasePrice;
    /// <summary>
    /// Место приготовления товара.
    /// </summary>
    private CookingPlaceType placeType;
    /// <summary>
    /// Ожидаемый период операторской инвентаризации в днях.
    /// </summary>
    private int inventoryPeriodDays;
    /// <summary>
    /// Название товара на английском.
    /// </summary>
    private string nameEnglish;
    /// <summary>
    /// Полное название товара на английском.
    /// </summary>
    private string fullNameEnglish;
    /// <summary>
    /// Описание товара на английском.
    /// </summary>
    private string descriptionEnglish;
    /// <summary>
    /// Включен в меню по умолчанию.
    /// </summary>
    [HasDefaultValue]private bool defaultIncludedInMenu;
    /// <summary>
    /// Тип товара.
    /// </summary>
    [NotNullField]
    private ProductType type;
    /// <summary>
    /// Масса 1 штуки товара (г).
    /// </summary>
    [HasDefaultValue]
    private decimal unitWeight;
    /// <summary>
    /// Объём 1 штуки товара (мл.)
    /// </summary>
    [HasDefaultValue]
    private decimal unitCapacity;
    /// <summary>
    /// Признак рассчёта массы.
    /// </summary>
    [HasDefaultValue]
    private bool isCalculateUnitWeight;
    /// <summary>
    /// Тип продукта для пищевой ценности.
    /// </summary>
    private ProductTypeForCooking productTypeForCooking;
    /// <summary>
    /// Тип готовки для пищевой ценности.
    /// </summary>
    private CookingType cookingType;
    /// <summary>
    /// Информация о пищевой ценности
    /// </summary>
    [NotNullField, HasDefaultValue]
    private readonly List<NutritionValue> nutritionValues;
    /// <summary>
    /// Вычислять пищевую ценность автоматически
    /// </summary>
    [HasDefaultValue]
    private bool isNutritionValueAutoCalculated;
    /// <summary>
    /// Сертификаты о качестве и соответствии.
    /// </summary>
    private List<ProductImage> images;
    /// <summary>
    /// Блюдо дня.
    /// </summary>
    [HasDefaultValue]
    private bool isDishOfDay;
    /// <summary>
    /// Программа подарочных сертификатов.
    /// </summary>
    [HasDefaultValue]
    private bool isFlyerProgram;
    /// <summary>
    /// Товар можно купить из кассы.
    /// </summary>
    [HasDefaultValue]
    private bool canBuyFromCashdesk;
    /// <summary>
    /// Признак прохождения товара по накладной.
    /// </summary>
    [HasDefaultValue]
    private bool isNotInStoreMovement;
    /// <summary>
    /// Поставщик в накладной.
    /// </summary>
    private User invoiceSupplier;
    /// <summary>
    /// Возможность печати предчека для товара.
    /// </summary>
    [HasDefaultValue]
    private bool prechequePrintable;
    /// <summary>
    /// Возможность печати чека для товара.
    /// </summary>
    [HasDefaultValue] 
    private bool chequePrintable; 
    /// <summary> 
    /// Весовой товар. 
    /// </summary> 
    /// <remarks> 
    /// true - товар весовой 
    /// false - товар штучный 
    /// </remarks> 
    [HasDefaultValue]
    private bool useBalanceForInventory;
    /// <summary> 
    /// Использование весов при продаже весового товара. 
    /// </summary> 
    [HasDefaultValue]
    private bool useBalanceForSell;
    /// <summary>
    /// Выдача акциза в диапазоне.
    /// </summary>
    [HasDefaultValue]
    private bool useRangeForInvoices;
    /// <summary>
    /// Товар правила расчета стоимости времени
    /// </summary>
    [HasDefaultValue]
    private bool isTimePayProduct;
    /// <summary>
    /// Штрихкоды товара.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, BarcodeContainer> barcodes;
    /// <summary>
    /// Дата окончания срока годности.
    /// </summary>
    private long? expirationDate;
    /// <summary>
    /// Дата, когда состав товара был в последний раз изменен.
    /// </summary>
    private DateTime? assemblyChartModified;
    [HasDefaultValue]
    private bool cookWithMainDish;
    /// <summary>
    /// Признак происхождения
    /// </summary>
    private SourceNature sourceNature;
    /// <summary>
    /// Поминутная ставка времени
    /// </summary>
    private RateSchedule rateSchedule;
    /// <summary>
    /// Поминутная ставка времени попадает под общие правила влияния скидок и наценок
    /// </summary>
    [HasDefaultValue]
    private bool relativeRateSchedule;
    /// <summary>
    /// Минимальная продолжительность товара, длительность которого измеряется в мин
    /// </summary>
    private int? minimumTimePayProductDurationMinutes;
    /// <summary>
    /// Шаг количества товара, длительность которого измеряется в мин
    /// </summary>
    [HasDefaultValue]
    private int timePayProductDurationStepMinutes;
    [HasDefaultValue]
    private bool printOnAdd;
    /// <summary>
    /// Процент холодовой потери.
    /// </summary>
    [HasDefaultValue]
    private decimal coldLossPercent;
    /// <summary>
    /// Процент тепловой потери.
    /// </summary>
    [HasDefaultValue]
    private decimal hotLossPercent;
    /// <summary>
    /// Не пересчитывать количество ингредиента в полуфабрикате.
    /// </summary>
    [HasDefaultValue]
    private bool amountIndependentOfParentAmount;
    /// <summary>
    /// Название для кухни.
    /// </summary>
    private string nameKitchen;
    /// <summary>
    /// Время готовки в миллисекундах (не загруженность ресторана).
    /// </summary>
    private long? cookingTimeNormal;
    /// <summary>
    /// Время готовки в миллисекундах (пиковая нагрузка).
    /// </summary>
    private long? cookingTimePeak;
    /// <summary>
    /// Использовать настройки, указанные в разделе «Предприятие»|«Приготовление».
    /// </summary>
    [HasDefaultValue]
    private bool useDefaultCookingTime;
    /// <summary>
    /// Открытый ценник.
    /// </summary>
    [HasDefaultValue]
    private bool canSetOpenPrice;
    /// <summary>
    /// Possibility to change amount of product printed on cooking place printer.
    /// </summary>
    [HasDefaultValue] 
    private bool canChangeAmountCookedDish;
    /// <summary>
    /// Аллергенные группы
    /// </summary>
    private HashSet<AllergenGroup> allergenGroups;
    /// <summary>
    /// Теги
    /// </summary>
    private HashSet<ProductTag> productTags;
    /// <summary>
    /// Категория предмета.
    /// </summary>
    private ProductItemCategory itemCategory;
    /// <summary>
    /// Вид контроля при передаче.
    /// </summary>
    private ProductTransferType transferType;
    /// <summary>
    /// Процент содержания алкоголя
    /// </summary>
    [HasDefaultValue]
    private decimal percentageOfAlcohol;
    /// <summary>
    /// Возможность указания процента содержания алкоголя.
    /// </summary>
    [HasDefaultValue]
    private bool isPercentageOfAlcoholApplicable;
    /// <summary>
    /// Скрытые расширенные поля товара во фронте 
    /// </summary>
    private HashSet<ProductDisabledField> disabledFields;
    /// <summary>
    /// Налоговая категория товара.
    /// </summary>
    private TaxCategory taxCategory;
    /// <summary>
    /// Пользовательская категория товара.
    /// </summary>
    private ProductCategory category;
    /// <summary>
    /// Бухгалтерская категория товара.
    /// </summary>
    private AccountingCategory accountingCategory;
    /// <summary>
    /// Курс подачи блюда по умолчанию; null, если не задан.
    /// </summary>
    private int? defaultCourse;
    /// <summary>
    /// Код ТН ВЭД товара.
    /// </summary>
    private OuterEconomicActivityNomenclatureCode outerEconomicActivityNomenclatureCode;
    /// <summary>
    /// Фискальный код товара (ИКПУ) для Узбекистана.
    /// </summary>
    private string uzFiscalCode;
    /// <summary>
    /// Шаблон модификаторов товара; null, если товар к шаблону не привязан.
    /// </summary>
    private ModifierSchema modifierSchema;

    /// <summary>
    /// Constructor to create product
    /// </summary>
    [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
    public Product()
    {
        // Each constructor repeats this block of defaults. A new default must be added to all
        // three constructors, or objects built through a different constructor will disagree.
        this.containers = new List<Container>();
        // The expected purchase price starts as zero, not null, so "no estimate yet" cannot be
        // told apart from a zero estimate after construction.
        this.estimatedPurchasePrice = default(decimal);
        // The weight of one unit defaults to 1 gram rather than zero, so a new product never has a
        // zero weight.
        this.unitWeight = decimal.One;
        // Unit weight is calculated by default, which matches the default of 1 set just above.
        this.isCalculateUnitWeight = true;
        // This list and the containers list are readonly and have no setter. Callers must change
        // them in place, and the reference is never replaced.
        this.nutritionValues = new List<NutritionValue>();
        // New products are printed on both the pre-cheque and the cheque unless this is turned
        // off.
        this.prechequePrintable = true;
        this.chequePrintable = true;
        this.cookWithMainDish = true;
        // The duration step is 1 minute by default. Zero would make a step of no length.
        this.timePayProductDurationStepMinutes = 1;
        // New products use the shared cooking-time settings, so the per-product times stay unused
        // until this flag is cleared.
        this.useDefaultCookingTime = true;
    }
    public Product(Guid id, LocalizableValue name, string description, string num,

                   ProductGroup parent, string code, string fullName, MeasureUnit mainUnit,
                   decimal? defaultSalePrice, CookingPlaceType placeType, int inventoryPeriodDays, string nameEnglish,
                   string fullNameEnglish, string descriptionEnglish, ProductType type, ProductTypeForCooking productTypeForCooking, CookingType cookingType
                   , ProductItemCategory itemCategory, ProductTransferType transferType)
        : base(id, name, description, num, parent, code)
    {
        // This is the same default block as in the parameterless constructor. Keep the two in
        // step.
        this.containers = new List<Container>();
        this.estimatedPurchasePrice = default(decimal);
        this.unitWeight = decimal.One;
        this.isCalculateUnitWeight = true;
        this.nutritionValues = new List<NutritionValue>();
        this.prechequePrintable = true;
        this.chequePrintable = true;
        this.cookWithMainDish = true;
        this.timePayProductDurationStepMinutes = 1;
        this.useDefaultCookingTime = true;

        // None of these arguments is checked here. A null type passes this way even though the
        // Type setter rejects null.
        this.fullName = fullName;
        this.mainUnit = mainUnit;
        this.defaultSalePrice = defaultSalePrice;
        this.placeType = placeType;
        this.inventoryPeriodDays = inventoryPeriodDays;
        this.nameEnglish = nameEnglish;
        this.fullNameEnglish = fullNameEnglish;
        this.descriptionEnglish = descriptionEnglish;
        this.type = type;
        this.productTypeForCooking = productTypeForCooking;
        this.cookingType = cookingType;
        this.itemCategory = itemCategory;
        this.transferType = transferType;
    }

    /// <summary>
    /// Конструктор для дополнительных полуфабрикатов.
    /// </summary>
    /// <exception cref="global::System.ArgumentNullException">Передан null</exception>
    /// <exception cref="global::System.ArgumentException">Передана пустая строка</exception>
    public Product(Guid id, LocalizableValue name, string code, ProductType type)
        : base(id, name, code)
    {
        // This is the same default block again. Of the optional fields, this constructor sets only
        // the type.
        this.containers = new List<Container>();
        this.estimatedPurchasePrice = default(decimal);
        this.unitWeight = decimal.One;
        this.isCalculateUnitWeight = true;
        this.nutritionValues = new List<NutritionValue>();
        this.prechequePrintable = true;
        this.chequePrintable = true;
        this.cookWithMainDish = true;
        this.timePayProductDurationStepMinutes = 1;
        this.useDefaultCookingTime = true;
        // The type is stored without a null check, unlike in the Type setter.
        this.type = type;
    }
    public string Gtin
    {
        get
        {
            return this.gtin;
        }
        set
        {
            this.gtin = value;
        }
    }
    public string FullName
    {
        get
        {
            return this.fullName;
        }
        set
        {
            this.fullName = value;
        }
    }
    public MeasureUnit MainUnit
    {
        get
        {
            return this.mainUnit;
        }
        set
        {
            this.mainUnit = value;
        }
    }
    /// <summary>
    /// This collection is not created by any constructor, so it can be null. The same is true of
    /// the other settable sets and dictionaries, such as Barcodes, AllergenGroups and
    /// DisabledFields.
    /// </summary>
    public Dictionary<MeasureUnit, decimal> AdditionalUnits
    {
        get
        {
            return this.additionalUnits;
        }
        set
        {
            this.additionalUnits = value;
        }
    }
    public HashSet<RestaurantSection> ExcludedSections
    {
        get
        {
            return this.excludedSections;
        }
        set
        {
            this.excludedSections = value;
        }
    }
    /// <summary>
    /// The property is get-only. Changing containers means changing this list itself.
    /// </summary>
    public List<Container> Containers
    {
        get
        {
            return this.containers;
        }
    }
    /// <summary>
    /// This is only an id, and nothing here checks that it matches an entry in Containers.
    /// </summary>
    public Guid? DefaultContainerId
    {
        get
        {
            return this.defaultContainerId;
        }
        set
        {
            this.defaultContainerId = value;
        }
    }
    public ProductScale ProductScale
    {
        get
        {
            return this.productScale;
        }
        set
        {
            this.productScale = value;
        }
    }
    public ProductSizeFactors ProductSizeFactors
    {
        get
        {
            return this.productSizeFactors;
        }
        set
        {
            this.productSizeFactors = value;
        }
    }
    /// <summary>
    /// A size is usable only if its id is absent from this set. A null set means that no sizes have
    /// been explicitly disabled.
    /// </summary>
    public HashSet<Guid> DisabledProductSizes
    {
        get
        {
            return this.disabledProductSizes;
        }
        set
        {
            this.disabledProductSizes = value;
        }
    }
    public decimal? DefaultSalePrice
    {
        get
        {
            return this.defaultSalePrice;
        }
        set
        {
            this.defaultSalePrice = value;
        }
    }
    public decimal? ReceiptsSum
    {
        get
        {
            return this.receiptsSum;
        }
        set
        {
            this.receiptsSum = value;
        }
    }
    /// <summary>
    /// The field starts as 0 but the property is nullable, so callers may still see null once it
    /// has been assigned.
    /// </summary>
    public decimal? EstimatedPurchasePrice
    {
        get
        {
            return this.estimatedPurchasePrice;
        }
        set
        {
            this.estimatedPurchasePrice = value;
        }
    }
    public CookingPlaceType PlaceType
    {
        get
        {
            return this.placeType;
        }
        set
        {
            this.placeType = value;
        }
    }
    public int InventoryPeriodDays
    {
        get
        {
            return this.inventoryPeriodDays;
        }
        set
        {
            this.inventoryPeriodDays = value;
        }
    }
    public string NameEnglish
    {
        get
        {
            return this.nameEnglish;
        }
        set
        {
            this.nameEnglish = value;
        }
    }
    public string FullNameEnglish
    {
        get
        {
            return this.fullNameEnglish;
        }
        set
        {
            this.fullNameEnglish = value;
        }
    }
    public string DescriptionEnglish
    {
        get
        {
            return this.descriptionEnglish;
        }
        set
        {
            this.descriptionEnglish = value;
        }
    }
    public bool DefaultIncludedInMenu
    {
        get
        {
            return this.defaultIncludedInMenu;
        }
        set
        {
            this.defaultIncludedInMenu = value;
        }
    }
    public ProductType Type
    {
        get
        {
            return this.type;
        }
        set
        {
            // This enforces the NotNullField rule on the type for assignments after construction.
            // The constructors do not go through this setter.
            if(value == null)
                throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
            this.type = value;
        }
    }
    public decimal UnitWeight
    {
        get
        {
            return this.unitWeight;
        }
        set
        {
            this.unitWeight = value;
        }
    }
    public decimal UnitCapacity
    {
        get
        {
            return this.unitCapacity;
        }
        set
        {
            this.unitCapacity = value;
        }
    }
    public bool IsCalculateUnitWeight
    {
        get
        {
            return this.isCalculateUnitWeight;
        }
        set
        {
            this.isCalculateUnitWeight = value;
        }
    }
    public ProductTypeForCooking ProductTypeForCooking
    {
        get
        {
            return this.productTypeForCooking;
        }
        set
        {
            this.productTypeForCooking = value;
        }
    }
    public CookingType CookingType
    {
        get
        {
            return this.cookingType;
        }
        set
        {
            this.cookingType = value;
        }
    }
    /// <summary>
    /// The property is get-only. Nutrition values are edited in place on the readonly list.
    /// </summary>
    public List<NutritionValue> NutritionValues
    {
        get
        {
            return this.nutritionValues;
        }
    }
    public bool IsNutritionValueAutoCalculated
    {
        get
        {
            return this.isNutritionValueAutoCalculated;
        }
        set
        {
            this.isNutritionValueAutoCalculated = value;
        }
    }
    public List<ProductImage> Images
    {
        get
        {
            return this.images;
        }
        set
        {
            this.images = value;
        }
    }
    public bool IsDishOfDay
    {
        get
        {
            return this.isDishOfDay;
        }
        set
        {
            this.isDishOfDay = value;
        }
    }
    public bool IsFlyerProgram
    {
        get
        {
            return this.isFlyerProgram;
        }
        set
        {
            this.isFlyerProgram = value;
        }
    }
    public bool CanBuyFromCashdesk
    {
        get
        {
            return this.canBuyFromCashdesk;
        }
        set
        {
            this.canBuyFromCashdesk = value;
        }
    }
    public User InvoiceSupplier
    {
        get
        {
            return this.invoiceSupplier;
        }
        set
        {
            this.invoiceSupplier = value;
        }
    }
    public bool PrechequePrintable
    {
        get
        {
            return this.prechequePrintable;
        }
        set
        {
            this.prechequePrintable = value;
        }
    }
    public bool ChequePrintable
    {
        get
        {
            return this.chequePrintable;
        }
        set
        {
            this.chequePrintable = value;
        }
    }
    /// <summary>
    /// Весовой товар. Используется при поавление в Инвентаризация с весов
    /// </summary>
    public bool UseBalanceForInventory
    {
        get
        {
            return this.useBalanceForInventory;
        }

        set
        {
            this.useBalanceForInventory = value;
        }
    }
    /// <summary>
    /// Весовой товар. Используется при продажах с весов
    /// </summary>
    public bool UseBalanceForSell
    {
        get
        {
            return this.useBalanceForSell;
        }

        set
        {
            this.useBalanceForSell = value;
        }
    }
    public bool UseRangeForInvoices
    {
        get
        {
            return this.useRangeForInvoices;
        }
        set
        {
            this.useRangeForInvoices = value;
        }
    }
    /// <summary>
    /// Товар правила расчета стоимости времени
    /// </summary>
    public bool IsTimePayProduct
    {
        get
        {
            return this.isTimePayProduct;
        }
        set
        {
            this.isTimePayProduct = value;
        }
    }
    public Dictionary<string, BarcodeContainer> Barcodes
    {
        get
        {
            return this.barcodes;
        }
        set
        {
            this.barcodes = value;
        }
    }
    /// <summary>
    /// The value is stored as a raw long with no unit shown here, so keep whatever encoding the
    /// readers of this field already use.
    /// </summary>
    public long? ExpirationDate
    {
        get
        {
            return this.expirationDate;
        }
        set
        {
            this.expirationDate = value;
        }
    }
    public DateTime? AssemblyChartModified
    {
        get
        {
            return this.assemblyChartModified;
        }
        set
        {
            this.assemblyChartModified = value;
        }
    }
    public bool CookWithMainDish
    {
        get
        {
            return this.cookWithMainDish;
        }
        set
        {
            this.cookWithMainDish = value;
        }
    }
    public SourceNature SourceNature
    {
        get
        {
            return this.sourceNature;
        }
        set
        {
            this.sourceNature = value;
        }
    }
    public RateSchedule RateSchedule
    {
        get
        {
            return this.rateSchedule;
        }
        set
        {
            this.rateSchedule = value;
        }
    }
    public bool RelativeRateSchedule
    {
        get
        {
            return this.relativeRateSchedule;
        }
        set
        {
            this.relativeRateSchedule = value;
        }
    }
    /// <summary>
    /// Null means no minimum duration is set.
    /// </summary>
    public int? MinimumTimePayProductDurationMinutes
    {
        get
        {
            return this.minimumTimePayProductDurationMinutes;
        }
        set
        {
            this.minimumTimePayProductDurationMinutes = value;
        }
    }
    /// <summary>
    /// This value is not checked on assignment. Zero or a negative step is accepted here.
    /// </summary>
    public int TimePayProductDurationStepMinutes
    {
        get
        {
            return this.timePayProductDurationStepMinutes;
        }
        set
        {
            this.timePayProductDurationStepMinutes = value;
        }
    }
    public bool PrintOnAdd
    {
        get
        {
            return this.printOnAdd;
        }
        set
        {
            this.printOnAdd = value;
        }
    }
    /// <summary>
    /// This is a percentage, for example 10 for ten percent, and no range is enforced here.
    /// </summary>
    public decimal ColdLossPercent
    {
        get
        {
            return this.coldLossPercent;
        }
        set
        {
            this.coldLossPercent = value;
        }
    }
    public decimal HotLossPercent
    {
        get
        {
            return this.hotLossPercent;
        }
        set
        {
            this.hotLossPercent = value;
        }
    }
    public bool AmountIndependentOfParentAmount
    {
        get
        {
            return this.amountIndependentOfParentAmount;
        }
        set
        {
            this.amountIndependentOfParentAmount = value;
        }
    }
    public string NameKitchen
    {
        get
        {
            return this.nameKitchen;
        }
        set
        {
            this.nameKitchen = value;
        }
    }
    /// <summary>
    /// The value is in milliseconds, so 15 minutes is 900000. It is used only when
    /// UseDefaultCookingTime is false.
    /// </summary>
    public long? CookingTimeNormal
    {
        get
        {
            return this.cookingTimeNormal;
        }
        set
        {
            this.cookingTimeNormal = value;
        }
    }
    /// <summary>
    /// The value is in milliseconds, like CookingTimeNormal. It is for the peak-load case.
    /// </summary>
    public long? CookingTimePeak
    {
        get
        {
            return this.cookingTimePeak;
        }
        set
        {
            this.cookingTimePeak = value;
        }
    }
    public bool UseDefaultCookingTime
    {
        get
        {
            return this.useDefaultCookingTime;
        }
        set
        {
            this.useDefaultCookingTime = value;
        }
    }
    public bool CanSetOpenPrice
    {
        get
        {
            return this.canSetOpenPrice;
        }
        set
        {
            this.canSetOpenPrice = value;
        }
    }
    public bool CanChangeAmountCookedDish
    {
        get
        {
            return this.canChangeAmountCookedDish;
        }
        set
        {
            this.canChangeAmountCookedDish = value;
        }
    }
    public HashSet<AllergenGroup> AllergenGroups
    {
        get
        {
            return this.allergenGroups;
        }
        set
        {
            this.allergenGroups = value;
        }
    }
    public HashSet<ProductTag> ProductTags
    {
        get
        {
            return this.productTags;
        }
        set
        {
            this.productTags = value;
        }
    }
    public ProductItemCategory ItemCategory
    {
        get
        {
            return this.itemCategory;
        }
        set
        {
            this.itemCategory = value;
        }
    }
    public ProductTransferType TransferType
    {
        get
        {
            return this.transferType;
        }
        set
        {
            this.transferType = value;
        }
    }
    /// <summary>
    /// This is a plain percentage with no range check. IsPercentageOfAlcoholApplicable marks
    /// whether it is relevant.
    /// </summary>
    public decimal PercentageOfAlcohol
    {
        get
        {
            return this.percentageOfAlcohol;
        }
        set
        {
            this.percentageOfAlcohol = value;
        }
    }
    public bool IsPercentageOfAlcoholApplicable
    {
        get
        {
            return this.isPercentageOfAlcoholApplicable;
        }
        set
        {
            this.isPercentageOfAlcoholApplicable = value;
        }
    }
    /// <summary>
    /// These are front-end fields hidden for this product. A null set hides nothing.
    /// </summary>
    public HashSet<ProductDisabledField> DisabledFields
    {
        get
        {
            return this.disabledFields;
        }
        set
        {
            this.disabledFields = value;
        }
    }
    public TaxCategory TaxCategory
    {
        get
        {
            return this.taxCategory;
        }
        set
        {
            this.taxCategory = value;
        }
    }
    public ProductCategory Category
    {
        get
        {
            return this.category;
        }
        set
        {
            this.category = value;
        }
    }
    public AccountingCategory AccountingCategory
    {
        get
        {
            return this.accountingCategory;
        }
        set
        {
            this.accountingCategory = value;
        }
    }
    public int? DefaultCourse
    {
        get
        {
            return this.defaultCourse;
        }
        set
        {
            this.defaultCourse = value;
        }
    }
    public OuterEconomicActivityNomenclatureCode OuterEconomicActivityNomenclatureCode
    {
        get
        {
            return this.outerEconomicActivityNomenclatureCode;
        }
        set
        {
            this.outerEconomicActivityNomenclatureCode = value;
        }
    }
    public string UzFiscalCode
    {
        get
        {
            return this.uzFiscalCode;
        }
        set
        {
            this.uzFiscalCode = value;
        }
    }
    public ModifierSchema ModifierSchema
    {
        get
        {
            return this.modifierSchema;
        }
        set
        {
            this.modifierSchema = value;
        }
    }
}
}
