/*
 * Holds host terminal settings as a Guid-keyed entity: a main-terminal flag plus Culture and
 * UICulture values. GetObjectData writes the Id, the flag and both cultures under fixed keys. The
 * private constructor reads them back and gives the Id to the Entity base.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V10Preview1.Data.Organization
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    [IdProperty(nameof(Id))]
    [EqualityIndependentOfType]
    internal sealed class HostTerminalSettings : Entity, IHostTerminalSettings, ISerializable
    {
        public HostTerminalSettings(Guid id)
            : base(id)
        {
        }

        public bool IsMainTerminal { get; set; }

        public CultureInfo Culture { get; set; }

        public CultureInfo UICulture { get; set; }

        private HostTerminalSettings(SerializationInfo info, StreamingContext context)
            : base((Guid) info.GetValue("Id", typeof(Guid)))
        {
            IsMainTerminal = (bool) info.GetValue("IsMainTerminal", typeof(bool));
            // CultureInfo is serializable on the .NET Framework, so both cultures are written as
            // objects. A null culture round-trips as null, and the two properties need not hold
            // the same culture.
            Culture = (CultureInfo) info.GetValue("Culture", typeof(CultureInfo));
            UICulture = (CultureInfo) info.GetValue("UICulture", typeof(CultureInfo));
        }

        #region ISerializable Members

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("IsMainTerminal", IsMainTerminal);
            info.AddValue("Culture", Culture);
            info.AddValue("UICulture", UICulture);
        }

        #endregion
    }
}
