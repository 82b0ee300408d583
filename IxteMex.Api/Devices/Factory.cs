/*
 * Pairs a device factory code with its description; two values are equal when either field matches
 * and is non-empty.
 */
using Brarovo.Data;

namespace IxteMex.Api.Devices
{
    internal struct Factory
    {
        public Factory(string factoryCode, string description) : this()
        {
            FactoryCode = factoryCode;
            Description = description;
        }

        public string FactoryCode { get; set; }
        public string Description { get; set; }

        public override bool Equals(object obj)
        {
            var factory = obj as Factory?;
            if (!factory.HasValue)
                return false;

            return Equals(factory.Value.FactoryCode, factory.Value.Description);
        }

        public bool Equals(string factoryCode, string description)
        {
            // Example: ("A","X") equals ("A","Y") by code, and ("B","X") equals ("A","X") by
            // description; empty or null strings never match.
            if (!string.IsNullOrEmpty(factoryCode) && FactoryCode == factoryCode)
                return true;

            if (!string.IsNullOrEmpty(description) && Description == description)
                return true;

            return false;
        }

        public override int GetHashCode()
        {
            // Since equality can rest on either field, every value returns the same hash.
            return 0;
        }
    }
}
