/*
 * Describes a service-fee discount type that converts to and from the domain
 * ServiceFeeDiscountType. ConvertFrom reads the shared fields through the base class and keeps the
 * source short name, which both ConvertTo and RmsDiscountType pass back. Creating a discount item
 * from this type throws.
 */
using System;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.Data;
using DomainEntities = Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

using IServiceFeeDiscountType = Brarovo.CashServer.Services.Data.IServiceFeeDiscountType;

namespace Brarovo.CashServer.Data
{
	public sealed class ServiceFeeDiscountType : BaseDiscountType, IServiceFeeDiscountType, IRmsCompatible<DomainEntities.ServiceFeeDiscountType>, IRmsAssignable<DomainEntities.ServiceFeeDiscountType>
	{
		/// <summary>
		/// Stays null until ConvertFrom runs, so a converted-back object built before then carries
		/// a null short name.
		/// </summary>
		private LocalizableValue shortNameValue;

		public ServiceFeeDiscountType() { }

		#region Implementation of IRmsCompatible<ServiceFeeDiscountType>

		DomainEntities.ServiceFeeDiscountType IRmsCompatible<DomainEntities.ServiceFeeDiscountType>.ConvertTo()
		{
			// Builds the same object as RmsDiscountType; change both together.
			return new DomainEntities.ServiceFeeDiscountType(Id, new LocalizableValue(Name), shortNameValue);
		}

		#endregion

		#region Implementation of IRmsAssignable<Data.ServiceFeeDiscountType>

		public void ConvertFrom(DomainEntities.ServiceFeeDiscountType source, IDeserializationContext cache)
		{
			// Must run first so that the Id and Name used by the conversions back are filled in.
			ReadDiscountTypeFields(source, cache);
			shortNameValue = source.ShortName;
		}

		public override IDiscountItem CreateDiscountItem(DiscountSource source, IAuthData authData)
		{
			// Service fees are not created as separate discount items by this type.
			throw new NotSupportedException();
		}

		#endregion

		public override DomainEntities.DiscountType RmsDiscountType
		{
			get { return new DomainEntities.ServiceFeeDiscountType(Id, new LocalizableValue(Name), shortNameValue); }
		}

		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Uses the card discount driver.
		/// </summary>
		public override IDiscountDriver Driver => DiscountSystem.DiscountCardDriver.Instance;
	}
}
