/*
 * Lists the connection tests: two id checks, health and connection checks, and several upload and
 * exchange checks.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClassAttribute("ConnectionTestType")]
    public enum ConnectionTestType {
        CRM_ID_CHECK,
        HARDWARE_ID_CHECK,
        BRARATRO_BIZ_EXCHANGE,
        CONSUMERS_HEALTH,
        RABBIT_MQ_CONNECTION,
        NOMENCLATURE_UPLOAD,
        CUSTOMER_EXCHANGE,
        CITIES_STREETS_REGIONS_UPLOAD,
    }
}
