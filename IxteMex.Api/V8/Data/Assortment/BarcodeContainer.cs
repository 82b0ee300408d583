/*
 * Holds a barcode string paired with a container and makes the pair round-trip through .NET
 * ISerializable formatting. GetObjectData writes both values under fixed keys, and the private
 * constructor reads them back under the same keys, so renaming a key on one side alone breaks
 * deserialization.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Attributes.JetBrains;

namespace IxteMex.Api.V8.Data.Assortment
{
    [Serializable]
    internal sealed class BarcodeContainer : IxteMexApiV8::IxteMex.Api.Data.Assortment.IBarcodeContainer, ISerializable
    {
        /// <summary>
        /// Leaves Barcode and Container null until they are assigned; this constructor does not
        /// apply the NotNull markings.
        /// </summary>
        public BarcodeContainer()
        {
        }

        [NotNull, ValidateNotNullOrWhitespace]
        public string Barcode { get; set; }
        [NotNull, ValidateObject]
        public IxteMexApiV8::IxteMex.Api.Data.Assortment.IContainer Container { get; set; }

        private BarcodeContainer(SerializationInfo info, StreamingContext context)
        {
            Barcode = (string) info.GetValue("Barcode", typeof(string));
            Container = (IxteMexApiV8::IxteMex.Api.Data.Assortment.IContainer) info.GetValue("Container", typeof(IxteMexApiV8::IxteMex.Api.Data.Assortment.IContainer));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));
            info.AddValue("Barcode", Barcode);
            info.AddValue("Container", Container);
        }
    }
}
