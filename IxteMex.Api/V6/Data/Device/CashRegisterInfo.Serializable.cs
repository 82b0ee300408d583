/*
 * Carries a cash register's settings: names, number, serial number, printing and emulation flags,
 * encashment setup and OFD support. It serializes them by hand. GetObjectData writes every
 * property under a key equal to its name, and the private constructor reads the same eighteen keys
 * plus Id. Adding a property means adding it on both sides with the same key and type, or it
 * silently drops out of the round trip.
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
    internal sealed class CashRegisterInfo : Entity, ICashRegisterInfo
    {
        #region public functions

        public CashRegisterInfo(Guid id)
            : base(id)
        {
        }

        public string Name{ get; set; }
        public string FriendlyName { get; set; }
        public int Number { get; set; }
        public bool HasDriver { get; set; }
        public bool IsVirtual { get; set; }
        public bool FullCheque { get; set; }
        public string SerialNumber { get; set; }
        public bool PrintChange { get; set; }
        public bool PrintNds { get; set; }
        public bool CheckCashDrawer { get; set; }
        public Guid? VirtualChequePrinterId { get; set; }
        public bool EmulateDayShift { get; set; }
        public bool EmulateFiscalCheques { get; set; }
        public bool EmulateFiscalReports { get; set; }
        public CashRegisterCloseEncashmentSetup CloseEncashmentSetup { get; set; }
        public bool PrintOrderNumber { get; set; }
        public bool IsOfdSupported { get; set; }
        public bool IsOfdVersionHigher10 { get; set; }

        /// <summary>
        /// Every key is read unconditionally. Data written before a key existed fails here with
        /// SerializationException instead of falling back to a default. Id goes to the base
        /// constructor, and the properties are assigned afterwards.
        /// </summary>
        private CashRegisterInfo(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            FriendlyName = (string)info.GetValue("FriendlyName", typeof (string));
            Number = (int)info.GetValue("Number", typeof(int));
            HasDriver = (bool)info.GetValue("HasDriver", typeof(bool));
            IsVirtual = (bool)info.GetValue("IsVirtual", typeof(bool));
            FullCheque = (bool)info.GetValue("FullCheque", typeof(bool));
            SerialNumber = (string)info.GetValue("SerialNumber", typeof(string));
            PrintChange = (bool)info.GetValue("PrintChange", typeof(bool));
            PrintNds = (bool)info.GetValue("PrintNds", typeof(bool));
            CheckCashDrawer = (bool) info.GetValue("CheckCashDrawer", typeof (bool));
            // The nullable type is requested, so a null VirtualChequePrinterId written by
            // GetObjectData reads back as null rather than failing the cast.
            VirtualChequePrinterId = (Guid?)info.GetValue("VirtualChequePrinterId", typeof(Guid?));
            EmulateDayShift = (bool)info.GetValue("EmulateDayShift", typeof(bool));
            EmulateFiscalCheques = (bool)info.GetValue("EmulateFiscalCheques", typeof(bool));
            EmulateFiscalReports = (bool) info.GetValue("EmulateFiscalReports", typeof (bool));
            // The encashment setup is stored as a nested object. Its own type must be serializable
            // for the formatter to write it.
            CloseEncashmentSetup = (CashRegisterCloseEncashmentSetup) info.GetValue("CloseEncashmentSetup", typeof (CashRegisterCloseEncashmentSetup));
            PrintOrderNumber = (bool)info.GetValue("PrintOrderNumber", typeof(bool));
            IsOfdSupported = (bool)info.GetValue("IsOfdSupported", typeof(bool));
            IsOfdVersionHigher10 = (bool)info.GetValue("IsOfdVersionHigher10", typeof(bool));
        }

        /// <summary>
        /// Restricted by link demand to callers holding the serialization-formatter permission,
        /// like the other data classes here.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // Id is written first and read first, through the base constructor. The order of the
            // remaining AddValue calls does not matter, since reads go by key.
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
