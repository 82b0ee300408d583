/*
 * Converts reservation statuses and cancel causes between the cash-server data types and the API's
 * types. The status conversion goes in one direction only and uses a fixed table. The cancel-cause
 * conversion works in both directions through two overloads chosen by the argument's type. Values
 * that are not handled throw an exception instead of falling back to a default.
 */
extern alias IxteMexApiV9;
#region

using System.Collections.Generic;
using System.ComponentModel;

using Brarovo.CashServer.Services;
using IxteMexApiV9::IxteMex.Api.Data.Brd;

using ServerReserveCancelCause = Brarovo.CashServer.Services.Data.ReserveCancelCause;
using ServerReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;

#endregion

namespace IxteMex.Api.V9.Extensions {
    internal static partial class ReserveStatusExtensions {
        /// <summary>
        /// Holds just three server statuses, and the name differs for one of them: a server
        /// reservation in New is reported to the API as Reserved.
        /// </summary>
        private static readonly IDictionary<ServerReserveStatus, ReserveStatus> ServerOrderStatusToApiOrderStatus;

        static ReserveStatusExtensions() {
            ServerOrderStatusToApiOrderStatus = new Dictionary<ServerReserveStatus, ReserveStatus> {
                {ServerReserveStatus.New, ReserveStatus.Reserved},
                {ServerReserveStatus.Seated, ReserveStatus.Seated},
                {ServerReserveStatus.Cancelled, ReserveStatus.Cancelled}
            };
        }

        /// <summary>
        /// Indexer lookup, so any server status other than New, Seated or Cancelled throws
        /// KeyNotFoundException.
        /// </summary>
        public static ReserveStatus ToApiReserveStatus(this global::Brarovo.CashServer.Services.Data.ReserveStatus status)
            => ServerOrderStatusToApiOrderStatus[status];

        /// <summary>
        /// Server-to-API direction. It returns a nullable value because the server's None cause has
        /// no API counterpart.
        /// </summary>
        internal static ReserveCancelReason? ConvertCancelCause(this ServerReserveCancelCause reason) {
            switch (reason) {
                case ServerReserveCancelCause.Client:
                    return ReserveCancelReason.Client;
                case ServerReserveCancelCause.NotConfirmed:
                    return ReserveCancelReason.NotConfirmed;
                case ServerReserveCancelCause.Other:
                    return ReserveCancelReason.Other;
                // None means no cancel cause was recorded, which the API represents as null rather
                // than as an enum member.
                case ServerReserveCancelCause.None:
                    return null;
                // Reached for integer values outside the handled members. The exception carries
                // the raw number, so a value of 42 cast to the enum is reported as 42.
                default:
                    throw new InvalidEnumArgumentException(nameof(reason), (int)reason, typeof(ServerReserveCancelCause));
            }
        }

        /// <summary>
        /// API-to-server direction. There is no null input and no None case, so converting Client
        /// to the server type and back returns Client. The API value has no way to produce the
        /// server's None cause.
        /// </summary>
        internal static ServerReserveCancelCause ConvertCancelCause(this ReserveCancelReason reason) {
            switch (reason) {
                case ReserveCancelReason.Client:
                    return ServerReserveCancelCause.Client;
                case ReserveCancelReason.NotConfirmed:
                    return ServerReserveCancelCause.NotConfirmed;
                case ReserveCancelReason.Other:
                    return ServerReserveCancelCause.Other;
                default:
                    throw new InvalidEnumArgumentException(nameof(reason), (int)reason, typeof(ReserveCancelReason));
            }
        }
    }
}
