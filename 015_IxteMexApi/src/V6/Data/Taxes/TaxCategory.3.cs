extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
namespace IxteMex.Api.V6.Data.Taxes
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using IxteMex.Api.Data;
    using api = IxteMexApiV6::IxteMex.Api.Data.Taxes;

    /// <summary>
    /// Serializable tax category with a name and VAT rate. It uses the same ISerializable key
    /// scheme as the other entities.
    /// </summary>
    [Serializable]
    internal sealed class TaxCategory : Entity, api.ITaxCategory, ISerializable
    {
        /// <summary>
        /// Creates an instance of <see cref="TaxCategory"/>.
        /// </summary>
        /// <param name="id">The category ID</param>
        public TaxCategory(Guid id) : base(id) { }

        #region Implementation of ITaxCategory

        /// <summary>
        /// Tax category's name.
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// Value added tax rate.
        /// </summary>
        public Decimal VatPercent { get; set; }

        #endregion
        
        /// <summary>
        /// Deserialization constructor; VatPercent is restored as Decimal, so the stored rate keeps
        /// its exact value.
        /// </summary>
        private TaxCategory(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (String)info.GetValue("Name", typeof(String));
            VatPercent = (Decimal)info.GetValue("VatPercent", typeof(Decimal));
        }

        /// <summary>
        /// see <see cref="ISerializable.GetObjectData"/>
        /// </summary>
        /// <param name="info">see <see cref="ISerializable.GetObjectData"/></param>
        /// <param name="context">see <see cref="ISerializable.GetObjectData"/></param>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The keys written here must match the ones read by the private constructor.
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("VatPercent", VatPercent);
        }
    }
}
