/*
 * Declares contracts for connection-code failure reasons, delivery delay prediction modes,
 * delivery restrictions, automatic product additions, delivery orders and localizable resource
 * ids. Delivery restrictions nest: IDeliveryRestrictions exposes restriction items and zones, each
 * zone exposes address bindings and coordinate points, and each binding exposes an IHousesRange.
 * Only DeliveryServiceProductId can be set through these interfaces; every other member is
 * read-only.
 */
namespace Brarovo.Common.Services.ConnectionCode {
    
    
    /// <summary>
    /// None is 0, so an unassigned reason reads as no failure. The other five values each name a
    /// distinct cause.
    /// </summary>
    public enum ConnectionCodeServiceFailReason {
        
        None = 0,
        
        CodeNotFound = 1,
        
        CodeWasUsed = 2,
        
        InternalServiceError = 3,
        
        ServiceUnavailable = 4,
        
        UnexpectedError = 5,
    }
}

namespace Brarovo.Common.Services.DeliveryServices.DeliveryDelayPrediction {
    
    
    /// <summary>
    /// Enable is 0, so a zero-initialized field of this type reads as Enable until it is assigned.
    /// </summary>
    public enum DeliveryDelayPredictionServiceMode {
        
        Enable = 0,
        
        Disable = 1,
        
        LogMode = 2,
        
        /// <summary>
        /// The cash server's mode until the office server's setting is read: neither Enable (no
        /// dialog) nor Disable.
        /// </summary>
        Inaccurate = 3,
    }
}

namespace Brarovo.Common.Services.DeliveryServices.Restrictions {
    
    
    /// <summary>
    /// MinSum, DeliveryTerminalId and DepartmentId are nullable and can be absent, so readers have
    /// to check HasValue. Zone is a string and can be null as well.
    /// </summary>
    public interface IDeliveryRestrictionItem {
        
        System.Nullable<decimal> MinSum {
            get;
        }
        
        System.Nullable<System.Guid> DeliveryTerminalId {
            get;
        }
        
        System.Nullable<System.Guid> DepartmentId {
            get;
        }
        
        string Zone {
            get;
        }
        
        int WeekMap {
            get;
        }
        
        Brarovo.Data.DayTime From {
            get;
        }
        
        Brarovo.Data.DayTime To {
            get;
        }
        
        int Priority {
            get;
        }
        
        /// <summary>
        /// The duration is a non-nullable long count of minutes, so unlike the nullable members
        /// above it always has a value.
        /// </summary>
        long DeliveryDurationInMinutes {
            get;
        }
        
        /// <summary>
        /// This is the only settable member in these interfaces, so an item's service product id
        /// can change after the item is obtained while its other members cannot be set through it.
        /// </summary>
        System.Nullable<System.Guid> DeliveryServiceProductId {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Each UseSame flag sits beside a value of the same kind: UseSameMinSum with DefaultMinSum,
    /// UseSameWorkTimeInterval with DefaultFrom and DefaultTo, UseSameDeliveryDuration with
    /// DefaultDeliveryDurationInMinutes, and UseSameDeliveryServiceProduct with
    /// DefaultDeliveryServiceProductId. UseSameRestrictionsOnAllWeek has no such partner.
    /// </summary>
    public interface IDeliveryRestrictions {
        
        System.Collections.Generic.IEnumerable<Brarovo.Common.Services.DeliveryServices.Restrictions.IDeliveryRestrictionItem> Restrictions {
            get;
        }
        
        bool UseSameMinSum {
            get;
        }
        
        bool UseSameWorkTimeInterval {
            get;
        }
        
        System.Nullable<decimal> DefaultMinSum {
            get;
        }
        
        Brarovo.Data.DayTime DefaultFrom {
            get;
        }
        
        Brarovo.Data.DayTime DefaultTo {
            get;
        }
        
        bool UseSameRestrictionsOnAllWeek {
            get;
        }
        
        bool RejectOnGeocodingError {
            get;
        }
        
        bool UseSameDeliveryDuration {
            get;
        }
        
        long DefaultDeliveryDurationInMinutes {
            get;
        }
        
        bool AddDeliveryServiceCost {
            get;
        }
        
        bool UseSameDeliveryServiceProduct {
            get;
        }
        
        System.Nullable<System.Guid> DefaultDeliveryServiceProductId {
            get;
        }
        
        System.Collections.Generic.IEnumerable<System.Guid> DeliveryCostProductIds {
            get;
        }
        
        bool UseExternalAssignationService {
            get;
        }
        
        bool TrustLastCheck {
            get;
        }
        
        System.Collections.Generic.IEnumerable<Brarovo.Common.Services.DeliveryServices.Restrictions.IDeliveryZone> DeliveryZones {
            get;
        }
        
        Brarovo.Data.DeliveryGeocodeServiceType DeliveryGeocodeServiceType {
            get;
        }
        
        bool RequireExactAddressForGeocoding {
            get;
        }
        
        Brarovo.Data.DeliveryRestrictionsMode ZonesMode {
            get;
        }
        
        System.Collections.Generic.IEnumerable<System.Guid> OrderTypesToAddDeliveryServiceCost {
            get;
        }
    }
    
    /// <summary>
    /// Addresses and Coordinates are IReadOnlyList, so both support indexing and Count but expose
    /// no methods to add or remove entries.
    /// </summary>
    public interface IDeliveryZone {
        
        bool IsDeleted {
            get;
        }
        
        string Name {
            get;
        }
        
        System.Collections.Generic.IReadOnlyList<Brarovo.Common.Services.DeliveryServices.Restrictions.IDeliveryZoneAddressBinding> Addresses {
            get;
        }
        
        System.Collections.Generic.IReadOnlyList<Brarovo.Common.Services.DeliveryServices.Restrictions.IDeliveryZonePoint> Coordinates {
            get;
        }
    }
    
    public interface IDeliveryZoneAddressBinding {
        
        System.Guid StreetId {
            get;
        }
        
        string Index {
            get;
        }
        
        Brarovo.Common.Services.DeliveryServices.Restrictions.IHousesRange Houses {
            get;
        }
    }
    
    /// <summary>
    /// X and Y are decimal, not double, so coordinates keep exact decimal digits.
    /// </summary>
    public interface IDeliveryZonePoint {
        
        decimal X {
            get;
        }
        
        decimal Y {
            get;
        }
    }
    
    /// <summary>
    /// SpecificNumbers holds strings, while StartingNumber and MaxNumber are int. IsUnlimitedRange
    /// is a separate flag, so MaxNumber alone does not say whether the range is open.
    /// </summary>
    public interface IHousesRange {
        
        Brarovo.Data.HousesRangeType Type {
            get;
        }
        
        System.Collections.Generic.IReadOnlyList<string> SpecificNumbers {
            get;
        }
        
        int StartingNumber {
            get;
        }
        
        int MaxNumber {
            get;
        }
        
        bool IsUnlimitedRange {
            get;
        }
    }
}

namespace Brarovo.Common.Interfaces {
    
    
    /// <summary>
    /// GetItems is a method while AutoAdditionProductIds is a property. Both return sequences: the
    /// first of settings items, the second of bare product ids.
    /// </summary>
    public interface IAutoAdditionSettings {
        
        System.Collections.Generic.IEnumerable<Brarovo.Common.Interfaces.IAutoAdditionSettingsItem> GetItems();
        
        System.Collections.Generic.IEnumerable<System.Guid> AutoAdditionProductIds {
            get;
        }
    }
    
    public interface IAutoAdditionSettingsItem {
        
        System.Guid ProductId {
            get;
        }
        
        Brarovo.Data.AutoAdditionType AutoAdditionType {
            get;
        }
        
        decimal Quantity {
            get;
        }
        
        /// <summary>
        /// InitiatorProductsId is an IList, the only mutable collection type in these interfaces,
        /// so a caller can add or remove ids through it where the implementation permits.
        /// </summary>
        System.Collections.Generic.IList<System.Guid> InitiatorProductsId {
            get;
        }
        
        bool Deleted {
            get;
        }
    }
    
    public interface IDelivery {
        
        int GetPersonsCount();
        
        /// <summary>
        /// excludeNotDeleted defaults to false. C# compiles the default into each call site, so
        /// changing it here does not affect callers until they are rebuilt.
        /// </summary>
        System.Collections.Generic.IEnumerable<Brarovo.Common.Interfaces.IDeliveryOrderItem> GetOrderItems(bool excludeNotDeleted = false);
        
        bool GetSplitBetweenPersons();
        
        System.Collections.Generic.IEnumerable<System.Guid> GetGuestsIds();
    }
    
    public interface IDeliveryOrderItem {
        
        System.Guid GetProductId();
        
        decimal GetAmount();
        
        System.Guid GetGuestId();
        
        bool IsItemPrinted();
    }
}

namespace Brarovo.Common.Localization {
    
    
    /// <summary>
    /// These three interfaces expose resource ids rather than display text, so the text comes from
    /// a lookup on DescriptionResId, NameResId or ShortNameResId.
    /// </summary>
    public interface ILocalizableDescription {
        
        string DescriptionResId {
            get;
        }
    }
    
    public interface ILocalizableName {
        
        string NameResId {
            get;
        }
    }
    
    public interface ILocalizableShortName {
        
        string ShortNameResId {
            get;
        }
    }
}
