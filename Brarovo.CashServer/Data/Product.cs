/*
 * Maps one product row to the Products table through linq2db, giving SQLite and SqlCe their own
 * column types and formats. Besides the mapped columns, it holds related collections such as
 * modifiers, containers, excluded sections, food values, sizes and tags. These are injected
 * through the Set methods, and their properties read as empty arrays while unset. Barcodes are
 * built lazily from the explicit containers plus the measuring-unit container and are cached until
 * SetContainersAndBarcodes or AfterShallowCopy clears the cache. Food values are looked up by size
 * and by the configured department, falling back to department-independent entries and then to a
 * default. Static helpers turn nutrition values, size factors and barcodes of a
 * Brarovo.Data.Product into server-side form, and ConvertTo builds a Brarovo.Data.Product back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using LinqToDB;
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Barcodes;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using ProductSize = Brarovo.CashServer.Data.ProductSize;
using RateSchedule = Brarovo.CashServer.Services.Data.RateSchedule;

namespace Brarovo.CashServer.Data {
	[ServerRootEntity]
	[Table(Name = "Products")]
	[GenerateAdoNetHelpers]
    [global::LinqToDB.Reflection.ObjectFactory(typeof(ServerEntityObjectFactory<Product>))]
	public sealed partial class Product : ProductTreeEntity, IRmsAssignable<Brarovo.Data.Product>, IRmsCompatible<Brarovo.Data.Product>, IProduct {
		/// <summary>
		/// Backing fields stay null until the matching Set method runs; the public getters
		/// substitute an empty array, so readers never see null.
		/// </summary>
		private IReadOnlyCollection<ISimpleChoiceBinding> simpleModifiers;
		private IReadOnlyCollection<IGroupChoiceBinding> groupModifiers;
		private IReadOnlyCollection<IModifierSchemaAddition> modifierSchemaAdditions;
		private IReadOnlyCollection<IRestaurantSection> excludedSections;

		/// <summary>
		/// Cached barcode list; null means it must be rebuilt, and the Barcodes getter then calls
		/// CacheBarcodes.
		/// </summary>
		[Transient]
		private IReadOnlyList<Pair<string, IContainer>> barcodes;

		/// <summary>
		/// Fallback unit container, created on first read only when no explicit one was set; it is
		/// built with an empty barcode dictionary.
		/// </summary>
		[Transient]
		private IContainer defaultMeasuringUnitContainer;

		private IReadOnlyCollection<IContainer> containers;
		private IReadOnlyCollection<IProductSize> disabledSizes;

		/// <summary>
		/// Replaced as a whole by SetFoodValues and never set to null there; DefaultFoodValue and
		/// GetFoodValue search this collection.
		/// </summary>
		public IReadOnlyCollection<FoodValue> FoodValues = Array.Empty<FoodValue>();

		private IReadOnlyCollection<IProductTag> productTags;

		/// <summary>
		/// Redeclared with new only to attach column mapping; on SQLite the GUID is stored as TEXT
		/// with COLLATE NOCASE, so lookups on the stored text ignore case.
		/// </summary>
		[Column(IsPrimaryKey = true),
		 Column(IsPrimaryKey = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = ProviderName.SQLite)]
		public new Guid Id {
			get { return base.Id; }
			set { base.Id = value; }
		}

		[Column(CanBeNull = false)]
		public new int Revision {
			get { return base.Revision; }
			set { base.Revision = value; }
		}

		[Column(CanBeNull = false)]
		public new bool Deleted {
			get { return base.Deleted; }
			set { base.Deleted = value; }
		}

		[Column(CanBeNull = true, DbType = "nvarchar(4000)")]
		public new string NameValue {
			get { return base.NameValue; }
			set { base.NameValue = value; }
		}

		[Column(CanBeNull = true, DbType = "nvarchar(4000)")]
		public new string NameResourceId {
			get { return base.NameResourceId; }
			set { base.NameResourceId = value; }
		}

		/// <summary>
		/// Stored under the column ParentId, with the same TEXT and NOCASE treatment on SQLite as
		/// the other reference columns.
		/// </summary>
		[Column(CanBeNull = true, Name = "ParentId", DbType = "uniqueidentifier"),
		 Column(CanBeNull = true, Name = "ParentId", DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = ProviderName.SQLite),
         MemberMapper(typeof(IProductGroup))]
		public new IProductGroup Parent {
			get { return base.Parent; }
			set { base.Parent = value; }
		}

		[Column(CanBeNull = true, DbType = "integer"),
         MemberMapper(typeof(RgbColor?))]
		public new RgbColor? Color {
			get { return base.Color; }
			set { base.Color = value; }
		}

		[Column(CanBeNull = true, DbType = "integer"),
         MemberMapper(typeof(RgbColor?))]
		public new RgbColor? FontColor {
			get { return base.FontColor; }
			set { base.FontColor = value; }
		}

		[Column(CanBeNull = false)]
		public new int Position {
			get { return base.Position; }
			set { base.Position = value; }
		}

		[Column(CanBeNull = false, DbType = "nvarchar(4000)")]
		public new string Num {
			get { return base.Num; }
			set { base.Num = value; }
		}

		[Column(CanBeNull = true),
		 Column(CanBeNull = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = ProviderName.SQLite)]
		public new Guid? ImageId {
			get { return base.ImageId; }
			set { base.ImageId = value; }
		}

		[Column(CanBeNull = false, DbType = "nvarchar(4000)")]
		public string FastCode { get; set; } = string.Empty;

		[Column(CanBeNull = false)]
		public bool PrechequePrintable { get; set; }

		[Column(CanBeNull = false)]
		public bool ChequePrintable { get; set; }

		[Column(CanBeNull = true, DbType = "nvarchar(50)"),
         MemberMapper(typeof(ProductType))]
		public ProductType Type { get; set; }

		[Column(CanBeNull = true, DbType = "ntext"),
		 Column(CanBeNull = true, DbType = "ntext", DataType = DataType.NText, Configuration = ProviderName.SqlCe)]
		public string Description { get; set; } = string.Empty;

		[Column(CanBeNull = true, DbType = "uniqueidentifier"),
		 Column(CanBeNull = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = ProviderName.SQLite),
         MemberMapper(typeof(IProductItemCategory))]
		public IProductItemCategory ItemCategory { get; set; }

		[Column(CanBeNull = true, DbType = "nvarchar(50)"),
         MemberMapper(typeof(ProductTransferType))]
		public ProductTransferType TransferType { get; set; }

		public IReadOnlyCollection<IModifierSchemaAddition> ModifierSchemaAdditions => modifierSchemaAdditions ?? Array.Empty<IModifierSchemaAddition>();

		[Column(CanBeNull = true, DbType = "uniqueidentifier"),
		 Column(CanBeNull = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = ProviderName.SQLite),
         MemberMapper(typeof(ITaxCategory))]
		public ITaxCategory TaxCategory { get; set; }

		[Column(CanBeNull = true, DbType = "uniqueidentifier"),
		 Column(CanBeNull = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = ProviderName.SQLite),
         MemberMapper(typeof(ICookingPlaceType))]
		public ICookingPlaceType CookingPlaceType { get; set; }

		[Column(CanBeNull = false)]
		public bool CookWithMainDish { get; set; }

		[Column(CanBeNull = true, DbType = "uniqueidentifier"),
		 Column(CanBeNull = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = ProviderName.SQLite),
         MemberMapper(typeof(IProductCategory))]
		public IProductCategory Category { get; set; }

		[Column(CanBeNull = false)]
		public bool UseBalanceForSell { get; set; }

		[Column(CanBeNull = false)]
		public bool UseBalanceForInventory { get; set; }

		[Column(CanBeNull = true, DbType = "uniqueidentifier"),
		 Column(CanBeNull = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = ProviderName.SQLite),
         MemberMapper(typeof(IMeasuringUnit))]
		public IMeasuringUnit MeasuringUnit { get; set; }

		/// <summary>
		/// Persisted as a bigint column through a TimeSpan member mapper.
		/// </summary>
		[Column(CanBeNull = true, DataType = DataType.Int64, DbType = "bigint"),
		 MemberMapper(typeof(TimeSpan))]
		public TimeSpan ExpirationTime { get; set; }

		[Column(CanBeNull = false)]
		public bool PrintOnAdd { get; set; }

		[Column(CanBeNull = true, DbType = "nvarchar(4000)")]
		public string FullName { get; set; }

		[Column(CanBeNull = true, DbType = "nvarchar(4000)")]
		public string FullNameEnglish { get; set; }

		[Column(CanBeNull = true, DbType = "ntext"),
		 Column(CanBeNull = true, DbType = "ntext", DataType = DataType.NText, Configuration = ProviderName.SqlCe)]
		public string DescriptionEnglish { get; set; }

		[Column(CanBeNull = true, DbType = "nvarchar(4000)")]
		public string KitchenName { get; set; }

		[Column(CanBeNull = false)]
		public bool AmountIndependentOfParentAmount { get; set; }

		[Column(CanBeNull = true, DbType = "uniqueidentifier"),
		 Column(CanBeNull = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = ProviderName.SQLite),
         MemberMapper(typeof(IAccountingCategory))]
		public IAccountingCategory AccountingCategory { get; set; }

		/// <summary>
		/// Precision depends on the provider: numeric(29,4) for SqlCe and numeric(15,4) for SQLite,
		/// so SQLite keeps at most 11 digits before the decimal point.
		/// </summary>
		[Column(CanBeNull = false, DbType = "numeric(29,4)", Configuration = "SqlCe"),
		 Column(CanBeNull = false, DbType = "numeric(15,4)", Configuration = "SQLite")]
		public decimal SalePrice { get; set; }

		[Column(CanBeNull = false)]
		public bool CanSetOpenPrice { get; set; }

		[Column(CanBeNull = true)]
		public int? DefaultCourse { get; set; }

		[Column(CanBeNull = true, DbType = "uniqueidentifier"),
		 Column(CanBeNull = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = ProviderName.SQLite),
         MemberMapper(typeof(IOuterEconomicActivityNomenclatureCode))]
		public IOuterEconomicActivityNomenclatureCode OuterEconomicActivityNomenclatureCode { get; set; }

		[Column(CanBeNull = true, DbType = "nvarchar(4000)")]
		public string UzFiscalCode { get; set; }

		[Column(CanBeNull = false)]
		public bool CanChangeCookedDishAmount { get; set; }

		[Column(CanBeNull = false)]
		public bool IsIncludedInMenuDefault { get; set; }

		/// <summary>
		/// Mapped to the column IsFlyerProgram; the read-only IsFlyerProgram property exposes the
		/// same value.
		/// </summary>
		[Column(CanBeNull = false, Name = "IsFlyerProgram")]
		public bool IsFlyerProgramCore { get; set; }

		[Column(CanBeNull = false)]
		public bool IsForPurchase { get; set; }

		[Column(CanBeNull = true, DbType = "uniqueidentifier"),
		 Column(CanBeNull = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = ProviderName.SQLite),
         MemberMapper(typeof(IUser))]
		public IUser InvoiceSupplier { get; set; }

		[Column(CanBeNull = false, DbType = "numeric(29,4)", Configuration = "SqlCe"),
		 Column(CanBeNull = false, DbType = "numeric(15,4)", Configuration = "SQLite")]
		public decimal UnitWeight { get; set; }

		[Column(CanBeNull = false)]
		public bool IsCalculatedUnitWeight { get; set; }

		[Column(CanBeNull = true, DbType = "uniqueidentifier"),
		 Column(CanBeNull = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = ProviderName.SQLite),
         MemberMapper(typeof(IProductScale))]
		public IProductScale Scale { get; set; }

		[Column(CanBeNull = true, DbType = "uniqueidentifier"),
		 Column(CanBeNull = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = ProviderName.SQLite),
         MemberMapper(typeof(IModifierSchema))]
		public IModifierSchema ModifierSchema { get; set; }

		/// <summary>
		/// Not a column; a non-null value is what makes IsTimePayProduct true.
		/// </summary>
		public RateSchedule RateSchedule { get; set; }

		public IReadOnlyCollection<ISimpleChoiceBinding> SimpleModifiers => simpleModifiers ?? Array.Empty<ISimpleChoiceBinding>();

		public IReadOnlyCollection<IGroupChoiceBinding> GroupModifiers => groupModifiers ?? Array.Empty<IGroupChoiceBinding>();

		/// <summary>
		/// Built on first read and reused afterwards; CacheBarcodes stores its result in the
		/// barcodes field.
		/// </summary>
		public IReadOnlyList<Pair<string, IContainer>> Barcodes => barcodes ?? CacheBarcodes();

		/// <summary>
		/// An explicit container set by SetContainersAndBarcodes wins; otherwise a default built
		/// from MeasuringUnit is created once and cached.
		/// </summary>
		public IContainer MeasuringUnitContainer =>
			NullableMeasuringUnitContainer ??
				defaultMeasuringUnitContainer ?? (defaultMeasuringUnitContainer = new MeasuringUnitContainer(MeasuringUnit, new Dictionary<string, Brarovo.Data.BarcodeKind>(), false));

		/// <summary>
		/// Non-null only after SetContainersAndBarcodes receives a non-null barcode dictionary.
		/// </summary>
		public IContainer NullableMeasuringUnitContainer { get; private set; }

		public IReadOnlyCollection<IContainer> Containers => containers ?? Array.Empty<IContainer>();

		public IReadOnlyCollection<IRestaurantSection> ExcludedSections => excludedSections ?? Array.Empty<IRestaurantSection>();

		public CookingTimeStandard CookingTime { get; private set; }

		public string DefaultBarcode { get; private set; }

		public IReadOnlyCollection<IProductSize> DisabledSizes => disabledSizes ?? Array.Empty<IProductSize>();

		/// <summary>
		/// Null until SetSizeFactors is called, and may also be set to null explicitly.
		/// </summary>
		public IReadOnlyDictionary<IProductSize, IReadOnlyList<ProductSizeFactor>> SizeFactors { get; private set; }

		public IReadOnlyCollection<IProductTag> ProductTags => productTags ?? Array.Empty<IProductTag>();

		/// <summary>
		/// Пищевая ценность продукта "в среднем".
		/// </summary>
		public FoodValue DefaultFoodValue {
			get {
				// Department id is read from the configuration on every access, so a configuration
				// change affects the next lookup.
				Guid departmentId = ServerEntity.Services.Config.CorporatedProps.DepartmentId;

				// SingleOrDefault throws if two sizeless entries both list this department. A null
				// DepartmentIds never matches here, because the null-conditional result is not
				// true.
				FoodValue result = FoodValues.SingleOrDefault(item => item.Size == null && item.DepartmentIds?.Contains(departmentId) == true);
				if (result != null)
					return result;

				// Falls back to the sizeless entry that applies to every department, which is one
				// with no department list.
				result = FoodValues.SingleOrDefault(item => item.Size == null && item.DepartmentIds == null);
				if (result != null)
					return result;

				// Returns FoodValue.Empty rather than null, so callers can always read the result.
				return FoodValue.Empty;
			}
		}

		/// <summary>
		/// Возвращает имя категории продукта.
		/// </summary>
		public string CategoryName =>
			Category != null
				? Category.Name
				: String.Empty;

		public bool IsService =>
			Type == ProductType.SERVICE || Type == ProductType.RATE;

		/// <summary>
		/// Является блюдо ставкой или услугой по времени.
		/// </summary>
		public bool IsTimePayProduct =>
			RateSchedule != null;

		/// <summary>
		/// Num counts as valid when it passes either the EAN-13 or the Code128 product-article
		/// check; a null Num is invalid.
		/// </summary>
		public bool IsValidForBarcode {
			get { return ValidateBarcode(Num); }
		}

		public bool IsFlyerProgram {
			get { return IsFlyerProgramCore; }
		}

		/// <summary>
		/// Возвращает <c>True</c>, если любой из модификаторов является обязательным.
		/// </summary>
		public bool ContainsRequiredModifier =>
			SimpleModifiers.Any(sm => sm.MinimumAmount > 0) ||
			GroupModifiers.Any(gm => gm.MinimumAmount > 0) ||
			GroupModifiers.SelectMany(gm => gm.ChildBindingsWithAmountRestrictions).Any(cb => cb.MinimumAmount > 0);

		/// <summary>
		/// Пищевая ценность для указанного размера блюда.
		/// </summary>
		public FoodValue TryGetFoodValue(IProductSize size, bool coerceProductSize = false) {
			// Turns the empty fallback into null. A null result therefore means that neither the
			// requested size nor the sizeless default has a food value.
			FoodValue fv = GetFoodValue(size, coerceProductSize);
			return !fv.IsEmpty ? fv : null;
		}

		/// <summary>
		/// Возвращает размеры продукта.
		/// </summary>
		public IReadOnlyCollection<IProductSize> GetAvailableProductSizes() =>
			FoodValues.Where((foodValue) => foodValue.Size != null).Select((foodValue) => foodValue.Size).ToArray();

		/// <summary>
		/// Возвращает пищевую ценность по размеру блюда.
		/// Если размер не указан (null), возвращает пищевую ценность по умолчанию.
		/// Метод сперва пытается найти спец. для текущего отдела, если не получится - ищет размер независимый от отдела.
		/// </summary>
		public FoodValue GetFoodValue(IProductSize size, bool coerceProductSize = false) {
			// When asked, the size is first passed through CoerceProductSize before the lookup.
			size = coerceProductSize ? this.CoerceProductSize(size) : size;
	
			if (size == null)
				return DefaultFoodValue;

			// Size uses ==, which for an interface type compares references, so the argument must
			// be the same instance held in FoodValues. For example, with entries (S, {D1}), (S, no
			// departments) and (no size, no departments) in department D2, size S misses here and
			// matches the next query.
			FoodValue result = FoodValues.SingleOrDefault((item) => item.Size == size && item.DepartmentIds != null && item.DepartmentIds.Contains(ServerEntity.Services.Config.CorporatedProps.DepartmentId));
			if (result != null)
				return result;

			// Department-independent entry for the requested size; as with the previous query,
			// more than one match throws.
			result = FoodValues.SingleOrDefault((item) => item.Size == size && item.DepartmentIds == null);
			if (result != null)
				return result;

			// With no entry for this size, the result falls back to the sizeless default and not
			// straight to Empty. In the example, size M would return the (no size, no departments)
			// entry.
			return DefaultFoodValue;
		}

		private IReadOnlyList<Pair<string, IContainer>> CacheBarcodes() {
			// Each barcode key becomes its own pair with the container that owns it, and the
			// measuring-unit container is included with the explicit containers. For example,
			// container A holding "1" and "2" and a unit container holding "3" give three pairs.
			IReadOnlyList<Pair<string, IContainer>> barcodesBuilder = Containers
				.ContinueWith(MeasuringUnitContainer)
				.SelectMany(container => container.Barcodes.Select(barcode => new Pair<string, IContainer>(barcode.Key, container)))
				.ToList();
			// An empty result is stored as a shared empty array; either way the field becomes
			// non-null, so later reads skip the rebuild.
			return barcodes = barcodesBuilder.Count > 0 ? barcodesBuilder : Array.Empty<Pair<string, IContainer>>();
		}

		/// <summary>
		/// The modifier setters reject null. The section, size, tag and size-factor setters below
		/// accept null, which their getters treat as empty.
		/// </summary>
		public void SetSimpleModifiers(ReadOnlyCollection<ISimpleChoiceBinding> modifiers) {
			if (modifiers == null)
				throw new ArgumentNullException(nameof(modifiers));

			simpleModifiers = modifiers;
		}

		public void SetGroupModifiers(ReadOnlyCollection<IGroupChoiceBinding> modifiers) {
			if (modifiers == null)
				throw new ArgumentNullException(nameof(modifiers));

			groupModifiers = modifiers;
		}

		public void SetModifierSchemaAdditions(ReadOnlyCollection<IModifierSchemaAddition> modifierAdditions) {
			if (modifierAdditions == null)
				throw new ArgumentNullException(nameof(modifierAdditions));

			modifierSchemaAdditions = modifierAdditions;
		}

		/// <summary>
		/// The list is stored as given, so later changes the caller makes to it show through
		/// ExcludedSections.
		/// </summary>
		public void SetExcludedSections(List<IRestaurantSection> sections) {
			excludedSections = sections;
		}

		public void SetFoodValues(IReadOnlyCollection<FoodValue> foodValues) {
			if (foodValues == null)
				throw new ArgumentNullException(nameof(foodValues));

			FoodValues = foodValues;
		}

		/// <summary>
		/// Clears both barcode caches first, so the next read of Barcodes or MeasuringUnitContainer
		/// rebuilds from the new data. MeasuringUnit is read now, so it must already hold its final
		/// value.
		/// </summary>
		public void SetContainersAndBarcodes(IReadOnlyDictionary<string, Brarovo.Data.BarcodeKind> measuringUnitContainerBarcodes, List<IContainer> explicitContainers) {
			defaultMeasuringUnitContainer = null;
			barcodes = null;
			// A null dictionary leaves no explicit unit container, and MeasuringUnitContainer then
			// falls back to the lazily built default. The constructor is also told whether
			// explicit containers are absent.
			NullableMeasuringUnitContainer = measuringUnitContainerBarcodes == null
				? null
				: new MeasuringUnitContainer(MeasuringUnit, measuringUnitContainerBarcodes, explicitContainers == null);
			containers = explicitContainers;
		}

		public void SetCookingTime(CookingTimeStandard cookingTimeStandard) {
			CookingTime = cookingTimeStandard;
		}

		public void SetDisabledSize(IReadOnlyCollection<IProductSize> value) {
			disabledSizes = value;
		}

		public void SetSizeFactors(IReadOnlyDictionary<IProductSize, IReadOnlyList<ProductSizeFactor>> value) {
			SizeFactors = value;
		}

		public void SetProductTags(IReadOnlyCollection<IProductTag> value) {
			productTags = value;
		}

		/// <summary>
		/// A shallow copy would otherwise share the cached barcodes and default container; clearing
		/// them makes the copy rebuild both from its own state.
		/// </summary>
		public override void AfterShallowCopy() {
			barcodes = null;
			defaultMeasuringUnitContainer = null;
		}
		public Brarovo.Data.Product ConvertTo() {
			// Common fields are copied by the helper; IsFlyerProgram is then set separately.
			Brarovo.Data.Product rmsProduct = this.CreatePersistedEntityWithCommonFields<Brarovo.Data.Product>();
			rmsProduct.IsFlyerProgram = IsFlyerProgram;
			return rmsProduct;
		}

		/// <summary>
		/// Десериализовывает значения пищевой ценности для указанного блюда
		/// </summary>
		private static IReadOnlyCollection<FoodValue> GetFoodValuesFrom(Brarovo.Data.Product product, IDeserializationContext cache) {
			if (product == null) {
				throw new ArgumentNullException(nameof(product));
			}
			if (cache == null) {
				throw new ArgumentNullException(nameof(cache));
			}
			// Keeps only entries with non-zero energy or at least one non-zero component. An entry
			// with null energy and components all equal to 0 is dropped.
			return product.NutritionValues
                .Where(item => item.EnergyAmount.GetValueOrDefault() != 0 || item.NutritionComponents?.Any(x => x.Value != 0) == true)
                .Select(item => {
					// A null product size stays null, which produces a sizeless entry of the kind
					// DefaultFoodValue looks for.
					ProductSize size = cache.GetServerEntityForIfNotNull<ProductSize, Brarovo.Data.ProductSize>(item.ProductSize);
					decimal energy = item.EnergyAmount ?? 0;
					// Null Departments gives null DepartmentIds, which GetFoodValue treats as
					// applying to every department.
					HashSet<Guid> departmentIds = item.Departments?.Select(d => d.Id).ToHashSetImplicit(GuidComparer.Default);
					// Components are collected into a set; zero-valued components of a kept entry
					// are still included.
					IReadOnlyCollection<FoodValueComponent> components = (item.NutritionComponents ?? Enumerable.Empty<KeyValuePair<Brarovo.Data.NutritionComponent, decimal>>())
                        .Select(x => CreateFoodValueComponent(x, item, cache))
                        .ToHashSetImplicit();
					return new FoodValue(size, energy, departmentIds, components);
				})
                .ToList();
		}

		private static FoodValueComponent CreateFoodValueComponent(KeyValuePair<Brarovo.Data.NutritionComponent, decimal> nutritionComponent, Brarovo.Data.NutritionValue item, IDeserializationContext cache) {
			// Each component repeats the size and departments of its parent nutrition value. The
			// component is resolved from the context by id, and its name comes from that resolved
			// entity.
			var component = cache.GetExistingServerEntity<NutritionComponent>(nutritionComponent.Key.Id);
			ProductSize size = cache.GetServerEntityForIfNotNull<ProductSize, Brarovo.Data.ProductSize>(item.ProductSize);
			HashSet<Guid> departmentIds = item.Departments?.Select(d => d.Id).ToHashSetImplicit(GuidComparer.Default);

			return new FoodValueComponent(size, departmentIds, component.Id, nutritionComponent.Value, component.Name, nutritionComponent.Key.Priority);
		}

		private static bool ValidateBarcode(string num) =>
			num != null && (BarcodeEan13.IsValidProductArticle(num) || BarcodeCode128.IsValidProductArticle(num));

		private static IReadOnlyDictionary<IProductSize, IReadOnlyList<ProductSizeFactor>> ConvertSizeFactors(Brarovo.Data.ProductSizeFactors source, IProductScale scale, IDeserializationContext cache) {
			if (cache == null) {
				throw new ArgumentNullException(nameof(cache));
			}
			// Without a scale there are no size factors, whatever the source holds.
			if (scale == null) {
				return null;
			}
			// Also returns null when there are no factors or every factor list is empty, so
			// callers see null rather than an empty dictionary.
			if (source == null || source.Factors.Count == 0 || source.Factors.Values.All((x) => x.Count == 0)) {
				return null;
			}

			// Sizes with empty lists are skipped. Keys are compared with the entity comparer, and
			// two source keys that resolve to equal sizes make ToDictionary throw.
			return source.Factors
				.Where(x => x.Value.Count > 0)
				.ToDictionary(
					x => cache.GetServerEntityFor<ProductSize, Brarovo.Data.ProductSize>(x.Key),
					x => CreateSizeFactors(x.Value),
					EntityEqualityComparer<IProductSize>.Default);
		}

		/// <summary>
		/// Factors are ordered by Amount, largest first; amounts 0.5, 2 and 1 come out as 2, 1 and
		/// 0.5.
		/// </summary>
		internal static IReadOnlyList<ProductSizeFactor> CreateSizeFactors(Dictionary<decimal, decimal> pairs) {
			return pairs
				.Select(pair => new ProductSizeFactor(pair.Key, pair.Value))
				.OrderByDescending(paf => paf.Amount)
				.ToList();
		}

		/// <summary>
		/// Returns the first non-empty key, in dictionary enumeration order, whose entry has
		/// exactly one container. It returns null if the map is null or no key qualifies.
		/// </summary>
		private static string GetDefaultBarcode(Dictionary<string, Brarovo.Data.BarcodeContainer> barcodes) {
			if (barcodes == null) {
				return null;
			}

			foreach (var x in barcodes) {
				if (!string.IsNullOrEmpty(x.Key) && x.Value?.Container?.Count == 1) {
					return x.Key;
				}
			}

			return null;
		}
	}
}
