/*
 * Lists a cash register's connection states, including waiting to connect and waiting to
 * disconnect.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClassAttribute("CashRegisterConnectingStatus")]
    public enum CashRegisterConnectingStatus {
        CONNECTED,
        WAIT_CONNECTING,
        DISCONNECTED,
        WAIT_DISCONNECTION,
    }
}
