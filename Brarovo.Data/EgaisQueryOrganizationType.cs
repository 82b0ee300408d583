/*
 * Lists EGAIS organization query kinds: a client query or setting a TTN version.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClassAttribute("EgaisQueryOrganizationType")]
    public enum EgaisQueryOrganizationType {
        QUERY_CLIENT,
        SET_TTN_VERSION,
    }
}
