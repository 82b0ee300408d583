/*
 * Describes a currency entity with a Guid identity, an ISO name, two short names and a display
 * flag. GetObjectData writes five name-keyed values and the private constructor reads them back,
 * giving Id to the base constructor before setting the rest. Nothing here checks that the names
 * are filled or consistent with each other.
 */
using System;

namespace IxteMex.Api.V10.Data.Payments
{
	[Serializable]
    sealed class AdditionalCurrency : IxteMex.Api.Data.Entity, IxteMex.Api.Data.Payments.IAdditionalCurrency
    {
        public AdditionalCurrency(Guid id) : base(id) { }
        
        public string IsoName { get; set; }

        public string ShortNameForGui { get; set; }

        public string ShortName { get; set; }

        public bool ShowCurrency { get; set; }

        #region Implementation of ISerializable
        /// <summary>
        /// Each GetValue looks its key up by name, so the read order need not match the write
        /// order, but every key must be present.
        /// </summary>
        private AdditionalCurrency(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            :base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            IsoName = (string)info.GetValue("IsoName", typeof(string));
            ShortNameForGui = (string)info.GetValue("ShortNameForGui", typeof(string));
            ShortName = (string)info.GetValue("ShortName", typeof(string));
            // A bool is always written, so the unboxing cast has a value to read.
            ShowCurrency = (bool)info.GetValue("ShowCurrency", typeof(bool));
        }

        /// <summary>
        /// LinkDemand requires the SerializationFormatter permission of the immediate caller.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null) throw new System.ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("IsoName", IsoName);
            info.AddValue("ShortNameForGui", ShortNameForGui);
            info.AddValue("ShortName", ShortName);
            info.AddValue("ShowCurrency", ShowCurrency);
        }
        #endregion

        #region Implementation of IEntity
        Guid IxteMex.Api.Data.Common.IEntity.Id
        {
            get { return Id; }
        }
        #endregion
    }
}
