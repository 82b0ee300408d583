/*
 * Describes one cash register behind ICashRegisterInfo: naming and number, printing and drawer
 * options, emulation switches, the encashment setup, the Ofd flags and two lists mapping payment
 * types and tax categories to fiscal register codes. Callers fill it through the public
 * constructor and setters, and custom serialization copies it as twenty-one named entries, the Id
 * plus twenty properties. The key strings in GetObjectData and the private constructor must match
 * exactly, since a mismatch only shows up as a failure when reading.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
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
    sealed class CashRegisterInfo : Entity, ICashRegisterInfo, ISerializable
    {
        /// <summary>
        /// Only the identity is set here; every other property keeps its default (null, 0 or false)
        /// until assigned.
        /// </summary>
        public CashRegisterInfo(Guid id) : base(id){}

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
        /// Nullable, so an unset value round-trips through serialization as null rather than
        /// Guid.Empty.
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
        /// The setter is internal, so only code in this assembly, including the deserializing
        /// constructor, can replace the list; outside callers get it read-only.
        /// </summary>
        public IReadOnlyList<IPaymentTypeToFiscalRegisterPaymentTypeId> PaymentTypeToFiscalRegisterPaymentTypeIds { get; internal set; }

        public IReadOnlyList<ITaxCategoryToFiscalRegisterTaxItem> TaxCategoryToFiscalRegisterTaxItems { get; internal set; }

        #region Serialization

        /// <summary>
        /// Rebuilds the register from the entries GetObjectData wrote; the base call reads "Id"
        /// before this body runs, and any absent key makes GetValue throw SerializationException.
        /// </summary>
        private CashRegisterInfo(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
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
            EmulateFiscalReports = (bool)info.GetValue("EmulateFiscalReports", typeof (bool));
            CloseEncashmentSetup = (CashRegisterCloseEncashmentSetup)info.GetValue("CloseEncashmentSetup", typeof(CashRegisterCloseEncashmentSetup));
            PrintOrderNumber = (bool)info.GetValue("PrintOrderNumber", typeof(bool));
            IsOfdSupported = (bool)info.GetValue("IsOfdSupported", typeof(bool));
            IsOfdVersionHigher10 = (bool)info.GetValue("IsOfdVersionHigher10", typeof(bool));
            PaymentTypeToFiscalRegisterPaymentTypeIds = (IReadOnlyList<IPaymentTypeToFiscalRegisterPaymentTypeId>)info.GetValue("PaymentTypeToFiscalRegisterPaymentTypeIds", typeof(IReadOnlyList<IPaymentTypeToFiscalRegisterPaymentTypeId>));
            TaxCategoryToFiscalRegisterTaxItems = (IReadOnlyList<ITaxCategoryToFiscalRegisterTaxItem>)info.GetValue("TaxCategoryToFiscalRegisterTaxItems", typeof(IReadOnlyList<ITaxCategoryToFiscalRegisterTaxItem>));
        }
        
        /// <summary>
        /// The LinkDemand requires the immediate caller to hold the SerializationFormatter
        /// permission under code access security. The method stores the Id first and then every
        /// property, 21 entries in all.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info is rejected up front with ArgumentNullException naming the parameter,
            // before the first AddValue could fail.
            if(info == null) throw new ArgumentNullException("info");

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
            // Each list is stored as a reference, so its concrete list type and its elements must
            // be serializable or the formatter throws.
            info.AddValue("PaymentTypeToFiscalRegisterPaymentTypeIds", PaymentTypeToFiscalRegisterPaymentTypeIds);
            info.AddValue("TaxCategoryToFiscalRegisterTaxItems", TaxCategoryToFiscalRegisterTaxItems);
        }

        #endregion

        /// <summary>
        /// Explicit IEntity implementation forwarding to the inherited Id, the value given to the
        /// constructor or restored from "Id".
        /// </summary>
        Guid IEntity.Id { get { return Id; } }
        
    }
}
