/*
 * Carries a cash register's descriptive data and settings as a serializable entity: names, number,
 * serial number, printing and emulation flags, the two Ofd flags, an optional linked virtual
 * cheque printer id and the close-encashment setup. GetObjectData writes each property under a key
 * equal to its name, and the private constructor reads the same keys back. Adding a property
 * therefore means adding it to both methods with an identical key string. SerializationInfo does
 * not care about key order, only key spelling.
 */
using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data.Device;

namespace IxteMex.Api.V7Preview5.Data.Device
{
    /// <summary>
    /// Информация о кассовом аппарате
    /// </summary>
    [Serializable]
    sealed class CashRegisterInfo : IxteMex.Api.Data.Entity, ICashRegisterInfo, ISerializable
    {
        public CashRegisterInfo(Guid id)
            : base(id)
        {
        }

        #region ICashRegisterInfo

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
        /// Null when no virtual cheque printer is linked. A null survives the round trip because
        /// the constructor asks GetValue for Guid? and casts to Guid?, so a stored null comes back
        /// as null rather than throwing.
        /// </summary>
        public Guid? VirtualChequePrinterId { get; set; }

        public bool EmulateDayShift { get; set; }

        public bool EmulateFiscalCheques { get; set; }

        public bool EmulateFiscalReports { get; set; }

        /// <summary>
        /// Stored as a single value under one key, so its type must itself be serializable by the
        /// formatter in use for GetObjectData to succeed.
        /// </summary>
        public CashRegisterCloseEncashmentSetup CloseEncashmentSetup { get; set; }

        public bool PrintOrderNumber { get; set; }

        public bool IsOfdSupported { get; set; }

        public bool IsOfdVersionHigher10 { get; set; }

        #endregion

        #region Serialization

        /// <summary>
        /// Runs only during deserialization. The Id is pulled out first because the base Entity
        /// constructor requires it before this body executes. String values such as Name and
        /// SerialNumber come back null if null was written.
        /// </summary>
        CashRegisterInfo(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            FriendlyName = (string)info.GetValue("FriendlyName", typeof(string));
            Number = (int)info.GetValue("Number", typeof(int));
            HasDriver = (bool)info.GetValue("HasDriver", typeof(bool));
            IsVirtual = (bool)info.GetValue("IsVirtual", typeof(bool));
            FullCheque = (bool)info.GetValue("FullCheque", typeof(bool));
            SerialNumber = (string)info.GetValue("SerialNumber", typeof(string));
            PrintChange = (bool)info.GetValue("PrintChange", typeof(bool));
            PrintNds = (bool)info.GetValue("PrintNds", typeof(bool));
            CheckCashDrawer = (bool)info.GetValue("CheckCashDrawer", typeof(bool));
            VirtualChequePrinterId = (Guid?)info.GetValue("VirtualChequePrinterId", typeof(Guid?));
            EmulateDayShift = (bool)info.GetValue("EmulateDayShift", typeof(bool));
            EmulateFiscalCheques = (bool)info.GetValue("EmulateFiscalCheques", typeof(bool));
            EmulateFiscalReports = (bool)info.GetValue("EmulateFiscalReports", typeof(bool));
            CloseEncashmentSetup = (CashRegisterCloseEncashmentSetup)info.GetValue("CloseEncashmentSetup", typeof(CashRegisterCloseEncashmentSetup));
            PrintOrderNumber = (bool)info.GetValue("PrintOrderNumber", typeof(bool));
            IsOfdSupported = (bool)info.GetValue("IsOfdSupported", typeof(bool));
            IsOfdVersionHigher10 = (bool)info.GetValue("IsOfdVersionHigher10", typeof(bool));
        }

        /// <summary>
        /// LinkDemand requires the immediate caller to hold the SerializationFormatter permission.
        /// Only info is null-checked; context is not used.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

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
