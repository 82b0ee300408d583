/*
 * Converts reservation data between the cash server and the V10Preview1 API. A fixed three-entry
 * table turns server reserve statuses into API ones, in that direction only. Two switch-based
 * overloads convert cancel reasons both ways, and the server's None becomes null on the way out.
 */
extern alias IxteMexApiV10Preview1;
using System.Collections.Generic;
using System.ComponentModel;

using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    static partial class ReserveStatusExtensions
    {
        /// <summary>
        /// Filled once in the static constructor. Despite its name, it maps reserve statuses, and
        /// it holds exactly three entries.
        /// </summary>
        private static readonly Dictionary<Brarovo.CashServer.Services.Data.ReserveStatus, IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ReserveStatus> ServerOrderStatusToApiOrderStatus;

        static ReserveStatusExtensions()
        {
            ServerOrderStatusToApiOrderStatus = new Dictionary<Brarovo.CashServer.Services.Data.ReserveStatus, IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ReserveStatus>
            {
                { ReserveStatus.New  , IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ReserveStatus.External  },
                { ReserveStatus.Eating, IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ReserveStatus.Confirmed},
                { ReserveStatus.Closed  , IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ReserveStatus.Cancelled  },
            };
        }

        public static IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ReserveStatus ToApiReserveStatus(this ReserveStatus status)
        {
            // A server status other than New, Eating or Closed throws KeyNotFoundException. For
            // example, Eating gives Confirmed and Closed gives Cancelled.
            return ServerOrderStatusToApiOrderStatus[status];
        }

        /// <summary>
        /// API to server. The three known reasons map one to one. Any other value, such as a number
        /// cast to the enum, throws InvalidEnumArgumentException carrying the parameter name, the
        /// raw int and the enum type.
        /// </summary>
        internal static ReserveCancelCause ConvertCancelCause(this IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ReserveCancelReason reason)
        {
            switch (reason)
            {
                case IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ReserveCancelReason.CANCELED:
                    return ReserveCancelCause.Refused;
                case IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ReserveCancelReason.NO_SHOW:
                    return ReserveCancelCause.NotArrived;
                case IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ReserveCancelReason.OTHER:
                    return ReserveCancelCause.Other;
                default:
                    throw new InvalidEnumArgumentException(nameof(reason), (int)reason, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ReserveCancelReason));
            }
        }

        /// <summary>
        /// Server to API. None means there is no cancel cause, so it returns null and the result
        /// type is nullable. Round trip: Refused gives CANCELED, which the other overload turns
        /// back into Refused. None cannot go back, because the other overload takes no null.
        /// </summary>
        internal static IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ReserveCancelReason? ConvertCancelCause(this ReserveCancelCause reason)
        {
            switch (reason)
            {
                case ReserveCancelCause.Refused:
                    return IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ReserveCancelReason.CANCELED;
                case ReserveCancelCause.NotArrived:
                    return IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ReserveCancelReason.NO_SHOW;
                case ReserveCancelCause.Other:
                    return IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ReserveCancelReason.OTHER;
                case ReserveCancelCause.None:
                    return null;
                default:
                    throw new InvalidEnumArgumentException(nameof(reason), (int)reason, typeof(ReserveCancelCause));
            }
        }
    }

}
