/*
 * Pairs a barcode string with an IContainer and carries both through .NET runtime serialization.
 * GetObjectData writes the two values under fixed keys, and the private constructor reads them
 * back under the same keys, so the formatter can rebuild the object.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V10Preview1.Data.Assortment
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    // Декоратор, не привязанный к конкретному объекту. Нельзя использовать в справочниках.
    [Serializable]
    internal sealed class BarcodeContainer : IBarcodeContainer, ISerializable
    {
        public BarcodeContainer()
        {
        }

        #region IBarcodeContainer Members

        public string Barcode { get; set; }

        public IContainer Container { get; set; }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// The formatter calls this, not ordinary code. The keys and types read here must match
        /// those written in GetObjectData, because a missing key makes GetValue throw.
        /// </summary>
        private BarcodeContainer(SerializationInfo info, StreamingContext context)
        {
            Barcode = (string) info.GetValue("Barcode", typeof(string));
            Container = (IContainer) info.GetValue("Container", typeof(IContainer));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("Barcode", Barcode);
            info.AddValue("Container", Container);
        }

        #endregion
    }
}
