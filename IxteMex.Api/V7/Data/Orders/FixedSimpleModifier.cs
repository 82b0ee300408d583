/*
 * Describes a fixed modifier bound to one product, held as a serializable value. It carries amount
 * limits, a default and a free-of-charge amount, a parent-independence flag and a MenuIndex. The
 * private constructor and GetObjectData move the seven properties through seven entries with
 * matching names, so a new property has to be added to both methods under one key.
 */
extern alias IxteMexApiV7;
namespace IxteMex.Api.V7.Data.Orders
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using IxteMexApiV7::IxteMex.Api.Data.Assortment;
    using IxteMexApiV7::IxteMex.Api.Data.Orders;

    [Serializable]
    internal sealed class FixedSimpleModifier : IFixedSimpleModifier
    {
        /// <summary>
        /// Every amount and MenuIndex start at 0, the flag at false and Product at null until a
        /// caller sets them.
        /// </summary>
        public FixedSimpleModifier()
        {
        }

        #region IFixedSimpleModifier Members

        public IProduct Product { get; set; }

        public int MinimumAmount { get; set; }

        public int MaximumAmount { get; set; }

        public int DefaultAmount { get; set; }

        public int FreeOfChargeAmount { get; set; }

        public bool AmountIndependentOfParentAmount { get; set; }

        /// <summary>
        /// Stored as given, with no check of its range or of its uniqueness among other modifiers.
        /// </summary>
        public int MenuIndex { get; set; }

        #endregion

        #region ISerializable members

        private FixedSimpleModifier(SerializationInfo info, StreamingContext context)
        {
            Product = (IProduct)info.GetValue( "Product", typeof(IProduct));
            MinimumAmount = (int)info.GetValue( "MinimumAmount", typeof(int));
            MaximumAmount = (int)info.GetValue( "MaximumAmount", typeof(int));
            DefaultAmount = (int)info.GetValue( "DefaultAmount", typeof(int));
            FreeOfChargeAmount = (int)info.GetValue( "FreeOfChargeAmount", typeof(int));
            AmountIndependentOfParentAmount = (bool)info.GetValue( "AmountIndependentOfParentAmount", typeof(bool));
            // Data that holds no MenuIndex entry fails here, because GetValue throws
            // SerializationException for a name it cannot find.
            MenuIndex = (int)info.GetValue( "MenuIndex", typeof(int));
        }

        [SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData( SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException( "info");
            }

            info.AddValue( "Product", Product);
            info.AddValue( "MinimumAmount", MinimumAmount);
            info.AddValue( "MaximumAmount", MaximumAmount);
            info.AddValue( "DefaultAmount", DefaultAmount);
            info.AddValue( "FreeOfChargeAmount", FreeOfChargeAmount);
            info.AddValue( "AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
            info.AddValue( "MenuIndex", MenuIndex);
        }

        #endregion
    }
}
