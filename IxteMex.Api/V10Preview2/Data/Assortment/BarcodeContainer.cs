/*
 * Pairs a barcode string with an IContainer and round-trips both through ISerializable:
 * GetObjectData writes them under the keys "Barcode" and "Container", and the private constructor
 * reads the same keys back, so both sides must change together.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V10Preview2.Data.Assortment
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Штриход, привязанный к упаковке
    /// </summary>
    [Serializable]
    sealed class BarcodeContainer : IBarcodeContainer, ISerializable
    {
        /// <inheritdoc />
        public BarcodeContainer()
        {
        }

        /// <inheritdoc />
        public string Barcode { get; set; }

        /// <inheritdoc />
        public IContainer Container { get; set; }

        #region Сериализация и десериализация

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("Barcode", Barcode);
            // Container is written as an object reference, so the formatter serializes whatever
            // concrete IContainer is set, and that runtime type must itself be serializable; a
            // null Container is stored and restored as null.
            info.AddValue("Container", Container);
        }

        /// <summary>
        /// Reached only by the formatter through reflection; GetValue throws SerializationException
        /// if either key is missing from the stored data.
        /// </summary>
        BarcodeContainer(SerializationInfo info, StreamingContext context)
        {
            Barcode = (string)info.GetValue("Barcode", typeof(string));
            Container = (IContainer)info.GetValue("Container", typeof(IContainer));
        }

        #endregion
    }
}
