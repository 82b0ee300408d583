/*
 * Holds one coupon's series, number and applied flag, and writes them to a SerializationInfo and
 * reads them back under keys equal to the property names. A formatter round-trips the object by
 * calling GetObjectData and then the private constructor.
 */
using System;
using IxteMex.Api.Data.Orders;
using System.Runtime.Serialization;

namespace IxteMex.Api.V10.Data.Orders
{
    [Serializable]
    internal sealed class BraratroCard51CouponInfo : IBraratroCard51CouponInfo, ISerializable
    {
        public BraratroCard51CouponInfo()
        {
        }

        public string Series { get; set; }

        public string Number { get; set; }

        public bool Applied { get; set;  }

        /// <summary>
        /// The formatter calls this on deserialization. Each key must match one written in
        /// GetObjectData or GetValue throws, so renaming a property changes its key.
        /// </summary>
        BraratroCard51CouponInfo(
            SerializationInfo info,
            StreamingContext context)
        {
            Series = (string)info.GetValue(nameof(Series), typeof(string));
            Number = (string)info.GetValue(nameof(Number), typeof(string));
            Applied = (bool)info.GetValue(nameof(Applied), typeof(bool));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            info.AddValue(nameof(Series), Series);
            info.AddValue(nameof(Number), Number);
            info.AddValue(nameof(Applied), Applied);
        }
    }
}
