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
}
