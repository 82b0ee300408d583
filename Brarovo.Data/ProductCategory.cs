using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

// ReSharper disable once CheckNamespace

namespace Brarovo.Data
{

	/// <summary>
	/// Категория товара
	/// </summary>
	[RootEntity]
	[DataClass("ProductCategory")]
	public class ProductCategory : LocalizableNamePersistedEntity
	{
		/// <summary>
		/// Идентификатор товара на главный ресторан (пустой для первоначального ресторана).
		/// </summary>
		private Guid? franchiseUniqueId;
		
		/// <summary>
		/// The field is kept so that the serialized form still carries it, even though it is marked
		/// obsolete.
		/// </summary>
		[Obsolete( "Deprecated in Java code")]
		private Guid? franchiseOriginalId;

		/// <summary>
		/// This is nullable, like the unique id, and is left unset by both constructors.
		/// </summary>
		private Guid? franchiseMasterId;

		/// <summary>
		/// Internal constructor, for serializer purpose only
		/// </summary>
		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public ProductCategory() : base() { }

		/// <summary>
		/// Constructor
		/// </summary>
		public ProductCategory(Guid id, LocalizableValue name)
			: base(id, name)
		{
		}
		/// <summary>
		/// Null is the value for the original restaurant, as the field comment states.
		/// </summary>
		public Guid? FranchiseUniqueId
		{
			get
			{
				return this.franchiseUniqueId;
			}
			set
			{
				this.franchiseUniqueId = value;
			}
		}

		[Obsolete("Deprecated in Java code")]
		public Guid? FranchiseOriginalId
		{
			get
			{
				return this.franchiseOriginalId;
			}
			set
			{
				this.franchiseOriginalId = value;
			}
		}

		public Guid? FranchiseMasterId
		{
			get
			{
				return this.franchiseMasterId;
			}
			set
			{
				this.franchiseMasterId = value;
			}
		}
	}
}
