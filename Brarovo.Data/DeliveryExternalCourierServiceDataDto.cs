namespace Brarovo.Data {
    using System;

    using Brarovo.Framework.Data;

    /// <summary>
    /// Несколько полей для описания куръера 3-ей служьбы доставки
    /// </summary>
    [DataClass("DeliveryExternalCourierServiceDataDto")]
    public class DeliveryExternalCourierServiceDataDto {
        /// <summary>
        /// Ид 3-ей служьбы доставки
        /// </summary>
        Nullable<Guid> serviceId;

        /// <summary>
        /// Название 3-ей служьбы доставки
        /// </summary>
        string serviceName;

        /// <summary>
        /// Имя куръера
        /// </summary>
        string courierName;

        /// <summary>
        /// Телефон куръера
        /// </summary>
        string courierPhone;

        /// <summary>
        /// Дополнительная информаци для куръера
        /// </summary>
        string courierComment;

        /// <summary>
        /// Ид 3-ей служьбы доставки
        /// </summary>
        public Nullable<Guid> ServiceId {
            // Null when no third-party service is given. None of these setters validate, so null
            // or empty values are stored as given.
            get { return serviceId; }
            set {
                serviceId = value;
            }
        }

        /// <summary>
        /// Название 3-ей служьбы доставки
        /// </summary>
        public string ServiceName {
            get { return serviceName; }
            set {
                serviceName = value;
            }
        }

        /// <summary>
        /// Имя куръера
        /// </summary>
        public string CourierName {
            get { return courierName; }
            set {
                courierName = value;
            }
        }

        /// <summary>
        /// Телефон куръера
        /// </summary>
        public string CourierPhone {
            get { return courierPhone; }
            set {
                // Stored verbatim; no phone format is enforced here.
                courierPhone = value;
            }
        }

        /// <summary>
        /// Дополнительная информаци для куръера
        /// </summary>
        public string CourierComment {
            get { return courierComment; }
            set {
                courierComment = value;
            }
        }
    }
}
