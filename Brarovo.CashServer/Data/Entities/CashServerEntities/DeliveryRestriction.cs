/*
 * Converts the data-layer delivery restrictions into cash-server objects. DeliveryRestrictionItem
 * copies one rule (department, terminal, zone, week map, time window, priority, duration, minimum
 * sum) into fields that cannot change afterwards, except the delivery-service product id.
 * DeliveryRestrictions.ConvertFrom copies the defaults and flags, builds one item per source rule,
 * and turns the zones, their points, address bindings and house ranges into local objects through
 * static ConvertFrom overloads. Derived members such as DeliveryCostProductIds and DeliveryZones
 * are computed from these stored lists each time they are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using HouseRanges = Brarovo.CashServer.Data.Entities.CashServerEntities.HousesRange;
using CashServerData = Brarovo.CashServer.Services.Data;
using BrarovoData = Brarovo.Data;
using Brarovo.Common.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Attributes;
using Brarovo.Framework.Common.Extensions;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using CommonDeliveryServices = Brarovo.Common.Services.DeliveryServices;
using Brarovo.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
	/// <summary>
	/// One restriction rule copied out of the data-layer item. All of its fields are readonly
	/// except the delivery-service product id, which has a public setter.
	/// </summary>
	public sealed class DeliveryRestrictionItem : CommonDeliveryServices.Restrictions.IDeliveryRestrictionItem
	{
        private readonly Nullable<decimal> nullableMinSum;
        private readonly Nullable<Guid> nullableDeliveryTerminalId;    
	    private readonly Guid departmentId;
        private readonly string zone;
        private readonly int weekMap;
        private readonly BrarovoData.DayTime from;
        private readonly BrarovoData.DayTime to;
        private readonly int priority;
        private readonly long deliveryDurationInMinutes;
	    private Nullable<Guid> deliveryServiceProductId;

        public Nullable<Guid> DepartmentId
        {
            // Wraps a non-nullable field, so this never returns null. A missing source department
            // has already been turned into a Guid by GetValueOrFakeDefault in the constructor.
            get { return new Guid?(departmentId); }
        }

        public Nullable<Guid> DeliveryTerminalId => nullableDeliveryTerminalId;
	    public Nullable<decimal> MinSum => nullableMinSum;
	    public string Zone => zone;
	    public int WeekMap => weekMap;
	    public BrarovoData.DayTime From => from;
	    public BrarovoData.DayTime To => to;
	    public int Priority => priority;
	    public long DeliveryDurationInMinutes => deliveryDurationInMinutes;

	    public Nullable<Guid> DeliveryServiceProductId {
            get { return deliveryServiceProductId; }
            set { deliveryServiceProductId = value; }
        }

	    /// <summary>
	    /// Leaves every field at its default. The readonly fields can't be set afterwards, so
	    /// DeliveryServiceProductId is the only value that can change on such an instance.
	    /// </summary>
	    public DeliveryRestrictionItem()
	    {
	    }

        public DeliveryRestrictionItem(BrarovoData.DeliveryRestrictionItem source)
        {
            deliveryDurationInMinutes = source.DeliveryDurationInMinutes;
            from = source.From;
            to = source.To;
            departmentId = source.DepartmentId.GetValueOrFakeDefault();
            nullableDeliveryTerminalId = source.DeliveryTerminalId;
            nullableMinSum = source.MinSum;
            zone = source.Zone;
            weekMap = source.WeekMap;
            priority = source.Priority;
            // The null-conditional operator keeps a missing product as null instead of throwing;
            // only the product's id is kept.
            deliveryServiceProductId = source.DeliveryServiceProduct?.Id;
        }
	}

    [ServerRootEntity]
    public sealed class DeliveryRestrictions : ServerEntity, IRmsAssignable<BrarovoData.DeliveryRestrictions>, CashServerData.IDeliveryRestrictions, CommonDeliveryServices.Restrictions.IDeliveryRestrictions
    {
        #region RmsAssignable<DeliveryRestriction> Members

        public long DefaultDeliveryDurationInMinutes { get; private set; }
        /// <summary>
        /// Computed on each read from the stored minutes; for example, 45 gives 00:45:00.
        /// </summary>
        public TimeSpan DefaultDeliveryDuration
        {
            get { return TimeSpan.FromMinutes(DefaultDeliveryDurationInMinutes); } 
        }

		public bool UseSameDeliveryDuration { get; private set; }
	    public bool RejectOnGeocodingError { get; private set; }
	    public bool UseSameMinSum { get; private set; }
        public Nullable<decimal> DefaultMinSum { get; private set; }
        public BrarovoData.DayTime DefaultFrom { get; private set; }
        public bool UseSameWorkTimeInterval { get; private set; }
        public BrarovoData.DayTime DefaultTo { get; private set; }
        public bool UseSameRestrictionsOnAllWeek { get; private set; }
        public bool AddDeliveryServiceCost { get; private set; }
        public bool UseSameDeliveryServiceProduct { get; private set; }
        public Nullable<Guid> DefaultDeliveryServiceProductId { get; private set; }
        public bool UseExternalAssignationService { get; private set; }

        /// <summary>
        /// Three cases. If AddDeliveryServiceCost is false, the sequence is empty. If the product
        /// is not shared, it yields each restriction item's product id, skipping nulls and keeping
        /// duplicates in list order, so items with A, null and A give A, A. Otherwise it yields
        /// just the default product id, which must then have a value, because .Value throws
        /// InvalidOperationException on null. The middle case is evaluated lazily over the current
        /// list.
        /// </summary>
        public IEnumerable<Guid> DeliveryCostProductIds =>
            !AddDeliveryServiceCost
                ? Enumerable.Empty<Guid>()
                : !UseSameDeliveryServiceProduct
                    ? restrictions.Select(item => item.DeliveryServiceProductId).Where(i => i.HasValue).Select(i => i.Value)
                    : DefaultDeliveryServiceProductId.Value.AsSequence();

        public IAccount AccountDeliveryServiceProduct { get; private set; }
        public IEnumerable<Guid> OrderTypesToAddDeliveryServiceCost { get; private set; }

        /// <summary>
        /// Explicit implementation, visible only through the common interface. It returns the
        /// internal list itself rather than a copy.
        /// </summary>
        IEnumerable<CommonDeliveryServices.Restrictions.IDeliveryRestrictionItem>
            CommonDeliveryServices.Restrictions.IDeliveryRestrictions.Restrictions => restrictions;

        /// <summary>
        /// Both lists are replaced wholesale on every ConvertFrom; nothing from an earlier
        /// conversion is kept.
        /// </summary>
        private List<DeliveryRestrictionItem> restrictions;
        private List<DeliveryZone> deliveryZones;

        public bool TrustLastCheck { get; private set; }
	    public BrarovoData.DeliveryRestrictionsMode ZonesMode { get; private set; }
	    public BrarovoData.DeliveryGeocodeServiceType DeliveryGeocodeServiceType { get; private set; }
	    public bool RequireExactAddressForGeocoding { get; private set; }

	    /// <summary>
	    /// Deleted zones stay in the field but are filtered out here. Each read builds a new array
	    /// snapshot.
	    /// </summary>
	    public IEnumerable<CommonDeliveryServices.Restrictions.IDeliveryZone> DeliveryZones =>
		    deliveryZones.Where(dz => !dz.IsDeleted).ToArray();

	    public void ConvertFrom(BrarovoData.DeliveryRestrictions source, IDeserializationContext cache)
        {
			// Both arguments are checked before anything is read, so null input leaves the entity
			// unchanged.
			if (source == null)
				throw new ArgumentNullException("source");
			if (cache == null) 
				throw new ArgumentNullException("cache");

            ReadPersistedEntityFields(source);
            UseSameMinSum = source.UseSameMinSum;
            DefaultMinSum = source.DefaultMinSum;
            UseSameWorkTimeInterval = source.UseSameWorkTimeInterval;
            DefaultFrom = source.DefaultFrom;
            DefaultTo = source.DefaultTo;
            UseSameRestrictionsOnAllWeek = source.UseSameRestrictionsOnAllWeek;
			RejectOnGeocodingError = source.RejectOnGeocodingError;

            // Each source rule becomes its own DeliveryRestrictionItem through the copying
            // constructor. ToList runs all of the conversions now rather than lazily.
            restrictions = source.Restrictions.Select(r => new DeliveryRestrictionItem(r)).ToList();
			// The method group resolves by parameter type to the static DeliveryZone overload
			// below, which throws ArgumentNullException on a null zone.
			deliveryZones = source.DeliveryZones.Select(ConvertFrom).ToList();

            DefaultDeliveryDurationInMinutes = source.DefaultDeliveryDurationInMinutes;
            UseSameDeliveryDuration = source.UseSameDeliveryDuration;
            AddDeliveryServiceCost = source.AddDeliveryServiceCost;
            UseSameDeliveryServiceProduct = source.UseSameDeliveryServiceProduct;
            OrderTypesToAddDeliveryServiceCost = source.OrderTypesToAddDeliveryServiceCost;
            // The account is resolved through the deserialization context rather than converted
            // here.
            AccountDeliveryServiceProduct = cache.GetServerEntityForIfNotNull<Account, BrarovoData.Account>(source.AccountDeliveryServiceProduct);
            // Only the product's id is kept; a missing product leaves the default id null.
            DefaultDeliveryServiceProductId = source.DefaultDeliveryServiceProduct != null
                ? source.DefaultDeliveryServiceProduct.Id
                : null;
            UseExternalAssignationService = source.UseExternalAssignationService;
            TrustLastCheck = source.TrustLastCheck;
		    ZonesMode = source.ZonesMode;
		    DeliveryGeocodeServiceType = source.DeliveryGeocodeServiceType;
		    RequireExactAddressForGeocoding = source.RequireExactAddressForGeocoding;
        }

		/// <summary>
		/// Addresses and Coordinates are passed as Select sequences, so the per-item overloads run
		/// whenever DeliveryZone enumerates them.
		/// </summary>
		private static DeliveryZone ConvertFrom(BrarovoData.DeliveryZone source)
		{
			if (source == null) 
				throw new ArgumentNullException("source");

			return new DeliveryZone(
				source.Name, source.IsDeleted,
				source.Addresses.Select(ConvertFrom),
				source.Coordinates.Select(ConvertFrom));
		}

		private static DeliveryZonePoint ConvertFrom(BrarovoData.DeliveryZonePoint source)
		{
			if (source == null)
				throw new ArgumentNullException("source");

			return new DeliveryZonePoint(source.X, source.Y);
		}

		private static DeliveryZoneAddressBinding ConvertFrom(BrarovoData.DeliveryZoneAddressBinding source)
		{
			if (source == null)
				throw new ArgumentNullException("source");

			return new DeliveryZoneAddressBinding(source.StreetId, source.Index, ConvertFromOrDefault(source.Houses));
		}

		/// <summary>
		/// Returns null when the source has no usable specific numbers (the list is null, empty, or
		/// holds only null or empty strings) and its Type, StartingNumber, MaxNumber and
		/// IsUnlimitedRange all equal HouseRanges.Default. For example, no specific numbers with
		/// every other field matching the default gives null, while a list holding "12" gives a new
		/// range even if the rest matches. HouseRanges is an alias of HousesRange.
		/// </summary>
		private static HousesRange ConvertFromOrDefault(BrarovoData.HousesRange source)
		{
			if (source == null)
				throw new ArgumentNullException("source");

			if (source.SpecificNumbers == null || source.SpecificNumbers.All(string.IsNullOrEmpty))
			{
				if (source.Type == HouseRanges.Default.Type && source.StartingNumber == HouseRanges.Default.StartingNumber
					&& source.MaxNumber == HouseRanges.Default.MaxNumber && source.IsUnlimitedRange == HouseRanges.Default.IsUnlimitedRange)
					return null;
			}

			// A null SpecificNumbers list becomes an empty sequence. A list of only empty strings
			// is passed on unchanged whenever the other fields differ from the default.
			return new HousesRange(source.Type, source.SpecificNumbers ?? Enumerable.Empty<string>(), source.StartingNumber, source.MaxNumber, source.IsUnlimitedRange);
		}

	    #endregion
    }
}
