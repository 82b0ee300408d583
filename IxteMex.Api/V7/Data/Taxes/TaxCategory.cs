/*
 * Holds a VAT category as a name and a decimal percentage, and carries both through ISerializable
 * together with the Id. GetObjectData and the private constructor must use the same three keys.
 * The constructor resolves Id first because the base constructor needs it.
 */
extern alias IxteMexApiV7;
#region using

using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMexApiV7::IxteMex.Api.UI;

#endregion

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V7.Data.Taxes
{
    /// <summary>
    /// Категория НДС
    /// </summary>
    [Serializable]
    internal sealed class TaxCategory : Api.Data.Entity, IxteMexApiV7::IxteMex.Api.Data.Taxes.ITaxCategory, ISerializable, IxteMexApiV7::IxteMex.Api.Data.Common.IEntity
    {
        #region Constructor

        /// <summary>
        /// VatPercent starts at 0 and Name at null until they are assigned.
        /// </summary>
        public TaxCategory(Guid id) :
            base(id)
        {
            // Пусто
        }

        #endregion

        #region Public members

        /// <summary>
        /// Название.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Процент НДС.
        /// </summary>
        public decimal VatPercent { get; set; }

        #endregion

        #region ISerializable Implementation

        private TaxCategory(SerializationInfo info, StreamingContext context) :
            base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            // The decimal is restored exactly as stored, so a percentage such as 20 comes back as
            // exactly 20, with no binary rounding.
            VatPercent = (decimal)info.GetValue("VatPercent", typeof(decimal));
        }

        /// <summary>
        /// Метод, вызываемый для сериализации объекта.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Rejects a null info before anything is written, so no partial data is added.
            if (info == null)
            {
                throw new ArgumentNullException(@"info");
            }

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("VatPercent", VatPercent);
        }

        #endregion

        #region IEntity Implementation

        /// <summary>
        /// Returns the inherited Id for callers that hold the V7 IEntity interface.
        /// </summary>
        Guid IxteMexApiV7::IxteMex.Api.Data.Common.IEntity.Id
        {
            get { return Id; }
        }

        #endregion
    }
}
