/*
 * Holds a nomenclature code's marking flags and its outer EAN code, and carries them through .NET
 * runtime serialization. The private constructor reads the same keys that GetObjectData writes,
 * starting with Id, which Entity needs at construction.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMex.Api.Data;
using IxteMexApiV8::IxteMex.Api.Data.Device;

namespace IxteMex.Api.V8.Data.Device
{
    [Serializable]
    internal sealed class OuterEconomicActivityNomenclatureCode : Entity, IOuterEconomicActivityNomenclatureCode, ISerializable
    {
        public OuterEconomicActivityNomenclatureCode(Guid id) : base(id) { }

        public bool IsMarked { get; set; }

        public bool AllowSkipMarkScan { get; set; }

        public string OuterEanCode { get; set; }

        private OuterEconomicActivityNomenclatureCode(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            IsMarked = (bool)info.GetValue("IsMarked", typeof(bool));
            AllowSkipMarkScan = (bool)info.GetValue("AllowSkipMarkScan", typeof(bool));
            // A null OuterEanCode is written as null and read back as null, because GetValue
            // returns null and the string cast keeps it.
            OuterEanCode = (string)info.GetValue("OuterEanCode", typeof(string));
        }

        /// <summary>
        /// The attribute requires the direct caller to hold the SerializationFormatter permission.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Rejects a null info before any value is added.
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("IsMarked", IsMarked);
            info.AddValue("AllowSkipMarkScan", AllowSkipMarkScan);
            info.AddValue("OuterEanCode", OuterEanCode);
        }
    }
}
