/*
 * Describes a cash register's settings (names, number, serial number, printing, emulation and OFD
 * flags, encashment setup, and its payment-type and tax mappings) and carries them through .NET
 * runtime serialization. Deserialization goes through the private constructor, which reads each
 * value back by the same key string that GetObjectData writes. A key that is read but never
 * written makes GetValue throw a SerializationException, and a property that is written but never
 * read is lost. The implemented interfaces come from the assembly reached through the IxteMexApiV8
 * extern alias, while Entity comes from the unaliased IxteMex.Api.Data namespace.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMex.Api.Data;
using IxteMexApiV8::IxteMex.Api.Data.Device;

namespace IxteMex.Api.V8.Data.Device
{
    [Serializable]
    internal sealed class CashRegisterInfo : Entity, ICashRegisterInfo, ISerializable
    {
        public CashRegisterInfo(Guid id) : base(id) {}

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
        /// Nullable, so an absent value is stored and restored as null rather than as Guid.Empty.
        /// </summary>
        public Guid? VirtualChequePrinterId { get; set; }

        public bool EmulateDayShift { get; set; }

        public bool EmulateFiscalCheques { get; set; }

        public bool EmulateFiscalReports { get; set; }

        public CashRegisterCloseEncashmentSetup CloseEncashmentSetup { get; set; }

        public bool PrintOrderNumber { get; set; }

        public bool IsOfdSupported { get; set; }

        public bool IsOfdVersionHigher10 { get; set; }

        /// <summary>
        /// The setter is internal, so only code in this assembly assigns the mapping lists, and
        /// callers see them as read-only lists.
        /// </summary>
        public IReadOnlyList<IPaymentTypeToFiscalRegisterPaymentTypeId> PaymentTypeToFiscalRegisterPaymentTypeIds { get; internal set; }

        public IReadOnlyList<ITaxCategoryToFiscalRegisterTaxItem> TaxCategoryToFiscalRegisterTaxItems { get; internal set; }

        #region Serialization

        /// <summary>
        /// Id is read in the base-constructor call because Entity needs it at construction. Any key
        /// absent from the stored data makes GetValue throw a SerializationException.
        /// </summary>
        private CashRegisterInfo(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof (Guid)))
        {
            Name = (string) info.GetValue("Name", typeof (string));
            FriendlyName = (string) info.GetValue("FriendlyName", typeof (string));
            Number = (int) info.GetValue("Number", typeof (int));
            HasDriver = (bool) info.GetValue("HasDriver", typeof (bool));
            IsVirtual = (bool) info.GetValue("IsVirtual", typeof (bool));
            FullCheque = (bool) info.GetValue("FullCheque", typeof (bool));
            SerialNumber = (string) info.GetValue("SerialNumber", typeof (string));
            PrintChange = (bool) info.GetValue("PrintChange", typeof (bool));
            PrintNds = (bool) info.GetValue("PrintNds", typeof (bool));
            CheckCashDrawer = (bool) info.GetValue("CheckCashDrawer", typeof (bool));
            // GetValue returns null when null was stored, and the cast keeps it; a stored Guid is
            // unboxed into the nullable. For example, VirtualChequePrinterId written as null reads
            // back as null, not Guid.Empty.
            VirtualChequePrinterId = (Guid?) info.GetValue("VirtualChequePrinterId", typeof (Guid?));
            EmulateDayShift = (bool)info.GetValue("EmulateDayShift", typeof(bool));
            EmulateFiscalCheques = (bool)info.GetValue("EmulateFiscalCheques", typeof(bool));
            EmulateFiscalReports = (bool)info.GetValue("EmulateFiscalReports", typeof(bool));
            // CloseEncashmentSetup is written as an object, so its runtime type must be
            // serializable as well.
            CloseEncashmentSetup = (CashRegisterCloseEncashmentSetup)info.GetValue("CloseEncashmentSetup", typeof(CashRegisterCloseEncashmentSetup));
            PrintOrderNumber = (bool)info.GetValue("PrintOrderNumber", typeof(bool));
            IsOfdSupported = (bool)info.GetValue("IsOfdSupported", typeof(bool));
            IsOfdVersionHigher10 = (bool)info.GetValue("IsOfdVersionHigher10", typeof(bool));
            // Each list comes back as the list object that was written, with its runtime type, and
            // is only cast here. Each element's type must also be serializable for the graph to
            // round-trip.
            PaymentTypeToFiscalRegisterPaymentTypeIds = (IReadOnlyList<IPaymentTypeToFiscalRegisterPaymentTypeId>)info.GetValue("PaymentTypeToFiscalRegisterPaymentTypeIds", typeof(IReadOnlyList<IPaymentTypeToFiscalRegisterPaymentTypeId>));
            TaxCategoryToFiscalRegisterTaxItems = (IReadOnlyList<ITaxCategoryToFiscalRegisterTaxItem>)info.GetValue("TaxCategoryToFiscalRegisterTaxItems", typeof(IReadOnlyList<ITaxCategoryToFiscalRegisterTaxItem>));
        }

        /// <summary>
        /// The attribute requires the immediate caller to hold the SerializationFormatter
        /// permission.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info is rejected before anything is written.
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
            info.AddValue("VirtualChequePrinterId", VirtualChequePrinterId);
            info.AddValue("EmulateDayShift", EmulateDayShift);
            info.AddValue("EmulateFiscalCheques", EmulateFiscalCheques);
            info.AddValue("EmulateFiscalReports", EmulateFiscalReports);
            info.AddValue("CloseEncashmentSetup", CloseEncashmentSetup);
            info.AddValue("PrintOrderNumber", PrintOrderNumber);
            info.AddValue("IsOfdSupported", IsOfdSupported);
            info.AddValue("IsOfdVersionHigher10", IsOfdVersionHigher10);
            info.AddValue("PaymentTypeToFiscalRegisterPaymentTypeIds", PaymentTypeToFiscalRegisterPaymentTypeIds);
            info.AddValue("TaxCategoryToFiscalRegisterTaxItems", TaxCategoryToFiscalRegisterTaxItems);
        }

        #endregion // ==== Serialization ============================================================================================================================
    }
}
