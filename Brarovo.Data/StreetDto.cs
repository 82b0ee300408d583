/*
 * Describes one street from the street directory, with an optional city and a deletion mark. It
 * has two public constructors: a full one, and a short one taking just the street id and name.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Класс для передачи данных об улице справочника улиц
    /// </summary>
    [DataClass("StreetDto")]
    public class StreetDto
    {
        protected StreetDto() {
        }
        
        /// <summary>
        /// Stores all five values directly; streetName skips the StreetName setter's null check,
        /// and cityId may be null when no city is known.
        /// </summary>
        public StreetDto(System.Guid streetId, string streetName, System.Guid? cityId, string cityName, bool isDeleted) {
            this.streetId = streetId;
            this.streetName = streetName;
            this.cityId = cityId;
            this.cityName = cityName;
            this.isDeleted = isDeleted;
        }
        
        /// <summary>
        /// Short form: cityId and cityName stay null and isDeleted stays false, so the street reads
        /// as not marked deleted and not tied to a city.
        /// </summary>
        public StreetDto(System.Guid streetId, string streetName) {
            this.streetId = streetId;
            this.streetName = streetName;
        }
        
        private System.Guid streetId;
        
        /// <summary>
        /// Идентификатор улицы
        /// </summary>
        public System.Guid StreetId {
            get {
                return streetId;
            }
            set {
                streetId = value;
            }
        }
        
        /// <summary>
        /// Название улицы
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private string streetName = "";
        
        public string StreetName {
            get {
                return streetName;
            }
            set {
                // Throws before assigning, so a null leaves the old name in place.
                if (value == null) {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                streetName = value;
            }
        }
        
        /// <summary>
        /// Идентификатор города
        /// </summary>
        private System.Guid? cityId;
        
        /// <summary>
        /// Null means no city id. CityId and CityName are set independently, so one may be filled
        /// while the other stays null.
        /// </summary>
        public System.Guid? CityId {
            get {
                return cityId;
            }
            set {
                cityId = value;
            }
        }
        
        /// <summary>
        /// Название города
        /// </summary>
        private string cityName;
        
        public string CityName {
            get {
                return cityName;
            }
            set {
                cityName = value;
            }
        }
        
        /// <summary>
        /// Отметка об удалении
        /// </summary>
        private bool isDeleted;
        
        /// <summary>
        /// Only a mark: setting it to true changes no other field of the street.
        /// </summary>
        public bool IsDeleted {
            get {
                return isDeleted;
            }
            set {
                isDeleted = value;
            }
        }
    }
}
