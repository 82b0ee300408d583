using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClassAttribute("ConnectionResult")]
    public enum ConnectionResult {
        /// <summary>
        /// SUCCESS is the only success value. The rest are distinct failure reasons, including
        /// temporary server states such as SERVER_STARTING_UP and DB_UPGRADING.
        /// </summary>
        SUCCESS,
        AUTH_FAILED,
        TERMINAL_NOT_REGISTERED,
        INCORRECT_BACK_VERSION,
        INCORRECT_SERVER_VERSION,
        CONNECTION_ERROR,
        LICENSE_EXPIRED,
        WAITING_LICENSE,
        INTERNAL_ERROR,
        WRONG_EDITION,
        SERVER_STARTING_UP,
        DB_UPGRADING,
        VALIDATION_ERROR,
        /// <summary>
        /// The server id in the config is not the id of the server that answered.
        /// </summary>
        ConfiguredBrarovoIdDoesntMatchWithCurrent,
        /// <summary>
        /// A new version is to be installed: the programs stop for the update service.
        /// </summary>
        UpdateServiceRequested,
    }
}
