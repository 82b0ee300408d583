/*
 * Wraps a single product group as a quick-menu entry and round-trips that one reference through
 * formatter serialization under the key "ProductGroup".
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V8.Data.Assortment
{
    [Serializable]
    internal sealed class QuickMenuProductGroupItem : IQuickMenuProductGroupItem, ISerializable
    {
        public QuickMenuProductGroupItem()
        {
        }

        /// <summary>
        /// May be null: GetObjectData writes whatever reference is set, and the constructor
        /// restores it, null included.
        /// </summary>
        public IProductGroup ProductGroup { get; set; }

        #region Serialize/deserialize

        private QuickMenuProductGroupItem(SerializationInfo info, StreamingContext context)
        {
            ProductGroup = (IProductGroup)info.GetValue("ProductGroup", typeof(IProductGroup));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Rejecting a null info first makes misuse fail with ArgumentNullException rather than
            // with a NullReferenceException inside AddValue.
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            info.AddValue("ProductGroup", ProductGroup);
        }

        #endregion
    }
}
