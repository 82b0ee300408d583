/*
 * Holds a tax category's name, VAT percent and calculation flag as a serializable entity
 * identified by its Entity base Id. GetObjectData writes the Id and the three properties by name,
 * and the private constructor reads the same names back as the same types.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMex.Api.Data;

namespace IxteMex.Api.V9.Data.Taxes
{
    [Serializable]
    internal sealed class TaxCategory : Entity, IxteMexApiV9::IxteMex.Api.Data.Taxes.ITaxCategory, ISerializable, IEntity
    {
        /// <inheritdoc />
        public TaxCategory(Guid id) : base(id)
        {
        }

        #region ITaxCategory members

        /// <inheritdoc />
        public string Name { get; set; }

        /// <inheritdoc />
        public decimal VatPercent { get; set; }

        /// <inheritdoc />
        public bool IsCalculated { get; set; }

        #endregion

        #region ISerializable members

        /// <summary>
        /// The Id is read in the base call, so Entity is set before the properties. A VAT percent
        /// written as the decimal 20 reads back as 20.
        /// </summary>
        private TaxCategory(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            VatPercent = (decimal)info.GetValue("VatPercent", typeof(decimal));
            IsCalculated = (bool)info.GetValue("IsCalculated", typeof(bool));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info is rejected before any key is added.
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("VatPercent", VatPercent);
            info.AddValue("IsCalculated", IsCalculated);
        }

        Guid IEntity.Id => Id;

        #endregion

    }
}
