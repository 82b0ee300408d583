using System;
using System.Collections.Generic;
using Brarovo.Common.Localization;
using Brarovo.Data;
using Brarovo.Editors.Annotations;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;
// ReSharper disable NotResolvedInText

namespace Brarovo.Data
{
	/// <summary>
	/// Root persisted entity that holds all auto-addition rules as one list.
	/// </summary>
	[RootEntity]
	[DataClass("AutoAdditionSettings")]
	public class AutoAdditionSettings : PersistedEntity
	{
		/// <summary>
		/// The list is created at construction and is read-only as a reference, so it is never
		/// null; callers change its contents, never replace it.
		/// </summary>
		[NotNullField]
		[HasDefaultValue]
		private readonly List<AutoAdditionSettingsItem> items = new List<AutoAdditionSettingsItem>();

		protected AutoAdditionSettings()
		{
		}

		public AutoAdditionSettings(Guid id) : base(id)
		{
		}

		public List<AutoAdditionSettingsItem> Items
		{
			get { return items; }
		}
	}

	/// <summary>
	/// One rule adding Product in Quantity, triggered by InitiatorProducts; a deleted rule keeps
	/// its data and only sets the flag.
	/// </summary>
	[DataClass("AutoAdditionSettingsItem")]
	public class AutoAdditionSettingsItem
	{
		/// <summary>
		/// NotNull is enforced only by the setters; the parameterless constructor leaves Product
		/// and AutoAdditionType null until filled.
		/// </summary>
		[NotNullField]
		private Product product;
		[NotNullField]
		private AutoAdditionType autoAdditionType;
		/// <summary>
		/// Defaults to 0; nothing here rejects a negative or zero quantity.
		/// </summary>
		[HasDefaultValue]
		private decimal quantity;
		/// <summary>
		/// Always a live, initially empty set; the constructors never fill it, so add initiators
		/// after construction.
		/// </summary>
		[NotNullField]
		[HasDefaultValue]
		private readonly HashSet<Product> initiatorProducts = new HashSet<Product>();
		private bool deleted;

		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public AutoAdditionSettingsItem()
		{
		}

		/// <summary>
		/// Product and type are taken as given, with no null check, unlike the property setters.
		/// </summary>
		public AutoAdditionSettingsItem(
			Product product,
			AutoAdditionType autoAdditionType,
			decimal quantity,
			bool deleted)
		{
			this.product = product;
			this.autoAdditionType = autoAdditionType;
			this.quantity = quantity;
			this.deleted = deleted;
		}

		public Product Product
		{
			get
			{
				return product;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				product = value;
			}
		}

		public AutoAdditionType AutoAdditionType
		{
			get
			{
				return autoAdditionType;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				autoAdditionType = value;
			}
		}

		public decimal Quantity
		{
			get
			{
				return quantity;
			}
			set
			{
				quantity = value;
			}
		}

		public HashSet<Product> InitiatorProducts
		{
			get
			{
				return initiatorProducts;
			}
		}

		public bool Deleted
		{
			get
			{
				return deleted;
			}
			set
			{
				deleted = value;
			}
		}
	}
	// Repeats of the classes built from 008's AutoAdditionType and OuterEconomicActivityNomenclatureCode
	// files (same members), so they stay out of the build.
#if REPEAT_OF_008_AUTO_ADDITION

	/// <summary>
	/// Closed set of instances in enum style; compare by reference, as Parse returns these same
	/// singletons.
	/// </summary>
	[DataClass("AutoAdditionType")]
	[EnumClass]
	public class AutoAdditionType : LocalizableName<AutoAdditionType>
	{
		public static readonly AutoAdditionType PER_PRODUCT = new AutoAdditionType("PER_PRODUCT");

		public static readonly AutoAdditionType PER_PERSON = new AutoAdditionType("PER_PERSON");

		public static readonly AutoAdditionType FOR_ORDER = new AutoAdditionType("FOR_ORDER");
		
		public static readonly AutoAdditionType BY_ZONE = new AutoAdditionType("BY_ZONE");


		private readonly string __value;
		private readonly string __nameResId;

		/// <summary>
		/// Private, so only the four statics exist; the resource key is the prefix plus the value,
		/// for example AUTOADDITIONTYPE_NAME_BY_ZONE.
		/// </summary>
		private AutoAdditionType(string __value)
		{
			this.__value = __value;
			__nameResId = "AUTOADDITIONTYPE_NAME_" + __value;
		}

		/// <summary>
		/// Exact, case-sensitive match; any other string, including null, throws ArgumentException.
		/// </summary>
		public static AutoAdditionType Parse(string value)
		{
			switch (value)
			{
				case "PER_PRODUCT":
					return PER_PRODUCT;
				case "PER_PERSON":
					return PER_PERSON;
				case "FOR_ORDER":
					return FOR_ORDER;
				case "BY_ZONE":
					return BY_ZONE;
				default:
					throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		/// <summary>
		/// Returns a new array on each call, so a caller changing it cannot alter the set.
		/// </summary>
		public static AutoAdditionType[] VALUES
		{
			get { return new AutoAdditionType[]{ PER_PRODUCT, PER_PERSON, FOR_ORDER, BY_ZONE }; }
		}

		public string _Value
		{
			get { return __value; }
		}
		
		public override string NameResId
		{
			get { return __nameResId; }
		}
	}

	/// <summary>
	/// Root entity for a product customs code, with localized name and marking flags.
	/// </summary>
	[RootEntity]
	[DataClass("OuterEconomicActivityNomenclatureCode")]
	public class OuterEconomicActivityNomenclatureCode : LocalizableNamePersistedEntity
	{
		/// <summary>
		/// Read-only from outside; only the full constructor sets it, otherwise it stays false.
		/// </summary>
		private bool isSystem;
		private string outerEanCode;
		private bool isMarked;
		private bool allowSkipMarkScan;
		[HasDefaultValue]
		private bool permissiveMode = false;
		[HasDefaultValue]
		private bool byInstanceAccounting = false;
		private Guid? franchiseUniqueId;
		[Obsolete("Deprecated in Java code")]
		private Guid? franchiseOriginalId;
		private Guid? franchiseMasterId;

		protected OuterEconomicActivityNomenclatureCode()
		{
		}

		public OuterEconomicActivityNomenclatureCode(Guid id, LocalizableValue name, bool isSystem, string outerEanCode, bool isMarked, bool allowSkipMarkScan) : base(id, name)
		{
			this.isSystem = isSystem;
			this.outerEanCode = outerEanCode;
			this.isMarked = isMarked;
			this.allowSkipMarkScan = allowSkipMarkScan;
		}

		public OuterEconomicActivityNomenclatureCode(Guid id, LocalizableValue name) : base(id, name)
		{
		}

		public bool IsSystem
		{
			get { return isSystem; }
		}

		public string OuterEanCode
		{
			get { return outerEanCode; }
			set { outerEanCode = value; }
		}

		public bool IsMarked
		{
			get { return isMarked; }
			set { isMarked = value; }
		}

		public bool AllowSkipMarkScan
		{
			get { return allowSkipMarkScan; }
			set { allowSkipMarkScan = value; }
		}

		public bool PermissiveMode
		{
			get { return permissiveMode; }
			set { permissiveMode = value; }
		}

		public bool ByInstanceAccounting
		{
			get { return byInstanceAccounting; }
			set { byInstanceAccounting = value; }
		}

		public Guid? FranchiseUniqueId
		{
			get { return franchiseUniqueId; }
			set { franchiseUniqueId = value; }
		}

		[Obsolete("Deprecated in Java code")]
		public Guid? FranchiseOriginalId
		{
			get { return franchiseOriginalId; }
			set { franchiseOriginalId = value; }
		}

		public Guid? FranchiseMasterId
		{
			get { return franchiseMasterId; }
			set { franchiseMasterId = value; }
		}
	}
#endif
}
