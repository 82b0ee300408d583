/*
 * Describes one local tax for the V10 ILocalTaxInfo contract: its name, whether it is already
 * included in the price, its sum and percent, and an optional VAT sum and percent.
 * OrderCompoundItemComponent, OrderModifierItem and RemovedOrderItem each keep a LocalTaxes list
 * of this interface. Serialization writes six named values, and the private constructor restores
 * them under the same names.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;

using IxteMexApiV10::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10Preview2.Data.Orders
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Информация о местном налоге
    /// </summary>
    [Serializable]
    internal sealed class LocalTaxInfo : ILocalTaxInfo, ISerializable
    {
        public LocalTaxInfo() { }

        public string Name { get; set; }

        public bool IsIncludedInPrice { get; set; }

        public decimal Sum { get; set; }

        public decimal Percent { get; set; }

        /// <summary>
        /// VatSum and VatPercent are nullable: a null is written as a null entry and read back as
        /// null, while a value such as 20 is read back as 20.
        /// </summary>
        public decimal? VatSum { get; set; }

        public decimal? VatPercent { get; set; }


        #region Serialization & Deserialization
        
        private LocalTaxInfo(SerializationInfo info, StreamingContext context)
        {
            // Name may be null, and the string cast passes a stored null through unchanged.
            Name = (string)info.GetValue("Name", typeof(string));
            IsIncludedInPrice = (bool)info.GetValue("IsIncludedInPrice", typeof(bool));
            Sum = (decimal)info.GetValue("Sum", typeof(decimal));
            Percent = (decimal)info.GetValue("Percent", typeof(decimal));
            VatSum = (decimal?)info.GetValue("VatSum", typeof(decimal?));
            VatPercent = (decimal?)info.GetValue("VatPercent", typeof(decimal?));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }
            info.AddValue("Name", Name);
            info.AddValue("IsIncludedInPrice", IsIncludedInPrice);
            info.AddValue("Sum", Sum);
            info.AddValue("Percent", Percent);
            info.AddValue("VatSum", VatSum);
            info.AddValue("VatPercent", VatPercent);
        }
        #endregion
    }
}
