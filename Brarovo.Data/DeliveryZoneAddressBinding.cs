using Brarovo.Common.Localization;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Serialization.XmlApi;
using System;
namespace Brarovo.Data {
    /// <summary>
    /// Привязка улицы к зоне доставки
    /// </summary>

    [DataClass("DeliveryZoneAddressBinding")]
    public class DeliveryZoneAddressBinding {
        /// <summary>
        /// PostInit для создания
        /// </summary>

        protected DeliveryZoneAddressBinding() : base() {}

        /// <summary>
        /// Создать новую привязку
        /// </summary>
        /// <param name="streetId"> Id улицы </param>
        /// <param name="index"> Индекс </param>
        /// <param name="houses"> Диапазон домов </param>
        public DeliveryZoneAddressBinding(System.Guid streetId, string index, HousesRange houses) {
            this.streetId = streetId;
            this.index = index;
            this.houses = houses;
        }
        /// <summary>
        /// Создать новую привязку
        /// </summary>
        /// <param name="streetId"> Id улицы </param>
        public DeliveryZoneAddressBinding(System.Guid streetId) {
            // This constructor leaves index and houses null.
            this.streetId = streetId;
        }

        private System.Guid streetId;
        /// <summary>
        /// Id улицы
        /// </summary>

        public System.Guid StreetId {
            get {
                return streetId;
            }

            set {
                this.streetId = value;
            }
        }

        private string index;
        /// <summary>
        /// Индекс
        /// </summary>

        public string Index {
            get {
                return index;
            }

            set {
                this.index = value;
            }
        }

        private HousesRange houses;
        /// <summary>
        /// Диапазон домов
        /// </summary>

        public HousesRange Houses {
            get {
                return houses;
            }

            set {
                this.houses = value;
            }
        }

    }
}
