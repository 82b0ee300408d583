/*
 * Holds one postal address as plain mutable data: a main-address flag, free-text lines, house,
 * building, flat, entrance, floor, doorphone and extra notes, a nested street, a region given both
 * by name and by optional id, an external cartography id and an index. Every property is a direct
 * getter and setter over its field with no checks, so any value, including null, is stored as
 * given. The type implements IAddressDto, as DeliveryAddressDto does, and the two share every
 * field except the main flag.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    /// <summary>
    /// The parameterless constructor leaves every field at its default: the flag false, references
    /// null and regionId without a value.
    /// </summary>
    [DataClass("AddressDto")]
    public class AddressDto : IAddressDto {

        public AddressDto() {
        }

        /// <summary>
        /// Copies each argument into its field without validation. Here regionName comes before
        /// regionId, while DeliveryAddressDto's constructor takes regionId before regionName, so a
        /// positional call must be checked against the type being built.
        /// </summary>
        public AddressDto(Boolean isMain, String line1, String line2, String house, String building, String flat,
                String entrance, String floor, String doorphone, String additionalInfo, StreetDto street,
                String regionName, Nullable<Guid> regionId, String externalCartographyId, String index) {
            this.isMain = isMain;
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
            this.regionName = regionName;
            this.regionId = regionId;
            this.externalCartographyId = externalCartographyId;
            this.index = index;
        }

        /// <summary>
        /// A plain bool that is false unless set; it is only stored and is not checked against any
        /// other address.
        /// </summary>
        Boolean isMain;

        [CanBeNull]
        String line1;

        [CanBeNull]
        String line2;

        [CanBeNull]
        String house;

        [CanBeNull]
        String building;

        [CanBeNull]
        String flat;

        [CanBeNull]
        String entrance;

        [CanBeNull]
        String floor;

        [CanBeNull]
        String doorphone;

        [CanBeNull]
        String additionalInfo;

        /// <summary>
        /// May be null, so a reader must check it before going on to street details.
        /// </summary>
        [CanBeNull]
        StreetDto street;

        /// <summary>
        /// Carries no CanBeNull mark, yet the RegionName setter and the constructor assign whatever
        /// they are given.
        /// </summary>
        String regionName;

        /// <summary>
        /// Optional region id kept next to regionName; either may be set without the other, and
        /// nothing here keeps the two in step.
        /// </summary>
        [CanBeNull]
        Nullable<Guid> regionId;

        [CanBeNull]
        String externalCartographyId;

        [CanBeNull]
        String index;

        public Boolean IsMain {
            get {
                return isMain;
            }
            set {
                this.isMain = value;
            }
        }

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

        public String RegionName {
            get {
                return regionName;
            }
            set {
                this.regionName = value;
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
