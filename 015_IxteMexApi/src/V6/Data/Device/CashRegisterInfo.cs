/*
 * Describes a cash register's configuration as a Guid-keyed entity: naming and number, driver and
 * virtual-device flags, emulation switches, printing options, encashment setup and fiscal-data
 * flags. It implements ISerializable by hand. GetObjectData writes each property under its own
 * name, and the private constructor reads the same names back with matching casts, so the two
 * lists must stay in step.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Device;

namespace IxteMex.Api.V6.Data.Device
{
	[Serializable]
	internal sealed class CashRegisterInfo : Entity, ICashRegisterInfo, ISerializable
	{
        public CashRegisterInfo(Guid id) : base(id)
        {}

        public string Name { get; set; }

        public string FriendlyName { get; set; }

        public int Number { get; set; }

        public bool HasDriver { get; set; }

        public bool IsVirtual { get; set; }

        public bool FullCheque { get; set; }

        public string SerialNumber { get; set; }

        public bool PrintChange { get; set; }

        public bool PrintNds { get; set; }

        public bool CheckCashDrawer { get; set; }

        /// <summary>
        /// Nullable. A null value is written and read back as null, because AddValue boxes it to
        /// null and the cast to Guid? accepts that.
        /// </summary>
        public Guid? VirtualChequePrinterId { get; set; }

        public bool EmulateDayShift { get; set; }

        public bool EmulateFiscalCheques { get; set; }

        public bool EmulateFiscalReports { get; set; }

        public CashRegisterCloseEncashmentSetup CloseEncashmentSetup { get; set; }

        public bool PrintOrderNumber { get; set; }

        public bool IsOfdSupported { get; set; }

        public bool IsOfdVersionHigher10 { get; set; }

        #region Serialization

        /// <summary>
        /// Deserialization constructor. The Id must be read inside the base call because Entity
        /// takes it as its only argument. Every other key is then read by name, so the order here
        /// does not matter. A payload written before a property existed lacks that key, and
        /// GetValue then throws SerializationException.
        /// </summary>
        private CashRegisterInfo(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid)))
        {
            Name = (string) info.GetValue("Name", typeof (string));
            FriendlyName = (string) info.GetValue("FriendlyName", typeof(string));
            Number = (int) info.GetValue("Number", typeof (int));
            HasDriver = (bool) info.GetValue("HasDriver", typeof (bool));
            IsVirtual = (bool) info.GetValue("IsVirtual", typeof (bool));
            FullCheque = (bool) info.GetValue("FullCheque", typeof (bool));
            SerialNumber = (string) info.GetValue("SerialNumber", typeof (string));
            PrintChange = (bool) info.GetValue("PrintChange", typeof (bool));
            PrintNds = (bool) info.GetValue("PrintNds", typeof (bool));
            CheckCashDrawer = (bool) info.GetValue("CheckCashDrawer", typeof (bool));
            // Cast to Guid? rather than Guid so that a stored null does not throw on unboxing.
            VirtualChequePrinterId = (Guid?) info.GetValue("VirtualChequePrinterId", typeof (Guid?));
            EmulateDayShift = (bool) info.GetValue("EmulateDayShift", typeof (bool));
            EmulateFiscalCheques = (bool) info.GetValue("EmulateFiscalCheques", typeof (bool));
            EmulateFiscalReports = (bool) info.GetValue("EmulateFiscalReports", typeof (bool));
            CloseEncashmentSetup = (CashRegisterCloseEncashmentSetup) info.GetValue("CloseEncashmentSetup", typeof(CashRegisterCloseEncashmentSetup));
            PrintOrderNumber = (bool) info.GetValue("PrintOrderNumber", typeof (bool));
            IsOfdSupported = (bool) info.GetValue("IsOfdSupported", typeof (bool));
            IsOfdVersionHigher10 = (bool) info.GetValue("IsOfdVersionHigher10", typeof (bool));
        }

        /// <summary>
        /// LinkDemand requires the immediate caller to hold serialization-formatter permission
        /// before it can pull out the raw property values.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Rejects a null info before any AddValue call would dereference it.
            if (info == null) throw new ArgumentNullException(nameof(info));

            // Each key written here must match the string read in the private constructor. Adding
            // a property means adding it in both places.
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
