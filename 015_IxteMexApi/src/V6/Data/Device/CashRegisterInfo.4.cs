/*
 * Describes one fiscal cash register as a serializable entity: names, number, serial number,
 * driver and virtual-device flags, printing options, emulation switches and OFD support. The
 * properties are plain settable values. The only logic is the custom serialization pair:
 * GetObjectData stores the Id and each property under a key equal to its name, and the private
 * constructor reads the same nineteen keys back, so the two lists have to stay in step.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Device;

namespace IxteMex.Api.V6.Data.Device
{
    /// <summary>
    /// Информация о ККМ.
    /// </summary>
    [Serializable]
    internal sealed class CashRegisterInfo : Entity, ICashRegisterInfo
    {
        /// <summary>
        /// The id is fixed at construction and passed to Entity. Every other property keeps its
        /// default (null strings, false flags, zero Number, null printer id) until it is set.
        /// </summary>
        public CashRegisterInfo(System.Guid id) : base(id)
        {
        }

        /// <see cref="ICashRegisterInfo.Name"/>
        public string Name { get; set; }

        /// <see cref="ICashRegisterInfo.FriendlyName"/>
        public string FriendlyName { get; set; }

        /// <see cref="ICashRegisterInfo.Number"/>
        public int Number { get; set; }

        /// <see cref="ICashRegisterInfo.HasDriver"/>
        public bool HasDriver { get; set; }

        /// <see cref="ICashRegisterInfo.IsVirtual"/>
        public bool IsVirtual { get; set; }

        /// <see cref="ICashRegisterInfo.FullCheque"/>
        public bool FullCheque { get; set; }

        /// <see cref="ICashRegisterInfo.SerialNumber"/>
        public string SerialNumber { get; set; }

        /// <see cref="ICashRegisterInfo.PrintChange"/>
        public bool PrintChange { get; set; }

        /// <see cref="ICashRegisterInfo.PrintNds"/>
        public bool PrintNds { get; set; }

        /// <see cref="ICashRegisterInfo.CheckCashDrawer"/>
        public bool CheckCashDrawer { get; set; }

        /// <see cref="ICashRegisterInfo.VirtualChequePrinterId"/>
        public Guid? VirtualChequePrinterId { get; set; }

        /// <see cref="ICashRegisterInfo.EmulateDayShift"/>
        public bool EmulateDayShift { get; set; }

        /// <see cref="ICashRegisterInfo.EmulateFiscalCheques"/>
        public bool EmulateFiscalCheques { get; set; }

        /// <see cref="ICashRegisterInfo.EmulateFiscalReports"/>
        public bool EmulateFiscalReports { get; set; }

        /// <see cref="ICashRegisterInfo.CloseEncashmentSetup"/>
        public CashRegisterCloseEncashmentSetup CloseEncashmentSetup { get; set; }

        /// <see cref="ICashRegisterInfo.PrintOrderNumber"/>
        public bool PrintOrderNumber { get; set; }

        /// <see cref="ICashRegisterInfo.IsOfdSupported"/>
        public bool IsOfdSupported { get; set; }

        /// <see cref="ICashRegisterInfo.IsOfdVersionHigher10"/>
        public bool IsOfdVersionHigher10 { get; set; }


        #region Implementation of ISerializable

        /// <summary>
        /// Deserialization constructor. It reads Id first because the base constructor needs it,
        /// then assigns the remaining properties. GetValue throws when a key is missing, so this
        /// constructor cannot read a stream written without one of these keys, for example one
        /// written before a new property was added.
        /// </summary>
        private CashRegisterInfo(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base((System.Guid)info.GetValue("Id", typeof(System.Guid)))
        {
            Name = (System.String)info.GetValue("Name", typeof(System.String));
            FriendlyName = (System.String)info.GetValue("FriendlyName", typeof(System.String));
            Number = (System.Int32)info.GetValue("Number", typeof(System.Int32));
            HasDriver = (System.Boolean)info.GetValue("HasDriver", typeof(System.Boolean));
            IsVirtual = (System.Boolean)info.GetValue("IsVirtual", typeof(System.Boolean));
            FullCheque = (System.Boolean)info.GetValue("FullCheque", typeof(System.Boolean));
            SerialNumber = (System.String)info.GetValue("SerialNumber", typeof(System.String));
            PrintChange = (System.Boolean)info.GetValue("PrintChange", typeof(System.Boolean));
            PrintNds = (System.Boolean)info.GetValue("PrintNds", typeof(System.Boolean));
            CheckCashDrawer = (System.Boolean)info.GetValue("CheckCashDrawer", typeof(System.Boolean));
            // The value is requested as Guid?, so a stored null comes back as null. A Guid?
            // holding a value is boxed the same way as a plain Guid, so that case also unboxes
            // through this cast.
            VirtualChequePrinterId = (Guid?)info.GetValue("VirtualChequePrinterId", typeof(Guid?));
            EmulateDayShift = (System.Boolean)info.GetValue("EmulateDayShift", typeof(System.Boolean));
            EmulateFiscalCheques = (System.Boolean)info.GetValue("EmulateFiscalCheques", typeof(System.Boolean));
            EmulateFiscalReports = (System.Boolean)info.GetValue("EmulateFiscalReports", typeof(System.Boolean));
            // The stored object is cast directly to CashRegisterCloseEncashmentSetup, so whatever
            // GetObjectData stored under this key must be of that type.
            CloseEncashmentSetup = (CashRegisterCloseEncashmentSetup)info.GetValue("CloseEncashmentSetup", typeof(CashRegisterCloseEncashmentSetup));
            PrintOrderNumber = (System.Boolean)info.GetValue("PrintOrderNumber", typeof(System.Boolean));
            IsOfdSupported = (System.Boolean)info.GetValue("IsOfdSupported", typeof(System.Boolean));
            IsOfdVersionHigher10 = (System.Boolean)info.GetValue("IsOfdVersionHigher10", typeof(System.Boolean));
        }

        /// <summary>
        /// Under code access security, the LinkDemand checks only the immediate caller for the
        /// SerializationFormatter permission.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // A null info is rejected before any AddValue call, so nothing is written partially.
            if (info == null) throw new System.ArgumentNullException("info");

            // Each key written here must match, name for name, a key read in the private
            // constructor; renaming a key on one side breaks the round trip.
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("FriendlyName", FriendlyName);
            info.AddValue("Number", Number);
            info.AddValue("HasDriver", HasDriver);
            info.AddValue("IsVirtual", IsVirtual);
            info.AddValue("FullCheque", FullCheque);
            info.AddValue("SerialNumber", SerialNumber);
            info.AddValue("PrintChange", PrintChange);
            info.AddValue("PrintNds", PrintNds);
            info.AddValue("CheckCashDrawer", CheckCashDrawer);
            // The nullable is boxed, so a missing printer id is stored as null.
            info.AddValue("VirtualChequePrinterId", VirtualChequePrinterId);
            info.AddValue("EmulateDayShift", EmulateDayShift);
            info.AddValue("EmulateFiscalCheques", EmulateFiscalCheques);
            info.AddValue("EmulateFiscalReports", EmulateFiscalReports);
            info.AddValue("CloseEncashmentSetup", CloseEncashmentSetup);
            info.AddValue("PrintOrderNumber", PrintOrderNumber);
            info.AddValue("IsOfdSupported", IsOfdSupported);
            info.AddValue("IsOfdVersionHigher10", IsOfdVersionHigher10);
        }

        #endregion
    }
}
