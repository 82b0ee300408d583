/*
 * Holds a product reference and a flag for a kitchen order modifier, and round-trips both through
 * ISerializable under the keys "AmountIndependentOfParentAmount" and "Product", which the private
 * constructor reads back.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Kitchen;

namespace IxteMex.Api.V10Preview2.Data.Kitchen
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Модификатор кухонного заказа с нулевым количеством
    /// </summary>
    [Serializable]
    sealed class KitchenOrderZeroAmountModifierData : IKitchenOrderZeroAmountModifierData, ISerializable
    {
        /// <inheritdoc />
        public KitchenOrderZeroAmountModifierData()
        {
        }

        /// <inheritdoc />
        public bool AmountIndependentOfParentAmount { get; set; }

        /// <inheritdoc />
        public IProduct Product { get; set; }

        #region Сериализация и десериализация

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
            // Product is written as an object reference, so the formatter serializes its runtime
            // type along with this object; that type must be serializable, and null stays null.
            info.AddValue("Product", Product);
        }

        /// <summary>
        /// Reached only by the formatter through reflection; a missing key makes GetValue throw
        /// SerializationException.
        /// </summary>
        KitchenOrderZeroAmountModifierData(SerializationInfo info, StreamingContext context)
        {
            AmountIndependentOfParentAmount = (bool)info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
        }

        #endregion
    }
}
