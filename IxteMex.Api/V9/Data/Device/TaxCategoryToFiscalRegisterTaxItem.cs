/*
 * Maps a tax category id and percent to a fiscal register tax id, and serializes the three values
 * by name with no Entity base or Id.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V9.Data.Device
{
    [Serializable]
    internal sealed class TaxCategoryToFiscalRegisterTaxItem : IxteMexApiV9::IxteMex.Api.Data.Device.ITaxCategoryToFiscalRegisterTaxItem, ISerializable
    {
        /// <inheritdoc />
        public TaxCategoryToFiscalRegisterTaxItem()
        {
        }

        /// <inheritdoc />
        public Guid? TaxCategoryId { get; set; }

        /// <inheritdoc />
        public decimal TaxPercent { get; set; }

        /// <inheritdoc />
        public string TaxId { get; set; }

        /// <summary>
        /// A category id that was null when written was stored as a null entry and reads back as
        /// null, while a set id unboxes to the same Guid?.
        /// </summary>
        private TaxCategoryToFiscalRegisterTaxItem(SerializationInfo info, StreamingContext context)
        {
            TaxCategoryId = (Guid?)info.GetValue("TaxCategoryId", typeof(Guid?));
            TaxPercent = (decimal)info.GetValue("TaxPercent", typeof(decimal));
            TaxId = (string)info.GetValue("TaxId", typeof(string));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            // These three names must match the ones read in the private constructor.
            info.AddValue("TaxCategoryId", TaxCategoryId);
            info.AddValue("TaxPercent", TaxPercent);
            info.AddValue("TaxId", TaxId);
        }
    }
}
