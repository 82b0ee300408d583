/*
 * Holds one coupon's series, number and applied flag, and implements ISerializable so a formatter
 * can copy it. GetObjectData writes the three values under their property names, and the private
 * constructor reads them back under the same names, so the two methods must stay in step.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using IxteMexApiV10::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10Preview2.Data.Orders
{
    using IxteMexApiV10::IxteMex.Api;
    [Serializable]
    internal sealed class BraratroCard51CouponInfo : IBraratroCard51CouponInfo, ISerializable
    {
        public BraratroCard51CouponInfo()
        {
        }
        
        /// <inheritdoc />
        public string Series { get; set; }
        
        /// <inheritdoc />
        public string Number { get; set; }
        
        /// <inheritdoc />
        public bool Applied { get; set; }

        #region Serialization

        /// <summary>
        /// The formatter calls this constructor on deserialization. GetValue throws if a key is
        /// absent, so data lacking any of the three names cannot be read.
        /// </summary>
        BraratroCard51CouponInfo(SerializationInfo info, StreamingContext context)
        {
            Series = (string) info.GetValue(nameof(Series), typeof (string));
            Number = (string) info.GetValue(nameof(Number), typeof (string));
            Applied = (bool) info.GetValue(nameof(Applied), typeof (bool));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand,
            Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));

            info.AddValue(nameof(Series), Series);
            info.AddValue(nameof(Number), Number);
            info.AddValue(nameof(Applied), Applied);
        }
        
        #endregion
    }
}
