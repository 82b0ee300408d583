/*
 * Pairs a courier's UserDto with a count of deliveries, both freely settable with no checks.
 * ToString renders both, showing the courier through UserDto's own ToString.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClass("CourierWorkloadDto")]
    public class CourierWorkloadDto {
        protected CourierWorkloadDto() {   
        }

        public CourierWorkloadDto(UserDto courier, Int32 deliveriesCount) {
            this.courier = courier;
            this.deliveriesCount = deliveriesCount;
        }

        public override String ToString() {
            return $"Courier=[{Courier}], DeliveriesCount={DeliveriesCount}";
        }

        UserDto courier;

        /// <summary>
        /// A signed Int32 stored exactly as passed to the constructor or setter.
        /// </summary>
        Int32 deliveriesCount;

        public UserDto Courier {
            get {
                return courier;
            }
            set {
                this.courier = value;
            }
        }

        public Int32 DeliveriesCount {
            get {
                return deliveriesCount;
            }
            set {
                this.deliveriesCount = value;
            }
        }
    }
}
