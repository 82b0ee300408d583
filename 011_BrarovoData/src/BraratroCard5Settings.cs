/*
 * Root settings entity holding one main server address, two payment types and a per-department
 * settings map. The three scalar properties refuse null in their setters with
 * ArgumentNullException. The map is exposed only through a getter, so callers add, replace or
 * remove department entries on the same dictionary instance.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[RootEntity]
	[DataClass("BraratroCard5Settings")]
	public class BraratroCard5Settings : PersistedEntity
	{
		[NotNullField]
		ExternalApiPaymentType relatedType;
		[NotNullField]
		ExternalApiPaymentType relatedTypeForDiscount;
		[NotNullField]
		[HasDefaultValue]
		string mainServerAddress = "";
		/// <summary>
		/// Readonly and created with the object, so the map is never null and never swapped;
		/// lookups follow DepartmentEntity's equality.
		/// </summary>
		[NotNullField]
		[HasDefaultValue]
		private readonly Dictionary<DepartmentEntity, BraratroCard5DepartmentSettings> departmentSpecific = new Dictionary<DepartmentEntity, BraratroCard5DepartmentSettings>();

		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public BraratroCard5Settings()
		{
		}
		
		/// <summary>
		/// Assigns the fields directly, so the setters' null checks do not apply to these
		/// arguments.
		/// </summary>
		public BraratroCard5Settings(Guid id, string mainServerAddress, ExternalApiPaymentType relatedType, ExternalApiPaymentType relatedTypeForDiscount) : base(id)
		{
			this.mainServerAddress = mainServerAddress;
			this.relatedType = relatedType;
			this.relatedTypeForDiscount = relatedTypeForDiscount;
		}
		
		public string MainServerAddress
		{
			get
			{
				return this.mainServerAddress;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				this.mainServerAddress = value;
			}
		}
		
		/// <summary>
		/// No setter: the returned dictionary is the live one, and changes made through it become
		/// the entity's state.
		/// </summary>
		public Dictionary<DepartmentEntity, BraratroCard5DepartmentSettings> DepartmentSpecific
		{
			get
			{
				return this.departmentSpecific;
			}
		}
		
		public ExternalApiPaymentType RelatedType
		{
			get
			{
				return this.relatedType;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				this.relatedType = value;
			}
		}
		
		public ExternalApiPaymentType RelatedTypeForDiscount
		{
			get
			{
				return this.relatedTypeForDiscount;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				this.relatedTypeForDiscount = value;
			}
		}
	}
}
