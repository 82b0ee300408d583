/*
 * A detailed legal address split into ten independent string parts, from zip code through office,
 * with no validation or formatting; any part may be null. The protected constructor leaves every
 * part null, and the public one fills all ten in a fixed order.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Детализированный юридический адрес
    /// </summary>
    [DataClass("LegalAddress")]
    public class LegalAddress
    {
        private string zipCode;

        public string ZipCode { get { return zipCode; } set { zipCode = value; } }

        private string country;

        public string Country { get { return country; } set { country = value; } }

        private string region;

        public string Region { get { return region; } set { region = value; } }

        private string district;

        public string District { get { return district; } set { district = value; } }

        private string city;

        public string City { get { return city; } set { city = value; } }

        /// <summary>
        /// Community is stored alongside City, so both can be filled for one address.
        /// </summary>
        private string community;

        /// <summary>
        /// Населенный пункт
        /// </summary>
        public string Community { get { return community; } set { community = value; } }

        private string street;

        public string Street { get { return street; } set { street = value; } }

        private string house;

        public string House { get { return house; } set { house = value; } }

        private string building;

        public string Building { get { return building; } set { building = value; } }

        private string office;

        public string Office { get { return office; } set { office = value; } }

        /// <summary>
        /// Protected, so outside code must use the ten-argument constructor or a derived class.
        /// </summary>
        protected LegalAddress()
        {
        }

        /// <summary>
        /// All ten parameters are strings, so the order zip code, country, region, district, city,
        /// community, street, house, building, office must be kept exactly; a swap compiles without
        /// error.
        /// </summary>
        public LegalAddress(string zipCode,
            string country,
            string region,
            string district,
            string city,
            string community,
            string street,
            string house,
            string building,
            string office)
        {
            this.zipCode = zipCode;
            this.country = country;
            this.region = region;
            this.district = district;
            this.city = city;
            this.community = community;
            this.street = street;
            this.house = house;
            this.building = building;
            this.office = office;
        }
    }
}
