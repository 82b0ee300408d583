/*
 * Groups fixed child modifiers under a product group with a minimum and maximum amount, and
 * serializes them by hand. The constructor starts Items as an empty list behind a private setter,
 * so callers add and remove children rather than replacing the list. GetObjectData writes the
 * group, the list and both amounts under named keys, and the private constructor reads them back.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV4::IxteMex.Api.V4.Data.Assortment;

namespace IxteMex.Api.V4.Data.Orders
{
    [Serializable]
    sealed class FixedGroupModifier : IFixedGroupModifier, ISerializable
    {
        public FixedGroupModifier()
        {
            Items = new List<IFixedChildModifier>();
        }

        public IProductGroup ProductGroup { get; set; }

        public List<IFixedChildModifier> Items { get; private set; }

        public int MinimumAmount { get; set; }

        public int MaximumAmount { get; set; }

        /// <summary>
        /// ISerializable constructor to enable serialization/deserialization for Remoting calls
        /// </summary>
        private FixedGroupModifier(SerializationInfo info, StreamingContext context)
        {
            ProductGroup = (IProductGroup)info.GetValue("ProductGroup", typeof(IProductGroup));
            // The stored list becomes Items directly. Each element that is a FixedChildModifier is
            // rebuilt through that class's own deserializing constructor.
            Items = (List<IFixedChildModifier>)info.GetValue("Items", typeof(List<IFixedChildModifier>));
            MinimumAmount = (int)info.GetValue("MinimumAmount", typeof(int));
            MaximumAmount = (int)info.GetValue("MaximumAmount", typeof(int));
        }

        /// <summary>
        /// ISerializable implementation to enable serialization/deserialization for Remoting calls
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("ProductGroup", ProductGroup);
            info.AddValue("Items", Items);
            info.AddValue("MinimumAmount", MinimumAmount);
            info.AddValue("MaximumAmount", MaximumAmount);
        }
    }
}
