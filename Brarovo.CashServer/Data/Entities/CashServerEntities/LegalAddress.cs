/*
 * An immutable address of six string parts with value equality. Two instances are equal when every
 * part matches by ordinal string comparison, with null matching only null. The hash code is built
 * from the same six parts, so equal addresses hash alike.
 */
using System;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Attributes.JetBrains;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    public sealed class LegalAddress: ILegalAddress, IEquatable<LegalAddress>
    {
        private readonly string zipCode;

        private readonly string country;

        private readonly string city;

        private readonly string street;

        private readonly string house;

        private readonly string building;
        /// <summary>
        /// The parameterless constructor leaves every part null. Such instances equal each other
        /// and all hash to zero.
        /// </summary>
        public LegalAddress()
        {}

        public LegalAddress(string zipCode, string country, string city, string street, string house, string building)
        {
            this.zipCode = zipCode;
            this.country = country;
            this.city = city;
            this.street = street;
            this.house = house;
            this.building = building;
        }

        public string ZipCode
        {
            get
            {
                return zipCode;
            }
        }

        public string Country
        {
            get
            {
                return country;
            }
        }

        public string City
        {
            get
            {
                return city;
            }
        }

        public string Street
        {
            get
            {
                return street;
            }
        }

        public string House
        {
            get
            {
                return house;
            }
        }

        public string Building
        {
            get
            {
                return building;
            }
        }

        public bool Equals(LegalAddress other)
        {
            if (other == null)
            {
                return false;
            }
            // The class defines no operator overload, so == compares references here. This gives a
            // shortcut for the same instance before the field-by-field check.
            if (this == other)
            {
                return true;
            }
            return string.Equals(zipCode, other.zipCode) && string.Equals(country, other.country) &&
                   string.Equals(city, other.city) && string.Equals(street, other.street) &&
                   string.Equals(house, other.house) && string.Equals(building, other.building);
        }

        public override bool Equals(object obj)
        {
            // Only LegalAddress instances can be equal. Any other type, including another
            // ILegalAddress implementation, compares unequal.
            return this == obj || (obj is LegalAddress && Equals((LegalAddress)obj));
        }

        public override int GetHashCode()
        {
            // Each step multiplies the hash built so far by 397 and XORs in the next part's hash,
            // with a null part contributing 0. Overflow wraps, since the default context is
            // unchecked.
            return (((((zipCode != null ? zipCode.GetHashCode() : 0)*397 ^ (country != null ? country.GetHashCode() : 0))*397 ^ (city != null ? city.GetHashCode() : 0))*397 ^ (street != null ? street.GetHashCode() : 0))*397 ^ (house != null ? house.GetHashCode() : 0))*397 ^ (building != null ? building.GetHashCode() : 0);
        }
    }
}
