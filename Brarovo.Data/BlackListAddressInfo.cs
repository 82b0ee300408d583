using JetBrains.Annotations;
using Brarovo.Framework.Data;
using System;

namespace Brarovo.Data {
    /// <summary>
    /// Несовместимая с текущим или будущим клиентом информация об адресе клиента,
    /// указывающаяся как информация о запрете на доставку по адресу.
    /// </summary>
    [DataClass("BlackListAddressInfo")]
    public class BlackListAddressInfo {
        /// <summary>
        /// Идентификатор улицы с запрещенным адресом доставки
        /// </summary>
        private Guid streetId;
        /// <summary>
        /// Идентификатор улицы с запрещенным адресом доставки
        /// </summary>
        public Guid StreetId {
            // A value type, so an instance made by the protected constructor holds Guid.Empty.
            get { return streetId; }
            set { streetId = value; }
        }

        /// <summary>
        /// Название улицы с запрещенным адресом доставки
        /// </summary>
        [NotNullField, HasDefaultValue]
        private string streetName = "";
        /// <summary>
        /// Название улицы с запрещенным адресом доставки
        /// </summary>
        [NotNull]
        public string StreetName {
            get { return streetName; }
            // Null throws ArgumentNullException and the old name is kept. An empty string is
            // allowed and is the default.
            set {
                if( value == null ){
                    throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );
                }
                streetName = value; 
            }
        }

        /// <summary>
        /// Номер дома с запрещенным адресом доставки
        /// </summary>
        private string house;
        /// <summary>
        /// Номер дома с запрещенным адресом доставки
        /// </summary>
        public string House {
            // House, Building and Flat accept null and empty strings alike, and nothing here
            // parses them.
            get { return house; }
            set { house = value; }
        }

        /// <summary>
        /// Корпус дома с запрещенным адресом доставки
        /// </summary>
        private string building;
        /// <summary>
        /// Корпус дома с запрещенным адресом доставки
        /// </summary>
        public string Building {
            get { return building; }
            set { building = value; }
        }

        /// <summary>
        /// Номер квартиры с запрещенным адресом доставки
        /// </summary>
        private string flat;
        /// <summary>
        /// Номер квартиры с запрещенным адресом доставки
        /// </summary>
        public string Flat {
            get { return flat; }
            set { flat = value; }
        }

        protected BlackListAddressInfo() {
        }

        /// <summary>
        /// The constructors write the fields directly, so the StreetName setter and its null check
        /// do not run here.
        /// </summary>
        public BlackListAddressInfo( Guid streetId, string streetName, string house, string building, string flat ) {
            this.streetId = streetId;
            this.streetName = streetName;
            this.house = house;
            this.building = building;
            this.flat = flat;
        }

        /// <summary>
        /// House, building and flat stay null.
        /// </summary>
        public BlackListAddressInfo( Guid streetId, string streetName ) {
            this.streetId = streetId;
            this.streetName = streetName;
        }
    }
}
