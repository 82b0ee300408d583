/*
 * Pairs one barcode string with the container it identifies and carries both through .NET runtime
 * serialization by hand. GetObjectData writes the keys Barcode and Container, and the private
 * constructor reads the same keys back, so the two key lists must stay identical.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V10.Data.Assortment
{
    /// <summary>
    /// With ISerializable, the formatter calls GetObjectData and the private constructor instead of
    /// copying fields one by one.
    /// </summary>
    [Serializable()]
    internal sealed class BarcodeContainer : IxteMex.Api.Data.Assortment.IBarcodeContainer, ISerializable
    {
        public BarcodeContainer()
        {
        }

        #region IBarcodeContainer Members

        // Баркод
        public string Barcode { get; set; }

        // Упаковка
        public IContainer Container { get; set; }

        #endregion

        #region ISerializable
        /// <summary>
        /// Для десериализации.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        private BarcodeContainer(SerializationInfo info, StreamingContext context)
        {
            Barcode = (string)info.GetValue("Barcode", typeof(string));
            // The stored object keeps its own runtime type, such as Container, which is serialized
            // through its own GetObjectData; a null Container is written and read back as null.
            Container = (IContainer)info.GetValue("Container", typeof(IContainer));
        }

        /// <summary>
        /// Заполняет SerializationInfo данными, необходимыми для сериализации.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) {
                throw new ArgumentNullException("info");
            }
            info.AddValue("Barcode", Barcode);
            info.AddValue("Container", Container);
        }
        #endregion
    }
}
