/*
 * Maps an optional tax category id and a tax percent to the tax identifier a fiscal register uses,
 * and serializes the three values by hand. It has no Id of its own.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;

namespace IxteMex.Api.V10Preview1.Data.Device
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    sealed class TaxCategoryToFiscalRegisterTaxItem : ITaxCategoryToFiscalRegisterTaxItem, ISerializable
    {
        public TaxCategoryToFiscalRegisterTaxItem()
        {
        }

        /// <summary>
        /// Nullable, so a mapping can exist without a category; null survives serialization as
        /// null.
        /// </summary>
        public Guid? TaxCategoryId { get; set; }

        public decimal TaxPercent { get; set; }

        public string TaxId { get; set; }

        #region Serialization

        private TaxCategoryToFiscalRegisterTaxItem(SerializationInfo info, StreamingContext context)
        {
            TaxCategoryId = (Guid?)info.GetValue("TaxCategoryId", typeof(Guid?));
            // The percent is kept as decimal, so its exact value is restored without binary
            // rounding.
            TaxPercent = (decimal)info.GetValue("TaxPercent", typeof(decimal));
            TaxId = (string)info.GetValue("TaxId", typeof(string));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");

            info.AddValue("TaxCategoryId", TaxCategoryId);
            info.AddValue("TaxPercent", TaxPercent);
            info.AddValue("TaxId", TaxId);
        }

        #endregion
    }
}
