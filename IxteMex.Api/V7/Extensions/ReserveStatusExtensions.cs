/*
 * Translates reservation data between the cash server's types and the V7 API's types. Server
 * statuses map one way to API statuses through a fixed table, while cancel reasons convert in both
 * directions through two switch-based overloads of ConvertCancelCause.
 */
extern alias IxteMexApiV7;
using System.Collections.Generic;
using System.ComponentModel;
using Brarovo.CashServer.Services.Data;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V7.Extensions
{
  internal static class ReserveStatusExtensions
  {
    /// <summary>
    /// Only three server statuses have entries here; ToApiReserveStatus indexes this table
    /// directly, so any other status makes the indexer throw KeyNotFoundException.
    /// </summary>
    private static readonly Dictionary<ReserveStatus, IxteMexApiV7::IxteMex.Api.Data.Brd.ReserveStatus> ServerOrderStatusToApiOrderStatus = new Dictionary<ReserveStatus, IxteMexApiV7::IxteMex.Api.Data.Brd.ReserveStatus>
    {
      {ReserveStatus.New, IxteMexApiV7::IxteMex.Api.Data.Brd.ReserveStatus.New},
      {ReserveStatus.Eating, IxteMexApiV7::IxteMex.Api.Data.Brd.ReserveStatus.Processed},
      {ReserveStatus.Closed, IxteMexApiV7::IxteMex.Api.Data.Brd.ReserveStatus.Cancelled},
    };

    public static IxteMexApiV7::IxteMex.Api.Data.Brd.ReserveStatus ToApiReserveStatus(this ReserveStatus status) { return ServerOrderStatusToApiOrderStatus[status]; }

    /// <summary>
    /// Each of the three listed reasons maps to a cause, and the overload below maps that cause
    /// back to the same reason; any unlisted value throws.
    /// </summary>
    internal static ReserveCancelCause ConvertCancelCause(this ReserveCancelReason reason)
    {
      switch (reason)
      {
        case ReserveCancelReason.CanceledByGuest:
          return ReserveCancelCause.Refused;
        case ReserveCancelReason.CanceledByCms:
          return ReserveCancelCause.CanceledByCms;
        case ReserveCancelReason.Rejected:
          return ReserveCancelCause.Rejected;
        default:
          throw new InvalidEnumArgumentException(nameof(reason), (int)reason, typeof(ReserveCancelReason));
      }
    }

    internal static ReserveCancelReason? ConvertCancelCause(this ReserveCancelCause reason)
    {
      switch (reason)
      {
        case ReserveCancelCause.Refused:
          return ReserveCancelReason.CanceledByGuest;
        case ReserveCancelCause.CanceledByCms:
          return ReserveCancelReason.CanceledByCms;
        case ReserveCancelCause.Rejected:
          return ReserveCancelReason.Rejected;
        // Canceled is a cause with no server reason to match it, hence the nullable return; the
        // overload above never produces this cause.
        case ReserveCancelCause.Canceled:
          return null;
        default:
          throw new InvalidEnumArgumentException(nameof(reason), (int)reason, typeof(ReserveCancelCause));
      }
    }
  }
}
