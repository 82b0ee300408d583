/*
 * Describes one tax category by name, VAT percent and an IsCalculated flag, and serializes the Id
 * and these three properties under matching string keys in GetObjectData and the private
 * constructor.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Taxes;

namespace IxteMex.Api.V10Preview1.Data.Taxes
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    sealed class TaxCategory : Entity, ITaxCategory, ISerializable
    {
        public TaxCategory(Guid id) : base(id){}

        public string Name { get; set; }
        /// <summary>
        /// Held as decimal, so a percent such as 20 or 10.5 round-trips exactly.
        /// </summary>
        public decimal VatPercent { get; set; }
        public bool IsCalculated { get; set; }

        #region Serialization

        /// <summary>
        /// Runs on deserialization; "Id" is read for the base constructor first and every other key
        /// must exist or GetValue throws.
        /// </summary>
        private TaxCategory(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            VatPercent = (decimal)info.GetValue("VatPercent", typeof(decimal));
            IsCalculated = (bool)info.GetValue("IsCalculated", typeof(bool));
        }
        
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if(info == null) throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("VatPercent", VatPercent);
            info.AddValue("IsCalculated", IsCalculated);
        }

        #endregion

        /// <summary>
        /// Forwards IEntity.Id to the inherited Id.
        /// </summary>
        Guid IEntity.Id { get { return Id; } }
        
    }
}
