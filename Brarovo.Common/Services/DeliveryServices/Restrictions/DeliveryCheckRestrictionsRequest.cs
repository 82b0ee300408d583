using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Brarovo.Data;

namespace Brarovo.Common.Services.DeliveryServices.Restrictions
{
    /// <summary>
    /// What a delivery order is checked against the delivery restrictions with: its sums, time,
    /// address or location, terminal and items.
    /// </summary>
    public class DeliveryCheckRestrictionsRequest
    {
        public Guid DeliveryId { get; set; }

        public Guid OrderId { get; set; }

        public DateTime DeliveryDate { get; set; }

        public bool IsCourierDelivery { get; set; }

        /// <summary>The order's sum without auto-added and delivery cost products, less discounts.</summary>
        public decimal DeliverySum { get; set; }

        public decimal DiscountSum { get; set; }

        public IDeliveryRestrictions DeliveryRestrictions { get; set; }

        public bool IsReplicationConfigured { get; set; }

        public bool IsCallCenter { get; set; }

        public bool DisableCheckRestrictions { get; set; }

        public Guid DepartmentId { get; set; }

        public Guid? DeliveryTerminalId { get; set; }

        public long SelfServiceDeliveryDuration { get; set; }

        public OrderLocation OrderLocation { get; set; }

        public ICollection<AssignationOrderItem> OrderItems { get; set; }

        /// <summary>The terminal's own delivery duration, which replaces the restrictions' one when set.</summary>
        public long? OverrideTerminalDeliveryDurationInMinutes { get; set; }

        public Guid OrderTypeId { get; set; }

        /// <summary>Null for self-service.</summary>
        public AssignationAddress DeliveryAddress { get; set; }

        /// <summary>
        /// Hex MD5 of everything the check's outcome depends on, so that an unchanged order need
        /// not be checked again (TrustLastCheck); the ids of the delivery and the order are not part of it.
        /// </summary>
        public string CalculateHash()
        {
            var text = string.Join("|", ToFullLogString(), DiscountSum.ToString(CultureInfo.InvariantCulture), DepartmentId, SelfServiceDeliveryDuration, OrderTypeId);
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
            }
        }

        public string ToShortLogString()
        {
            return string.Format(CultureInfo.InvariantCulture, "DeliveryDate={0:yyyy-MM-dd HH:mm}, IsCourierDelivery={1}, DeliverySum={2}, DeliveryTerminalId={3}, Location=({4}, {5}), Address={6}",
                DeliveryDate, IsCourierDelivery, DeliverySum, DeliveryTerminalId, OrderLocation?.Latitude, OrderLocation?.Longitude, DeliveryAddress?.Raw);
        }

        public string ToFullLogString()
        {
            var items = string.Join("; ", (OrderItems ?? new AssignationOrderItem[0]).Select(i =>
                string.Format(CultureInfo.InvariantCulture, "{0} x{1}{2}", i.Product, i.Amount,
                    i.Modifiers == null || i.Modifiers.Count == 0 ? "" : " (" + string.Join(", ", i.Modifiers.Select(m => string.Format(CultureInfo.InvariantCulture, "{0} x{1}", m.Product, m.Amount))) + ")")));
            return string.Format(CultureInfo.InvariantCulture, "{0}, StreetId={1}, House={2}, Building={3}, Index={4}, OverrideDuration={5}, Items=[{6}]",
                ToShortLogString(), DeliveryAddress?.StreetId, DeliveryAddress?.House, DeliveryAddress?.Building, DeliveryAddress?.Index, OverrideTerminalDeliveryDurationInMinutes, items);
        }
    }
}
