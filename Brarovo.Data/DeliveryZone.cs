/*
 * Describes a delivery zone by a name, a list of decimal X/Y points, and a list of street
 * bindings, each of which may narrow the houses through a HousesRange. The class is a plain data
 * holder with no checks. An IsDeleted flag marks a zone without removing the object.
 */
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Serialization.XmlApi;
using System.Collections.Generic;
namespace Brarovo.Data {
    /// <summary>
    /// Зона доставки
    /// </summary>

    [DataClass("DeliveryZone")]
    public class DeliveryZone {
        /// <summary>
        /// PostInit для создания
        /// </summary>

        protected DeliveryZone() : base() {}

        /// <summary>
        /// Создать зону доставки
        /// </summary>
        /// <param name="name"> Название зоны доставки </param>
        public DeliveryZone(string name) {
            this.name = name;
        }
        private string name;
        /// <summary>
        /// Название зоны
        /// </summary>
        public string Name {
            get {
                return name;
            }

            set {
                this.name = value;
            }
        }
        /// <summary>
        /// Defaults to false, so a newly built zone counts as not deleted.
        /// </summary>
        [HasDefaultValue()]
        private bool isDeleted;
        /// <summary>
        /// Зона удалена
        /// </summary>
        public bool IsDeleted {
            get {
                return isDeleted;
            }

            set {
                this.isDeleted = value;
            }
        }
        /// <summary>
        /// Neither constructor creates this list, so it is null until assigned, unlike the readonly
        /// lists elsewhere that start empty. Callers must check it before iterating.
        /// </summary>
        private System.Collections.Generic.List<DeliveryZonePoint> coordinates;
        /// <summary>
        /// Координаты зоны
        /// </summary>
        public System.Collections.Generic.List<DeliveryZonePoint> Coordinates {
            get {
                return coordinates;
            }

            set {
                this.coordinates = value;
            }
        }
        /// <summary>
        /// Also null until assigned. The setter stores the caller's list reference itself rather
        /// than a copy.
        /// </summary>
        private System.Collections.Generic.List<DeliveryZoneAddressBinding> addresses;
        /// <summary>
        /// Связи адресов зоны
        /// </summary>
        public System.Collections.Generic.List<DeliveryZoneAddressBinding> Addresses {
            get {
                return addresses;
            }

            set {
                this.addresses = value;
            }
        }

    }
}
