/*
 * Describes a simple modifier: a link to a modifier product with amount bounds, a default amount,
 * a free-of-charge amount, a menu index and a flag about the parent amount. It does not derive
 * from the entity base, so no Id is serialized, and it has a public parameterless constructor.
 * GetObjectData writes seven keys, and the private constructor reads the same keys back.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Attributes.JetBrains;

namespace IxteMex.Api.V8.Data.Assortment
{
    [Serializable]
    internal sealed class SimpleModifier : IxteMexApiV8::IxteMex.Api.Data.Assortment.ISimpleModifier, ISerializable
    {
        public SimpleModifier()
        {
        }

        public bool AmountIndependentOfParentAmount { get; set; }

        /// <summary>
        /// Product is kept as a reference and serialized with the modifier; null stays null.
        /// </summary>
        [CanBeNull, ValidateObject(ValidateNullProperty = true)]
        public IxteMexApiV8::IxteMex.Api.Data.Assortment.IProduct Product { get; set; }

        /// <summary>
        /// The four amounts are independent ints, and nothing here keeps MinimumAmount at or below
        /// DefaultAmount or MaximumAmount. Values such as 0, 1 and 3 for minimum, default and
        /// maximum round-trip exactly as set, as would any other combination.
        /// </summary>
        public int MinimumAmount { get; set; }
        public int MaximumAmount { get; set; }
        public int DefaultAmount { get; set; }
        public int FreeOfChargeAmount { get; set; }

        public int MenuIndex { get; set; }

        private SimpleModifier(SerializationInfo info, StreamingContext context)
        {
            AmountIndependentOfParentAmount = (bool) info.GetValue("AmountIndependentOfParentAmount", typeof (bool));
            Product = (IxteMexApiV8::IxteMex.Api.Data.Assortment.IProduct) info.GetValue("Product", typeof (IxteMexApiV8::IxteMex.Api.Data.Assortment.IProduct));
            MinimumAmount = (int) info.GetValue("MinimumAmount", typeof (int));
            MaximumAmount = (int) info.GetValue("MaximumAmount", typeof (int));
            DefaultAmount = (int) info.GetValue("DefaultAmount", typeof (int));
            FreeOfChargeAmount = (int) info.GetValue("FreeOfChargeAmount", typeof (int));
            MenuIndex = (int) info.GetValue("MenuIndex", typeof (int));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)                throw new ArgumentNullException("info");
            info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
            info.AddValue("Product", Product);
            info.AddValue("MinimumAmount", MinimumAmount);
            info.AddValue("MaximumAmount", MaximumAmount);
            info.AddValue("DefaultAmount", DefaultAmount);
            info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
            info.AddValue("MenuIndex", MenuIndex);
        }
    }
}
