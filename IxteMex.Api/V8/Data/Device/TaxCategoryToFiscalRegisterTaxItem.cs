/*
 * Maps a tax category and tax percent to a fiscal register's tax identifier, and carries the
 * mapping through .NET runtime serialization. It does not derive from Entity, so no Id is written
 * or read. The private constructor restores the three keys that GetObjectData writes.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMexApiV8::IxteMex.Api.Data.Device;
using IxteMexApiV8::IxteMex.Api.Data.Taxes;

namespace IxteMex.Api.V8.Data.Device
{
    [Serializable]
    internal sealed class TaxCategoryToFiscalRegisterTaxItem : ITaxCategoryToFiscalRegisterTaxItem, ISerializable
    {

        public TaxCategoryToFiscalRegisterTaxItem()
        {
        }

        public Guid? TaxCategoryId { get; set; }

        public decimal TaxPercent { get; set; }

        public string TaxId { get; set; }

        private TaxCategoryToFiscalRegisterTaxItem(SerializationInfo info, StreamingContext context)
        {
            // TaxCategoryId is nullable, so a null category survives the round trip as null
            // instead of becoming Guid.Empty.
            TaxCategoryId = (Guid?) info.GetValue("TaxCategoryId", typeof(Guid?));
            TaxPercent = (decimal)info.GetValue("TaxPercent", typeof(decimal));
            TaxId = (string)info.GetValue("TaxId", typeof(string));            
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("TaxCategoryId", TaxCategoryId);
            info.AddValue("TaxPercent", TaxPercent);
            info.AddValue("TaxId", TaxId);            
        }
    }
}
