/*
 * Pairs a barcode string with a container reference and carries both through custom serialization.
 * GetObjectData writes two named entries and the private constructor reads the same names back, so
 * those key strings are the contract between the two methods.
 */
extern alias IxteMexApiV7;
#pragma warning disable 1591

using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V7.Data.Assortment
{
    [Serializable]
    internal sealed class BarcodeContainer : IxteMexApiV7::IxteMex.Api.Data.Assortment.IBarcodeContainer, ISerializable
    {
        public BarcodeContainer()
        {
        }

        public string Barcode { get; set; }

        public IxteMexApiV7::IxteMex.Api.Data.Assortment.IContainer Container { get; set; }

        private BarcodeContainer(SerializationInfo info, StreamingContext context)
		{
		    // GetValue finds entries by name, so the read order need not match the write order. A
		    // key that is absent from the stream throws SerializationException.
		    Barcode = (string) info.GetValue("Barcode", typeof (string));
            Container = (IxteMexApiV7::IxteMex.Api.Data.Assortment.IContainer) info.GetValue("Container", typeof (IxteMexApiV7::IxteMex.Api.Data.Assortment.IContainer));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			info.AddValue("Barcode", Barcode);
			info.AddValue("Container", Container);
		}
    }
}
