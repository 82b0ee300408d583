/*
 * Holds one delivery address as plain mutable data with the same fields as AddressDto except the
 * main-address flag: text lines, house, building, flat, entrance, floor, doorphone, extra notes, a
 * nested street, an optional region id and name, an external cartography id and an index. Each
 * property reads and writes its field directly with no checks. Every field is marked CanBeNull, so
 * the parameterless constructor leaves all references null and regionId without a value.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClass("DeliveryAddressDto")]
    public class DeliveryAddressDto : IAddressDto {
        public DeliveryAddressDto() {
        }

        /// <summary>
        /// Copies the fourteen arguments into fields as given. Unlike AddressDto's constructor,
        /// regionId comes before regionName and there is no isMain argument, so code converting
        /// between the two types must map fields by name rather than by position.
        /// </summary>
        public DeliveryAddressDto(string line1, string line2, string house, string building, string flat,
            string entrance, string floor, string doorphone, string additionalInfo, StreetDto street,
            Guid? regionId, string regionName, string externalCartographyId, string index) {
            this.line1 = line1;
            this.line2 = line2;
            this.house = house;
            this.building = building;
            this.flat = flat;
            this.entrance = entrance;
            this.floor = floor;
            this.doorphone = doorphone;
            this.additionalInfo = additionalInfo;
            this.street = street;
            this.regionId = regionId;
            this.regionName = regionName;
            this.externalCartographyId = externalCartographyId;
            this.index = index;
        }

        /// <summary>
        /// The fields use the string keyword and Guid? while the properties expose String and
        /// Nullable&lt;Guid&gt;; these are the same types, so each property matches its field
        /// exactly.
        /// </summary>
        [CanBeNull]
        string line1;

        [CanBeNull]
        string line2;

        [CanBeNull]
        string house;

        [CanBeNull]
        string building;

        [CanBeNull]
        string flat;

        [CanBeNull]
        string entrance;

        [CanBeNull]
        string floor;

        [CanBeNull]
        string doorphone;

        [CanBeNull]
        string additionalInfo;

        /// <summary>
        /// May be null, so a reader must check it before going on to street details.
        /// </summary>
        [CanBeNull]
        StreetDto street;

        /// <summary>
        /// A nullable Guid whose HasValue stays false until a region id is set; regionName is kept
        /// separately and may be set without it.
        /// </summary>
        [CanBeNull]
        Guid? regionId;

        [CanBeNull]
        string regionName;

        [CanBeNull]
        string externalCartographyId;

        [CanBeNull]
        string index;

        public String Line1 {
            get {
                return line1;
            }
            set {
                this.line1 = value;
            }
        }

        public String Line2 {
            get {
                return line2;
            }
            set {
                this.line2 = value;
            }
        }

        public String House {
            get {
                return house;
            }
            set {
                this.house = value;
            }
        }

        public String Building {
            get {
                return building;
            }
            set {
                this.building = value;
            }
        }

        public String Flat {
            get {
                return flat;
            }
            set {
                this.flat = value;
            }
        }

        public String Entrance {
            get {
                return entrance;
            }
            set {
                this.entrance = value;
            }
        }

        public String Floor {
            get {
                return floor;
            }
            set {
                this.floor = value;
            }
        }
    
        public String Doorphone {
            get {
                return doorphone;
            }
            set {
                this.doorphone = value;
            }
        }

        public String AdditionalInfo {
            get {
                return additionalInfo;
            }
            set {
                this.additionalInfo = value;
            }
        }

        public StreetDto Street {
            get {
                return street;
            }
            set {
                this.street = value;
            }
        }

        public Nullable<Guid> RegionId {
            get {
                return regionId;
            }
            set {
                this.regionId = value;
            }
        }

        public String RegionName {
            get {
                return regionName;
            }
            set {
                this.regionName = value;
            }
        }

        public String ExternalCartographyId {
            get {
                return externalCartographyId;
            }
            set {
                this.externalCartographyId = value;
            }
        }

        public String Index {
            get {
                return index;
            }
            set {
                this.index = value;
            }
        }
    }
}
