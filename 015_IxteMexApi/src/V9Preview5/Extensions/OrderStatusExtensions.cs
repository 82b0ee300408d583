/*
 * Translates server order statuses into the API's smaller status set through a fixed lookup table.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using ApiOrderStatus = IxteMex.Api.Data.Orders.OrderStatus;

namespace IxteMex.Api.V9Preview5.Extensions {
  internal static class OrderStatusExtensions {
    /// <summary>
    /// Delivered collapses to Closed and ToBeProcessed to Canceled, so the mapping cannot be
    /// reversed.
    /// </summary>
    private static readonly Dictionary<OrderStatus, ApiOrderStatus> ServerOrderStatusToApiOrderStatus =
        new Dictionary<OrderStatus, ApiOrderStatus>() {
          { OrderStatus.Active, ApiOrderStatus.Active },
          { OrderStatus.Canceled, ApiOrderStatus.Canceled },
          { OrderStatus.Closed, ApiOrderStatus.Closed },
          { OrderStatus.Deleted, ApiOrderStatus.Deleted },
          { OrderStatus.Delivered, ApiOrderStatus.Closed },
          { OrderStatus.ToBeProcessed, ApiOrderStatus.Canceled }
        };

    public static ApiOrderStatus ToApiOrderStatus(this OrderStatus status) {
      // The indexer throws KeyNotFoundException for any status missing from the table instead of
      // returning a default.
      return ServerOrderStatusToApiOrderStatus[status];
    }
  }
}
