/*
 * Lists guest info headers, such as property, room number, guest name, balance, arrival and
 * departure.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClassAttribute("EpitomeGuestInfoHeaders")]
    public enum EpitomeGuestInfoHeaders {
        PROPERTY, ROOM_NUMBER, GUEST_NAME, ACCOUNT_NUMBER, BALANCE, 
        ARRIVAL, DEPARTURE, GTD, COMPANY, VIP, CCTYPE, CC_EXP,
    }
}
