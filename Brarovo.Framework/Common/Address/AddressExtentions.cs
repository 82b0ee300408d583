using System.Collections.Generic;
using System.Linq;
using FrameworkResources = Brarovo.Framework.Properties.Resources;

namespace Brarovo.Framework.Common.Address
{
    /// <summary>Builds the two lines a delivery address is shown and printed with from its parts.</summary>
    public static class AddressExtentions
    {
        /// <summary>
        /// The first line: postal index, city, street, house and building, empty parts left out;
        /// the UAE addressing system writes them the other way round, from the house details up to
        /// the city.
        /// </summary>
        public static string CalculateLine1FromAddressParts(string cityName, string index, string streetName, string house, string building, bool isUaeAddressingSystem)
        {
            var parts = new[] { index, cityName, streetName, house, Format(FrameworkResources.AddressBuildingFormat, building) };
            return JoinParts(isUaeAddressingSystem ? parts.Reverse() : parts);
        }

        /// <summary>The second line: entrance, floor, flat and doorphone, each with its label, empty parts left out.</summary>
        public static string CalculateLine2FromAddressParts(string entrance, string floor, string flat, string doorphone)
        {
            return JoinParts(new[]
            {
                Format(FrameworkResources.AddressEntranceFormat, entrance),
                Format(FrameworkResources.AddressFloorFormat, floor),
                Format(FrameworkResources.AddressFlatFormat, flat),
                Format(FrameworkResources.AddressDoorphoneFormat, doorphone),
            });
        }

        private static string Format(string format, string value) =>
            string.IsNullOrWhiteSpace(value) ? null : string.Format(format, value.Trim());

        private static string JoinParts(IEnumerable<string> parts) =>
            string.Join(FrameworkResources.AddressPartsDelimiter, parts.Where(part => !string.IsNullOrWhiteSpace(part)).Select(part => part.Trim()));
    }
}
