/*
 * Holds one coupon's series, number and applied flag and carries them through .NET runtime
 * serialization: GetObjectData writes the three values under fixed keys, and the private
 * constructor reads the same keys back.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using IxteMexApiV9::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V9.Data.Orders
{
    [Serializable]
    internal sealed class BraratroCard51CouponInfo : IBraratroCard51CouponInfo, ISerializable
    {
        public BraratroCard51CouponInfo()
        {
        }

        // <inheritdoc />
        public string Series { get; set; }

        // <inheritdoc />
        public string Number { get; set; }

        // <inheritdoc />
        public bool Applied { get; set; }

        #region Serialization members

        /// <summary>
        /// The formatter reaches this private constructor through reflection. GetValue throws
        /// SerializationException when a key is absent, so a stream written without Applied fails
        /// instead of leaving the flag false.
        /// </summary>
        private BraratroCard51CouponInfo(SerializationInfo info, StreamingContext context)
        {
            Series = (string)info.GetValue("Series", typeof(string));
            Number = (string)info.GetValue("Number", typeof(string));
            Applied = (bool)info.GetValue("Applied", typeof(bool));
        }

        [System.Security.Permissions.SecurityPermission(
            System.Security.Permissions.SecurityAction.LinkDemand,
            Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info is rejected before any value is written.
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Series", Series);
            info.AddValue("Number", Number);
            info.AddValue("Applied", Applied);
        }

        #endregion
    }
}
