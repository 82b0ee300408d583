using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;
using Brarovo.Framework.Serialization.XmlApi;
namespace Brarovo.Data {
    /// <summary>
    /// Координата зоны
    /// </summary>

    [DataClass("DeliveryZonePoint")]
    public class DeliveryZonePoint {
        /// <summary>
        /// PostInit для создания
        /// </summary>

        protected DeliveryZonePoint() : base() {}

        /// <summary>
        /// Создать координату зоны
        /// </summary>
        /// <param name="x"> X </param>
        /// <param name="y"> Y </param>
        public DeliveryZonePoint(decimal x, decimal y) {
            // Nothing here says which of X and Y is latitude; the decimal values are stored
            // without any range check.
            this.x = x;
            this.y = y;
        }
        [HasDefaultValue()]
        private decimal x;
        /// <summary>
        /// X
        /// </summary>
        public decimal X {
            get {
                return x;
            }

            set {
                this.x = value;
            }
        }
        [HasDefaultValue()]
        private decimal y;
        /// <summary>
        /// Y
        /// </summary>
        public decimal Y {
            get {
                return y;
            }

            set {
                this.y = value;
            }
        }

    }
}
