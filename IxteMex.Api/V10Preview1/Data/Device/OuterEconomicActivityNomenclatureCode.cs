/*
 * Holds the marking and scanning settings of one code entity: whether it is marked, whether a mark
 * scan may be skipped, an outer EAN code, a permissive mode and by-instance accounting, and
 * serializes them by hand. GetObjectData writes the Id and five properties under string keys and
 * the private constructor reads the same six keys, so adding a property means adding it on both
 * sides.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;

namespace IxteMex.Api.V10Preview1.Data.Device
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    sealed class OuterEconomicActivityNomenclatureCode : Entity, IOuterEconomicActivityNomenclatureCode, ISerializable
    {
        public OuterEconomicActivityNomenclatureCode(Guid id) : base(id){}

        public bool IsMarked { get; set; }

        public bool AllowSkipMarkScan { get; set; }

        public string OuterEanCode { get; set; }

        public bool PermissiveMode { get; set; }

        public bool ByInstanceAccounting { get; set; }

        #region Serialization

        /// <summary>
        /// The base call reads "Id" before the body, so the identity is set before any property;
        /// every key listed must be present in the stream or GetValue throws.
        /// </summary>
        private OuterEconomicActivityNomenclatureCode(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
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
            if(info == null) throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("IsMarked", IsMarked);
            info.AddValue("AllowSkipMarkScan", AllowSkipMarkScan);
            info.AddValue("OuterEanCode", OuterEanCode);
            info.AddValue("PermissiveMode", PermissiveMode);
            info.AddValue("ByInstanceAccounting", ByInstanceAccounting);
        }

        #endregion

        /// <summary>
        /// Interface view of the inherited Id.
        /// </summary>
        Guid IEntity.Id { get { return Id; } }
        
    }
}
