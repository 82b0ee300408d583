using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Kitchen;

namespace IxteMex.Api.V10.Data.Kitchen
{
    /// <summary>
    /// Minimal modifier record with only the amount-independence flag and the product. It has no
    /// amount field, so nothing but these two values crosses the boundary.
    /// </summary>
    [Serializable]
    internal sealed class KitchenOrderZeroAmountModifierData : IxteMex.Api.Data.Kitchen.IKitchenOrderZeroAmountModifierData, ISerializable
    {
        /// <summary>
        /// A parameterless constructor for building the object in code; the private one below is
        /// used only when rebuilding from serialization data.
        /// </summary>
        public KitchenOrderZeroAmountModifierData()
        {
        }

        #region IKitchenOrderZeroAmountModifierData Members

        // Признак того, является ли количество модификатора независимым от количества заказанного блюда: если true, то количество модификатора не зависит от количества заказанного блюда, если false - зависит
        public bool AmountIndependentOfParentAmount { get; set; }

        // Модификатор
        public IProduct Product { get; set; }

        #endregion

        #region ISerializable
        /// <summary>
        /// Для десериализации.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        private KitchenOrderZeroAmountModifierData(SerializationInfo info, StreamingContext context)
        {
            // Both keys must be present in the data. A missing one throws rather than defaulting
            // to false or null.
            AmountIndependentOfParentAmount = (bool)info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
        }

        /// <summary>
        /// Заполняет SerializationInfo данными, необходимыми для сериализации.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Same null guard as the other data objects, so a null info fails with a clear
            // argument error.
            if (info == null) {
                throw new ArgumentNullException("info");
            }
            info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
            info.AddValue("Product", Product);
        }
        #endregion
    }
}
