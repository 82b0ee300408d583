extern alias IxteMexApiV6;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMexApiV6::IxteMex.Api.Data.Assortment;
using IxteMexApiV6::IxteMex.Api.Data.PreliminaryOrders;

namespace IxteMex.Api.V6.Data.PreliminaryOrders
{
    /// <summary>
    /// Binary formatting goes through GetObjectData and the private constructor below, so every key
    /// written there must also be read there under the same name and type.
    /// </summary>
    [Serializable]
    internal sealed class PreliminaryOrderProductItem : IPreliminaryOrderProductItem, ISerializable
    {
        public PreliminaryOrderProductItem()
        {
        }

        public IProduct Dish { get; set; }
        public decimal Amount { get; set; }
        public IProductSize ProductSize { get; set; }
        public IReadOnlyList<IPreliminaryOrderModifierItem> Modifiers { get; internal set; }

        #region Serialization

        /// <summary>
        /// Deserialization constructor. GetValue throws SerializationException when a key is
        /// absent, so data written without one of these four keys cannot be read.
        /// </summary>
        private PreliminaryOrderProductItem(SerializationInfo info, StreamingContext context)
        {
            Dish = (IProduct)info.GetValue("Dish", typeof(IProduct));
            Amount = (decimal)info.GetValue("Amount", typeof(decimal));
            ProductSize = (IProductSize)info.GetValue("ProductSize", typeof(IProductSize));
            // Only the interface type is requested, and the list's runtime type comes from the
            // stream. Because the setter is internal, this constructor is one of the few places
            // outside the assembly boundary that fills the list.
            Modifiers = (IReadOnlyList<IPreliminaryOrderModifierItem>)info.GetValue("Modifiers", typeof(IReadOnlyList<IPreliminaryOrderModifierItem>));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("Dish", Dish);
            info.AddValue("Amount", Amount);
            info.AddValue("ProductSize", ProductSize);
            info.AddValue("Modifiers", Modifiers);
        }

        #endregion
    }
}
