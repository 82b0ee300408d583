/*
 * Turns a service-layer address, or a set of plain strings, into an immutable address object for
 * cheque reports. The service-based constructor treats an address with no usable street name as
 * blank, and otherwise replaces null optional parts with empty strings. The string-based
 * constructor stores its arguments exactly as passed, nulls included.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Views.Cheques.Reports.DataModels
{
    public sealed class Address
    {
        public Address(Brarovo.CashServer.Services.Data.Address address)
        {
            // The null-conditional chain sends a null address, a missing street and a blank street
            // name down the same blank path.
            if (string.IsNullOrWhiteSpace(address?.GetStreet()?.Name))
            {
                City = Street = House = Building = Flat = Entrance = Floor = Doorphone = AdditionalInfo = Line1 = Line2 = string.Empty;
                return;
            }

            // From here a street exists, but its City must also be set, since its Name is read
            // without a check.
            City = address.GetStreet().City.Name;
            Street = address.GetStreet().Name;
            House = address.House;
            Building = address.Building ?? string.Empty;
            Flat = address.Flat ?? string.Empty;
            Entrance = address.Entrance ?? string.Empty;
            Floor = address.Floor ?? string.Empty;
            Doorphone = address.Doorphone ?? string.Empty;
            Index = address.Index ?? string.Empty;
            AdditionalInfo = address.AdditionalInfo ?? string.Empty;
            Line1 = address.Line1 ?? string.Empty;
            Line2 = address.Line2 ?? string.Empty;
        }

        /// <summary>
        /// No fallback is applied here, so null arguments surface as null properties.
        /// </summary>
        public Address(string line1, string line2, string city, string street, string house, string building,
            string flat, string entrance, string floor, string doorphone, string index, string additionalInfo)
        {
            Line1 = line1;
            Line2 = line2;
            City = city;
            Street = street;
            House = house;
            Building = building;
            Flat = flat;
            Entrance = entrance;
            Floor = floor;
            Doorphone = doorphone;
            Index = index;
            AdditionalInfo = additionalInfo;
        }

        public string Line1 { get; }

        public string Line2 { get; }

        public string City { get; }

        public string Street { get; }

        public string House { get; }

        public string Building { get; }

        public string Flat { get; }

        public string Entrance { get; }

        public string Floor { get; }

        public string Doorphone { get; }

        public string Index { get; }

        public string AdditionalInfo { get; }
    }
}
