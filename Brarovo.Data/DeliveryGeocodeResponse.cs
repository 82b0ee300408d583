using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Serialization.XmlApi;
using System.Collections.Generic;
namespace Brarovo.Data {
    /// <summary>
    /// Содержит информацию о координатах, полученных в результате геокодирования
    /// </summary>

    [DataClass("DeliveryGeocodeResponse")]
    public class DeliveryGeocodeResponse {
        /// <summary>
        /// PostInit для создания
        /// </summary>

        public DeliveryGeocodeResponse() : base() {}

        /// <summary>
        /// Создать ответ на запрос геокодирования
        /// </summary>
        /// <param name="error"> Есть ли ошибка </param>
        /// <param name="addressNotFoundError"> Признак того, что по адресу ничего не найдено </param>
        /// <param name="latitude"> Широта </param>
        /// <param name="longitude"> Долгота </param>
        public DeliveryGeocodeResponse(bool error, bool addressNotFoundError, decimal? latitude, decimal? longitude) {
            // Zones is not set here, so it stays null unless assigned afterwards.
            this.error = error;
            this.addressNotFoundError = addressNotFoundError;
            this.latitude = latitude;
            this.longitude = longitude;
        }
        private bool error;
        /// <summary>
        /// Есть ли ошибка
        /// </summary>
        public bool Error {
            get {
                return error;
            }

            set {
                this.error = value;
            }
        }
        private bool addressNotFoundError;
        /// <summary>
        /// Признак того, что по адресу ничего не найдено
        /// </summary>
        public bool AddressNotFoundError {
            get {
                return addressNotFoundError;
            }

            set {
                this.addressNotFoundError = value;
            }
        }
        /// <summary>
        /// The nullable coordinates let a failed or empty geocode leave latitude and longitude
        /// null; Error and AddressNotFoundError are stored separately and the code does not tie
        /// them together.
        /// </summary>
        private decimal? latitude;
        /// <summary>
        /// Широта
        /// </summary>
        public decimal? Latitude {
            get {
                return latitude;
            }

            set {
                this.latitude = value;
            }
        }
        private decimal? longitude;
        /// <summary>
        /// Долгота
        /// </summary>
        public decimal? Longitude {
            get {
                return longitude;
            }

            set {
                this.longitude = value;
            }
        }
        private System.Collections.Generic.ICollection<string> zones;
        /// <summary>
        /// Список зон
        /// </summary>
        public System.Collections.Generic.ICollection<string> Zones {
            get {
                return zones;
            }

            set {
                this.zones = value;
            }
        }

    }
}
