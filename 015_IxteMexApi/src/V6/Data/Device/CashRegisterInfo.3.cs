extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
namespace IxteMex.Api.V6.Data.Device
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    using IxteMex.Api.Data;

    using api = IxteMexApiV6::IxteMex.Api.Data.Device;

    /// <summary>
    /// Represents information about the cash register.
    /// </summary>
    [Serializable]
    internal sealed class CashRegisterInfo : Entity, api.ICashRegisterInfo, ISerializable
    {
        /// <summary>
        /// Creates an instance of <see cref="CashRegisterInfo"/>.
        /// </summary>
        /// <param name="id">The cash register ID</param>
        public CashRegisterInfo(Guid id) : base(id)
        {
        }

        #region ICashRegisterInfo Members

        /// <summary>
        /// Cash register name(Vikki-107Ф, Аврора-113Ф etc.)
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// The name for showing on the user's screen
        /// </summary>
        public String FriendlyName { get; set; }

        /// <summary>
        /// Cash register number
        /// </summary>
        public Int32 Number { get; set; }

        /// <summary>
        /// Specifies whether the device has the appropriate driver or not
        /// </summary>
        public Boolean HasDriver { get; set; }

        /// <summary>
        /// Specifies whether the device is virtual or not
        /// </summary>
        public Boolean IsVirtual { get; set; }

        /// <summary>
        /// Specifies whether the device supports the full check printing
        /// </summary>
        public Boolean FullCheque { get; set; }

        /// <summary>
        /// Registration number
        /// </summary>
        public String SerialNumber { get; set; }

        /// <summary>
        /// Specifies whether the device supports the printing of the change
        /// </summary>
        public Boolean PrintChange { get; set; }

        /// <summary>
        /// Specifies whether the device supports the printing of NDS sum on the cheque
        /// </summary>
        public Boolean PrintNds { get; set; }

        /// <summary>
        /// Specifies whether the device supports checking cash box's sensor
        /// </summary>
        public Boolean CheckCashDrawer { get; set; }

        /// <summary>
        /// Specifies the virtual device identifier device has
        /// </summary>
        public Guid? VirtualChequePrinterId { get; set; }

        /// <summary>
        /// Specifies whether the device supports customer day shift emulation or not
        /// </summary>
        public Boolean EmulateDayShift { get; set; }

        /// <summary>
        /// Specifies whether the device supports customer fiscal checks emulation or not
        /// </summary>
        public Boolean EmulateFiscalCheques { get; set; }

        /// <summary>
        /// Specifies whether the device supports customer fiscal reports emulation or not
        /// </summary>
        public Boolean EmulateFiscalReports { get; set; }

        /// <summary>
        /// Closing setup for the cash register.
        /// </summary>
        public api.CashRegisterCloseEncashmentSetup CloseEncashmentSetup { get; set; }

        /// <summary>
        /// Specifies whether the device supports printing order number in fiscal check.
        /// </summary>
        public Boolean PrintOrderNumber { get; set; }

        /// <summary>
        /// Specifies whether the device supports ODF operations.
        /// </summary>
        public Boolean IsOfdSupported { get; set; }

        /// <summary>
        /// Specifies whether the device supports higher than 1.0 version of ODF.
        /// </summary>
        public Boolean IsOfdVersionHigher10 { get; set; }

        #endregion

        /// <summary>
        /// Deserialization constructor. Every key must match a name written in GetObjectData; a
        /// missing key makes GetValue throw SerializationException.
        /// </summary>
        private CashRegisterInfo(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            // The identifier is restored through the base constructor, since Id is set only there.
            Name = (String)info.GetValue("Name", typeof(String));
            FriendlyName = (String)info.GetValue("FriendlyName", typeof(String));
            Number = (Int32)info.GetValue("Number", typeof(Int32));
            HasDriver = (Boolean)info.GetValue("HasDriver", typeof(Boolean));
            IsVirtual = (Boolean)info.GetValue("IsVirtual", typeof(Boolean));
            FullCheque = (Boolean)info.GetValue("FullCheque", typeof(Boolean));
            SerialNumber = (String)info.GetValue("SerialNumber", typeof(String));
            PrintChange = (Boolean)info.GetValue("PrintChange", typeof(Boolean));
            PrintNds = (Boolean)info.GetValue("PrintNds", typeof(Boolean));
            CheckCashDrawer = (Boolean)info.GetValue("CheckCashDrawer", typeof(Boolean));
            // Reads back null when no virtual cheque printer was set.
            VirtualChequePrinterId = (Guid?)info.GetValue("VirtualChequePrinterId", typeof(Guid?));
            EmulateDayShift = (Boolean)info.GetValue("EmulateDayShift", typeof(Boolean));
            EmulateFiscalCheques = (Boolean)info.GetValue("EmulateFiscalCheques", typeof(Boolean));
            EmulateFiscalReports = (Boolean)info.GetValue("EmulateFiscalReports", typeof(Boolean));
            // Deserialized by the formatter as a nested object, so its type must also be
            // serializable.
            CloseEncashmentSetup = (api.CashRegisterCloseEncashmentSetup)info.GetValue("CloseEncashmentSetup", typeof(api.CashRegisterCloseEncashmentSetup));
            PrintOrderNumber = (Boolean)info.GetValue("PrintOrderNumber", typeof(Boolean));
            IsOfdSupported = (Boolean)info.GetValue("IsOfdSupported", typeof(Boolean));
            IsOfdVersionHigher10 = (Boolean)info.GetValue("IsOfdVersionHigher10", typeof(Boolean));
        }

        /// <summary>
        /// see <see cref="ISerializable.GetObjectData"/>
        /// </summary>
        /// <param name="info">see <see cref="ISerializable.GetObjectData"/></param>
        /// <param name="context">see <see cref="ISerializable.GetObjectData"/></param>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes the same keys the private constructor reads. Renaming or removing one breaks
            // reading of data already stored under the old name.
            if (info == null)
                throw new ArgumentNullException("info");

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
            // A null Guid? is stored as null and restored as null by the constructor.
            info.AddValue("VirtualChequePrinterId", VirtualChequePrinterId);
            info.AddValue("EmulateDayShift", EmulateDayShift);
            info.AddValue("EmulateFiscalCheques", EmulateFiscalCheques);
            info.AddValue("EmulateFiscalReports", EmulateFiscalReports);
            info.AddValue("CloseEncashmentSetup", CloseEncashmentSetup);
            info.AddValue("PrintOrderNumber", PrintOrderNumber);
            info.AddValue("IsOfdSupported", IsOfdSupported);
            info.AddValue("IsOfdVersionHigher10", IsOfdVersionHigher10);
        }
    }
}
