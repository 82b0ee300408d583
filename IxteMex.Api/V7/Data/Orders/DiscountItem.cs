/*
 * Carries a discount type and a selective-application flag as a serializable value object, writing
 * and reading both under fixed names so that the two serialization members stay in step.
 */
extern alias IxteMexApiV7;
namespace IxteMex.Api.V7.Data.Orders
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using IxteMexApiV7::IxteMex.Api.Data.Orders;

    [Serializable]
    internal sealed class DiscountItem : IDiscountItem
    {
        public DiscountItem()
        {
        }

        #region IDiscountItem Members

        public IDiscountType DiscountType { get; set; }

        public bool IsSelectivelyApplied { get; set; }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Reads the entries GetObjectData writes, matched by name, so renaming a key in only one
        /// of the two methods makes GetValue throw SerializationException on every later read.
        /// </summary>
        private DiscountItem(SerializationInfo info, StreamingContext context)
        {
            DiscountType = (IDiscountType)info.GetValue( "DiscountType", typeof (IDiscountType));
            IsSelectivelyApplied = (bool)info.GetValue( "IsSelectivelyApplied", typeof(bool));
        }

        /// <summary>
        /// LinkDemand asks only the immediate caller for serialization formatter permission, and
        /// the check runs when the call is linked, not on each call.
        /// </summary>
        [SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData( SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException( "info");
            }

            info.AddValue( "DiscountType", DiscountType);
            info.AddValue( "IsSelectivelyApplied", IsSelectivelyApplied);
        }

        #endregion
    }
}
