/*
 * Maps one row of the Products table for LINQ to DB and holds related data that setter methods
 * attach after loading: modifier bindings, containers and barcodes, food values, size factors,
 * tags and excluded sections. Collection fields stay null until their setter runs, and the public
 * readers return empty arrays in that case. The barcode list and the fallback measuring-unit
 * container are built lazily on first read and cached. SetContainersAndBarcodes and
 * AfterShallowCopy clear those caches so the next read rebuilds them. Food-value lookups try an
 * entry for the current department first, then an entry with no department list, then the
 * size-less default.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Barcodes;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using ColumnAttribute = global::LinqToDB.Mapping.ColumnAttribute;
using DataType = global::LinqToDB.DataType;
using TableAttribute = global::LinqToDB.Mapping.TableAttribute;

namespace Brarovo.CashServer.Data
{
	/// <summary>
	/// Product entity; instances are created through ServerEntityObjectFactory, and it converts to
	/// the data-layer product through IRmsAssignable.
	/// </summary>
	[ServerRootEntity]
	[GenerateAdoNetHelpers]
	[TableAttribute(Name = "Products")]
	[global::LinqToDB.Reflection.ObjectFactoryAttribute(typeof(ServerEntityObjectFactory<Product>))]
	public sealed class Product : ProductTreeEntity, IRmsAssignable<Brarovo.Data.Product>
	{
		/// <summary>
		/// Null until SetSimpleModifiers runs; SimpleModifiers substitutes an empty array so
		/// callers never see null.
		/// </summary>
		private IReadOnlyCollection<ISimpleChoiceBinding> simpleModifiers;
		private IReadOnlyCollection<IGroupChoiceBinding> groupModifiers;
		private IReadOnlyCollection<IModifierSchemaAddition> modifierSchemaAdditions;
		private IReadOnlyCollection<IRestaurantSection> excludedSections;
		/// <summary>
		/// Lazy cache of (barcode, container) pairs built by CacheBarcodes;
		/// SetContainersAndBarcodes and AfterShallowCopy reset it to null to force a rebuild.
		/// </summary>
		[Transient]
		private IReadOnlyList<Pair<string, IContainer>> barcodes;
		/// <summary>
		/// Fallback unit container with no barcodes, created on first read of
		/// MeasuringUnitContainer when no explicit one was set.
		/// </summary>
		[Transient]
		private IContainer defaultMeasuringUnitContainer;
		private IReadOnlyCollection<IContainer> containers;
		private IReadOnlyCollection<IProductSize> disabledSizes;
		private IReadOnlyCollection<IProductTag> productTags;

		#region Db properties

		/// <summary>
		/// These base members are redeclared with new only to attach column mappings; the value is
		/// still stored in the base class.
		/// </summary>
		[ColumnAttribute(IsPrimaryKey = true)]
		public new Guid Id
		{
			get { return base.Id; }
			set { base.Id = value; }
		}

		[ColumnAttribute(CanBeNull = false)]
		public new int Revision
		{
			get { return base.Revision; }
			set { base.Revision = value; }
		}

		[ColumnAttribute(CanBeNull = false)]
		public new bool Deleted
		{
			get { return base.Deleted; }
			set { base.Deleted = value; }
		}

		[ColumnAttribute(CanBeNull = true, DbType = "nvarchar(4000)")]
		public new string NameValue
		{
			get { return base.NameValue; }
			set { base.NameValue = value; }
		}

		[ColumnAttribute(CanBeNull = true, DbType = "nvarchar(4000)")]
		public new string NameResourceId
		{
			get { return base.NameResourceId; }
			set { base.NameResourceId = value; }
		}

		/// <summary>
		/// The column holds a uniqueidentifier named ParentId while the property is a group
		/// reference; MemberMapper links the two representations.
		/// </summary>
		[ColumnAttribute(CanBeNull = true, Name = "ParentId", DbType = "uniqueidentifier")]
		[MemberMapper(typeof(IProductGroup))]
		public new IProductGroup Parent
		{
			get { return base.Parent; }
			set { base.Parent = value; }
		}

		/// <summary>
		/// A nullable RgbColor stored in an integer column; null means no color is stored.
		/// </summary>
		[ColumnAttribute(CanBeNull = true, DbType = "integer")]
		[MemberMapper(typeof(RgbColor?))]
		public new RgbColor? Color
		{
			get { return base.Color; }
			set { base.Color = value; }
		}

		[ColumnAttribute(CanBeNull = true, DbType = "integer")]
		[MemberMapper(typeof(RgbColor?))]
		public new RgbColor? FontColor
		{
			get { return base.FontColor; }
			set { base.FontColor = value; }
		}

		[ColumnAttribute(CanBeNull = false)]
		public new int Position
		{
			get { return base.Position; }
			set { base.Position = value; }
		}

		[ColumnAttribute(CanBeNull = false, DbType = "nvarchar(4000)")]
		public new string Num
		{
			get { return base.Num; }
			set { base.Num = value; }
		}

		[ColumnAttribute(CanBeNull = true)]
		public new Guid? ImageId
		{
			get { return base.ImageId; }
			set { base.ImageId = value; }
		}

		[ColumnAttribute(CanBeNull = false)]
		public bool PrechequePrintable { get; set; }

		[ColumnAttribute(CanBeNull = false)]
		public bool ChequePrintable { get; set; }

		[ColumnAttribute(CanBeNull = true, DbType = "nvarchar(50)")]
		[MemberMapper(typeof(ProductType))]
		public ProductType Type { get; set; }

		[ColumnAttribute(CanBeNull = true, DbType = "uniqueidentifier")]
		[MemberMapper(typeof(IProductItemCategory))]
		public IProductItemCategory ItemCategory { get; set; }

		[ColumnAttribute(CanBeNull = true, DbType = "nvarchar(50)")]
		[MemberMapper(typeof(ProductTransferType))]
		public ProductTransferType TransferType { get; set; }

		[ColumnAttribute(CanBeNull = true, DbType = "uniqueidentifier")]
		[MemberMapper(typeof(ITaxCategory))]
		public ITaxCategory TaxCategory { get; set; }

		[ColumnAttribute(CanBeNull = true, DbType = "uniqueidentifier")]
		[MemberMapper(typeof(ICookingPlaceType))]
		public ICookingPlaceType CookingPlaceType { get; set; }

		[ColumnAttribute(CanBeNull = false)]
		public bool CookWithMainDish { get; set; }

		[ColumnAttribute(CanBeNull = true, DbType = "uniqueidentifier")]
		[MemberMapper(typeof(IProductCategory))]
		public IProductCategory Category { get; set; }

		[ColumnAttribute(CanBeNull = false)]
		public bool UseBalanceForSell { get; set; }

		[ColumnAttribute(CanBeNull = false)]
		public bool UseBalanceForInventory { get; set; }

		[ColumnAttribute(CanBeNull = true, DbType = "uniqueidentifier")]
		[MemberMapper(typeof(IMeasuringUnit))]
		public IMeasuringUnit MeasuringUnit { get; set; }

		/// <summary>
		/// The TimeSpan is stored as a 64-bit bigint column.
		/// </summary>
		[ColumnAttribute(CanBeNull = true, DataType = DataType.Int64, DbType = "bigint")]
		[MemberMapper(typeof(TimeSpan))]
		public TimeSpan ExpirationTime { get; set; }

		[ColumnAttribute(CanBeNull = false)]
		public bool PrintOnAdd { get; set; }

		[ColumnAttribute(CanBeNull = true, DbType = "nvarchar(4000)")]
		public string FullName { get; set; }

		[ColumnAttribute(CanBeNull = true, DbType = "nvarchar(4000)")]
		public string FullNameEnglish { get; set; }

		/// <summary>
		/// The second attribute applies only under the SqlCe mapping configuration and sets the
		/// NText data type there.
		/// </summary>
		[ColumnAttribute(CanBeNull = true, DbType = "ntext")]
		[ColumnAttribute(CanBeNull = true, DbType = "ntext", DataType = DataType.NText, Configuration = "SqlCe")]
		public string DescriptionEnglish { get; set; }

		[ColumnAttribute(CanBeNull = true, DbType = "nvarchar(4000)")]
		public string KitchenName { get; set; }

		[ColumnAttribute(CanBeNull = false)]
		public bool AmountIndependentOfParentAmount { get; set; }

		[ColumnAttribute(CanBeNull = true, DbType = "uniqueidentifier")]
		[MemberMapper(typeof(IAccountingCategory))]
		public IAccountingCategory AccountingCategory { get; set; }

		/// <summary>
		/// Precision depends on the provider configuration: numeric(29,4) for SqlCe and
		/// numeric(15,4) for SQLite.
		/// </summary>
		[ColumnAttribute(CanBeNull = false, DbType = "numeric(29,4)", Configuration = "SqlCe")]
		[ColumnAttribute(CanBeNull = false, DbType = "numeric(15,4)", Configuration = "SQLite")]
		public decimal SalePrice { get; set; }

		[ColumnAttribute(CanBeNull = false)]
		public bool CanSetOpenPrice { get; set; }

		[ColumnAttribute(CanBeNull = true)]
		public int? DefaultCourse { get; set; }

		/// <summary>
		/// Starts as an empty string to match the non-nullable column.
		/// </summary>
		[ColumnAttribute(CanBeNull = false, DbType = "nvarchar(4000)")]
		public string FastCode { get; set; } = string.Empty;

		[ColumnAttribute(CanBeNull = true, DbType = "ntext")]
		[ColumnAttribute(CanBeNull = true, DbType = "ntext", DataType = DataType.NText, Configuration = "SqlCe")]
		public string Description { get; set; } = string.Empty;

		[ColumnAttribute(CanBeNull = true, DbType = "uniqueidentifier")]
		[MemberMapper(typeof(IOuterEconomicActivityNomenclatureCode))]
		public IOuterEconomicActivityNomenclatureCode OuterEconomicActivityNomenclatureCode { get; set; }

		[ColumnAttribute(CanBeNull = true, DbType = "nvarchar(4000)")]
		public string UzFiscalCode { get; set; }

		[ColumnAttribute(CanBeNull = false)]
		public bool CanChangeCookedDishAmount { get; set; }

		[ColumnAttribute(CanBeNull = false)]
		public bool IsIncludedInMenuDefault { get; set; }

		/// <summary>
		/// Mapped to the IsFlyerProgram column; the read-only IsFlyerProgram property below exposes
		/// the value.
		/// </summary>
		[ColumnAttribute(CanBeNull = false, Name = "IsFlyerProgram")]
		public bool IsFlyerProgramCore { get; set; }

		[ColumnAttribute(CanBeNull = false)]
		public bool IsForPurchase { get; set; }

		[ColumnAttribute(CanBeNull = true, DbType = "uniqueidentifier")]
		[MemberMapper(typeof(IUser))]
		public IUser InvoiceSupplier { get; set; }

		[ColumnAttribute(CanBeNull = false, DbType = "numeric(29,4)", Configuration = "SqlCe")]
		[ColumnAttribute(CanBeNull = false, DbType = "numeric(15,4)", Configuration = "SQLite")]
		public decimal UnitWeight { get; set; }

		[ColumnAttribute(CanBeNull = false)]
		public bool IsCalculatedUnitWeight { get; set; }

		[ColumnAttribute(CanBeNull = true, DbType = "uniqueidentifier")]
		[MemberMapper(typeof(IProductScale))]
		public IProductScale Scale { get; set; }

		[ColumnAttribute(CanBeNull = true, DbType = "uniqueidentifier")]
		[MemberMapper(typeof(IModifierSchema))]
		public IModifierSchema ModifierSchema { get; set; }

		/// <summary>
		/// Has no column mapping and can only be set inside the assembly; IsTimePayProduct depends
		/// on whether it is null.
		/// </summary>
		public RateSchedule RateSchedule { get; internal set; }

		public IReadOnlyCollection<IModifierSchemaAddition> ModifierSchemaAdditions => modifierSchemaAdditions ?? Array.Empty<IModifierSchemaAddition>();
		public IReadOnlyCollection<ISimpleChoiceBinding> SimpleModifiers => simpleModifiers ?? Array.Empty<ISimpleChoiceBinding>();
		public IReadOnlyCollection<IGroupChoiceBinding> GroupModifiers => groupModifiers ?? Array.Empty<IGroupChoiceBinding>();

		/// <summary>
		/// The first read builds and stores the list, and later reads reuse it until the cache is
		/// cleared.
		/// </summary>
		public IReadOnlyList<Pair<string, IContainer>> Barcodes => barcodes ?? CacheBarcodes();

		/// <summary>
		/// Uses the container set by SetContainersAndBarcodes if there is one. Otherwise it uses
		/// the cached default, creating it once from the current MeasuringUnit with no barcodes. A
		/// later change to MeasuringUnit does not reach the cached default until a cache reset.
		/// </summary>
		public IContainer MeasuringUnitContainer => NullableMeasuringUnitContainer ?? defaultMeasuringUnitContainer ?? (defaultMeasuringUnitContainer = new MeasuringUnitContainer(MeasuringUnit, Array.Empty<string>(), false));

		internal IContainer NullableMeasuringUnitContainer { get; private set; }

		public IReadOnlyCollection<IContainer> Containers => containers ?? Array.Empty<IContainer>();

		public IReadOnlyCollection<IRestaurantSection> ExcludedSections => excludedSections ?? Array.Empty<IRestaurantSection>();

		public CookingTimeStandard CookingTime { get; private set; }

		public string DefaultBarcode { get; private set; }

		public IReadOnlyCollection<IProductSize> DisabledSizes => disabledSizes ?? Array.Empty<IProductSize>();

		public IReadOnlyDictionary<IProductSize, IReadOnlyList<ProductSizeFactor>> SizeFactors { get; private set; }

		public IReadOnlyCollection<IProductTag> ProductTags => productTags ?? Array.Empty<IProductTag>();

		#endregion

		/// <summary>
		/// Starts empty, so food-value lookups fall through to FoodValue.Empty until SetFoodValues
		/// runs.
		/// </summary>
		internal IReadOnlyCollection<FoodValue> FoodValues = Array.Empty<FoodValue>();

		/// <summary>
		/// Looks only at entries without a size. An entry listing the current department wins;
		/// otherwise an entry with no department list is used; otherwise FoodValue.Empty.
		/// SingleOrDefault throws if two entries match the same step.
		/// </summary>
		public FoodValue DefaultFoodValue
		{
			get
			{
				var currentDepartmentId = ServerEntity.Services.Config.CorporatedProps.DepartmentId;
				var foodValue = FoodValues.SingleOrDefault(item => item.Size == null && item.DepartmentIds != null && item.DepartmentIds.Contains(currentDepartmentId));
				if (foodValue != null)
				{
					return foodValue;
				}
				foodValue = FoodValues.SingleOrDefault(item => item.Size == null && item.DepartmentIds == null);
				if (foodValue != null)
				{
					return foodValue;
				}
				return FoodValue.Empty;
			}
		}


		public string CategoryName
		{
			get
			{
				if (Category != null)
					return Category.Name;

				return string.Empty;
			}
		}

		/// <summary>
		/// Both SERVICE and RATE product types count as services.
		/// </summary>
		public bool IsService => Type == ProductType.SERVICE || Type == ProductType.RATE;

		/// <summary>
		/// Можно ли использовать для услуги учета рабочего времени
		/// </summary>
		public bool IsTimePayProduct => RateSchedule != null;

		/// <summary>
		/// False when Num is null; otherwise the result comes from the EAN-13 product-article
		/// check.
		/// </summary>
		public bool IsValidForBarcode => ValidateBarcode(Num);

		public bool IsFlyerProgram => IsFlyerProgramCore;

		/// <summary>
		/// True when any simple binding, any group binding, or any restricted child binding inside
		/// a group has a MinimumAmount above zero.
		/// </summary>
		public bool ContainsRequiredModifier =>
			SimpleModifiers.Any(sm => sm.MinimumAmount > 0) ||
			GroupModifiers.Any(gm => gm.MinimumAmount > 0) ||
			GroupModifiers.SelectMany(gm => gm.ChildBindingsWithAmountRestrictions).Any(cb => cb.MinimumAmount > 0);

		/// <summary>
		/// Same lookup as GetFoodValue, but returns null instead of an empty value.
		/// </summary>
		public FoodValue TryGetFoodValue(IProductSize size, bool coerceProductSize = false)
		{
			var foodValue = GetFoodValue(size, coerceProductSize);
			return !foodValue.IsEmpty ? foodValue : null;
		}

		/// <summary>
		/// Optionally coerces the size first, and a null size goes straight to DefaultFoodValue.
		/// For size S, an entry for S listing the current department wins, then an entry for S with
		/// no department list; if neither exists, the size-less default is returned.
		/// </summary>
		public FoodValue GetFoodValue(IProductSize size, bool coerceProductSize = false)
		{
			size = coerceProductSize ? this.CoerceProductSize(size) : size;
			if (size == null) return DefaultFoodValue;

			var foodValue = FoodValues.SingleOrDefault(item => item.Size == size && item.DepartmentIds != null && item.DepartmentIds.Contains(ServerEntity.Services.Config.CorporatedProps.DepartmentId));
			if (foodValue != null)
			{
				return foodValue;
			}
			foodValue = FoodValues.SingleOrDefault(item => item.Size == size && item.DepartmentIds == null);
			if (foodValue != null)
			{
				return foodValue;
			}
			return DefaultFoodValue;
		}


		/// <summary>
		/// Lists explicit containers first, then the measuring-unit container, with one pair per
		/// barcode. For example, containers with barcodes {a} and {b, c} plus a unit container with
		/// {d} give a, b, c, d. An empty result is stored as an empty array, so the cache is still
		/// non-null and is not rebuilt on every read.
		/// </summary>
		private IReadOnlyList<Pair<string, IContainer>> CacheBarcodes()
		{
			IReadOnlyList<Pair<string, IContainer>> list = Containers
				.ContinueWith(MeasuringUnitContainer)
				.SelectMany(container => container.Barcodes.Select(barcode => new Pair<string, IContainer>(barcode, container))).ToList();
			return barcodes = list.Count > 0 ? list : Array.Empty<Pair<string, IContainer>>();
		}

		/// <summary>
		/// Rejects null; the same rule holds for the group-modifier and schema-addition setters
		/// below.
		/// </summary>
		internal void SetSimpleModifiers(ReadOnlyCollection<ISimpleChoiceBinding> modifiers)
		{
			if (modifiers == null) throw new ArgumentNullException("modifiers");
			this.simpleModifiers = modifiers;
		}

		internal void SetGroupModifiers(ReadOnlyCollection<IGroupChoiceBinding> modifiers)
		{
			if (modifiers == null) throw new ArgumentNullException("modifiers");
			this.groupModifiers = modifiers;
		}

		internal void SetModifierSchemaAdditions(ReadOnlyCollection<IModifierSchemaAddition> modifierAdditions)
		{
			if (modifierAdditions == null) throw new ArgumentNullException("modifierAdditions");
			this.modifierSchemaAdditions = modifierAdditions;
		}

		/// <summary>
		/// A null list is stored as it is, and ExcludedSections then reads as empty.
		/// </summary>
		internal void SetExcludedSections(List<IRestaurantSection> sections)
		{
			this.excludedSections = sections;
		}

		/// <summary>
		/// Null is rejected because the lookups enumerate FoodValues without a null check.
		/// </summary>
		internal void SetFoodValues(IReadOnlyCollection<FoodValue> foodValues)
		{
			if (foodValues == null)
			{
				throw new ArgumentNullException(nameof(foodValues));
			}
			FoodValues = foodValues;
		}

		/// <summary>
		/// Clears both caches before replacing the data so Barcodes and MeasuringUnitContainer
		/// rebuild from the new values. A null barcode list leaves no explicit unit container. The
		/// third constructor argument is true only when explicitContainers is null.
		/// </summary>
		internal void SetContainersAndBarcodes(List<string> measuringUnitContainerBarcodes, List<IContainer> explicitContainers)
		{
			defaultMeasuringUnitContainer = null;
			barcodes = null;

			NullableMeasuringUnitContainer = measuringUnitContainerBarcodes == null ? null :
				new MeasuringUnitContainer(MeasuringUnit, measuringUnitContainerBarcodes, explicitContainers == null);

			// A null here makes Containers read as empty.
			containers = explicitContainers;
		}

		internal void SetCookingTime(CookingTimeStandard cookingTimeStandard)
		{
			CookingTime = cookingTimeStandard;
		}

		internal void SetDisabledSize(IReadOnlyCollection<IProductSize> value)
		{
			disabledSizes = value;
		}

		internal void SetSizeFactors(IReadOnlyDictionary<IProductSize, IReadOnlyList<ProductSizeFactor>> value)
		{
			SizeFactors = value;
		}

		internal void SetProductTags(IReadOnlyCollection<IProductTag> value)
		{
			productTags = value;
		}

		/// <summary>
		/// Drops the lazily built caches so the copy builds its own on the next read.
		/// </summary>
		protected internal override void AfterShallowCopy()
		{
			barcodes = null;
			defaultMeasuringUnitContainer = null;
		}

		/// <summary>
		/// Copies the common fields through CreatePersistedEntityWithCommonFields and then adds the
		/// flyer flag, which that helper does not set here.
		/// </summary>
		public Brarovo.Data.Product ConvertTo()
        {
            var product = this.CreatePersistedEntityWithCommonFields();
            product.IsFlyerProgram = IsFlyerProgram;
            return product;
        }

		/// <summary>
		/// Keeps only nutrition entries where at least one of fat, fiber, carbohydrate or energy is
		/// non-zero; null amounts count as zero. A null size stays null and makes the entry
		/// size-less. A null department list stays null and makes the entry apply to all
		/// departments, matching the second step of the lookups.
		/// </summary>
		private static IReadOnlyCollection<FoodValue> GetFoodValuesFrom(Brarovo.Data.Product product, IDeserializationContext cache)
		{
			if (product == null)
			{
				throw new ArgumentNullException(nameof(product));
			}
			if (cache == null)
			{
				throw new ArgumentNullException(nameof(cache));
			}
			return product.NutritionValues
				.Where(item => item.FatAmount.GetValueOrDefault() != 0 || item.FiberAmount.GetValueOrDefault() != 0 || item.CarbohydrateAmount.GetValueOrDefault() != 0 || item.EnergyAmount.GetValueOrDefault() != 0)
				.Select(item =>
				{
					var productSize = cache.GetServerEntityForIfNotNull<Data.ProductSize, Brarovo.Data.ProductSize>(item.ProductSize);
					var fatAmount = item.FatAmount ?? 0m;
					var fiberAmount = item.FiberAmount ?? 0m;
					var carbohydrateAmount = item.CarbohydrateAmount ?? 0m;
					var energyAmount = item.EnergyAmount ?? 0m;
					var departmentIds = item.Departments?
						.Select(d => d.Id)
						.ToHashSetImplicit(GuidComparer.Default);
					return new FoodValue(productSize, fatAmount, fiberAmount, carbohydrateAmount, energyAmount, departmentIds);
				}).ToList();
		}

		/// <summary>
		/// Null-guarded because the EAN-13 check is called only on non-null strings.
		/// </summary>
		private static bool ValidateBarcode(string num)
		{
			return num != null && BarcodeEan13.IsValidProductArticle(num);
		}

		/// <summary>
		/// Returns null when there is no scale, no factor map, or only empty factor lists.
		/// Otherwise it builds a dictionary keyed by resolved server sizes, compared by entity
		/// equality, and skips sizes with empty lists. Null-cache checking happens before the scale
		/// check, so a null cache throws even when scale is null.
		/// </summary>
		private static IReadOnlyDictionary<IProductSize, IReadOnlyList<ProductSizeFactor>> ConvertSizeFactors(Brarovo.Data.ProductSizeFactors source, IProductScale scale, IDeserializationContext cache)
		{
			if (cache == null)
			{
				throw new ArgumentNullException(nameof(cache));
			}
			if (scale == null) return null;
			if (source == null || source.Factors.Count == 0 || source.Factors.Values.All(x => x.Count == 0))
				return null;
			return source.Factors
				.Where(x => x.Value.Count > 0)
				.ToDictionary(
					x => cache.GetServerEntityFor<ProductSize, Brarovo.Data.ProductSize>(x.Key),
					x => ConvertPairs(x.Value),
					EntityEqualityComparer<IProductSize>.Default);
		}

		/// <summary>
		/// Each pair becomes one ProductSizeFactor, and the list is ordered by Amount from largest
		/// to smallest.
		/// </summary>
		internal static IReadOnlyList<ProductSizeFactor> ConvertPairs(Dictionary<decimal, decimal> pairs)
		{
			return pairs.Select(pair => new ProductSizeFactor(pair.Key, pair.Value))
				.OrderByDescending(paf => paf.Amount)
				.ToList();
		}

		/// <summary>
		/// Returns the first non-empty key, in dictionary enumeration order, whose container list
		/// has exactly one element; returns null when the dictionary is null or nothing matches.
		/// </summary>
		private static string GetDefaultBarcode(Dictionary<string, BarcodeContainer> barcodes)
		{
			if (barcodes == null)
			{
				return null;
			}

			foreach (var barcode in barcodes)
			{
				if (!string.IsNullOrEmpty(barcode.Key) && barcode.Value?.Container != null && barcode.Value.Container.Count == 1)
				{
					return barcode.Key;
				}
			}

			return null;
		}
	}
}
