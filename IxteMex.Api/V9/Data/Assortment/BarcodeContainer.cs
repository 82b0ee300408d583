/*
 * Pairs a barcode string with an IContainer and carries both through custom ISerializable
 * serialization. GetObjectData writes them under the keys "Barcode" and "Container", and the
 * private constructor reads those same keys when a formatter rebuilds the object.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V9.Data.Assortment
{
    [Serializable]
    sealed class BarcodeContainer : IBarcodeContainer, ISerializable
    {
        public BarcodeContainer() { }

        public string Barcode { get; set; }

        public IContainer Container { get; set; }

        /// <summary>
        /// The formatter calls this, not application code. The stored container is rebuilt through
        /// its own serialization and must still implement IContainer for the cast to succeed.
        /// </summary>
        BarcodeContainer(SerializationInfo info, StreamingContext context)
        {
            Barcode = (string)info.GetValue("Barcode", typeof(string));
            Container = (IContainer)info.GetValue("Container", typeof(IContainer));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("Barcode", Barcode);
            info.AddValue("Container", Container);
        }
    }
}
