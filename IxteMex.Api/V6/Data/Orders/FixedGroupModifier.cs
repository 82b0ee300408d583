extern alias IxteMexApiV6;
namespace IxteMex.Api.V6.Data.Orders
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using IxteMexApiV6::IxteMex.Api.Data.Assortment;
    using IxteMexApiV6::IxteMex.Api.Data.Orders;

    /// <summary>
    /// A group of modifier choices with shared amount limits over its child entries.
    /// </summary>
    [Serializable]
    internal sealed class FixedGroupModifier : IFixedGroupModifier
    {
        public FixedGroupModifier()
        {
        }

        #region IFixedGroupModifier Members

        public IProductGroup ProductGroup { get; set; }

        /// <summary>
        /// Items can be set only inside this assembly. A null list is written as null and restored
        /// as null, not as an empty list.
        /// </summary>
        public IReadOnlyList<IFixedChildModifier> Items { get; internal set; }

        public int MinimumAmount { get; set; }

        public int MaximumAmount { get; set; }

        #endregion

        #region ISerializable members

        /// <summary>
        /// The four keys read here must match those written in GetObjectData exactly.
        /// </summary>
        private FixedGroupModifier(SerializationInfo info, StreamingContext context)
        {
            ProductGroup = (IProductGroup)info.GetValue( "ProductGroup", typeof(IProductGroup));
            Items = (IReadOnlyList<IFixedChildModifier>)info.GetValue( "Items", typeof(IReadOnlyList<IFixedChildModifier>));
            MinimumAmount = (int)info.GetValue( "MinimumAmount", typeof(int));
            MaximumAmount = (int)info.GetValue( "MaximumAmount", typeof(int));
        }

        [SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData( SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException( "info");
            }

            info.AddValue( "ProductGroup", ProductGroup);
            info.AddValue( "Items", Items);
            info.AddValue( "MinimumAmount", MinimumAmount);
            info.AddValue( "MaximumAmount", MaximumAmount);
        }

        #endregion
    }
}
