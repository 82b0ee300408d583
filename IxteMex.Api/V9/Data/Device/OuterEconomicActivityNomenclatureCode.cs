/*
 * Carries a nomenclature code's marking settings and outer EAN code as a serializable entity.
 * GetObjectData stores the Id and the five properties by name. The private constructor reads the
 * same names back, passing the Id to the Entity base before setting the flags and the code.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMex.Api.Data;

namespace IxteMex.Api.V9.Data.Device
{
    [Serializable]
    internal sealed class OuterEconomicActivityNomenclatureCode : Entity, IxteMexApiV9::IxteMex.Api.Data.Device.IOuterEconomicActivityNomenclatureCode, ISerializable, IEntity
    {
        /// <inheritdoc />
        public OuterEconomicActivityNomenclatureCode(Guid id) : base(id)
        {
        }

        #region IOuterEconomicActivityNomenclatureCode members

        /// <inheritdoc />
        public bool IsMarked { get; set; }

        /// <inheritdoc />
        public bool AllowSkipMarkScan { get; set; }

        /// <inheritdoc />
        public string OuterEanCode { get; set; }
        
        /// <inheritdoc />
        public bool PermissiveMode { get; set; }
        
        /// <inheritdoc />
        public bool ByInstanceAccounting { get; set; }

        #endregion

        #region ISerializable members

        /// <summary>
        /// Used by the formatter on deserialization, and every key read here must have been written
        /// by GetObjectData, or GetValue throws. A null OuterEanCode reads back as null.
        /// </summary>
        private OuterEconomicActivityNomenclatureCode(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            IsMarked = (bool)info.GetValue("IsMarked", typeof(bool));
            AllowSkipMarkScan = (bool)info.GetValue("AllowSkipMarkScan", typeof(bool));
            OuterEanCode = (string)info.GetValue("OuterEanCode", typeof(string));
            PermissiveMode = (bool)info.GetValue("PermissiveMode", typeof(bool));
            ByInstanceAccounting = (bool)info.GetValue("ByInstanceAccounting", typeof(bool));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Rejects a null info before writing anything, so no partial set of keys is added.
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            // Keep these names and the constructor's names identical. Order does not matter,
            // because values are looked up by name.
            info.AddValue("Id", Id);
            info.AddValue("IsMarked", IsMarked);
            info.AddValue("AllowSkipMarkScan", AllowSkipMarkScan);
            info.AddValue("OuterEanCode", OuterEanCode);
            info.AddValue("PermissiveMode", PermissiveMode);
            info.AddValue("ByInstanceAccounting", ByInstanceAccounting);
        }

        Guid IEntity.Id => Id;

        #endregion

    }
}
