using JetBrains.Annotations;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    /// <summary>
    /// Полный адрес организации, кастомное поле юридического лица для юрагентов и пищевиков.
    /// </summary>
    [DataClass( "CustomerOrganizationDetailsFullAddress" )]
    public class CustomerOrganizationDetailsFullAddress {
        /// <summary>
        /// Почтовый индекс
        /// </summary>
        private string postCode;
        /// <summary>
        /// Почтовый индекс
        /// </summary>
        public string PostCode {
            // The class has only the implicit public constructor. Every part starts null and none
            // is validated, so a partial address is possible.
            get { return postCode; }
            set { postCode = value; }
        }

        /// <summary>
        /// Cтрана
        /// </summary>
        private string country;
        /// <summary>
        /// Cтрана
        /// </summary>
        public string Country {
            // Free text, stored as given.
            get { return country; }
            set { country = value; }
        }

        /// <summary>
        /// Регион
        /// </summary>
        private string region;
        /// <summary>
        /// Регион
        /// </summary>
        public string Region {
            get { return region; }
            set { region = value; }
        }

        /// <summary>
        /// Город
        /// </summary>
        private string city;
        /// <summary>
        /// Город
        /// </summary>
        public string City {
            get { return city; }
            set { city = value; }
        }

        /// <summary>
        /// Улица
        /// </summary>
        private string street;
        /// <summary>
        /// Улица
        /// </summary>
        public string Street {
            get { return street; }
            set { street = value; }
        }

        /// <summary>
        /// Часть полного адреса, содержащая номер дома и квартиры
        /// </summary>
        private string house;

        /// <summary>
        /// Часть полного адреса, содержащая номер дома и квартиры
        /// </summary>
        public string House {
            // House and flat numbers share this one string, and there is no separate flat field.
            get { return house; }
            set { house = value; }
        }
    }
}
